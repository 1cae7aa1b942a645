/*
 * Drifts the object 0.02 units along its local left axis every physics step.
 */
using UnityEngine;

public class Clouds : MonoBehaviour
{
    private void Start()
    {
    }

    private void FixedUpdate()
    {
        transform.Translate(Vector3.left / 50f);
    }
}
