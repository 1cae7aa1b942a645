/*
 * Gives the listed Constraction cards a range bonus on Start and refreshes every building's stats;
 * DeadRadar subtracts the same bonus.
 */
using UnityEngine;

public class Radar : MonoBehaviour
{
    public Constraction[] Constractions;
    public float ShootingDistanceMaxAdd;

    void Start()
    {
        foreach (Constraction card in Constractions)
        {
            // ShootingDistanceMaxAdd acts as a factor here: range 50 with factor 1.2 adds 10, and
            // DeadRadar removes 10 only if neither value changed in between.
            card.ShootingDistanceMaxAdd += card.ShootingDistanceMax * ShootingDistanceMaxAdd - card.ShootingDistanceMax;
        }

        foreach (HP building in Waves.Wav.AllBuild)
        {
            building.RefreshStatsCard();
        }
    }


    public void DeadRadar()
    {
        foreach (Constraction card in Constractions)
        {
            card.ShootingDistanceMaxAdd -= card.ShootingDistanceMax * ShootingDistanceMaxAdd - card.ShootingDistanceMax;
        }
        foreach (HP building in Waves.Wav.AllBuild)
        {
            building.RefreshStatsCard();
        }
    }

}
