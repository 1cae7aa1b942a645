/*
 * Runs the main menu: it restores saved settings into sliders, toggles and the language, pushes
 * volumes to audio mixers, and reacts to menu buttons that start, load, play or quit. Start calls
 * LoadPrefs before it copies the slider values into mixer, so saved values reach the sliders
 * first. SavePrefs stores settings in PlayerPrefs and several button handlers call it, while the
 * cloud and bottom toggles write their own keys at once. The Settings and Regimes panels are shown
 * and hidden by setting their x scale to 1 or 0, and opening one closes the other. Ins is a static
 * handle that other classes use, for example to reach BeeTB.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.EventSystems;
using UnityEngine.Audio;
using TMPro;

public class MainMenuController : MonoBehaviour
{
    public AudioSource HoverS, ClickS;
    public AudioClip ClickC, HoverC;
    public AudioSource Vjih;
    public AudioMixer mixer;

    public GameObject Mainm;
    public RectTransform Settings, Regimes;
    public Slider SliderMaster, SliderMusicVol, SliderEffectsVol, SliderWeapontVol, SliderEmbientVol, slider3;
    public Toggle MousePanning, togCloud, togBottom;
    public GameObject Clouds, Bottom;
    public Canvas canvas;
    public GameObject TranslationPanel, MainMenu, StartImage, StartComics;
    public Animator MenuAnim;
    public GameObject TutorMenu;

    [Header("End Game Panel"), Space(30)]
    public GameObject EndPanel;
    public Animator EndAnim;
    public TextLocaliser EndPanelTL;
    public GameObject EndPanelContinue;
    public TextMeshProUGUI SotaNumber;
    public TextBolder SotaTB;
    public TextMeshProUGUI BeeNumber;
    public TextBolder BeeTB;


    public static MainMenuController Ins;

    /// <summary>
    /// Set by the first instance to wake; a later instance returns early and leaves Ins pointing at
    /// the first.
    /// </summary>
    private void Awake()
    {
        if (Ins != null)
            return;
        Ins = this;
    }
    
    void Start()
    {
        LoadPrefs();

        MainMenu.SetActive(true);
        MenuAnim = MainMenu.GetComponent<Animator>();
        // These use the slider values as LoadPrefs left them, without its -19 mute floor, and go
        // to the mixer field, while LoadPrefs sends to SoundManager.SM.AudioMixer.
        mixer.SetFloat("MusicVolume", SliderMusicVol.value);
        mixer.SetFloat("EffectsVolume", SliderEffectsVol.value);
        mixer.SetFloat("EmbientVolume", SliderEmbientVol.value);
        mixer.SetFloat("WeaponVolume", SliderWeapontVol.value);
        mixer.SetFloat("MasterVolume", SliderMaster.value);

        // In-game sound starts silent at -80 and stays there until SwitchInGameSound or Fade
        // raises the InGameVolume mixer value.
        InGameSoundVolume = -80;
        SoundManager.SM.AudioMixer.SetFloat("InGameVolume", InGameSoundVolume);
    }

    // Update is called once per frame
    void Update()
    {
    }

    public void SpeedCha()
    {
        // Scales game time by slider3; Fade waits in real time, so its speed does not change with
        // this value.
        Time.timeScale = slider3.value;
    }

    public void ChageLang()
    {
        // Steps through languages by enum index and wraps to 0 once it reaches 24, so from index
        // 23 the next press gives 0. Unlike ChageLangDrop, this does not save the choice.
        int i = (int)Localisation.language;
        i++;
        if (i >= 24)
        {
            i = 0;
        }
        Localisation.language = (Localisation.Language)i;
        foreach (var item in FindObjectsOfType<TextLocaliser>())
        {
            item.ReFresh();
        }
    }

    public void ChageLangDrop(int NumLang)
    {
        Localisation.language = (Localisation.Language)NumLang;

        // Four languages also open TranslationPanel, whose SubmitForm opens the localised formlink
        // address; all other languages only change the text.
        if (NumLang == (int)Localisation.Language.zhtw || NumLang == (int)Localisation.Language.zhcn || NumLang == (int)Localisation.Language.ko || NumLang== (int)Localisation.Language.jp)
        {
            TranslationPanel.SetActive(true);
        }

        // FindObjectsOfType returns only active objects, so this loop does not reach localisers on
        // inactive objects.
        foreach (var item in FindObjectsOfType<TextLocaliser>())
        {
            item.ReFresh();
        }
        Ins.SavePrefs();
    }

    public void SubmitForm()
    {
        Application.OpenURL(Localisation.GetLocalisedValue("formlink"));
        TranslationPanel.SetActive(false);
    }

    public void CloseTranslationPanel()
    {
        TranslationPanel.SetActive(false);
    }

    public void StartNewGame()
    {
        // Nothing happens when the file is missing; the path is the saves folder under
        // persistentDataPath.
        if (File.Exists(Application.persistentDataPath + "/saves/StartSave.save"))
        {
            SerializationManager.Ins.onLoad("StartSave.save", false);
        }
    }

    public void ReloadScene()
    {
        SceneManager.LoadScene("SampleScene");
    }

    public void LoadGame()
    {
        if (File.Exists(Application.persistentDataPath + "/saves/GameSave.save"))
        {
            SerializationManager.Ins.onLoad("GameSave.save", false);
        }
    }

    /// <summary>
    /// Clears in-game UI state (tab selection, tooltip and camera scrolling) before activating the
    /// menu animator and firing NewGame.
    /// </summary>
    public void OnStartNewGamePressed()
    {
        GameMenuController.Ins.RubberChange(2);
        TabGroup.Ins.ResetTabs();
        ToolTip.T.gameObject.SetActive(false);
        TabGroup.Ins.Deselect();
        CameraController.Ins.isScrolling = false;
        MenuAnim.gameObject.SetActive(true);
        MenuAnim.SetTrigger("NewGame");
        Ins.SavePrefs();
    }

    public void OnLoadGamePressed()
    {
        GameMenuController.Ins.RubberChange(2);
        TabGroup.Ins.ResetTabs();
        ToolTip.T.gameObject.SetActive(false);
        TabGroup.Ins.Deselect(); 
        CameraController.Ins.isScrolling = false;
        // Unlike the new game path, this does not activate the animator object before the trigger.
        MenuAnim.SetTrigger("Load");
        Ins.SavePrefs();
        // Closes the Regimes panel if it is open, by collapsing its x scale.
        if (Regimes.localScale.x == 1)
        {
            Regimes.localScale = new Vector3(0, 1, 1);
        }
    }

    public void Play()
    {
        MenuAnim.SetTrigger("Close");
        StartImage.SetActive(false);
        Ins.SavePrefs();
        if (Regimes.localScale.x == 1)
        {
            Regimes.localScale = new Vector3(0, 1, 1);
        }
    }

    public void GameQuit()
    {
        Application.Quit();
    }

    public void CloudsCha(bool open)
    {
        Clouds.SetActive(open);
        // Saved at once under CloudIsOn as 1 or 0, apart from SavePrefs, and read back by
        // LoadPrefs.
        PlayerPrefs.SetInt("CloudIsOn", open ? 1 : 0);
    }

    public void BottomCha(bool open)
    {
        Bottom.SetActive(open);
        PlayerPrefs.SetInt("BottomIsOn", open ? 1 : 0);
 
    }

    public void OpenMain()
    {
        Mainm.SetActive(true);
        Settings.localScale = new Vector3(0, 1, 1);
        SavePrefs();
    }

    public void SwitchPanninh(bool on)
    {
        CameraController.Ins.MousePanning = on;
    }

    /// <summary>
    /// Saves the five volume sliders, mouse panning as 1 or 0, and the language index; the cloud
    /// and bottom choices are saved by their own handlers.
    /// </summary>
    public void SavePrefs()
    {
        PlayerPrefs.SetFloat("MusicVolume", SliderMusicVol.value);
        PlayerPrefs.SetFloat("EffectsVolume", SliderEffectsVol.value);
        PlayerPrefs.SetFloat("EmbientVolume", SliderEmbientVol.value);
        PlayerPrefs.SetFloat("WeaponVolume", SliderWeapontVol.value);
        PlayerPrefs.SetFloat("MasterVolume", SliderMaster.value);
        PlayerPrefs.SetInt("MousePanning", BoolToInt(MousePanning.isOn));
        PlayerPrefs.SetInt("Language", (int)Localisation.language);
    }

    public void LoadPrefs()
    {
        // MusicVolume alone marks whether volumes were saved; when it exists, the other four keys
        // are read too.
        if (PlayerPrefs.HasKey("MusicVolume"))
        {
            SliderMusicVol.value = PlayerPrefs.GetFloat("MusicVolume");
            SliderEffectsVol.value = PlayerPrefs.GetFloat("EffectsVolume");
            SliderEmbientVol.value = PlayerPrefs.GetFloat("EmbientVolume");
            SliderWeapontVol.value = PlayerPrefs.GetFloat("WeaponVolume");
            SliderMaster.value = PlayerPrefs.GetFloat("MasterVolume");
            // A value at or below -19 mutes the channel at -80: a saved -19.5 sends -80, while -10
            // is sent as -10.
            if (SliderMusicVol.value <= -19f)
            {
                SoundManager.SM.AudioMixer.SetFloat("MusicVolume", -80f);
            }
            else
            {
                SoundManager.SM.AudioMixer.SetFloat("MusicVolume", SliderMusicVol.value);
            }

            if (SliderEffectsVol.value <= -19f)
            {
                SoundManager.SM.AudioMixer.SetFloat("EffectsVolume", -80f);
            }
            else
            {
                SoundManager.SM.AudioMixer.SetFloat("EffectsVolume", SliderEffectsVol.value);
            }

            if (SliderEmbientVol.value <= -19f)
            {
                SoundManager.SM.AudioMixer.SetFloat("EmbientVolume", -80);
            }
            else
            {
                SoundManager.SM.AudioMixer.SetFloat("EmbientVolume", SliderEmbientVol.value);
            }

            if (SliderWeapontVol.value <= -19f)
            {
                SoundManager.SM.AudioMixer.SetFloat("WeaponVolume", -80f);
            }
            else
            {
                SoundManager.SM.AudioMixer.SetFloat("WeaponVolume", SliderWeapontVol.value);
            }

            if (SliderMaster.value <= -19f)
            {
                SoundManager.SM.AudioMixer.SetFloat("MasterVolume", -80);
            }
            else
            {
                SoundManager.SM.AudioMixer.SetFloat("MasterVolume", SliderMaster.value);
            }
        }
        else
        {
            // First-run defaults, which Start then pushes to the mixer.
            SliderMaster.value = 15;
            SliderMusicVol.value = -5;
            SliderEffectsVol.value = 0;
            SliderEmbientVol.value = 0;
            SliderWeapontVol.value = 0;
        }

        // When no panning value is saved, panning defaults to on.
        if (PlayerPrefs.HasKey("MousePanning"))
        {
            MousePanning.isOn = IntToBool(PlayerPrefs.GetInt("MousePanning"));
            CameraController.Ins.MousePanning = MousePanning.isOn;
        }
        else
        {
            CameraController.Ins.MousePanning = true;
            MousePanning.isOn = true;
            PlayerPrefs.SetInt("BottomIsOn", 1);
        }

        // A missing key defaults the panel to shown and stores 1, so the next load finds the key.
        if (PlayerPrefs.HasKey("BottomIsOn"))
        {
            if (PlayerPrefs.GetInt("BottomIsOn") == 1)
            {
                Bottom.SetActive(true);
            }
            else
            {
                Bottom.SetActive(false);
            }
        }
        else
        {
            Bottom.SetActive(true);
            PlayerPrefs.SetInt("BottomIsOn", 1);
        }

        if (PlayerPrefs.HasKey("CloudIsOn"))
        {
            if (PlayerPrefs.GetInt("CloudIsOn") == 1)
            {
                Clouds.SetActive(true);
            }
            else
            {
                Clouds.SetActive(false);
            }
        }
        else
        {
            Clouds.SetActive(true);
            PlayerPrefs.SetInt("CloudIsOn", 1);
        }
        // Toggles take the objects' actual state, so they match whichever branch ran above.
        togBottom.isOn = Bottom.activeSelf;
        togCloud.isOn = Clouds.activeSelf;

        // PlayerPrefs.GetInt returns 0 for a missing key, so a first run starts in language 0; the
        // dropdown is set to the same index.
        int languageNum = 0;
        languageNum = PlayerPrefs.GetInt("Language");
        Localisation.language = (Localisation.Language)languageNum;
        Localisation.Ins.DropDown.value = languageNum;

        foreach (var item in FindObjectsOfType<TextLocaliser>())
        {
            item.ReFresh();
        }
    }

    /// <summary>
    /// Any nonzero value counts as true.
    /// </summary>
    private bool IntToBool(int i)
    {
        if (i == 0)
            return false;
        return true;
    }

    private int BoolToInt(bool b)
    {
        if (b)
            return 1;
        return 0;
    }

    public void OpenSettings()
    {
        // The flag stops a panel that was just hidden from being reopened by the next check: with
        // Settings at scale 1 it becomes 0, and without the flag the second test would set it back
        // to 1.
        bool AlreadyOpenPanel = false;
        if (Settings.localScale.x == 1)
        {
            Settings.localScale = new Vector3(0, 1, 1);
            AlreadyOpenPanel = true;
        }

        if (Settings.localScale.x == 0 && !AlreadyOpenPanel)
        {
            Settings.localScale = new Vector3(1, 1, 1);
        }

        // Regimes is hidden on every settings toggle, so this call never leaves both panels open.
        if (Regimes.localScale.x == 1)
        {
            Regimes.localScale = new Vector3(0, 1, 1);
            AlreadyOpenPanel = true;
        }
    }

    /// <summary>
    /// Mirrors OpenSettings with the roles of Regimes and Settings swapped.
    /// </summary>
    public void OpenRejimes()
    {
        bool AlreadyOpenPanel = false;
        if (Regimes.localScale.x == 1)
        {
            Regimes.localScale = new Vector3(0, 1, 1);
            AlreadyOpenPanel = true;
        }

        if (Regimes.localScale.x == 0 && !AlreadyOpenPanel)
        {
            Regimes.localScale = new Vector3(1, 1, 1);
        }

        if (Settings.localScale.x == 1)
        {
            Settings.localScale = new Vector3(0, 1, 1);
            AlreadyOpenPanel = true;
        }
    }

    /// <summary>
    /// Current in-game volume tracked by Fade; SwitchInGameSound sets the mixer without updating
    /// this field, so a later Fade starts from whatever it last held.
    /// </summary>
    public float InGameSoundVolume = -80;

    public void SwitchInGameSound(bool on)
    {
        if (on)
        {
            SoundManager.SM.AudioMixer.SetFloat("InGameVolume", 0);
        }
        else
        {
            SoundManager.SM.AudioMixer.SetFloat("InGameVolume", -80);
        }
    }

    /// <summary>
    /// Raises the in-game volume at 200 per real second until it reaches 0 or more, or lowers it at
    /// 100 per second until it is at or below -79. Unscaled waits keep the pace unchanged by
    /// Time.timeScale: at 60 frames a second each rising step is about 3.3, so a full fade up from
    /// -80 takes about 0.4 seconds.
    /// </summary>
    IEnumerator Fade(bool on)
    {
        if (on)
        {
            while (InGameSoundVolume < 0)
            {
                InGameSoundVolume += Time.unscaledDeltaTime * 200;
                SoundManager.SM.AudioMixer.SetFloat("InGameVolume", InGameSoundVolume);
                yield return new WaitForSecondsRealtime(Time.unscaledDeltaTime);
            }
        }
        else
        {
            while (InGameSoundVolume > -79)
            {
                InGameSoundVolume -= Time.unscaledDeltaTime * 100;
                SoundManager.SM.AudioMixer.SetFloat("InGameVolume", InGameSoundVolume);
                yield return new WaitForSecondsRealtime(Time.unscaledDeltaTime);
            }
        }
    }
}
