using System;
using System.Collections.Generic;
using System.Linq;
using StandIn;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>J10 worker bees, J11 production, J12 queen and bees, and the rules beneath them: the
/// storages' Get/Give and their Fresh allowances, Main.FindGet/FindGive, the factory's cost check
/// and the bee factory's queue.</summary>
public class ColonyTests : Fresh
{

    static SotaStorage Storage(string name) => Main.Ins.Storages.First(s => s.Base.name == name && s.Master == null);

    /// <summary>Puts the pointer on a 3D object, waiting a little for a passing bee to clear the view.</summary>
    static bool PointAt(GameObject g) => PointAt(g, 20);

    /// <summary>Builds a construction at once (Shift+F3 once per game) from its tab, on the first
    /// cells where its ghost is green, and returns the final building.</summary>
    static T Build<T>(string tab, string name) where T : SotaSpec
    {
        if (!Main.Ins.MomentalBuilding)
        {
            Host.Execute("hold LeftShift");
            Host.Execute("key F3");
            Host.Execute("release LeftShift");
            Host.Execute("click right");
        }
        PlaceFromMenu(tab, name, 20);
        Host.Wait(0.08f);
        return Object.FindObjectsOfType<T>().First(s => s.Base.name == name);
    }

    /// <summary>Selects a building as the player does: pointer on it, left click.</summary>
    static void Select(SotaSpec building)
    {
        Assert.True(PointAt(building.gameObject));
        Host.Execute("click");
        Assert.Equal(building, Main.Ins.CurentSota);
    }

    static GameObject MenuButton(string headerKey) =>
        TabGroup.Ins.BuildPan.GetComponentsInChildren<ToolTipTrigger>().First(t => t.Header.key == headerKey).gameObject;

    static void Wait(Func<bool> until, float seconds)
    {
        for (float t = 0; t < seconds && !until(); t += 0.5f) Host.Wait(0.5f);
    }

    // =============================================================================================
    // The jobs
    // =============================================================================================

    [Fact]
    public void J10_BeesRestInAlarmThenDigAndCarryWithTheLoadShownAndBuildersRepair()
    {
        Play();
        var pollen = Storage("PilcaStorage");
        float before = pollen.current;

        // The bell (opened by research) turns alarm mode on: every bee rests by the queen.
        OpenResearchButton.ins.OpenBell = true;
        OpenResearchButton.ins.OpenButton();
        Host.Execute("press Alarm");
        Host.Wait(5);
        Assert.True(Main.Ins.AlarmMode);
        Assert.All(Main.Ins.Bees, b => Assert.True(b.beeFly.Chill.Chill));
        Assert.Equal(before, pollen.current);

        // Alarm off: the idle bees dig at the flowers and bring the pollen in their buckets.
        Host.Execute("press Alarm");
        bool carried = false;
        Wait(() => (carried |= Host.Objects("Resource").Contains("/Bucket/Resource")) && pollen.current > before, 40);
        Assert.True(carried);
        Assert.True(pollen.current >= before + 10, pollen.current.ToString());
        Assert.Contains(Main.Ins.Bees, b => !b.beeFly.Chill.Chill);

        // A damaged storage: the builders fly to it and repair it.
        var wax = Storage("VoskStorage");
        wax.hp.Damage(50);
        Assert.Contains(wax.hp.Repair, Main.Ins.BuildProcces);
        Wait(() => wax.hp.hp == wax.hp.MaxHp, 30);
        Assert.Equal(wax.hp.MaxHp, wax.hp.hp);
        Assert.DoesNotContain(wax.hp.Repair, Main.Ins.BuildProcces);
        NoErrors();
    }

    [Fact]
    public void J11_AWaxFactoryFedWithPollenFillsItsWaxStorageAndStopPausesIt()
    {
        Play();
        var factory = Build<SotaSpecFactory>("ProductionTab", "WaxFactory");
        var input = factory.StorageIn.Single();
        var output = factory.StorageOut;
        Assert.Equal(Main.StoreType.Pilca, input.type);
        Assert.Equal(Main.StoreType.Vosk, output.type);

        // Bees bring pollen from the pollen store and from the flowers; a cycle turns 10 into 10 wax.
        Wait(() => output.current >= 10, 60);
        Assert.True(output.current >= 10, output.current.ToString());

        Select(factory);
        Host.Press(MenuButton("StopHeader"));
        Assert.True(factory.Stop && input.Stop);
        Wait(() => !factory.working, 12);
        // Stopped with its pollen in store, it makes nothing more (bees may still take the wax out).
        float made = output.current;
        input.current = input.RealMax;
        for (int i = 0; i < 20; i++)
        {
            Host.Wait(1);
            Assert.False(factory.working);
            Assert.True(output.current <= made);
        }
        Assert.Equal(input.RealMax, input.current);

        Host.Press(MenuButton("StopHeader"));
        Host.Wait(factory.WhaitTime + 0.5f);
        Assert.True(factory.working);
        NoErrors();
    }

    [Fact]
    public void J12_TheQueenLaysEggsTheBeeFactoryMakesAQueuedBeeAndTheQueenOpensTheStats()
    {
        Play();
        var eggs = Main.Ins.Storages.Where(s => s.type == Main.StoreType.Egg && s.CompareTag("Finish")).ToList();
        var factory = Build<SotaSpecProdaction>("ColonyTab", "BeeFactory");
        Select(factory);
        var idle = TabGroup.Ins.BuildPan.GetComponentsInChildren<QueueTrigger>().First(q => q.Name == "IdleBee");
        Host.Press(idle.gameObject);
        Host.Press(idle.gameObject);
        Assert.Equal(new[] { 0, 0 }, factory.Queue);
        Assert.Equal("2", idle.GetComponentInChildren<TextMeshProUGUI>().text);

        // The starting egg makes the first bee; the queen lays the next one in a free egg storage.
        int bees = Main.Ins.Bees.Count;
        bool laid = false;
        float last = eggs.Sum(e => e.current);
        Wait(() =>
        {
            float now = eggs.Sum(e => e.current);
            laid |= now > last;
            last = now;
            return laid && Main.Ins.Bees.Count == bees + 2;
        }, 120);
        Assert.True(laid);
        Assert.Equal(bees + 2, Main.Ins.Bees.Count);
        Assert.Empty(factory.Queue);
        Assert.Contains("BeeNumber: " + (bees + 2) + "/250", Host.Screen());

        // At the bee cap a queue click is refused and the counter flashes bold.
        Main.Ins.MaxBees = Main.Ins.Bees.Count;
        Select(factory);
        idle = TabGroup.Ins.BuildPan.GetComponentsInChildren<QueueTrigger>().First(q => q.Name == "IdleBee");
        Host.Press(idle.gameObject);
        Assert.Empty(factory.Queue);
        Assert.Equal(FontStyles.Bold, MainMenuController.Ins.BeeNumber.fontStyle);
        Host.Wait(0.3f);
        Assert.Equal(FontStyles.Normal, MainMenuController.Ins.BeeNumber.fontStyle);

        // A left click on the queen opens the colony's stats.
        Assert.True(PointAt(Waves.Wav.Queen.gameObject));
        Host.Execute("click");
        Assert.True(GameStats.Ins.gameStats.activeSelf);
        int idleBees = Main.Ins.Bees.Count(b => b.Base.Name == "IdleBee");
        Assert.Contains("gameStats/IdleText: " + idleBees, Host.Screen());
        Assert.Contains("gameStats/KinderText: 1", Host.Screen());
        NoErrors();
    }

    [Fact]
    public void TheQueenOpensTheStatsAlsoInASceneWithoutATutorial()
    {
        Play();
        Tutorial.ins = null;
        Assert.True(PointAt(Waves.Wav.Queen.gameObject));
        Host.Execute("click");
        Assert.True(GameStats.Ins.gameStats.activeSelf);
        Assert.Contains("gameStats/IdleText: " + Main.Ins.Bees.Count(b => b.Base.Name == "IdleBee"), Host.Screen());
        NoErrors();
    }

    // =============================================================================================
    // The rules
    // =============================================================================================

    /// <summary>Get fills up to the capacity and leaves the rest with the bee; Give hands out up to
    /// the bee's capacity; Fresh lets bees come while their expected loads fit, and releases them
    /// when the storage is stopped.</summary>
    [Fact]
    public void AStorageTakesAndGivesUpToItsLimitsAndFreshAllowsOnlyTheBeesItCanServe()
    {
        Host.Start();
        Host.Wait(0.5f); // the game pauses under the menu: the bees stand still
        var wax = Storage("VoskStorage");
        var bees = Main.Ins.Bees.Where(b => b.Base.Name == "IdleBee").ToList();
        var bee = bees[0];
        Assert.Equal(50, wax.RealMax);
        Assert.Equal(10, bee.Base.maxBufferAdd);

        wax.current = 45;
        bee.buffer = 10;
        bee.ResType = Main.StoreType.Vosk;
        wax.Get(bee);
        Assert.Equal(50, wax.current);
        Assert.Equal(5, bee.buffer);
        Assert.Equal(Main.StoreType.Vosk, bee.ResType);
        wax.current = 20;
        wax.Get(bee);
        Assert.Equal(25, wax.current);
        Assert.Equal(0, bee.buffer);
        Assert.Equal(Main.StoreType.All, bee.ResType);

        wax.Give(bee);
        Assert.Equal(15, wax.current);
        Assert.Equal(10, bee.buffer);
        Assert.Equal(Main.StoreType.Vosk, bee.ResType);
        wax.current = 7;
        wax.Give(bee);
        Assert.Equal(0, wax.current);
        Assert.Equal(7, bee.buffer);

        // 30 free: two empty-handed bees are expected to bring 20, so more may come; a third fills it.
        bee.buffer = 0;
        wax.current = 20;
        Host.Wait(0.02f);
        foreach (var b in bees.Take(2)) { b.SetTask(wax); wax.AddGetWorker(b); }
        Assert.True(wax.GetAllow);
        bees[2].SetTask(wax);
        wax.AddGetWorker(bees[2]);
        Assert.False(wax.GetAllow);
        Assert.Equal(3, wax.WorkersGet.Count);

        // 20 in store: two takers claim it all, so none more may come; a third is sent away.
        var takers = bees.Take(2).ToList();
        foreach (var b in bees.Take(3)) { b.SetTask(null); b.Target = null; }
        wax.Fresh();
        Assert.True(wax.GiveAllow);
        foreach (var b in takers) { b.SetTask(wax); wax.AddGiveWorker(b); }
        Assert.False(wax.GiveAllow);
        bees[2].SetTask(wax);
        wax.AddGiveWorker(bees[2]);
        Assert.Null(bees[2].GetTask());
        Assert.Equal(2, wax.WorkersGive.Count);

        // Stopped, it serves no one.
        wax.Stoping(false, true, null);
        Host.Wait(0.02f);
        wax.Fresh();
        Assert.False(wax.GetAllow || wax.GiveAllow);
        Assert.Empty(wax.WorkersGive);
        Assert.All(takers, b => Assert.Null(b.GetTask()));
        NoErrors();
    }

    /// <summary>A bee that reaches a factory's input just after the factory's output filled hands
    /// in its load, and the store's Get releases it from the task; the bee then goes on.</summary>
    [Fact]
    public void ABeeThatTheStoreReleasesAsItDeliversGoesOn()
    {
        Play();
        var factory = Build<SotaSpecFactory>("ProductionTab", "WaxFactory");
        var input = factory.StorageIn.Single();
        factory.StorageOut.current = factory.StorageOut.RealMax;
        Host.Wait(1);
        Assert.True(input.ba);
        var bee = Main.Ins.Bees.First(b => b.Base.Type == Main.BeeType.Idle);
        bee.Diggering = false;
        bee.buffer = 10;
        bee.ResType = Main.StoreType.Pilca;
        bee.SetTask(input);
        bee.Target = input;
        input.WorkersGet.Add(bee);
        bee.transform.position = input.DropPlace.transform.position;
        float before = input.current;
        Host.Wait(0.02f);
        Assert.Equal(before + 10, input.current);
        Assert.Null(bee.GetTask());
        Assert.DoesNotContain(bee, input.WorkersGet);
        NoErrors();
    }

    /// <summary>FindGet sends a load to a building's input before a plain store, even a nearer one;
    /// FindGive takes from a building's output before a plain store; each falls back to the plain
    /// store when the building's storage does not allow it.</summary>
    [Fact]
    public void FindGetPrefersABuildingsInputAndFindGiveABuildingsOutput()
    {
        Play();
        var factory = Build<SotaSpecFactory>("ProductionTab", "WaxFactory");
        var input = factory.StorageIn.Single();
        var output = factory.StorageOut;
        var pollen = Storage("PilcaStorage");
        var wax = Storage("VoskStorage");
        var bee = Main.Ins.Bees[0];
        bee.transform.position = pollen.transform.position + Vector3.up * 4;

        pollen.GetAllow = input.GetAllow = true;
        Assert.Equal(input, Main.Ins.FindGet(Main.StoreType.Pilca, bee));
        Assert.Equal(input, Main.Ins.FindGet(Main.StoreType.Pilca, bee, Main.StoreType.Nectar));
        input.GetAllow = false;
        Assert.Equal(pollen, Main.Ins.FindGet(Main.StoreType.Pilca, bee));
        pollen.GetAllow = false;
        Assert.Null(Main.Ins.FindGet(Main.StoreType.Pilca, bee));

        bee.transform.position = wax.transform.position + Vector3.up * 4;
        wax.GiveAllow = output.GiveAllow = true;
        Assert.Equal(output, Main.Ins.FindGive(Main.StoreType.Vosk, bee));
        output.GiveAllow = false;
        Assert.Equal(wax, Main.Ins.FindGive(Main.StoreType.Vosk, bee));
        NoErrors();
    }

    /// <summary>A cycle starts only when the inputs hold the whole cost and the output has room.</summary>
    [Fact]
    public void AFactoryStartsOnlyWithItsWholeCostInStoreAndRoomForItsOutput()
    {
        Play();
        var factory = Build<SotaSpecFactory>("ProductionTab", "WaxFactory");
        var input = factory.StorageIn.Single();
        Assert.Equal(10, factory.Cost.Single().count);
        Assert.False(factory.working || factory.waiting);

        input.current = 9;
        factory.CanStart();
        Assert.False(factory.working);
        factory.StorageOut.current = factory.StorageOut.RealMax;
        factory.StorageOut.filled = true;
        input.current = 10;
        factory.CanStart();
        Assert.False(factory.working);
        factory.StorageOut.current = 0;
        factory.StorageOut.filled = false;
        factory.CanStart();
        Assert.True(factory.working);
        NoErrors();
    }

    /// <summary>A jumper without smooth start jumps at its full speed, and one whose jump never fits
    /// its window waits without holding up the factory's other parts.</summary>
    [Fact]
    public void AFactorysJumpersMoveWithoutSmoothStartAndOneThatWaitsStopsNoOtherPart()
    {
        Play();
        var factory = Build<SotaSpecFactory>("ProductionTab", "WaxFactory");
        var output = factory.StorageOut;
        output.Stop = true; // the bees leave the wax where it is made
        Jumper Jump(float height)
        {
            var j = new Jumper { Jumping = new GameObject("Jumping").transform, JumpPointOne = new GameObject("One").transform,
                JumpPointTwo = new GameObject("Two").transform, Speed = 1, whenOn = 0, WhenSpeedUp = 0.1f, whenOff = 0.9f, WhenSpeedDown = 1 };
            j.JumpPointTwo.position = Vector3.up * height;
            factory.Jumpers.Add(j);
            return j;
        }
        var waits = Jump(100);
        var jumps = Jump(0.5f);
        factory.StorageIn.Single().current = factory.StorageIn.Single().RealMax;

        bool moved = false;
        Wait(() => (moved |= jumps.Jumping.position.y > 0.1f) && output.current >= factory.Base.CountProdAdd, 30);
        Assert.True(moved);
        Assert.Equal(Vector3.zero, waits.Jumping.position);
        Assert.True(output.current >= factory.Base.CountProdAdd, output.current.ToString());
        NoErrors();
    }

    /// <summary>In a game without the tutorial object, a bee factory is finished and selected as in
    /// any other.</summary>
    [Fact]
    public void ABeeFactoryIsFinishedAndSelectedInAGameWithoutTheTutorial()
    {
        Play();
        Object.Destroy(Tutorial.ins.gameObject);
        Tutorial.ins = null;
        Host.Execute("click right");
        PlaceFromMenu("ColonyTab", "BeeFactory", 20);
        Host.Execute("hold LeftShift");
        Host.Execute("key F1"); // fills the site's stores: the builders raise it
        Host.Execute("release LeftShift");
        Wait(() => Object.FindObjectsOfType<SotaSpecProdaction>().Any(), 90);
        Select(Object.FindObjectsOfType<SotaSpecProdaction>().Single());
        Assert.Equal("Kindergarten", TabGroup.Ins.BuildName.text);
        NoErrors();
    }

    /// <summary>Left clicks queue bee types in order; a right click takes off the last queued one of
    /// its type and the labels count what is left.</summary>
    [Fact]
    public void QueueButtonsAddByLeftClickAndRemoveTheLastOfTheirTypeByRightClick()
    {
        Play();
        var factory = Build<SotaSpecProdaction>("ColonyTab", "BeeFactory");
        factory.Stop = true; // nothing is taken off the queue to be made
        Select(factory);
        var buttons = TabGroup.Ins.BuildPan.GetComponentsInChildren<QueueTrigger>();
        var idle = buttons.First(q => q.Name == "IdleBee").gameObject;
        var builder = buttons.First(q => q.Name == "BuilderBee").gameObject;
        string Count(GameObject b) => b.GetComponentInChildren<TextMeshProUGUI>().text;

        Host.Press(idle);
        Host.Press(builder);
        Host.Press(idle);
        Assert.Equal(new[] { 0, 1, 0 }, factory.Queue);
        Assert.Equal(("2", "1"), (Count(idle), Count(builder)));

        Host.Press(idle, PointerEventData.InputButton.Right);
        Assert.Equal(new[] { 0, 1 }, factory.Queue);
        Host.Press(idle, PointerEventData.InputButton.Right);
        Assert.Equal(new[] { 1 }, factory.Queue);
        Host.Press(idle, PointerEventData.InputButton.Right);
        Assert.Equal(new[] { 1 }, factory.Queue);
        Assert.Equal(("0", "1"), (Count(idle), Count(builder)));
        NoErrors();
    }
}
