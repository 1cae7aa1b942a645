/*
 * Aims a ballista at the nearest enemy in range, trying the Bomber and DragonFly types first, and
 * fires homing bolts on a cooldown. FixedUpdate counts down Timer, re-runs NewTarPos once a
 * second, and turns HingeTurret toward TarPos, calling Shoot when aligned. With no target, it
 * eases the hinge back to the pose saved at start. Each HP's TurretLock flag marks claimed
 * enemies, and other turrets skip them unless nothing else is in range. While TFC.Working is true,
 * automatic aiming stops and the cooldown runs faster.
 */
using UnityEngine;

public class BalistaSearchShot : MonoBehaviour
{

    public float ShootingDistanceMax = 100;
    public float ShootingDistanceMin;
    public GameObject bulletVisual;
    public GameObject bullet;
    public Transform StartBullet;
    public Transform HingeTurret;

    private Transform TarPos;
    public float Timer;
    public Animation Anim;

    [Header("Аудио")]
    public AudioSource Audio;
    public AudioClip AudioShot;

    /// <summary>
    /// Seconds since the last NewTarPos call; the search repeats when this passes 1.
    /// </summary>
    float TimerNewTarPos;
    /// <summary>
    /// Enemy this turret has locked; its TurretLock is cleared when the turret switches to another.
    /// </summary>
    HP EnemyHP;

    public float CooldownTime = 5;

    public Vector3 ChillPos;

    public TurretFPSControl TFC;

    void Start()
    {
        // Idle pose the hinge eases back to when there is no target.
        ChillPos = HingeTurret.localEulerAngles;
    }

    void FixedUpdate()
    {
        //Таймер на перезарядку
        if (Timer > -1)
        {
            Timer -= Time.deltaTime;
        }

        if (TFC)
        {
            // Two more fixed steps come off per step, so a 5 s cooldown at a 0.02 s step lasts
            // about 84 steps instead of 250.
            if (TFC.Working)
            {
                Timer -= Time.fixedDeltaTime;
                Timer -= Time.fixedDeltaTime;
            }
        }

        //Отобрадения заряженого болта
        if (Timer < 0.3f)
        {
            bulletVisual.SetActive(true);
        }

        if (TFC)
        {
            // While TFC is working, the automatic search, aiming and firing below are skipped.
            if (TFC.Working)
            {
                return;
            }
        }

        //Поиск цели
        if (Waves.Wav.AllEnemy.Count != 0)
        {
            TimerNewTarPos += Time.deltaTime;
            if (TimerNewTarPos > 1)
            {
                NewTarPos();
                TimerNewTarPos = 0;
            }

        }
        else
        {
            TarPos = null;
        }

        //Наведения и стрельба
        if (TarPos != null)
        {
            // The direction is negated, so the hinge's forward axis ends up pointing away from the
            // target.
            Quaternion LookRotation = Quaternion.LookRotation(-(TarPos.transform.position - HingeTurret.position));
            float distanceAngle = Quaternion.Angle(LookRotation, HingeTurret.rotation);
            // Turn speed steps down as the hinge closes in: 40°/s beyond 10°, 20°/s beyond 5°,
            // else 10°/s; 30° off at 0.02 s steps turns 0.8° per step.
            HingeTurret.rotation = Quaternion.RotateTowards(HingeTurret.rotation, LookRotation, Time.deltaTime * (distanceAngle > 10 ? 40 : distanceAngle > 5 ? 20 : 10));

            Vector3 targetRot = HingeTurret.eulerAngles;
            // Euler angles come back in 0 to 360, so values over 180 are made negative before
            // clamping; 350 becomes -10.
            targetRot.x = targetRot.x > 180f ? targetRot.x - 360f : targetRot.x;
            // Pitch is held within ±30° and, below, roll is forced to zero.
            targetRot.x = Mathf.Clamp(targetRot.x, -30f, 30f);

            targetRot.z = targetRot.z > 180f ? targetRot.z - 360f : targetRot.z;
            targetRot.z = Mathf.Clamp(targetRot.z, 0f, 0f);
            HingeTurret.rotation = Quaternion.Euler(targetRot);

            // Alignment is measured after clamping, so a target well outside the pitch limit stays
            // beyond 7° and is not fired on.
            if (Quaternion.Angle(LookRotation, HingeTurret.rotation) < 7)
            {
                Shoot();
            }

        }
        else
        {
            // Local angles are lerped toward ChillPos at half the step time, then pitch is kept
            // within 0 to 30° and roll at zero.
            HingeTurret.localEulerAngles = Vector3.Lerp(HingeTurret.localEulerAngles, ChillPos, Time.deltaTime / 2);
            Vector3 targetRot = HingeTurret.eulerAngles;
            targetRot.x = targetRot.x > 180f ? targetRot.x - 360f : targetRot.x;
            targetRot.x = Mathf.Clamp(targetRot.x, 0, 30f);

            targetRot.z = targetRot.z > 180f ? targetRot.z - 360f : targetRot.z;
            targetRot.z = Mathf.Clamp(targetRot.z, 0f, 0f);
            HingeTurret.rotation = Quaternion.Euler(targetRot);
        }
    }

    public void NewTarPos()
    {
        // Air pass first: the nearest Bomber, DragonFlyRocket or DragonFlyCloud between
        // ShootingDistanceMin and ShootingDistanceMax, matched by its type name.
        HP targetEnemyHP = null;

       if(targetEnemyHP == null)//Поиск воздушных целей
        {
            float distance = 0;
            float distanceMin = 10000;

            foreach (HP enemy in Waves.Wav.AllEnemy)
            {
                if (enemy.type.ToString() == "Bomber" || enemy.type.ToString() == "DragonFlyRocket" || enemy.type.ToString() == "DragonFlyCloud")
                {
                    distance = Vector3.Distance(HingeTurret.position, enemy.transform.position);

                    if (distance <= distanceMin)
                    {
                        // Enemies locked by another turret are skipped, but this turret's own
                        // target stays eligible so it is not dropped.
                        if ((enemy.TurretLock == false) || (enemy == EnemyHP))
                        {
                            if (distance >= ShootingDistanceMin && distance <= ShootingDistanceMax)
                            {
                                distanceMin = distance;
                                targetEnemyHP = enemy;
                            }
                        }
                    }
                }
            }

            // If every air enemy in range is locked, a second pass ignores locks and shares one.
            if(targetEnemyHP == null)
            {
                foreach (HP enemy in Waves.Wav.AllEnemy)
                {
                    if (enemy.type.ToString() == "Bomber" || enemy.type.ToString() == "DragonFlyRocket" || enemy.type.ToString() == "DragonFlyCloud")
                    {
                        distance = Vector3.Distance(HingeTurret.position, enemy.transform.position);

                        if (distance <= distanceMin)
                        {
                            if (distance >= ShootingDistanceMin && distance <= ShootingDistanceMax)
                            {
                                distanceMin = distance;
                                targetEnemyHP = enemy;
                            }
                        }
                    }
                }
            }
            
            if (targetEnemyHP != null)
            {
                // Switching releases the old enemy's lock before claiming the new one, so at most
                // one enemy carries this turret's lock.
                if (EnemyHP != targetEnemyHP)
                {
                    if (EnemyHP != null)
                    {
                        EnemyHP.TurretLock = false;
                    }

                    EnemyHP = targetEnemyHP;
                    EnemyHP.TurretLock = true;
                    TarPos = targetEnemyHP.transform;
                }
                if (EnemyHP == targetEnemyHP)
                {
                    TarPos = targetEnemyHP.transform;
                }
                // Returning here keeps the ground pass from overriding an air target.
                return;
            }
               
        }

        // Reached only when no air enemy qualified; it repeats the same nearest-in-range search,
        // first respecting locks and then ignoring them.
        if (targetEnemyHP == null)//Поиск наземных целей
        {
            float distance = 0;
            float distanceMin = 10000;

            foreach (HP enemy in Waves.Wav.AllEnemy)
            {
                if (enemy.type.ToString() != "Bomber" || enemy.type.ToString() != "DragonFlyRocket" || enemy.type.ToString() != "DragonFlyCloud")
                {
                    distance = Vector3.Distance(HingeTurret.position, enemy.transform.position);

                    if (distance <= distanceMin)
                    {
                        if ((enemy.TurretLock == false) || (enemy == EnemyHP))
                        {
                            if (distance >= ShootingDistanceMin && distance <= ShootingDistanceMax)
                            {
                                distanceMin = distance;
                                targetEnemyHP = enemy;
                            }
                        }
                    }
                }
            }

            if (targetEnemyHP == null)
            {
                foreach (HP enemy in Waves.Wav.AllEnemy)
                {
                    if (enemy.type.ToString() != "Bomber" || enemy.type.ToString() != "DragonFlyRocket" || enemy.type.ToString() != "DragonFlyCloud")
                    {
                        distance = Vector3.Distance(HingeTurret.position, enemy.transform.position);

                        if (distance <= distanceMin)
                        {
                            if (distance >= ShootingDistanceMin && distance <= ShootingDistanceMax)
                            {
                                distanceMin = distance;
                                targetEnemyHP = enemy;
                            }
                        }
                    }
                }
            }
            
            if (targetEnemyHP != null)
            {
                if (EnemyHP != targetEnemyHP)
                {
                    if (EnemyHP != null)
                    {
                        EnemyHP.TurretLock = false;
                    }

                    EnemyHP = targetEnemyHP;
                    EnemyHP.TurretLock = true;
                    TarPos = targetEnemyHP.transform;
                }
                if (EnemyHP == targetEnemyHP)
                {
                    TarPos = targetEnemyHP.transform;
                }
                return;
            }
        }

        // Nothing in range leaves the turret without a target, so FixedUpdate returns it to idle.
        TarPos = null;
    }

    public void Shoot()
    {
        // Fires only once the cooldown has run out; otherwise the call just reports NoShoot to TFC
        // when it is working.
        if (Timer <= 0)
        {
            GameObject thisBullet = Instantiate(bullet, StartBullet.position, StartBullet.rotation, Main.Ins.ShotFolder.transform);
            if (TarPos) thisBullet.GetComponent<Bolt>().Target = TarPos.transform;

            if (TFC)
            {
                if (TFC.Working)
                {
                    // Bolts fired while TFC is working fly straight instead of homing.
                    thisBullet.GetComponent<Bolt>().noTarget = true;
                    TFC.Shooted();
                }
                
            }
            
            thisBullet.GetComponent<Bolt>().StartLaunch = StartBullet.transform.position;

            bulletVisual.SetActive(false);
            Anim.Play("Balista");

            Audio.PlayOneShot(AudioShot);

            Timer = CooldownTime;
        }
        else
        {
            if (TFC)
            {
                if (TFC.Working)
                {
                    TFC.NoShoot();
                }

            }
        }
    }
}
