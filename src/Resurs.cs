/*
 * Holds serializable records for buildings and production. ConstructionCard stores a building
 * type's stats, its build and production costs, and its combat values. SotaStruct stores one
 * building instance's saved state. Product describes a recipe, ResCard a research card's status
 * and remaining time, and SelMeshRenStr pairs a renderer with an int.
 */
using System.Collections.Generic;
using Steamworks;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;


[System.Serializable]
public struct ConstructionCard {
    public bool opened;
    public string CName;
    public float MaxHP;
    public float TimeBuild;

    public float RepairTime;

    public List<Res> ResourcesBuild;

    public float TimeProd;
    public List<Res> ResourcesProd;

    public float CountProd;

    public float maxBuffer;
    public float Damage;
    public float ShootingDistanceMax;
    public float CooldownTime;
}


/// <summary>
/// The Lists are reference types, so a copy of this struct still shares queue, StorageInFill, types
/// and StorageInFilled with the original.
/// </summary>
[System.Serializable]
public struct SotaStruct {
    public Vector3 position;
    public Quaternion rotation;
    public string BuildName;
    public float hp;

    public bool stop;
    public bool Building;
    public bool filled;
    public bool lab;
    public bool taskanie;
    public bool waitforRes;
    public float timeProd;

    public bool working;
    public bool waiting;

    public List<int> queue;
    public int PrepObject;

    public List<float> StorageInFill;

    public List<Main.StoreType> types;

    public List<bool> StorageInFilled;

    public float StorageOutFill;

    public Main.StoreType type;
    public float timer;
    public float repairTimer;
    public bool repairFilled;
    public string tag;
}


/// <summary>
/// FinalPref holds a reference to a GameObject, not a copy of its data.
/// </summary>
[System.Serializable]
public struct Product {
    public List<Res> Resources;
    public GameObject FinalPref;
    public float timeToDo;
}


[System.Serializable]
public struct ResCard {
    public int status;
    public string CName;
    public float remTime;
}
[System.Serializable]
public struct SelMeshRenStr {
    public MeshRenderer MeshRen;
    public int NumMat;
}

/// <summary>
/// This struct lacks [System.Serializable], so Unity's serializer skips fields of this type and
/// they do not appear in the inspector.
/// </summary>
public struct SotaButton {
    public string MethodName;
    public Sprite Icon;
    public string prop;
}
