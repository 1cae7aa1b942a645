/*
 * Keeps this object under the camera horizontally, at the ocean's height, which is read once at
 * Start.
 */
using UnityEngine;

public class AmbientOcean : MonoBehaviour
{
    private Transform CameraMain;
    private Vector3 Ocean;

    // Start is called before the first frame update
    void Start()
    {
        CameraMain = Camera.main.transform;
        Ocean = Waves.Wav.Ocean.transform.position;
    }

    // Update is called once per frame
    void Update()
    {
        // Only x and z follow the camera; y stays at the stored ocean height.
        transform.position = new Vector3(CameraMain.position.x, Ocean.y, CameraMain.position.z);

    }
}
