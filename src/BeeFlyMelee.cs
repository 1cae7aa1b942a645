/*
 * Steers a helper bee straight at its current target with rigidbody forces, using fields from the
 * BeeFly base class. Each physics step it first sets Chill.Chill from whether a target exists,
 * then returns early when idle. Every half second it refreshes the underwater and low-flight
 * flags, resets RealSpeed by bee type and re-aims its cached rotation. Between refreshes RealSpeed
 * eases back toward Speed and the bee turns toward the cached rotation. Extra upward force lifts
 * it out of the ocean or up toward HeightFly, and NewTarget can swap the target at any time.
 */
using UnityEngine;

public class BeeFlyMelee : BeeFly
{
    public FriendType type;
    public enum FriendType
    {
        WarBee,
        MedicBee
    }
    public Transform TarPos;
    public bool war;
    public override void Start()
    {
        // Each bee gets its own cruise height, between 1 below and 3 above the inherited value, so
        // a group does not all fly at one level.
        HeightFly += Random.Range(-1f, 3f);
    }
    
    public override void FixedUpdate()
    {
        // Both bee types apply the same rule: a bee is idle exactly when it has no target.
        if (type == FriendType.WarBee)
        {
            if (TarPos == null)
            {
                if (Chill != null)
                {
                    Chill.Chill = true;
                }
            }
            else
            {
                if (Chill != null)
                {
                    Chill.Chill = false;
                }
            }
        }

        if (type == FriendType.MedicBee)
        {
            if (TarPos == null)
            {
                if (Chill != null)
                {
                    Chill.Chill = true;
                }
            }
            else
            {
                if (Chill != null)
                {
                    Chill.Chill = false;
                }
            }
        }
            
        // While idle, or without a target (a bee with no Chill), nothing below runs.
        if (Chill && Chill.Chill || TarPos == null) return;
        updateTimer += Time.fixedDeltaTime;
        // Refreshes run at most once every 0.5 s of physics time, and updatedTimer marks the
        // single step on which one happens.
        if (updateTimer >= 0.5)
        {
            updateTimer = 0;
            updatedTimer = true;
            underWater = transform.position.y < Waves.Wav.Ocean.transform.position.y;
            // Low flight only counts while the bee is more than 15 units from the target, so it
            // can descend onto a near target without extra lift.
            underHF = (Vector3.Distance(transform.position, TarPos.position) > 15 &&
                               transform.position.y < HeightFly);
        }
        else
        {
            updatedTimer = false;
        }

        if (TarPos != null)
        {
            if (updatedTimer)
            {
                // The speed reset works as a dip. For example, with Speed 10, a WarBee with war
                // false drops to 5 here, and at a 0.02 s step the Lerp below lifts it to 5.15 on
                // the same step. It then climbs back toward 10 until the next refresh halves it
                // again.
                if (type == FriendType.WarBee)
                {
                    if (war)
                    {
                        RealSpeed = Speed;
                    }
                    else
                    {
                       RealSpeed = Speed / 2;
                    }
                }
                else
                {
                    RealSpeed = Speed;
                }

                // Medic bees slow to half speed within 10 units of the target, overriding the full
                // speed set above.
                if (type == FriendType.MedicBee && Vector3.Distance(transform.position,TarPos.position) < 10)
                {
                    RealSpeed = Speed / 2;
                }
            }
            
            
            RealSpeed = Mathf.Lerp(RealSpeed, Speed, Time.fixedDeltaTime * 1.5f);
           
            RB.AddForce((TarPos.position-transform.position).normalized * RealSpeed * Time.fixedDeltaTime);
            
            if (underHF)
            {
                RB.AddForce(0, 2, 0);
            }

            if (underWater)
            {
                RB.AddForce(0, 5, 0);
            }

            // Aim is recomputed only on refresh steps, or while rotation1 is still the identity.
            // Between refreshes the bee turns toward a direction up to 0.5 s old.
            if (updatedTimer || rotation1 == Quaternion.identity)
            {
                Vector3 direction = TarPos.position - transform.position;
                rotation1 = Quaternion.LookRotation(direction);
            }

            transform.rotation = Quaternion.Lerp(transform.rotation, rotation1, Time.fixedDeltaTime * 2.5f);
        }
    }

    public void NewTarget(Transform Target)
    {
        // Assigning a target restores full RealSpeed at once. The next FixedUpdate clears
        // Chill.Chill because TarPos is no longer null.
        TarPos = Target;
        RealSpeed = Speed;
    }
}
