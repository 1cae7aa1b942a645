/*
 * Holds serializable records for units and enemies. BeeCard stores one unit type's stats and its
 * build cost list. EnemyStruct and BeeStruct store the saved state of a single instance, including
 * position, rotation and hp.
 */
using System.Collections.Generic;
using Steamworks;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using static Main;


/// <summary>
/// Cost is a List, a reference type, so copying this struct shares one list between both copies.
/// </summary>
[System.Serializable]
public struct BeeCard {
    public bool opened;
    public string CName;
    public float Health;
    public float Speed;
    public float Damage;
    public float maxBuffer;
    public float TimeToDo;
    public float BuildSpeed;
    public float HealToSec;
    public List<Res> Cost;
}


[System.Serializable]
public struct EnemyStruct {
    public Vector3 position;
    public Quaternion rotation;
    public float hp;
    public HP.FriendType type;
}

/// <summary>
/// ResType and DigPoint are stored as plain ints, so any mapping back to objects has to happen when
/// the state is loaded.
/// </summary>
[System.Serializable]
public struct BeeStruct {
    public Vector3 position;
    public Quaternion rotation;
    public float hp;
    public string BeeName;
    public float current;
    public int ResType;
    public bool Diggering;
    public int DigPoint;
}
