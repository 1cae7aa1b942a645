/*
 * Animates one toxic cloud: it spawns at zero scale with a random rotation, grows toward a random
 * size between 1 and 2, and glides to a point up to 2 units off along world z before falling under
 * gravity. A qualifying contact damages Build or Bee HP or just detonates it. Detonation shrinks
 * the cloud back to zero over 3 s and then destroys it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ToxicCloud : MonoBehaviour
{
    public float Damage;

    public Rigidbody RB;

    private float ScaleSpeed = 5f;

    private Vector3 Position;

    private float Scale;

    private bool PosPos;

    private void Start() 
    {
        transform.rotation = Quaternion.Euler(new Vector3(Random.Range(0, 360), Random.Range(0, 360), Random.Range(0, 360)));
        Position = new Vector3(transform.position.x, transform.position.y, transform.position.z + Random.Range(-2f, 2f));
        transform.localScale = new Vector3(0f, 0f, 0f);
        Scale = Random.Range(1f, 2f);
    }

    void Update()
    {
        if(transform.localScale.x != Scale)
        {
            // Closes deltaTime * ScaleSpeed of the gap each frame, about 8% at 60 fps with speed
            // 5.
            transform.localScale = Vector3.Lerp(transform.localScale, new Vector3(Scale, Scale, Scale), Time.deltaTime * ScaleSpeed);
        }

        if(!PosPos)
        {
            if(Vector3.Distance(transform.position, Position) > 0.3f)
            {
                transform.position = Vector3.Lerp(transform.position, Position, Time.deltaTime * 5f);
            }
            else
            {
                // Gliding ends within 0.3 units, and then gravity takes over.
                PosPos = true;
                RB.useGravity = true;
            }
        }
    }

    private void Detonation()
    {
        StartCoroutine("DestroyTimer");
    }

    private void OnTriggerEnter(Collider Attack)
    {
        HP hp = Attack.gameObject.GetComponent<HP>();
        if (hp != null)
        {
            // A non-trigger collider whose HP has another type neither takes damage nor detonates
            // the cloud.
            if (!Attack.isTrigger && (hp.type.ToString() == "Build" || hp.type.ToString() == "Bee"))
            {
                hp.Damage(Damage);
                Detonation();
            }
        }
        else if(!Attack.isTrigger)
        {
            Detonation();
        }

        if (Attack.gameObject.layer == 7 || Attack.gameObject.layer == 3)
            Detonation();
    }

    IEnumerator DestroyTimer()
    {
        // Setting Scale to 0 makes Update shrink the cloud during the 3 s wait.
        ScaleSpeed = 4f;
        Scale = 0;
        yield return new WaitForSeconds(3f);
        Destroy(this.gameObject);
    }
}
