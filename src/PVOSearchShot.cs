/*
 * Automatic turret that retargets every half second from Waves.Wav.AllEnemy, turns two hinges
 * toward the target and fires arrows from ArrowPull while the aim is within 20 degrees. ArrowCount
 * indexes the next arrow to fire and counts down. ReloadArrow refills spent arrows one by one, and
 * ReloadProcess blocks aiming and firing until it ends. When TFC is Working, FixedUpdate only runs
 * the cooldown and skips automatic aiming.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PVOSearchShot : MonoBehaviour
{
    /// <summary>
    /// Arrow models fired from the last index down; each fired model stays hidden until ReloadArrow
    /// shows it again.
    /// </summary>
    public List<Transform> ArrowPull = new List<Transform>();
    int ArrowCount;
    public float ShootingDistanceMin;
    public float ShootingDistanceMax = 50;
    public GameObject bullet;
    public Transform HingeTurret;
    public Transform HingeDown;
    HP TarPos;
    float Timer;
    public float CooldownShot = 1;
    public float CooldownReload = 1;
    int ArrowCountConst;
    /// <summary>
    /// Every shot sets Reload, which starts ReloadArrow once, either when the turret is idle or
    /// when Shoot finds no arrow ready.
    /// </summary>
    bool Reload;
    bool ReloadProcess;
    float TimerNewTarPos;
    HP EnemyHP;
    public Vector3 ChillPos;
    [Header("Аудио")]
    public AudioSource AudioReload;
    public AudioSource AudioShot;
    public TurretFPSControl TFC;
    float TarPosTimer;


    void Start()
    {
        // ArrowCount is an index, so four models give 3 for both counters, and the magazine is
        // empty at -1.
        ArrowCount = ArrowPull.Count - 1;
        ArrowCountConst = ArrowCount;
        ChillPos = HingeDown.localEulerAngles;
    }

    void FixedUpdate()
    {
       
        if (Timer > -1)
            Timer -= Time.fixedDeltaTime;
        if (TFC && TFC.Working)
            return;

        // Time.deltaTime inside FixedUpdate returns the fixed step, so this retargets every 0.5 s
        // of game time.
        TarPosTimer += Time.deltaTime;
        if (TarPosTimer > 0.5f)
        {
            TarPosTimer = 0;
            if (Waves.Wav.AllEnemy.Count != 0)
            {
                NewTarPos();
            }
        }


        if (TarPos != null && ArrowCount >= 0 && ReloadProcess == false)
        {

            // A target at zero HP or less is dropped, and a later search picks another.
            if (TarPos.hp <= 0)
            {
                TarPos = null;
                return;
            }

            Quaternion TargetRotationHingeTurret = Quaternion.LookRotation(TarPos.transform.position - HingeTurret.position);
            // Slerp speed is 5 per second while more than 5 degrees off and 70 once close. At a
            // 0.02 s step that is t 0.1 far away and 1.4 near, which Slerp clamps to 1, snapping
            // onto the target.
            HingeTurret.localRotation = Quaternion.Slerp(HingeTurret.localRotation, TargetRotationHingeTurret, (Quaternion.Angle(TargetRotationHingeTurret, HingeTurret.localRotation) > 5 ? 5 : 70) * Time.deltaTime);


            Quaternion TargetRotationHingeDown = Quaternion.LookRotation(TarPos.transform.position - HingeDown.position);
            HingeDown.rotation = Quaternion.Slerp(HingeDown.rotation, TargetRotationHingeDown, (Quaternion.Angle(TargetRotationHingeDown, HingeDown.rotation) > 5 ? 5 : 70) * Time.deltaTime);

            // Euler angles come in 0..360, so values above 180 are shifted down (350 becomes -10)
            // before clamping. Pitch then stays within -90..12 and yaw and roll are pinned to 0,
            // so this hinge only pitches.
            var localRotation = HingeTurret.localEulerAngles;
            localRotation.x = localRotation.x > 180 ? localRotation.x - 360 : localRotation.x;
            localRotation.x = Mathf.Clamp(localRotation.x, -90f, 12);
            localRotation.y = localRotation.y > 180 ? localRotation.y - 360 : localRotation.y;
            localRotation.y = Mathf.Clamp(localRotation.y, -0f, 0);
            localRotation.z = localRotation.z > 180 ? localRotation.z - 360 : localRotation.z;
            localRotation.z = Mathf.Clamp(localRotation.z, 0, 0);
            HingeTurret.localRotation = Quaternion.Euler(localRotation);



            // The base hinge has world pitch and roll pinned to 0, so it only turns about the
            // vertical axis.
            Vector3 localRotationDown = HingeDown.eulerAngles;
            localRotationDown.x = localRotationDown.x > 180 ? localRotationDown.x - 360 : localRotationDown.x;
            localRotationDown.x = Mathf.Clamp(localRotationDown.x, 0, 0);
            localRotationDown.z = localRotationDown.z > 180 ? localRotationDown.z - 360 : localRotationDown.z;
            localRotationDown.z = Mathf.Clamp(localRotationDown.z, 0, 0);
            HingeDown.rotation = Quaternion.Euler(localRotationDown);

            Ray key = new Ray(HingeTurret.position, HingeTurret.forward);

            Debug.DrawRay(HingeTurret.position, HingeTurret.forward * 100f, Color.red);

            // Shoot still applies the cooldown and the arrow count.
            if (Quaternion.Angle(TargetRotationHingeTurret, HingeTurret.rotation) < 20)
            {
                Shoot();   
            }
        }
        else
        {
            // Without a target the timer gets a second increment each step, so searches run about
            // every 0.25 s.
            if(TarPos == null)
            {
                TarPosTimer += Time.deltaTime;
                if (TarPosTimer > 0.5f)
                {
                    TarPosTimer = 0;
                    if (Waves.Wav.AllEnemy.Count != 0)
                    {
                        NewTarPos();
                    }
                }
            }

            
            // Rest pose: the turret turns toward world point (-90, 0, 0), the base eases back to
            // ChillPos at half the step rate, and the same clamps as above apply.
            Quaternion BackPose = Quaternion.LookRotation(new Vector3(-90, 0, 0) - HingeTurret.position);
            HingeTurret.rotation = Quaternion.Lerp(HingeTurret.rotation, BackPose, Time.fixedDeltaTime);
            // Holding Timer at CooldownShot means the first shot after a new target still waits a
            // full cooldown.
            Timer = CooldownShot;
            HingeDown.localEulerAngles = Vector3.Lerp(HingeDown.localEulerAngles, ChillPos, Time.fixedDeltaTime/2);

            var localRotation = HingeTurret.localEulerAngles;
            localRotation.x = localRotation.x > 180 ? localRotation.x - 360 : localRotation.x;
            localRotation.x = Mathf.Clamp(localRotation.x, -90f, 12);
            localRotation.y = localRotation.y > 180 ? localRotation.y - 360 : localRotation.y;
            localRotation.y = Mathf.Clamp(localRotation.y, -0f, 0);
            localRotation.z = localRotation.z > 180 ? localRotation.z - 360 : localRotation.z;
            localRotation.z = Mathf.Clamp(localRotation.z, 0, 0);
            HingeTurret.localRotation = Quaternion.Euler(localRotation);



            Vector3 localRotationDown = HingeDown.eulerAngles;
            localRotationDown.x = localRotationDown.x > 180 ? localRotationDown.x - 360 : localRotationDown.x;
            localRotationDown.x = Mathf.Clamp(localRotationDown.x, 0, 0);
            localRotationDown.z = localRotationDown.z > 180 ? localRotationDown.z - 360 : localRotationDown.z;
            localRotationDown.z = Mathf.Clamp(localRotationDown.z, 0, 0);
            HingeDown.rotation = Quaternion.Euler(localRotationDown);
            if (Reload)
            {
                StartCoroutine("ReloadArrow");
                Reload = false;
            }
        }
    }

    /// <summary>
    /// Picks the nearest enemy within ShootingDistanceMin..Max. Preference order is a free
    /// non-Hornet, then any free enemy, then a locked non-Hornet, then anything; this turret's own
    /// target counts as free. TurretLock spreads turrets across targets.
    /// </summary>
    public void NewTarPos()
    {
        HP FreeNearest = null;
        HP AnyNearest = null;
        HP FreeNonHornet = null;
        HP AnyNonHornet = null;

        float Dist = 0;
        float MinDist = 10000;

        foreach (HP EnemyHP in Waves.Wav.AllEnemy)
        {
            Dist = Vector3.Distance(HingeTurret.position, EnemyHP.transform.position);
            // Candidates change only when an enemy is at least as near as every earlier one in
            // range, so the result follows list order. A locked enemy at 8 listed before a free
            // one at 10 leaves FreeNearest null; listed after it, FreeNearest keeps the one at 10.
            if (Dist <= MinDist && Dist >= ShootingDistanceMin && Dist <= ShootingDistanceMax)
            {
                MinDist = Dist;
                AnyNearest = EnemyHP;
                if (EnemyHP.TurretLock == false || EnemyHP == TarPos)
                {
                    FreeNearest = EnemyHP;
                }
                if (EnemyHP.type != HP.FriendType.Hornet)
                {
                    AnyNonHornet = EnemyHP;
                    if (EnemyHP.TurretLock == false || EnemyHP == TarPos)
                    {
                        FreeNonHornet = EnemyHP;
                    }
                }
            }
        }
        // Unity object truthiness treats null and destroyed HP objects as false, so the first
        // present candidate in preference order wins.
        var NewTarget = FreeNonHornet ? FreeNonHornet : FreeNearest ? FreeNearest : AnyNonHornet ? AnyNonHornet : AnyNearest;

        if (NewTarget != null)
        {
            // Switching targets releases the old lock before the new one is locked.
            if (TarPos != null && TarPos != NewTarget)
                TarPos.TurretLock = false;
            TarPos = NewTarget;
            TarPos.TurretLock = true;
        }
        else
        {
            if (TarPos != null)
                TarPos.TurretLock = false;
            TarPos = null;
        }
    }

    public void Shoot()
    {
        if (ArrowCount >= 0 && ReloadProcess == false)
        {
            if (Timer < 0)
            {
                // The arrow spawns at the pose of the next ArrowPull model and aims at the
                // target's current position.
                Arrow arrow = Instantiate(bullet, ArrowPull[ArrowCount].position, ArrowPull[ArrowCount].rotation, Main.Ins.ShotFolder.transform).GetComponent<Arrow>();
                if(TarPos)
                arrow.Target = TarPos.transform.position;
                arrow.Kwacha = transform.position;
                ArrowPull[ArrowCount].gameObject.SetActive(false);
                ArrowCount--;
                if (ArrowCount < ArrowCountConst)
                {
                    Reload = true;
                }
                AudioShot.pitch = 1;
                AudioShot.PlayOneShot(AudioShot.clip);
                Timer = CooldownShot;

                // In manual mode the arrow's target is zeroed and TFC is told that a shot
                // happened.
                if (TFC && TFC.Working)
                {
                    arrow.Target = Vector3.zero;
                    TFC.Shooted();
                    return;
                }

            }
        }
        else
        {
            // No shot was possible because the turret is out of arrows or reloading; manual mode
            // reports this through NoShoot.
            if (TFC && TFC.Working)
            {
                TFC.NoShoot();
            }

            if (Reload)
            {
                StartCoroutine("ReloadArrow");
                Reload = false;
            }
        }
    }




    /// <summary>
    /// Refills spent arrows from ArrowCount+1 to ArrowCountConst, one per CooldownReload seconds,
    /// or half that while TFC is Working. ArrowCount is restored only at the last arrow, and
    /// ReloadProcess blocks firing until then. With four models and two fired, ArrowCount is 1 and
    /// indices 2 and 3 return after two waits.
    /// </summary>
    IEnumerator ReloadArrow()
    {
        ReloadProcess = true;

        for (int i = ArrowCount + 1; i <= ArrowCountConst; i++)
        {
            if (TFC)
            {
                if (TFC.Working)
                    yield return new WaitForSeconds(CooldownReload / 2);
                else yield return new WaitForSeconds(CooldownReload);
            }
            else yield return new WaitForSeconds(CooldownReload);

            ArrowPull[i].gameObject.SetActive(true);
            if (AudioReload)
            {
                AudioReload.pitch = Random.Range(0.8f, 1.2f);
                AudioReload.PlayOneShot(AudioReload.clip);
            }
            if (i == ArrowCountConst) ArrowCount = ArrowCountConst;
        }
        ReloadProcess = false;
    }
}
