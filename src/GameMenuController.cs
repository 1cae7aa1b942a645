/*
 * Handles the in-game toolbar: game speed, slot mode, rubber mode, alarm mode and the research
 * menu. Each toggle writes a flag on Main.Ins and shows its state through the button's normal
 * colour, opaque white when on and fully transparent when off. Slot mode and rubber mode exclude
 * each other, because switching either one on first switches the other off. The toggle methods
 * take 1 for on, 2 for off and 3 to flip the current state.
 */
using UnityEngine;
using UnityEngine.UI;

public class GameMenuController : MonoBehaviour
{
    public Button Rubber;
    public Button SlotsChange;
    public Button Alarm;
    public GameObject GameMenu;
    public GameObject ResearchMenu;
    public GameObject ClosedMenuBatton1, ClosedMenuBatton2;
    public GameObject[] SpeedIcons;

    /// <summary>
    /// Holds the first instance; Awake on any later one leaves it unchanged.
    /// </summary>
    public static GameMenuController Ins;

    private void Awake()
    {
        if(Ins != null)
        {
            return;
        }
        Ins = this;
    }
    void Start()
    {
        GameMenu.SetActive(false);
    }


    void Update()
    {

    }
    public void ChangeGameSpeed()
    {
        // Cycles 1, 2, 3 and then back to 1: from 3 the increment gives 4, which resets to 1.
        Main.Ins.GameSpeed++;
        if(Main.Ins.GameSpeed >= 4)
        {
            Main.Ins.GameSpeed = 1;
        }
        UpdateGameSpeed();
    }
    public void UpdateGameSpeed()
    {
        // Time.timeScale follows the speed directly, so speed 2 runs the game at twice real time.
        Time.timeScale = Main.Ins.GameSpeed;
        for (int i = 0; i < SpeedIcons.Length; i++)
        {
            // Icon i stands for speed i+1, and only the icon at GameSpeed-1 is active; if
            // SpeedIcons has fewer than three entries, some speeds show no icon.
            SpeedIcons[i].SetActive(i == Main.Ins.GameSpeed - 1);
        }
    }

    /// <summary>
    /// A val of 1 turns slot mode on, 2 turns it off and 3 flips it; any other value does nothing.
    /// </summary>
    public void ChangeSlots(int val)
    {
        if(val == 1)
        {
            if(Main.Ins.SelectedSota != null)
            {
                Main.Ins.SelectedSota.UnSelRem();
            }
            // Turning rubber mode off keeps the two modes exclusive. RubberChange(2) does not call
            // back into ChangeSlots, so there is no loop.
            RubberChange(2);
            if (Main.Ins.SelectedSota != null)
            {
                Main.Ins.SelectedSota.NullCurent();
            }
            Main.Ins.iteration = true;
            // Entering slot mode cancels building mode and destroys the object being placed, if
            // there is one.
            if (Main.Ins.BuildingMode)
            {
                if(Main.Ins.Building != null)
                {
                    Destroy(Main.Ins.Building.gameObject);
                }
                Main.Ins.BuildingMode = false;
            }
            ColorBlock b = SlotsChange.colors;
            b.normalColor = Color.white;
            SlotsChange.colors = b;
        }
        else if(val == 2)
        {
            Color col = Color.white;
            col.a = 0;
            ColorBlock b = SlotsChange.colors;
            b.normalColor = col;
            SlotsChange.colors = b;
            Main.Ins.iteration = false;
            // Every slot object is destroyed and the list is emptied, so Slots.Count becomes 0,
            // which val 3 reads as off.
            foreach (var item in Main.Ins.Slots)
            {
                Destroy(item);
            }
            Main.Ins.Slots.Clear();
        }
        else if(val == 3)
        {
            // The on/off state comes from Slots.Count, not from the iteration flag.
            if(Main.Ins.Slots.Count == 0)
            {
                ChangeSlots(1);
            }
            else
            {
                ChangeSlots(2);
            }
        }
    }

    public void RubberChange(int val)
    {
        if(val == 1)
        {
            // Slot mode is switched off first; that branch makes no call back into RubberChange.
            ChangeSlots(2);
            ColorBlock b = Rubber.colors;
            b.normalColor = Color.white;
            Rubber.colors = b;
            Main.Ins.RubberMode = true;
            if (Main.Ins.SelectedSota != null)
            {
                Main.Ins.SelectedSota.SelRem();
            }
        }
        else if(val == 2)
        {
            if (Main.Ins.SelectedSota != null)
            {
                Main.Ins.SelectedSota.UnSelRem();
            }
            Color col = Color.white;
            col.a = 0;
            ColorBlock b = Rubber.colors;
            b.normalColor = col;
            Rubber.colors = b;
            Main.Ins.RubberMode = false;
        }
        else if(val == 3)
        {
            if(Main.Ins.RubberMode)
            {
                RubberChange(2);
            }
            else
            {
                RubberChange(1);
            }
        }
    }

    public void ChangeAlarm(int val)
    {
        if(val == 1)
        {
            ColorBlock b = Alarm.colors;
            b.normalColor = Color.white;
            Alarm.colors = b;
            Main.Ins.AlarmMode = true;
        }
        else if(val == 2)
        {
            Color col = Color.white;
            col.a = 0;
            ColorBlock b = Alarm.colors;
            b.normalColor = col;
            Alarm.colors = b;
            Main.Ins.AlarmMode = false;
        }
        else if(val == 3)
        {
            // Flips the state inline rather than recursing, with the same effect as passing 1 or
            // 2.
            if(!Main.Ins.AlarmMode)
            {
                Main.Ins.AlarmMode = true;
                ColorBlock b = Alarm.colors;
                b.normalColor = Color.white;
                Alarm.colors = b;
            }
            else
            {
                Color col = Color.white;
                col.a = 0;
                ColorBlock b = Alarm.colors;
                b.normalColor = col;
                Alarm.colors = b;
                Main.Ins.AlarmMode = false;
            }
        }
    }
    public void SwitchLabeMenu()
    {
        // Starts the laboratory tutorial whenever a Tutorial exists and its TutorialLaboratory
        // flag is still false.
        if(Tutorial.ins != null && !Tutorial.ins.TutorialLaboratory)
        {
            Tutorial.ins.StartTutorialLaboratory();
        }
        // While MenuMode is set, the research menu neither opens nor closes.
        if (!Main.Ins.MenuMode)
        {
            if (ResearchMenu.activeSelf)
            {
                // Closing also turns rubber mode off, resets and deselects the tabs and hides the
                // tooltip; opening does none of this.
                ResearchMenu.SetActive(false);
                Ins.RubberChange(2);
                TabGroup.Ins.ResetTabs();
                ToolTip.T.gameObject.SetActive(false);
                TabGroup.Ins.Deselect();
            }
            else
            {
                ResearchMenu.SetActive(true);
            }
        }
    }
}
