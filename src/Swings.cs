/*
 * Plays a random wing clip every SpeedSwings seconds at a random pitch of 0.7 to 1, only while
 * within 20 units of the main camera. The distance is rechecked at an interval chosen at Start
 * between 1.1 and 4.1 seconds.
 */
using UnityEngine;

public class Swings : MonoBehaviour
{
    [Header("За сколько сек делается взмах")]
    public float SpeedSwings;
    public bool UseSwings=true;

    public AudioSource Audio;

    float Timer;
    float randTimer;
    float randupdate = 1;
    void Start()
    {
        // SwingsSound must not be empty; the integer Random.Range excludes its upper bound.
        Audio.clip = SoundManager.SM.SwingsSound[Random.Range(0, SoundManager.SM.SwingsSound.Length)];
        randupdate = Random.Range(1.1f, 4.1f);
   }
    void FixedUpdate()
    {
        Timer += Time.deltaTime;
        if(Timer > SpeedSwings)
        {
            if (UseSwings && Audio!= null)
            {
                Audio.pitch = Random.Range(0.7f, 1f);
                Audio.Play();
            }

            Timer = 0;
        }
        randTimer += Time.fixedDeltaTime;
        if (randTimer >= randupdate)
        {
            randTimer = 0;
            UseSwings = Vector3.Distance(this.transform.position, Camera.main.transform.position) < 20;
        }
    }
}
