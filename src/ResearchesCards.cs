/*
 * Asset describing one research: its branch, icons and localised texts, the resources it needs,
 * its duration, and the upgrades and unlocks CardOpenResearch applies when it completes. Stage and
 * RemainingTime are written at run time by the card controls, so the asset also carries progress.
 */
using System.Collections.Generic;
using UnityEngine;
[CreateAssetMenu(fileName = "NewResearchesCard", menuName = "Researches")]
public class ResearchesCards : ScriptableObject
{
    public enum Branch { Military, Bee, Construction, NextLvl }
    public Branch branch;
    public Sprite Icon;
    public Sprite IconWhite;
    public string name;
    public LocalisedString Header;
    public LocalisedString Content;
    /// <summary>
    /// Stages in order of progress: hidden, Next, ReadyRes when it can be started,
    /// CollectingResources, Research while the timer runs, and Researched.
    /// </summary>
    public enum CardStage
    {
        hidden,
        Next,
        ReadyRes,
        CollectingResources,
        Research,
        Researched
    }
    public CardStage Stage;
    public CardStage StartStage;
    [Space(20)]
    public float TimeResearch;
    [Space(40)]
    public List<Main.StoreType> ReqRes;
    [Space(30)]
    public float RemainingTime;
    [Header("Апгрейд пчол")]
    public Be bee;
    /// <summary>
    /// Upgrade factors multiply their target values, so the default of 1 changes nothing.
    /// </summary>
    public float DamageAdd = 1;
    public float SpeedAdd = 1;
    public float HealthAdd = 1;
    public float BuildSpeedAdd = 1;
    public float TimeToDoAdd = 1;
    public float CostAdd = 1;
    public float maxBufferAdd = 1;
    public float HealToSecAdd = 1;
    [Header("Апгрейд построек")]
    public Constraction[] Constractions;
    [Header("Апгрейд военных построек")]
    public float ShootingDistanceMaxAdd = 1;
    public float CooldownTimeAdd = 1;
    public float HealthWarConstrAdd = 1;
    [Header("Апгрейд заводов")]
    public float TimeProdAdd = 1;
    /// <summary>
    /// Pairs by index with each listed building's ResourcesProdAdd, so it must be at least as long
    /// or left empty.
    /// </summary>
    public List<Res> ResourcesProdAdd;
    [Header("Открытие здания")]
    public Constraction constractionOpen;
    [Header("Открытие зданий")]
    public Constraction[] constractionsOpen;
    [Header("Апгрейд королевы")]
    public bool QueenReserch;
    public float QueenHealthAdd = 1;
    [Header("Апгрейд изучений")]
    public bool ResearchResearch;
    public float ResearchSpeedAdd = 1;
    [Header("Открытие кнопки колокола")]
    public bool OpenBell;
    [Header("Открытие кнопки вызова шершней")]
    public bool OpenHornetButton1;
    public bool OpenHornetButton2;
    [Header("Открытие кнопки отступления шершней")]
    public bool OpenRetreatEnemyButton;
    [Header("Ускоренное появление яиц")]
    public bool CooldownEgg;
    public float CooldownEggAdd = 1;
    [Header("Открытие новой эры")]
    public bool OpenLvl2;
    public bool OpenLvl3;
    public bool OpenTheEnd;
}
