/*
 * Moves a spawned round straight along its forward axis at velocity units per second and destroys
 * it after 2 seconds, so 160 gives about 320 units of reach. A non-trigger hit on an HP of type
 * Hornet, Bomber, DragonFlyRocket or DragonFlyCloud deals Damage and removes the round. Other HP
 * objects are passed through, and colliders without HP only set GoTarget, leaving the round in
 * flight.
 */
using UnityEngine;

public class Bullet : MonoBehaviour
{
    public GameObject Light;
    public float Damage = 100f;
    public float velocity = 160f;
    Vector3 TargetFly;
    float Timer;
    float TimerFixedUptade;
    bool BTimer;
    bool GoTarget;
    void Start()
    {
        Destroy(Light);
    }

    void FixedUpdate()
    {
        transform.Translate(Vector3.forward * velocity * Time.fixedDeltaTime);
        TimerFixedUptade = 0;
        Timer += Time.deltaTime;
        if (Timer > 2f)
        {
            Destroy(gameObject);
        }
    }

    void TargetDamage(HP hp)
    {

        hp.Damage(Damage);
        Destroy(gameObject);
    }

    void DestroyGO()
    {
        GoTarget = true;
    }

    void OnTriggerEnter(Collider Col)
    {
        
       
            HP hp = Col.gameObject.GetComponent<HP>();
        if (hp != null)
        {
            if (Col.isTrigger == false)
            {
                if (hp.type.ToString() == "Hornet" || hp.type.ToString() == "Bomber" || hp.type.ToString() == "DragonFlyRocket" || hp.type.ToString() == "DragonFlyCloud")
                {
                    TargetDamage(hp);
                }
            }
        }
        else
        {
            DestroyGO();
        }
       
    }

}
