/*
 * Bomb that moves straight to TargetAttack at 6 units per second while spinning. It pulses its
 * scale between 3 and 3.6 every half second. On arrival, or on touching any collider, it spawns
 * the explosion and removes itself 0.2 s later; only a non-trigger hit on a Build or Bee deals
 * Damage.
 */
using System.Collections;using UnityEngine;public class Bomb:MonoBehaviour{
public float Damage;
public Vector3 TargetAttack;
public GameObject ExplFX;
private float Scale;
private bool destroy;
void Start(){
StartCoroutine("ScaleCor");
}void Update(){
// ScaleCor sets the target scale, and the Lerp eases toward it at rate 5, so each change reads as
// a pulse rather than a jump.
if(transform.localScale.x!=Scale){	transform.localScale=Vector3.Lerp(transform.localScale,new Vector3(Scale,Scale,Scale),Time.deltaTime*5);
}transform.position=Vector3.MoveTowards(transform.position,TargetAttack,6*Time.deltaTime);
transform.Rotate(new Vector3(45,45,45)*Time.deltaTime*5);
if(Vector3.Distance(this.transform.position,TargetAttack)<0.01f && !destroy)
{Detonation();
destroy=true;}
}void Detonation()
{Instantiate(ExplFX,transform.position,transform.rotation,Main.Ins.ShotFolder.transform);
StartCoroutine("DestroyTimer");
}void OnTriggerEnter(Collider Attack)
{if(!destroy)
{GameObject HitObj=Attack.gameObject;
HP hp=HitObj.GetComponent<HP>();
if(hp!=null)
{ 	  if(!Attack.isTrigger)
			  {if(hp.type.ToString()=="Build" || hp.type.ToString()=="Bee")
				{hp.Damage(Damage);destroy=true;}
			  }
  
}Detonation();destroy=true;}}IEnumerator ScaleCor(){
Scale=3f;yield return new WaitForSeconds(0.5f);
Scale=3.6f;yield return new WaitForSeconds(0.5f);
Scale=3f;yield return new WaitForSeconds(0.5f);
Scale=3.6f;yield return new WaitForSeconds(0.5f);
Scale=3f;yield return new WaitForSeconds(0.5f);
Scale=3.6f;yield return new WaitForSeconds(0.5f);
Scale=3f;}IEnumerator DestroyTimer(){
yield return new WaitForSeconds(0.2f);
Destroy(this.gameObject);}
}
