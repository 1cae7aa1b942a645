/*
 * Drives the research menu and the lab through Host commands and through direct calls on
 * CardsControl, ResearchesMenuOpenClosed and OpenResearchButton. It checks card stages, lab
 * inputs, stat multipliers, the lock between endings and saved flags. The helpers build a lab at
 * once, find a card by name and run a card to Researched by filling the lab with a cheat and
 * polling. The F5 and F9 keys are pressed around checks to show which values survive a save and a
 * load.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using StandIn;
using TMPro;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;
using Stage = ResearchesCards.CardStage;

/// <summary>J13 research and J14 endings, and the rules beneath them: a card's stages, the
/// multipliers on the Add stats, the endings' lock once one is chosen and the end buttons shown
/// from their flag.</summary>
public class ResearchTests : Fresh
{

    /// <summary>
    /// Shift is released after the key, so later keys act normally.
    /// </summary>
    static void Cheat(string key)
    {
        Host.Execute("hold LeftShift");
        Host.Execute("key " + key);
        Host.Execute("release LeftShift");
    }

    static void Wait(Func<bool> until, float seconds)
    {
        // Polls every 0.5 s until the condition holds or the time is spent. With seconds = 12 that
        // is at most 24 waits. The loop never fails by itself, so callers assert afterwards.
        for (float t = 0; t < seconds && !until(); t += 0.5f) Host.Wait(0.5f);
    }

    /// <summary>Builds the laboratory at once (Shift+F3) from the colony tab on the first free cell,
    /// and opens its panel from the HUD (SwitchLabeMenu).</summary>
    static LabProdaction BuildLab()
    {
        // The instant-build cheat comes first. Then the build menu opens, and the button whose
        // tooltip header key is "LaboratoryHeader" is pressed.
        Cheat("F3");
        Host.Execute("click right");
        Host.Execute("press ColonyTab");
        Host.Press(TabGroup.Ins.CustomPan.GetComponentsInChildren<ToolTipTrigger>().First(t => t.Header.key == "LaboratoryHeader").gameObject);
        // Each plain Sota cell is tried in turn. The mouse moves to the cell's screen point, and
        // the cell is skipped if something else is under the mouse or building is not allowed
        // there.
        foreach (var cell in Main.Ins.Sots.Where(s => s && s.Base.name == "Sota").ToList())
        {
            var s = Camera.main.WorldToScreenPoint(cell.transform.position);
            Host.Execute(FormattableString.Invariant($"mouse {s.x:0} {s.y:0}"));
            Host.Wait(0.04f);
            if (Host.Under() != cell.gameObject || !Main.Ins.BuildingAllow) continue;
            Host.Execute("click");
            Host.Wait(0.1f);
            // The panel is opened right after placing, and its first opening shows the laboratory
            // tutorial, which the TutorialButton press dismisses.
            Host.Execute("press ClosedMenuBatton2");
            Host.Execute("press TutorialButton");
            return LabProdaction.Ins;
        }
        throw new Exception("no free place for the laboratory");
    }

    /// <summary>
    /// Single fails if no card, or more than one card, has the name.
    /// </summary>
    static CardsControl Card(string name) => CardsPull.ins.CcPul.Single(c => c.Card.name == name);

    /// <summary>Starts a card from its button, fills the lab (Shift+F1) and waits for its end.</summary>
    static void Research(string name)
    {
        var cc = Card(name);
        // The reply from Execute must be empty for the press to count.
        Assert.Equal("", Host.Execute("press " + name + "/ReadyRes/StartResButton"));
        // New-era cards are researched as soon as they start, so no filling or waiting is needed.
        if (cc.NewEra) { Host.Wait(0.1f); return; }
        Cheat("F1");
        // Waits the card's research time plus a 5 s margin, then asserts the stage.
        Wait(() => cc.Card.Stage == Stage.Researched, cc.Card.TimeResearch + 5);
        Assert.Equal(Stage.Researched, cc.Card.Stage);
    }

    // =============================================================================================
    // The jobs
    // =============================================================================================

    [Fact]
    public void J13_ACardsResourcesAreBroughtByBeesItCountsDownOverASaveAndLoadAndAppliesItsEffects()
    {
        Play();
        var lab = BuildLab();
        var screen = Host.Screen();
        // Only the WorkerBees card can start; SchoolOpen shows its not-ready page, and
        // QueenUpgrade is not on screen at all.
        Assert.Contains("button Canvas/ResearchesMenu/Lvl1ResearchPanel/WorkerBees/ReadyRes/StartResButton", screen);
        Assert.Contains("Lvl1ResearchPanel/SchoolOpen/NotReady", screen);
        Assert.DoesNotContain("QueenUpgrade", screen);

        // The button points the lab's first input at honey; the other cards wait.
        Host.Execute("press WorkerBees/ReadyRes/StartResButton");
        // Starting a card moves it to CollectingResources. The lab's first input is pointed at
        // honey (Med) and left open, the other two inputs are stopped, and the other start buttons
        // turn non-interactable.
        var card = Card("WorkerBees").Card;
        Assert.Equal(Stage.CollectingResources, card.Stage);
        Assert.Equal(Main.StoreType.Med, lab.StorageIn[0].type);
        Assert.False(lab.StorageIn[0].Stop);
        Assert.True(lab.StorageIn[1].Stop && lab.StorageIn[2].Stop);
        Assert.Contains("RagweedOpen/ReadyRes/StartResButton (not interactable)", Host.Screen());

        // Bees bring the honey from the hive's store; then the countdown runs.
        Wait(() => card.Stage == Stage.Research, 60);
        Assert.Equal(Stage.Research, card.Stage);
        // After 3 s of countdown the remaining time is read at the F5 save. After the F9 load it
        // must lie between that value and 0.6 s below it, the slack covering the 0.5 s wait; for
        // example, 7.0 saved allows 6.4 to 7.0.
        Host.Wait(3);
        Host.Execute("key F5");
        float saved = card.RemainingTime;
        Host.Wait(2);
        Host.Execute("key F9");
        Host.Wait(0.5f);
        // The card is looked up again after the load.
        card = Card("WorkerBees").Card;
        Assert.Equal(Stage.Research, card.Stage);
        Assert.InRange(card.RemainingTime, saved - 0.6f, saved);
        // The timer shows whole seconds by int truncation, so 6.8 is shown as 6.
        Assert.Contains("WorkerBees/Research/TextTimer: " + (int)card.RemainingTime, Host.Screen());

        Wait(() => card.Stage == Stage.Researched, 12);
        Assert.Equal(Stage.Researched, card.Stage);
        // The effects: IdleBee's SpeedAdd is 1.25 times its Speed, and live bees of that card take
        // HealthAdd as MaxHp. SchoolOpen becomes ready, QueenUpgrade becomes Next, and the bee
        // branch counts 1 of 6.
        var idle = Main.Ins.Bes.First(b => b.name == "IdleBee");
        Assert.Equal(idle.Speed * 1.25f, idle.SpeedAdd, 3);
        Assert.All(Waves.Wav.AllBee.Where(h => h.BeeCard == idle), h => Assert.Equal(idle.HealthAdd, h.MaxHp));
        Assert.Equal(Stage.ReadyRes, Card("SchoolOpen").Card.Stage);
        Assert.Equal(Stage.Next, Card("QueenUpgrade").Card.Stage);
        Assert.Equal(1, ResearchesMenuOpenClosed.ins.CountResearchBee);
        Assert.Equal("1/6", ResearchesMenuOpenClosed.ins.CountResearchBeeText.text);
        screen = Host.Screen();
        Assert.Contains("WorkerBees/Researched/Text: Researched", screen);
        Assert.Contains("button Canvas/ResearchesMenu/Lvl1ResearchPanel/SchoolOpen/ReadyRes/StartResButton\n", screen);
        // With nothing to research, the lab waits and shows its warning effect.
        Assert.True(LabProdaction.Ins.WaitForResearch && LabProdaction.Ins.WarningVFX.activeSelf);

        // The next card is started and stopped: the lab's inputs close again.
        Host.Execute("press SchoolOpen/ReadyRes/StartResButton");
        Assert.False(LabProdaction.Ins.StorageIn[0].Stop);
        Host.Execute("press SchoolOpen/Research/StopResearch");
        Assert.Equal(Stage.ReadyRes, Card("SchoolOpen").Card.Stage);
        Assert.All(LabProdaction.Ins.StorageIn, s => Assert.True(s.Stop));
        Assert.Contains("button Canvas/ResearchesMenu/Lvl1ResearchPanel/RagweedOpen/ReadyRes/StartResButton\n", Host.Screen());
        NoErrors();
    }

    [Fact]
    public void J14_AWholeBranchOpensItsEndingWhichSavesPlaysItsVideoShowsTheEndPanelAndContinuePlaysOn()
    {
        Play();
        BuildLab();
        // Level2 turns the lab into Laboratory2, and only one LabProdaction remains.
        foreach (var n in new[] { "BallistaUpgrade", "GunsOpen", "BellOpen", "Level2" }) Research(n);
        Assert.Equal("Laboratory2", LabProdaction.Ins.Base.name);
        Assert.Single(Object.FindObjectsOfType<LabProdaction>());
        Host.Execute("press OpenLvl2");
        foreach (var n in new[] { "HornetCall", "RetreatOpen", "Level3" }) Research(n);
        Assert.Equal("Laboratory3", LabProdaction.Ins.Base.name);
        // Level3 starts the new era and swaps the hive atlas's base colour texture for NextAtlas.
        Assert.True(Main.Ins.NewEpoch);
        Assert.Same(PaintSots.Ins.NextAtlas, PaintSots.Ins.GreatAtlas.GetTexture("_BaseColorMap"));
        Host.Execute("press OpenLvl3");
        // The ending panel's button appears only after TheEnd is researched.
        Assert.DoesNotContain("OpenTheEnd", Host.Screen());
        foreach (var n in new[] { "HornetCall2", "TheEnd" }) Research(n);

        Host.Execute("press OpenTheEnd");
        var screen = Host.Screen();
        // The military branch at 6/6 offers its ending, and the bee ending is not shown.
        Assert.Contains("button Canvas/ResearchesMenu/TheEndResearchPanel/MilitaryEndOpen", screen);
        Assert.Contains("CountResearchMilitaryText: 6/6", screen);
        Assert.DoesNotContain("BeeEndOpen", screen);

        var menu = ResearchesMenuOpenClosed.ins;
        // Choosing the ending writes the save file under DataPath/saves, plays the military video
        // and hides the other endings' buttons.
        Host.Execute("press MilitaryEndOpen");
        Assert.True(File.Exists(Path.Combine(DataPath, "saves", "GameSave.save")));
        Assert.Same(menu.MilitaryVideo, menu.videoPlayer.clip);
        Assert.True(menu.videoPlayer.isPlaying);
        Assert.False(menu.BeeEndOpen.activeSelf || menu.BeeEndClosed.activeSelf || menu.ConstractionEndClosed.activeSelf);
        // The end panel appears within 1.5 s with the game paused, and the video player is hidden
        // once the clip's length has passed.
        Host.Wait(1.5f);
        Assert.Contains("EndPanel/EndPanelContinue", Host.Screen());
        Assert.Equal(0, Time.timeScale);
        Host.Wait((float)menu.MilitaryVideo.length);
        Assert.False(menu.videoPlayer.gameObject.activeSelf);

        // Continue closes the end panel and restores Main.Ins.GameSpeed.
        Host.Execute("press EndPanelContinue");
        Host.Wait(1);
        Assert.False(MainMenuController.Ins.EndPanel.activeSelf);
        Assert.Equal(Main.Ins.GameSpeed, Time.timeScale);
        NoErrors();
    }

    // =============================================================================================
    // The rules beneath
    // =============================================================================================

    [Fact]
    public void ACardShowsOnePagePerStageAndAResearchOpensTheNextCardsTwoStepsAhead()
    {
        Play();
        BuildLab();
        var cc = Card("RagweedOpen");
        var next = Card("FactoryUpgrade");
        var after = Card("ResearchSpeed");
        GameObject[] Pages(CardsControl c) => new[] { c.NotReady, c.ReadyRes, c.Research, c.Researched };
        // Asserts that exactly the given page of the four is active; for ReadyRes that is false,
        // true, false, false.
        void Shows(CardsControl c, GameObject page) => Assert.Equal(Pages(c).Select(p => p == page), Pages(c).Select(p => p.activeSelf));

        // Two steps ahead of RagweedOpen, ResearchSpeed is hidden, while the next card,
        // FactoryUpgrade, shows its not-ready page.
        Assert.False(after.gameObject.activeSelf);
        Shows(next, next.NotReady);
        Shows(cc, cc.ReadyRes);

        // Starting shows the Research page with all needed resource icons and no timer, and points
        // the lab's first two inputs at wax and pollen (Vosk, Pilca).
        cc.ActivateResearch();
        Shows(cc, cc.Research);
        Assert.All(cc.ResIcon2, i => Assert.True(i.gameObject.activeSelf));
        Assert.False(cc.TextTimer.gameObject.activeSelf);
        Assert.Equal(2, cc.ResIcon1.Count);
        Assert.Equal(new[] { Main.StoreType.Vosk, Main.StoreType.Pilca }, LabProdaction.Ins.StorageIn.Take(2).Select(s => s.type));

        // Once filled, the countdown starts: the resource icons hide, the timer shows, and the
        // lab's TimeProd equals the card's research time.
        Cheat("F1");
        Host.Wait(1);
        Assert.Equal(Stage.Research, cc.Card.Stage);
        Assert.All(cc.ResIcon2, i => Assert.False(i.gameObject.activeSelf));
        Assert.True(cc.TextTimer.gameObject.activeSelf);
        Assert.Equal(cc.Card.TimeResearch, LabProdaction.Ins.TimeProd);

        // At the end the next card becomes ready, the card after it becomes Next with its
        // not-ready page, and the ragweed factory opens.
        Wait(() => cc.Card.Stage == Stage.Researched, cc.Card.TimeResearch + 2);
        Shows(cc, cc.Researched);
        Shows(next, next.ReadyRes);
        Assert.Equal(Stage.Next, after.Card.Stage);
        Shows(after, after.NotReady);
        Assert.True(Main.Ins.Constractions.First(c => c.name == "RagweedFactory").Opened);

        // A new-era card needs nothing: started, it is researched at once.
        var era = Card("Level2");
        // Level2 is forced to ReadyRes and refreshed, so starting it goes straight to Researched
        // and opens the level-2 buttons.
        era.Card.Stage = Stage.ReadyRes;
        era.RefreshStage();
        era.ActivateResearch();
        Shows(era, era.Researched);
        Assert.True(OpenResearchButton.ins.OpenLVL2ResearchButtons);

        // Hidden again, a card leaves the menu.
        after.Card.Stage = Stage.hidden;
        after.Load();
        Assert.False(after.gameObject.activeSelf);
        NoErrors();
    }

    [Fact]
    public void ACardMultipliesTheAddStatsOfItsBeesBuildingsFactoriesTurretsQueenAndResearch()
    {
        Play();
        BuildLab();
        var idle = Main.Ins.Bes.First(b => b.name == "IdleBee");
        var wax = Main.Ins.Constractions.First(c => c.name == "WaxFactory");
        var ballista = Main.Ins.Constractions.First(c => c.name == "Ballista");
        // Base values are recorded before the cards apply their multipliers.
        float speed = idle.SpeedAdd, health = idle.HealthAdd, cost = idle.CostAdd[0].count, time = wax.TimeProdAdd,
            hp = wax.MaxHPAdd, take = wax.ResourcesProdAdd[0].count, range = ballista.ShootingDistanceMaxAdd, reload = ballista.CooldownTimeAdd;
        var queen = Waves.Wav.Queen;
        float queenHp = queen.MaxHp;
        float eggs = queen.GetComponent<King>().cooldownegg;

        // CardOpenResearch applies a card's effects directly, without the lab.
        Card("WorkerBees").CardOpenResearch();
        Card("FactoryUpgrade").CardOpenResearch();
        Card("BallistaUpgrade").CardOpenResearch();
        Card("QueenUpgrade").CardOpenResearch();
        Card("ResearchSpeed").CardOpenResearch();

        // Speeds, building HP and turret range grow by 1.25, health and queen HP by 1.5, and
        // costs, times, cooldowns and inputs shrink to 0.8. For example, an input count of 10
        // becomes 8.
        Assert.Equal(speed * 1.25f, idle.SpeedAdd, 3);
        Assert.Equal(health * 1.5f, idle.HealthAdd, 3);
        Assert.Equal(cost * 0.8f, idle.CostAdd[0].count, 3);
        Assert.All(Main.Ins.Bees.Where(b => b.Base == idle), b => Assert.Equal(idle.SpeedAdd, b.beeFly.Speed));
        Assert.Equal(time * 0.8f, wax.TimeProdAdd, 3);
        Assert.Equal(hp * 1.25f, wax.MaxHPAdd, 3);
        Assert.Equal(take * 0.8f, wax.ResourcesProdAdd[0].count, 3);
        Assert.Equal(range * 1.25f, ballista.ShootingDistanceMaxAdd, 3);
        Assert.Equal(reload * 0.8f, ballista.CooldownTimeAdd, 3);
        Assert.Equal(queenHp * 1.5f, queen.MaxHp, 3);
        Assert.Equal(eggs * 0.8f, queen.GetComponent<King>().cooldownegg, 3);
        // ResearchSpeed sets every card's ReserchSpeed to 0.8, and the five cards are counted
        // across the three branch counters.
        Assert.All(CardsPull.ins.CcPul, c => Assert.Equal(0.8f, c.ReserchSpeed, 3));
        Assert.Equal(5, ResearchesMenuOpenClosed.ins.CountResearchMilitary + ResearchesMenuOpenClosed.ins.CountResearchBee + ResearchesMenuOpenClosed.ins.CountResearchConstraction);

        // The hive's cells take their multiplied health at once.
        var wall = Main.Ins.Constractions.First(c => c.name == "Sota");
        Card("StrongCells").CardOpenResearch();
        Assert.All(Waves.Wav.AllBuild.Where(h => h.BuildCard == wall), h => Assert.Equal(wall.MaxHPAdd, h.MaxHp));

        // A faster research runs for 80% of its time, and a load keeps the time it has left.
        var cc = Card("RagweedOpen");
        cc.ActivateResearch();
        Cheat("F1");
        Host.Wait(1.5f);
        // The lab runs for 0.8 of the research time; a 30 s card takes 24 s.
        Assert.Equal(cc.Card.TimeResearch * 0.8f, LabProdaction.Ins.TimeProd, 3);
        Host.Execute("key F5");
        float left = cc.Card.RemainingTime;
        // About 1.5 s after filling, a 24 s run has between 22 and 23 s left. The load must keep
        // that value, less at most 0.6 s.
        Assert.InRange(left, cc.Card.TimeResearch * 0.8f - 2, cc.Card.TimeResearch * 0.8f - 1);
        Host.Execute("key F9");
        Host.Wait(0.5f);
        Assert.InRange(cc.Card.RemainingTime, left - 0.6f, left);
        NoErrors();
    }

    [Fact]
    public void OnceAnEndingIsChosenTheOthersLockAndStayLockedOverALoad()
    {
        Play();
        BuildLab();
        var menu = ResearchesMenuOpenClosed.ins;
        // With counts of 6, 6 and 5, two endings open, and the construction ending shows closed at
        // 5/6.
        menu.CountResearchMilitary = 6;
        menu.CountResearchBee = 6;
        menu.CountResearchConstraction = 5;
        menu.UpdateCount();
        Assert.True(menu.MilitaryEndOpen.activeSelf && menu.BeeEndOpen.activeSelf && menu.ConstractionEndClosed.activeSelf);
        Assert.False(menu.ConstractionEndOpen.activeSelf);
        Assert.Equal("5/6", menu.CountResearchConstractionText.text);

        // After the bee ending is chosen, only its button shows, and neither button of the other
        // endings comes back even when construction reaches 6.
        menu.OpenTheEnd();
        Host.Execute("press BeeEndOpen");
        Assert.True(menu.ChosenBeeEnding);
        Assert.Same(menu.BeeVideo, menu.videoPlayer.clip);
        void Locked()
        {
            Assert.True(menu.BeeEndOpen.activeSelf);
            Assert.False(menu.MilitaryEndOpen.activeSelf || menu.MilitaryEndClosed.activeSelf);
            Assert.False(menu.ConstractionEndOpen.activeSelf || menu.ConstractionEndClosed.activeSelf);
        }
        Locked();
        menu.CountResearchConstraction = 6;
        menu.UpdateCount();
        Locked();

        // The ending was saved with the choice: a load keeps the lock.
        menu.ChosenBeeEnding = false;
        menu.UpdateCount();
        Assert.True(menu.MilitaryEndOpen.activeSelf);
        Host.Execute("key F9");
        Host.Wait(0.5f);
        Assert.True(menu.ChosenBeeEnding);
        Locked();
        NoErrors();
    }

    [Fact]
    public void TheEndButtonsShowFromTheirFlagAlsoAfterALoad()
    {
        Play();
        var open = OpenResearchButton.ins;
        // Single requires exactly one end button.
        var end = open.TheEndResearchButtons.Single();
        Assert.False(end.activeSelf);
        // OpenButton shows the button from the flag. The flag is true at the F5 save and cleared
        // afterwards, so after the F9 load the flag and the button both come back.
        open.OpenTheEndResearchButtons = true;
        open.OpenButton();
        Assert.True(end.activeSelf);
        Host.Execute("key F5");
        open.OpenTheEndResearchButtons = false;
        open.OpenButton();
        Assert.False(end.activeSelf);
        Host.Execute("key F9");
        Host.Wait(0.5f);
        Assert.True(open.OpenTheEndResearchButtons);
        Assert.True(end.activeSelf);
        NoErrors();
    }
}
