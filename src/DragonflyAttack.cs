/*
 * Runs a dragonfly's attack pass with one of three payloads chosen by type. Once within range of
 * BeeFlyDragonfly.TarPos it keeps steering the flyer at a throwaway GameObject placed a few units
 * ahead along its level heading, fires whenever Timer runs out, and counts LaunchRockets down.
 * When the count drops below zero it places a far waypoint and sets Regrouping so no branch fires.
 * On coming within 25 units of that waypoint it hands the target back through
 * DragonflySearch.RefreshScriptsTarPos. LaunchRockets is both the rounds left and the index into
 * RocketsPull.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class DragonflyAttack : MonoBehaviour
{
    public enum FriendType
    {
        Rocket,
        Clouds,
        Motel,
    }
    public FriendType type = FriendType.Rocket;
    public Transform AttPos;

    public GameObject Rocket;
    public GameObject ToxicClouds;
    public GameObject MotelBomb;

    /// <summary>
    /// Launch points indexed by LaunchRockets and used from the highest index downward;
    /// ReloadRockets reactivates entries up to index 11.
    /// </summary>
    public List<Transform> RocketsPull = new List<Transform>();
    /// <summary>
    /// Counts down once per round; starting at 11, the rocket type fires indices 11 through 0,
    /// twelve rockets, before the count reaches -1 and regrouping begins.
    /// </summary>
    public int LaunchRockets = 11;
    public float CooldownShot = 0.3f;
    public float CooldownReload = 1f;
    public Transform CloudsStart;

    public BeeFlyDragonfly BeeFlyDragonfly;
    public DragonflySearch DragonflySearch;
    public HP HP;
    public bool Regrouping;
    private GameObject Reg;
    private float Timer;

    [Header("Аудио")] 
    public AudioSource Audio;
    public AudioClip AudioShot;

    private bool Reload;
    /// <summary>
    /// LaunchRockets as set at Start, restored at once after a cloud or motel pass.
    /// </summary>
    private int LaunchCloudsSave;

    private void Start()
    {
        LaunchCloudsSave = LaunchRockets;
    }

    void Update()
    {
        if(AttPos != null)
        {
            dragonflyAttack();
        }
    }

    public void dragonflyAttack()
    {
        //Ракетная

        if(type.ToString() == "Rocket" && Vector3.Distance(transform.position, BeeFlyDragonfly.TarPos) < 42f && Regrouping == false)
        {
            // Timer starts at zero, so the first frame that meets the firing conditions shoots at
            // once.
            Timer += -1 * Time.deltaTime;

            // Makes BeeFlyDragonfly pitch into a dive instead of turning toward its target.
            BeeFlyDragonfly.Attack = true;
            if(Reg != null)
            {
                Destroy(Reg);
            }
            // Rebuilt every frame 10 units ahead on the level heading and fed to the flyer, so it
            // holds its course and stays well inside the 42-unit range while firing.
            Reg = new GameObject();
            Reg.transform.position = transform.position + Vector3.ProjectOnPlane(transform.forward, Vector3.up).normalized * 10f;

            BeeFlyDragonfly.TarPos = Reg.transform.position;

            // Rockets leave only after the dive has passed 40 degrees of pitch and while the
            // dragonfly is alive.
            if(Timer < 0 && transform.eulerAngles.x > 40f && HP.hp > 0)
            {
                ShootRocket();
                Timer = CooldownShot;
            }

            // ShootRocket leaves -1 after using index 0, and the count stays there until
            // ReloadRockets finishes.
            if(LaunchRockets < 0)
            {
                // Reload is true only after a shot, so the coroutine is started once per pass and
                // the flag is cleared here.
                if(Reload == true)
                {
                    StartCoroutine("ReloadRockets");
                    Reload = false;
                }

                // Ends the dive and sends the flyer to a point 120 units ahead; AttPos points
                // there too, so the regroup check below measures against it.
                BeeFlyDragonfly.Attack = false;
                if(Reg != null)
                {
                    Destroy(Reg);
                }
                Reg = new GameObject();
                Reg.transform.position = transform.position + Vector3.ProjectOnPlane(transform.forward, Vector3.up).normalized * 120f;
                BeeFlyDragonfly.TarPos = Reg.transform.position;
                AttPos = Reg.transform;
                Regrouping = true;
            }
        }

        //Облачная

        if(type.ToString() == "Clouds" && Vector3.Distance(transform.position, BeeFlyDragonfly.TarPos) < 10f && Regrouping == false)
        {
            // The cloud pass starts within 10 units and never sets Attack, so the flyer keeps
            // level flight; after each cloud the aim point moves 5 units ahead.
            Timer += -1 * Time.deltaTime;

            if(Timer < 0)
            {
                ShootClouds();
                Timer = CooldownShot;
                
                if(Reg != null)
                {
                    Destroy(Reg);
                }
                Reg = new GameObject();
                Reg.transform.position = transform.position + Vector3.ProjectOnPlane(transform.forward, Vector3.up).normalized * 5f;

                BeeFlyDragonfly.TarPos = Reg.transform.position;
            }

            if(LaunchRockets < 0)
            {
                if(Reload == true)
                {
                    // Clouds use no pods, so the count is refilled at once instead of by
                    // coroutine.
                    LaunchRockets = LaunchCloudsSave;
                    Reload = false;
                }

                BeeFlyDragonfly.Attack = false;
                if(Reg != null)
                {
                    Destroy(Reg);
                }
                Reg = new GameObject();
                Reg.transform.position = transform.position + Vector3.ProjectOnPlane(transform.forward, Vector3.up).normalized * 100f;
                BeeFlyDragonfly.TarPos = Reg.transform.position;
                AttPos = Reg.transform;
                Regrouping = true;
            }
        }

        //Бомбер Мотель

        if(type.ToString() == "Motel" && Vector3.Distance(transform.position, BeeFlyDragonfly.TarPos) < 30f && Regrouping == false)
        {
            // Each bomb shot drops two bombs, so from 11 six shots use indices 11 down to 0.
            Timer += -1 * Time.deltaTime;

            if(Timer < 0)
            {
                ShootBomb();
                Timer = CooldownShot;
                
                if(Reg != null)
                {
                    Destroy(Reg);
                }
                Reg = new GameObject();
                Reg.transform.position = transform.position + Vector3.ProjectOnPlane(transform.forward, Vector3.up).normalized * 5f;
                // Raises the aim point by 0, 1, 2 or 3 units, because the int overload of
                // Random.Range excludes 4.
                Reg.transform.position = new Vector3(Reg.transform.position.x, Reg.transform.position.y + Random.Range(0, 4), Reg.transform.position.z);
                BeeFlyDragonfly.TarPos = Reg.transform.position;
            }

            if(LaunchRockets < 0)
            {
                if(Reload == true)
                {
                    LaunchRockets = LaunchCloudsSave;
                    Reload = false;
                }

                BeeFlyDragonfly.Attack = false;
                if(Reg != null)
                {
                    Destroy(Reg);
                }
                Reg = new GameObject();
                Reg.transform.position = transform.position + Vector3.ProjectOnPlane(transform.forward, Vector3.up).normalized * 160f;
                BeeFlyDragonfly.TarPos = Reg.transform.position;
                AttPos = Reg.transform;
                Regrouping = true;
            }
        }

        // Regrouping ends near the far waypoint: RefreshScriptsTarPos restores the building as
        // AttPos and the flight target at FlightAltitude, and clearing Regrouping lets the
        // branches above fire again.
        if(Vector3.Distance(transform.position, AttPos.position) < 25 && Regrouping == true)
        {
            DragonflySearch.RefreshScriptsTarPos();
            Regrouping = false;
        }
    }

    private void ShootRocket()
    {
        // Casts backward from the pod with a slight upward tilt; mask -1025 has every bit set
        // except bit 10, so colliders on layer 10 are ignored.
        Ray ray = new Ray(RocketsPull[LaunchRockets].position, -RocketsPull[LaunchRockets].forward + Vector3.up * 0.2f);

        Debug.DrawRay(RocketsPull[LaunchRockets].position, (-RocketsPull[LaunchRockets].forward + Vector3.up * 0.2f) * 100, Color.red);

        if(Physics.Raycast(ray, out RaycastHit hit, 100f, -1025))
        {
            // The rocket flies to the hit point; with no hit within 100 units nothing spawns, yet
            // the pod below is still hidden and the round spent.
            Instantiate(Rocket, RocketsPull[LaunchRockets].position, RocketsPull[LaunchRockets].rotation, Main.Ins.ShotFolder.transform).GetComponent<Rocket>().TargetAttack = hit.point;
            
            Audio.PlayOneShot(AudioShot);
        }

        RocketsPull[LaunchRockets].gameObject.SetActive(false);
        LaunchRockets--;
        Reload = true;
    }

    private void ShootBomb()
    {

        Instantiate(MotelBomb, RocketsPull[LaunchRockets].position, RocketsPull[LaunchRockets].rotation, Main.Ins.ShotFolder.transform);

        LaunchRockets--;
        Reload = true;

        Instantiate(MotelBomb, RocketsPull[LaunchRockets].position, RocketsPull[LaunchRockets].rotation, Main.Ins.ShotFolder.transform);

        LaunchRockets--;
        Reload = true;
    }

    private void ShootClouds()
    {
        // Clouds start from CloudsStart and leave the RocketsPull pods untouched.
        Instantiate(ToxicClouds, CloudsStart.position, CloudsStart.rotation, Main.Ins.ShotFolder.transform);
        
        LaunchRockets--;
        Reload = true;
    }
    /// <summary>
    /// Started with LaunchRockets at -1, it re-shows pods 0 through 11, one per CooldownReload (12
    /// seconds at the default of 1), and only then sets the count back to 11.
    /// </summary>
    IEnumerator ReloadRockets()
    {
        for(int i = LaunchRockets+1; i <= 11; i++)
        {
            yield return new WaitForSeconds(CooldownReload);
            RocketsPull[i].gameObject.SetActive(true);

            if(i == 11)
            {
                LaunchRockets = 11;
            }
        }
    }
}
