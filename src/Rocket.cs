/*
 * Flies a rocket straight to TargetAttack at SpeedRocket and detonates it on the first trigger
 * contact or half a second after arrival. A contact damages Build or Bee HP on non-trigger
 * colliders. Detonation hides the mesh, sets destroy so later contacts do nothing, and removes the
 * object after 2 s.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Rocket : MonoBehaviour
{
    public Vector3 TargetAttack;

    public float SpeedRocket = 17f;

    public float Damage = 100f;

    public GameObject ExplFX;
    public GameObject WaterExplFX;
    public MeshRenderer MeshRendererGO;
    public ParticleSystem Fire;
    public ParticleSystem Smoke;

    private float Timer;
    private bool destroy;

    void Update()
    {
        transform.position = Vector3.MoveTowards(transform.position, TargetAttack, SpeedRocket * Time.deltaTime);
        // Each frame spent at the target starts another DetonationTimer; the destroy flag lets
        // only the first one detonate.
        if(Vector3.Distance(transform.position, TargetAttack) < 0.01f)
            StartCoroutine("DetonationTimer");

        // Hard lifetime of 5 s: at 17 units per second a rocket covers at most 85 units before
        // removal.
        Timer += Time.deltaTime;
        if (Timer > 5f)
        {
            Destroy(gameObject);
        }
    }

    private void Detonation()
    {
        MeshRendererGO.enabled = false;
        destroy = true;
        StartCoroutine("DestroyTimer");
    }

    private void OnTriggerEnter(Collider Attack)
    {
        if(destroy == false)
        {
            HP hp = Attack.gameObject.GetComponent<HP>();
            if (hp != null && !Attack.isTrigger)
            {
                if (hp.type.ToString() == "Build" || hp.type.ToString() == "Bee")
                {
                    hp.Damage(Damage);
                }
            }

            // Layer 4 spawns a water splash, layer 7 no effect, and every other layer the
            // explosion; every case detonates.
            if ((Attack.gameObject.layer == 4 || Attack.gameObject.layer == 7))
            { 
                if (Attack.gameObject.layer == 4)
                {
                    Instantiate(WaterExplFX, transform.position, Quaternion.identity, Main.Ins.ShotFolder.transform);
                }
            }
            else
            {
                Instantiate(ExplFX, transform.position, Quaternion.identity, Main.Ins.ShotFolder.transform);
            }
            Detonation();

            destroy = true;
        }
    }

    IEnumerator DestroyTimer()
    {
        yield return new WaitForSeconds(2);
        Destroy(this.gameObject);
    }

    private IEnumerator DetonationTimer()
    {
        yield return new WaitForSeconds(0.5f);
        if(destroy == false)
        {
            Detonation();
        }
    }
}
