/*
 * Constraction subtype with no extra members, created from a Defense menu entry.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "NewConstraction", menuName = "Defense")]
public class DefensiveConstr : Constraction {
}
