/*
 * Unguided spread rocket. On Start it gets a random whole-degree tilt in -5..4 on X and Z, or in
 * -2..1 when Target is within 20 units. It then moves along its local -X axis at velocity and
 * removes itself after 5 s unless BTimer is set. A non-trigger hit on an enemy type deals full
 * Damage, plus a 6-unit blast.
 */
using System.Collections.Generic;using UnityEngine;public class WerferRocket:Arrow{
public GameObject ExplFX;
public GameObject Light;
public Vector3 startpos;
void Start()
{Destroy(Light);
startpos=transform.position;
if(Vector3.Distance(transform.position,Target)>20)
{transform.Rotate(new Vector3(UnityEngine.Random.Range(-5,5),0,UnityEngine.Random.Range(-5,5)));}else
{transform.Rotate(new Vector3(UnityEngine.Random.Range(-2,2),0,UnityEngine.Random.Range(-2,2)));}
 }void FixedUpdate()
{transform.Translate(-Vector3.right*velocity*Time.fixedDeltaTime);
if(!BTimer)
{Timer+=Time.fixedDeltaTime;       if(Timer>5) {Destroy(gameObject);}
}
}
void TargetDamage(HP hp)
{Collider[] anyCol=Physics.OverlapSphere(transform.position,6);
List<HP> HPs=new List<HP>();
for(int i=0;i<anyCol.Length;i++)
{HP hp2=anyCol[i].GetComponent<HP>();
 // HPs keeps an enemy with several colliders from being pushed or damaged more than once.
 if(hp2!=null && !HPs.Contains(hp2))
{Rigidbody rig=anyCol[i].attachedRigidbody;
 if(rig!=null)
{ if(hp2.type.ToString()=="Hornet" || hp2.type.ToString()=="Bee" || hp2.type.ToString()=="Bomber"
			 || hp2.type.ToString()=="DragonFlyRocket" || hp2.type.ToString()=="DragonFlyCloud")
 {HPs.Add(hp2);
   rig.AddExplosionForce(200f,transform.position,6);
   // The blast pushes all listed types with a rigidbody, but only living ones other than Bee take
   // Damage/4.
   if(!hp2.Dead)
{if(hp2.type.ToString()=="Hornet" || hp2.type.ToString()=="Bomber" || hp2.type.ToString()=="DragonFlyRocket"
|| hp2.type.ToString()=="DragonFlyCloud")
{hp2.Damage(Damage/4);
}}
}
}
}
}
 // The enemy hit directly is also inside the sphere, so with Damage 100 it takes 25 from the blast
 // plus 100 here.
 hp.Damage(Damage);Instantiate(ExplFX,transform.position,transform.rotation,Main.Ins.ShotFolder.transform);  
Destroy(gameObject);
}void DestroyGO()
{Instantiate(ExplFX,transform.position,transform.rotation,Main.Ins.ShotFolder.transform);  
Destroy(gameObject);
}void OnTriggerEnter(Collider Col)
{if(!destroy)
{GameObject HitObj=Col.gameObject;
// Touching the camera is ignored. Any other collider without an HP ends the rocket through
// DestroyGO.
if(HitObj.name!="Main Camera")
{
HP hp=HitObj.GetComponent<HP>();
if(hp!=null)
{ 	  if(!Col.isTrigger)
		  {if(hp.type.ToString()=="Hornet" || hp.type.ToString()=="Bomber" || hp.type.ToString()=="DragonFlyRocket" 	|| hp.type.ToString()=="DragonFlyCloud")
			{TargetDamage(hp);
			destroy=true;}
		  }
  
}else{DestroyGO();}
}}}
}
