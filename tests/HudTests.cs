/*
 * Drives the game through Host commands (press, click, key, hold, hover, wait) and checks the
 * outcome either in the text dump from Host.Screen or on singletons such as Main.Ins,
 * GameMenuController.Ins and Waves.Wav. Each test starts from Play or from NewGame, and most end
 * with NoErrors. The helpers above the tests turn repeated command sequences into single calls.
 * The first three tests walk through whole jobs, and the rest pin down one rule each. Many checks
 * rest on waits of set length, because tutorial steps and counter flashes are timed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using StandIn;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>J22 speed and modes, J23 tutorials, J24 tooltips and HUD, through the start's commands.</summary>
public class HudTests : Fresh
{

    /// <summary>
    /// Assertions compare against the localised text the player sees, not the key, so they hold
    /// whatever language is loaded.
    /// </summary>
    static string L(string key) => Localisation.GetLocalisedValue(key);
    /// <summary>
    /// This is a plain substring search of the whole screen dump, so a short text also matches
    /// inside longer lines.
    /// </summary>
    static bool Shows(string text) => Host.Screen().Contains(text);
    /// <summary>
    /// Builds the exact "panel/child: text" line the dump uses for the tutorial text. For example,
    /// Says("Tutorial3") looks for "TutorialPanel/TutorialText: " followed by L("Tutorial3").
    /// </summary>
    static bool Says(string key) => Shows("TutorialPanel/TutorialText: " + L(key));
    static GameMenuController Menu => GameMenuController.Ins;

    /// <summary>A new game up to the start tutorial's first step.</summary>
    static void NewGame()
    {
        Host.Start();
        // The waits between presses give the menu, the comic and its slides time to appear before
        // their buttons are pressed; the last wait lets the first tutorial step show.
        Host.Wait(0.5f);
        Host.Execute("press NewGameButton");
        Host.Wait(2);
        Host.Execute("press NextSlideButton");
        Host.Execute("press EndComicsButton");
        Host.Wait(1);
    }

    /// <summary>Clicks n free slots (slot mode must be on).</summary>
    static void ClickSlots(int n)
    {
        // A copy of Main.Ins.Slots is looped over, so the loop is not disturbed if a click changes
        // the list.
        foreach (var slot in Main.Ins.Slots.ToList())
        {
            if (n == 0) return;
            // Destroyed slots, which Unity's bool conversion reports as false, are skipped, as are
            // slots the mouse cannot be put over.
            if (!slot || !PointAt(slot)) continue;
            Host.Execute("click");
            n--;
        }
        // Fails if fewer than n slots could be clicked. Asking for 3 with only 2 reachable leaves
        // n at 1.
        Assert.Equal(0, n);
    }

    /// <summary>The command path of a menu button: its panel and its place among the same names.</summary>
    static string PathTo(GameObject go)
    {
        var p = go.transform.parent;
        // k is a 1-based position among active siblings of the same name, matching the "#k" suffix
        // the commands use, as in "BuildPan/BuildButton(Clone)#2". Inactive siblings are left out
        // so hidden copies do not shift the count.
        int k = p.Cast<Transform>().Where(t => t.name == go.name && t.gameObject.activeInHierarchy).ToList().IndexOf(go.transform) + 1;
        return p.name + "/" + go.name + "#" + k;
    }

    /// <summary>A placed construction site finishes, as BuildingObject ends it (Main.Build(..., 3)).</summary>
    static GameObject Finish(string name)
    {
        // The site is found by its Base name and finished through Main.Ins.Build with 3. After a
        // short wait the finished object is returned: the SotaSpec with that Base that is not
        // itself a BuildingScr. First throws if either search finds nothing.
        var site = Object.FindObjectsOfType<BuildingScr>().First(b => b.Base.name == name);
        Main.Ins.Build(site.Base, site.transform, 3);
        Host.Wait(0.1f);
        return Object.FindObjectsOfType<SotaSpec>().First(s => s.Base.name == name && !(s is BuildingScr)).gameObject;
    }

    // =============================================================================================
    // The jobs
    // =============================================================================================

    [Fact]
    public void J22_SpeedButtonMenusModesAndCheats()
    {
        Play();
        Host.Execute("press GameSpeed");
        // One press moves the speed from 1 to 2, and Time.timeScale follows it.
        Assert.Equal(2, Time.timeScale);
        Assert.Contains("GameSpeed/Speed2/Text: x2", Host.Screen());
        var t = Engine.ScaledTime;
        Host.Wait(1);
        // At timeScale 2, one waited second advances Engine.ScaledTime by about 2, checked to one
        // decimal place.
        Assert.Equal(2, Engine.ScaledTime - t, 1);

        // A right click opens the game menu and hides the closed-menu button. Escape closes the
        // menu, and that button opens it again.
        Host.Execute("click right");
        Assert.True(Menu.GameMenu.activeSelf);
        Assert.False(Menu.ClosedMenuBatton1.activeSelf);
        Host.Execute("key Escape");
        Assert.False(Menu.GameMenu.activeSelf);
        Host.Execute("press ClosedMenuBatton1");
        Assert.True(Menu.GameMenu.activeSelf);

        // Slots appear only while Control is held, and the eraser is on only while Alt is held;
        // each is cleared on release.
        Host.Execute("hold LeftControl");
        Host.Wait(0.1f);
        Assert.NotEmpty(Host.Objects("Slot(Clone)"));
        Host.Execute("release LeftControl");
        Assert.Empty(Main.Ins.Slots);
        Host.Execute("hold LeftAlt");
        Assert.True(Main.Ins.RubberMode);
        Host.Execute("release LeftAlt");
        Assert.False(Main.Ins.RubberMode);

        int bees = Main.Ins.Bees.Count;
        // With Shift held, the function keys act as cheats. Together they fill every storage to
        // RealMax, add one bee, turn on instant building and open every construction.
        Host.Execute("hold LeftShift");
        Host.Execute("key F6");
        Host.Execute("key F1");
        Host.Execute("key F3");
        Host.Execute("key F2");
        Host.Execute("release LeftShift");
        Assert.All(Main.Ins.Storages, s => Assert.Equal(s.RealMax, s.current));
        Assert.Equal(bees + 1, Main.Ins.Bees.Count);
        Assert.True(Main.Ins.MomentalBuilding);
        Assert.All(Main.Ins.Constractions, c => Assert.True(c.Opened));
        NoErrors();
    }

    [Fact]
    public void J23_StartTutorialStepsOnAsThePlayerDoesWhatItAsksAndTheHelpPagesStep()
    {
        NewGame();
        Assert.True(Says("Tutorial1"));
        // The CubeOffStep4 object stays in the scene until step 5.
        Assert.NotEmpty(Host.Objects("CubeOffStep4"));
        // The wave timer text is captured here so the test can show that it stays frozen for the
        // whole tutorial and changes only after the tutorial ends.
        var timer = Waves.Wav.TimerText.text;
        Assert.Contains("ButtonSkip (not interactable)", Host.Screen());

        Host.Execute("press TutorialButton");
        Assert.True(Says("Tutorial2"));
        // Steps 2 to 4 each move on only after their own input (W, a scroll, Q) followed by a
        // short delay, which the 2.1 s waits cover.
        Host.Execute("key W");
        Host.Wait(2.1f);
        Assert.True(Says("Tutorial3"));
        Host.Execute("scroll 0.1");
        Host.Wait(2.1f);
        Assert.True(Says("Tutorial4"));
        Host.Execute("key Q");
        Host.Wait(2.1f);
        Assert.True(Says("Tutorial5"));
        Assert.Empty(Host.Objects("CubeOffStep4"));
        // A right click, holding Control and three clicked slots move the tutorial through steps
        // 6, 7 and 8.
        Host.Execute("click right");
        Assert.True(Says("Tutorial6"));
        Host.Execute("hold LeftControl");
        Host.Wait(0.1f);
        Assert.True(Says("Tutorial7"));
        ClickSlots(3);
        Host.Execute("release LeftControl");
        Assert.True(Says("Tutorial8"));
        // Step 8 moves on by time alone. Together with the other tutorial test, which still sees
        // step 8 after 14.5 s and step 9 one second later, this puts its length between 14.5 and
        // 15.1 s.
        Host.Wait(15.1f);
        Assert.True(Says("Tutorial9"));
        // Placing a wax factory from the production tab moves to step 10, and the wave timer is
        // still frozen.
        PlaceFromMenu("ProductionTab", "WaxFactory");
        Host.Wait(0.1f);
        Assert.True(Says("Tutorial10"));
        Assert.Equal(timer, Waves.Wav.TimerText.text);

        // Steps 11 to 16 move on with the button alone.
        for (int step = 11; step <= 16; step++)
        {
            Host.Execute("press TutorialButton");
            Assert.True(Says("Tutorial" + step), "step " + step);
        }
        Assert.Contains(L("Gotit"), Host.Screen());
        // The last press closes the panel, removes every CubeOff object, stores TutorialStart = 1
        // in PlayerPrefs, restarts the wave timer and makes the skip button interactable.
        Host.Execute("press TutorialButton");
        Host.Wait(1);
        Assert.False(Shows("TutorialPanel"), Host.Screen());
        Assert.Empty(Host.Objects("CubeOff"));
        Assert.Equal(1, PlayerPrefs.GetInt("TutorialStart"));
        Assert.NotEqual(timer, Waves.Wav.TimerText.text);
        Assert.True(Waves.Wav.ButtonSkip.interactable);

        // The help pages pause the game at timeScale 0. NextPage goes through three pages, and a
        // third NextPage closes them and restores Main.Ins.GameSpeed.
        Host.Execute("press TutorMenuButton");
        Host.Wait(0.1f);
        Assert.Contains("TutorMenu/First/Text: " + L("TutorPage1"), Host.Screen());
        Assert.Equal(0, Time.timeScale);
        Host.Execute("press NextPage");
        Host.Wait(0.1f);
        Assert.Contains("TutorMenu/Second/Text: " + L("TutorPage2"), Host.Screen());
        Host.Execute("press NextPage");
        Host.Wait(0.1f);
        Assert.Contains("TutorMenu/Third/Text: " + L("TutorPage3"), Host.Screen());
        Host.Execute("press NextPage");
        Assert.False(Shows("Canvas/TutorMenu/"));
        Assert.Equal(Main.Ins.GameSpeed, Time.timeScale);
        NoErrors();
    }

    [Fact]
    public void J24_TooltipsOfBuildStopAndInfoButtonsAndTheHudCountersWithTheirBoldFlash()
    {
        Play();
        Host.Execute("press ClosedMenuBatton1");
        Host.Execute("press ProductionTab");
        // The first build button in the production tab is the wax factory's, so hovering it shows
        // that header and content. Leaving removes the tooltip from the screen.
        Host.Execute("hover BuildButton(Clone)");
        var screen = Host.Screen();
        Assert.Contains("ToolTip/header: " + L("WaxFactoryHeader"), screen);
        Assert.Contains("ToolTip/content: " + L("WaxFactoryContent"), screen);
        Host.Execute("leave BuildButton(Clone)");
        Assert.DoesNotContain("ToolTip", Host.Screen());

        // Clicking a storage that is not an egg store opens its BuildPan. There the first button
        // shows the info tooltip and the second (#2) shows the stop tooltip.
        Assert.True(Main.Ins.Storages.Any(s => s.type != Main.StoreType.Egg && PointAt(s.gameObject)));
        Host.Execute("click");
        Host.Execute("hover BuildPan/BuildButton(Clone)");
        Assert.Contains("ToolTip/header: " + L("InfoResHeader"), Host.Screen());
        Host.Execute("hover BuildPan/BuildButton(Clone)#2");
        Assert.Contains("ToolTip/header: " + L("StopHeader"), Host.Screen());
        Assert.Contains("ToolTip/content: " + L("StopContent"), Host.Screen());
        Host.Execute("leave BuildPan/BuildButton(Clone)#2");
        Assert.False(ToolTip.T.gameObject.activeSelf);

        screen = Host.Screen();
        // The counters read current/cap, with caps of 400 cells and 250 bees at the start.
        Assert.Contains("HUD/WavesPanel/TimerText: 0", screen);
        Assert.Contains("HUD/SotaNumber: " + Main.Ins.RealSots.Count + "/400", screen);
        Assert.Contains("HUD/BeeNumber: " + Main.Ins.Bees.Count + "/250", screen);
        // At the cell cap a slot's click only flashes the counter bold for 0.2 s.
        Main.Ins.MaxSots = Main.Ins.RealSots.Count;
        Host.Execute("hold LeftControl");
        Host.Wait(0.1f);
        ClickSlots(1);
        var counter = MainMenuController.Ins.SotaNumber;
        // The click adds no cell, so the count stays at the cap. The bold style is back to normal
        // 0.3 s later.
        Assert.Equal(FontStyles.Bold, counter.fontStyle);
        Assert.Equal(Main.Ins.MaxSots, Main.Ins.RealSots.Count);
        Host.Wait(0.3f);
        Assert.Equal(FontStyles.Normal, counter.fontStyle);
        Host.Execute("release LeftControl");

        // At the bee cap a queue button of the kindergarten flashes the bee counter.
        Host.Execute("hold LeftShift");
        // The instant-build cheat is set before placing, so the BeeFactory is found as a finished
        // SotaSpecProdaction rather than as a site.
        Host.Execute("key F3");
        Host.Execute("release LeftShift");
        PlaceFromMenu("ColonyTab", "BeeFactory");
        Assert.True(PointAt(Object.FindObjectsOfType<SotaSpecProdaction>().First(p => p.Base.name == "BeeFactory").gameObject));
        Host.Execute("click");
        // The bee cap is lowered to the current count only after the panel is open, so the next
        // queue press hits the cap.
        Main.Ins.MaxBees = Main.Ins.Bees.Count;
        Host.Execute("press BuildPan/BuildButton(Clone)#2");
        Assert.Equal(FontStyles.Bold, MainMenuController.Ins.BeeNumber.fontStyle);
        Host.Wait(0.3f);
        Assert.Equal(FontStyles.Normal, MainMenuController.Ins.BeeNumber.fontStyle);
        NoErrors();
    }

    // =============================================================================================
    // The rules underneath
    // =============================================================================================

    [Fact]
    public void SpeedCyclesOneTwoThreeAndShowsOnlyItsIcon()
    {
        Play();
        // Starting from speed 1, three presses give 2, 3 and back to 1. Only icon speed-1 is
        // active each time; for example, speed 3 shows icon index 2.
        foreach (var speed in new[] { 2, 3, 1 })
        {
            Host.Execute("press GameSpeed");
            Assert.Equal(speed, Main.Ins.GameSpeed);
            Assert.Equal(speed, Time.timeScale);
            for (int i = 0; i < 3; i++) Assert.Equal(i == speed - 1, Menu.SpeedIcons[i].activeSelf);
        }
        NoErrors();
    }

    [Fact]
    public void ModesSetWithOneClearWithTwoAndToggleWithThree()
    {
        Play();
        // A button's normal alpha marks its mode: 1 means on, 0 means off.
        float Alpha(Button b) => b.colors.normalColor.a;

        // Argument 1 switches a mode on, 2 switches it off and 3 toggles it. The slots themselves
        // appear a little after iteration is set, hence the 0.2 s wait.
        Menu.ChangeSlots(1);
        Assert.True(Main.Ins.iteration);
        Host.Wait(0.2f);
        Assert.NotEmpty(Main.Ins.Slots);
        Assert.Equal(1, Alpha(Menu.SlotsChange));
        // The eraser turns the slots off; slot mode turns the eraser off.
        Menu.RubberChange(1);
        Assert.True(Main.Ins.RubberMode);
        Assert.Equal(1, Alpha(Menu.Rubber));
        Assert.False(Main.Ins.iteration);
        Host.Wait(0.1f);
        Assert.Empty(Main.Ins.Slots);
        Assert.Equal(0, Alpha(Menu.SlotsChange));
        Menu.ChangeSlots(1);
        Assert.False(Main.Ins.RubberMode);
        Assert.Equal(0, Alpha(Menu.Rubber));
        Menu.ChangeSlots(2);
        Assert.False(Main.Ins.iteration);
        Assert.Empty(Main.Ins.Slots);

        // The HUD buttons toggle: a second press undoes the first.
        Host.Execute("press SlotsChange");
        Host.Wait(0.2f);
        Assert.NotEmpty(Main.Ins.Slots);
        Host.Execute("press SlotsChange");
        Assert.Empty(Main.Ins.Slots);
        Host.Execute("press Rubber");
        Assert.True(Main.Ins.RubberMode);
        Host.Execute("press Rubber");
        Assert.False(Main.Ins.RubberMode);

        // ChangeAlarm follows the same 1, 2, 3 scheme; the two toggles flip the alarm on and then
        // off.
        Menu.ChangeAlarm(1);
        Assert.True(Main.Ins.AlarmMode);
        Assert.Equal(1, Alpha(Menu.Alarm));
        Menu.ChangeAlarm(2);
        Assert.False(Main.Ins.AlarmMode);
        Assert.Equal(0, Alpha(Menu.Alarm));
        Menu.ChangeAlarm(3);
        Assert.True(Main.Ins.AlarmMode);
        Assert.Equal(1, Alpha(Menu.Alarm));
        Menu.ChangeAlarm(3);
        Assert.False(Main.Ins.AlarmMode);
        NoErrors();
    }

    [Fact]
    public void TutorialStepsWaitForWhatTheyAskAndAnEndedTutorialDoesNotOpenAgain()
    {
        NewGame();
        // Step 2 has no button, so pressing it on step 1 removes the button from the screen.
        Host.Execute("press TutorialButton");
        Assert.DoesNotContain("TutorialButton", Host.Screen());
        // E is not step 2's input, so the tutorial still says Tutorial2 after the delay. The keys
        // that follow carry steps 2 to 5 through, as reaching step 7 afterwards shows.
        Host.Execute("key E");
        Host.Wait(2.1f);
        Assert.True(Says("Tutorial2"));
        Host.Execute("key RightArrow");
        Host.Wait(2.1f);
        Host.Execute("key V");
        Host.Wait(2.1f);
        Host.Execute("key E");
        Host.Wait(2.1f);
        Host.Execute("click right");
        Host.Execute("hold LeftControl");
        Host.Wait(0.1f);
        Assert.True(Says("Tutorial7"));
        // Two slots are not enough, so the tutorial stays on step 7. The third slot moves it on.
        ClickSlots(2);
        Host.Wait(0.1f);
        Assert.True(Says("Tutorial7"));
        ClickSlots(1);
        Host.Execute("release LeftControl");
        Host.Wait(14.5f);
        Assert.True(Says("Tutorial8"));
        Host.Wait(1);
        Assert.True(Says("Tutorial9"));
        // Step 9 does not end by time: it still shows 2 s later, and the wave's tutorial flag
        // stays on.
        Host.Wait(2);
        Assert.True(Says("Tutorial9"));
        Assert.True(Waves.Wav.tutorial);

        // A finished start tutorial is kept in PlayerPrefs: the next new game skips it.
        Tutorial.ins.TutorialEnd();
        NewGame();
        Assert.False(Shows("TutorialPanel"));
        Assert.False(Waves.Wav.tutorial);
        Assert.True(Waves.Wav.ButtonSkip.interactable);
        NoErrors();
    }

    [Fact]
    public void SideTutorialsOpenOnceEachAtTheirBuildings()
    {
        Play();
        // The first opening of the research menu shows the laboratory tutorial. After it is
        // dismissed, later openings show the menu with no tutorial.
        Host.Execute("press ClosedMenuBatton2");
        Assert.True(Says("TutorialLaboratory"));
        Host.Execute("press TutorialButton");
        Assert.False(Shows("TutorialPanel"));
        Host.Execute("press ClosedMenuBatton2");
        Host.Execute("press ClosedMenuBatton2");
        Assert.True(Menu.ResearchMenu.activeSelf);
        Assert.False(Shows("TutorialPanel"));
        Host.Execute("press ClosedMenuBatton2");

        Host.Execute("press ClosedMenuBatton1");
        PlaceFromMenu("DefenceTab", "Ballista");
        // Finishing a ballista opens the turret tutorial. Finishing a BeeFactory opens the
        // kindergarten tutorial, whose second step waits for a click on the factory; steps 3 to 5
        // follow by button.
        Finish("Ballista");
        Assert.True(Says("TutorialTurret1"));
        Host.Execute("press TutorialButton");

        PlaceFromMenu("ColonyTab", "BeeFactory");
        var factory = Finish("BeeFactory");
        Assert.True(Says("TutorialKindergarten1"));
        Host.Execute("press TutorialButton");
        Assert.True(PointAt(factory));
        Host.Execute("click");
        Assert.True(Says("TutorialKindergarten2"));
        foreach (var step in new[] { 3, 4, 5 })
        {
            Host.Execute("press TutorialButton");
            Assert.True(Says("TutorialKindergarten" + step));
        }
        Host.Execute("press TutorialButton");
        Assert.False(Shows("TutorialPanel"));

        // The next start remembers the laboratory and the kindergarten.
        Play();
        Host.Execute("press ClosedMenuBatton2");
        Assert.False(Shows("TutorialPanel"));
        // Calling the kindergarten starters directly shows nothing once both have run.
        Tutorial.ins.StartTutorialKindergarten();
        Tutorial.ins.StartTutorialKindergartenTwo();
        Assert.False(Shows("TutorialPanel"));
        NoErrors();
    }

    [Fact]
    public void TooltipColoursEachCostIconByItsResource()
    {
        Play();
        Host.Execute("press ClosedMenuBatton1");
        Host.Execute("press ColonyTab");
        var tip = ToolTip.T;
        // BeeFactory costs wax and honey: icons 0 and 1 take cls[2] (Vosk) and cls[3] (Med).
        Host.Execute("hover " + PathTo(BuildButton("BeeFactory")));
        Assert.Equal(tip.cls[2], tip.CostImages[0].color);
        Assert.Equal(tip.cls[3], tip.CostImages[1].color);
        // Only as many icons are shown as the building has costs: two for the BeeFactory, so the
        // third is hidden.
        Assert.True(tip.CostImages[1].gameObject.activeSelf);
        Assert.False(tip.CostImages[2].gameObject.activeSelf);

        Host.Execute("press ProductionTab");
        // HoneyFactory: wax then pollen (cls[0]).
        Host.Execute("hover " + PathTo(BuildButton("HoneyFactory")));
        Assert.Equal(tip.cls[2], tip.CostImages[0].color);
        Assert.Equal(tip.cls[0], tip.CostImages[1].color);
        Host.Execute("leave " + PathTo(BuildButton("HoneyFactory")));
        // Leaving the button hides every cost icon.
        Assert.All(tip.CostImages, i => Assert.False(i.gameObject.activeSelf));
        NoErrors();
    }
}
