/*
 * Spins this object about its local Z axis at 10 degrees per second.
 */
using UnityEngine;

public class KRYTILKA : MonoBehaviour
{
    void Start()
    {
        
    }
    void Update()
    {
        transform.Rotate(Vector3.forward * Time.deltaTime * 10);
    }
}
