/*
 * Flies a bolt straight ahead or homing on its Target. On its first hit on an enemy it deals
 * damage, knocks the enemy back and stays lodged in it. The turret sets Target, StartLaunch and
 * noTarget right after spawning.
 */
using UnityEngine;

public class Bolt : MonoBehaviour
{
    public Transform Target;
    private bool GoTarget;
    public float Damage = 100;
    public float ExplosionForce = 100;
    public Collider Col, ColTr;
    public Vector3 StartLaunch;
    public float velocity;

    private void Start()
    {
        if (Audio == null)
        {
            Audio = GetComponent<AudioSource>();
        } 
    }

    private bool destroy;

    [Header("Аудио")]
    public AudioSource Audio;
    public bool noTarget;

    float lifetimer;
    void Update()
    {
        lifetimer += Time.deltaTime;
        if (!GoTarget)
        {
            if (noTarget == true)
            {
                transform.Translate(Vector3.forward * velocity * Time.deltaTime);

                if(lifetimer >= 6)
                {
                    Destroy(gameObject);
                }
            }
            else
            {
                // Homing moves 50 units per second toward the target; if the target is destroyed,
                // the bolt is removed.
                if (Target)
                {
                    transform.position = Vector3.MoveTowards(transform.position, Target.position, 50 * Time.deltaTime);
                    Quaternion LookRotation = Quaternion.LookRotation(Target.position - transform.position);
                    transform.rotation = Quaternion.Lerp(transform.rotation, LookRotation, Time.deltaTime);
                }
                else
                {
                    Destroy(gameObject);
                }
            }           
        }      
    }

    void TargetDamage(HP hp)
    {
        Audio.Play();

        // The trigger collider is swapped for the solid one on layer 11, and the enemy is pushed
        // outward from the bolt and along the launch-to-enemy direction.
        gameObject.layer = 11;
        GoTarget = true;
        Destroy(ColTr);
        Col.enabled = true;
        hp.GetComponent<Rigidbody>().AddExplosionForce(ExplosionForce, transform.position, 5, 1, ForceMode.Impulse);
        hp.GetComponent<Rigidbody>().AddForce(-(StartLaunch - hp.transform.position).normalized * 1500);
        hp.Damage(Damage);
        gameObject.transform.parent = hp.transform;
        // Only this script is removed; the bolt object stays as a child of the enemy.
        Destroy(this);
    }

    void OnTriggerEnter(Collider Enemy)
    {
        // Destroy is deferred to the end of the frame, so the destroy flag keeps further triggers
        // in the same step from hitting twice.
        if (!destroy)
        {
            HP hp = Enemy.gameObject.GetComponent<HP>();
            if (hp != null)
            {
                if (Enemy.isTrigger)
                {

                }
                else
                {
                    if (Enemy.gameObject.layer == 9)
                    {
                        TargetDamage(hp);
                        destroy = true;
                    }
                }
            }
        }
       
    }
}
