/*
 * Asset created from the asset menu that holds a prefab, icon, name, HP.FriendType, maximum HP,
 * integer stats and a cost list.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "NewEn", menuName = "En")]
public class En : ScriptableObject
{
    public GameObject Prefab;
    public Sprite Icon;
    public string Name;
    public HP.FriendType type;
    public float MaxHP;
    [Space(30f)]
    public int Health;
    public int Speed;
    public int Damage;
    public int maxBuffer;
    public float TimeToDo;
    public List<Res> Cost;
}
