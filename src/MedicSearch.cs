/*
 * Picks a damaged ally for a medic bee to heal and points its flight and healing scripts at it.
 * While no enemies exist, Update calls NewTarPos once per second. NewTarPos only writes a
 * candidate into PreTarPos, and Update adopts it when it differs from TarPos, adjusting
 * MedicCapturedCount on the old and new targets. Once the target is at full health or dead, the
 * medic releases it and idles again.
 */
using UnityEngine;

public class MedicSearch : MonoBehaviour
{
    public MedicHeal medicHeal;
    public HP hpBee;
    public BeeFlyMelee BeeFlyScr;
    public ChillFly Chill;
    public Transform TarPos;
    public Transform PreTarPos;
    public HP TargetHP;
    private float UpdateTimer;
    private bool Captured;
    // Update is called once per frame
    void Update()
    {
        // Retargeting happens only while AllEnemy is empty, and at most once per second.
        if (Waves.Wav.AllEnemy.Count == 0)
        {
            UpdateTimer += Time.deltaTime;
            if (UpdateTimer>1)
            {
                NewTarPos();
                UpdateTimer = 0;
            }
        }
        if (TarPos!=null)
        {
            Chill.Chill = false;
        }
        else
        {
            Chill.Chill = true;
        }
        // Switching releases the old claim first, then points movement and healing at the new
        // target and claims it.
        if (TarPos != PreTarPos)
        {
            if (Captured && TarPos!=null)
            {
                TarPos.GetComponent<HP>().MedicCapturedCount--;
            }
            TarPos = PreTarPos;
            TargetHP = TarPos.GetComponent<HP>();
            BeeFlyScr.NewTarget(TarPos);
            medicHeal.AttPos = TarPos;
            if (TarPos!=null)
            {
                TarPos.GetComponent<HP>().MedicCapturedCount++;
            }
            Captured = true;
        }
        if (TargetHP!=null)
        {
            // When the target is full or dead, the claim is released and every reference is
            // cleared, letting NewTarPos choose again.
            if (TargetHP.hp==TargetHP.MaxHp || TargetHP.hp<=0)
            {
                TargetHP.MedicCapturedCount--;
                Captured = false;
                TargetHP.HealVfx.Stop();
                TarPos = null;
                PreTarPos = null;
                TargetHP = null;
                medicHeal.AttPos = null;
                BeeFlyScr.TarPos = null;
            }
        }
    }
    /// <summary>
    /// Returns at once while a target is held. The queen comes first if she is hurt and has fewer
    /// than three medics. Otherwise it picks the nearest hurt warrior bee, then the nearest hurt
    /// worker bee other than itself. Bees claimed by another medic are skipped unless they are
    /// already the candidate. Because the distance test uses &lt;=, a later bee at equal distance
    /// wins.
    /// </summary>
    public void NewTarPos()
    {
        if (TargetHP!=null) { return; }
        HP QueenHeal = null;
        HP NearBeeWarHeal = null;
        HP NearBeeHeal = null;

        if (Waves.Wav.Queen.hp < Waves.Wav.Queen.MaxHp && Waves.Wav.Queen.MedicCapturedCount < 3)
        {
            QueenHeal = Waves.Wav.Queen;
            PreTarPos = Waves.Wav.Queen.transform;
        }

        if (Waves.Wav.AllWarBee.Count!=0 && QueenHeal==null)
        {
            float TempDistance=0;
            float MinDistance = 10000;
            foreach (HP hp in Waves.Wav.AllWarBee)
            {
                if (hp.type.ToString()=="WarBee" && hp.hp<hp.MaxHp)
                {
                    if (hp.MedicCapturedCount<1 ||PreTarPos==hp.transform)
                    {
                        TempDistance = Vector3.Distance(transform.position, hp.transform.position);
                        if (TempDistance <= MinDistance)
                        {
                            MinDistance = TempDistance;
                            NearBeeWarHeal = hp;
                        }
                        PreTarPos = NearBeeWarHeal.transform;
                    }
                }
            }
        }
        if (Waves.Wav.AllBee.Count != 0 && NearBeeWarHeal == null && QueenHeal==null)
        {
            float TempDistance = 0;
            float MinDistance = 10000;
            foreach (HP hp in Waves.Wav.AllBee)
            {
                if (hp.type.ToString() == "Bee" && hp.hp < hp.MaxHp)
                {
                    if (hp.MedicCapturedCount < 1 || PreTarPos == hp.transform)
                    {
                        if(hp!=hpBee)
                        {
                            TempDistance = Vector3.Distance(transform.position, hp.transform.position);
                            if (TempDistance <= MinDistance)
                            {
                                MinDistance = TempDistance;
                                NearBeeHeal = hp;
                            }
                            PreTarPos = NearBeeHeal.transform;
                        }                        
                    }
                }
            }
        }
        if (Waves.Wav.AllBee.Count==0)
        {
            TargetHP = null;
        }
    }
}
