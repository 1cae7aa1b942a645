/*
 * Shows and closes tutorial message panels: one fixed panel, and one whose localised text key is
 * swapped on each call. Each WavesText method frees and shows the cursor, shows its panel and sets
 * Waves.Wav.tutorial. Closing, by button or by Enter or Return checked each frame, hides both
 * panels and clears that flag. Ins keeps the first instance to wake.
 */
using UnityEngine;

public class WarningPanel : MonoBehaviour
{
    public GameObject WarningPanelKing;
    public TextLocaliser TextPanelKing;
    public GameObject WarningPanelWarBee1;

    public static WarningPanel ins;

    private void Awake()
    {
        if (ins != null)
            return;
        ins = this;
    }

    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.KeypadEnter) || Input.GetKeyDown(KeyCode.Return))
        {
            ClosedWarningPanel();
        }
    }

    /// <summary>
    /// Hides both panels, whichever is open; the cursor is locked and hidden again only when Main
    /// has a current turret, otherwise it stays free as the WavesText methods left it.
    /// </summary>
    public void ClosedWarningPanel()
    {
        WarningPanelKing.SetActive(false);
        WarningPanelWarBee1.SetActive(false);
        Waves.Wav.tutorial = false;
        if (Main.Ins.CurrentTurret != null)
        {
            Cursor.lockState = CursorLockMode.Locked;
            Cursor.visible = false;
        }
    }

    public void WavesText1()
    {
        Cursor.lockState = CursorLockMode.None;
        Cursor.visible = true;
        WarningPanelWarBee1.SetActive(true);
        Waves.Wav.tutorial = true;
    }

    public void WavesText2()
    {
        Cursor.lockState = CursorLockMode.None;
        Cursor.visible = true;
        // Only the key differs between WavesText2 and WavesText5; each sets it and calls ReFresh
        // before the panel is shown.
        TextPanelKing.localisedString = "WavesText2";
        TextPanelKing.ReFresh();
        WarningPanelKing.SetActive(true);
        Waves.Wav.tutorial = true;
    }

    public void WavesText3()
    {
        Cursor.lockState = CursorLockMode.None;
        Cursor.visible = true;
        TextPanelKing.localisedString = "WavesText3";
        TextPanelKing.ReFresh();

        WarningPanelKing.SetActive(true);
        Waves.Wav.tutorial = true;
    }

    public void WavesText4()
    {
        Cursor.lockState = CursorLockMode.None;
        Cursor.visible = true;
        TextPanelKing.localisedString = "WavesText4";
        TextPanelKing.ReFresh();

        WarningPanelKing.SetActive(true);
        Waves.Wav.tutorial = true;
    }

    public void WavesText5()
    {
        Cursor.lockState = CursorLockMode.None;
        Cursor.visible = true;
        TextPanelKing.localisedString = "WavesText5";
        TextPanelKing.ReFresh();

        WarningPanelKing.SetActive(true);
        Waves.Wav.tutorial = true;
    }
}
