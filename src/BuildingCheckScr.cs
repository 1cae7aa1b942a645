/*
 * Validates a placement preview: Check probes a small sphere under each of the Points for a Sota
 * cell that has neither Master nor Store. It collects the free cells it finds into Sots and
 * reports the result through Main.Ins.BuildingAllow and a green or red Main.Ins.mat. Start removes
 * Sota and HP components from the preview's children. When a RangeSphere prefab is given, Start
 * also spawns a sphere scaled to Base.ShootingDistanceMaxAdd, which Update keeps on the preview
 * and OnDestroy removes.
 */
using System.Collections.Generic;
using UnityEngine;
using LeTai.TrueShadow;

public class BuildingCheckScr : MonoBehaviour
{
    public string Name;
    public List<Transform> Points;
    public Constraction Base;
    public List<Sota> Sots;
    public GameObject RangeSphere;
    /// <summary>
    /// The spawned sphere has no parent, so Update copies the preview's position every frame and
    /// OnDestroy must destroy it separately.
    /// </summary>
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

        // With these removed, the preview carries no cell or hit-point behaviour of its own.
        var Cells = GetComponentsInChildren<Sota>();
        foreach (var Cell in Cells)
        {
            Destroy(Cell);
        }
        var HPs = GetComponentsInChildren<HP>();
        foreach (var Hp in HPs)
        {
            Destroy(Hp);
        }
    }
    private void Update()
    {
        if (RangeTrans != null)
        {
            RangeTrans.position = this.gameObject.transform.position;
        }
    }
    void OnDestroy()
    {
        if (RangeTrans != null)
        {
            Destroy(RangeTrans.gameObject);
        }
    }
    public void Check(Sota S)
    {
        bool Fits = true;
        // Sots is rebuilt on every call; after a failure it keeps only the cells matched before
        // the failing point.
        Sots = new List<Sota>();
//        Check
        foreach (var point in Points)
        {
            // The probe sits 0.3 below the point with radius 0.2, so only a cell whose collider
            // reaches that spot counts. A point fits on the first free cell (no Master, no Store);
            // no colliders, or none free, ends the loop with Fits false.
            Collider[] Colliders = Physics.OverlapSphere(point.position - Vector3.up * 0.3f, 0.2f);
            if (Colliders.Length != 0)
            {
                bool FreeCell = false;
                foreach (var collider in Colliders)
                {
                    if (collider.GetComponent<Sota>() != null)
                    {
                        var Cell = collider.GetComponent<Sota>();
                        if (Cell.Master == null && Cell.Store == null)
                        {
                            FreeCell = true;
                            Sots.Add(Cell);
                            break;
                        }
                    }
                }
                if (FreeCell)
                {
                    continue;
                }

                Fits = false;
                break;
            }
            else
            {
                Fits = false;
                break;
            }
        }
        // An empty Points list leaves Fits true, so the result is green whenever S is not null; a
        // null S always gives red.
        if (Fits && S != null)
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
