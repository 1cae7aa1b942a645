/*
 * Serializable settings for a filler transform and two point transforms: input and output storage
 * flags, plus start and stop thresholds for switching on and off, each ranged 0..1 in the
 * inspector.
 */
using System;
using UnityEngine;
using UnityEngine.VFX;
using UnityEngine.VFX.Utility;
using Unity.Mathematics;

[Serializable]
public class FillerObject
{
    public Transform Filler;
    public Transform FilledPointOne;
    public Transform FilledPointTwo;
    public bool StoreIn;
    public bool StoreOut;
    [Space(20)]
    [Range(0f, 1f)]
    public float whenOn;
    [Range(0f, 1f)]
    public float whenOnStop;
    [Space(20)]
    [Range(0f, 1f)]
    public float whenOff;
    [Range(0f, 1f)]
    public float whenOffStop;
}
