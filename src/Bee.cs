/*
 * Runs a worker bee's job logic on the physics step. After a two-second delay, each FixedUpdate
 * calls Tasking. Tasking sets or clears the BeeFly Chill flag from the current work and Main alarm
 * mode, then runs the role method for Base.Type. Carier links the bee to a SotaStorage task from
 * Main and shuttles between storage DropPlaces. Digger sends it to a random dig point and picks up
 * a resource after DigTimer seconds, and Builder raises a site's BuildTimer while the bee is near
 * it. The fields task, Target, Building, Diggering and buffer carry the job from step to step, and
 * a new flight through beeFly.StartWork is requested only while beeFly.FlyStage is 0.
 */
using System.Collections.Generic;
using UnityEngine;
using static Main;

/// <summary>
/// Worker bee state machine. Base.Type selects the carrier, digger, builder or, for Idle, idle
/// role, which tries carrying first and then digging.
/// </summary>
public class Bee : MonoBehaviour
{
    /// <summary>
    /// Supplies Type, which picks the role method each step, and BuildSpeedAdd, the build rate used
    /// by Builder.
    /// </summary>
    public Be Base;
    public BeeFly beeFly;
    public HP hp;
    /// <summary>
    /// Storage the bee works for; with its give flag the bee fetches from it, otherwise it delivers
    /// to it.
    /// </summary>
    public SotaStorage task;
    public bool Temporary;
    /// <summary>
    /// Storage the bee is flying to right now: either task itself or a source found through
    /// Main.Ins.FindGive while fetching for a get task.
    /// </summary>
    public SotaStorage Target;
    public BuildingObject Building;
    public DiggerPoint Dig;
    public ResourcesBucket bucket;

    public ParticleSystem spray;
    public Animation WorkAnim;
    public AudioSource WorkAudio;

    [Space(10)]
    public float buffer;
    public Main.StoreType ResType;
    public float timerIt;

    /// <summary>
    /// Seconds a digger must stay in range of its dig point before the pickup, compared against
    /// timerDig.
    /// </summary>
    public float DigTimer;
    public float timerDig;
    public bool Diggering;

    float findstoreTimer;
    float starttimer;
    float timercheck;

    float FirstDist;

    float DigUpdateTimer;
    /// <summary>
    /// Throttles the Idle search for work to one attempt per second of fixed time.
    /// </summary>
    float FindTaskTimer;

    private void Start()
    {
        // Other branches call beeFly without a null check, so a BeeFly component on the same
        // object is required.
        beeFly = GetComponent<BeeFly>();

        Main.Ins.Bees.Add(this);
    }

    public void SetTask(SotaStorage newTask)
    {
        task = newTask;
        // Clearing the task resets FlyStage to 0, which the movement branches read as free to
        // start a new flight; assigning a task leaves the current flight as it is.
        if (newTask == null)
        {
            beeFly.FlyStage = 0;
        }
    }
    public SotaStorage GetTask()
    {
        return task;
    }

    public void FixedUpdate()
    {
        timerIt += Time.fixedDeltaTime;
        // With the usual 0.02 s step, starttimer passes 2 after about 100 steps, and the step that
        // finds it above 2 is the first to run Tasking.
        if (starttimer > 2)
            Tasking();
        else
            starttimer += Time.fixedDeltaTime;
    }

    void Tasking()
    {

        if (beeFly != null && beeFly.Chill != null)
        {
            // A chilling bee is woken when it has a task, is digging or has a building, and alarm
            // mode is off; a bee that is not chilling is set to chill whenever alarm mode is on.
            if (beeFly.Chill.Chill == true)
            {
                if ((task != null || Diggering == true || Building != null) && !Main.Ins.AlarmMode)

                {
                    beeFly.Chill.Chill = false;
                }
            }
            else
            {
                if (Main.Ins.AlarmMode)
                    beeFly.Chill.Chill = true;
            }
        }





        if (Base.Type == Main.BeeType.Idle)
        {
            Idle();
        }

        if (Base.Type == Main.BeeType.Carier)
        {
            Carier();
        }

        if (Base.Type == Main.BeeType.Digger)
        {
            Digger();
        }

        if (Base.Type == Main.BeeType.Builder)
        {
            BuilderBee();
        }
    }
    /// <summary>
    /// A free bee looks for work once per second: Carier first, then Digger only if no task was
    /// taken and the bee holds no load. A busy bee carries on with digging before carrying.
    /// </summary>
    void Idle()
    {
        if (task == null && Diggering == false)
        {
            FindTaskTimer += Time.fixedDeltaTime;
            if (FindTaskTimer >= 1)
            {
                FindTaskTimer = 0;
                Carier();
                if (task == null && buffer == 0)
                {
                    Digger();
                }
            }
        }
        else
        {
            if (Diggering)
            {
                Digger();
            }
            else
            {
                if (task != null)
                {
                    Carier();
                }
            }
        }
    }
    /// <summary>
    /// A free builder builds when BuildProcces has sites and carries otherwise; once it has a
    /// building, that takes priority over a carrying task.
    /// </summary>
    void BuilderBee()
    {
        if (Building == null && task == null)
        {
            if (Main.Ins.BuildProcces.Count != 0)
            {
                Builder();
            }
            else
            {
                Carier();
            }
        }
        else
        {
            if (Building != null)
            {
                Builder();
            }
            else
            {
                if (task != null)
                {
                    Carier();
                }
            }
        }
    }
    void Builder()
    {
        if (Main.Ins.BuildProcces.Count != 0)
        {
            if (Building != null)
            {
                // A site that is no longer filled is given up and the flight reset, so the next
                // step runs the selection below again.
                if (!Building.filled)
                {
                    Building = null;
                    beeFly.FlyStage = 0;
                    return;
                }

                // Beyond 3.5 units a flight is requested only when none is running; within 3.5
                // units the bee builds.
                if (Vector3.Distance(transform.position, Building.BuildPlace.transform.position) > 3.5f)
                {
                    if (beeFly.FlyStage == 0)
                    {
                        beeFly.StartWork(Building.BuildPlace);
                        return;
                    }
                }
                else
                {

                    // BuildTimer grows by BuildSpeedAdd per second: with BuildSpeedAdd 0.5 and a
                    // 0.02 s step it gains 0.01 each step.
                    Building.BuildTimer += Base.BuildSpeedAdd * Time.fixedDeltaTime;

                    if (Building.RepairVFX) Building.RepairVFX.gameObject.SetActive(true);
                    if (spray) spray.Play();
                    if (WorkAnim) WorkAnim.Play("Stuchanie");
                    if (WorkAudio && !WorkAudio.isPlaying) WorkAudio.Play();

                    // Lerp by the step time closes about 2% of the remaining gap per 0.02 s step,
                    // easing the bee onto the BuildPlace pose.
                    transform.position = Vector3.Lerp(transform.position, Building.BuildPlace.position, Time.fixedDeltaTime);
                    transform.rotation = Quaternion.Lerp(transform.rotation, Building.BuildPlace.rotation, Time.fixedDeltaTime);
                }
            }
            else
            {
                // Both limits start at 1000, so sites 1000 units or more away are never picked;
                // only sites with no building or marked filled are candidates.
                float MinDist = 1000;
                float FarDist = 1000;
                BuildingObject CloseObj = null;
                BuildingObject FarObj = null;

                foreach (BuildingObject site in Main.Ins.BuildProcces)
                {
                    if (site.building == null || site.filled == true)
                    {
                        float dist = Vector3.Distance(transform.position, site.transform.position);

                        // A new nearest site also becomes the far candidate, and later sites
                        // replace it only when they are farther. Distances 10, 5, 20 give near 5
                        // and far 20, while 20, 10, 5 give 5 for both.
                        if (dist < MinDist)
                        {
                            MinDist = dist;
                            CloseObj = site;
                            FarObj = CloseObj;
                            FarDist = MinDist;
                        }
                        else
                        {
                            if (dist > FarDist)
                            {
                                FarDist = dist;
                                FarObj = site;
                            }
                        }
                    }
                }
                Building = CloseObj;
                // Random.Range(0, 2) returns 0 or 1, so about half the time the far candidate
                // replaces the nearest; FlyStage 0 lets the next step start the flight.
                if (FarObj != null && Random.Range(0, 2) == 0)
                    Building = FarObj;
                beeFly.FlyStage = 0;
            }
        }
        else
        {
            // With no sites left the building is dropped, and BuilderBee then falls back to
            // carrying.
            Building = null;
        }
    }
    /// <summary>
    /// The first part handles a current task, dropping it when it is stopped, when a get store is
    /// filled or when a give store is empty. Without a task, the last part asks Main for a new one.
    /// </summary>
    void Carier()
    {
        if (task == null)
        {
            Target = null;
            SetTask(null);
        }



        if (task != null)
        {
            if (task == null | task.Stop == true)
            {
                SetTask(null);
                Target = null;
                task = null;
            }
            else
            {
                if (task.get == true && task.filled == true)
                {
                    SetTask(null);
                    Target = null;
                    task = null;
                }
                else
                {
                    if (task.give == true && task.empty == true)
                    {
                        SetTask(null);
                        Target = null;
                        task = null;
                    }
                    else
                    {
                        // Give leg for an empty-handed bee, with task as the pickup site. Within 2
                        // units of its DropPlace the bee calls task.Give; if task is still set, it
                        // loads the bucket with task.type and leaves WorkersGive. Then it drops
                        // the task.
                        if (task.give == true && buffer == 0)
                        {
                            if (Target == null)
                            {
                                Target = task;
                            }
                            else
                            {
                                if (task.empty == true)
                                {
                                    SetTask(null);
                                    Target = null;
                                }
                                else
                                {
                                    if (Vector3.Distance(transform.position, Target.DropPlace.transform.position) > 2)
                                    {
                                        if (beeFly.FlyStage == 0)
                                        {
                                            beeFly.StartWork(Target.DropPlace.transform);
                                        }
                                    }
                                    else
                                    {
                                        task.Give(this);

                                        if (task != null)
                                        {
                                            if (bucket != null)
                                            {
                                                bucket.PickRes(task.type);
                                            }
                                            task.WorkersGive.Remove(this);
                                        }
                                        SetTask(null);
                                        Target = null;

                                    }
                                }
                            }
                        }
                        if (task != null)
                        {
                            // This leg handles get tasks and tasks with neither flag; a give task
                            // that is still set skips it.
                            if (task.get == true || (task.get == false && task.give == false))
                            {
                                if (buffer == 0)
                                {
                                    if (Target == null)
                                    {
                                        // With no load, the bee first fetches task.type from a
                                        // source returned by Main.Ins.FindGive and joins its give
                                        // workers; if there is no source, the task is abandoned.
                                        var source = Main.Ins.FindGive(task.type, this);
                                        if (source != null)
                                        {
                                            Target = source;
                                            Target.AddGiveWorker(this);
                                        }
                                        else
                                        {
                                            SetTask(null);
                                            Target = null;
                                            task = null;
                                        }
                                    }
                                    else
                                    {
                                        if (Vector3.Distance(transform.position, Target.DropPlace.transform.position) > 2)
                                        {
                                            if (beeFly.FlyStage == 0)
                                            {
                                                beeFly.StartWork(Target.DropPlace.transform);
                                            }

                                        }
                                        else
                                        {
                                            // Target is cleared after the pickup. On the next step
                                            // a nonzero buffer sends the bee to task, while a zero
                                            // buffer starts another source search.
                                            Target.Give(this);
                                            bucket.PickRes(Target.type);
                                            Target = null;
                                        }
                                    }
                                }
                                else
                                {
                                    if (Target == null)
                                    {
                                        Target = task;
                                    }
                                    else
                                    {
                                        if (Vector3.Distance(transform.position, Target.DropPlace.transform.position) > 2)
                                        {
                                            if (beeFly.FlyStage == 0)
                                            {
                                                beeFly.StartWork(Target.DropPlace.transform);
                                            }

                                        }
                                        else
                                        {
                                            // task.Get may release this bee and clear its task,
                                            // so it is checked again before use. Once delivered
                                            // the task is cleared; return skips the rest of the
                                            // step.
                                            task.Get(this);
                                            if (task != null && bucket != null)
                                            {
                                                bucket.DropRes(task.type);
                                            }
                                            if (task != null)
                                                task.WorkersGet.Remove(this);

                                            SetTask(null);
                                            Target = null;
                                            return;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }
        else
        {
            if (Main.Ins.Storages.Count != 0)
            {
                // A loaded bee asks FindGet for a store that takes ResType; if there is none, it
                // discards the load by zeroing buffer and chills. An empty bee asks
                // FindStoreForTask. A new task registers the bee as a give or get worker according
                // to its flags.
                if (buffer != 0)
                {
                    var store = Main.Ins.FindGet(ResType, this);
                    if (store != null)
                    {
                        // Temporary marks a task taken through FindGet, here and when digging;
                        // tasks from FindStoreForTask leave it unchanged.
                        Temporary = true;
                        SetTask(store);
                        if (task.give == true)
                        {
                            task.AddGiveWorker(this);
                        }
                        else
                        {
                            if (task.get == true)
                            {
                                task.AddGetWorker(this);
                            }
                        }
                    }
                    else
                    {
                        buffer = 0;
                        if (beeFly.Chill != null)
                            beeFly.Chill.Chill = true;
                    }
                }
                else
                {
                    var store = Main.Ins.FindStoreForTask(this);
                    if (store != null)
                    {
                        SetTask(store);
                        if (task.give == true)
                        {
                            task.AddGiveWorker(this);
                        }
                        else
                        {
                            if (task.get == true)
                            {
                                task.AddGetWorker(this);
                            }
                        }
                    }
                    else
                    {
                        if (beeFly.Chill != null)
                            beeFly.Chill.Chill = true;
                    }
                }
            }
        }
    }

    /// <summary>
    /// A digging job starts only when FindGet returns a Pilca store, with Nectar passed as an extra
    /// type. The bee joins that store's get workers and picks a random point from
    /// Main.Ins.DigPoints, which must not be empty because Random.Range(0, 0) gives index 0.
    /// </summary>
    void Digger()
    {
        if (Diggering == false)
        {
            var store = Main.Ins.FindGet(StoreType.Pilca, this, StoreType.Nectar);
            if (store != null)
            {
                Temporary = true;
                SetTask(store);
                task.AddGetWorker(this);
                Diggering = true;
                Dig = Main.Ins.DigPoints[Random.Range(0, Main.Ins.DigPoints.Count)];
                FirstDist = Vector3.Distance(transform.position, Dig.transform.position);
            }
        }
        else
        {
            // A dig point that was destroyed or cleared is replaced with another random one.
            if (Dig == null)
            {
                Dig = Main.Ins.DigPoints[Random.Range(0, Main.Ins.DigPoints.Count)];
                FirstDist = Vector3.Distance(transform.position, Dig.transform.position);
            }

            // Only an empty-handed bee digs: it flies within 2 units, then waits DigTimer seconds,
            // so DigTimer 3 at a 0.02 s step takes about 150 steps in range.
            if (buffer == 0)
            {
                if (Vector3.Distance(transform.position, Dig.transform.position) > 2)
                {
                    if (beeFly.FlyStage == 0)
                        beeFly.StartWork(Dig.transform);
                }
                else
                {
                    timerDig += Time.fixedDeltaTime;
                    if (timerDig >= DigTimer)
                    {
                        timerDig = 0;
                        // Finishing clears Diggering but keeps the FindGet task, so an Idle bee
                        // continues it through Carier on the next step.
                        Diggering = false;

                        Dig.Get(this);
                        bucket.PickRes(ResType);
                    }
                }
            }
        }
    }
}
