/*
 * A MonoBehaviour whose Start and Update bodies are empty, so it adds no behaviour to its object.
 */
using UnityEngine;

public class UI : MonoBehaviour
{
    void Start()
    {
        
    }
    void Update()
    {
        
    }
}
