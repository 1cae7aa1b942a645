/*
 * Asset created from the asset menu that holds one bee's prefab, icon, name, localised header and
 * content, type, opened flags, base stats and cost. It also has a matching ...Add value for each
 * stat and for the cost.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "NewBee", menuName = "Bee")]
public class Be : ScriptableObject
{
    public GameObject Prefab;
    public Sprite Icon;
    public string Name;
    public LocalisedString Header;
    public LocalisedString Content;
    public Main.BeeType Type;
    public bool OpenedFromStart = false;
    public bool Opened = false;

    [Space(30f)]
    public float Health;
    public float Speed;
    public float Damage;
    public float maxBuffer;
    public float TimeToDo;
    public float HealToSec;
    public List<Res> Cost;
    [Space(30f)]
    public List<Res> CostAdd;
    public float HealthAdd;
    public float SpeedAdd;
    public float DamageAdd;
    public float maxBufferAdd;
    public float TimeToDoAdd;
    public float HealToSecAdd;
    public float BuildSpeed = 1f;
    public float BuildSpeedAdd = 1f;
}
