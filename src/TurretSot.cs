/*
 * A SotaSpec subclass whose Start only calls the base Start.
 */
using UnityEngine;

public class TurretSot : SotaSpec
{
    public override void Start()
    {
        base.Start();
    }
}
