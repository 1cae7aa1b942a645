/*
 * Flies a rigidbody from its position to the go transform along a four-waypoint path: a climb to
 * P1, a cruise to P2 at a set height, and a final approach to P3. StartWork builds the path and
 * starts stage 1. FixedUpdate applies force toward the current waypoint and advances the stage
 * once the body is inside PointDistance. Unlike the bucket variant, it cruises higher by default,
 * accelerates toward 50 on the final leg, turns to face P3 rather than the current waypoint, and
 * applies no force once idle.
 */
using System.Collections.Generic;
using UnityEngine;

public class BeeFlyBuilder : MonoBehaviour
{
    private float PointDistance = 1.5f;
    private float PointDistanceP3;

    /// <summary>
    /// This cruise height is used only for targets farther than 11 units; closer tiers use fixed
    /// heights of 6 or 4.5.
    /// </summary>
    private float HeightFly = 9;
    
    public float Speed;
    public int FlyStage;
    public Transform go;
    public float RealSpeed;
    
    private Vector3 P0;
    private Vector3 P1;
    private Vector3 P2;
    private Vector3 P3;

    private List<Vector3> P = new List<Vector3>();

    private Rigidbody RB;


    private void FixedUpdate()
    {
        if (FlyStage > 0)
        {
            if (Vector3.Distance(transform.position, P[FlyStage]) < PointDistance)
            {
                FlyStage++;
                
                if (FlyStage == 4)
                {
                    FlyStage = 0;
                }
                
            }
            if (FlyStage == 3)
            {
                // The final leg eases toward 50. At a 0.02 s step the factor 0.03 takes RealSpeed
                // from 10 to 11.2 in one step.
                RealSpeed = Mathf.Lerp(RealSpeed, 50, Time.fixedDeltaTime * 1.5f);
                PointDistance = PointDistanceP3;
            }
            else
            {
                RealSpeed = Mathf.Lerp(RealSpeed, Speed, Time.fixedDeltaTime * 1.5f);
                PointDistance = 1.5f;
                
                // During the climb and cruise the heading tracks P3 rather than the current
                // waypoint, so the bee already faces the target.
                Quaternion newRotation = Quaternion.LookRotation(P3-transform.position);
                transform.rotation = Quaternion.Slerp(transform.rotation, newRotation,Time.fixedDeltaTime * 0.5f);
            }
            
           RB.AddForce((P[FlyStage]-transform.position).normalized * RealSpeed * Time.fixedDeltaTime);
        }
    }

    private void Start()
    {
        RB = GetComponent<Rigidbody>();
        StartWork(go);
        
        P.Add(P0);
        P.Add(P1);
        P.Add(P2);
        P.Add(P3);
    }
    public void StartWork(Transform TarPos)
    {
        P0 = transform.position; 
            
        P3 = TarPos.position;
        float RangeXZ;
        float RangeY;
        // The tiers are: over 11, over 7 up to 11, over 4 up to 7, and 4 or less. A distance of
        // exactly 7 lands in the third tier, with RangeXZ 2.5 and RangeY 6.
        if (Vector3.Distance(P0, P3) > 11)
        {
            RangeXZ = 4;
            RangeY = HeightFly;
            PointDistanceP3 = 1.32f;
        }
        else if (Vector3.Distance(P0, P3) <= 11 && Vector3.Distance(P0, P3) > 7)
        {
            RangeXZ = 3;
            RangeY = 6;
            PointDistanceP3 = 1.5f;
        }
        else if (Vector3.Distance(P0, P3) <= 7 && Vector3.Distance(P0, P3) > 4)
        {
            RangeXZ = 2.5f;
            RangeY = 6;
            PointDistanceP3 = 1.35f;
        }
        else
        {
            RangeXZ = 1.5f;
            RangeY = 4.5f;
            PointDistanceP3 = 1.55f;
        }
        
        P1 = P0 + Vector3.up * RangeY + ((P3 - P0).normalized * RangeXZ) / 2;
        P1 = new Vector3(P1.x, RangeY, P1.z);
        // P2 sits RangeXZ back from the target toward the start, while P1 is only half of RangeXZ
        // out from the start. Both take RangeY as an absolute height.
        P2 = P3 + Vector3.up * RangeY + ((P0 - P3).normalized * RangeXZ);
        P2 = new Vector3(P2.x, RangeY, P2.z);

        P.Clear();
        P.Add(P0);
        P.Add(P1);
        P.Add(P2);
        P.Add(P3);
        
        // The stage is set last, so FixedUpdate picks up the new path on its next step.
        FlyStage = 1;
    }
}
