using System.Collections.Generic;
using UnityEngine;
using LeTai.TrueShadow;

/// <summary>
/// Placement preview for a building: checks that every footprint point sits on a free cell and
/// tints the ghost material.
/// </summary>
public class BuildingCheckScr : MonoBehaviour
{
    public string Name;
    public List<Transform> Points;
    public Constraction Base;
    public List<Sota> Sots;
    public GameObject RangeSphere;
    Transform RangeTrans;
    void Start()
    {
        if(RangeSphere != null)
        {
            var r = Instantiate(RangeSphere, new Vector3(0, 0, 0), Quaternion.identity);
            r.transform.localScale = new Vector3(Base.ShootingDistanceMaxAdd, Base.ShootingDistanceMaxAdd, Base.ShootingDistanceMaxAdd);
            r.transform.localPosition = new Vector3(0, 0, 0);
            RangeTrans = r.transform;
        }

        // The preview reuses building prefabs, so their Sota and HP components are stripped to
        // keep the ghost out of game logic.
        var Fuck1 = GetComponentsInChildren<Sota>();
        foreach (var Fuck2 in Fuck1)
        {
            Destroy(Fuck2);
        }
        var Fuck11 = GetComponentsInChildren<HP>();
        foreach (var Fuck22 in Fuck11)
        {
            Destroy(Fuck22);
        }
    }
    private void Update()
    {
        if (RangeTrans != null)
        {
            RangeTrans.position = this.gameObject.transform.position;
        }
    }
    /// <summary>
    /// The range sphere is created unparented, so it must be destroyed here or it would outlive the
    /// preview.
    /// </summary>
    void OnDestroy()
    {
        if (RangeTrans != null)
        {
            Destroy(RangeTrans.gameObject);
        }
    }
    /// <summary>
    /// Refills Sots on every call; placement is allowed only when each point has a free cell below
    /// and a target cell S is given.
    /// </summary>
    public void Check(Sota S)
    {
        bool Bool = true;
        Sots = new List<Sota>();
//        Check
        foreach (var point in Points)
        {
            // Probes 0.3 units under each point with a 0.2 radius so only the cell surface beneath
            // is hit.
            Collider[] Colliders = Physics.OverlapSphere(point.position - Vector3.up * 0.3f, 0.2f);
            if (Colliders.Length != 0)
            {
                bool Material = false;
                foreach (var collider in Colliders)
                {
                    if (collider.GetComponent<Sota>() != null)
                    {
                        var Fuck = collider.GetComponent<Sota>();
                        // A cell is free only when it belongs to no building and is not itself a
                        // storage.
                        if (Fuck.Master == null && Fuck.Store == null)
                        {
                            Material = true;
                            Sots.Add(Fuck);
                            break;
                        }
                    }
                }
                if (Material)
                {
                    continue;
                }

                Bool = false;
                break;
            }
            else
            {
                Bool = false;
                break;
            }
        }
        if (Bool && S != null)
        {
            Main.Ins.BuildingAllow = true;
            Main.Ins.mat.color = new Color32(0, 255, 0, 255);
            Main.Ins.mat.SetColor("_EmissiveColor", new Color32(0, 255, 0, 255));
        }
        else
        {
            Main.Ins.BuildingAllow = false;
            Main.Ins.mat.color = new Color32(255, 0, 0, 255);
            Main.Ins.mat.SetColor("_EmissiveColor", new Color32(255, 0, 0, 255));
        }
    }
}
