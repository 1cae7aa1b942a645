/*
 * Aims and fires an automatic gun turret every physics step unless a TFC is assigned and Working,
 * in which case FixedUpdate does nothing and ShootManual is the variant that reports each shot to
 * TFC. In automatic mode NewTarPos picks a target about twice a second. FixedUpdate turns
 * HingeTurret (pitch) and HingeDown (yaw) toward it, clamps both, and calls Shoot once the barrel
 * is within 25 degrees. Out of range or without a target, both hinges ease back to a rest pose.
 * Shoot and ShootManual share the cooldown Timer, the left/right barrel toggle StartBulletBool and
 * the minigun spin-up StartedTimer, which StopShoot and the spin-down branches reset to 0.
 */
using UnityEngine;

public class BoforsSearchShot : MonoBehaviour
{ 
    public GameObject bullet;
    public Transform HingeTurret;
    public Transform HingeDown;
    public ParticleSystem FireL;
    public ParticleSystem FireR;
    public ParticleSystem GilzL;
    public ParticleSystem GilzR;
    public ParticleSystem GilzMinigun;
    /// <summary>
    /// Range in world units, used both to pick targets and to keep tracking them.
    /// </summary>
    public float ShootingDistance = 50;
   public  HP TarPos;
    /// <summary>
    /// Seconds between rounds. Timer counts down from it only while Shoot or ShootManual is being
    /// called, so the cooldown does not pass while the gun is idle.
    /// </summary>
    public float CooldownTime = 5;
    public float Timer;
    /// <summary>
    /// False means the next round leaves from the left barrel, true means the right.
    /// </summary>
    bool StartBulletBool;
    public AudioSource AudioShot;
    public AudioSource AudioStart;
    public AudioSource AudioEnd;
    public Animator MinigunAnim;
    /// <summary>
    /// Minigun spin-up accumulator in seconds. At 0 the minigun is stopped, and rounds start once
    /// it reaches 0.35.
    /// </summary>
    public float StartedTimer;
    public bool Minigun;
    public TurretFPSControl TFC;

    /// <summary>
    /// Retarget timer. It counts Time.deltaTime, which inside FixedUpdate is the fixed step.
    /// </summary>
    float TarPosTimer;
    private void FixedUpdate()
    {

        // Under manual control this step does nothing, so the turret holds whatever pose it has.
        if(TFC && TFC.Working)
        {

        }
        else
        {
            // With 0.02 s steps the timer passes 0.5 after roughly 25 steps. A new search
            // therefore runs about twice a second even while a target is held, letting a nearer
            // enemy take over.
            TarPosTimer += Time.deltaTime;
            if (TarPosTimer > 0.5f)
            {
                TarPosTimer = 0;
                if (Waves.Wav.AllEnemy.Count != 0)
                {
                    NewTarPos();
                }
            }
         

            // Tracking range is measured from HingeTurret here, while NewTarPos measures from this
            // object's own position.
            if (TarPos != null && Vector3.Distance(HingeTurret.position, TarPos.transform.position) < ShootingDistance)
            {
                // A dead target is dropped and the rest of this step skipped; a replacement comes
                // from a later retarget tick.
                if (TarPos.hp <= 0)
                {
                    TarPos = null;
                    return;
                }
                // Each hinge eases toward a direct look at the target by 3 × fixed step of the
                // remaining turn per step, e.g. 6% at 0.02 s. The clamps below then reduce each
                // hinge to its own axis.
                var TargetRotation = Quaternion.LookRotation(TarPos.transform.position - HingeTurret.position);
                HingeTurret.localRotation = Quaternion.Slerp(HingeTurret.localRotation, TargetRotation, Time.fixedDeltaTime * 3);
                var TargetRotationDown = Quaternion.LookRotation(TarPos.transform.position - HingeDown.position);
                HingeDown.rotation = Quaternion.Slerp(HingeDown.rotation, TargetRotationDown, Time.fixedDeltaTime * 3);

                // Euler angles come back in 0..360, so values over 180 are shifted negative before
                // clamping, e.g. 350 becomes -10. HingeTurret keeps only local pitch between -90
                // and 18, with yaw and roll forced to 0.
                Vector3 EngineEulerA = HingeTurret.localEulerAngles;
                EngineEulerA.x = (EngineEulerA.x > 180) ? EngineEulerA.x - 360 : EngineEulerA.x;
                EngineEulerA.x = Mathf.Clamp(EngineEulerA.x, -90f, 18);
                EngineEulerA.y = (EngineEulerA.y > 180) ? EngineEulerA.y - 360 : EngineEulerA.y;
                EngineEulerA.y = Mathf.Clamp(EngineEulerA.y, 0, 0);
                EngineEulerA.z = (EngineEulerA.z > 180) ? EngineEulerA.z - 360 : EngineEulerA.z;
                EngineEulerA.z = Mathf.Clamp(EngineEulerA.z, 0, 0);
                HingeTurret.localRotation = Quaternion.Euler(EngineEulerA);

                // HingeDown keeps only its world yaw; pitch and roll are clamped to 0.
                Vector3 EngineEulerAS = HingeDown.eulerAngles;
                EngineEulerAS.x = (EngineEulerAS.x > 180) ? EngineEulerAS.x - 360 : EngineEulerAS.x;
                EngineEulerAS.x = Mathf.Clamp(EngineEulerAS.x, 0, 0);
                EngineEulerAS.z = (EngineEulerAS.z > 180) ? EngineEulerAS.z - 360 : EngineEulerAS.z;
                EngineEulerAS.z = Mathf.Clamp(EngineEulerAS.z, 0, 0);
                HingeDown.rotation = Quaternion.Euler(EngineEulerAS);
                // Fires only while the barrel's world rotation is within 25 degrees of the direct
                // look at the target.
                if (Quaternion.Angle(TargetRotation, HingeTurret.rotation) < 25)
                {

                    Shoot();

                }
                else
                {
                    // Outside the firing cone a spun-up minigun spins down once. Resetting
                    // StartedTimer to 0 keeps this from repeating every step and makes the next
                    // Shoot restart the spin-up.
                    if (Minigun == true && StartedTimer > 0)
                    {
                        GilzMinigun.Stop();
                        StartedTimer = 0;
                        AudioEnd.Play();
                        AudioStart.Stop();
                        AudioShot.Stop();
                        MinigunAnim.SetBool("Started", false);
                    }
                }

            }
            else
            {
                // Without a target the retarget timer advances here as well as above, so it runs
                // at double rate and a search happens about every quarter second.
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
                // Rest pose eases toward a look at the fixed world point (-90, 0, 0) at 2 × fixed
                // step. The same clamps as when tracking then apply, but with the upper pitch
                // limit at 12 instead of 18.
                var BackPose = Quaternion.LookRotation(new Vector3(-90, 0, 0) - HingeTurret.position);
                HingeTurret.rotation = Quaternion.Lerp(HingeTurret.rotation, BackPose, Time.fixedDeltaTime * 2);

                Vector3 EngineEulerA = HingeTurret.localEulerAngles;
                EngineEulerA.x = (EngineEulerA.x > 180) ? EngineEulerA.x - 360 : EngineEulerA.x;
                EngineEulerA.x = Mathf.Clamp(EngineEulerA.x, -90f, 12);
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
                // Leaving range or losing the target also spins the minigun down.
                if (Minigun == true && StartedTimer > 0)
                {
                    GilzMinigun.Stop();
                    StartedTimer = 0;
                    AudioEnd.Play();
                    AudioStart.Stop();
                    AudioShot.Stop();
                    MinigunAnim.SetBool("Started", false);
                }
            }
        }
    
    }
    /// <summary>
    /// Scans every enemy above height 1.5 and closer than ShootingDistance, keeping a running
    /// nearest. The &lt;= test lets a later enemy at equal distance win. A non-Hornet is remembered
    /// only when it is the running nearest at the moment it is visited, and it overrides the
    /// nearest pick. Example: non-Hornet A at 10 then Hornet B at 5 gives A; Hornet A at 5 then
    /// non-Hornet B at 10 gives the Hornet. If nothing qualifies, TarPos keeps its old value.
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

                        if(Enemy.type != HP.FriendType.Hornet)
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
    /// Called each step the barrel is on target. A minigun first spins up: the first call starts
    /// the animation and start sound, and rounds are held back until StartedTimer reaches 0.35,
    /// about 18 calls at 0.02 s steps.
    /// </summary>
    public void Shoot()
    {
        if (Minigun == true && StartedTimer < 0.35F)
        {
            if (StartedTimer == 0)
            {
                MinigunAnim.SetBool("Started", true);
                AudioStart.Play();
            }
            StartedTimer += Time.fixedDeltaTime;
            if (StartedTimer < 0.35F)
            {
                return;
            }
        }
    
       
        // Once spun up, the casing effect and the looping shot sound run on every call,
        // independently of the cooldown below.
        if (Minigun == true)
        {
            GilzMinigun.Play();
            if(AudioShot.isPlaying == false)
            {
                AudioShot.Play();
            }
        }
        // Timer drops by one step per call, and a round goes out when it reaches 0, after which it
        // resets. With CooldownTime 5 and 0.02 s steps that is one round per about 250 calls;
        // starting from 0, the first call fires.
        Timer -= Time.fixedDeltaTime;
        if (Timer <= 0)
        {
            
            Timer = CooldownTime;
            
            
        }
        else
        {
            return;
        }
        // A non-minigun gun plays one shot sound per round instead of a loop.
        if(Minigun == false && AudioShot != null)
        {
            AudioShot.pitch = 1f;
            AudioShot.PlayOneShot(AudioShot.clip);
        }
      
        GameObject BulletCopy;
        // Barrels alternate left then right. The switch to the right happens only if FireR is
        // assigned, so a gun without it keeps firing from the left.
        if (StartBulletBool == false)
        {
            // Rounds are parented under the shared ShotFolder.
            BulletCopy = Instantiate(bullet, FireL.transform.position, FireL.transform.rotation, Main.Ins.ShotFolder.transform);
            if (FireL != null)
            {
                FireL.Play();
            }
            if (GilzL != null)
            {
                GilzL.Play();
            }
            if (FireR != null)
            {
                StartBulletBool = true;
            }
        }
        else
        {
            BulletCopy = Instantiate(bullet, FireR.transform.position, FireR.transform.rotation, Main.Ins.ShotFolder.transform);
            if (FireR != null)
            {
                FireR.Play();
            }
            if (GilzR != null)
            {
                GilzR.Play();
            }
            StartBulletBool = false;
        }
        // The round aims straight at the target, then gets random spread. Beyond 20 units it is up
        // to 3 degrees on x and z and 2 on y; closer in, or with no target, it is 1 degree on each
        // axis.
        if (TarPos)
        {
            BulletCopy.transform.LookAt(TarPos.transform);
           
            if (Vector3.Distance(BulletCopy.transform.position, TarPos.transform.position) > 20)
            {
                BulletCopy.transform.Rotate(new Vector3(Random.Range(-3f, 3f), Random.Range(-2f, 2f), Random.Range(-3f, 3f)));
            }
            else
            {
                BulletCopy.transform.Rotate(new Vector3(Random.Range(-1f, 1f), Random.Range(-1f, 1f), Random.Range(-1f, 1f)));
            }
        }
        else
        {
            BulletCopy.transform.Rotate(new Vector3(Random.Range(-1f, 1f), Random.Range(-1f, 1f), Random.Range(-1f, 1f)));
        }
           
     
    }

    /// <summary>
    /// Same spin-up, cooldown and barrel alternation as Shoot, but after firing it notifies TFC and
    /// does not aim at TarPos.
    /// </summary>
    public void ShootManual()
    {
        if (Minigun == true && StartedTimer < 0.35F)
        {
            if (StartedTimer == 0)
            {
                MinigunAnim.SetBool("Started", true);
                AudioStart.Play();
            }
            StartedTimer += Time.fixedDeltaTime;
            if (StartedTimer < 0.35F)
            {
                return;
            }
        }
    
       
        if (Minigun == true)
        {
            GilzMinigun.Play();
            if(AudioShot.isPlaying == false)
            {
                AudioShot.Play();
            }
        }
        Timer -= Time.fixedDeltaTime;
        if (Timer <= 0)
        {
            
            Timer = CooldownTime;
            
            
        }
        else
        {
            return;
        }
        if(Minigun == false && AudioShot != null)
        {
            AudioShot.pitch = 1f;
            AudioShot.PlayOneShot(AudioShot.clip);
        }
      
        GameObject BulletCopy;
        if (StartBulletBool == false)
        {
            BulletCopy = Instantiate(bullet, FireL.transform.position, FireL.transform.rotation, Main.Ins.ShotFolder.transform);
            if (FireL != null)
            {
                FireL.Play();
            }
            if (GilzL != null)
            {
                GilzL.Play();
            }
            if (FireR != null)
            {
                StartBulletBool = true;
            }
        }
        else
        {
            BulletCopy = Instantiate(bullet, FireR.transform.position, FireR.transform.rotation, Main.Ins.ShotFolder.transform);
            if (FireR != null)
            {
                FireR.Play();
            }
            if (GilzR != null)
            {
                GilzR.Play();
            }
            StartBulletBool = false;
        }
        // TFC hears only about rounds that actually left the barrel, not calls blocked by spin-up
        // or cooldown.
        if (TFC && TFC.Working)
        {
            TFC.Shooted();
        }
        // A held target is cleared and the round keeps the barrel's direction without spread. Only
        // with no target does it get the 1-degree random spread.
        if (TarPos)
        {
            TarPos = null;
        }
        else
        {
            BulletCopy.transform.Rotate(new Vector3(Random.Range(-1f, 1f), Random.Range(-1f, 1f), Random.Range(-1f, 1f)));
        }
            
           
     
    }
    /// <summary>
    /// Keeps the minigun loop sound playing once spin-up is complete; before 0.35 s it does
    /// nothing.
    /// </summary>
    public void ShootSoundMinigun()
    {
        if (Minigun == true)
        {
            if (StartedTimer < 0.35F)
            {
                return;
            }
            if (AudioShot.isPlaying == false)
            {
                AudioShot.Play();
            }
        }
    }
    /// <summary>
    /// Spins the minigun down if it was spinning, using the same steps FixedUpdate takes outside
    /// the firing cone.
    /// </summary>
    public void StopShoot()
    {
        if (Minigun == true && StartedTimer > 0)
        {
            GilzMinigun.Stop();
            StartedTimer = 0;
            AudioEnd.Play();
            AudioStart.Stop();
            AudioShot.Stop();
            MinigunAnim.SetBool("Started", false);
        }
    }
    

}
