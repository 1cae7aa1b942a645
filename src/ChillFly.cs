/*
 * Keeps a resting bee circling above an HP object. Every two seconds SearchChillZone picks that
 * object based on the bee's role flags, and bees with no role flag rest at the queen from their
 * first physics step. While Chill is set, the bee flies a loop of eight waypoints around the
 * object, moving on to the next one when within 3 units. Waypoints, thrust and heading are
 * recomputed every half second and applied every step. BeeFly reads Chill and suspends its own
 * flight while it is true.
 */
using UnityEngine;

public class ChillFly : MonoBehaviour
{
    /// <summary>
    /// The object being circled; when null, this script applies no movement.
    /// </summary>
    public HP ChillPosition;
    public bool WarBee3;
    public bool WarBee2;
    public bool Medicbee;
    public bool Chill;
    public float Speed;
    public float HeightFly = 5;
    private Vector3 TarPos;
    public Rigidbody RB;
    /// <summary>
    /// Waypoint index, 0 to 7, around ChillPosition.
    /// </summary>
    public int FlyStep;
    private float RealSpeed;
    public float Timer;
    public string Name;
    private float updateTimer;
    private bool dist;
    bool underwater;
    bool underHF;
    private bool holdLevel;
    private Vector3 forceVector;
    private Quaternion myRot;
    private float speedTimer;
    /// <summary>
    /// DopSpeed, DopRadius and DopHeight add to the speed, loop radius and loop height.
    /// </summary>
    public float DopSpeed;
    public float DopRadius;
    public float DopHeight;
    /// <summary>
    /// Marks the one-time setup done on the first physics step.
    /// </summary>
    public bool started;
    // Start is called before the first frame update
    void Start()
    {
        // Starting speed only; FixedUpdate overwrites it every 0.4 s.
        RealSpeed = Speed+DopSpeed;
        RB = GetComponent<Rigidbody>();
    }

    // Update is called once per frame
    void FixedUpdate()
    {
        if(!started)
        {
            started = !started;
            // Bees with no role flag rest at the queen and register with it; role bees wait for
            // SearchChillZone.
            if (!WarBee3 && !WarBee2 && !Medicbee)
            {
                if (Waves.Wav.Queen.transform != null)
                {
                    ChillPosition = Waves.Wav.Queen;
                    Waves.Wav.Queen.AddChilling(this);
                }
                Name = "Queen";
            }
        }
        // Time.deltaTime read inside FixedUpdate returns the fixed step, so these timers advance
        // once per physics step.
        Timer += Time.deltaTime;
        if (Timer >2)
        {
            
            SearchChillZone();
            Timer = 0;
        }
        // Without a rest position the bee gets no force or rotation from this script.
        if (ChillPosition == null)
        {
            return;
        }
        speedTimer+=Time.deltaTime;
        if (speedTimer >= .4f)
        {
            speedTimer = 0;
            // More than 5 units from the waypoint the bee flies at double Speed, ignoring
            // DopSpeed; closer in, it uses Speed plus DopSpeed.
            if (Vector3.Distance(transform.position , TarPos) > 5)
            {
                RealSpeed = Speed * 2;
            }
            else
            {
                RealSpeed = Speed + DopSpeed;
            }
        }
        // Chill gates the loop; a bee with a position but Chill false gets only the speed update
        // above.
        if (Chill)
        {
            updateTimer += Time.deltaTime;
            if (updateTimer >= .5f)
            {
                updateTimer = 0;
                // The eight steps alternate between low points and high points (3 units higher)
                // around the object, at radius r = 2 + DopRadius and height h = HeightFly +
                // DopHeight. The order is left, left-forward, forward, forward-right, right,
                // right-back, back, back-left. For r = 2, step 1 sits at (-2, h+3, 2), about 2.8
                // units out horizontally.
                if (FlyStep == 0)
                {
                    // The target is rebuilt from the object's current position on each tick, so
                    // the loop follows the object if it moves.
                    if (TarPos != ChillPosition.transform.position + Vector3.up * (HeightFly + DopHeight) + Vector3.left * (2 + DopRadius))
                    {
                        TarPos = ChillPosition.transform.position + Vector3.up * (HeightFly + DopHeight) + Vector3.left * (2 + DopRadius);
                    }
                    // 3 units is the arrival radius for every step.
                    if (Vector3.Distance(transform.position, TarPos) < 3)
                    {
                        FlyStep = 1;
                    }

                }
                // The steps are tested in order within one tick, so a bee already within 3 units
                // of the next point also advances past it. Step 7 wraps to 0 last, so that step
                // waits for the next tick.
                if (FlyStep == 1)
                {
                    if (TarPos != ChillPosition.transform.position + Vector3.up * (HeightFly + 3 + DopHeight) + (Vector3.left + Vector3.forward) * (2 + DopRadius))
                    {
                        TarPos = ChillPosition.transform.position + Vector3.up * (HeightFly + 3 + DopHeight) + (Vector3.left + Vector3.forward) * (2 + DopRadius);
                    }
                    if (Vector3.Distance(transform.position, TarPos) < 3)
                    {
                        FlyStep = 2;
                    }
                }
                if (FlyStep == 2)
                {
                    if (TarPos != ChillPosition.transform.position + Vector3.up * (HeightFly + DopHeight) + Vector3.forward * (2 + DopRadius))
                    {
                        TarPos = ChillPosition.transform.position + Vector3.up * (HeightFly + DopHeight) + Vector3.forward * (2 + DopRadius);
                    }
                    if (Vector3.Distance(transform.position, TarPos) < 3)
                    {
                        FlyStep = 3;
                    }
                }
                if (FlyStep == 3)
                {
                    if (TarPos != ChillPosition.transform.position + Vector3.up * (HeightFly + 3 + DopHeight) + (Vector3.forward + -Vector3.left) * (2 + DopRadius))
                    {
                        TarPos = ChillPosition.transform.position + Vector3.up * (HeightFly + 3 + DopHeight) + (Vector3.forward + -Vector3.left) * (2 + DopRadius);
                    }
                    if (Vector3.Distance(transform.position, TarPos) < 3)
                    {
                        FlyStep = 4;
                    }
                }
                if (FlyStep == 4)
                {
                    if (TarPos != ChillPosition.transform.position + Vector3.up * (HeightFly + DopHeight) + -Vector3.left * (2 + DopRadius))
                    {
                        TarPos = ChillPosition.transform.position + Vector3.up * (HeightFly + DopHeight) + -Vector3.left * (2 + DopRadius);
                    }
                    if (Vector3.Distance(transform.position, TarPos) < 3)
                    {
                        FlyStep = 5;
                    }
                }
                if (FlyStep == 5)
                {
                    if (TarPos != ChillPosition.transform.position + Vector3.up * (HeightFly + 3 + DopHeight) + (-Vector3.forward + -Vector3.left) * (2 + DopRadius))
                    {
                        TarPos = ChillPosition.transform.position + Vector3.up * (HeightFly + 3 + DopHeight) + (-Vector3.forward + -Vector3.left) * (2 + DopRadius);
                    }
                    if (Vector3.Distance(transform.position, TarPos) < 3)
                    {
                        FlyStep = 6;
                    }
                }
                if (FlyStep == 6)
                {
                    if (TarPos != ChillPosition.transform.position + Vector3.up * (HeightFly + DopHeight) + -Vector3.forward * (2 + DopRadius))
                    {
                        TarPos = ChillPosition.transform.position + Vector3.up * (HeightFly + DopHeight) + -Vector3.forward * (2 + DopRadius);
                    }
                    if (Vector3.Distance(transform.position, TarPos) < 3)
                    {
                        FlyStep = 7;
                    }
                }
                if (FlyStep == 7)
                {
                    if (TarPos != ChillPosition.transform.position + Vector3.up * (HeightFly + 3 + DopHeight) + (-Vector3.forward + Vector3.left) * (2 + DopRadius))
                    {
                        TarPos = ChillPosition.transform.position + Vector3.up * (HeightFly + 3 + DopHeight) + (-Vector3.forward + Vector3.left) * (2 + DopRadius);
                    }
                    if (Vector3.Distance(transform.position, TarPos) < 3)
                    {
                        FlyStep = 0;
                    }
                }
                // eulerAngles.x lies in 0..360, so a pitch within 1 degree of level is above 359 or
                // below 1; near the waypoint it is then levelled.
                holdLevel = Vector3.Distance(transform.position, TarPos) < 5 && (transform.eulerAngles.x > 359 || transform.eulerAngles.x < 1);
                // Thrust is fixed to this tick's direction and speed and reused on every step
                // until the next tick.
                forceVector = (TarPos - transform.position).normalized * RealSpeed * Time.fixedDeltaTime;
                // underHF compares against HeightFly as a world height, without DopHeight or the
                // object's height.
                underHF = transform.position.y < HeightFly;
                var relativePos = TarPos - transform.position;

                myRot = Quaternion.LookRotation(relativePos);
            }
            // Applied on every physics step, unlike the half-second calculations above.
            RB.AddForce(forceVector);
            // Turns toward the waypoint with t = fixedDeltaTime per step.
            transform.rotation = Quaternion.Slerp(transform.rotation, myRot, Time.fixedDeltaTime);

            if (underHF)
            {
                RB.AddForce(0, 2f, 0);
            }
            if (holdLevel)
            {
                var eulers = transform.eulerAngles;
                // Pitch is mapped to -180..180 and clamped to 0, which zeroes it while yaw and
                // roll stay unchanged.
                eulers.x = (eulers.x > 180) ? eulers.x - 360 : eulers.x;
                eulers.x = Mathf.Clamp(eulers.x, 0, 0);
                transform.rotation = Quaternion.Euler(eulers);
            }
        }
    }
    /// <summary>
    /// Picks the nearest building of the preferred kind, falling back to a second kind and then the
    /// queen. A destroyed position (hp &lt;= 0) is cleared first, and a removed one (compares equal to
    /// null) clears the name, so the search runs again.
    /// </summary>
    public void SearchChillZone()
    {
        // Dist starts at 10000, so only buildings closer than that can be picked.
        HP FoundPos = null;
        float PosDist = 0;
        float Dist = 10000;
        // WarBee2 prefers a Camp, then a Bunker, then the queen.
        if (WarBee2)
        {
            if (ChillPosition != null)
            {
                if (ChillPosition.hp <= 0)
                {
                    Name = null;
                    ChillPosition = null;
                }
            }
            else
            {
                Name = null;
            }
            // When a live camp is already held, the method returns at once without a rescan.
            if (Name != "Camp")
            {
                foreach (HP B in Waves.Wav.AllBuild)
                {
                     if (B.BuildCard == null)
                    {
                        continue;
                    }
                    if (B.BuildCard.name == "Camp")
                    {
                        // ChillPosition is set to the nearest building so far after each match.
                        // Because the test uses <=, a later building at equal distance wins.
                        PosDist = Vector3.Distance(transform.position, B.transform.position);
                        if (PosDist <= Dist)
                        {
                            Dist = PosDist;
                            FoundPos = B;
                        }
                        ChillPosition = FoundPos;
                        Name = "Camp";
                    }
                }
            }
            else
            {
                return;
            }
            if (ChillPosition == null)
            {
                foreach (HP B in Waves.Wav.AllBuild)
                {
                    if (B.BuildCard == null)
                    {
                        continue;
                    }
                    if (B.BuildCard.name == "Bunker")
                    {
                        PosDist = Vector3.Distance(transform.position, B.transform.position);
                        if (PosDist <= Dist)
                        {
                            Dist = PosDist;
                            FoundPos = B;
                        }
                        ChillPosition = FoundPos;
                        Name = "Bunker";
                    }
                }
            }
            if (ChillPosition == null)
            {
                ChillPosition = Waves.Wav.Queen;
                Name = "Queen";
            }
        }
        // WarBee3 prefers a Bunker, then a Camp, then the queen, registering through the queen's
        // AddChilling on that last fallback.
        if(WarBee3)
        {
            if (ChillPosition != null)
            {
                if (ChillPosition.hp <= 0)
                {
                    Name = null;
                    ChillPosition = null;
                }
            }
            else
            {
                Name = null;
            }
            if (Name != "Bunker")
            {
                foreach (HP B in Waves.Wav.AllBuild)
                {
                     if (B.BuildCard == null)
                    {
                        continue;
                    }
                    if (B.BuildCard.name == "Bunker")
                    {
                        PosDist = Vector3.Distance(transform.position, B.transform.position);
                        if (PosDist <= Dist)
                        {
                            Dist = PosDist;
                            FoundPos = B;
                        }
                        ChillPosition = FoundPos;
                        Name = "Bunker";
                    }
                }
            }
            else
            {
                return;
            }
            if (ChillPosition == null)
            {
                foreach (HP B in Waves.Wav.AllBuild)
                {
                    if (B.BuildCard == null)
                    {
                        continue;
                    }
                    if (B.BuildCard.name == "Camp")
                    {
                        PosDist = Vector3.Distance(transform.position, B.transform.position);
                        if (PosDist <= Dist)
                        {
                            Dist = PosDist;
                            FoundPos = B;
                        }
                        ChillPosition = FoundPos;
                        Name = "Camp";
                    }
                }
            }
            if (ChillPosition == null)
            {
                ChillPosition = Waves.Wav.Queen;
                Waves.Wav.Queen.AddChilling(this);
                Name = "Queen";
            }
        }
        // Medic bees use the nearest Hospital, then the queen. While Name is Hospital the scan is
        // skipped, but the queen fallback still applies if the position is null.
        if(Medicbee)
        {
            if (ChillPosition != null)
            {
                if (ChillPosition.hp <= 0)
                {
                    Name = null;
                    ChillPosition = null;
                }
            }
            if (Name != "Hospital")
            {
                foreach (HP B in Waves.Wav.AllBuild)
                {
                     if (B.BuildCard == null)
                    {
                        continue;
                    }
                    if (B.BuildCard.name == "Hospital")
                    {
                        PosDist = Vector3.Distance(transform.position, B.transform.position);
                        if (PosDist <= Dist)
                        {
                            Dist = PosDist;
                            FoundPos = B;
                        }
                        ChillPosition = FoundPos;
                        Name = "Hospital";
                    }
                }
            }
            if (ChillPosition == null)
            {
                ChillPosition = Waves.Wav.Queen;
                Waves.Wav.Queen.AddChilling(this);
                Name = "Queen";
            }
        }
    }
}
