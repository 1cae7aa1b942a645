/*
 * Aims a single-shell cannon at flying enemies and fires K52bullet shells that fly to a point
 * beside the target. Each physics step drains the cooldown Timer. In automatic mode NewTarPos
 * picks a target about twice a second, the hinges ease toward it and are clamped, and Shoot runs
 * once the barrel is within 9 degrees. When TFC is assigned and Working, FixedUpdate only drains
 * the timer, and Shoot switches to manual behaviour: shells fly straight, and TFC hears whether a
 * round went out.
 */
using UnityEngine;

public class K52SearchShot : MonoBehaviour
{
    public float ShootingDistanceMin;
    public float ShootingDistance = 50;
    public GameObject bullet;
    public Transform HingeTurret;
    public Transform HingeDown;
    public Animation AnimShot;
    public ParticleSystem[] FireFX;
    public AudioSource AudioShot;
    public TurretFPSControl TFC;
    HP TarPos;
    public float CooldownTime = 5;
    /// <summary>
    /// Cooldown in seconds. It drains in FixedUpdate whether or not the gun is aiming, and Shoot
    /// fires only when it is at or below 0.
    /// </summary>
    public float Timer;
    float TarPosTimer;
    private void FixedUpdate()
    {
        // The automatic drain stops once Timer is at or below -1, so it settles around -1 instead
        // of falling without end.
        if(Timer > -1)
        {
            Timer -= Time.fixedDeltaTime;
        }
        // Under manual control the timer drains a second time each step, so the cooldown passes at
        // double rate and is not held at -1.
        if (TFC && TFC.Working)
        {
            Timer -= Time.fixedDeltaTime;
        }
        else
        {
            // Time.deltaTime inside FixedUpdate is the fixed step, so this retargets about every
            // half second.
            TarPosTimer += Time.deltaTime;
            if (TarPosTimer > 0.5f)
            {
                TarPosTimer = 0;
                if (Waves.Wav.AllEnemy.Count != 0)
                {
                    NewTarPos();
                }
            }
            

            if (TarPos != null && Vector3.Distance(HingeTurret.position, TarPos.transform.position) < ShootingDistance)
            {
                if (TarPos.hp <= 0)
                {
                    TarPos = null;
                    return;
                }
                // HingeTurret eases at 5 × fixed step and HingeDown at 1 × fixed step of the
                // remaining turn, e.g. 10% and 2% per 0.02 s step, so pitch settles faster than
                // yaw. Both branches of each angle test give the same factor.
                var TargetRotation = Quaternion.LookRotation(TarPos.transform.position - HingeTurret.position);
                HingeTurret.localRotation = Quaternion.Lerp(HingeTurret.localRotation, TargetRotation, (Quaternion.Angle(TargetRotation, HingeTurret.localRotation) > 10 ? 5 : 5) * Time.fixedDeltaTime);
                var TargetRotationDown = Quaternion.LookRotation(TarPos.transform.position - HingeDown.position);
                HingeDown.rotation = Quaternion.Lerp(HingeDown.rotation, TargetRotationDown, 1 * (Quaternion.Angle(TargetRotationDown, HingeDown.rotation) > 10 ? 1 : 1) * Time.fixedDeltaTime);

                // Angles over 180 are shifted negative before clamping. HingeTurret keeps local
                // pitch between -25 and 12 with yaw and roll at 0, and HingeDown keeps only world
                // yaw.
                Vector3 EngineEulerA = HingeTurret.localEulerAngles;
                EngineEulerA.x = (EngineEulerA.x > 180) ? EngineEulerA.x - 360 : EngineEulerA.x;
                EngineEulerA.x = Mathf.Clamp(EngineEulerA.x, -25f, 12);
                EngineEulerA.y = (EngineEulerA.y > 180) ? EngineEulerA.y - 360 : EngineEulerA.y;
                EngineEulerA.y = Mathf.Clamp(EngineEulerA.y, 0, 0);
                EngineEulerA.z = (EngineEulerA.z > 180) ? EngineEulerA.z - 360 : EngineEulerA.z;
                EngineEulerA.z = Mathf.Clamp(EngineEulerA.z, 0, 0);
                HingeTurret.localRotation = Quaternion.Euler(EngineEulerA);

                Vector3 EngineEulerAS = HingeDown.eulerAngles;
                EngineEulerAS.x = (EngineEulerAS.x > 180) ? EngineEulerAS.x - 360 : EngineEulerAS.x;
                EngineEulerAS.x = Mathf.Clamp(EngineEulerAS.x, 0, 0);
                EngineEulerAS.z = (EngineEulerAS.z > 180) ? EngineEulerAS.z - 360 : EngineEulerAS.z;
                EngineEulerAS.z = Mathf.Clamp(EngineEulerAS.z, 0, 0);
                HingeDown.rotation = Quaternion.Euler(EngineEulerAS);

                Ray r = new Ray(HingeTurret.position, HingeTurret.forward);
                Debug.DrawRay(HingeTurret.position, HingeTurret.forward * 100, Color.red);

                // Shoot runs only within 9 degrees, but a guided shell then flies to its computed
                // point whatever the barrel direction.
                if (Quaternion.Angle(TargetRotation, HingeTurret.rotation) < 9)
                {
                    Shoot();
                }

            }
            else
            {
                // Without a target the retarget timer also advances here, doubling its rate.
                if (TarPos == null)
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
                // Rest pose eases toward a look at the world point (0, 4, 0) at 1 × step, then the
                // same clamps as when tracking apply.
                var BackPose = Quaternion.LookRotation(new Vector3(0, 4, 0) - HingeTurret.position);
                HingeTurret.rotation = Quaternion.Lerp(HingeTurret.rotation, BackPose, 1 * Time.deltaTime);

                Vector3 EngineEulerA = HingeTurret.localEulerAngles;
                EngineEulerA.x = (EngineEulerA.x > 180) ? EngineEulerA.x - 360 : EngineEulerA.x;
                EngineEulerA.x = Mathf.Clamp(EngineEulerA.x, -25f, 12);
                EngineEulerA.y = (EngineEulerA.y > 180) ? EngineEulerA.y - 360 : EngineEulerA.y;
                EngineEulerA.y = Mathf.Clamp(EngineEulerA.y, 0, 0);
                EngineEulerA.z = (EngineEulerA.z > 180) ? EngineEulerA.z - 360 : EngineEulerA.z;
                EngineEulerA.z = Mathf.Clamp(EngineEulerA.z, 0, 0);
                HingeTurret.localRotation = Quaternion.Euler(EngineEulerA);



                Vector3 EngineEulerAS = HingeDown.eulerAngles;
                EngineEulerAS.x = (EngineEulerAS.x > 180) ? EngineEulerAS.x - 360 : EngineEulerAS.x;
                EngineEulerAS.x = Mathf.Clamp(EngineEulerAS.x, 0, 0);
                EngineEulerAS.z = (EngineEulerAS.z > 180) ? EngineEulerAS.z - 360 : EngineEulerAS.z;
                EngineEulerAS.z = Mathf.Clamp(EngineEulerAS.z, 0, 0);
                HingeDown.rotation = Quaternion.Euler(EngineEulerAS);
            }
        }

    }
    /// <summary>
    /// Uses the same selection rule as BoforsSearchShot.NewTarPos: the nearest enemy above height
    /// 1.5 within ShootingDistance, overridden by a non-Hornet that was the running nearest when
    /// visited. If nothing is found, TarPos stays as it was.
    /// </summary>
    public void NewTarPos()
    {

        float distance = 000;
        float TempDistance = 10000;
        HP NearestEnemy = null;
        HP NearestNonHornet = null;
        foreach (var Enemy in Waves.Wav.AllEnemy)
        {
            if (Enemy.transform.position.y > 1.5f)
            {
                distance = Vector3.Distance(transform.position, Enemy.transform.position);
                if (distance < ShootingDistance)
                {
                    if (distance <= TempDistance)
                    {
                        TempDistance = distance;
                        NearestEnemy = Enemy;

                        if (Enemy.type != HP.FriendType.Hornet)
                        {
                            NearestNonHornet = Enemy;

                        }
                    }

                }

            }
        }

        if (NearestEnemy != null)
        {
            TarPos = NearestEnemy;

        }
        if (NearestNonHornet != null)
        {
            TarPos = NearestNonHornet;


        }
    }
    /// <summary>
    /// Fires when the cooldown has run out and resets it to CooldownTime. The shell spawns at the
    /// first FireFX position under ShotFolder, and every effect plays.
    /// </summary>
    public void Shoot()
    {
        if (Timer <= 0)
        {
            AudioShot.pitch = 1f;
            AudioShot.PlayOneShot(AudioShot.clip);
            Timer = CooldownTime;
            var shell = Instantiate(bullet, FireFX[0].transform.position, FireFX[0].transform.rotation, Main.Ins.ShotFolder.transform);
            foreach (ParticleSystem fx in FireFX)
            {
                fx.Play();

                // The shot clip is started once per effect in the array, each call restarting it.
                if(AnimShot != null)
                {
                    AnimShot.Play("52K");
                }
            }
            // A manual shot flies straight along its spawn direction, and TFC is told a round went
            // out.
            if (TFC && TFC.Working)
            {
                shell.GetComponent<K52bullet>().noTarget = true;
                TFC.Shooted();
            }
            else
            {
                // An automatic shot aims 2 units ahead of the target along its forward axis and up
                // to 2 units to either side; Random.Range(2f, 2f) always returns 2. A target at
                // (0, 10, 0) facing +z gives a point between (-2, 10, 2) and (2, 10, 2).
                shell.GetComponent<K52bullet>().TargetAttack = TarPos.transform.position + TarPos.transform.forward * Random.Range(2f, 2f) + TarPos.transform.right * Random.Range(-2f, 2f);
            }
            
        }
        else
        {
            // A manual shot during the cooldown is reported to TFC through NoShoot.
            if (TFC && TFC.Working)
            {
                TFC.NoShoot();
            }
        }
    }

}
