/*
 * Finds a jet's opponent: while TarPos is empty, each frame it scans Waves.Wav.AllEnemy for the
 * nearest entry whose HP type name matches the opposite jet type, then hands it to JetFly and
 * JetAttack. An EnemyJet hunts BeeJet entries and a BeeJet hunts EnemyJet entries. With no match,
 * TarPos stays null and the scan repeats next frame.
 */
using UnityEngine;

public class JetSearch : MonoBehaviour
{
    public enum FriendType
    {
        EnemyJet,
        BeeJet,
    }

    public FriendType type = FriendType.EnemyJet;

    public JetAttack JetAttack;
    public JetFly JetFly;
    public Transform TarPos;
    /// <summary>
    /// Gives both scripts the same Transform; it is called only after a match is found.
    /// </summary>
    public void RefreshScriptsTarPos()
    {
        JetFly.TarPos = TarPos;
        JetAttack.AttPos = TarPos;
    }

    void Update()
    {
        if(TarPos == null)
        {
            NewTarPos();
        }
    }

    public void NewTarPos()
    {
        if (type.ToString() == "EnemyJet")
        {
            HP Nearest = null;
            if (Waves.Wav.AllEnemy.Count != 0)
            {
                float Distance = 0;
                float NearbyDistance = 10000;

                foreach (var enemy in Waves.Wav.AllEnemy)
                {
                    // Compares by name against HP.type, not this class's enum, so the two sets of
                    // names have to agree.
                    if(enemy.type.ToString() == "BeeJet")
                    {
                        Distance = Vector3.Distance(transform.position, enemy.transform.position);
                        // Entries beyond 10000 units are skipped, and on a tie the later entry
                        // wins.
                        if (Distance <= NearbyDistance)
                        {
                            NearbyDistance = Distance;
                            Nearest = enemy;
                        }
                    }
                }
                if(Nearest != null)
                {
                    TarPos = Nearest.transform;
                    RefreshScriptsTarPos();
                }
            }
        }

        // Both types search AllEnemy; only the type name filter differs.
        if (type.ToString() == "BeeJet")
        {
            HP Nearest = null;
            if (Waves.Wav.AllEnemy.Count != 0)
            {
                float Distance = 0;
                float NearbyDistance = 10000;

                foreach (var enemy in Waves.Wav.AllEnemy)
                {
                    if(enemy.type.ToString() == "EnemyJet")
                    {
                        Distance = Vector3.Distance(transform.position, enemy.transform.position);
                        if (Distance <= NearbyDistance)
                        {
                            NearbyDistance = Distance;
                            Nearest = enemy;
                        }
                    }
                }
                if(Nearest != null)
                {
                    TarPos = Nearest.transform;
                    RefreshScriptsTarPos();
                }
            }
        }
    }
}
