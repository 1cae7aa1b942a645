/*
 * ScriptableObject asset that describes a buildable structure. It holds an icon, localised header
 * and content, availability flags, and check, build and final prefabs. It also lists products and
 * has two stat blocks, one of base values and one of fields ending in Add.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Adds a "Constraction" entry to the Create menu, with NewConstraction as the default file name.
/// </summary>
[CreateAssetMenu(fileName = "NewConstraction", menuName = "Constraction")]
public class Constraction : ScriptableObject {
	public             Sprite          Icon;
	/// <summary>
	/// This public field hides the inherited Object.name, so code that reads name through a
	/// Constraction reference gets this field, not the asset's name.
	/// </summary>
	public             string          name;
	public             LocalisedString Header;
	public             LocalisedString Content;
	public             bool            OpenedFromStart;
	public             bool            Opened;
	public             bool            Single;
	public             bool            ForFree;
	
	[Space(20)] public GameObject CheckPref;
	public             GameObject BuildPref;
	public             GameObject FinalPref;

	public GameObject SelectionBoundPrefab;

	[Space(40)] public List<Be>  Products;
	[Space(20)] public float     DamageAdd, ShootingDistanceMaxAdd, CooldownTimeAdd;
	public             float     MaxHPAdd;
	public             float     TimeBuildAdd;
	public             float     RepairTimeAdd;
	public             List<Res> ResourcesBuildAdd;
	public             float     TimeProdAdd;
	/// <summary>
	/// Of the Add fields, only this one has a nonzero default.
	/// </summary>
	public             float     WaitProdAdd = 5f;
	public             List<Res> ResourcesProdAdd;
	public             float     CountProdAdd;
	public             float     maxBufferAdd;
	
	[Space(60)] public float     Damage, ShootingDistanceMax, CooldownTime;
	public             float     MaxHP;
	public             float     TimeBuild;
	public             float     RepairTime;
	public             List<Res> ResourcesBuild;
	public             float     TimeProd;
	public             List<Res> ResourcesProd;
	public             float     CountProd;
	public             float     maxBuffer;
}
