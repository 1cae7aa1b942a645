/*
 * Only holds an editable list of Transforms; Start and Update do nothing.
 */
using System.Collections.Generic;
using UnityEngine;

public class FlyKRUGOM : MonoBehaviour
{
    public List<Transform> point = new List<Transform>();
    void Start()
    {
        
    }

    void Update()
    {
        
    }
}
