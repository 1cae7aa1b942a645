/*
 * Drives the game's tutorial panel. The start tutorial is a step machine. While PlayStartTutor is
 * set, Update waits for the input or build condition of the current Step, starts the AddStep
 * coroutine by name, and sets Step to 0 so the same input is not taken twice. AddStep shows the
 * next localised text and sets Step to the next value. Later steps are advanced by the panel
 * button through AddStepButton and StepNumber. The turret, laboratory and kindergarten tutorials
 * are one-off panels whose completion, like the start tutorial's, is kept in PlayerPrefs as 0 or 1
 * under its own key.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Tutorial : MonoBehaviour
{
    /// <summary>
    /// Step is the value Update polls, with 0 meaning wait. StepNumber is the step the panel button
    /// runs next, and StepTutorKinder is the current kindergarten page.
    /// </summary>
    public int Step = 1;
    public int StepTutorKinder = 1;
    public int StepNumber = 1;

    public TextLocaliser Text;
    public TextLocaliser ButtonText;
    public GameObject Button;
    public GameObject TutorialPanel;
    public GameObject ResourceNamesPanel;
    public GameObject[] CubeOffEnd;
    public GameObject[] CubeOffStep4;
    /// <summary>
    /// BuildSota is compared with 3 at step 7, and BuildVoskFact is checked at step 9. No method of
    /// this class writes either field.
    /// </summary>
    public float BuildSota;
    public bool BuildVoskFact;
    public bool TutorialLaboratory;
    public bool TutorialStart;
    public bool TutorialKindergarden;
    public bool TutorialTurret;
    public bool PlayStartTutor;

    public ParticleSystem QueenStatsMenu;
    public static Tutorial ins;
    void Awake()
    {
        // The first instance keeps ins, and later ones leave it unchanged.
        if (ins != null)
            return;
        ins = this;
    }
    public void StartTutorial()
    {
        // GetInt returns 0 for a missing key, so on a first run the flag is false and the tutorial
        // starts.
        TutorialStart = PlayerPrefs.GetInt("TutorialStart") != 0;
        if (TutorialStart != true)
        {
            // Both cube groups are shown for the tutorial. CubeOffStep4 is hidden again at step 4,
            // and both groups are hidden in TutorialEnd.
            foreach (GameObject Cube in CubeOffEnd)
            {
                Cube.SetActive(true);
            }
            foreach (GameObject Cube in CubeOffStep4)
            {
                Cube.SetActive(true);
            }
            Text.localisedString = "Tutorial1";
            ButtonText.localisedString = "Ok";
            Text.ReFresh();
            ButtonText.ReFresh();
            // RemoveAllListeners drops listeners added from script, so the button runs only the
            // new handler plus any listeners set in the inspector.
            Button.GetComponent<UnityEngine.UI.Button>().onClick.RemoveAllListeners();
            Button.GetComponent<UnityEngine.UI.Button>().onClick.AddListener(AddStepButton);
            Button.SetActive(true);
            // Marks Waves as being in the tutorial and locks its skip button until TutorialEnd.
            Waves.Wav.tutorial = true;
            Waves.Wav.ButtonSkip.interactable = false;
            TutorialPanel.SetActive(true);
            PlayStartTutor = true;
        }
        else TutorialEnd();
    }

    public void StartTutorialTurret()
    {
        // This first turret panel does not store the flag, so it shows again until
        // StartTutorialTurretTwo has run.
        TutorialTurret = PlayerPrefs.GetInt("TutorialTurret") != 0;
        if (TutorialTurret != true)
        {
            Text.localisedString = "TutorialTurret1";
            ButtonText.localisedString = "Ok";
            Text.ReFresh();
            ButtonText.ReFresh();
            Button.GetComponent<UnityEngine.UI.Button>().onClick.RemoveAllListeners();
            Button.GetComponent<UnityEngine.UI.Button>().onClick.AddListener(ClosedPanel);
            Button.SetActive(true);
            TutorialPanel.SetActive(true);
        }
    }

    public void StartTutorialTurretTwo()
    {
        TutorialTurret = PlayerPrefs.GetInt("TutorialTurret") != 0;
        if (TutorialTurret != true)
        {
            // The flag is stored before the panel shows, so this second panel appears only while
            // the stored flag is still 0.
            TutorialTurret = true;
            PlayerPrefs.SetInt("TutorialTurret", TutorialTurret ? 1 : 0);
            Text.localisedString = "TutorialTurret2";
            ButtonText.localisedString = "Ok";
            Text.ReFresh();
            ButtonText.ReFresh();
            Button.GetComponent<UnityEngine.UI.Button>().onClick.RemoveAllListeners();
            Button.GetComponent<UnityEngine.UI.Button>().onClick.AddListener(ClosedPanel);
            Button.SetActive(true);
            TutorialPanel.SetActive(true);
        }
    }

    public void StartTutorialLaboratory()
    {
        TutorialLaboratory = PlayerPrefs.GetInt("TutorialLaboratory") != 0;
        if (TutorialLaboratory != true)
        {
            // The flag is stored at once, so the laboratory panel shows only while the stored flag
            // is still 0.
            TutorialLaboratory = true;
            PlayerPrefs.SetInt("TutorialLaboratory", TutorialLaboratory ? 1 : 0);
            Text.localisedString = "TutorialLaboratory";
            ButtonText.localisedString = "Ok";
            Text.ReFresh();
            ButtonText.ReFresh();
            Button.GetComponent<UnityEngine.UI.Button>().onClick.RemoveAllListeners();
            Button.GetComponent<UnityEngine.UI.Button>().onClick.AddListener(ClosedPanel);
            Button.SetActive(true);
            TutorialPanel.SetActive(true);
        }
    }

    public void StartTutorialKindergarten()
    {
        // Kindergarten completion is stored only when NextTutorialKindergarten reaches its last
        // page, so both kindergarten panels can show again until then.
        TutorialKindergarden = PlayerPrefs.GetInt("TutorialKindergarden") != 0;
        if (TutorialKindergarden != true)
        {
            Text.localisedString = "TutorialKindergarten1";
            ButtonText.localisedString = "Ok";
            Text.ReFresh();
            ButtonText.ReFresh();
            Button.GetComponent<UnityEngine.UI.Button>().onClick.RemoveAllListeners();
            Button.GetComponent<UnityEngine.UI.Button>().onClick.AddListener(ClosedPanel);
            Button.SetActive(true);
            TutorialPanel.SetActive(true);
        }
    }
    public void StartTutorialKindergartenTwo()
    {
        TutorialKindergarden = PlayerPrefs.GetInt("TutorialKindergarden") != 0;
        if (TutorialKindergarden != true)
        {
            Text.localisedString = "TutorialKindergarten2";
            ButtonText.localisedString = "Next";
            Text.ReFresh();
            ButtonText.ReFresh();
            Button.GetComponent<UnityEngine.UI.Button>().onClick.RemoveAllListeners();
            Button.GetComponent<UnityEngine.UI.Button>().onClick.AddListener(NextTutorialKindergarten);
            Button.SetActive(true);
            TutorialPanel.SetActive(true);
            // Resets the page counter so the Next chain restarts at the third text.
            StepTutorKinder = 1;
        }
    }

    public void NextTutorialKindergarten()
    {
        Debug.Log("kinder");
        // Each page rebinds the button to this method and advances StepTutorKinder from 1 to 2 to
        // 3. The returns keep one click from running several pages.
        if (StepTutorKinder == 1)
        {
            Text.localisedString = "TutorialKindergarten3";
            ButtonText.localisedString = "Next";
            Text.ReFresh();
            ButtonText.ReFresh();
            Button.GetComponent<UnityEngine.UI.Button>().onClick.RemoveAllListeners();
            Button.GetComponent<UnityEngine.UI.Button>().onClick.AddListener(NextTutorialKindergarten);
            Button.SetActive(true);
            TutorialPanel.SetActive(true);
            StepTutorKinder = 2;
            return;
        }
        if (StepTutorKinder == 2)
        {
            Text.localisedString = "TutorialKindergarten4";
            ButtonText.localisedString = "Next";
            Text.ReFresh();
            ButtonText.ReFresh();
            Button.GetComponent<UnityEngine.UI.Button>().onClick.RemoveAllListeners();
            Button.GetComponent<UnityEngine.UI.Button>().onClick.AddListener(NextTutorialKindergarten);
            Button.SetActive(true);
            TutorialPanel.SetActive(true);
            StepTutorKinder = 3;
            return;
        }

        // At page 3 the flag is stored and the button rebinds to ClosedPanel. StepTutorKinder
        // stays at 3, so another call shows this last page again.
        if (StepTutorKinder == 3)
        {
            TutorialKindergarden = true;
            PlayerPrefs.SetInt("TutorialKindergarden", TutorialKindergarden ? 1 : 0);
            Text.localisedString = "TutorialKindergarten5";
            ButtonText.localisedString = "Ok";
            Text.ReFresh();
            ButtonText.ReFresh();
            Button.GetComponent<UnityEngine.UI.Button>().onClick.RemoveAllListeners();
            Button.GetComponent<UnityEngine.UI.Button>().onClick.AddListener(ClosedPanel);
            Button.SetActive(true);
            TutorialPanel.SetActive(true);
        }
    }


    private void Update()
    {
        // Nothing is polled outside the start tutorial. Step 1 and steps 10 and above have no case
        // here and advance only through the button.
        if (PlayStartTutor == false) return;

        if (Step == 2)
        {
            // The left and right arrows use GetKey, so holding them counts, while the other keys
            // need a fresh press.
            if (Input.GetKeyDown(KeyCode.S) || Input.GetKeyDown(KeyCode.W) || Input.GetKeyDown(KeyCode.A) || Input.GetKeyDown(KeyCode.D)
                || Input.GetKey(KeyCode.RightArrow) || Input.GetKeyDown(KeyCode.UpArrow) || Input.GetKeyDown(KeyCode.DownArrow) || Input.GetKey(KeyCode.LeftArrow))
            {
                StartCoroutine("AddStep", 2);
                // Setting Step to 0 right after the start keeps the following frames from starting
                // AddStep again during its wait.
                Step = 0;
            }
        }
        if (Step == 3)
        {
            if (Input.GetAxis("Mouse ScrollWheel") != 0f || Input.GetKeyDown(KeyCode.Mouse2) || Input.GetKeyDown(KeyCode.V))
            {
                StartCoroutine("AddStep", 3);
                Step = 0;
            }
        }
        if (Step == 4)
        {
            if (Input.GetKeyDown(KeyCode.Q) || Input.GetKeyDown(KeyCode.E))
            {
                StartCoroutine("AddStep", 4);
                Step = 0;
            }
        }
        if (Step == 5)
        {
            if (Input.GetKeyDown(KeyCode.Mouse1))
            {
                StartCoroutine("AddStep", 5);
                Step = 0;
            }
        }
        if (Step == 6)
        {
            // LeftControl also uses GetKey, so a held key counts, while the left mouse button
            // needs a fresh press.
            if (Input.GetKey(KeyCode.LeftControl) || Input.GetKeyDown(KeyCode.Mouse0))
            {
                StartCoroutine("AddStep", 6);
                Step = 0;
            }
        }
        if (Step == 7)
        {
            if (BuildSota >= 3)
            {
                StartCoroutine("AddStep", 7);
                Step = 0;
            }
        }
        if (Step == 8)
        {
            // Step 8 has no condition: AddStep(8) starts at once, and its 15 s wait sets the pace.
            StartCoroutine("AddStep", 8);
            Step = 0;
        }
        if (Step == 9)
        {
            if (BuildVoskFact == true)
            {
                StartCoroutine("AddStep", 9);
                Step = 0;
            }
        }

    }

    public void ClosedPanel()
    {
        TutorialPanel.SetActive(false);
        Button.SetActive(false);
        Debug.Log("ТЫ ЧМО ВОЛОСАТОЕ");
    }
    /// <summary>
    /// Hides the panel and the button 15 s after the coroutine starts.
    /// </summary>
    IEnumerator ClosedPanelTimerIE()
    {
        yield return new WaitForSeconds(15f);
        TutorialPanel.SetActive(false);
        Button.SetActive(false);
    }
    /// <summary>
    /// Ends the start tutorial. It unlocks the wave skip button, stores the TutorialStart flag so
    /// StartTutorial comes straight here next time, hides both cube groups and stops Update's
    /// polling.
    /// </summary>
    public void TutorialEnd()
    {
        TutorialPanel.SetActive(false);
        Waves.Wav.tutorial = false;
        Waves.Wav.ButtonSkip.interactable = true;
        TutorialStart = true;
        PlayerPrefs.SetInt("TutorialStart", TutorialStart ? 1 : 0);
        foreach (GameObject Cube in CubeOffEnd)
        {
            Cube.SetActive(false);
        }
        foreach (GameObject Cube in CubeOffStep4)
        {
            Cube.SetActive(false);
        }
        PlayStartTutor = false;
    }

    public void AddStepButton()
    {
        // Runs whichever step StepNumber names. StepNumber stays 1 until step 4 sets it to 5, and
        // from step 9 on each step sets it one ahead, so each click advances one step.
        StartCoroutine("AddStep", StepNumber);
    }
    /// <summary>
    /// The if blocks are independent, but only the one equal to step runs, since none of them
    /// changes step. Most blocks yield before updating, and a WaitForSeconds of 0 still resumes a
    /// frame later.
    /// </summary>
    IEnumerator AddStep(int step)
    {
        if (step == 1)
        {
            Text.localisedString = "Tutorial2";
            Text.ReFresh();
            // The button hides here and returns at step 9, so steps 2 to 8 advance only through
            // the inputs polled in Update.
            Button.SetActive(false);
            Step = 2;
        }
        if (step == 2)
        {
            yield return new WaitForSeconds(2f);
            Text.localisedString = "Tutorial3";
            Text.ReFresh();
            Step = 3;
        }
        if (step == 3)
        {
            yield return new WaitForSeconds(2f);
            Text.localisedString = "Tutorial4";
            Text.ReFresh();
            Step = 4;
        }
        if (step == 4)
        {
            yield return new WaitForSeconds(2f);
            // From here CubeOffStep4 is hidden, while CubeOffEnd stays until TutorialEnd.
            foreach (GameObject Cube in CubeOffStep4)
            {
                Cube.SetActive(false);
            }
            Text.localisedString = "Tutorial5";
            Text.ReFresh();
            Step = 5;
            StepNumber = 5;
        }
        if (step == 5)
        {
            yield return new WaitForSeconds(0f);
            Text.localisedString = "Tutorial6";
            Text.ReFresh();
            Step = 6;
            StepNumber = 6;
        }
        if (step == 6)
        {
            yield return new WaitForSeconds(0f);
            Text.localisedString = "Tutorial7";
            Text.ReFresh();
            Step = 7;
            StepNumber = 7;
        }
        if (step == 7)
        {
            yield return new WaitForSeconds(0f);
            Text.localisedString = "Tutorial8";
            Text.ReFresh();
            Step = 8;
            StepNumber = 8;
        }
        if (step == 8)
        {
            // Keeps the Tutorial8 text up for 15 s before moving to the next text.
            yield return new WaitForSeconds(15f);
            Text.localisedString = "Tutorial9";
            Text.ReFresh();
            Step = 9;
            StepNumber = 9;
        }
        if (step == 9)
        {
            yield return new WaitForSeconds(0f);
            Text.localisedString = "Tutorial10";
            Text.ReFresh();
            Button.SetActive(true);
            Step = 10;
            StepNumber = 10;
        }
        if (step == 10)
        {
            yield return new WaitForSeconds(0f);
            Text.localisedString = "Tutorial11";
            Text.ReFresh();
            // The resource names panel stays up while the Tutorial11 and Tutorial12 texts show,
            // and it is hidden by the next click.
            ResourceNamesPanel.SetActive(true);
            Step = 11;
            StepNumber = 11;
        }
        if (step == 11)
        {
            yield return new WaitForSeconds(0f);
            Text.localisedString = "Tutorial12";
            Text.ReFresh();
            Step = 12;
            StepNumber = 12;
        }
        if (step == 12)
        {
            yield return new WaitForSeconds(0f);
            Text.localisedString = "Tutorial13";
            ResourceNamesPanel.SetActive(false);
            Text.ReFresh();
            Step = 13;
            StepNumber = 13;
        }
        if (step == 13)
        {
            yield return new WaitForSeconds(0f);
            Text.localisedString = "Tutorial14";
            Text.ReFresh();
            Step = 14;
            StepNumber = 14;
        }
        if (step == 14)
        {
            yield return new WaitForSeconds(0f);
            Text.localisedString = "Tutorial15";
            Text.ReFresh();
            Step = 15;
            StepNumber = 15;
        }
        if (step == 15)
        {
            yield return new WaitForSeconds(0f);
            Text.localisedString = "Tutorial16";
            ButtonText.localisedString = "Gotit";
            Text.ReFresh();
            ButtonText.ReFresh();
            Step = 16;
            StepNumber = 16;

        }
        if (step == 16)
        {
            // The achievement is set only when Steam is initialised: stats are requested, the
            // achievement is set, and then StoreStats sends it.
            if (SteamManager.Initialized)
            {
                Steamworks.SteamUserStats.RequestCurrentStats();
                Steamworks.SteamUserStats.SetAchievement("itstimetobuildadefenseAchHeader");
                Steamworks.SteamUserStats.StoreStats();
            }
            QueenStatsMenu.Play();
            yield return new WaitForSeconds(0f);
            TutorialEnd();
            Debug.Log("ЕБАНУТЫЙ ВАЩЕ?");
        }

    }
}
