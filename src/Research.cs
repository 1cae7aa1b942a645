/*
 * Asset type, created from the editor's Research menu, that describes one research: its
 * prerequisites, cost and time, and the Constraction or Be it affects, with time, resource and
 * stat increments grouped under the headers below.
 */
using UnityEngine;
using System.Collections.Generic;

[CreateAssetMenu(fileName = "NewResearch", menuName = "Research")]
public class Research : ScriptableObject 
{
    public GameObject Button;
    public List<Research> NeedResearches;

    public bool OpenedFromStart;
    public bool Opened;
    public string Name;
    public float TimeToDo;
    public List<Res> Cost;
    [Space(30)]
    public Constraction constraction;
    public Be bee;
    [Space(10)]
    public bool Open;

    [Space(30)]
    [Header("            constraction")]
    public float TimeToDoAdd;
    public List<Res> ResourcesPerOneAdd;

    [Space(10)]
    public float TimeToDoProdAdd;
    public List<Res> ResourcesPerOneProdAdd;

    [Space(30)]
    [Header("            bee")]
    public int HealthAdd;
    public int SpeedAdd;
    public int DamageAdd;
    public int maxBufferAdd;
}
