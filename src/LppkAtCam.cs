/*
 * Each frame, turns the object so its forward axis points along the line from the main camera,
 * found once at Start, to the object.
 */
using UnityEngine;

public class LppkAtCam : MonoBehaviour
{
    private Camera mainCamera;

    void Start()
    {
        mainCamera = Camera.main;
    }

    void Update()
    {
        if (mainCamera != null)
        {
            Vector3 direction = transform.position - mainCamera.transform.position;
            transform.rotation = Quaternion.LookRotation(direction);
        }
    }
}
