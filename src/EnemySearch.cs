/*
 * Picks the target of a melee enemy and keeps it current. When TarPos is empty, it releases its
 * claim on the old target, chooses a new one, passes it to BeeFlyMelee and EnemyAttack, and claims
 * it by raising that target's EnemyCapturedCount. A target whose HP is gone or at zero clears
 * TarPos, which triggers the next pick. RetreatEnemy sends the enemy to the hive, drops its claim
 * and removes it from AllEnemy after one second; Update then destroys it within 50 units of the
 * hive.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class EnemySearch : MonoBehaviour
{
    public EnemyAttack enemyAttack;
    public BeeFlyMelee BeeFlyScr;
    public HP hp;

    public Transform TarPos;
    private bool Leave;
    private HP TargetHP;

    void Update()
    {
        // An enemy whose hp is at zero or below stops retargeting.
        if(TarPos == null && hp.hp > 0 && !Leave)
        {
            // A destroyed target compares equal to null, so its count is not lowered here.
            if(enemyAttack.AttPos != null && enemyAttack.AttPos.GetComponent<HP>() != null)
                enemyAttack.AttPos.GetComponent<HP>().EnemyCapturedCount += -1;

            NewTarPos();

            // NewTarPos always assigns something, falling back to the hive, so TarPos is set
            // before this read.
            TargetHP = TarPos.GetComponent<HP>();
            BeeFlyScr.NewTarget(TarPos);
            enemyAttack.AttPos = TarPos;
            enemyAttack.AttPosHP = TargetHP;

            if(enemyAttack.AttPos != null && enemyAttack.AttPos.GetComponent<HP>() != null)
                enemyAttack.AttPos.GetComponent<HP>().EnemyCapturedCount += 1;
        }
        
        if(Leave == false)
        {
            if(TargetHP == null || (TargetHP != null && TargetHP.hp <= 0))
            {
                TarPos = null;
            }
        }

        if (Leave && Vector3.Distance(transform.position, TarPos.position) < 50f)
        {
            Destroy(gameObject);
        }
    }

    public void NewTarPos()
    {
        HP Nearest = null;
        if (Waves.Wav.AllWarBee.Count != 0)
        {   float Distance = 0;
            // Only bees within 10000 units count, and because of <= a later bee at equal distance
            // replaces an earlier one.
            float NearbyDistance = 10000;

            foreach (var bee in Waves.Wav.AllWarBee)
            {
                // Skips war bees already claimed by two or more enemies.
                if(bee.GetComponent<HP>() != null && bee.GetComponent<HP>().EnemyCapturedCount < 2)
                {
                    Distance = Vector3.Distance(transform.position, bee.transform.position);
                    if (Distance <= NearbyDistance)
                    {
                        NearbyDistance = Distance;
                        Nearest = bee;
                    }
                }
            }

            if(Nearest != null)
            { 
                TarPos = Nearest.transform;
                return;
            }
        }
        
        // Reached only when the war bee pass found nothing, so Nearest is still null; ordinary
        // bees have no claim limit.
        if(Waves.Wav.AllBee.Count != 0)
        {
            float Distance = 0;
            float NearbyDistance = 10000;

            foreach (var bee in Waves.Wav.AllBee)
            {
                Distance = Vector3.Distance(transform.position, bee.transform.position);
                if (Distance <= NearbyDistance)
                {
                    NearbyDistance = Distance;
                    Nearest = bee;
                }
            }

            if(Nearest != null)
            { 
                TarPos = Nearest.transform;
                return;
            }
        }
        if (Waves.Wav.Queen != null)
        {
            TarPos = Waves.Wav.Queen.transform;
            return;
        }
        TarPos = Waves.Wav.EnemyHive;
    }

    public void RetreatEnemy()
    {
        TarPos = Waves.Wav.EnemyHive;
        BeeFlyScr.NewTarget(TarPos);

        Leave = true;

        // Releases the claim so the target can be counted free by other enemies.
        if(enemyAttack.AttPos != null && enemyAttack.AttPos.GetComponent<HP>() != null)
                enemyAttack.AttPos.GetComponent<HP>().EnemyCapturedCount += -1;
                
        StartCoroutine("DeleteMass");
    }
    IEnumerator DeleteMass()
    {
        yield return new WaitForSeconds(1f);
        Waves.Wav.AllEnemy.Remove(GetComponent<HP>());
    }
}
