/*
 * Moves and zooms Camera.main in each LateUpdate. A drag pans the camera, and a two-finger pinch
 * or the scroll wheel changes its orthographic size within zoomOutMin to zoomOutMax. Moved is
 * raised once a drag exceeds 0.05 world units and is cleared on release.
 */
using UnityEngine;

public class PanZoom : MonoBehaviour
{
    public float zoomOutMin = 1;
    public float zoomOutMax = 8;
    Vector3 touchStart;
    public bool Moved;

    void Start()
    {

    }

    void LateUpdate()
    {
        if (Input.GetMouseButtonDown(0))
        {
            touchStart = Camera.main.ScreenToWorldPoint(Input.mousePosition);
        }
        if (Input.touchCount == 2)
        {
            Touch touchZero = Input.GetTouch(0);
            Touch touchOne = Input.GetTouch(1);

            Vector2 touchZeroPrevPos = touchZero.position - touchZero.deltaPosition;
            Vector2 touchOnePrevPos = touchOne.position - touchOne.deltaPosition;

            float prevMagnitude = (touchZeroPrevPos - touchOnePrevPos).magnitude;
            float currentMagnitude = (touchZero.position - touchOne.position).magnitude;

            float difference = currentMagnitude - prevMagnitude;

            // Spreading the fingers by 50 pixels gives an increment of 1, which cuts the
            // orthographic size by 1 and so zooms in.
            zoom(difference * 0.02f);
        }
        else if (Input.GetMouseButton(0))
        {
            // The press point is stored in world space, so shifting the camera by this offset
            // keeps that point under the cursor. For example, pressing at world x 2 with the
            // cursor now at world x 1.5 moves the camera by +0.5.
            Vector3 direction = touchStart - Camera.main.ScreenToWorldPoint(Input.mousePosition);

            if (direction.magnitude > 0.05f)
            {
                Moved = true;
            }
            Camera.main.transform.position += direction;
        }
        if (Input.GetMouseButtonUp(0))
        {
            Moved = false;
        }
        zoom(Input.GetAxis("Mouse ScrollWheel"));
    }

    void zoom(float increment)
    {
        // The result is clamped to the range, so a size of 1.5 with an increment of 1 gives 0.5,
        // which becomes zoomOutMin 1.
        Camera.main.orthographicSize = Mathf.Clamp(Camera.main.orthographicSize - increment, zoomOutMin, zoomOutMax);
    }
}
