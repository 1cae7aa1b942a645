/*
 * Shows or hides the unlockable research and command buttons to match its public flags, which
 * CardsControl sets before calling OpenButton. Each call writes every group both ways, so it can
 * be called after any change and sets each object from its flag, with the one hornet exception
 * below. Button arrays for the era levels are switched as whole groups.
 */
using UnityEngine;

public class OpenResearchButton : MonoBehaviour
{
    public GameObject Bell;
    public GameObject HornetButton1;
    public GameObject HornetButton2;
    public GameObject RetreatEnemyButton;
    public GameObject[] LVL2ResearchButtons;
    public GameObject[] LVL3ResearchButtons;
    public GameObject[] TheEndResearchButtons;
    public bool OpenBell;
    public bool OpenHornetButton1;
    public bool OpenHornetButton2;
    public bool OpenRetreatEnemyButton;
    public bool OpenLVL2ResearchButtons;
    public bool OpenLVL3ResearchButtons;
    public bool OpenTheEndResearchButtons;
    /// <summary>
    /// Single shared instance; Awake keeps the first one that wakes.
    /// </summary>
    public static OpenResearchButton ins;

    private void Awake()
    {
        if (ins != null) return;
        ins = this;
    }

    public void OpenButton()
    {
        if (OpenLVL2ResearchButtons)
        {
            foreach (GameObject i in LVL2ResearchButtons)
            {
                i.SetActive(true);
            }
        }
        else
        {
            foreach (GameObject i in LVL2ResearchButtons)
            {
                i.SetActive(false);
            }
        }
        if (OpenLVL3ResearchButtons)
        {
            foreach (GameObject i in LVL3ResearchButtons)
            {
                i.SetActive(true);
            }
        }
        else
        {
            foreach (GameObject i in LVL3ResearchButtons)
            {
                i.SetActive(false);
            }
        }
        if (OpenTheEndResearchButtons)
        {
            foreach (GameObject i in TheEndResearchButtons)
            {
                i.SetActive(true);
            }
        }
        else
        {
            foreach (GameObject i in TheEndResearchButtons)
            {
                i.SetActive(false);
            }
        }
        if (OpenRetreatEnemyButton)
        {
            RetreatEnemyButton.SetActive(true);
        }
        else
        {
            RetreatEnemyButton.SetActive(false);
        }
        if (OpenBell)
        {
            Bell.SetActive(true);
        }
        else
        {
            Bell.SetActive(false);
        }
        if (OpenHornetButton1)
        {
            HornetButton1.SetActive(true);
        }
        else
        {
            HornetButton1.SetActive(false);
        }
        // The second hornet button replaces the first: with OpenHornetButton2 set, HornetButton1
        // is hidden even when its own flag is true, so this check has to run after the
        // HornetButton1 one.
        if (OpenHornetButton2)
        {
            HornetButton1.SetActive(false);
            HornetButton2.SetActive(true);
        }
        else
        {
            HornetButton2.SetActive(false);
        }
    }
}
