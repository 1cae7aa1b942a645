/*
 * Makes a Melee defender hit its AttPos target every half second while within 2 units, applying
 * damage, a knockback push and a fight sound; the Range type does nothing here.
 */
using UnityEngine;

public class DefenderAttack : MonoBehaviour
{
    public FriendType type;
    public float Damage;
    public Transform AttPos;
    float Timer;
    AudioSource Audio;
    private void Start()
    {
        Audio = GetComponent<AudioSource>();
    }
    void Update()
    {
        if(AttPos != null)
        {
            if (type.ToString() == "Melee")
            {
                MeleAttack();
            }
        }
    }
    public void MeleAttack()
    {
        if (Vector3.Distance(transform.position, AttPos.position) < 2)
        {
            Timer += Time.deltaTime;

            if (Timer > 0.5f)
            {
                // AttPos needs both an HP and a Rigidbody for a hit to land.
                AttPos.GetComponent<HP>().Damage(Damage);
                AttPos.GetComponent<Rigidbody>().AddExplosionForce(100, transform.position , 50);
                Audio.PlayOneShot(SoundManager.SM.PlayFightSound());
                Timer = 0;
            }
        }
        else
        {
            // Out of reach the timer is primed at 0.5, so the first hit lands on the first frame
            // back in reach instead of after a half-second wait.
            Timer = 0.5f;
        }
    }
    public enum FriendType { Melee, Range }
}
