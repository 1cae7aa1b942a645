/*
 * Drives a construction in progress from FixedUpdate. Serials gathers the materials of the
 * BuildngObject meshes and, once filled, registers the object in Main.Ins.BuildProcces. Build
 * turns BuildTimer into a percentage that sets a shader value on every gathered material. Until
 * filled, Build waits for the input storages to reach the base's resource counts; once filled, it
 * drains them in step with progress and hands the object to Main.Ins.Build within 0.5 of
 * TimeBuildAdd.
 */
using System.Collections.Generic;
using UnityEngine;

public class BuildingObject : MonoBehaviour
{
    public SotaSpec building;

    [Space(50)]
    public bool filled;
    public float BuildTimer;
    public Transform BuildPlace;
    [Space(10)]
    public float maxHeight;
    public List<GameObject> BuildngObject;
    public List<Material> BuildingMaterial;
    public float percent;
    public float B;
    public float A;
    private float C;
    public ParticleSystem RepairVFX;
    public virtual void Start()
    {
        Serials();
    }
    public virtual void Serials()
    {
        building = GetComponent<SotaSpec>();
        foreach (var Part in BuildngObject)
        {
            if(Part != null)
            {
                // Renderer.materials gives per-renderer material instances, so the shader value
                // set in Build affects only these parts.
                foreach (var material in Part.GetComponent<MeshRenderer>().materials)
                {
                    BuildingMaterial.Add(material);
                }
            }
            else
            {
                Debug.Log(gameObject.name + " Нулевой строительный материал");
            }
        }
        if (filled && !Main.Ins.BuildProcces.Contains(this))
        {
            Main.Ins.BuildProcces.Add(this);
        }
    }

    private void FixedUpdate()
    {
        Build();
    }
    void Build()
    {
        bool BuildingCompleted = true;
//        Check
        if (building.Base.name != "Sota" && building.Base.name != "SotaLVL3")
        {
            // Bases other than Sota and SotaLVL3 wait here until every input storage holds at
            // least the count the base asks for its resource type.
            if (!filled)
            {
                foreach (var Stor in building.StorageIn)
                {
                    {
                        foreach (var Res in building.Base.ResourcesBuildAdd)
                        {
                            // A single storage short of its count returns at once, so nothing
                            // below runs this step.
                            if (Stor.type == Res.type && Stor.current < Res.count)
                            {
                                BuildingCompleted = false;
                                return;
                            }
                        }
                    }
                }
                if (BuildingCompleted && !filled)
                {
                    filled = true;
                    Main.Ins.BuildProcces.Add(this);
                }
            }
        }
        else
        {
            // The timer follows the first input storage's fill: TimeBuildAdd 10 and FillPercent 40
            // give BuildTimer 4.
            BuildTimer = building.Base.TimeBuildAdd / 100f * building.StorageIn[0].FillPercent;    
        }
        percent = (BuildTimer / building.Base.TimeBuildAdd) * 100;
        // Maps percent 0..100 onto -0.4..maxHeight; with maxHeight 5 and percent 50, A is 0.054
        // and B is 2.3.
        A = (maxHeight + 0.4f) / 100f;
        B = (A * percent) - 0.4f;
        for (int i = 0; i < BuildingMaterial.Count; i++)
        {
            BuildingMaterial[i].SetFloat("Vector1_3e676aa2847e4212b6da1bbaea3e6641", B);
        }
//      Remove resources
        if (filled)
        {
            // Storages hold what remains to consume: with RealMax 20 at 25% progress, Amount is 75
            // and current becomes 15.
            float Amount = 100f - ((BuildTimer / building.Base.TimeBuildAdd) * 100);
            foreach (var Stor in building.StorageIn)
            {
                Stor.Stop = true;
                Stor.current = Stor.RealMax / 100 * Amount;
            }
        }
        // TimeBuildAdd 10 and BuildTimer 9.6 leave 0.4, so the object moves to NeUper and is
        // passed to Main.Ins.Build.
        if (building.Base.TimeBuildAdd - BuildTimer <= 0.5f)
        {
            transform.position = building.NeUper;
            Main.Ins.Build(building.Base, transform, 3);
        }
    }
    void OnDestroy()
    {
        Main.Ins.BuildProcces.Contains(this);
        Main.Ins.BuildProcces.Remove(this);
    }
}
