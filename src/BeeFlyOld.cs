/*
 * Moves two things at once: this object wanders among random points, while the Father transform
 * flies to a target in three phases. Each frame, Update draws a new random speed and new points on
 * frame counters. It then eases this object toward pointsT[randomT] while turning it to face
 * pointsR[randomlook], and runs whichever of Up, Go and Down is flagged. StartWork computes the
 * climb, cruise and landing points and sets StartUP. Up hands over to Go and Go hands over to
 * Down, so the phases run in order, and the A and S keys start a flight toward a or b.
 */
using System.Collections.Generic;
using UnityEngine;

public class BeeFlyOld : MonoBehaviour
{

    //для теста
    public Transform a;
    public Transform b;

    /// <summary>
    /// Father is the transform moved by the climb, cruise and landing phases; this object's own
    /// drift is separate.
    /// </summary>
    public Transform Father;
    
    //2 Метод движения по точкам
    public List<Transform> pointsT;
    public List<Transform> pointsR;
    private float Speed;
    /// <summary>
    /// These are indices into pointsT and pointsR. Both lists need at least one element, because
    /// Update reads them every frame.
    /// </summary>
    private int randomT;
    private int randomlook;
    /// <summary>
    /// These are frame counters, so the timing depends on frame rate rather than elapsed time.
    /// </summary>
    private float SpeedFrames;
    private float PointFrames;

    public float speed;
    //1 Метод движения по точкам

    private Vector3 FlightDir;
    public float RangePos = 0.3f;
    public float PosUP = 2;

    private Vector3 PosTransUp;
    private Vector3 PosEndUp;
    private Vector3 PosEnd;
    public bool StartUP;
    public bool StartGO;
    public bool StartDOWN;
    public void StartWork(Transform Target)
    {
        // Both cruise points sit at the absolute height PosUP. For example, flying from (0,0,0) to
        // a target at (10,0,0) with PosUP 2 gives PosTransUp (3,2,0), PosEndUp (7,2,0) and PosEnd
        // (10,0,0) after the 3-unit shifts below.
        PosTransUp = new Vector3(transform.position.x, PosUP, transform.position.z);
        PosEndUp = new Vector3(Target.position.x, PosUP, Target.position.z);
        PosEnd = new Vector3(Target.position.x, Target.position.y, Target.position.z);

        FlightDir = (PosEndUp - PosTransUp).normalized;
        // Each cruise point is pulled 3 units inward along the flight line. The climb therefore
        // already gains ground, and the landing starts 3 units short of the target horizontally.
        PosTransUp = PosTransUp + FlightDir * 3;
        PosEndUp = PosEndUp + -FlightDir * 3;

        StartUP = true;
        StartDOWN = false;
    }

    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.A))
        {
            StartWork(a);
        }

        if (Input.GetKeyDown(KeyCode.S))
        {
           StartWork(b);
        }
        
        //2 Метод движения по точкам
        SpeedFrames += 1;
        PointFrames += 1;
        // SpeedFrames reaches 31 before the reset, so a new speed between speed and speed + 2 is
        // drawn every 31 frames. The float Random.Range can return either end.
        if (SpeedFrames > 30)
        {
            SpeedFrames = 0;
            Speed = Random.Range(speed, speed + 2);
        }
        if (PointFrames > 90)
        {
            // The integer Random.Range excludes its upper bound, so using Count keeps every index
            // valid. A new pair is drawn every 91 frames.
            randomT = Random.Range(0, pointsT.Count);
            randomlook = Random.Range(0, pointsR.Count);
            PointFrames = 0;
        }

        // The drift eases at a fixed rate; the random speed is only used for Father's climb and
        // cruise.
        transform.position = Vector3.Slerp(transform.position, new Vector3(pointsT[randomT].position.x, pointsT[randomT].position.y, pointsT[randomT].position.z), Time.deltaTime);

        Quaternion newRotation = Quaternion.LookRotation(pointsR[randomlook].position - transform.position);
        transform.rotation = Quaternion.Slerp(transform.rotation, newRotation, Time.deltaTime);
        
        //2 Метод движения по точкам

        if (StartUP)
        {
            Up();
        }

        // This is checked after Up, so when Up hands over, the cruise starts in the same frame; in
        // the same way, Down follows Go at once.
        if (StartGO)
        {
            Go();
        }

        if (StartDOWN)
        {
            Down();
        }
    }

    private void Up()
    {
        // A zero PosTransUp, as before the first StartWork call, leaves this phase idle without
        // clearing StartUP.
        if (PosTransUp != Vector3.zero)
        {
            // The climb ends at PosTransUp's height, PosUP: MoveTowards moves in a straight line
            // and lands on PosTransUp exactly, so the height is reached on arrival.
            if (Father.position.y < PosUP)
            {
                Quaternion newRotation = Quaternion.LookRotation(PosEndUp - Father.position);
                Father.rotation = Quaternion.Slerp(Father.rotation, newRotation, Time.deltaTime);
                Father.position = Vector3.MoveTowards(Father.position, PosTransUp, Speed * Time.deltaTime);
            }
            else
            {
                // If Father already starts at or above PosUP, the climb is skipped and the cruise
                // begins from where Father is.
                StartUP = false;
                StartGO = true;
            }
        }
    }
    private void Go()
    {
        if (PosEndUp != Vector3.zero)
        {
            // MoveTowards lands exactly on PosEndUp, and Unity's Vector3 comparison allows a tiny
            // tolerance, so the cruise ends on arrival.
            if (Father.position != PosEndUp)
            {
                Quaternion newRotation = Quaternion.LookRotation(PosEndUp - Father.position);
                Father.rotation = Quaternion.Slerp(Father.rotation, newRotation, Time.deltaTime);
                Father.position = Vector3.MoveTowards(Father.position, PosEndUp, Speed * Time.deltaTime);
            }
            else
            {
                StartGO = false;
                StartDOWN = true;
            }
        }
    }
    private void Down()
    {
        if (PosEnd != Vector3.zero)
        {
            if (Father.position != PosEnd)
            {
                // Landing moves at a fixed 2 units per second and keeps the last heading, since it
                // does not rotate Father.
                Father.position = Vector3.MoveTowards(Father.position, PosEnd, 2 * Time.deltaTime);
            }
            else
            {
                // With all three flags false, Father stays where it is until StartWork runs again.
                StartDOWN = false;
            }
        }
    }
}
