/*
 * Chooses a target for a defender once a second while any enemy exists: the nearest Hornet within
 * AttackRange, or else the nearest other enemy in range, stored in PreTarPos. Update then copies a
 * changed PreTarPos into TarPos and passes it to BeeFlyScr and defenderAttack. It clears the
 * target once its hp reaches 0. With no enemies at all, it resets DefenderHP.EnemyCapturedCount to
 * 0.
 */
using UnityEngine;

public class DefenderSearch : MonoBehaviour
{
    public HP DefenderHP;
    public float AttackRange = 100;
    public DefenderAttack defenderAttack;
    public BeeFlyMelee BeeFlyScr;
    
    public Transform TarPos;
    public Transform PreTarPos;
    HP TargetHP;
    float UpdateTimer;

    void Update()
    {
        if(Waves.Wav.AllEnemy.Count != 0)
        {
            UpdateTimer += Time.deltaTime;
            if(UpdateTimer > 1)
            {
                NewTarPos();
                UpdateTimer = 0;
            }
        }
        else
        {
            DefenderHP.EnemyCapturedCount = 0;
        }
        // Only a change of target is passed on, so BeeFlyScr.NewTarget runs once per switch rather
        // than every frame.
        if(TarPos != PreTarPos)
        {
            TarPos = PreTarPos;
            TargetHP = TarPos.GetComponent<HP>();
            BeeFlyScr.NewTarget(TarPos);
            defenderAttack.AttPos = TarPos;
        }
        if(TargetHP != null)
        {
            if (TargetHP.hp <= 0)
            {
                // Clearing PreTarPos too keeps TarPos equal to it, so the change test above does
                // not fire again for a dead target.
                PreTarPos = null;
                TarPos = null;
                BeeFlyScr.TarPos = null;
                TargetHP = null;
            }
        }
    }
    public void NewTarPos()
    {
        HP NearestHornet = null;
        HP NearestOther = null;
        if (Waves.Wav.AllEnemy.Count != 0)
        {
            float distanceB = 0;
            float TempDistance = 10000;
            // PreTarPos is rewritten on every in-range Hornet with the running nearest, so after
            // the loop it holds the nearest one, with later Hornets winning ties. If no enemy is
            // in range, PreTarPos keeps its previous value.
            foreach (var Enemy in Waves.Wav.AllEnemy)
            {
                if (Vector3.Distance(gameObject.transform.position, Enemy.transform.position) < AttackRange && Enemy.type.ToString() == "Hornet")
                {
                    distanceB = Vector3.Distance(transform.position, Enemy.transform.position);
                    if (distanceB <= TempDistance)
                    {
                        TempDistance = distanceB;
                        NearestHornet = Enemy;
                    }
                    PreTarPos = NearestHornet.transform;
                }
            }
        }
        // Non-Hornet enemies are considered only when no Hornet is in range.
        if (Waves.Wav.AllEnemy.Count != 0 && NearestHornet == null)
        {
            float distanceA = 0;
            float TempDistance1 = 10000;
            foreach (var Enemy in Waves.Wav.AllEnemy)
            {
                if (Vector3.Distance(gameObject.transform.position, Enemy.transform.position) < AttackRange && Enemy.type.ToString() != "Hornet")
                {
                    distanceA = Vector3.Distance(transform.position, Enemy.transform.position);
                    if (distanceA <= TempDistance1)
                    {
                        TempDistance1 = distanceA;
                        NearestOther = Enemy;
                    }
                    PreTarPos = NearestOther.transform;
                }
            }
        }
        if (Waves.Wav.AllEnemy.Count == 0)
        {
            TargetHP = null;
        }
    }
}
