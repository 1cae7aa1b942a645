/*
 * Flies a dragonfly by physics toward a world point: each FixedUpdate ramps thrust toward Speed
 * and pushes the Rigidbody at TarPos. It turns to face that point unless Attack is set, in which
 * case it pitches into a dive; NewTarget, DragonflyAttack and DragonflySearch rewrite TarPos and
 * Attack.
 */
using UnityEngine;

public class BeeFlyDragonfly : MonoBehaviour
{
    private float RealSpeed;
    public float Speed;

    public float FlightAltitude = 12f; // Высота полета
    public Vector3 TarPos;

    public Rigidbody RB;
    public bool Attack;

    void FixedUpdate()
    {
        if(TarPos != null)
        {
            // Closes 1.5 * fixedDeltaTime of the gap to Speed per step, e.g. 3% at a 0.02 s step,
            // so thrust builds gradually after NewTarget zeroes it.
            RealSpeed = Mathf.Lerp(RealSpeed, Speed, Time.fixedDeltaTime * 1.5f);
            RB.AddForce((TarPos - transform.position).normalized * RealSpeed * Time.fixedDeltaTime);

            if(Attack == false)
            {            
                var targetRotation = Quaternion.LookRotation(TarPos - transform.position);
                transform.rotation = Quaternion.Slerp(transform.rotation, targetRotation, Time.fixedDeltaTime);
            }
            else
            {
                // Keeps pitching until eulerAngles.x reaches 40; values above 350 are slight
                // nose-up angles wrapped past 360.
                if(transform.eulerAngles.x < 40 || transform.eulerAngles.x > 350)
                {
                    transform.Rotate(new Vector3(45f, transform.rotation.y, transform.rotation.z) * Time.deltaTime);
                }
            }
        }
    }

    public void NewTarget(Transform Target)
    {
        TarPos = new Vector3(Target.position.x, FlightAltitude, Target.position.z);
        RealSpeed = 0f;
    }
}
