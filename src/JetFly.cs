/*
 * Pushes a jet's Rigidbody away from Invader when one is set, otherwise toward TarPos, with thrust
 * easing up to Speed as in BeeFlyDragonfly.
 */
using UnityEngine;

public class JetFly : MonoBehaviour 
{
    private float RealSpeed;
    public float Speed;

    public Transform TarPos;

    public Transform Invader;

    public Rigidbody RB;

    void FixedUpdate()
    {
        if(Invader != null)
        {
            RealSpeed = Mathf.Lerp(RealSpeed, Speed, Time.fixedDeltaTime * 1.5f);
            // The direction runs from Invader to the jet, so the force drives the jet away.
            RB.AddForce((transform.position - Invader.position).normalized * RealSpeed * Time.fixedDeltaTime);
        }
        else if(TarPos != null)
        {
            RealSpeed = Mathf.Lerp(RealSpeed, Speed, Time.fixedDeltaTime * 1.5f);
            RB.AddForce((TarPos.position - transform.position).normalized * RealSpeed * Time.fixedDeltaTime);
        }
    }
}
