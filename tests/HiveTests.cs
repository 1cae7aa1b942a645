using System;
using System.Collections.Generic;
using System.Linq;
using StandIn;
using UnityEngine;
using Xunit;

/// <summary>J7, J8 and J9: cells on slots, buildings from the build menu, selecting and erasing,
/// through the start's commands; then the rules they rest on (Main.Check, Main.MiddleCheck/R,
/// BuildingCheckScr.Check).</summary>
public class HiveTests : Fresh
{

    /// <summary>A hive cell's place: the scene's grid, neighbours 2 apart at 60 degree steps.</summary>
    static Vector3 Hex(int q, int r) => new Vector3(2 * 0.8660254f * q, 0, 2 * (r + q * 0.5f));

    static bool Near(Vector3 a, Vector3 b) => Vector3.Distance(new Vector3(a.x, 0, a.z), new Vector3(b.x, 0, b.z)) < 0.1f;

    /// <summary>The standalone cell or building (a Main.Sots entry) that stands at p.</summary>
    static Sota At(Vector3 p) => Main.Ins.Sots.FirstOrDefault(s => s && Near(s.transform.position, p));

    static bool SlotAt(Vector3 p) => Main.Ins.Slots.Any(s => s && Near(s.transform.position, p));

    /// <summary>The eraser (Alt held) clicked on the cell at p.</summary>
    static void Erase(Vector3 p)
    {
        Host.Execute("hold LeftAlt");
        Point(p);
        Host.Execute("click");
        Host.Wait(0.1f);
        Host.Execute("release LeftAlt");
    }

    /// <summary>Puts the pointer on the world point p, and checks what the pointer's ray meets there.</summary>
    static GameObject Point(Vector3 p)
    {
        var s = Camera.main.WorldToScreenPoint(p);
        Host.Execute(FormattableString.Invariant($"mouse {s.x:0} {s.y:0}"));
        Host.Wait(0.06f);
        return Host.Under();
    }

    static void Cheat(string key)
    {
        Host.Execute("hold LeftShift");
        Host.Execute("key " + key);
        Host.Execute("release LeftShift");
    }

    static string Counter => MainMenuController.Ins.SotaNumber.text;

    // =============================================================================================
    // The jobs
    // =============================================================================================

    [Fact]
    public void J7_CtrlShowsSlotsAndAClickedSlotGrowsIntoACellWithSlotsOnItsFreeSides()
    {
        Play();
        Host.Execute("hold LeftControl");
        Host.Wait(0.2f);
        var spot = Hex(3, 0);
        Assert.True(SlotAt(spot));
        Assert.NotNull(Point(spot).GetComponent<SlotTrigger>());

        Host.Execute("click");
        Host.Wait(0.1f);
        Assert.NotNull(At(spot).GetComponent<BuildingScr>());
        Assert.Contains("SotaNumber: 19/400", Host.Screen());
        // Shift+F1 fills every storage, the site's wax too; the site then fills up and becomes a cell.
        Cheat("F1");
        Host.Wait(4);
        var cell = At(spot);
        Assert.Equal("Sota", cell.Base.name);
        Assert.Null(cell.GetComponent<BuildingScr>());
        Assert.Contains("SotaNumber: 19/400", Host.Screen());
        Assert.False(SlotAt(spot));
        foreach (var free in new[] { Hex(4, 0), Hex(4, -1), Hex(3, 1), Hex(2, 1), Hex(3, -1) }) Assert.True(SlotAt(free));

        Host.Execute("release LeftControl");
        Host.Wait(0.1f);
        Assert.Empty(Main.Ins.Slots);
        NoErrors();
    }

    [Fact]
    public void J8_ABuildTabsButtonStartsAGhostThatTurnsAndPlacesSitesThatBecomeTheBuilding()
    {
        Play();
        Host.Execute("click right");
        Host.Execute("press ProductionTab");
        var buttons = TabGroup.Ins.Buttons.Select(b => b.GetComponent<ToolTipTrigger>()).ToList();
        Assert.Equal(new[] { "WaxFactoryHeader", "HoneyFactoryHeader" }, buttons.Select(b => b.Header.key));
        Host.Execute("hover CustomPan/BuildButton(Clone)#2");
        Assert.Contains("ToolTip/header: Honey factory", Host.Screen());
        Assert.Equal(2, ToolTip.T.CostImages.Count(i => i.gameObject.activeSelf));
        Host.Execute("leave CustomPan/BuildButton(Clone)#2");

        Host.Execute("press CustomPan/BuildButton(Clone)");
        var root = Hex(1, -2);
        Point(root);
        var ghost = Main.Ins.Building;
        Assert.Equal("WaxFactoryCheckPref(Clone)", ghost.name);
        Assert.True(Near(ghost.transform.position, root));
        Assert.True(Main.Ins.BuildingAllow);
        Assert.Equal(Color.green, Main.Ins.mat.color);
        // Turned by 120 degrees its second cell falls beside the hive: red, and a click places nothing.
        Host.Execute("key R");
        Host.Execute("key R");
        Assert.Equal(120, ghost.transform.eulerAngles.y, 1);
        Assert.True(Near(ghost.Points[1].position, Hex(2, -3)));
        Assert.Equal(Color.red, Main.Ins.mat.color);
        Host.Execute("click");
        Host.Wait(0.1f);
        Assert.Empty(UnityEngine.Object.FindObjectsOfType<BuildingScr>());

        // Turned on to 60 degrees it fits; Shift keeps the ghost for a second site.
        for (int i = 0; i < 5; i++) Host.Execute("key R");
        Assert.True(Main.Ins.BuildingAllow);
        Host.Execute("hold LeftShift");
        Host.Execute("click");
        Host.Wait(0.1f);
        Host.Execute("release LeftShift");
        Assert.True(Main.Ins.BuildingMode);
        var site = At(root).GetComponent<BuildingScr>();
        Assert.Equal("WaxFactory", site.Base.name);
        Assert.Null(At(Hex(2, -2)));
        Point(Hex(-2, 1));
        Host.Execute("click");
        Host.Wait(0.1f);
        Assert.False(Main.Ins.BuildingMode);
        Assert.Null(Main.Ins.Building);
        Assert.Equal(2, UnityEngine.Object.FindObjectsOfType<BuildingScr>().Length);
        Assert.Contains("SotaNumber: 18/400", Host.Screen());

        // Its wax store filled (Shift+F1), builder bees raise the site into the factory.
        Cheat("F1");
        Sota factory = null;
        for (int i = 0; i < 90 && !(factory && factory is SotaSpecFactory); i++) { Host.Wait(1); factory = At(root); }
        Assert.IsType<SotaSpecFactory>(factory);
        Assert.Equal("WaxFactory", factory.Base.name);
        Assert.Equal(60, factory.transform.eulerAngles.y, 1);
        Assert.Equal(2, Main.Ins.RealSots.Count(s => s && s.Master == factory));
        NoErrors();
    }

    [Fact]
    public void J8_ASingleBuildingLeavesTheMenuOncePlaced()
    {
        Play();
        Host.Execute("click right");
        Host.Execute("press ColonyTab");
        string Listed() => string.Join(",", TabGroup.Ins.Buttons.Where(b => b).Select(b => b.GetComponent<ToolTipTrigger>().Header.key));
        Assert.Equal("BeeFactoryHeader,LaboratoryHeader", Listed());
        Host.Execute("press CustomPan/BuildButton(Clone)#2");
        Point(Hex(1, -2));
        Assert.True(Main.Ins.BuildingAllow);
        Host.Execute("click");
        Host.Wait(0.1f);
        Assert.Equal("Laboratory", At(Hex(1, -2)).Base.name);
        Assert.False(constractions("Laboratory").Opened);
        Assert.Equal("BeeFactoryHeader", Listed());
        NoErrors();
    }

    static Constraction constractions(string name) => Main.Ins.Constractions.First(c => c.name == name);

    [Fact]
    public void J9_AClickSelectsAStorageItsPanelStopsItShowsItsInfoAndTheWaterDeselects()
    {
        Play();
        var storage = At(Hex(2, -1));
        Assert.Equal(storage.gameObject, Point(Hex(2, -1)));
        Host.Execute("click");
        Host.Wait(0.1f);
        var screen = Host.Screen();
        Assert.Contains("GameMenu/BuildName: Pollen storage", screen);
        Assert.Equal(2, screen.Split('\n').Count(l => l.StartsWith("button Canvas/GameMenu/BuildPan/BuildButton(Clone)")));
        Assert.Single(Host.Objects("SelectionBound").Trim().Split('\n'));

        Host.Execute("press BuildPan/BuildButton(Clone)#2");
        Assert.True(storage.Stop);
        Assert.Contains("StopVfx(Clone)/Particles", Host.Objects("Particles"));
        Host.Execute("press BuildPan/BuildButton(Clone)");
        Assert.Contains("button Canvas/InfoAboutStores/CloseButton", Host.Screen());

        Point(Hex(6, -6));
        Host.Execute("click");
        Host.Wait(0.1f);
        screen = Host.Screen();
        Assert.DoesNotContain("BuildName", screen);
        Assert.DoesNotContain("BuildPan", screen);
        Assert.Equal("", Host.Objects("SelectionBound"));
        Assert.Null(Main.Ins.CurentSota);
        NoErrors();
    }

    [Fact]
    public void J9_TheEraserRemovesACellAndTheCellsItCutsOffButNotAnEggStorage()
    {
        Play();
        Cheat("F3");    // instant building, so the new cell stands at once
        Host.Execute("hold LeftControl");
        Host.Wait(0.2f);
        Point(Hex(3, 0));
        Host.Execute("click");
        Host.Execute("release LeftControl");
        Host.Wait(0.2f);
        var outer = At(Hex(3, 0)).gameObject;
        var link = At(Hex(2, 0)).gameObject;
        var outerHp = outer.GetComponent<HP>();
        var linkHp = link.GetComponent<HP>();
        Assert.Contains("SotaNumber: 19/400", Host.Screen());

        Erase(Hex(2, 0));
        Assert.Contains("SotaNumber: 17/400", Host.Screen());
        Assert.True(linkHp.Dead && outerHp.Dead);
        Host.Wait(1);
        Assert.True(link.transform.position.y < -0.5f && outer.transform.position.y < -0.5f);
        Host.Wait(6);
        Assert.False(link || outer);

        // The eraser button: an egg storage stays.
        Host.Execute("press Rubber");
        Assert.True(Main.Ins.RubberMode);
        var egg = At(Hex(1, 0));
        Point(Hex(1, 0));
        Host.Execute("click");
        Host.Wait(0.1f);
        Assert.True(egg && !egg.hp.Dead);
        Assert.Contains("SotaNumber: 17/400", Host.Screen());
        NoErrors();
    }

    // =============================================================================================
    // The rules underneath
    // =============================================================================================

    [Fact]
    public void CheckLinksNeighboursBothWaysTagsThroneCellsAndPutsSlotsOnlyOnFreeSides()
    {
        Play();
        var cell = At(Hex(2, 0));
        var expected = new[] { Hex(1, 0), Hex(1, 1), Hex(2, -1) }.Select(At).ToList();
        Assert.Equal(expected.OrderBy(s => s.GetInstanceID()), cell.Neibs.OrderBy(s => s.GetInstanceID()));
        Assert.All(expected, n => Assert.Contains(cell, n.Neibs));
        // Cells touching the throne (tagged Finish) become the roots of the throne search.
        Assert.Equal("Throne", At(Hex(0, 1)).tag);
        Assert.Equal("Untagged", At(Hex(1, -2)).tag);

        Main.Ins.Check(cell, false, true);
        foreach (var free in new[] { Hex(3, 0), Hex(3, -1), Hex(2, 1) }) Assert.Single(Main.Ins.Slots, s => Near(s.transform.position, free));
        Assert.Equal(3, Main.Ins.Slots.Count);
        Main.Ins.Check(cell, false, true);
        Assert.Equal(3, Main.Ins.Slots.Count);
        // A rebuild asked for by MakeIter rechecks every cell in the next frame.
        Main.Ins.MakeIter();
        Host.Wait(0.04f);
        Assert.False(Main.Ins.iteration);
        Assert.True(Main.Ins.Slots.Count > 3);
        NoErrors();
    }

    [Fact]
    public void TheThroneSearchKeepsCellsThatStillReachTheThroneAnotherWay()
    {
        Play();
        Cheat("F3");
        Host.Execute("hold LeftControl");
        Host.Wait(0.2f);
        Point(Hex(3, 0));
        Host.Execute("click");
        Host.Wait(0.2f);
        Point(Hex(3, -1));
        Host.Execute("click");
        Host.Execute("release LeftControl");
        Host.Wait(0.2f);
        Assert.Contains("SotaNumber: 20/400", Host.Screen());

        // (3,0) hangs on (2,0) and on (3,-1), which hangs on the pollen storage.
        Erase(Hex(2, 0));
        Assert.Contains("SotaNumber: 19/400", Host.Screen());
        Assert.False(At(Hex(3, 0)).hp.Dead);
        Assert.False(At(Hex(3, -1)).hp.Dead);
        NoErrors();
    }

    [Fact]
    public void TheGhostFitsOnlyWhereEveryPointHasAFreeCellUnderIt()
    {
        Play();
        Host.Execute("click right");
        Host.Execute("press ColonyTab");
        Host.Execute("press CustomPan/BuildButton(Clone)");    // the bee factory, three cells
        bool Fits(Vector3 p) { Point(p); return Main.Ins.BuildingAllow && Main.Ins.mat.color == Color.green; }

        Assert.True(Fits(Hex(1, -2)));
        Assert.Equal(3, Main.Ins.Building.Sots.Count);
        Assert.False(Fits(Hex(1, 1)));      // two points beside the hive
        Assert.False(Fits(Hex(-1, -1)));    // a point on an egg storage
        Assert.False(Fits(Hex(2, -1)));     // the root on the pollen storage
        Assert.False(Fits(Hex(6, -6)));     // the pointer on the water: no cell under it
        Assert.True(Fits(Hex(-2, 1)));
        Host.Execute("click");
        Host.Wait(0.1f);

        // A building's own cells are not free.
        Host.Execute("press CustomPan/BuildButton(Clone)");
        Assert.False(Fits(Hex(-2, 1)));
        Assert.False(Fits(Hex(-2, 2)));
        Assert.True(Fits(Hex(1, -2)));
        NoErrors();
    }

    [Fact]
    public void AClickOnASlotWhilePlacingABuildingPlacesNothing()
    {
        Play();
        Host.Execute("click right");
        Host.Execute("press ProductionTab");
        Host.Execute("press CustomPan/BuildButton(Clone)");
        Assert.True(Main.Ins.BuildingMode);
        // Slots beside an edge cell, as slot mode lays them (the menu's button has cleared the others).
        Main.Ins.Check(At(Hex(2, 0)), false, true);
        var count = Main.Ins.RealSots.Count;
        Assert.Equal("Slot(Clone)", Point(Hex(3, 0)).name);
        Host.Execute("click");
        Host.Wait(0.1f);
        Assert.Equal(count, Main.Ins.RealSots.Count);
        Assert.Null(At(Hex(3, 0)));
        Assert.Empty(UnityEngine.Object.FindObjectsOfType<BuildingScr>());
        NoErrors();
    }
}
