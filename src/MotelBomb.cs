/*
 * Falling bomb that moves down and forward each frame, damages a Build or Bee HP it touches and
 * spawns explosion effects on impact.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MotelBomb : MonoBehaviour
{
    public float SpeedRocket = 17;
    public float Damage = 100;
    public Vector3 TargetAttack;
    public GameObject ExplFX;
    public GameObject WaterExplFX;
    public MeshRenderer MeshRendererGO;
    public GameObject ModelBomb;
    float Timer;
    bool destroy;
    private void Start()
    {
        // Integer Random.Range excludes its upper bound, so the model gets random yaw and roll
        // from -30 to 29 degrees on top of a fixed -25 pitch.
        ModelBomb.transform.rotation = Quaternion.Euler(new Vector3(-25, ModelBomb.transform.eulerAngles.y + Random.Range(-30, 30), Random.Range(-30, 30)));
    }
    void Update()
    {
        // Both moves are in local space, so the bomb travels diagonally at about 1.41 times
        // SpeedRocket.
        transform.Translate(Vector3.down * Time.deltaTime * SpeedRocket);
        transform.Translate(Vector3.forward * Time.deltaTime * SpeedRocket);
        if (Vector3.Distance(transform.position, TargetAttack) < 0.01f)
        {
            Detonation();
        }
        Timer += Time.deltaTime;
        // A bomb that never hits anything is removed after 30 seconds.
        if (Timer > 30)
        {
            Destroy(gameObject);
        }
    }

    void Detonation()
    {
        MeshRendererGO.enabled = false;
        Destroy(gameObject);
        StartCoroutine("DestroyTimer");
    }

    private void OnTriggerEnter(Collider Attack)
    {
        if (!destroy)
        {
            var hp = Attack.gameObject.GetComponent<HP>();
            if (hp != null && !Attack.isTrigger)
            {
                // Compares the enum name as text, so only the Build and Bee types take damage;
                // destroy is set only after damage, which limits each bomb to one hit.
                if (hp.type.ToString() == "Build" || hp.type.ToString() == "Bee")
                {
                    hp.Damage(Damage);
                    destroy = true;
                }
            }
            // Layer 4 spawns WaterExplFX on half of its hits, layer 7 spawns nothing, and other
            // layers spawn ExplFX on half of theirs.
            if (Attack.gameObject.layer == 4 || Attack.gameObject.layer == 7)
            {
                if (Attack.gameObject.layer == 4 && Random.Range(0, 2) == 1)
                    Instantiate(WaterExplFX, transform.position, Quaternion.identity, Main.Ins.ShotFolder.transform);
            }
            else
            {
                if (Random.Range(0, 2) == 1)
                    Instantiate(ExplFX, transform.position, Quaternion.identity, Main.Ins.ShotFolder.transform);
            }
            Detonation();
        }
    }
    IEnumerator DestroyTimer()
    {
        yield return new WaitForSeconds(2f);
        Destroy(this.gameObject);
    }
}
