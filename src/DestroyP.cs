using UnityEngine;

/// <summary>
/// Removes its object once it is more than SecToDestroy seconds old. The optional sound plays once
/// at start with a random pitch from 0.7 to 1.
/// </summary>
public class DestroyP : MonoBehaviour
{
    public float SecToDestroy;
    public bool RandomPitch=true;
    private float Timer;
    public AudioSource Audio;
    // Start is called before the first frame update
    void Start()
    {
        if (Audio!=null)
        {
            if (RandomPitch) Audio.pitch = Random.Range(0.7f, 1);
            Audio.Play();
        }
    }

    // Update is called once per frame
    void Update()
    {
        Timer += Time.deltaTime;
        if (Timer>SecToDestroy)
        {
            Destroy(this.gameObject);
        }
    }
}
