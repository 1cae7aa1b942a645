// The hive's building framework (issue 4: J7 cells, J8 buildings, J9 select and remove): the cell
// constructions Sota and SotaLVL3 with their construction sites, every building the code names as a
// Constraction with its ghost (CheckPref), construction site (BuildPref) and plain final building
// (FinalPref), the build tabs, the selection outline and the water that deselects.
//
// How another part (colony, research, war) gives a building its parts, without editing this file:
//   1. In your own partial file implement your hook, one of
//        static partial void ColonyParts();  static partial void ResearchParts();  static partial void WarParts();
//      BuildHiveBuildings calls the three first, once per asset build (inside Engine.Assets()), before
//      any building prefab below is made. There you may:
//        - FinalParts["WaxFactory"] = (final, c) => { ... };  add parts to the final prefab
//          (children, storages, timelines, weapons); c is its Constraction, free to change (costs,
//          Products, OpenedFromStart, Single, ShootingDistanceMax...).
//        - SiteParts["Bunker"] = (site, c) => { ... };        the same for the construction site.
//        - Kinds["Radar"] = typeof(SotaSpec);                  another SotaSpec class for the final's root.
//        - MakeBuilding(...) for a building of your own; it joins the BuildTabs list you name.
//   2. Each action runs right after its plain prefab is made, building by building in the order of
//      the tables below, the final before the site: costs set in a FinalParts action shape the
//      site's input stores. The final prefab's root is the SotaSpec (Base, HP, collider, pre-wired
//      Master = itself); extra cells of its footprint are child Sotas named "Part". A storage part
//      that should feed the building needs get = true and belongs in the root's StorageIn.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Object = UnityEngine.Object;

public static partial class Scene
{
    static partial void ColonyParts();
    static partial void ResearchParts();
    static partial void WarParts();

    /// <summary>Parts for a building's final prefab, by Constraction name (see the top of this file).</summary>
    static readonly Dictionary<string, Action<GameObject, Constraction>> FinalParts = new Dictionary<string, Action<GameObject, Constraction>>();
    /// <summary>Parts for a building's construction site, by Constraction name.</summary>
    static readonly Dictionary<string, Action<GameObject, Constraction>> SiteParts = new Dictionary<string, Action<GameObject, Constraction>>();
    /// <summary>The SotaSpec class of a final prefab's root, to override the table's choice.</summary>
    static readonly Dictionary<string, Type> Kinds = new Dictionary<string, Type>();
    /// <summary>The build tabs (GroupButtons) in order, with the constructions each lists.</summary>
    static readonly Dictionary<string, List<string>> BuildTabs = new Dictionary<string, List<string>>();

    static GameObject selectionBoundPrefab;

    // Footprints in hex steps (q, r) from the root cell, as Hex gives them: one cell, two in a row,
    // three in a triangle. R turns the ghost by 60 degrees around the root.
    static readonly (int q, int r)[] OneCell = { (0, 0) };
    static readonly (int q, int r)[] TwoCells = { (0, 0), (0, 1) };
    static readonly (int q, int r)[] ThreeCells = { (0, 0), (0, 1), (1, 0) };

    const Main.StoreType Vosk = Main.StoreType.Vosk, Med = Main.StoreType.Med, Pilca = Main.StoreType.Pilca,
        Ambrosia = Main.StoreType.Ambrosia, Nectar = Main.StoreType.Nectar, Ucrep = Main.StoreType.Ucrep;

    /// <summary>Every building the code names: tab, root class, footprint, hp, build time, cost,
    /// open from the start, single (closes in the menu once placed).</summary>
    static readonly (string name, string tab, Type kind, (int q, int r)[] cells, float hp, float time, (Main.StoreType, float)[] cost, bool opened, bool single)[] Buildings =
    {
        ("WaxFactory", "ProductionTab", typeof(SotaSpecFactory), TwoCells, 300, 20, new[] { (Vosk, 20f) }, true, false),
        ("HoneyFactory", "ProductionTab", typeof(SotaSpecFactory), TwoCells, 300, 20, new[] { (Vosk, 20f), (Pilca, 10f) }, true, false),
        ("RagweedFactory", "ProductionTab", typeof(SotaSpecFactory), TwoCells, 300, 25, new[] { (Vosk, 30f), (Med, 10f) }, false, false),
        ("HQWaxFactory", "ProductionTab", typeof(SotaSpecFactory), TwoCells, 400, 30, new[] { (Vosk, 30f), (Ambrosia, 10f) }, false, false),
        ("BeeFactory", "ColonyTab", typeof(SotaSpecProdaction), ThreeCells, 400, 30, new[] { (Vosk, 30f), (Med, 20f) }, true, false),
        ("School", "ColonyTab", typeof(SotaSpecProdaction), ThreeCells, 400, 30, new[] { (Vosk, 30f), (Med, 20f) }, false, false),
        ("Laboratory", "ColonyTab", typeof(LabProdaction), ThreeCells, 500, 30, new[] { (Vosk, 40f), (Med, 20f) }, true, true),
        ("Laboratory2", "ColonyTab", typeof(LabProdaction), ThreeCells, 700, 40, new[] { (Vosk, 60f), (Ambrosia, 20f) }, false, true),
        ("Laboratory3", "ColonyTab", typeof(LabProdaction), ThreeCells, 900, 50, new[] { (Vosk, 80f), (Ucrep, 30f) }, false, true),
        ("Camp", "ColonyTab", typeof(SotaSpecProdaction), ThreeCells, 500, 30, new[] { (Vosk, 30f), (Ambrosia, 10f) }, false, false),
        ("Bunker", "ColonyTab", typeof(SotaSpecProdaction), ThreeCells, 700, 40, new[] { (Vosk, 40f), (Ucrep, 20f) }, false, false),
        ("Hospital", "ColonyTab", typeof(SotaSpecProdaction), ThreeCells, 500, 30, new[] { (Vosk, 30f), (Med, 30f) }, false, false),
        ("Ballista", "DefenceTab", typeof(TurretSot), OneCell, 200, 15, new[] { (Vosk, 20f), (Pilca, 10f) }, true, false),
        ("Machine gun", "DefenceTab", typeof(TurretSot), OneCell, 250, 20, new[] { (Vosk, 30f), (Ambrosia, 10f) }, false, false),
        ("Minigun", "DefenceTab", typeof(TurretSot), OneCell, 300, 25, new[] { (Vosk, 40f), (Ucrep, 20f) }, false, false),
        ("Sting", "DefenceTab", typeof(TurretSot), OneCell, 300, 25, new[] { (Vosk, 40f), (Ambrosia, 20f) }, false, false),
        ("Howitzer", "DefenceTab", typeof(TurretSot), OneCell, 400, 30, new[] { (Vosk, 50f), (Ucrep, 20f) }, false, false),
        ("Khvacha", "DefenceTab", typeof(TurretSot), OneCell, 350, 30, new[] { (Vosk, 40f), (Ambrosia, 20f) }, false, false),
        ("Werfer", "DefenceTab", typeof(TurretSot), OneCell, 400, 30, new[] { (Vosk, 50f), (Ucrep, 30f) }, false, false),
        ("S1", "DefenceTab", typeof(TurretSot), OneCell, 500, 40, new[] { (Vosk, 60f), (Ucrep, 40f) }, false, false),
        ("Radar", "DefenceTab", typeof(SotaSpec), OneCell, 300, 30, new[] { (Vosk, 30f), (Med, 10f) }, false, true),
        ("Fountain", "DecorTab", typeof(SotaSpec), OneCell, 150, 15, new[] { (Vosk, 15f), (Med, 5f) }, false, false),
        ("PalmS", "DecorTab", typeof(SotaSpec), OneCell, 100, 10, new[] { (Vosk, 10f) }, false, false),
        ("BigFountain", "DecorTab", typeof(SotaSpec), ThreeCells, 300, 30, new[] { (Vosk, 40f), (Med, 20f) }, false, false),
        ("Park", "DecorTab", typeof(SotaSpec), ThreeCells, 250, 25, new[] { (Vosk, 30f), (Pilca, 10f) }, false, false),
    };

    /// <summary>One-cell storages built from the menu: the starting hive's kinds and the larger
    /// "2" storages that the code names.</summary>
    static readonly (string name, Main.StoreType type, float hp, float capacity, (Main.StoreType, float)[] cost, bool opened)[] Storages =
    {
        ("VoskStorage2", Vosk, 250, 150, new[] { (Vosk, 30f) }, false),
        ("MedStorage2", Med, 250, 150, new[] { (Vosk, 30f) }, false),
        ("PilcaStorage2", Pilca, 250, 150, new[] { (Vosk, 30f) }, false),
        ("NectarStorage2", Nectar, 250, 150, new[] { (Vosk, 30f) }, true),
        ("AmbrosiaStorage2", Ambrosia, 250, 150, new[] { (Vosk, 30f), (Med, 10f) }, false),
        ("UcrepStorage2", Ucrep, 250, 150, new[] { (Vosk, 30f), (Ambrosia, 10f) }, false),
    };

    /// <summary>Localisation key stem of a construction ("Machine gun" gives "Machinegun").</summary>
    static string Key(string name) => name.Replace(" ", "");

    /// <summary>The cells' construction sites, SotaLVL3, every building of the tables above and the
    /// parts other files register. Runs inside Engine.Assets(), after the starting hive's kinds.</summary>
    static void BuildHiveBuildings()
    {
        FinalParts.Clear(); SiteParts.Clear(); Kinds.Clear(); BuildTabs.Clear();
        foreach (var t in new[] { "ProductionTab", "StorageTab", "ColonyTab", "DefenceTab", "DecorTab" }) BuildTabs[t] = new List<string>();
        ColonyParts();
        ResearchParts();
        WarParts();

        selectionBoundPrefab = new GameObject("SelectionBound");
        Mesh(selectionBoundPrefab, "SelectionBound");

        // The cells: placed on slots (Main.Spawn), filled with wax by builders, then made final.
        GiveParts(sotaConst);
        SitePrefab(sotaConst, OneCell);
        var lvl3 = Construction("SotaLVL3", 150, 10, 10, Cost((Ucrep, 10)));
        CellPrefab(lvl3);
        GiveParts(lvl3);
        SitePrefab(lvl3, OneCell);

        foreach (var n in new[] { "VoskStorage", "MedStorage", "PilcaStorage", "EggStorage" })
        {
            var c = constractions[n];
            GhostPrefab(c, OneCell);
            GiveParts(c);
            SitePrefab(c, OneCell);
            BuildTabs["StorageTab"].Add(n);
        }
        foreach (var s in Storages)
        {
            var c = Construction(s.name, s.hp, 15, s.capacity, Cost(s.cost));
            c.OpenedFromStart = c.Opened = s.opened;
            GhostPrefab(c, OneCell);
            StoragePrefab(c, s.type);
            GiveParts(c);
            SitePrefab(c, OneCell);
            BuildTabs["StorageTab"].Add(s.name);
        }
        foreach (var b in Buildings)
            MakeBuilding(b.name, b.tab, Kinds.TryGetValue(b.name, out var k) ? k : b.kind, b.cells, b.hp, b.time, b.cost, b.opened, b.single);

        foreach (var c in constractions.Values)
        {
            if (c.SelectionBoundPrefab == null) c.SelectionBoundPrefab = selectionBoundPrefab;
            c.Header = Key(c.name) + "Header";
            c.Content = Key(c.name) + "Content";
        }
    }

    /// <summary>A building from the build menu: its data, ghost, construction site and plain final
    /// prefab, with the parts other files registered, listed in its tab.</summary>
    static Constraction MakeBuilding(string name, string tab, Type kind, (int q, int r)[] cells, float hp, float time, (Main.StoreType, float)[] cost, bool opened, bool single)
    {
        var c = Construction(name, hp, time, 20, Cost(cost));
        c.OpenedFromStart = c.Opened = opened;
        c.Single = single;
        c.TimeProd = c.TimeProdAdd = 10;
        GhostPrefab(c, cells);
        FinalPrefab(c, kind, cells);
        SitePrefab(c, cells);
        BuildTabs[tab].Add(name);
        return c;
    }

    /// <summary>CheckPref: the ghost that follows the pointer (BuildingCheckScr). Each footprint
    /// point probes the cell under it; every mesh shows Main.mat, which the check paints green or red.
    /// It has no collider, so the pointer's ray passes through it to the cells.</summary>
    static GameObject GhostPrefab(Constraction c, (int q, int r)[] cells)
    {
        var g = new GameObject(Key(c.name) + "CheckPref");
        var check = g.AddComponent<BuildingCheckScr>();
        check.Name = c.name;
        check.Base = c;
        check.Points = new List<Transform>();
        foreach (var (q, r) in cells)
        {
            var p = Child("CheckPoint", g.transform, Hex(q, r));
            p.AddComponent<MeshFilter>();
            p.AddComponent<MeshRenderer>().sharedMaterial = checkMat;
            check.Points.Add(p.transform);
        }
        c.CheckPref = g;
        return g;
    }

    /// <summary>A cell-sized footprint part of a building: a Sota whose master is its parent.</summary>
    static void FootprintParts(GameObject g, Constraction c, (int q, int r)[] cells, string material)
    {
        foreach (var (q, r) in cells.Skip(1))
        {
            var part = Child("Part", g.transform, Hex(q, r));
            Mesh(part, material);
            Box(part, CellSize);
            part.AddComponent<Sota>().Base = c;
        }
    }

    /// <summary>BuildPref: the construction site. BuildingScr (its BuildingObject) waits until its
    /// input storages, one per build resource, hold the cost; builder bees then raise BuildTimer at
    /// BuildPlace, and the site becomes the FinalPref (Main.Build(..., 3)). A cell's site finishes
    /// as its wax storage fills instead.</summary>
    static GameObject SitePrefab(Constraction c, (int q, int r)[] cells)
    {
        var g = new GameObject(Key(c.name) + "BuildPref");
        Mesh(g, "Site");
        Box(g, CellSize);
        var site = g.AddComponent<BuildingScr>();
        site.Base = c;
        site.Master = site;
        site.maxHeight = 1;
        site.BuildngObject = new List<GameObject> { g };
        // Builders work within 3.5 units of it, and their flights end no lower than 4.
        site.BuildPlace = Child("BuildPlace", g.transform, new Vector3(0, 4, 0)).transform;
        BuildingHP(g, c);
        g.AddComponent<SotaTrigger>();
        FootprintParts(g, c, cells, "Site");
        foreach (var res in c.ResourcesBuild)
        {
            var s = Child(res.type + "Store", g.transform).AddComponent<SotaStorage>();
            s.Base = c;
            s.type = res.type;
            s.get = true;
            s.NoAddReal = true;
            s.RealMax = res.count;
            s.Store = s;
            s.one = 0.01f;
            s.MinusOne = 0;
            s.Speed = 0.3f;
            s.Floor = Child("Floor", s.transform).transform;
            s.Filled = Child("Filled", s.transform).transform;
            s.FilledGoing = Child("FilledGoing", s.transform).transform;
            s.GoingPlace = Child("GoingPlace", s.FilledGoing).transform;
            s.DropPlace = Child("DropPlace", s.transform, new Vector3(0, 3f, 0));
            site.StorageIn.Add(s);
        }
        if (SiteParts.TryGetValue(c.name, out var parts)) parts(g, c);
        c.BuildPref = g;
        return g;
    }

    /// <summary>FinalPref: the working building, a plain SotaSpec of the class the code expects for
    /// its name, with its health, collider and footprint cells. Other files add its parts.</summary>
    static GameObject FinalPrefab(Constraction c, Type kind, (int q, int r)[] cells)
    {
        var g = new GameObject(c.name);
        Mesh(g, Key(c.name));
        Box(g, CellSize);
        var spec = (SotaSpec)g.AddComponent(kind);
        spec.Base = c;
        spec.Master = spec;
        BuildingHP(g, c);
        g.AddComponent<SotaTrigger>();
        FootprintParts(g, c, cells, Key(c.name));
        // What the plain subclasses read in their Start: where bees leave the factory, the lab's
        // warning light.
        if (spec is SotaSpecProdaction prod) prod.PointToSpawn = Child("PointToSpawn", g.transform, new Vector3(0, 4, 0)).transform;
        if (spec is LabProdaction lab) lab.WarningVFX = Child("WarningVFX", g.transform, false);
        c.FinalPref = g;
        GiveParts(c);
        return g;
    }

    /// <summary>The parts another file registered for this construction's final prefab.</summary>
    static void GiveParts(Constraction c)
    {
        if (FinalParts.TryGetValue(c.name, out var parts)) parts(c.FinalPref, c);
    }

    // =============================================================================================
    // Scene: the build tabs, the water, Main's cell kinds
    // =============================================================================================

    static void BuildHiveScene()
    {
        main.SotaConstLVL3 = constractions["SotaLVL3"];

        // The sea catches the pointer where no cell is: a click there deselects (WaterTrigger).
        Box(ocean, new Vector3(1000, 0.2f, 1000));
        ocean.AddComponent<WaterTrigger>();

        // The build tabs after the core's first tab; each lists its opened constructions when chosen.
        var tabs = tabGroup.tabButtons[0].transform.parent;
        foreach (var t in BuildTabs)
        {
            var img = Panel(t.Key, tabs);
            var gb = img.gameObject.AddComponent<GroupButton>();
            gb.tabGroup = tabGroup;
            gb.Background = img;
            gb.Buildings = t.Value.Select(n => constractions[n]).ToList();
            Localised("Text", img.transform, t.Key);
            tabGroup.tabButtons.Add(gb);
        }
    }
}
