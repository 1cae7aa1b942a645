/*
 * Drives the wave cycle. A Min:Sec countdown ends by spawning the WavesList entry at WavesNumber
 * through named coroutines, then resets the countdown and advances WavesNumber. When
 * WaitingEndWaves is set, the countdown runs only while AllEnemy is empty. The first frame of each
 * such break plays the victory sound, grants Steam achievements, schedules warning texts and flips
 * NightManager's night flag. The building, bee and enemy lists are shared through the static Wav
 * with NightManager, TeaserBeeFly and RetreatEnemy, which read or fill them.
 */
using Steamworks;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class Waves : MonoBehaviour
{
    /// <summary>
    /// One wave: every entry in its list starts spawning at the same moment when the wave begins.
    /// </summary>
    [System.Serializable]
    public struct WavesInt
    {
        public List<WavesListVar> WavesListVarList;
    }

    [System.Serializable]
    public struct WavesListVar
    {
        /// <summary>
        /// SpawnWaves compares these names as text against fixed strings, so a renamed member no
        /// longer matches any spawn coroutine.
        /// </summary>
        public enum EnemyType
        {
            Hornet, Hornet2, Hornet3, Bomber, DragonFlyCloud, DragonRocket, DragonRocket2, Motel
        };
        public EnemyType type;

        /// <summary>
        /// Equal CountMin and CountMax give exactly CountMin enemies.
        /// </summary>
        public int CountMin;
        public int CountMax;
    }

    /// <summary>
    /// This list is indexed by WavesNumber. Update never advances WavesNumber past the last index,
    /// so the final entry repeats once it is reached.
    /// </summary>
    [Header("Настройка волн")]
    public List<WavesInt> WavesList = new List<WavesInt>();

    [Header("Демо режим")]
    public bool DemoMode;
    /// <summary>
    /// These are the values the countdown restarts from after each wave starts.
    /// </summary>
    [Header("Время между волнами в минутах")]
    public float MinToWaves;
    public float SecToWaves;
    /// <summary>
    /// This is the live countdown; a wave spawns on the frame Min becomes negative.
    /// </summary>
    public float Min;
    public float Sec;

    [Space(20)]
    public AudioSource WaveSound;
    public AudioSource VictorySound;
    [Header("Номер волны")]
    public int WavesNumber;
    /// <summary>
    /// When set, the countdown stops while AllEnemy has entries, so the next wave waits until the
    /// current one is cleared. When not set, the countdown runs continuously.
    /// </summary>
    public bool WaitingEndWaves;
    [Header("Точки спавна")]
    public Transform[] SpawnLocation;

    /// <summary>
    /// NightManager switches each building's NightLight objects through this list.
    /// </summary>
    [Header("Здания для атаки волны")]
    public List<HP> AllBuild = new List<HP>();
    [Header("Пчолы военные")]
    public List<HP> AllWarBee = new List<HP>();
    [Header("Пчолы")]
    public List<HP> AllBee = new List<HP>();

    /// <summary>
    /// Update and WarningPanelOpen read its count to decide whether a break is running.
    /// TeaserBeeFly adds to it and RetreatEnemy reads it.
    /// </summary>
    [Header("Враги")]
    public List<HP> AllEnemy = new List<HP>();
    [Header("Королева")]
    public HP Queen;


    [Header("Враги для спавна")]
    public GameObject Bomber;
    public GameObject Hornet, Hornet2, Hornet3;
    public GameObject DragonFlyCloud;
    public GameObject DragonFlyRocket, DragonFlyRocket2;
    public GameObject Motel;
    public Transform EnemieFolder;



    [Header("Отладка")]
    public TextMeshProUGUI TimerText;
    public Button ButtonSkip;
    public GameObject ButtonSkipTextWaves;
    public GameObject ButtonSkipTextChill;
    public TextMeshProUGUI ButtonSkipTextNumber;

    [Header("Материал скайбокса")]
    public Material SkyBoxMat;

    [Header("Табло конца игры")]
    public GameObject GameOverCanvas;

    [Header("Точка для врагов после конца игры")]
    public Transform EnemyHive;

    [Header("Море")]
    public Transform Ocean;

    /// <summary>
    /// Tutorial mode runs the break setup but then stops the countdown and the spawn check.
    /// </summary>
    public bool tutorial;

    /// <summary>
    /// This flag is false until the break setup has run for the current break and true afterwards.
    /// It is cleared again when a wave spawns, so the setup runs once per break.
    /// </summary>
    private bool StartWaves;

    public static Waves Wav;
    /// <summary>
    /// Wav is assigned unconditionally, so the last Waves to run Awake becomes Wav.
    /// </summary>
    private void Awake()
    {
        Wav = this;

    }
    /// <summary>
    /// Zeroing the countdown makes the next tick push Sec below 0 and Min to -1, so the next wave
    /// spawns on that same frame.
    /// </summary>
    public void RestTimer()
    {
        Min = 0f;
        Sec = 0f;
    }



    // Start is called before the first frame update
    void Start()
    {
        // A King component must exist in the scene, with an HP component on the same object.
        Queen = FindObjectOfType<King>().GetComponent<HP>();
        RenderSettings.skybox = SkyBoxMat;
    }
    bool BreakStarted;
    // Update is called once per frame
    void Update()
    {
        if (WaitingEndWaves == true)
        {
            if (AllEnemy.Count == 0)
            {
                if (StartWaves == false)
                {
                    // Wave number 0 means no wave has spawned yet, so the opening break has no
                    // victory sound.
                    if (WavesNumber != 0)
                    {
                        VictorySound.Play();
                    }
                    BreakStarted = true;
                    // WavesNumber was advanced when the last wave spawned. So 5 here follows
                    // clearing the wave spawned from index 4, when the list is long enough to
                    // advance.
                    if (WavesNumber == 5)
                    {
                        if (SteamManager.Initialized)
                        {
                            SteamUserStats.RequestCurrentStats();
                            SteamUserStats.SetAchievement("SharpenyourarrowsAchHeader");
                            SteamUserStats.StoreStats();
                        }
                    }
                    if (WavesNumber == 10)
                    {
                        if (SteamManager.Initialized)
                        {
                            SteamUserStats.RequestCurrentStats();
                            SteamUserStats.SetAchievement("ReloadmachinegunAchHeader");
                            SteamUserStats.StoreStats();
                        }
                    }
                    if (WavesNumber == 20)
                    {
                        if (SteamManager.Initialized)
                        {
                            SteamUserStats.RequestCurrentStats();
                            SteamUserStats.SetAchievement("MassiveattackAchHeader");
                            SteamUserStats.StoreStats();
                        }
                    }


                    // This coroutine is started once per break, and it checks AllEnemy again after
                    // each of its delays.
                    StartCoroutine("WarningPanelOpen");

                    // Night falls in the break before each wave number that is a multiple of five,
                    // and day returns at the next multiple. WavesNumber 4 sets night, 5 sets day,
                    // 9 sets night and 10 sets day, and 0 also sets day.
                    if ((WavesNumber + 1) % 5 == 0)
                    {
                        NightManager.Ins.Night = true;
                    }

                    if ((WavesNumber) % 5 == 0)
                    {
                        NightManager.Ins.Night = false;
                    }

                    StartWaves = true;

                }
                // Returning here skips both the countdown below and the spawn check at the end of
                // Update, so in tutorial mode the break does not end on its own.
                if (tutorial == true)
                {
                    return;
                }
                Sec -= Time.deltaTime;
                if (Sec < 0)
                {
                    Sec = 59.5f;
                    Min--;
                }

                // Minutes and seconds under 9.5 are zero-padded. Seconds are rounded only for
                // display, so Sec 9.4 shows 09 and Sec 9.6 shows 10.
                TimerText.text = (Min < 9.5f ? "0" + Min.ToString() : Min.ToString()) + ":" + (Sec < 9.5f ? "0" + Mathf.Round(Sec).ToString() : Mathf.Round(Sec).ToString());
                TimerText.gameObject.SetActive(true);
                ButtonSkip.interactable = true;
                ButtonSkipTextChill.gameObject.SetActive(true);
                ButtonSkipTextWaves.gameObject.SetActive(false);
                ButtonSkipTextNumber.gameObject.SetActive(false);
            }
            else
            {
                // While enemies are alive, the skip button is disabled and shows the wave number
                // instead of the break text and timer.
                ButtonSkipTextWaves.gameObject.SetActive(true);
                ButtonSkipTextChill.gameObject.SetActive(false);
                ButtonSkipTextNumber.text = WavesNumber.ToString();
                ButtonSkipTextNumber.gameObject.SetActive(true);
                TimerText.gameObject.SetActive(false);
                ButtonSkip.interactable = false;
            }
        }
        else
        {

            // Without WaitingEndWaves, the countdown runs whether or not enemies remain, so waves
            // arrive on a fixed schedule.
            Sec -= Time.deltaTime;
            if (Sec < 0)
            {
                Sec = 59.5f;
                Min--;
            }

            TimerText.text = (Min < 9.5f ? "0" + Min.ToString() : Min.ToString()) + ":" + (Sec < 9.5f ? "0" + Mathf.Round(Sec).ToString() : Mathf.Round(Sec).ToString());

        }
        // This check runs after both branches. Under WaitingEndWaves with enemies alive Min does
        // not change, so it only fires from a running countdown.
        if (Min < 0)
        {
            // Spawning uses WavesNumber before it is advanced below, so the first wave comes from
            // WavesList[0].
            SpawnWaves();

            WaveSound.Play();
            // Game speed is reset to normal each time a wave starts.
            Main.Ins.GameSpeed = 1;
            GameMenuController.Ins.UpdateGameSpeed();
            // This re-arms the one-time break setup for the next time AllEnemy empties.
            StartWaves = false;

            // At the last index WavesNumber stops advancing, so every later wave respawns the
            // final entry.
            if (WavesList.Count - 1 != WavesNumber)
            {
                WavesNumber += 1;
                // In demo mode, reaching wave number 7 (after the wave at index 6 spawns) ends the
                // demo.
                if (WavesNumber == 7)
                {
                    if (DemoMode == true)
                    {
                        Main.Ins.DemoEnds();
                    }
                }
            }

            // From WavesNumber 4 on, the break is three minutes shorter. With MinToWaves 5 and
            // SecToWaves 30, the countdown restarts at 2:30 instead of 5:30.
            if (WavesNumber > 3)
            {
                Min = MinToWaves - 3;
            }
            else { Min = MinToWaves; }


            Sec = SecToWaves;
        }
    }
    /// <summary>
    /// Clears the target of each bee whose DefenderSearch points at NonTarget, but only when
    /// NonTarget's HP type is Enemy or Bomber. NonTarget needs an HP component, and every bee in
    /// AllBee needs a DefenderSearch.
    /// </summary>
    public void UnTarget(GameObject NonTarget)
    {
        if ((NonTarget.GetComponent<HP>().type.ToString() == "Enemy") || (NonTarget.GetComponent<HP>().type.ToString() == "Bomber"))
        {
            for (int i = 0; i < AllBee.Count; i++)
            {
                if (AllBee[i].GetComponent<DefenderSearch>().TarPos == NonTarget)
                {
                    AllBee[i].GetComponent<DefenderSearch>().TarPos = null;
                }
            }
        }
    }
    public void SpawnWaves()
    {
        foreach (var entry in WavesList[WavesNumber].WavesListVarList)
        {
            // Integer Random.Range excludes CountMax, so CountMin 3 and CountMax 6 give 3, 4 or 5
            // enemies.
            int CountRand = Random.Range(entry.CountMin, entry.CountMax);
            // Each entry starts its own coroutine, so all entries of a wave spawn in parallel.
            // Starting them by name lets StopSpawn stop them by the same names.
            if (entry.type.ToString() == "Hornet")
            {
                StartCoroutine("SpawnHornet", CountRand);
            }
            if (entry.type.ToString() == "Hornet2")
            {
                StartCoroutine("SpawnHornet2", CountRand);
            }
            if (entry.type.ToString() == "Hornet3")
            {
                StartCoroutine("SpawnHornet3", CountRand);
            }
            if (entry.type.ToString() == "Bomber")
            {
                StartCoroutine("SpawnBomber", CountRand);
            }
            if (entry.type.ToString() == "DragonFlyCloud")
            {
                StartCoroutine("SpawnDragonFlyCloud", CountRand);
            }
            // The enum names DragonRocket and DragonRocket2 map to coroutines named
            // SpawnDragonFlyRocket and SpawnDragonFlyRocket2.
            if (entry.type.ToString() == "DragonRocket")
            {
                StartCoroutine("SpawnDragonFlyRocket", CountRand);
            }
            if (entry.type.ToString() == "DragonRocket2")
            {
                StartCoroutine("SpawnDragonFlyRocket2", CountRand);
            }
            if (entry.type.ToString() == "Motel")
            {
                StartCoroutine("SpawnMotel", CountRand);
            }
        }
    }
    /// <summary>
    /// Stops every spawn coroutine this component started by name, ending any wave that is still
    /// spawning.
    /// </summary>
    public void StopSpawn()
    {
        StopCoroutine("SpawnHornet");
        StopCoroutine("SpawnHornet2");
        StopCoroutine("SpawnHornet3");
        StopCoroutine("SpawnBomber");
        StopCoroutine("SpawnDragonFlyCloud");
        StopCoroutine("SpawnDragonFlyRocket");
        StopCoroutine("SpawnDragonFlyRocket2");
        StopCoroutine("SpawnMotel");
    }
    /// <summary>
    /// At 5 seconds into the break it can show the first warning, after wave number 1. At 60
    /// seconds it can show the warnings for wave numbers 2, 4, 6 and 12. Each warning is skipped if
    /// enemies are present at that moment.
    /// </summary>
    IEnumerator WarningPanelOpen()
    {
        yield return new WaitForSeconds(5);
        if (AllEnemy.Count == 0)
        {
            if (WavesNumber == 1)
            {
                WarningPanel.ins.WavesText1();
            }
        }
        yield return new WaitForSeconds(55);
        if (AllEnemy.Count == 0)
        {
            if (WavesNumber == 2)
            {
                WarningPanel.ins.WavesText2();
            }
            if (WavesNumber == 4)
            {
                WarningPanel.ins.WavesText3();
            }
            if (WavesNumber == 6)
            {
                WarningPanel.ins.WavesText4();
            }
            if (WavesNumber == 12)
            {
                WarningPanel.ins.WavesText5();
            }
        }

    }
    IEnumerator SpawnHornet(int CountRand)
    {
        for (int i = 1; i <= CountRand; i++)
        {
            // Picks a random spawn point (the integer index excludes Length) and adds a
            // whole-number offset from -4 to 4 per axis. Instances go under EnemieFolder, 0.2 to
            // 0.5 seconds apart.
            Instantiate(Hornet, SpawnLocation[Random.Range(0, SpawnLocation.Length)].position + new Vector3(Random.Range(-4, 5), Random.Range(-4, 5), Random.Range(-4, 5)), Quaternion.identity, EnemieFolder);
            yield return new WaitForSeconds(Random.Range(0.2f, 0.5f));
        }
    }
    IEnumerator SpawnHornet2(int CountRand)
    {
        for (int i = 1; i <= CountRand; i++)
        {
            Instantiate(Hornet2, SpawnLocation[Random.Range(0, SpawnLocation.Length)].position + new Vector3(Random.Range(-4, 5), Random.Range(-4, 5), Random.Range(-4, 5)), Quaternion.identity, EnemieFolder);
            yield return new WaitForSeconds(Random.Range(0.2f, 0.5f));
        }
    }
    IEnumerator SpawnHornet3(int CountRand)
    {
        for (int i = 1; i <= CountRand; i++)
        {
            Instantiate(Hornet3, SpawnLocation[Random.Range(0, SpawnLocation.Length)].position + new Vector3(Random.Range(-4, 5), Random.Range(-4, 5), Random.Range(-4, 5)), Quaternion.identity, EnemieFolder);
            yield return new WaitForSeconds(Random.Range(0.2f, 0.5f));
        }
    }
    /// <summary>
    /// Bombers appear 10 to 14 units out on every axis from the spawn point. One appears every 6 or
    /// 7 seconds, because the integer Random.Range excludes 8.
    /// </summary>
    IEnumerator SpawnBomber(int CountRand)
    {
        for (int i = 1; i <= CountRand; i++)
        {
            Instantiate(Bomber, SpawnLocation[Random.Range(0, SpawnLocation.Length)].position + new Vector3(Random.Range(10, 15), Random.Range(10, 15), Random.Range(10, 15)), Quaternion.identity, EnemieFolder);
            yield return new WaitForSeconds(Random.Range(6, 8));
        }
    }
    /// <summary>
    /// Dragonflies use the same placement as hornets but with a 1 to 2 second gap.
    /// </summary>
    IEnumerator SpawnDragonFlyCloud(int CountRand)
    {
        for (int i = 1; i <= CountRand; i++)
        {
            Instantiate(DragonFlyCloud, SpawnLocation[Random.Range(0, SpawnLocation.Length)].position + new Vector3(Random.Range(-4, 5), Random.Range(-4, 5), Random.Range(-4, 5)), Quaternion.identity, EnemieFolder);
            yield return new WaitForSeconds(Random.Range(1f, 2f));
        }
    }
    IEnumerator SpawnDragonFlyRocket(int CountRand)
    {
        for (int i = 1; i <= CountRand; i++)
        {
            Instantiate(DragonFlyRocket, SpawnLocation[Random.Range(0, SpawnLocation.Length)].position + new Vector3(Random.Range(-4, 5), Random.Range(-4, 5), Random.Range(-4, 5)), Quaternion.identity, EnemieFolder);
            yield return new WaitForSeconds(Random.Range(1f, 2f));
        }
    }
    IEnumerator SpawnDragonFlyRocket2(int CountRand)
    {
        for (int i = 1; i <= CountRand; i++)
        {
            Instantiate(DragonFlyRocket2, SpawnLocation[Random.Range(0, SpawnLocation.Length)].position + new Vector3(Random.Range(-4, 5), Random.Range(-4, 5), Random.Range(-4, 5)), Quaternion.identity, EnemieFolder);
            yield return new WaitForSeconds(Random.Range(1f, 2f));
        }
    }
    /// <summary>
    /// Like bombers, motels spawn 10 to 14 units out on each axis, but 1 to 2 seconds apart.
    /// </summary>
    IEnumerator SpawnMotel(int CountRand)
    {
        for (int i = 1; i <= CountRand; i++)
        {
            Instantiate(Motel, SpawnLocation[Random.Range(0, SpawnLocation.Length)].position + new Vector3(Random.Range(10, 15), Random.Range(10, 15), Random.Range(10, 15)), Quaternion.identity, EnemieFolder);
            yield return new WaitForSeconds(Random.Range(1f, 2f));
        }


    }
}
