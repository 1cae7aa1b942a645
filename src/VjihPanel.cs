/*
 * Plays its audio source each time the panel is enabled.
 */
using UnityEngine;

public class VjihPanel : MonoBehaviour
{
    public AudioSource source;
    void OnEnable()
    {
        source.Play();
    }
}
