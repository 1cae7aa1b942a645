/*
 * Gives first-person look control. It locks the cursor, then each frame combines mouse and
 * right-stick input into pitch for this transform and yaw for playerBody.
 */
using UnityEngine;
using UnityEngine.InputSystem;
public class LookWithMouse : MonoBehaviour
{
    public float mouseSensitivity = 100f;

    public Transform playerBody;

    float xRotation = 0f;

    void Start()
    {
        Cursor.lockState = CursorLockMode.Locked;
    }

    void Update()
    {
        Vector2 delta = Vector2.zero;

        // Mouse
        if (Mouse.current != null)
            delta += Mouse.current.delta.ReadValue() / 15;

        // Gamepad
        if (Gamepad.current != null)
            delta += Gamepad.current.rightStick.ReadValue() * 2;

        // Mouse delta is divided by 15 and the stick value is doubled before scaling. For example,
        // a 30-pixel mouse move at sensitivity 100 and a 0.02 s frame turns 30/15*100*0.02 = 4
        // degrees.
        float mouseX = delta.x * mouseSensitivity * Time.deltaTime;
        float mouseY = delta.y * mouseSensitivity * Time.deltaTime;

        xRotation -= mouseY;
        // Pitch is kept between straight up and straight down.
        xRotation = Mathf.Clamp(xRotation, -90f, 90f);

        transform.localRotation = Quaternion.Euler(xRotation, 0f, 0f);
        playerBody.Rotate(Vector3.up * mouseX);
    }

}
