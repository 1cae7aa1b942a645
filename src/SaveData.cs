/*
 * Holds one saved game as plain serializable fields and lists, grouped by wave timing, camera and
 * point placement, queen state, unlocked buttons, research progress, ending choices, kill counts
 * and saved collections.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class SaveData 
{
    /// <summary>
    /// Being static, this is not part of the serialized data; it only offers shared access to a
    /// current instance.
    /// </summary>
    public static SaveData Ins;
    public int Waves = 0;
    public float MinToWave;
    public float SecToWave = 0;

    public Vector3 CamPos;

    /// <summary>
    /// CamRot and PointRot are Quaternions; where QuaternionSerializationSurrogate is registered
    /// with the formatter, each is written as its x, y, z and w floats.
    /// </summary>
    public Quaternion CamRot;

    public Vector3 PointPos;

    public Quaternion PointRot;    

    public float QueenMaxHp;

    public bool BellOpen = false;
    public bool NewEpoch = false;
    public int GameSpeed = 0;

    public bool OpenHornetButton1;
    public bool OpenHornetButton2;
    public bool OpenRetreatEnemyButton;

    public bool OpenLVL2ResearchButtons;
    public bool OpenLVL3ResearchButtons;
    public bool OpenTheEndResearchButtons;
    public float CooldownEgg;
    public float QueenHealthCurrent;

    public float CountResearchMilitary;
    public float CountResearchBee;
    public float CountResearchConstraction;
    public bool ChosenMilitaryEnding;
    public bool ChosenBeeEnding;
    public bool ChosenConstractionEnding;

    public int DestroyedHornets;
    public int DestroyedMotels;
    public int DestroyedDragonFlies;
    public int DestroyedBees;
    public int DestroyedEnemies;

    public float CallOfPeacefulHornetsMin;
    public float CallOfPeacefulHornetsSec;


    /// <summary>
    /// These lists start empty rather than null on construction, so items can be added to a fresh
    /// SaveData straight away.
    /// </summary>
    public List<SotaStruct> Sots = new List<SotaStruct>();
    public List<BeeStruct> Bees = new List<BeeStruct>();
    public List<EnemyStruct> Enemies = new List<EnemyStruct>();
   
    public List<ConstructionCard> ConstructionCards = new List<ConstructionCard>();
    public List<BeeCard> BeeCards = new List<BeeCard>();
    public List<ResCard> ResCards = new List<ResCard>();

    
}
