/*
 * Lets the player take over a turret. TakeControl moves the main camera's parent under
 * TurretCameraPosition, locks the cursor, hides the game menu and HideObjects, and sets this
 * turret as Main.Ins.CurrentTurret; LoseControl reverses all of this. While Working, Update turns
 * the hinges from the mouse and zooms the Cinemachine lens with the right button. FixedUpdate
 * invokes ShootMethod on every step the fire input is held, and releasing it invokes
 * StopShootMethod.
 */
using UnityEngine;using UnityEngine.Events;public class TurretFPSControl:MonoBehaviour{public float inver=1;
public Transform TurretCameraPosition;
public GameObject[] HideObjects;
public Transform HorizotalHinge;
public Transform VetricalHinge;
public UnityEvent ShootMethod;
public UnityEvent UpdateShootMethod;
public UnityEvent StopShootMethod;
public UnityEvent CanShoot;
public bool blocked;
public float sensX;
public float sensY;
public Vector2 YClamp;
private float xRotation;
private float yRotation;
public bool Working;

void Start()
{}public void Shooted()		{	ReloadIcon.Ins.Showed=true;
CinemachineShake.Instance.ShakeCamera(2,0.4f);
}public void	NoShoot()			
{	ReloadIcon.Ins.setOn();
}void Update()
{if(Working)
{
// Mouse deltas add up into yRotation for yaw and xRotation for pitch. Only pitch is clamped, to
// YClamp.x..YClamp.y, and setting inver to -1 flips the vertical direction.
float mouseX=Input.GetAxisRaw("Mouse X")*Time.fixedDeltaTime*sensX;
float mouseY=Input.GetAxisRaw("Mouse Y")*Time.fixedDeltaTime*sensY;
yRotation+=mouseX;
xRotation-=mouseY*inver;
xRotation=Mathf.Clamp(xRotation,YClamp.x,YClamp.y);
// Each hinge takes only its own axis from the accumulated angles and keeps its other two angles.
HorizotalHinge.rotation=Quaternion.Euler(HorizotalHinge.eulerAngles.x,yRotation,HorizotalHinge.eulerAngles.z);
VetricalHinge.rotation=Quaternion.Euler(xRotation,VetricalHinge.eulerAngles.y,VetricalHinge.eulerAngles.z);


// Holding the right button eases the field of view toward 40; releasing it eases back toward 60,
// at rate 10 per second.
if(Input.GetMouseButton(1)){	Main.Ins.TurretCameraCineMachine.m_Lens.FieldOfView=Mathf.Lerp( Main.Ins.TurretCameraCineMachine.m_Lens.FieldOfView ,40,Time.deltaTime*10);
}else{	Main.Ins.TurretCameraCineMachine.m_Lens.FieldOfView=Mathf.Lerp( Main.Ins.TurretCameraCineMachine.m_Lens.FieldOfView ,60,Time.deltaTime*10);
	}


if(Input.GetMouseButtonUp(0) 	||	Input.GetKeyUp(KeyCode.Space)		){ReloadIcon.Ins.Showed=false;
StopShootMethod.Invoke();
}
}
}
void FixedUpdate()
{if(Working)
{if(Input.GetMouseButton(0) || Input.GetKey(KeyCode.Space))
{ShootMethod.Invoke();}}
}public void TakeControl()	{
if(blocked){return;}
// Starting the totals from the hinges' current angles keeps the turret from snapping when control
// begins.
yRotation=HorizotalHinge.eulerAngles.y;
xRotation=VetricalHinge.eulerAngles.x>180?VetricalHinge.eulerAngles.x-360:VetricalHinge.eulerAngles.x;
Main.Ins.CurrentTurret=this;
Working=true;
// The camera's local position is saved so that LoseControl can put it back.
Main.Ins.PreviousCamPos=Camera.main.transform.parent.localPosition;
Camera.main.transform.parent.parent=TurretCameraPosition;
Camera.main.transform.parent.localPosition=Vector3.zero;
Camera.main.transform.parent.localRotation=Quaternion.identity;
GameMenuController.Ins.GameMenu.SetActive(false);
GameMenuController.Ins.ClosedMenuBatton1.SetActive(true);
GameMenuController.Ins.RubberChange(2);
TabGroup.Ins.ResetTabs();
ToolTip.T.gameObject.SetActive(false);
TabGroup.Ins.Deselect();
CameraController.Ins.isScrolling=false;
Cursor.lockState=CursorLockMode.Locked;
Cursor.visible=false;
foreach(GameObject HideObject in HideObjects)
{HideObject.SetActive(false);}
SoundManager.SM.WeaponEquip.Play();
ReloadIcon.Ins.Showed=false;
Main.Ins.Pricel.SetActive(true);
}public void LoseControl()		{
// Acts on Main.Ins.CurrentTurret rather than on this instance, so a current turret must be set
// before this is called.
Camera.main.transform.parent.parent=CameraController.Ins.Point;
Camera.main.transform.parent.localPosition=Main.Ins.PreviousCamPos;
Camera.main.transform.parent.localRotation=Quaternion.Euler(45,0,0);
Main.Ins.CurrentTurret.Working=false;
foreach(GameObject HideObject in Main.Ins.CurrentTurret.HideObjects)
{HideObject.SetActive(true);}
Main.Ins.CurrentTurret=null;
Cursor.lockState=CursorLockMode.None;
Cursor.visible=true;
SoundManager.SM.WeaponUnEquip.Play();
ReloadIcon.Ins.Showed=false;
Main.Ins.Pricel.SetActive(false);
}public void LoseControlWithoutSound()		{
Camera.main.transform.parent.parent=CameraController.Ins.Point;
Camera.main.transform.parent.localPosition=Main.Ins.PreviousCamPos;
Camera.main.transform.parent.localRotation=Quaternion.Euler(45,0,0);
Main.Ins.CurrentTurret.Working=false;
foreach(GameObject HideObject in Main.Ins.CurrentTurret.HideObjects)
{HideObject.SetActive(true);}
Main.Ins.CurrentTurret=null;
Cursor.lockState=CursorLockMode.None;
Cursor.visible=true;
ReloadIcon.Ins.Showed=false;
Main.Ins.Pricel.SetActive(false);
}}
