/*
 * Copies FollowTo's position onto this object every frame.
 */
using UnityEngine;

public class FollowToObject : MonoBehaviour
{
    public Transform FollowTo;

    void Start()
    {
        
    }

    void Update()
    {
        transform.position = FollowTo.position;
    }
}
