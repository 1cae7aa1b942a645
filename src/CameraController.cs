/*
 * Each frame, unless the main menu is open or Main has a current turret, reads mouse and keyboard
 * input to move two transforms, the Point pivot and ZoomPoint, then eases this object toward
 * ZoomPoint. The scroll wheel slides ZoomPoint along Orientir's forward while keeping its distance
 * from Point in a band. The middle button turns Point with a speed that ramps up. Q and E change
 * Point's height. WASD, the arrow keys or the mouse at a screen edge move Point over the ground
 * within ±150 on x and z. Awake stores the instance in Ins for other scripts.
 */
using UnityEngine;
using Vector3 = UnityEngine.Vector3;

public class CameraController : MonoBehaviour {
	public Transform   Point, ZoomPoint;
	public float       ZoomSpeed, MovingZoomSpeed;
	public Vector2     MaxMinZoom;
	public Vector2     MaxMinRot;
	public float       MoveSpeed, RotateSpeed;
	public       Transform Orientir;
	/// <summary>
	/// Rotation ramp factor in [0,1]. It rises at variableSpeed per second while the middle button
	/// is held and falls five times as fast otherwise.
	/// </summary>
	public float           currentVariableValue = 1f;
	public       float     variableSpeed        = 1;
	/// <summary>
	/// Keyboard pan ramp factor in [0,1]. It rises at MovevariableSpeed per second while a movement
	/// key is held and falls at MovevariableSpeedMinus per second.
	/// </summary>
	public float MovecurrentVariableValue = 1f;
	public float MovevariableSpeed        = 1;
	public float MovevariableSpeedMinus   = 1;
	/// <summary>
	/// Only read here: while it is true, wheel zoom is skipped.
	/// </summary>
	public bool  isScrolling;
	public bool  MousePanning = true;
	
	/// <summary>
	/// Holds whichever instance ran Awake last.
	/// </summary>
	public static CameraController Ins;

	void Awake() {
		Ins = this;
	}

	void Update() {

		if (MainMenuController.Ins.MainMenu.activeSelf || Main.Ins.CurrentTurret) return;
		
		
		if (Input.GetAxis("Mouse ScrollWheel") != 0 && (Main.Ins.BuildingMode == false)  && isScrolling == false) {
			float sc = Input.GetAxis("Mouse ScrollWheel");
			
			// Zooming in stops once ZoomPoint is nearer than MaxMinZoom.x to Point, and zooming
			// out stops once it is farther than MaxMinZoom.y. The check uses the distance from
			// before this frame's step.
			if ((Vector3.Distance(ZoomPoint.transform.position, Point.position) < MaxMinZoom.x) && sc > 0
			    || (Vector3.Distance(ZoomPoint.transform.position, Point.position) > MaxMinZoom.y) && sc < 0) sc = 0;
			// A positive scroll moves ZoomPoint along Orientir's forward, and a negative scroll
			// moves it back. The third MoveTowards argument caps the step at ZoomSpeed.
			ZoomPoint.transform.position = Vector3.MoveTowards(ZoomPoint.transform.position, ZoomPoint.transform.position + Orientir.transform.forward * sc * ZoomSpeed * Time.fixedDeltaTime,ZoomSpeed);
		}

		// Uses the frame's unscaled time, so the easing rate is per second at any frame rate.
		transform.position = Vector3.Lerp(transform.position, ZoomPoint.position, Time.unscaledDeltaTime * MovingZoomSpeed);

		// Example: with variableSpeed 1, holding the button for 0.5 s takes the factor from 0 to
		// 0.5, and after release it decays at 5 per second, reaching 0 in 0.1 s.
		if (Input.GetMouseButton(2)) currentVariableValue = Mathf.Clamp01(currentVariableValue + variableSpeed  * Time.unscaledDeltaTime);
		else currentVariableValue = Mathf.Clamp01(currentVariableValue - variableSpeed * Time.unscaledDeltaTime * 5);
		
		if (Input.GetMouseButton(2)) {
			// Vertical mouse motion drives pitch, negated, and horizontal motion drives yaw.
			Vector3 MouseAxis = new Vector3(-Input.GetAxis("Mouse Y"), Input.GetAxis("Mouse X"), 0);
			Vector3 rot       = Point.eulerAngles;
			rot = Vector3.Lerp(rot, rot + MouseAxis * RotateSpeed * currentVariableValue * 10, Time.fixedDeltaTime);
			// eulerAngles reports pitch in 0..360, so 350 becomes -10 here and the clamp against
			// MaxMinRot can use negative limits.
			rot.x = rot.x > 180 ? rot.x - 360 : rot.x;
			rot.x        = Mathf.Clamp(rot.x, MaxMinRot.x, MaxMinRot.y);
			Point.eulerAngles = rot;
		}

		// Q lowers Point at 15 units per second and E raises it. Both keep y between 1 and 15.
		if (Input.GetKey(KeyCode.Q)) {
			Vector3 pos = Point.position;
			pos     -= Vector3.up * Time.unscaledDeltaTime * 15;
			pos.y   =  Mathf.Clamp(pos.y, 1, 15);
			Point.position = pos;
		}

		if (Input.GetKey(KeyCode.E)) {
			Vector3 pos = Point.position;
			pos     += Vector3.up * Time.unscaledDeltaTime * 15;
			pos.y   =  Mathf.Clamp(pos.y, 1, 15);
			Point.position = pos;
		}
		
		// The ramp tests these exact keys, while the move below tests the input axes.
		if (Input.GetKey(KeyCode.A) || Input.GetKey(KeyCode.D) || Input.GetKey(KeyCode.W) || Input.GetKey(KeyCode.S) || Input.GetKey(KeyCode.LeftArrow) || Input.GetKey(KeyCode.RightArrow) || Input.GetKey(KeyCode.UpArrow) || Input.GetKey(KeyCode.DownArrow)) MovecurrentVariableValue = Mathf.Clamp01(MovecurrentVariableValue + MovevariableSpeed * Time.unscaledDeltaTime);
		else MovecurrentVariableValue = Mathf.Clamp01(MovecurrentVariableValue - MovevariableSpeedMinus * Time.unscaledDeltaTime);
		
		if (Input.GetAxis("Vertical") != 0 || Input.GetAxis("Horizontal") != 0 ) {
			// The camera's forward and right are flattened onto the horizontal plane, so panning
			// keeps Point's height whatever the pitch.
			Vector3 Fw = Vector3.ProjectOnPlane(transform.transform.forward, Vector3.up);
			Vector3 Rg = Vector3.ProjectOnPlane(transform.transform.right, Vector3.up);

			Vector3 newPos = Point.position + Fw * Input.GetAxis("Vertical") + Rg * Input.GetAxis("Horizontal");

			// If the target leaves ±150 on x or z, Point does not move at all this frame.
			if (Mathf.Abs(newPos.x) < 150 && Mathf.Abs(newPos.z) < 150) {
				// Shift doubles the speed. Example: MoveSpeed 10 with the ramp at 0.5 gives 5
				// units per second, or 10 with Shift.
				Point.position = Vector3.MoveTowards(Point.position, newPos, (Input.GetKey(KeyCode.LeftShift) ? MoveSpeed * 2 * MovecurrentVariableValue : MoveSpeed * MovecurrentVariableValue) * Time.unscaledDeltaTime);
			}
		}
		else if(!Input.GetMouseButton(2) && MousePanning){

			Vector2 MousePos = Input.mousePosition;
			float   AsixX    = 0;
			float   AsixY    = 0;
			
			Vector3 Fw = Vector3.ProjectOnPlane(transform.transform.forward, Vector3.up);
			Vector3 Rg = Vector3.ProjectOnPlane(transform.transform.right, Vector3.up);

			// Within 10 pixels of the top or bottom edge, Point pans forward or back. Near the
			// right or left edge it pans sideways, and in a corner it pans both ways.
			if (MousePos.y >= Screen.height - 10) AsixX = 1;
			if (MousePos.y <= 10) AsixX                 = -1;
			if (MousePos.x >= Screen.width - 10) AsixY  = 1;
			if (MousePos.x <= 10) AsixY                 = -1;

			Vector3 newPos = Point.position + Fw * AsixX + Rg * AsixY;

			if (Mathf.Abs(newPos.x) < 150 && Mathf.Abs(newPos.z) < 150) {
				// Edge panning uses plain MoveSpeed, with no ramp and no Shift boost.
				Point.position = Vector3.MoveTowards(Point.position, newPos, MoveSpeed * Time.unscaledDeltaTime);
			}
		}
		
	}
}
