/*
 * Deals melee damage to AttPos, the target EnemySearch assigns along with AttPosHP: while within 3
 * units a timer runs, and each time it passes 0.5 s one hit lands. The Range type does nothing in
 * Update.
 */
using UnityEngine;

public class EnemyAttack : MonoBehaviour
{
    public enum FriendType
    {
        Melee,
        Range,
    }

    public FriendType type = FriendType.Melee;

    public float Damage;
    
    public Transform AttPos;
    public HP AttPosHP; //Назначается не динамически, при изменении AttPos

    private float Timer;

    private AudioSource Audio;

    private void Start() 
    {
        Audio = GetComponent<AudioSource>();    
    }

    void Update()
    {
        if(AttPos != null)
        {
            if(type.ToString() == "Melee")
                MeleAttack();
        }
    }

    public void MeleAttack()
    {
        // Leaving the 3-unit range resets the timer, so a hit needs half a second of continuous
        // contact.
        if(Vector3.Distance(transform.position, AttPos.position) < 3f) 
        {
            Timer += Time.deltaTime;
            if(Timer > 0.5f)
            {
                // Hits land only while this enemy is above y = 2; otherwise the half second passes
                // with no damage and the timer still resets.
                if(AttPosHP != null && transform.position.y > 2)
                {
                    AttPosHP.Damage(Damage);
                    
                    if(AttPos.GetComponent<Rigidbody>() != null)
                        AttPos.GetComponent<Rigidbody>().AddExplosionForce(100, transform.position, 50);

                    Audio.PlayOneShot(SoundManager.SM.PlayFightSound());
                }
                Timer = 0;           
            }
        }
        else
            Timer = 0;
    }
}
