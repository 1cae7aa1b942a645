/*
 * Flies an arrow along its local -X axis with a spin and a small random spread. On hitting an
 * enemy it deals damage, knocks it back and stays stuck at its centre. Arrows that hit nothing are
 * removed after 5 seconds.
 */
using UnityEngine;

public class Arrow : MonoBehaviour
{
    public float Damage = 100;
    public float rotationSpeed = 1f;
    public float velocity = 60;
    public Vector3 Target;
    public Transform TargetTransform;

    public Vector3 TargetFly;
    public Vector3 Kwacha;
    public Collider TriggerCollider;

    [HideInInspector]
    public float Timer;

    [HideInInspector]
    public bool BTimer;
    [HideInInspector]
    public bool GoTarget;
    [HideInInspector]
    public bool destroy;

    private bool FellDown;

    public Rigidbody RB;
    public GameObject Tracer;

    private void Start()
    {
        // A Target more than 20 units away and not left at zero gets a wider spread: integer
        // Random.Range(-5, 5) yields -5 to 4 degrees, against -2 to 1 for near shots.
        if (Vector3.Distance(transform.position, Target) > 20 && Target != Vector3.zero )
        {
            transform.Rotate(new Vector3(Random.Range(-5, 5), 0, Random.Range(-5, 5)));
        }
        else
        {
            transform.Rotate(new Vector3(Random.Range(-2, 2), 0, Random.Range(-2, 2)));
        }
    }
    void FixedUpdate()
    {
        if (!BTimer)
        {
            Timer += Time.deltaTime;
            if (Timer > 5)
            {
                Destroy(gameObject);
            }

            transform.Translate(-Vector3.right * velocity * Time.fixedDeltaTime);
            transform.Rotate(new Vector3(0, 0, rotationSpeed * Time.fixedDeltaTime));
        }
    }

    void TargetDamage(HP hp)
    {
        Destroy(Tracer);
        // BTimer stops the flight and the timeout once the arrow has struck.
        BTimer = true;
        GoTarget = true;
        Destroy(TriggerCollider);
        Destroy(GetComponent<Rigidbody>());
        // The enemy is pushed along the direction from Kwacha to itself, so Kwacha acts as the
        // shot's origin.
        hp.GetComponent<Rigidbody>().AddForce(-(Kwacha - hp.transform.position).normalized * 700);
        hp.GetComponent<Rigidbody>().AddTorque(transform.up * 20);
        hp.GetComponent<Rigidbody>().AddTorque(transform.forward * 20);
        hp.Damage(Damage);
        gameObject.transform.parent = hp.transform;
        gameObject.transform.position = hp.transform.position;
        // Only this script goes; the arrow object stays as a child of the enemy.
        Destroy(this);
    }

    void DestroyGO()
    {
        GoTarget = true;
    }

    void OnTriggerEnter(Collider Enemy)
    {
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
            else
            {
                // A collider without HP only sets GoTarget; the arrow keeps moving.
                DestroyGO();
            }
        }
    }
}
