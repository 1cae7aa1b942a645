/*
 * Repairs a damaged building. Start spawns a hidden repair effect. Serials finds the Sota and HP
 * and creates a BuildPlace six units up when none is set. Build runs every frame and starts a
 * repair, registering in Main.Ins.BuildProcces, once hp falls below MaxHp. Within 0.5 of the
 * base's RepairTimeAdd, it restores full hp, resets the timer, hides the effects and unregisters.
 */
using System.Collections.Generic;
using UnityEngine;

public class RepairScr : BuildingObject
{
    public HP BuildingHP;
    public Sota mySota;
    bool startsed;
    public override void Start()
    {
        // The Serials called here is this class's override, so BuildingObject's material gathering
        // does not run.
        RepairVFX = Instantiate(Main.Ins.RepairVFX, transform.position + Vector3.up * 3, Main.Ins.RepairVFX.transform.rotation, transform).GetComponentInChildren<ParticleSystem>();
        RepairVFX.gameObject.SetActive(false);
        Serials();
    }
    public override void Serials()
    {
        mySota = GetComponent<Sota>();
        BuildingHP = GetComponent<HP>();
        if (BuildPlace == null)
        {
            GameObject Place = new GameObject();
            Place.transform.parent = transform;
            Place.transform.position = transform.position + Vector3.up * 6 + transform.forward;

            BuildPlace = Place.transform;
        }
        if (filled && !Main.Ins.BuildProcces.Contains(this))
        {
            Main.Ins.BuildProcces.Add(this);
        }
    }

    private void FixedUpdate()
    {
        if (!startsed)
        {
            startsed = true;
            RepairVFX.transform.position = BuildPlace.position + BuildPlace.forward - BuildPlace.up * 3;
        }
    }
    public void StartRepair()
    {
        // Repeated calls during a repair change nothing; only the first call resets BuildTimer.
        if (!Main.Ins.BuildProcces.Contains(this))
        {
            Main.Ins.BuildProcces.Add(this);
            BuildTimer = 0;
            filled = true;
        }
    }

    private void Update()
    {
        Build();
    }
    void Build()
    {
//        Check
        if (!filled)
        {
            if (BuildingHP.hp < BuildingHP.MaxHp)
                StartRepair();
        }
        // RepairTimeAdd 8 and BuildTimer 7.5 leave 0.5, which completes the repair.
        if (mySota.Base.RepairTimeAdd - BuildTimer <= 0.5f)
        {
            BuildingHP.hp = BuildingHP.MaxHp;
            BuildTimer = 0;
            filled = false;
            BuildingHP.StopVFX();
            RepairVFX.gameObject.SetActive(false);
            if (Main.Ins.BuildProcces.Contains(this))
            {
                Main.Ins.BuildProcces.Remove(this);
            }
        }
    }
    void OnDestroy()
    {
        Main.Ins.BuildProcces.Contains(this);
        Main.Ins.BuildProcces.Remove(this);
    }
}
