/*
 * Only holds the Transform that JetSearch.RefreshScriptsTarPos assigns as AttPos.
 */
using UnityEngine;

public class JetAttack : MonoBehaviour
{
    public Transform AttPos;

}
