/*
 * Rocket turret. While enemies exist, it picks a new target every 1.1 s. Each physics step it
 * slerps its two hinges toward the target and clamps them. It fires from a pool of rocket slots
 * when aimed within 20 degrees and the cooldown has run out. Each rocket is recorded in the
 * target's C1Rockets list. Target picking skips enemies whose recorded rockets already cover their
 * hp, so turrets spread their fire. With no target or no rockets, the barrel droops and a
 * coroutine refills the slots.
 */
using System.Collections;using System.Collections.Generic;using UnityEngine;public class C1SearchShot:MonoBehaviour{
/// <summary>
/// SmokePull is indexed by the same slot number, so it needs at least as many entries as ArrowPull.
/// </summary>
public List<Transform> ArrowPull=new List<Transform>();
public List<ParticleSystem> SmokePull=new List<ParticleSystem>();
/// <summary>
/// Index of the next slot to fire, counting down; -1 means empty. For example, 4 slots give
/// ArrowCountConst 3 and fire in the order 3, 2, 1, 0.
/// </summary>
private int ArrowCount;
public float ShootingDistanceMin;
public float ShootingDistanceMax=100;
public float CooldownShot=1;
public float CooldownReload=1;
public GameObject bullet;
public Transform HingeTurret;
public Transform HingeDown;
public HP TarPos;
float Timer;
private int ArrowCountConst;
private bool Reload;
private float TimerNewTarPos;
public float RocketDamage;
public AudioSource AudioShot;

void Start()
{ArrowCount=ArrowPull.Count-1;ArrowCountConst=ArrowCount;
// Taken from the rocket prefab, so that rockets already in flight can be turned into expected
// damage.
RocketDamage=bullet.GetComponent<C1Rocket>().Damage;
}void FixedUpdate()
{
if(Waves.Wav.AllEnemy.Count!=0)
{TimerNewTarPos+=Time.deltaTime;
if(TimerNewTarPos>1.1f)
{NewTarPos();
TimerNewTarPos=0;}
}
if(ArrowCount>=0 && TarPos!=null)
{
Timer-=Time.deltaTime;
Quaternion TargetRotation=Quaternion.LookRotation(TarPos.transform.position-HingeTurret.position);
// The slerp rate is 1 per second while more than 5 degrees off and 5 when close, so the last bit
// of aiming settles quickly.
HingeTurret.localRotation=Quaternion.Slerp(HingeTurret.localRotation,TargetRotation,((Quaternion.Angle(TargetRotation,HingeTurret.localRotation))>5f ? 1 : 5) *Time.deltaTime);
Quaternion TargetRotationDown=Quaternion.LookRotation(TarPos.transform.position-HingeDown.position);
HingeDown.rotation=Quaternion.Slerp(HingeDown.rotation,TargetRotationDown,(Quaternion.Angle(TargetRotationDown,HingeDown.rotation) >5f ? 1 : 5) *Time.deltaTime);

Vector3 angles=HingeTurret.localEulerAngles;
// Euler angles come back in 0..360. Folding values above 180 to negative lets the clamp work: 350
// becomes -10 and stays inside -34..54. Y and Z are forced to 0, so this hinge only pitches.
angles.x=angles.x > 180 ? angles.x - 360 : angles.x;
angles.x=Mathf.Clamp(angles.x,-34,54);
angles.y=angles.y > 180 ? angles.y - 360 : angles.y;
angles.y=Mathf.Clamp(angles.y,0,0);
angles.z=angles.z > 180 ? angles.z - 360 : angles.z;
angles.z=Mathf.Clamp(angles.z,0,0);
HingeTurret.localRotation=Quaternion.Euler(angles);


Vector3 anglesDown=HingeDown.eulerAngles;
anglesDown.x=anglesDown.x > 180 ? anglesDown.x - 360 : anglesDown.x;
// The base hinge keeps only its world yaw; its pitch and roll are zeroed.
anglesDown.x=Mathf.Clamp(anglesDown.x,0,0);
anglesDown.z=anglesDown.z > 180 ? anglesDown.z - 360 : anglesDown.z;
anglesDown.z=Mathf.Clamp(anglesDown.z,0,0);
HingeDown.rotation=Quaternion.Euler(anglesDown);

Debug.DrawRay(HingeTurret.position,HingeTurret.forward*100,Color.red);

// After a shot, the cooldown restarts from CooldownShot.
if(Quaternion.Angle(TargetRotation,HingeTurret.rotation)<20 && Timer<0)
{
Shoot();
this.Timer=CooldownShot;
}
}else
{
// Idle pose: the barrel turns toward a point 100 units below the world origin. Timer is held at
// the cooldown, so the first shot after reacquiring a target waits a full CooldownShot.
Quaternion BackPose=Quaternion.LookRotation(new Vector3(0,-100,0)-HingeTurret.position);
HingeTurret.rotation=Quaternion.Lerp(HingeTurret.rotation,BackPose,Time.deltaTime);
this.Timer=CooldownShot;
Vector3 angles=HingeTurret.localEulerAngles;
angles.x=angles.x > 180 ? angles.x - 360 : angles.x;
angles.x=Mathf.Clamp(angles.x,-34,54);
angles.y=angles.y > 180 ? angles.y - 360 : angles.y;
angles.y=Mathf.Clamp(angles.y,0,0);
angles.z=angles.z > 180 ? angles.z - 360 : angles.z;
angles.z=Mathf.Clamp(angles.z,0,0);
HingeTurret.localRotation=Quaternion.Euler(angles);

Vector3 anglesDown=HingeDown.eulerAngles;
anglesDown.x=anglesDown.x > 180 ? anglesDown.x - 360 : anglesDown.x;
anglesDown.x=Mathf.Clamp(anglesDown.x,0,0);
anglesDown.z=anglesDown.z > 180 ? anglesDown.z - 360 : anglesDown.z;
anglesDown.z=Mathf.Clamp(anglesDown.z,0,0);
HingeDown.rotation=Quaternion.Euler(anglesDown);
// Reload starts only here, after the turret runs dry or loses its target. The flag stops the
// coroutine from being started again on each step.
if(Reload)
{StartCoroutine("ReloadArrow");
Reload=false;}
}}public void NewTarPos()
{
HP NewTarget=null;
if(NewTarget==null)
{
float distance=0;
float closestDistance=10000f;
foreach(HP hp in Waves.Wav.AllEnemy)
{
// Bombers are tried first. An enemy qualifies while rockets already sent times RocketDamage stays
// below its hp; for example, 2 rockets of 40 against 100 hp still allow a third.
if(hp.type.ToString()=="Bomber" && hp.C1Rockets.Count*RocketDamage<hp.hp)
{
distance=Vector3.Distance(HingeTurret.position,hp.transform.position);
if(distance<=closestDistance && distance>=ShootingDistanceMin && distance<=ShootingDistanceMax)
{closestDistance=distance;
NewTarget=hp;
}
}
}
// If no candidate is in range, TarPos keeps its previous value.
if(NewTarget!=null)
{
TarPos=NewTarget;
}
}if(NewTarget==null)
{
float distance=0;
float closestDistance=10000f;
foreach(HP hp in Waves.Wav.AllEnemy)
{
// Other enemy types are searched only when no bomber qualified, using the same distance and damage
// rules.
if(hp.type.ToString()!="Bomber" && hp.C1Rockets.Count*RocketDamage<hp.hp)
{
distance=Vector3.Distance(HingeTurret.position,hp.transform.position);
if(distance<=closestDistance && distance>=ShootingDistanceMin && distance<=ShootingDistanceMax)
{closestDistance=distance;
NewTarget=hp;
}
}
}
if(NewTarget!=null)
{
TarPos=NewTarget;
}
}
}void Shoot()
{
// A target that is already covered by rockets in flight, or already dead, is dropped without
// firing, and the next retarget picks another.
if(TarPos.C1Rockets.Count*RocketDamage>=TarPos.hp)
{TarPos=null;
return;}
if(TarPos!=null)
{
if(TarPos.hp<=0)
{TarPos=null;
return;}
}
AudioShot.pitch=1;
AudioShot.PlayOneShot(AudioShot.clip);
GameObject NewRocket=Instantiate(bullet,ArrowPull[ArrowCount].position,ArrowPull[ArrowCount].rotation,Main.Ins.ShotFolder.transform);
SmokePull[ArrowCount].Play();
C1Rocket RocketScr=NewRocket.GetComponent<C1Rocket>();
RocketScr.TargetTransform=TarPos.transform;
RocketScr.myTarget=TarPos;
ArrowPull[ArrowCount].gameObject.SetActive(false);
ArrowCount=ArrowCount-1;
if(ArrowCount<ArrowCountConst)
{
Reload=true;
// A reload under way would count the slot just fired as full; the next idle spell restarts it.
StopCoroutine("ReloadArrow");
}
// Recording the rocket here is what NewTarPos and other turrets read. C1Rocket removes the entry
// when it hits or explodes.
TarPos.C1Rockets.Add(NewRocket);
}IEnumerator ReloadArrow()
{
// Refills the slots from just above the last one fired up to the top, one per CooldownReload.
// ArrowCount jumps back to full only when the top slot is restored.
for(int i=ArrowCount+1;i<=ArrowCountConst;i++)
{
yield return new WaitForSeconds(CooldownReload);
ArrowPull[i].gameObject.SetActive(true);
if(i==ArrowCountConst)
{ArrowCount=ArrowCountConst;}
if(TarPos!=null)
{
if(TarPos.hp<=0)
{TarPos=null;
}}
}}
}
