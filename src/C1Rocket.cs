/*
 * Two-stage homing rocket. On Start it removes its light and picks a point 20 units straight
 * ahead. It flies there in a straight line at speed 20. Within 5 units of that point it turns off
 * gravity, plays its stage-two effects and homes on TargetTransform at speed 50. On a hit it
 * clears its entry from the target's C1Rockets list, hides itself, spawns the explosion and
 * removes itself 2 s later, so its smoke can fade.
 */
using System.Collections;using UnityEngine;public class C1Rocket:Arrow{private string Stage="1";public GameObject ExplFX;public ParticleSystem FireStep2;public ParticleSystem SmokeStep2;public MeshRenderer MeshRocket;public Collider Collider;public HP myTarget;public GameObject Light;void Start()
{Destroy(Light);
TargetFly=transform.position+transform.forward*20;
}void FixedUpdate()
{if(TargetTransform==null){Destroy(gameObject);return;}
if(!GoTarget){
RB.velocity=(TargetFly-transform.position).normalized*20;
GoTarget=true;
}
if(Stage=="1" && Vector3.Distance(transform.position,TargetFly)<5)
{
Stage="2";
if(FireStep2!=null){FireStep2.Play();}
if(SmokeStep2!=null){SmokeStep2.Play();}
RB.useGravity=false;
}
if(Stage=="2")
{
Timer+=Time.deltaTime;
if(Timer>1)
{RB.velocity=(TargetTransform.position-transform.position).normalized*50;
}else{RB.velocity=Vector3.Slerp(RB.velocity,(TargetTransform.position-transform.position).normalized*50,3*Time.deltaTime);}
Quaternion TargetRotation=Quaternion.LookRotation(TargetTransform.position-transform.position);
transform.rotation=Quaternion.Lerp(transform.rotation,TargetRotation,Time.fixedDeltaTime*5);
}
}void TargetDamage(HP hp)
{hp.Damage(Damage);
if(myTarget && myTarget.C1Rockets.Contains(gameObject)){myTarget.C1Rockets.Remove(gameObject);}
Destroy(Collider);
MeshRocket.enabled=false;Destroy(FireStep2);SmokeStep2.Stop();
Instantiate(ExplFX,transform.position,transform.rotation,Main.Ins.ShotFolder.transform);
StartCoroutine("DestroyTimer");
}void DestroyGO()
{if(myTarget && myTarget.C1Rockets.Contains(gameObject)){myTarget.C1Rockets.Remove(gameObject);}
Destroy(Collider);
MeshRocket.enabled=false;Destroy(FireStep2);SmokeStep2.Stop();
Instantiate(ExplFX,transform.position,transform.rotation,Main.Ins.ShotFolder.transform);
StartCoroutine("DestroyTimer");
}void OnTriggerEnter(Collider Col)
{if(!destroy)
{
GameObject HitObj=Col.gameObject;
HP hp=HitObj.GetComponent<HP>();
if(hp!=null)
{
if(!Col.isTrigger)
{
// Only these four types take damage. Any collider without an HP, trigger or not, ends the rocket
// through DestroyGO.
if(hp.type.ToString()=="Hornet" || hp.type.ToString()=="Bomber" || hp.type.ToString()=="DragonFlyRocket"
|| hp.type.ToString()=="DragonFlyCloud")
{TargetDamage(hp);
destroy=true;}
}
}else{DestroyGO();
destroy=true;}
}
}IEnumerator DestroyTimer()
{
yield return new WaitForSeconds(2);
Destroy(gameObject);
}
}
