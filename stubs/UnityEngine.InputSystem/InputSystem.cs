// Stand-in for Unity's Input System package (UnityEngine.InputSystem): no mouse or gamepad device here.
namespace UnityEngine.InputSystem
{
    public class InputControl<T> where T : struct { public T value; public T ReadValue() => value; }
    public class Mouse { public static Mouse current => null; public InputControl<Vector2> delta = new InputControl<Vector2>(); }
    public class Gamepad { public static Gamepad current => null; public InputControl<Vector2> rightStick = new InputControl<Vector2>(); }
}
