/*
 * Keeps the main menu's buttons in step with the game and handles its clicks. Update polls
 * UpdateButtons every 0.1 s. UpdateButtons shows one button of each B/A pair, depending on whether
 * the start image is up and whether a save file exists. Open, Close, NewGame and Load forward to
 * the MainMenuController and Main singletons, while the time scale is set by the separate
 * SetTimeOnOpen and SetTimeOnClose calls.
 */
using UnityEngine;
using UnityEngine.UI;



public class MainMenuScript : MonoBehaviour
{
    /// <summary>
    /// Each B field pairs with the A field of the same prefix, and UpdateButtons always activates
    /// exactly one button of each pair.
    /// </summary>
    public Button ProdB;
    public Button SaveB;
    public Button LoadB;
    public Button ProdA;
    public Button SaveA;
    public Button LoadA;

    float refreshTimer;
    private void Update()
    {
        // Uses unscaledDeltaTime, not deltaTime, so the 0.1 s poll keeps running while the menu
        // sets Time.timeScale to 0.
        refreshTimer += Time.unscaledDeltaTime;
        if (refreshTimer >= 0.1f)
        {
            refreshTimer = 0;
            UpdateButtons();
        }
    }
    public void UpdateButtons()
    {
        if (MainMenuController.Ins.StartImage.activeSelf)
        {
            ProdB.gameObject.SetActive(true);
            ProdA.gameObject.SetActive(false);
            SaveB.gameObject.SetActive(true);
            SaveA.gameObject.SetActive(false);
        }
        else
        {
            ProdB.gameObject.SetActive(false);
            ProdA.gameObject.SetActive(true);
            SaveB.gameObject.SetActive(false);
            SaveA.gameObject.SetActive(true);
        }
        // The save path is rebuilt and checked on disk on every poll, so a save file written or
        // deleted elsewhere changes the Load buttons within 0.1 s.
        if(System.IO.File.Exists(Application.persistentDataPath + "/saves/GameSave.save"))
        {
            LoadB.gameObject.SetActive(false);
            LoadA.gameObject.SetActive(true);
        }
        else
        {
            LoadB.gameObject.SetActive(true);
            LoadA.gameObject.SetActive(false);
        }

    }
    public void Open()
    {

        MainMenuController.Ins.MainMenu.SetActive(true);
        MainMenuController.Ins.Mainm.SetActive(true);
        // Scaling x to 0 collapses the settings panel while leaving it active, with y and z kept
        // at 1.
        MainMenuController.Ins.Settings.localScale = new Vector3(0, 1, 1);
        Main.Ins.Tutor = false;
        MainMenuController.Ins.SwitchInGameSound(false);
    }
    public void Close()
    {
        MainMenuController.Ins.MainMenu.SetActive(false);
        MainMenuController.Ins.StartImage.SetActive(false);
        // This is an exact float compare, so Regimes collapses only when its x scale is exactly 1.
        if (MainMenuController.Ins.Regimes.localScale.x == 1)
            MainMenuController.Ins.Regimes.localScale = new Vector3(0, 1, 1);
        MainMenuController.Ins.SwitchInGameSound(true);
    }
    public void SetTimeOnClose()
    {
        // Restores Main.Ins.GameSpeed rather than 1, so a chosen game speed survives the pause.
        Time.timeScale = Main.Ins.GameSpeed;
    }
    public void SetTimeOnOpen()
    {
        Time.timeScale = 0;
    }
    public void NewGame()
    {
        MainMenuController.Ins.Vjih.Play();
        // Tutor is set before StartNewGame runs, and Open clears it again.
        Main.Ins.Tutor = true;
        MainMenuController.Ins.StartNewGame();
        MainMenuController.Ins.StartComics.SetActive(true);

    }
    public void Load()
    {
        MainMenuController.Ins.Vjih.Play();
        MainMenuController.Ins.LoadGame();

    }

}
