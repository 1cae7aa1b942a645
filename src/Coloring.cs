/*
 * Serializable settings for recolouring a mesh or skinned mesh: a material slot, start and target
 * colours, start and end emissive materials, and on and off thresholds in 0..1 with change speeds
 * in 0.01..9.
 */
using System;
using UnityEngine;

[Serializable]
public class Coloring
{
    public MeshRenderer M;
    public SkinnedMeshRenderer SM;
    public int NumOfMat;
    public Material mat;
    [Space(20)]
    public Color StartFactoryColor;
    public Color FactoryColor;
    [Space(20)]
    public Material StartmEmis;
    public Material EndEmis;
    [Space(20)]
    [Space(20)]
    [Range(0f, 1f)]
    public float whenOn;
    [Range(0.01f, 9f)]
    public float ColorChangeSpeedOn;
    [Space(20)]
    [Range(0f, 1f)]
    public float whenOff;
    [Range(0.01f, 9f)]
    public float ColorChangeSpeedOff;
}
