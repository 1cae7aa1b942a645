using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Dragonfly counterpart of BomberSearch. It also copies the target into the flight script at
/// FlightAltitude.
/// </summary>
public class DragonflySearch : MonoBehaviour
{
    public DragonflyAttack DragonflyAttack;
    public BeeFlyDragonfly BeeFlyDragonfly;

    public Transform TarPos;
    private bool Leave;

    private void Start() 
    {
        // A target assigned in the inspector is passed on before the first Update.
        if(TarPos != null)
            RefreshScriptsTarPos();
    }

    void Update()
    {
        if(TarPos == null && !Leave)
        {
            NewTarPos();
            
            if(DragonflyAttack.Regrouping == false)
                RefreshScriptsTarPos();
        }

        if(Leave)
        {
            // During retreat, a regroup overwrites AttPos, so the hive is pushed again each frame
            // until the regroup ends.
            if(DragonflyAttack.Regrouping == true)
                RefreshScriptsTarPos();

            if(Vector3.Distance(transform.position, TarPos.position) < 50f)
            {
                Destroy(gameObject);        
            }
        }
    }

    public void RefreshScriptsTarPos()
    {
        BeeFlyDragonfly.TarPos = new Vector3(TarPos.position.x, BeeFlyDragonfly.FlightAltitude, TarPos.position.z);
        DragonflyAttack.AttPos = TarPos;
    }

    public void NewTarPos()
    {
        if(Waves.Wav.AllBuild.Count != 0 && Leave == false)
        {
            // The int overload of Random.Range excludes its upper bound, so Count covers every
            // building, just as in BomberSearch.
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

        // As in BomberSearch, the hive goes to the flight and attack scripts at once; the Leave
        // branch of Update applies it again while a regroup overwrites it.
        RefreshScriptsTarPos();
        StartCoroutine("DeleteMass");
    }
    IEnumerator DeleteMass()
    {
        yield return new WaitForSeconds(1f);
        Waves.Wav.AllEnemy.Remove(GetComponent<HP>());
    }
}
