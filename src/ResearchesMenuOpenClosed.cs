/*
 * Drives the research menu and the three game endings. UpdateCount turns the research counters
 * into "count/max" text and decides, for each ending, whether its closed or open object shows and
 * whether its ButtonTrigger is clickable; once an ending flag is set, only that ending's open
 * object stays visible. Choosing an ending sets the flag, refreshes the display, saves, then plays
 * the matching clip with the mixer muted. A coroutine calls Main.Ins.FinalGameEnds after one
 * second and sets PlayEndVideo, after which Update restores sound and hides the player once
 * playback stops. Update also shows or hides the menu every frame through its x scale.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Video;
using Steamworks;

public class ResearchesMenuOpenClosed : MonoBehaviour
{
    /// <summary>
    /// Ending flags read by UpdateCount, with same-named fields in SaveData. If more than one is
    /// true, the Construction block runs last and leaves only its open object visible.
    /// </summary>
    public bool ChosenMilitaryEnding = false;
    public bool ChosenBeeEnding = false;
    public bool ChosenConstractionEnding = false;

    public VideoPlayer videoPlayer;
    public VideoClip MilitaryVideo;
    public VideoClip BeeVideo;
    public VideoClip CosmoVideo;

    public GameObject OpenClosedResearchesMenu;
    public RectTransform ResearchesMenu;

    public RectTransform Lvl1ResearchPanel;
    public RectTransform Lvl2ResearchPanel;
    public RectTransform Lvl3ResearchPanel;
    public RectTransform TheEndResearchPanel;

    public GameObject MilitaryEndClosed;
    public GameObject MilitaryEndOpen;
    public GameObject BeeEndClosed;
    public GameObject BeeEndOpen;
    public GameObject ConstractionEndClosed;
    public GameObject ConstractionEndOpen;

    /// <summary>
    /// Progress counters compared against the Max values below; an ending opens when its count is
    /// equal to or above its max.
    /// </summary>
    public float CountResearchMilitary = 0;
    public float CountResearchBee = 0;
    public float CountResearchConstraction =0;

    public TextMeshProUGUI CountResearchMilitaryText;
    public TextMeshProUGUI CountResearchBeeText;
    public TextMeshProUGUI CountResearchConstractionText;

    public float MaxCountResearchMilitary;
    public float MaxCountResearchBee;
    public float MaxCountResearchConstraction;

    public ButtonTrigger ButtonTriggerMilitary;
    public ButtonTrigger ButtonTriggerBee;
    public ButtonTrigger ButtonTriggerConstraction;
    public bool PlayEndVideo = false;

    /// <summary>
    /// Set by the first Awake to run; a later instance returns early and leaves ins pointing at the
    /// first.
    /// </summary>
    public static ResearchesMenuOpenClosed ins;
    private void Awake()
    {
        if (ins != null)
        {
            return;
        }
        ins = this;
    }

    public void UpdateCount()
    {
        // With an ending chosen, the counter texts are not refreshed and only the chosen ending's
        // Click is cleared; the other triggers keep whatever value they had.
        if (ChosenMilitaryEnding || ChosenBeeEnding || ChosenConstractionEnding)
        {
            if (ChosenMilitaryEnding)
            {
                MilitaryEndClosed.SetActive(false);
                MilitaryEndOpen.SetActive(true);
                ButtonTriggerMilitary.Click = false;

                BeeEndClosed.SetActive(false);
                BeeEndOpen.SetActive(false);


                ConstractionEndClosed.SetActive(false);
                ConstractionEndOpen.SetActive(false);
            }
            if (ChosenBeeEnding)
            {
                BeeEndClosed.SetActive(false);
                BeeEndOpen.SetActive(true);
                ButtonTriggerBee.Click = false;

                MilitaryEndClosed.SetActive(false);
                MilitaryEndOpen.SetActive(false);

                ConstractionEndClosed.SetActive(false);
                ConstractionEndOpen.SetActive(false);
            }
            if (ChosenConstractionEnding)
            {
                ConstractionEndClosed.SetActive(false);
                ConstractionEndOpen.SetActive(true);
                ButtonTriggerConstraction.Click = false;

                BeeEndClosed.SetActive(false);
                BeeEndOpen.SetActive(false);

                MilitaryEndClosed.SetActive(false);
                MilitaryEndOpen.SetActive(false);
            }
        }
        else
        {
            // No ending chosen: every ending starts closed and unclickable, then each one whose
            // count has reached its max is opened.
            MilitaryEndClosed.SetActive(true);
            MilitaryEndOpen.SetActive(false);
            ButtonTriggerMilitary.Click = false;

            BeeEndClosed.SetActive(true);
            BeeEndOpen.SetActive(false);
            ButtonTriggerBee.Click = false;

            ConstractionEndClosed.SetActive(true);
            ConstractionEndOpen.SetActive(false);
            ButtonTriggerConstraction.Click = false;



            // Whole float values print without decimals, so a count of 3 against a max of 5 shows
            // "3/5".
            CountResearchMilitaryText.text = CountResearchMilitary.ToString() + "/" + MaxCountResearchMilitary.ToString();
            CountResearchBeeText.text = CountResearchBee.ToString() + "/" + MaxCountResearchBee.ToString();
            CountResearchConstractionText.text = CountResearchConstraction.ToString() + "/" + MaxCountResearchConstraction.ToString();

            // Example: count 5 with max 5 opens the Military ending and makes its trigger
            // clickable; count 4 leaves it closed showing "4/5". A max of 0 opens it from the
            // start.
            if (CountResearchMilitary >= MaxCountResearchMilitary)
            {
                MilitaryEndClosed.SetActive(false);
                MilitaryEndOpen.SetActive(true);
                ButtonTriggerMilitary.Click = true;
            }

            if (CountResearchBee >= MaxCountResearchBee)
            {
                BeeEndClosed.SetActive(false);
                BeeEndOpen.SetActive(true);
                ButtonTriggerBee.Click = true;
            }

            if (CountResearchConstraction >= MaxCountResearchConstraction)
            {
                ConstractionEndClosed.SetActive(false);
                ConstractionEndOpen.SetActive(true);
                ButtonTriggerConstraction.Click = true;
            }
        }
    }
    private void Update()
    {
        // PlayEndVideo only becomes true a second after Play is called, so isPlaying is not
        // checked while the player may still be preparing. Clearing the flag makes EndVideo run
        // once.
        if (PlayEndVideo)
        {
            if (videoPlayer.isPlaying == false)
            {
                EndVideo();
                PlayEndVideo = false;
            }
        }

        // With no LabProdaction instance the menu stays hidden whatever the state of
        // OpenClosedResearchesMenu; otherwise it follows that object's activeSelf. An x scale of 0
        // collapses the rect so nothing of it is seen.
        if (LabProdaction.Ins == null)
        {
            ResearchesMenu.localScale = new Vector3(0, 1, 1);
        }
        else
        {
            if (OpenClosedResearchesMenu.activeSelf == true)
            {
                ResearchesMenu.localScale = new Vector3(1, 1, 1);
            }
            else
            {
                ResearchesMenu.localScale = new Vector3(0, 1, 1);
            }
        }
    }

    /// <summary>
    /// Each OpenLvl method puts one panel at x scale 1 and collapses the others to 0.
    /// TheEndResearchPanel may be unassigned, so only it is null-checked.
    /// </summary>
    public void OpenLvl1()
    {
        Lvl1ResearchPanel.localScale = new Vector3(1, 1, 1);
        Lvl2ResearchPanel.localScale = new Vector3(0, 1, 1);
        Lvl3ResearchPanel.localScale = new Vector3(0, 1, 1);
        if (TheEndResearchPanel != null)
        {
            TheEndResearchPanel.localScale = new Vector3(0, 1, 1);
        }

    }
    public void OpenLvl2()
    {
        Lvl1ResearchPanel.localScale = new Vector3(0, 1, 1);
        Lvl2ResearchPanel.localScale = new Vector3(1, 1, 1);
        Lvl3ResearchPanel.localScale = new Vector3(0, 1, 1);
        if (TheEndResearchPanel != null)
        {
            TheEndResearchPanel.localScale = new Vector3(0, 1, 1);
        }
    }
    public void OpenLvl3()
    {
        Lvl1ResearchPanel.localScale = new Vector3(0, 1, 1);
        Lvl2ResearchPanel.localScale = new Vector3(0, 1, 1);
        Lvl3ResearchPanel.localScale = new Vector3(1, 1, 1);
        if (TheEndResearchPanel != null)
        {
            TheEndResearchPanel.localScale = new Vector3(0, 1, 1);
        }
    }
    public void OpenTheEnd()
    {
        Lvl1ResearchPanel.localScale = new Vector3(0, 1, 1);
        Lvl2ResearchPanel.localScale = new Vector3(0, 1, 1);
        Lvl3ResearchPanel.localScale = new Vector3(0, 1, 1);
        // When TheEndResearchPanel is unassigned, this leaves all three level panels collapsed and
        // shows none.
        if (TheEndResearchPanel != null)
        {
            TheEndResearchPanel.localScale = new Vector3(1, 1, 1);
        }
    }
    /// <summary>
    /// Order matters: the flag is set and UpdateCount run before saving, so the save holds the
    /// chosen ending. StartCoroutine takes the method name as a string, so renaming playEndVideo
    /// breaks it at run time rather than at compile time.
    /// </summary>
    public void ActivateEndMilitary() //Заказываем (Выбор концовок)
    {
        ChosenMilitaryEnding = true;
        UpdateCount();
        SerializationManager.Ins.onSave("GameSave");


        videoPlayer.clip = MilitaryVideo;
        videoPlayer.gameObject.SetActive(true);
        MuteSound();
        videoPlayer.Play();
        StartCoroutine("playEndVideo");
        // Achievements are recorded only when SteamManager.Initialized is true; otherwise the
        // ending still plays, just without them.
        if(SteamManager.Initialized)
        {
            SteamUserStats.RequestCurrentStats();
            SteamUserStats.SetAchievement("MegatonAchHeader");
            SteamUserStats.StoreStats();
        }
        

    }
    /// <summary>
    /// Same sequence as ActivateEndMilitary, with the Bee flag, BeeVideo and its own achievement
    /// name.
    /// </summary>
    public void ActivateEndBee() //Заказываем (Выбор концовок)
    {
        ChosenBeeEnding = true;
        UpdateCount();
        SerializationManager.Ins.onSave("GameSave");


        videoPlayer.clip = BeeVideo;
        videoPlayer.gameObject.SetActive(true);
        MuteSound();
        videoPlayer.Play();

        StartCoroutine("playEndVideo");
        if (SteamManager.Initialized)
        {
            SteamUserStats.RequestCurrentStats();
            SteamUserStats.SetAchievement("CivilizationAchHeader");
            SteamUserStats.StoreStats();
        }

    }
    /// <summary>
    /// Same sequence as ActivateEndMilitary, with the Construction flag, CosmoVideo and its own
    /// achievement name.
    /// </summary>
    public void ActivateEndConstraction() //Заказываем (Выбор концовок)
    {
        ChosenConstractionEnding = true;
        UpdateCount();
        SerializationManager.Ins.onSave("GameSave");


        videoPlayer.clip = CosmoVideo;
        videoPlayer.gameObject.SetActive(true);
        MuteSound();
        videoPlayer.Play();

        StartCoroutine("playEndVideo");
        if (SteamManager.Initialized)
        {
            SteamUserStats.RequestCurrentStats();
            SteamUserStats.SetAchievement("AstroworldAchHeader");
            SteamUserStats.StoreStats();
        }
    }

    /// <summary>
    /// Sets the three mixer parameters to -80, then drives the video's audio track 0 directly from
    /// the saved effects level as (pref + 40) / 55. A value of -40 gives 0, 15 gives 1, and 0 gives
    /// about 0.73.
    /// </summary>
    public void MuteSound()
    {
        SoundManager.SM.AudioMixer.SetFloat("MusicVolume", -80);
        SoundManager.SM.AudioMixer.SetFloat("EffectsVolume", -80);
        SoundManager.SM.AudioMixer.SetFloat("EmbientVolume", -80);
        float VideoVolume = ((PlayerPrefs.GetFloat("EffectsVolume") - (-40)) / 55);
        videoPlayer.SetDirectAudioVolume(0, VideoVolume); 

    }
    /// <summary>
    /// Restores each mixer parameter from the PlayerPrefs key of the same name; a key that was
    /// never saved reads as 0.
    /// </summary>
    public void UnMuteSound()
    {
        SoundManager.SM.AudioMixer.SetFloat("MusicVolume", PlayerPrefs.GetFloat("MusicVolume"));
        SoundManager.SM.AudioMixer.SetFloat("EffectsVolume", PlayerPrefs.GetFloat("EffectsVolume")); 
        SoundManager.SM.AudioMixer.SetFloat("EmbientVolume", PlayerPrefs.GetFloat("EmbientVolume"));
    }

    /// <summary>
    /// Undoes what the Activate methods set up: sound goes back on and the player object is
    /// deactivated.
    /// </summary>
    public void EndVideo()
    {
        UnMuteSound();
        videoPlayer.gameObject.SetActive(false);
    }

    IEnumerator playEndVideo()
    {

        // After one second, FinalGameEnds runs and control passes to Update, which waits for
        // playback to finish.
        yield return new WaitForSeconds(1);

        Main.Ins.FinalGameEnds();
        PlayEndVideo = true;

    }

}
