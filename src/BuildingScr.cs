/*
 * Turns a SotaSpec into a construction site. Start registers itself as Building, runs the base
 * setup, and then adds or reuses a BuildingObject. It copies its timer, place, height, part and
 * material settings into that object and calls its Serials. Finally it marks every input storage
 * as get.
 */
using System.Collections.Generic;
using UnityEngine;

public class BuildingScr : SotaSpec
{
    [Space(50)]
    public float BuildTimer;
    public Transform BuildPlace;
    [Space(10)]
    public float maxHeight;
    public List<GameObject> BuildngObject;
    public List<Material> BuildingMaterial;
    public List<Bee> builders;
    float percent;
    float B;
    float A;
    float C;

    public BuildingObject buildingObject;
    public override void Start()
    {
        Building = this;
        base.Start();
        if (buildingObject == null)
        {
            buildingObject = gameObject.AddComponent<BuildingObject>();
        }
        buildingObject.BuildTimer = BuildTimer;
        buildingObject.BuildPlace = BuildPlace;
        buildingObject.maxHeight = maxHeight;
        // The lists are passed by reference, so both components share and fill the same list
        // objects.
        buildingObject.BuildngObject = BuildngObject;
        buildingObject.BuildingMaterial = BuildingMaterial;
        buildingObject.filled = filled;
        buildingObject.BuildTimer = BuildTimer;
        buildingObject.Serials();
        foreach (var Stor in StorageIn)
        {
            Stor.get = true;
        }
    }
    public override void Choosed()
    {
        base.Choosed();
    }
}
