/*
 * Serializable settings for a particle system: a StoreOut flag plus on and off thresholds, each
 * limited to 0..1 in the inspector.
 */
using System;
using UnityEngine;
using UnityEngine.VFX;
using UnityEngine.VFX.Utility;
using Unity.Mathematics;


[Serializable]
public class Effects
{
    public ParticleSystem Part;
    public bool StoreOut;
    [Space(20)]
    [Range(0f, 1f)]
    public float whenOn;
    [Space(10)]
    [Range(0f, 1f)]
    public float whenOff;
}
