/*
 * A shell that either flies to a fixed point or flies straight, then bursts over an area. With
 * noTarget false it moves to TargetAttack at 110 units per second, ignoring velocity, and
 * detonates within 0.5 units. With noTarget true it flies forward at velocity and is removed after
 * 4 seconds. Any qualifying contact also detonates it, and destroy makes each path detonate only
 * once. Detonation hides the mesh and spawns ExplFX, and DetonationDamage runs 0.5 seconds later
 * and removes the shell.
 */
using System.Collections.Generic;
using UnityEngine;

public class K52bullet : MonoBehaviour
{
    public GameObject Light;
    public float Damage = 100f;
    public float velocity = 160f;
    public Vector3 TargetAttack;
    public MeshRenderer meshRenderer;
    public GameObject ExplFX;
    bool destroy;
    HP DetonationTarget;
    bool Detonated;
    public bool noTarget;
    float lifetimer;
    void Start()
    {
        Destroy(Light);
    }

    void FixedUpdate()
    {
        if (noTarget)
        {
            // A burst shell stays where it burst until its damage lands.
            if (!destroy)
                transform.Translate(Vector3.forward * velocity * Time.fixedDeltaTime);
            lifetimer += Time.fixedDeltaTime;
            if(lifetimer >= 4)
            {
                Destroy(gameObject);
            }
        }
        else
        {
            // MoveTowards never overshoots: at 110 units/s and 0.02 s steps it covers 2.2 units
            // per step and stops exactly on the point.
            transform.position = Vector3.MoveTowards(transform.position, TargetAttack, 110 * Time.fixedDeltaTime);
            if (Vector3.Distance(transform.position, TargetAttack) < 0.5f && !destroy)
            {
                Detonation();
                destroy = true;
            }
        }
    }

    void Detonation()
    {
        meshRenderer.enabled = false;
        Instantiate(ExplFX, transform.position, transform.rotation, Main.Ins.ShotFolder.transform);
        Invoke("DetonationDamage", 0.5f);
    }
    void DetonationDamage()
    {
        Collider[] colliders = Physics.OverlapSphere(transform.position, 12);
        List<HP> Damaged = new List<HP>();
        // A direct hit takes full Damage from a manual shell and half from a guided one, and can
        // also take the area share below. With Damage 100 on a Hornet that gives 150 and 100
        // respectively.
        if (DetonationTarget != null)
        {
            if (noTarget)
            {
                DetonationTarget.Damage(Damage);
            }
            else
            {
                DetonationTarget.Damage(Damage/2);
            }
        }
            // Every HP with a rigidbody within 12 units gets knocked back, but only living air
            // enemy types take Damage/2. The Damaged list stops an air enemy with several
            // colliders from taking the area damage twice.
            for (int i = 0; i < colliders.Length; i++)
        {
            HP hp = colliders[i].GetComponent<HP>();
            Rigidbody rb = colliders[i].attachedRigidbody;
            if (rb != null && hp != null && !Damaged.Contains(hp))
            {
                rb.AddExplosionForce(2000, transform.position, 8);
                if (!hp.Dead)
                {
                    if (hp.type.ToString() == "Hornet" || hp.type.ToString() == "Bomber" || hp.type.ToString() == "DragonFlyRocket" || hp.type.ToString() == "DragonFlyCloud")
                    {
                        Damaged.Add(hp);
                        hp.Damage(Damage/2);
                    }
                }
            }
        }
        Destroy(gameObject);
    }

    void OnTriggerEnter(Collider Attack)
    {
        // Ignores trigger colliders, objects named Main Camera or HingeTurret, and any contact
        // after the first.
        if (!destroy && Attack.name != "Main Camera" && Attack.name != "HingeTurret" && Attack.isTrigger == false)
        {
            HP hp = Attack.gameObject.GetComponent<HP>();

            if (hp != null)
            {
                // Bees and WarBees burst the shell without becoming the direct target. Because the
                // area damage only hits air enemy types, they are knocked back but not damaged.
                if (hp.type == HP.FriendType.Bee || hp.type == HP.FriendType.WarBee)
                {
                    Detonation();
                    destroy = true;
                }
                else
                {
                    Detonation();
                    destroy = true;
                    // Setting the target after Detonation still works because its damage is
                    // applied 0.5 s later.
                    DetonationTarget = hp;
                }
            }
            else
            {
                Detonation();
                destroy = true;
            }
        }
    }
}
