/*
 * Runs a building's timed production cycle on each physics step. FixedUpdate advances a running
 * cycle through Working. While idle, it lets CanStart count down the wait after the last cycle,
 * check the output storage and the input stock against Cost, and then start a new cycle. Prepare
 * resets every effect list before a cycle. Working moves timer toward TimeProd and drives each
 * effect while the elapsed fraction ClampTimer lies inside that effect's window. EndWork rounds
 * the storage amounts and begins the wait. The timer field is shared: it counts the wait first and
 * then the cycle, and a cycle can only start while it is zero.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class SotaSpecFactory : SotaSpec
{
    [Space(20)]

    public float TimeProd;
    public List<Res> Cost;
    public float WhaitTime;
    public bool started, doing, ending;

    [Space(20)]
    [Space(10)]
    public List<Rotator> Rotators;
    [Space(10)]
    public List<Jumper> Jumpers;
    [Space(10)]
    public List<FillerObject> Fillers;    
    [Space(10)]
    public List<Coloring> Colorings;
    [Space(10)]
    public List<Effects> Parts;
    [Space(10)]
    public List<Anim> Anims;
    [Space(10)]
    public List<AudioProd> Audios;
    [Space(10)]
    public List<StoreIn> StoreIns;
    [Space(10)]
    public List<ShaderGo> Shaders;
    [Space(10)]
    public float timer;
    /// <summary>
    /// The elapsed share of the cycle, from 0 to 1. Every effect window is compared against it.
    /// </summary>
    public float ClampTimer;
    public bool working=false;
    public bool waiting=false;

    public override void Start()
    {
        // The cycle length, cost and wait all come from Base. TimeProd is in seconds, because
        // timer grows by the fixed step.
        TimeProd = Base.TimeProdAdd;
        Cost = Base.ResourcesProdAdd;
        WhaitTime = Base.WaitProdAdd;
        // SotaSpecProdaction sets Prodaction before it calls this method, so only a plain factory
        // registers itself as Factory.
        if (Prodaction == false) Factory = this;
        Prepare();
        base.Start();
    }
    public void FixedUpdate()
    {
        if (working == true) Working();
        else CanStart();
    }
    public virtual void CanStart()
    {
        // While Stop is set, no wait is counted and no cycle starts. A cycle that is already
        // running still finishes through Working.
        if (Stop == false)
        {
            if (waiting == true)
            {
                if (timer < WhaitTime) timer += Time.fixedDeltaTime;
                else
                {
                    timer = 0;
                    waiting = false;
                    // The wait ends here and timer is zero again, so the check below can start a
                    // cycle in this same step. In that case Prepare runs twice.
                    Prepare();
                }
            }
            // A full output storage blocks the start before the input stock is even checked.
            if(StorageOut != null&&StorageOut.filled==true)return;
            bool enough = true;
            if (StorageIn.Count > 0)
                foreach (Res r in Cost)
                {
                    // A cost of 5 needs 5 stored units. With no input storages, enough stays true and
                    // the cycle starts for free.
                    float stored = 0f;
                    foreach (SotaStorage SI in StorageIn)
                        if (SI.type == r.type) stored += SI.current;
                    if (stored < r.count) enough = false;
                }            
            // timer is nonzero only while the wait is still counting. Calling Working here gives
            // the first cycle step in the same physics step.
            if (enough == true&&timer==0)
            {
                Prepare();
                Working();
            }
        }
    }
    private void Prepare()
    {
        foreach (Rotator R in Rotators)
        {
            R.EndedAngle = -1f;
            if (R.SmoothStart == true)
            {
                // Example: with TimeProd 10, whenOn 0.1 and WhenSpeedUp 0.3, TimeWhenSpeedUp is 3
                // s and the rate is Speed/(3-1). Full speed is therefore reached in exactly the 2
                // s window.
                R.TimeWhenSpeedUp = R.WhenSpeedUp * TimeProd;
                R.SpeedPerSecOn = (R.Speed / (R.TimeWhenSpeedUp - (TimeProd * R.whenOn)));
                R.StartSpeed = 0;
            }
            if (R.SmoothStop == true)
            {
                R.TimeWhenSpeedDown = R.WhenSpeedDown * TimeProd;
                // This mirrors the speed-up rate. The rate spreads Speed over the span from
                // whenOff to WhenSpeedDown, measured in seconds.
                R.SpeedPerSecOff = (R.Speed / (R.TimeWhenSpeedDown - (TimeProd * R.whenOff)));
                R.StopSpeed = R.Speed;
            }
        }
        foreach (ShaderGo SG in Shaders)
        {
            if (SG.M != null)
                SG.mat = SG.M.materials[SG.NumOfMat];
            // Resets the shader value to start, so each cycle ramps from the same point.
            SG.mat.SetFloat("Vector1_3e676aa2847e4212b6da1bbaea3e6641", SG.start);
        }
        foreach (Jumper J in Jumpers)
        {
            J.StartSpeed = 0;
            J.JumpUp = true;
        }
        foreach (Coloring C in Colorings)
        {
            // The material comes from the MeshRenderer if one is set, and otherwise from SM. Its
            // emissive colour, or its plain colour, is reset to the starting value.
            if (C.M != null)
                C.mat = C.M.materials[C.NumOfMat];
            else
                C.mat = C.SM.materials[C.NumOfMat];
            if (C.StartmEmis != null)
                C.mat.SetColor("_EmissiveColor", C.StartmEmis.GetColor("_EmissiveColor"));
            else
                C.mat.color = C.StartFactoryColor;
        }
        foreach (Anim A in Anims)
        {
            A.Did = false;
        }
        foreach (AudioProd A in Audios)
        {
            A.Did = false;
        }
        foreach (StoreIn S in StoreIns)
        {
            // Snapshots the storage amount so that Working drains exactly that total over the
            // window.
            S.current = S.storagein.current;
        }
    }
    public void Working()
    {
        // Setting working makes FixedUpdate call this method directly on every later step until
        // EndWork clears it.
        if (working == false) working = true;
        if (timer < TimeProd)
        {
            timer += Time.fixedDeltaTime;
            ClampTimer = Mathf.Clamp01(timer / TimeProd);
            foreach (Rotator R in Rotators)
            {
                // Speed is in turns per second, because the rotation uses Speed times 360 degrees.
                // After WhenSpeedUp, StartSpeed stays where it is and the part keeps turning until
                // whenOff clears Started.
                if (R.whenOn <= ClampTimer && R.WhenSpeedUp >= ClampTimer)
                {
                    if (R.SmoothStart == true)
                        R.StartSpeed = Mathf.MoveTowards(R.StartSpeed, R.Speed, R.SpeedPerSecOn * Time.fixedDeltaTime);
                    else
                        R.StartSpeed = R.Speed;
                    R.Started = true;
                }
                if (R.whenOff <= ClampTimer)
                {
                    if (R.SmoothStop == true)
                    {
                        if (R.StopSpeed > 0.1f)
                            R.StopSpeed = Mathf.MoveTowards(R.StopSpeed, 0f, R.SpeedPerSecOff * Time.fixedDeltaTime);
                    }
                    else 
                        R.StopSpeed = 0;
                    R.Started = false;
                    float tim = R.WhenSpeedDown * TimeProd-timer;
                    // 90/(StopSpeed*360) is the time needed for a quarter turn at the current
                    // speed. Once that time exceeds the seconds left before WhenSpeedDown, the
                    // part stops spinning freely and settles on an angle.
                    if ((90/(R.StopSpeed*360f)) > tim)
                    {
                        if(R.EndedAngle == -1)
                        {
                            // Picks the next multiple of 60 degrees at or above y. For example,
                            // y=100 gives 260%60=20, so the target is 120. y=350 gives a target of
                            // 360.
                            float n=R.Rotating.eulerAngles.y;
                            float m=360f-n;
                            n = m % 60;
                            m = R.Rotating.eulerAngles.y + n;
                            R.EndedAngle = m;
                        }                        
                        else if(R.Rotating.eulerAngles.y!= R.EndedAngle && !(R.EndedAngle == 360 && R.Rotating.eulerAngles.y < 1f))
                            R.Rotating.eulerAngles = Vector3.MoveTowards(R.Rotating.eulerAngles, new Vector3(0, R.EndedAngle, 0), R.StopSpeed*360f*Time.fixedDeltaTime);
                    }
                    else R.Rotating.Rotate(new Vector3(0, R.StopSpeed * 360f, 0) * Time.fixedDeltaTime); 
                }
                if (R.Started == true)
                    R.Rotating.Rotate(new Vector3(0, R.StartSpeed * 360f, 0) * Time.fixedDeltaTime);
            }
            foreach (Jumper J in Jumpers)
            {
                // Speed is in units per second for MoveTowards. The rates are recomputed on each
                // step with the same formula that Prepare uses for rotators.
                if (J.whenOn <= ClampTimer && J.WhenSpeedUp >= ClampTimer)
                {
                    if (J.SmoothStart == true)
                    {
                        J.TimeWhenSpeedUp = J.WhenSpeedUp * TimeProd;
                        J.SpeedPerSecOn = (J.Speed / (J.TimeWhenSpeedUp - (TimeProd * J.whenOn)));
                        J.StartSpeed = Mathf.MoveTowards(J.StartSpeed, J.Speed, J.SpeedPerSecOn * Time.fixedDeltaTime);
                    }
                    else
                        J.StartSpeed = J.Speed;
                }
                if (J.whenOff <= ClampTimer && J.WhenSpeedDown >= ClampTimer)
                {
                    if (J.SmoothStop == true)
                    {
                        J.TimeWhenSpeedDown = J.WhenSpeedDown * TimeProd;
                        J.SpeedPerSecOff = (J.Speed / (J.TimeWhenSpeedDown - (TimeProd * J.whenOff)));
                        J.StartSpeed = Mathf.MoveTowards(J.StartSpeed, 0f, J.SpeedPerSecOff * Time.fixedDeltaTime);
                    }
                }
                // The part moves back and forth only between whenOn and WhenSpeedDown. tim is the
                // number of seconds left in that span.
                if (J.whenOn <= ClampTimer && J.WhenSpeedDown >= ClampTimer)
                {
                    float tim = J.WhenSpeedDown * TimeProd - timer;
                    if (J.JumpUp == true)
                    {
                        // Turns back early when the run to JumpPointTwo would overrun the
                        // remaining time; only this jumper skips the rest of its step.
                        if ((Vector3.Distance(J.Jumping.position, J.JumpPointTwo.position)*2.5f / J.StartSpeed) > tim) { J.JumpUp = false; continue; }
                        J.Jumping.position = Vector3.MoveTowards(J.Jumping.position, J.JumpPointTwo.position, J.StartSpeed * Time.fixedDeltaTime);
                        if (Vector3.Distance(J.Jumping.position, J.JumpPointTwo.position) < 0.03f)
                        {
                            J.JumpUp = false;
                        }
                    }
                    else
                    {
                        J.Jumping.position = Vector3.MoveTowards(J.Jumping.position, J.JumpPointOne.position, J.StartSpeed * Time.fixedDeltaTime);
                        if (Vector3.Distance(J.Jumping.position, J.JumpPointOne.position) < 0.03f)
                        {
                            // Waits at JumpPointOne when a new jump would not finish in time; the
                            // other effects still run this step.
                            if ((Vector3.Distance(J.Jumping.position, J.JumpPointTwo.position) * 2.5f / J.StartSpeed) > tim) continue;
                            J.JumpUp = true;
                        }
                    }
                }
            }
            foreach (FillerObject F in Fillers)
            {
                // Moving at dist/tim covers the whole distance in the window. For example, a
                // distance of 2 over a window of 0.2 of a 10 s cycle gives 1 unit per second.
                float dist = Vector3.Distance(F.FilledPointOne.localPosition, F.FilledPointTwo.localPosition);
                if (F.whenOn <= ClampTimer && F.whenOnStop >= ClampTimer)
                {
                    float tim = (F.whenOnStop - F.whenOn) * TimeProd;
                    F.Filler.localPosition = Vector3.MoveTowards(F.Filler.localPosition, F.FilledPointTwo.localPosition, (dist / tim) * Time.fixedDeltaTime);
                    // Each Cost entry is drained at count/tim per second from every input storage
                    // of its type, so a cost of 5 over 2 s removes 2.5 per second. EndWork rounds
                    // off the fractions left by these steps.
                    if (F.StoreIn == true)
                        for (int n = 0; n < Cost.Count; n++)
                            for (int m = 0; m < StorageIn.Count; m++)
                                if (StorageIn[m].type == Cost[n].type && StorageIn[m].current > 0) StorageIn[m].current -= (Cost[n].count / tim) * Time.fixedDeltaTime;
                }
                if (F.whenOff <= ClampTimer && F.whenOffStop >= ClampTimer)
                {
                    float tim = (F.whenOffStop - F.whenOff) * TimeProd;
                    F.Filler.localPosition = Vector3.MoveTowards(F.Filler.localPosition, F.FilledPointOne.localPosition, (dist / tim) * Time.fixedDeltaTime);
                    if (F.StoreOut == true)
                        StorageOut.current += (Base.CountProdAdd / tim) * Time.fixedDeltaTime;
                }
            }
            foreach (Coloring C in Colorings)
            {
                if (C.whenOn <= ClampTimer && C.whenOff >= ClampTimer)
                {
                    if (C.StartmEmis != null)
                    {
                        Color cs = C.mat.GetColor("_EmissiveColor");
                        // Lerp by a per-step factor approaches the target colour gradually rather
                        // than landing on it. At exactly whenOff, this branch and the return
                        // branch both run.
                        cs = Color.Lerp(cs, C.EndEmis.GetColor("_EmissiveColor"), Time.fixedDeltaTime * C.ColorChangeSpeedOn);
                        C.mat.SetColor("_EmissiveColor", cs);
                    }
                    else
                    {
                        C.mat.color = Color.Lerp(C.mat.color, C.FactoryColor, Time.fixedDeltaTime * C.ColorChangeSpeedOn);
                    }
                }
                if (C.whenOff <= ClampTimer)
                {
                    if (C.StartmEmis != null)
                    {
                        Color cs = C.mat.GetColor("_EmissiveColor");
                        cs = Color.Lerp(cs, C.StartmEmis.GetColor("_EmissiveColor"), Time.fixedDeltaTime * C.ColorChangeSpeedOff);
                        C.mat.SetColor("_EmissiveColor", cs);
                    }
                    else
                    {
                        C.mat.color = Color.Lerp(C.mat.color, C.StartFactoryColor, Time.fixedDeltaTime * C.ColorChangeSpeedOff);
                    }
                }
            }
            foreach (ShaderGo SG in Shaders)
            {
                if (SG.whenOn <= ClampTimer && SG.whenOff >= ClampTimer)
                {
                    float tim = (SG.whenOff - SG.whenOn) * TimeProd;
                    float x = SG.mat.GetFloat("Vector1_3e676aa2847e4212b6da1bbaea3e6641");
                    // Adds (end-start)/tim per second, so the value reaches about end at whenOff.
                    // Inside FixedUpdate, Time.deltaTime returns the fixed step.
                    x = x + (SG.end - SG.start) / tim * Time.deltaTime;
                    SG.mat.SetFloat("Vector1_3e676aa2847e4212b6da1bbaea3e6641",x);
                }
            }
            foreach (StoreIn S in StoreIns)
            {
                if (S.whenOn <= ClampTimer && S.whenOff >= ClampTimer)
                {
                    float tim = (S.whenOff - S.whenOn) * TimeProd;
                    S.storagein.current -= (S.current / tim) * Time.fixedDeltaTime;
                }
            }
            foreach (Effects effect in Parts)
            {
                if (effect.whenOn <= ClampTimer && effect.whenOff >= ClampTimer)
                {
                    float tim = (effect.whenOff - effect.whenOn) * TimeProd;
                    if (effect.StoreOut == true)
                        StorageOut.current += (Base.CountProdAdd / tim) * Time.fixedDeltaTime;
                    // Play is only called when the system is not already playing, so the particles
                    // are not restarted on every step.
                    if (effect.Part.isPlaying == false) effect.Part.Play();
                }
                if (effect.whenOff <= ClampTimer)
                {
                    effect.Part.Stop();
                }
            }
            foreach (Anim A in Anims)
            {
                if (A.whenOn <= ClampTimer && A.whenOff >= ClampTimer)
                {
                    // With Once, the animation plays a single time per cycle. Without it, Did
                    // stays false, so the animation plays again whenever it has stopped inside the
                    // window.
                    if (A.Once == true || A.anim.isPlaying == false)
                    {
                        if (A.Did == false)
                        {
                            if(A.Once == true)
                                A.Did = true;
                            // An empty Which plays the default clip.
                            if (A.Which != "")
                                A.anim.Play(A.Which);
                            else A.anim.Play();
                            if (A.part != null)
                                A.part.Play();
                        }
                    }
                }
                if (A.whenOff <= ClampTimer)
                {
                    if (A.part != null)
                        A.part.Stop();
                    A.anim.Stop();
                }
            }
            foreach (AudioProd A in Audios)
            {
                if (A.whenOn <= ClampTimer && A.whenOff >= ClampTimer)
                {
                    // Unlike animations, audio always waits for the source to go quiet before it
                    // plays again.
                    if (!A.source.isPlaying && A.Did == false)
                    {
                        if (A.Once == true)
                            A.Did = true;
                        A.source.Play();
                    }
                }
                if (A.whenOff <= ClampTimer)
                {
                    A.source.Stop();
                }
            }
        }
        else
            EndWork();
    }
    public virtual void EndWork()
    {
        working = false;
        waiting = true;
        if(StorageOut!=null)
            StorageOut.current = Mathf.Round(StorageOut.current);
        // With waiting set and timer at zero, CanStart now counts WhaitTime before the next cycle.
        timer = 0;
        foreach (SotaStorage SI in StorageIn)
            SI.current = Mathf.Round(SI.current);
    }
    public override void Stoping(bool stop, bool change, Button B)
    {
        base.Stoping(stop, change, B);
    }
    public override void Choosed()
    {
        base.Choosed();
    }
}
