using UnityEngine;

public class Radar : MonoBehaviour
{
    public Constraction[] Constractions;
    public float ShootingDistanceMaxAdd;

    void Start()
    {
        foreach (Constraction VARIABLE in Constractions)
        {
            // ShootingDistanceMaxAdd here acts as a multiplier: 1.2 on a range of 50 adds 10 to
            // each tower's range bonus.
            VARIABLE.ShootingDistanceMaxAdd += VARIABLE.ShootingDistanceMax * ShootingDistanceMaxAdd - VARIABLE.ShootingDistanceMax;
        }

        // Stats cards are refreshed so the changed range shows at once.
        foreach (HP VARIABLE in Waves.Wav.AllBuild)
        {
            VARIABLE.RefreshStatsCard();
        }
    }


    public void DeadRadar()
    {
        foreach (Constraction VARIABLE in Constractions)
        {
            // Takes off the same amount Start added. This holds only if neither the multiplier nor
            // ShootingDistanceMax has changed since Start.
            VARIABLE.ShootingDistanceMaxAdd -= VARIABLE.ShootingDistanceMax * ShootingDistanceMaxAdd - VARIABLE.ShootingDistanceMax;
        }
        foreach (HP VARIABLE in Waves.Wav.AllBuild)
        {
            VARIABLE.RefreshStatsCard();
        }
    }

}
