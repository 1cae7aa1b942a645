/*
 * Button and animation handlers for the end-of-game panel, working through the MainMenuController,
 * SoundManager and Main singletons.
 */
using UnityEngine;

public class EndGamePanel : MonoBehaviour
{
    public void ToMainMenuFromEnd()
    {
        MainMenuController.Ins.EndAnim.SetTrigger("Close");
        // Returns to the main menu by reloading StartSave.save through SerializationManager and
        // swapping the game-over sound for the menu music.
        SerializationManager.Ins.onLoad("StartSave.save", true);
        SoundManager.SM.MainMusic.Play();
        SoundManager.SM.GameOverSound.Stop();
        MainMenuController.Ins.StartImage.SetActive(true);
    }

    public void ClosePanel()
    {
        MainMenuController.Ins.EndAnim.SetTrigger("Close");
        // Resumes play at the speed stored in Main.Ins.GameSpeed.
        Time.timeScale = Main.Ins.GameSpeed;

        SoundManager.SM.GameOverSound.Stop();
        MainMenuController.Ins.SwitchInGameSound(true);
    }

    public void Close()
    {
        MainMenuController.Ins.EndPanel.SetActive(false);
        MainMenuController.Ins.EndPanelContinue.SetActive(false);
    }

    public void Open()
    {
        // The start image is shown only when the continue panel is not active.
        if (!MainMenuController.Ins.EndPanelContinue.activeSelf)
        {
            MainMenuController.Ins.StartImage.SetActive(true);
        }
        MainMenuController.Ins.MainMenu.SetActive(true);
        MainMenuController.Ins.MenuAnim.SetTrigger("Open");

        Cursor.lockState = CursorLockMode.None;
        Cursor.visible = true;

        MainMenuController.Ins.SwitchInGameSound(false);
    }
}
