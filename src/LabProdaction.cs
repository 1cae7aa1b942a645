/*
 * Specialises a factory for the laboratory, with a static Ins set to the latest instance to wake.
 * Start stops the input storages unless ResTaskanie is set and shows the warning effect when
 * WaitForResearch is set. CanStart passes to the base only while Started is set. EndWork switches
 * the lab lights off and rounds stored amounts. Choosed calls SwitchLabeMenu unless the main menu
 * is showing, and NextLab replaces this lab with the next level.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class LabProdaction : SotaSpecFactory
{
    public static LabProdaction Ins;
    public LightingLab3 lgh;
    public bool ResTaskanie;
    public bool WaitForResearch;
    public GameObject WarningVFX;
    public bool Started;
    private void Awake()
    {
        Ins = this;
    }
    public override void Start()
    {
        labProdaction = this;
        foreach (var Stor in StorageIn)
        {
            Stor.Stop = !ResTaskanie;
            Stor.filled = false;
        }
        WarningVFX.SetActive(WaitForResearch);
        base.Start();
    }
    public override void CanStart()
    {
        // This gate is one-shot: Started is cleared after each pass, so every run needs it set
        // again.
        if (Started)
        {
            base.CanStart();
            Started = false;
            if (lgh)
            {
                lgh.LabWork = true;
            }
        }
    }
    public override void EndWork()
    {
        working = false;
        if (lgh)
        {
            lgh.LabWork = false;
        }
        if (StorageOut != null)
        {
            // Mathf.Round rounds halves to even, so 2.5 becomes 2 and 3.5 becomes 4.
            StorageOut.current = Mathf.Round(StorageOut.current);
        }
        timer = 0;
        foreach (var Stor in StorageIn)
        {
            Stor.current = Mathf.Round(Stor.current);
        }
    }
    public override void Stoping(bool stop, bool change, Button B)
    {
        base.Stoping(stop, change, B);
    }
    public override void Choosed()
    {
        base.Choosed();
        if (!MainMenuController.Ins.MainMenu.activeSelf)
        {
            GameMenuController.Ins.SwitchLabeMenu();
        }
    }
    /// <summary>
    /// Only Laboratory to Laboratory2 and Laboratory2 to Laboratory3 are mapped; any other lab
    /// leaves Next null.
    /// </summary>
    public void NextLab()
    {
        Constraction Next = null;
        foreach (var Construct in Main.Ins.Constractions)
        {
            if (Base.name == "Laboratory" && Construct.name == "Laboratory2")
            {
                Next = Construct;
            }
            if (Base.name == "Laboratory2" && Construct.name == "Laboratory3")
            {
                Next = Construct;
            }
        }
        // The new lab is spawned at this lab's position and rotation under the building folder
        // before this one is removed.
        Instantiate(Next.FinalPref, transform.position, transform.rotation, Main.Ins.BuildingFolder.transform);
        Main.Ins.DestroySot(this, true, false);
    }
}
