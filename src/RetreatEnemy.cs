/*
 * Provides a cooldown-gated ability that makes half of the current enemies retreat. RetreatEnemyGo
 * calls RetreatEnemy on entries of Waves.Wav.AllEnemy and restarts the Min:Sec countdown. Update
 * ticks that countdown, showing TimerText and locking ButtonSpawn until Min drops below zero.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class RetreatEnemy : MonoBehaviour
{
    public float MinToSpawn;
    public float SecToSpawn;
    public TextMeshProUGUI TimerText;
    public Button ButtonSpawn;

    public float Min;
    public float Sec;
    public static RetreatEnemy Ins;

    private void Awake()
    {
        if (Ins != null)
        {
            return;
        }
        Ins = this;
    }

    // Start is called before the first frame update
    public void Start()
    {

    }

    // Update is called once per frame
    public void Update()
    {

        if (Min >= 0)
        {
            TimerText.gameObject.SetActive(true);
            ButtonSpawn.interactable = false;
            Sec -= Time.deltaTime;
            // Seconds wrap to 59.5 while a minute is subtracted, and Min reaching -1 ends the
            // cooldown.
            if (Sec < 0)
            {
                Sec = 59.5f;
                Min--;
            }

            TimerText.text = (Min < 9.5f ? "0" + Min.ToString() : Min.ToString()) + ":" + (Sec < 9.5f ? "0" + Mathf.Round(Sec).ToString() : Mathf.Round(Sec).ToString());
        }
        else
        {
            TimerText.gameObject.SetActive(false);
            ButtonSpawn.interactable = true;
        }



    }
    public void RetreatEnemyGo()
    {
        // The cap is half the list, truncated: 7 enemies give a cap of 3, and 1 enemy gives 0, so
        // no enemy retreats.
        int RetreatCap = (int)(Waves.Wav.AllEnemy.Count * 0.5);

        int Retreated = 0;

        foreach (HP hp in Waves.Wav.AllEnemy)
        {
            if(Retreated < RetreatCap)
            { 
                // Integer Random.Range(0,1) is always 0, so the first RetreatCap enemies in list order
                // retreat.
                if(Random.Range(0,1) == 0)
                {
                    Debug.Log("dfd");
                    Retreated++;
                    hp.RetreatEnemy();

                }
            }

        }
        // The cooldown restarts even when no enemy retreated.
        Min = MinToSpawn;
        Sec = SecToSpawn;
    }

}
