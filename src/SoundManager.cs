/*
 * Holds shared clips and audio sources behind the static SM and maps volume sliders onto exposed
 * AudioMixer parameters. Each Change method passes the value through as decibels. Values at or
 * below -19 become -80, the mixer's floor, so that group is silent.
 */
using UnityEngine;
using UnityEngine.Audio;

public class SoundManager : MonoBehaviour
{
    public static SoundManager SM;
    [Header("Звук драки пчёл и шершней")]
    public AudioClip[] FightSound;
    [Header("Звук крыльев пчёл")]
    public AudioClip[] SwingsSound;
    [Header("Звук лечения пчёл")]
    public AudioClip HealthSound;

    [Header("AudioMixer")]
    public AudioMixer AudioMixer;
    [Space(30)]
    public AudioSource MainMusic;
    public AudioSource BuildSound;
    public AudioSource BuildDestorySound;
    public AudioSource WeaponEquip;
    public AudioSource WeaponUnEquip;
    public AudioSource GameOverSound;
    public AudioSource BuildBlock;

    void Awake()
    {
        // The last instance to run Awake becomes SM.
        SM = this;
    }

    public AudioClip PlayFightSound()
    {
        // Picks a random clip, so FightSound must not be empty.
        return FightSound[Random.Range(0, FightSound.Length)];
    }

    public AudioClip PlayHealthSound()
    {
        return HealthSound;
    }

    public void ChangeVolumeMaster(float volume)
    {
        // The parameter names must match those exposed in the mixer, or SetFloat returns false and
        // nothing changes.
        if(volume <= -19)
        {
            AudioMixer.SetFloat("MasterVolume", -80);
        }
        else
        AudioMixer.SetFloat("MasterVolume", volume);
    }
    public void ChangeVolumeMusic(float volume)
    {
        if (volume <= -19)
        {
            AudioMixer.SetFloat("MusicVolume", -80);
        }
        else
            AudioMixer.SetFloat("MusicVolume", volume);
    }
    public void ChangeVolumeEffects(float volume)
    {
        if (volume <= -19)
        {
            AudioMixer.SetFloat("EffectsVolume", -80);
        }
        else
            AudioMixer.SetFloat("EffectsVolume", volume);
    }
    public void ChangeEmbientEffects(float volume)
    {
        if (volume <= -19)
        {
            AudioMixer.SetFloat("EmbientVolume", -80);
        }
        else
            AudioMixer.SetFloat("EmbientVolume", volume);
    }
    public void ChangeWeaponEffects(float volume)
    {
        if (volume <= -19)
        {
            AudioMixer.SetFloat("WeaponVolume", -80);
        }
        else
            AudioMixer.SetFloat("WeaponVolume", volume);
    }

}
