/*
 * Heals the HP on AttPos by HealToSec about once per second while within two units, playing the
 * heal sound at a random pitch.
 */
using UnityEngine;

public class MedicHeal : MonoBehaviour
{
    public float HealToSec;
    public Transform AttPos;
    private float Timer;
    private AudioSource Audio;
    // Start is called before the first frame update
    void Start()
    {
        Audio = GetComponent<AudioSource>();
    }

    // Update is called once per frame
    void Update()
    {
        if (AttPos != null)
        {           
                MeleHeal();
        }
    }
    public void MeleHeal()
    {
        if (Vector3.Distance(transform.position,AttPos.position)<2)
        {
            Timer += Time.deltaTime;
            if (Timer>1)
            {
                AttPos.GetComponent<HP>().heal(HealToSec);
                Audio.pitch = Random.Range(1f, 1.2f);
                Audio.PlayOneShot(SoundManager.SM.PlayHealthSound());
                Timer = 0;
            }
        }
        else
        {
            // Moving out of range sets the timer to 0.5, so the first heal after arriving comes
            // about half a second later.
            Timer = 0.5f;
        }
    }
}
