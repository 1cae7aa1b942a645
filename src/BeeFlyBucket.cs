/*
 * Flies a rigidbody from its spawn point to the go transform along four waypoints: a climb to P1,
 * a cruise at a set height to P2, then a dive onto the target P3. StartWork builds the waypoints
 * and sets FlyStage to 1. FixedUpdate then pushes the body with forces toward P[FlyStage] and
 * moves to the next stage whenever the body comes within PointDistance. RealSpeed eases toward
 * Speed on the climb and cruise and toward 20 on the dive. Once the target is reached the stage
 * returns to 0, where a small upward force is applied.
 */
using System.Collections.Generic;
using UnityEngine;

public class BeeFlyBucket : MonoBehaviour
{
    private float PointDistance = 1.5f;
    /// <summary>
    /// Arrival radius for the final waypoint, chosen by StartWork from the start-to-target
    /// distance. PointDistance switches to it during stage 3.
    /// </summary>
    private float PointDistanceP3;
    public float HeightFly = 2;
    
    public float Speed;
    /// <summary>
    /// 0 means idle; 1 to 3 index the waypoint in P being flown toward.
    /// </summary>
    public int FlyStage;
    public Transform go;
    public float SpeedRotation = 0.5f;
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
                
                // Reaching P3 moves past the last index, so the flight ends by going back to idle.
                if (FlyStage == 4)
                {
                    FlyStage = 0;
                }
                
            }
            if (FlyStage == 3)
            {
                // The dive eases toward a fixed 20 rather than Speed. With a 0.02 s step the
                // factor is 0.03, so each step closes 3% of the gap. Rotation is not updated here,
                // so the bee keeps the heading it had when it entered stage 3.
                RealSpeed = Mathf.Lerp(RealSpeed, 20, Time.fixedDeltaTime * 1.5f);
                PointDistance = PointDistanceP3;
            }
            else
            {
                RealSpeed = Mathf.Lerp(RealSpeed, Speed, Time.fixedDeltaTime * 1.5f);
                PointDistance = 1.5f;
                
                Quaternion newRotation = Quaternion.LookRotation(P[FlyStage]-transform.position);
                transform.rotation = Quaternion.Slerp(transform.rotation, newRotation,Time.fixedDeltaTime * SpeedRotation);
            }
            
           // The force direction is the unit vector to the current waypoint, so RealSpeed alone
           // sets its strength.
           RB.AddForce((P[FlyStage]-transform.position).normalized * RealSpeed * Time.fixedDeltaTime);
        }

        if (FlyStage == 0)
        {
            RB.AddForce(0,0.5f,0);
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
        // Farther targets get a wider horizontal offset, and the longest tier uses HeightFly as
        // the cruise height. For example, a distance of 9 falls in the second tier: RangeXZ 3,
        // RangeY 6, final radius 1.5.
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
        // The y is overwritten with RangeY as a world height, so the cruise altitude does not
        // depend on P0's height. Starting at (0,0,0) with the target at (9,0,0) gives P1 =
        // (1.5,6,0) and P2 = (6,6,0).
        P1 = new Vector3(P1.x, RangeY, P1.z);
        P2 = P3 + Vector3.up * RangeY + ((P0 - P3).normalized * RangeXZ);
        P2 = new Vector3(P2.x, RangeY, P2.z);

        // Index 0 holds the start and is not a flight target, since flights begin at stage 1.
        P.Clear();
        P.Add(P0); 
        P.Add(P1);
        P.Add(P2);
        P.Add(P3);
        
        FlyStage = 1;
    }
}
