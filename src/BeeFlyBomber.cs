/*
 * Flies a rigidbody toward TarPos. The push eases from zero up to Speed after each NewTarget, the
 * body turns slowly to face the target, and it gets an upward push whenever it sinks below
 * FlightAltitude, the height NewTarget flattens targets to.
 */
using System.Collections;using System.Collections.Generic;using UnityEngine;public class BeeFlyBomber:MonoBehaviour{
public float FlightAltitude=15;
public float Speed;
public Vector3 TarPos;
public Rigidbody RB;
private float RealSpeed;

void FixedUpdate()
{RealSpeed=Mathf.Lerp(RealSpeed,Speed,Time.fixedDeltaTime*1.5f);
RB.AddForce((TarPos-transform.position).normalized*RealSpeed*Time.fixedDeltaTime);

Quaternion TriggerR=Quaternion.LookRotation(TarPos-transform.position);
transform.rotation=Quaternion.Slerp(transform.rotation,TriggerR,Time.fixedDeltaTime);
if(transform.position.y<FlightAltitude)
{RB.AddForce(0,200f,0);}
}public void NewTarget(Transform Target)
{
TarPos=new Vector3(Target.position.x,FlightAltitude,Target.position.z);
RealSpeed=0;}
}
