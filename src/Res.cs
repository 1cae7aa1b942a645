/*
 * Serializable pairs of a Main.StoreType and an amount. Res1 adds a prefab.
 */
using UnityEngine;

[System.Serializable]
public class Res {
	public Main.StoreType type;
	public float          count;
}

[System.Serializable]
public class Res1 {
	public Main.StoreType type;
	public float          count;
	public GameObject     Pref;
}
