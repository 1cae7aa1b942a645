/*
 * Serializable settings for the effects that a production cycle drives: animations, audio, storage
 * draws, a shader value, rotating parts and parts that move between two points. Each whenOn and
 * whenOff is a fraction of one cycle, from 0 to 1, and is compared with the cycle's elapsed
 * fraction. Fields hidden from the Inspector hold state that the factory computes during
 * preparation or changes on each physics step.
 */
using UnityEngine;

[System.Serializable]
public class Anim
{
    public Animation anim;
    public string Which;
    public ParticleSystem part;
    public bool Once;
    /// <summary>
    /// Did is cleared when each cycle is prepared. When Once is set, Did stops a second play within
    /// the same cycle.
    /// </summary>
    public bool Did;
    [Range(0, 1), Space(20)]
    public float whenOn;
    [Range(0, 1), Space(10)]
    public float whenOff;
}
[System.Serializable]
public class AudioProd
{
    public AudioSource source;
    public AudioClip clip;
    public bool Once;
    public bool Did;
    [Range(0, 1), Space(20)]
    public float whenOn;
    [Range(0, 1), Space(10)]
    public float whenOff;
}
[System.Serializable]
public class StoreIn
{
    public SotaStorage storagein;
    /// <summary>
    /// Holds the amount that storagein has at preparation, and that amount is drained evenly
    /// between whenOn and whenOff.
    /// </summary>
    public float current;
    [Range(0, 1), Space(20)]
    public float whenOn;
    [Range(0, 1), Space(10)]
    public float whenOff;
}
[System.Serializable]
public class ShaderGo
{
    public MeshRenderer M;
    public int NumOfMat;
    public Material mat;
    /// <summary>
    /// start is written to the material at preparation, and the value moves toward end across the
    /// whenOn to whenOff window.
    /// </summary>
    public float start;
    public float end;
    [Range(0, 1), Space(20)]
    public float whenOn;
    [Range(0, 1), Space(10)]
    public float whenOff;
}
[System.Serializable]
public class Rotator
{
    public Transform Rotating;
    public float Speed;
    [HideInInspector]
    public float EndedAngle;
    [Range(0, 1), Space(20)]
    public float whenOn;
    [HideInInspector]
    public bool Started;
    [Space(10)]
    public bool SmoothStart;
    [Range(0, 1)]
    public float WhenSpeedUp;
    [HideInInspector]
    public float TimeWhenSpeedUp;
    [HideInInspector]
    public float SpeedPerSecOn;
    [HideInInspector]
    public float StartSpeed;
    [Range(0, 1), Space(20)]
    public float whenOff;
    [HideInInspector]
    public float TimeWhenOff;
    [Space(10)]
    public bool SmoothStop;
    [Range(0, 1)]
    public float WhenSpeedDown;
    [HideInInspector]
    public float TimeWhenSpeedDown;
    [HideInInspector]
    public float SpeedPerSecOff;
    /// <summary>
    /// With SmoothStop, this is reset to Speed at preparation and then eased toward zero once
    /// whenOff has passed.
    /// </summary>
    public float StopSpeed;
}
[System.Serializable]
public class Jumper
{
    public Transform Jumping;
    public Transform JumpPointOne;
    public Transform JumpPointTwo;
    public float Speed;
    [Range(0, 1), Space(20)]
    public float whenOn;
    [Space(10)]
    public bool SmoothStart;
    [Range(0, 1)]
    public float WhenSpeedUp;
    [HideInInspector]
    public float TimeWhenSpeedUp;
    [HideInInspector]
    public float SpeedPerSecOn;
    [HideInInspector]
    public float StartSpeed;
    [HideInInspector]
    public bool Started;
    [HideInInspector]
    public bool JumpUp;
    [Range(0, 1), Space(20)]
    public float whenOff;
    [HideInInspector]
    public float TimeWhenOff;
    [Space(10)]
    public bool SmoothStop;
    [Range(0, 1)]
    public float WhenSpeedDown;
    [HideInInspector]
    public float TimeWhenSpeedDown;
    [HideInInspector]
    public float SpeedPerSecOff;
}
