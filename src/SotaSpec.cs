/*
 * Extends Sota with what an owning cell holds: the Slaves list, input storages, one output storage
 * and a Stop state. Start shows the stop effect on top-level objects. Choosed adds a stop button
 * to the build panel and, when TFC is set, takes turret control. Stoping applies the Stop state to
 * the storages, the button and the effect.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.Rendering;

public class SotaSpec : Sota
{
    [Space(10)]
    public List<Sota> Slaves;
    public List<SotaStorage> StorageIn;
    public SotaStorage StorageOut;
    public bool filled;
    public TurretFPSControl TFC;
    public override void Start()
    {


        base.Start();
        // Slave cells skip this, so only the top-level object shows the stop effect.
        if (Master == null || Master == this)
        {
            stopVfx.gameObject.SetActive(Stop);
        }
    }

    public override void Choosed()
    {
        



        base.Choosed();

        GameObject StopButton = Instantiate(TabGroup.Ins.ButtonPref, TabGroup.Ins.BuildPan.transform);

        StopButton.transform.GetChild(0).GetComponent<Image>().sprite = Main.Ins.StopIcon;
        StopButton.transform.GetChild(1).gameObject.SetActive(false);
        bool Status = !Stop;
        Button B = StopButton.transform.GetComponent<Button>();
        ToolTipTrigger TT = StopButton.GetComponent<ToolTipTrigger>();
        TT.Header = "StopHeader";
        TT.Content = "StopContent";
        // The button's normal colour is white while stopped and fully transparent white while
        // running; Stoping repeats this on each click.
        if (Stop)
        {
            ColorBlock CB = B.colors;
            CB.normalColor = Color.white;
            B.colors = CB;
        }
        else
        {
            Color Color = Color.white;
            Color.a = 0;
            ColorBlock CB = B.colors;
            CB.normalColor = Color;
            B.colors = CB;
        }
        // Each click toggles Stop because change is passed as true.
        StopButton.transform.GetComponent<Button>().onClick.AddListener(() => { Stoping(Status, true, B); });
        TabGroup.Ins.Buttons.Add(StopButton);
        if (TFC)
        {
            TFC.TakeControl();
            if (!Tutorial.ins.TutorialTurret)
            {
                Tutorial.ins.StartTutorialTurretTwo();
            }
        }
        // Calls SwitchLabeMenu when the research menu is open at selection.
        if (GameMenuController.Ins.ResearchMenu.activeSelf)
        {
            GameMenuController.Ins.SwitchLabeMenu();
        }
    }
    /// <summary>
    /// With change set Stop toggles, otherwise it takes stop; the state is pushed to every input
    /// storage.
    /// </summary>
    public virtual void Stoping(bool stop, bool change, Button B)
    {
        if (change)
        {
            Stop = !Stop;
        }
        else
        {
            Stop = stop;
        }
        // Each input storage takes the owner's Stop value.
        foreach (var Stor in StorageIn)
        {
            Stor.Stop = Stop;
        }
        if (B != null)
        {
            if (Stop)
            {
                ColorBlock CB = B.colors;
                CB.normalColor = Color.white;
                B.colors = CB;
            }
            else
            {
                Color Color = Color.white;
                Color.a = 0;
                ColorBlock CB = B.colors;
                CB.normalColor = Color;
                B.colors = CB;
            }
        }
        // The stop effect is shown exactly while Stop is true.
        stopVfx.gameObject.SetActive(Stop);
    }

    public override void Enter()
    {


        base.Enter();
    }

    public override void Exit()
    {


        base.Exit();
    }
}
