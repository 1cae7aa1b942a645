/*
 * Chooses where a bomber flies: a random building from Waves.Wav.AllBuild whenever the current one
 * is gone, and the enemy hive once no buildings remain. The choice goes to BeeFlyBomber and
 * BomberAttack through RefreshScriptsTarPos, except while BomberAttack is regrouping. Retreat sets
 * Leave, drops the bomber from AllEnemy a second later, and destroys it within 50 units of the
 * hive.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BomberSearch : MonoBehaviour
{
    public BomberAttack BomberAttackScr;
    public BeeFlyBomber BeeFlyBomberScr;

    public Transform TarPos;
    private bool Leave;

    void Update()
    {
        // A destroyed building Transform compares equal to null under Unity's object equality, so
        // losing a target triggers a new pick here; Leave stops further picks once retreating.
        if(TarPos == null && !Leave)
        {
            NewTarPos();

            if(BomberAttackScr.Regrouping == false)
                RefreshScriptsTarPos();
        }

        if(Leave && Vector3.Distance(transform.position, TarPos.position) < 50f)
        {
            Destroy(gameObject);
        }
    }

    public void RefreshScriptsTarPos()
    {
        BeeFlyBomberScr.NewTarget(TarPos);
        BomberAttackScr.AttPos = TarPos;
    }

    public void NewTarPos()
    {
        if(Waves.Wav.AllBuild.Count != 0 && Leave == false)
        {
            // The int overload of Random.Range excludes its upper bound, so Count covers every
            // building in AllBuild, and a single building yields index 0.
            TarPos = Waves.Wav.AllBuild[Random.Range(0, Waves.Wav.AllBuild.Count)].transform;
        }
        else
        {
            RetreatEnemy();
        }
    }

    public void RetreatEnemy()
    {
        TarPos = Waves.Wav.EnemyHive;
        Leave = true;

        RefreshScriptsTarPos();

        StartCoroutine("DeleteMass");
    }
    IEnumerator DeleteMass()
    {
        yield return new WaitForSeconds(1f);
        Waves.Wav.AllEnemy.Remove(GetComponent<HP>());
    }
}
