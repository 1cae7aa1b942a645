/*
 * Moves carrier bees along a four-point path using Rigidbody forces. StartWork builds the path
 * from the bee's position to a target transform and sets FlyStage to 1. It runs either when called
 * directly or on the first physics step after MakeStart is set. FixedUpdate then pushes the bee
 * toward P[FlyStage], advancing the stage near each point and going idle at 0 after the last one.
 * Flight is skipped while an attached ChillFly reports Chill, and the water and height flags are
 * refreshed on a half-second timer.
 */
using System.Collections.Generic;
using UnityEngine;

public class BeeFly : MonoBehaviour
{
    public float PointDistance = 1.5f;
    public float HeightFly = 6;
    public float PointDistanceP3;
    public float Speed;
    public int FlyStage;
    /// <summary>
    /// Waypoints indexed by FlyStage: P[0] is the start, P[1] and P[2] sit at cruise height, and
    /// P[3] is the target. StartWork fills this list before it sets FlyStage.
    /// </summary>
    private List<Vector3> P = new List<Vector3>();
    public Vector3 forceVector = Vector3.zero;
    public float RealSpeed;
    private Transform go;
    public Main.BeeType Type;
    public Vector3 P0;
    public Vector3 P1;
    public Vector3 P2;
    public Vector3 P3;
    public Rigidbody RB;
    public ChillFly Chill = null;
    public Quaternion rotation1 = Quaternion.identity;
    public Transform TarPos1;
    public bool MakeStart;
    public float updateTimer;
    public bool underWater;
    public bool underHF;
    public bool under4;
    public bool under3;

    // Start is called before the first frame update
    public virtual void Start()
    {
        Chill=GetComponent<ChillFly>();
        RB=GetComponent<Rigidbody>();
        // The int overload of Random.Range excludes its maximum, so this lowers HeightFly by 1 or
        // leaves it unchanged.
        HeightFly += UnityEngine.Random.Range(-1,1);
    }
    public bool updatedTimer;
    public Material CubeMat;
    // Update is called once per frame
    public virtual void FixedUpdate()
    {
        if(MakeStart)
        {
            // Cleared before StartWork runs, so the path is built only once each time the flag is
            // set.
            MakeStart = !MakeStart;
            StartWork(TarPos1);
        }
        if (Chill != null)
        {
            if (Chill.Chill)
            {
                return;
            }
        }
        // Time-sliced checks: the water and height flags and the waypoint test run every 0.5 s.
        // updatedTimer is true only on that step, so between ticks the last values stay in use.
        updateTimer += Time.fixedDeltaTime;
        if (updateTimer >= .5f)
        {
            updatedTimer = true;
            updateTimer = 0;
            underWater = transform.position.y < Waves.Wav.Ocean.transform.position.y;
            underHF = transform.position.y < HeightFly;
        }
        else
        {
            updatedTimer = false;
        }
        if (underWater)
        {
            // Constant lift on each step while the last check found the bee below the ocean
            // surface.
            RB.AddForce(0, 3.6f, 0);
        }
        if (Type == Main.BeeType.Carier)
        {
            if (FlyStage > 0)
            {
                if (updatedTimer)
                {
                    // Arrival is tested only on timer ticks, so it can be noticed up to half a
                    // second late.
                    if (Vector3.Distance(transform.position, P[FlyStage]) < PointDistance)
                    {
                        FlyStage++;
                        // P holds no entry 4, so after P[3] the bee returns to idle at 0 and skips
                        // this step's force.
                        if (FlyStage == 4)
                        {
                            FlyStage = 0;
                            return;
                        }
                    }
                }
                if (FlyStage == 3)
                {
                    // Final leg: speed eases toward 100 with t = fixedDeltaTime * 1.6. With 0.02 s
                    // steps t is 0.032, so from 0 the first step reaches 3.2. No turning is
                    // applied on this leg.
                    RealSpeed = Mathf.Lerp(RealSpeed, 100, Time.fixedDeltaTime * 1.6f);
                    PointDistance = PointDistanceP3;
                }
                else
                {
                    RealSpeed = Mathf.Lerp(RealSpeed, Speed, Time.fixedDeltaTime * 1.6f);
                    PointDistance = 1.5f;

                    // The identity check computes a heading at once on first use instead of
                    // waiting for a tick. The bee then turns with t = fixedDeltaTime * 0.5 per
                    // step.
                    if (updatedTimer || rotation1 == Quaternion.identity)
                    {
                        var relativePos = P[FlyStage] - transform.position;
                        rotation1 = Quaternion.LookRotation(relativePos);
                    }
                    transform.rotation = Quaternion.Slerp(transform.rotation, rotation1, Time.fixedDeltaTime * .5f);
                }
                // CubeMat shows which lift is active; it stays white when none of the cases below
                // applies.
                if (CubeMat)
                {
                    CubeMat.color = Color.white;
                }
                // Cruise leg: lift 1.5 while below HeightFly and 13 while under4 is set.
                if(FlyStage == 2)
                {
                    if (underHF)
                    {
                        RB.AddForce(0, 1.5f, 0);
                        if (CubeMat)
                        {
                            CubeMat.color = Color.red;
                        }
                    }
                    if(under4)
                    {
                        RB.AddForce(0, 13f, 0);
                        if (CubeMat)
                        {
                            CubeMat.color = Color.green;
                        }
                    }
                }
                // Descent to the target: lift 7 while below the target's height, plus another 13
                // while below world y 4, so the two can add up to 20.
                if (FlyStage == 3)
                {
                    if (transform.position.y < P[3].y)
                    {
                        RB.AddForce(0, 7, 0);
                        if (CubeMat)
                        {
                            CubeMat.color = Color.black;
                        }
                    }
                    if (transform.position.y < 4)
                    {
                        RB.AddForce(0, 13f, 0);
                        if (CubeMat)
                        {
                            CubeMat.color = Color.blue;
                        }
                    }
                }
                    // Thrust toward the current waypoint, scaled by RealSpeed and the step length;
                    // the lifts above add to it.
                    RB.AddForce((P[FlyStage] - transform.position).normalized * RealSpeed * Time.fixedDeltaTime);
            }
        }
    }


    /// <summary>
    /// Only carriers get a path; other types leave P and FlyStage unchanged.
    /// </summary>
    public void StartWork(Transform TarPos)
    {
        if (Type == Main.BeeType.Carier)
        {
            P0 = transform.position;
            P3 = TarPos.position;
            float UpPower, Height;
            // Distance bands set the offset along the flight line and the cruise height. Above 11
            // uses UpPower 4 at HeightFly; (7, 11] uses 3, (4, 7] uses 2.5, and 4 or less uses
            // 1.5, the last three at height 6.
            if (Vector3.Distance(P0, P3) > 11)
            {
                UpPower = 4;
                Height = HeightFly;
                PointDistanceP3 = 2;
            }
            else if (Vector3.Distance(P0, P3) <= 11 && Vector3.Distance(P0, P3) > 7)
            {
                UpPower = 3;
                Height = 6;
                PointDistanceP3 = 2;
            }
            else if (Vector3.Distance(P0, P3) <= 7 && Vector3.Distance(P0, P3) > 4)
            {
                UpPower = 2.5f;
                Height = 6;
                PointDistanceP3 = 2;
            }
            else
            {
                UpPower = 1.5f;
                Height = 6;
                PointDistanceP3 = 2;
            }
            // Worked case: P0 (0,0,0), P3 (20,0,0) and HeightFly 6 give UpPower 4, P1 (2,6,0) and
            // P2 (16,6,0). The y is then forced to Height as a world altitude, not a height above
            // P0.
            P1 = P0 + Vector3.up * Height + (P3 - P0).normalized * UpPower / 2;
            P1 = new Vector3(P1.x, Height, P1.z);
            P2 = P3 + Vector3.up * Height + (P0 - P3).normalized * UpPower;
            P2 = new Vector3(P2.x, Height, P2.z);
            // Cleared and refilled in order so that each list index matches its FlyStage.
            P.Clear();
            P.Add(P0);
            P.Add(P1);
            P.Add(P2);
            P.Add(P3);
            Debug.DrawRay(P0, P1 - P0, Color.red, 20);
            Debug.DrawRay(P1, P2 - P1, Color.red, 20);
            Debug.DrawRay(P2, P3 - P2, Color.blue, 20);
            // Stage 1 targets P1 first; P0 is never used as a target.
            FlyStage = 1;
        }
    }
}
