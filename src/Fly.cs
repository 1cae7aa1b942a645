/*
 * Each frame moves this object straight toward tran at 5 units per second.
 */
using UnityEngine;

public class Fly : MonoBehaviour
{
    public Transform tran;
    void Start()
    {
        
    }
    void Update()
    {
        transform.position = Vector3.MoveTowards(transform.position, tran.position, Time.deltaTime * 5);
    }
}
