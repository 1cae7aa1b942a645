// Builds in code what the Unity scene "SampleScene" holds: the objects that the start, the main menu
// and a new game reach (the camera rig, Main with its helpers, folders, prefabs and data lists, the
// starting hive, Waves with the queen, the managers and the menus). Art and sound are blank
// placeholders. Later parts (player/Scene.*.cs) add what their jobs need through the same helpers.
using System.Collections.Generic;
using StandIn;
using TMPro;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.Video;
using Object = UnityEngine.Object;

public static partial class Scene
{
    // ---- what the scene holds, for the builders of every part ----
    /// <summary>Scene roots, built inactive and switched on in this order once all are made.</summary>
    static readonly List<GameObject> roots = new List<GameObject>();
    /// <summary>
    /// Both are set by BuildCanvas: canvas is the overlay Canvas root and hud is the HUD rect under
    /// it that carries GameMenuController; later builders hang their UI on them, so they must run
    /// after BuildCanvas.
    /// </summary>
    static Transform canvas, hud;
    /// <summary>
    /// Set only at the end of BuildMain, so builders that run before BuildMain find it null.
    /// </summary>
    static Main main;
    /// <summary>
    /// MainMenuController lives on its own root outside the canvas; the main menu, settings and HUD
    /// buttons send their clicks to it, and WireMainMenuController fills its fields last.
    /// </summary>
    static MainMenuController menu;
    static MainMenuScript menuScript;
    static GameMenuController gameMenu;
    static TabGroup tabGroup;
    /// <summary>
    /// Filled by BuildWaves and read by BuildHud for the wave timer and skip button, so BuildWaves
    /// has to run before BuildCanvas.
    /// </summary>
    static Waves waves;
    /// <summary>
    /// point is the camera pivot; the five folders are empty roots that BuildHive, BuildWaves and
    /// BuildMain hand out as parents for cells, bees, shots and enemies.
    /// </summary>
    static Transform point, sotaFolder, buildingFolder, beeFolder, shotFolder, enemieFolder;
    /// <summary>
    /// BuildWorld adds one DiggerPoint per flower and BuildMain copies the list into
    /// Main.DigPoints; Build clears it first so a second build does not carry old points.
    /// </summary>
    static readonly List<DiggerPoint> digPoints = new List<DiggerPoint>();
    /// <summary>
    /// The same GameObject as point, kept as a GameObject because Main.PointCamera takes one.
    /// </summary>
    static GameObject pointCamera;
    /// <summary>
    /// Sits on the SpectatorCamera root, which is made inactive and never added to roots, so it
    /// stays off after Build.
    /// </summary>
    static FollowToObject spectatorCamera;
    /// <summary>
    /// Made by BuildWorld: Waves gets the ocean's transform, and the main menu's cloud and bottom
    /// toggles get clouds and bottom through WireMainMenuController.
    /// </summary>
    static GameObject clouds, bottom, ocean;
    /// <summary>
    /// sun is read by NightManager; hornetsSpawn is made in BuildWaves and read in BuildHud by the
    /// peaceful hornets ability.
    /// </summary>
    static Transform sun, hornetsSpawn;
    /// <summary>
    /// Made in BuildManagers and read in BuildHud for ClosedMenuBatton1, which is one reason
    /// BuildManagers runs before BuildCanvas.
    /// </summary>
    static ButtonsCheck buttonsCheck;
    /// <summary>
    /// Read by BuildMainMenu, where the volume sliders send their values to its handlers.
    /// </summary>
    static SoundManager soundManager;
    /// <summary>
    /// Read by BuildHud (the save icon's Animator) and by BuildMainMenu (the SaveA button), so it
    /// must exist before the canvas is built.
    /// </summary>
    static SerializationManager serialization;

    /// <summary>Seconds the menu clips take before their events run.</summary>
    const float MenuClip = 0.5f;
    /// <summary>Distance between neighbouring hive cells (Main.Check rays reach 2 units).</summary>
    const float CellStep = 2f;
    /// <summary>
    /// The collider size of every cell, storage and slot. It is narrower than CellStep, so
    /// neighbouring boxes never overlap: side neighbours are 1.732 apart in x against 0.85 + 0.85 =
    /// 1.7 of half-widths, and front neighbours are 2 apart in z against 1.7.
    /// </summary>
    static readonly Vector3 CellSize = new Vector3(1.7f, 0.5f, 1.7f);
    /// <summary>Where the queen sits, on her throne at the hive's centre.</summary>
    static readonly Vector3 KingSpot = new Vector3(0, 2.2f, 0);

    /// <summary>
    /// All objects are made while their roots are inactive, so no Awake or OnEnable runs until
    /// every reference is set. The builders run in dependency order: assets first, then the world
    /// and managers, then the canvas, then Main, which reads objects the canvas made.
    /// </summary>
    public static void Build()
    {
        // roots is filled afresh by each build; without this, the roots of an earlier build would
        // be switched on again in the final loop.
        roots.Clear();
        // BuildWorld only appends, so without this Main would get the flowers of earlier builds as
        // well.
        digPoints.Clear();
        // Every prefab and data card that the hive, Waves and Main use comes from here, so it must
        // run before them; on later builds it returns at once and reuses the kept assets.
        BuildAssets();

        BuildLight();
        BuildCameraRig();
        BuildEventSystem();
        // Must come before BuildWaves, which reads ocean.transform.
        BuildWorld();
        // Must come before BuildHive, which places into buildingFolder and beeFolder, and before
        // BuildWaves, which takes enemieFolder.
        BuildFolders();
        BuildHive();
        // Before BuildCanvas, because the HUD puts its timer, skip button and hornet spawn on this
        // Waves.
        BuildWaves();
        // Before BuildCanvas, because the canvas wires buttons and sliders to buttonsCheck,
        // soundManager and serialization.
        BuildManagers();
        BuildCanvas();
        // After BuildCanvas, because Main takes infoAboutStores and pricel, which the canvas
        // builders create.
        BuildMain();
        // Later parts add their builders here (before the roots wake up).
        BuildSettings();
        BuildCamera();
        BuildHiveScene();
        BuildWar();
        BuildHudScene();
        BuildResearch();
        BuildTurretScene();
        PiecesOnScene(); // last: the scene pieces on the built objects (Scene.Pieces.cs)

        // As at a scene load: every object wakes (Awake, OnEnable); Start comes with the first frame.
        foreach (var r in roots) r.SetActive(true);
    }

    // =============================================================================================
    // Helpers
    // =============================================================================================

    /// <summary>A scene root, inactive until Build switches the roots on; inactive ones stay off.</summary>
    static GameObject Root(string name, bool active = true)
    {
        // Created inactive so none of the components added later wake before Build ends; a root
        // passed with active false is never listed, so it stays off.
        var g = new GameObject(name);
        g.SetActive(false);
        if (active) roots.Add(g);
        return g;
    }

    /// <summary>
    /// SetParent with worldPositionStays false keeps the new object's local position, rotation and
    /// scale at their defaults under the parent; an inactive child stays off even when its root is
    /// switched on.
    /// </summary>
    static GameObject Child(string name, Transform parent, bool active = true)
    {
        var g = new GameObject(name);
        g.transform.SetParent(parent, false);
        if (!active) g.SetActive(false);
        return g;
    }

    /// <summary>
    /// Same as the plain Child but placed at a local offset, e.g. the storage Floor at 0.2 below
    /// its cell.
    /// </summary>
    static GameObject Child(string name, Transform parent, Vector3 localPosition, bool active = true)
    {
        var g = Child(name, parent, active);
        g.transform.localPosition = localPosition;
        return g;
    }

    /// <summary>A prefab's instance placed in the scene, named as the prefab (not "(Clone)").</summary>
    static GameObject Place(GameObject prefab, Vector3 position, Quaternion rotation, Transform parent)
    {
        // Instantiate adds a "(Clone)" suffix to the name; putting the prefab's name back makes
        // the scene objects read like the prefabs.
        var g = Object.Instantiate(prefab, position, rotation, parent);
        g.name = prefab.name;
        return g;
    }

    /// <summary>
    /// Each call makes a new, separate object, so two calls with one name give two distinct assets
    /// that can be changed apart, such as the coloured bucket materials.
    /// </summary>
    static Material BlankMat(string name) => new Material { name = name };
    static AudioClip BlankClip(string name, float length = 1f) => new AudioClip(name, length);
    static Sprite BlankSprite(string name) => new Sprite { name = name };

    /// <summary>
    /// The source gets its own child and its own clip of the given length; playOnAwake is off so it
    /// only plays when a script starts it, and loop is used for music.
    /// </summary>
    static AudioSource Sound(string name, Transform parent, float length = 1f, bool loop = false)
    {
        var a = Child(name, parent).AddComponent<AudioSource>();
        a.clip = BlankClip(name, length);
        a.playOnAwake = false;
        a.loop = loop;
        return a;
    }

    /// <summary>
    /// The renderer is added by hand next to the system; playOnAwake defaults to false, and the
    /// effect prefabs pass true so they burst as soon as they are placed.
    /// </summary>
    static ParticleSystem Particles(string name, Transform parent, bool playOnAwake = false)
    {
        var p = Child(name, parent).AddComponent<ParticleSystem>();
        p.playOnAwake = playOnAwake;
        p.gameObject.AddComponent<ParticleSystemRenderer>();
        return p;
    }

    /// <summary>
    /// Each renderer gets its own new material named as given; the MeshFilter is added without a
    /// mesh.
    /// </summary>
    static MeshRenderer Mesh(GameObject g, string material)
    {
        var r = g.AddComponent<MeshRenderer>();
        r.sharedMaterial = BlankMat(material);
        g.AddComponent<MeshFilter>();
        return r;
    }

    /// <summary>
    /// Returns the collider so callers can keep it; the size is in local units, e.g. CellSize for
    /// every cell.
    /// </summary>
    static BoxCollider Box(GameObject g, Vector3 size)
    {
        var c = g.AddComponent<BoxCollider>();
        c.size = size;
        return c;
    }

    // ---- UI ----
    static RectTransform Rect(string name, Transform parent, bool active = true)
    {
        // Layer 5 is Unity's built-in UI layer; the RectTransform lets the object be laid out on
        // the canvas.
        var g = Child(name, parent, active);
        g.layer = 5;
        return g.AddComponent<RectTransform>();
    }

    /// <summary>
    /// UI&lt;Slider&gt;, UI&lt;Image&gt; and the like all go through Rect, so every UI element gets
    /// layer 5 and a RectTransform.
    /// </summary>
    static T UI<T>(string name, Transform parent, bool active = true) where T : Component => Rect(name, parent, active).gameObject.AddComponent<T>();

    /// <summary>
    /// An Image with its own blank sprite, the base of buttons, panels and icons.
    /// </summary>
    static Image Panel(string name, Transform parent, bool active = true)
    {
        var i = UI<Image>(name, parent, active);
        i.sprite = BlankSprite(name);
        return i;
    }

    /// <summary>
    /// Every label shares defaultFont, which BuildAssets makes before any scene UI is built; text
    /// defaults to empty.
    /// </summary>
    static TextMeshProUGUI Label(string name, Transform parent, string text = "", bool active = true)
    {
        var t = UI<TextMeshProUGUI>(name, parent, active);
        t.text = text;
        t.font = defaultFont;
        return t;
    }

    /// <summary>A text filled from Resources/Local.csv by key (TextLocaliser).</summary>
    static TextLocaliser Localised(string name, Transform parent, string key, bool active = true)
    {
        // The label first shows the key itself, e.g. "Ok", until TextLocaliser replaces it. The
        // method returns the localiser, not the text.
        var t = Label(name, parent, key, active);
        var l = t.gameObject.AddComponent<TextLocaliser>();
        l.localisedString = key;
        return l;
    }

    /// <summary>A button with an image, a label "Text", click sounds (ButtonTrigger) and no handler.</summary>
    static Button Btn(string name, Transform parent, string label = null, bool active = true)
    {
        // The image doubles as the click target; the child label reads the given text, or the
        // button's own name when none is given, e.g. "QuitButton".
        var img = Panel(name, parent, active);
        var b = img.gameObject.AddComponent<Button>();
        b.targetGraphic = img;
        img.gameObject.AddComponent<ButtonTrigger>();
        Label("Text", img.transform, label ?? name);
        return b;
    }

    /// <summary>
    /// The click calls target.method with no argument as a persistent listener, the way an
    /// inspector-wired button would.
    /// </summary>
    static Button Btn(string name, Transform parent, Object target, string method, bool active = true)
    {
        var b = Btn(name, parent, null, active);
        b.onClick.AddPersistentListener(target, method);
        return b;
    }

    /// <summary>
    /// The same with a fixed int argument; the HUD passes 3 to RubberChange, ChangeSlots,
    /// ChangeAlarm and the hornet buttons.
    /// </summary>
    static Button Btn(string name, Transform parent, Object target, string method, int argument, bool active = true)
    {
        var b = Btn(name, parent, null, active);
        b.onClick.AddPersistentListener(target, method, argument);
        return b;
    }

    /// <summary>
    /// The same with a fixed string argument, e.g. SaveA passes "GameSave" to
    /// SerializationManager.onSave.
    /// </summary>
    static Button Btn(string name, Transform parent, Object target, string method, string argument, bool active = true)
    {
        var b = Btn(name, parent, null, active);
        b.onClick.AddPersistentListener(target, method, argument);
        return b;
    }

    /// <summary>A button that hides a panel (GameObject.SetActive(false)), as a close cross.</summary>
    static Button CloseBtn(string name, Transform parent, GameObject panel)
    {
        // The listener calls the panel GameObject's SetActive with the fixed bool false, so the
        // click hides the panel.
        var b = Btn(name, parent, null);
        b.onClick.AddPersistentListener(panel, "SetActive", false);
        return b;
    }

    /// <summary>A slider whose onValueChanged passes its value to target.method.</summary>
    static Slider SliderUI(string name, Transform parent, float min, float max, float value, Object target, string method)
    {
        // The start value is set without notifying, so building the slider does not call the
        // handler; a null target leaves the slider unwired.
        var s = UI<Slider>(name, parent);
        s.minValue = min;
        s.maxValue = max;
        s.SetValueWithoutNotify(value);
        if (target != null) s.onValueChanged.AddPersistentListener(target, method);
        Label("Label", s.transform, name);
        return s;
    }

    /// <summary>A toggle whose onValueChanged passes its state to target.method.</summary>
    static Toggle ToggleUI(string name, Transform parent, bool on, Object target, string method)
    {
        // The start state is set without notifying, like SliderUI; the Checkmark panel is the
        // graphic that shows while the toggle is on.
        var t = UI<Toggle>(name, parent);
        t.SetIsOnWithoutNotify(on);
        t.graphic = Panel("Checkmark", t.transform);
        if (target != null) t.onValueChanged.AddPersistentListener(target, method);
        Label("Label", t.transform, name);
        return t;
    }

    // =============================================================================================
    // Assets: data (Constraction, Be) and prefabs. Built once and kept over scene loads, as assets are.
    // =============================================================================================

    static TMP_FontAsset defaultFont;
    /// <summary>
    /// These asset fields are kept from one build to the next, since BuildAssets returns early
    /// while kingPrefab still exists.
    /// </summary>
    static List<TMP_FontAsset> langFonts;
    static AudioMixer mixer;
    static Material greatAtlas, sotaMat, removeMat, currentMat, checkMat;
    static GameObject stopVfxPrefab, repairVfxPrefab, healthbarPrefab, slotPrefab, cloudsFightPrefab, cloudsDeadPrefab;
    static GameObject kingPrefab, buttonPrefab;
    static Constraction sotaConst;
    /// <summary>
    /// Keyed by construction name; BuildMain copies the values into Main.Constractions.
    /// </summary>
    static readonly Dictionary<string, Constraction> constractions = new Dictionary<string, Constraction>();
    /// <summary>
    /// Keyed by construction name, e.g. "VoskStorage"; BuildHive picks each starting cell's prefab
    /// from it.
    /// </summary>
    static readonly Dictionary<string, GameObject> cellPrefabs = new Dictionary<string, GameObject>();
    /// <summary>
    /// Keyed by card name; "IdleBee" and "BuilderBee" are looked up in BuildHive and BuildMain.
    /// </summary>
    static readonly Dictionary<string, Be> bes = new Dictionary<string, Be>();
    static readonly List<Res1> storeTypes = new List<Res1>();

    /// <summary>Localisation.Language order; LangsFonts, Sprites and LangNames follow it.</summary>
    static readonly string[] Languages = { "en", "ru", "hu", "vi", "da", "es", "it", "zhtw", "zhcn", "ko", "de", "nl", "no", "pl", "pt", "ro", "th", "tr", "uk", "fi", "fr", "cs", "sw", "jp" };
    /// <summary>
    /// Runs parallel to Languages, index for index; entry 0 is the language dropdown's first
    /// caption.
    /// </summary>
    static readonly string[] LanguageNames = { "English", "Русский", "Magyar", "Tiếng Việt", "Dansk", "Español", "Italiano", "繁體中文", "简体中文", "한국어", "Deutsch", "Nederlands", "Norsk", "Polski", "Português", "Română", "ไทย", "Türkçe", "Українська", "Suomi", "Français", "Čeština", "Kiswahili", "日本語" };

    /// <summary>
    /// kingPrefab is set inside the same pass, so it marks whether the whole asset set exists; when
    /// it has been destroyed, Unity's null check makes it false and everything is rebuilt.
    /// </summary>
    static void BuildAssets()
    {
        // A fresh player (Engine.Reset) forgets the prefabs; then they are built anew.
        if (kingPrefab) return;
        // A rebuild would otherwise mix old cards and prefabs with new ones under the same keys.
        constractions.Clear(); cellPrefabs.Clear(); bes.Clear(); storeTypes.Clear();

        // Made before any Label call, because Label gives every text this font.
        defaultFont = new TMP_FontAsset { name = "LiberationSans SDF" };
        langFonts = new List<TMP_FontAsset>();
        // One font per language in Languages order, e.g. index 1 is "Font ru"; BuildLocalisation
        // copies them into LangsFonts.
        foreach (var l in Languages) langFonts.Add(new TMP_FontAsset { name = "Font " + l });
        mixer = new AudioMixer { name = "MainMixer" };
        greatAtlas = BlankMat("GreatAtlas");
        sotaMat = BlankMat("Sota");
        removeMat = BlankMat("RemoveMat");
        currentMat = BlankMat("CurrentMat");
        checkMat = BlankMat("BuildingCheck");

        using (Engine.Assets())
        {
            // First, because the bee and queen prefabs take the CloudsFight and CloudsDead prefabs
            // made here.
            BuildEffectPrefabs();
            BuildStoreTypes();
            // Sets sotaConst and the cellPrefabs that BuildHive and BuildMain need.
            BuildHiveAssets();
            BuildBeeAssets();
            BuildKingPrefab();
            BuildButtonPrefab();
            BuildWarAssets();
            BuildHiveBuildings(); // keep last: the buildings and the parts other files give them (Scene.Hive.cs)
            BuildTurretControls(); // after the buildings: each turret's TurretFPSControl (Scene.Turret.cs)
            PiecesOnAssets(); // last: the scene pieces on the finished prefabs (Scene.Pieces.cs)
        }
    }

    /// <summary>
    /// Stop and repair effects burst on placement. The healthbar is a world-space canvas whose
    /// slider starts full. The slot has a cell-sized collider and an inactive Shadow that
    /// SlotTrigger holds.
    /// </summary>
    static void BuildEffectPrefabs()
    {
        stopVfxPrefab = new GameObject("StopVfx");
        Particles("Particles", stopVfxPrefab.transform, true);

        repairVfxPrefab = new GameObject("RepairVFX");
        Particles("Particles", repairVfxPrefab.transform, true);

        healthbarPrefab = new GameObject("Healthbar");
        healthbarPrefab.AddComponent<Canvas>().renderMode = RenderMode.WorldSpace;
        UI<Slider>("Slider", healthbarPrefab.transform).value = 1;

        slotPrefab = new GameObject("Slot");
        Mesh(slotPrefab, "Slot");
        Box(slotPrefab, CellSize);
        var shadow = Child("Shadow", slotPrefab.transform, false);
        Mesh(shadow, "SlotShadow");
        slotPrefab.AddComponent<SlotTrigger>().Shadow = shadow;

        // The fight puff lasts 1 second and the death puff 2 seconds.
        cloudsFightPrefab = EffectPrefab("CloudsFight", 1f);
        cloudsDeadPrefab = EffectPrefab("CloudsDead", 2f);
    }

    /// <summary>A particle puff that removes itself (DestroyP) after its life.</summary>
    static GameObject EffectPrefab(string name, float life)
    {
        var g = new GameObject(name);
        // With loop off, the system runs one cycle; DestroyP takes SecToDestroy as the time after
        // which it removes the object.
        g.AddComponent<ParticleSystem>().loop = false;
        g.AddComponent<ParticleSystemRenderer>();
        var d = g.AddComponent<DestroyP>();
        d.SecToDestroy = life;
        d.RandomPitch = false;
        return g;
    }

    /// <summary>Main.StoreTypes: the fill shown inside a storage for each resource.</summary>
    static void BuildStoreTypes()
    {
        // Six resources get a fill object named after them, e.g. "MedFill"; Egg is not among them.
        foreach (var t in new[] { Main.StoreType.Med, Main.StoreType.Vosk, Main.StoreType.Ambrosia, Main.StoreType.Pilca, Main.StoreType.Nectar, Main.StoreType.Ucrep })
        {
            var fill = new GameObject(t + "Fill");
            Mesh(fill, t + "Fill");
            // Each entry pairs a type with its fill object and starts at count 0.
            storeTypes.Add(new Res1 { type = t, count = 0, Pref = fill });
        }
    }

    /// <summary>
    /// Turns (type, count) pairs into a new Res list: Cost((Vosk, 10)) gives one Res of 10 Vosk,
    /// and no pairs give an empty list.
    /// </summary>
    static List<Res> Cost(params (Main.StoreType type, float count)[] items)
    {
        var l = new List<Res>();
        foreach (var i in items) l.Add(new Res { type = i.type, count = i.count });
        return l;
    }

    /// <summary>A construction's data with its *Add values equal to the base ones (as MakeCards sets them).</summary>
    static Constraction Construction(string name, float maxHp, float timeBuild, float maxBuffer, List<Res> build)
    {
        // The second assignment goes through the cast to UnityEngine.Object.name, whatever member
        // c.name resolves to on Constraction.
        var c = NewConstraction(name);
        c.name = name;
        ((Object)c).name = name;
        c.Icon = BlankSprite(name);
        c.Header = name + "Header";
        c.Content = name + "Content";
        // Every construction built here is open from the start.
        c.OpenedFromStart = c.Opened = true;
        c.MaxHP = c.MaxHPAdd = maxHp;
        c.TimeBuild = c.TimeBuildAdd = timeBuild;
        c.RepairTime = c.RepairTimeAdd = 10;
        c.maxBuffer = c.maxBufferAdd = maxBuffer;
        // Both fields get the same list instance, so a change made through one shows in the other.
        c.ResourcesBuild = c.ResourcesBuildAdd = build;
        // Same for the production list, which starts empty.
        c.ResourcesProd = c.ResourcesProdAdd = new List<Res>();
        // A repeated name replaces the earlier card.
        constractions[name] = c;
        return c;
    }

    /// <summary>The starting hive's kinds: the cell and the storages (one cell each).</summary>
    static void BuildHiveAssets()
    {
        // Sota: 100 HP, 10 seconds to build, buffer 10, and it costs 10 Vosk. The EggStorage below
        // has a buffer of 1; the other three storages have 150 HP, 15 seconds, a buffer of 50 and
        // a cost of 20 Vosk.
        sotaConst = Construction("Sota", 100, 10, 10, Cost((Main.StoreType.Vosk, 10)));
        CellPrefab(sotaConst);
        StoragePrefab(Construction("EggStorage", 100, 10, 1, Cost((Main.StoreType.Vosk, 10))), Main.StoreType.Egg);
        StoragePrefab(Construction("VoskStorage", 150, 15, 50, Cost((Main.StoreType.Vosk, 20))), Main.StoreType.Vosk);
        StoragePrefab(Construction("MedStorage", 150, 15, 50, Cost((Main.StoreType.Vosk, 20))), Main.StoreType.Med);
        StoragePrefab(Construction("PilcaStorage", 150, 15, 50, Cost((Main.StoreType.Vosk, 20))), Main.StoreType.Pilca);
    }

    /// <summary>
    /// The building starts at its card's full MaxHP, with the card kept on the HP component.
    /// </summary>
    static HP BuildingHP(GameObject g, Constraction c)
    {
        var hp = g.AddComponent<HP>();
        hp.type = HP.FriendType.Build;
        hp.hp = c.MaxHP;
        hp.BuildCard = c;
        hp.TimeToDead = 5;
        return hp;
    }

    /// <summary>A plain hive cell: Sota with its health, collider and pointer trigger.</summary>
    static GameObject CellPrefab(Constraction c)
    {
        // Every plain cell shares sotaMat instead of a material of its own. FinalPref links the
        // card back to this prefab, which BuildMain hands to Main as SotaPrefab.
        var g = new GameObject(c.name);
        g.AddComponent<MeshRenderer>().sharedMaterial = sotaMat;
        g.AddComponent<MeshFilter>();
        Box(g, CellSize);
        g.AddComponent<Sota>().Base = c;
        BuildingHP(g, c);
        g.AddComponent<SotaTrigger>();
        c.FinalPref = g;
        cellPrefabs[c.name] = g;
        return g;
    }

    /// <summary>A one-cell storage: SotaStorage (its own Store) with the fill markers it moves.</summary>
    static GameObject StoragePrefab(Constraction c, Main.StoreType type)
    {
        // Built like a plain cell, but with SotaStorage instead of Sota and with the stored
        // resource type.
        var g = new GameObject(c.name);
        g.AddComponent<MeshRenderer>().sharedMaterial = sotaMat;
        g.AddComponent<MeshFilter>();
        Box(g, CellSize);
        var s = g.AddComponent<SotaStorage>();
        s.Base = c;
        s.type = type;
        StoreMarkers(s);
        BuildingHP(g, c);
        g.AddComponent<SotaTrigger>();
        c.FinalPref = g;
        cellPrefabs[c.name] = g;
        return g;
    }

    /// <summary>A storage is its own Store, with the fill markers it moves and the place bees drop at.</summary>
    static void StoreMarkers(SotaStorage s)
    {
        // The storage is its own Store.
        s.Store = s;
        s.one = 0.01f;
        s.MinusOne = 0;
        s.Speed = 0.3f;
        // Floor sits 0.2 below the cell's centre; Filled and FilledGoing start at the centre.
        s.Floor = Child("Floor", s.transform, new Vector3(0, -0.2f, 0)).transform;
        s.Filled = Child("Filled", s.transform).transform;
        s.FilledGoing = Child("FilledGoing", s.transform).transform;
        // GoingPlace is a child of FilledGoing, so it moves whenever FilledGoing moves.
        s.GoingPlace = Child("GoingPlace", s.FilledGoing).transform;
        // Bees end their flights no lower than 4 (BeeFly) and unload within 2 units, so the drop
        // place stands above the storage.
        s.DropPlace = Child("DropPlace", s.transform, new Vector3(0, 3f, 0));
    }

    static Be BeeCard(string name, Main.BeeType type)
    {
        // A Be made with ScriptableObject.CreateInstance, its base and *Add values equal; every
        // bee costs 10 Med.
        var b = ScriptableObject.CreateInstance<Be>();
        b.name = name;
        b.Name = name;
        b.Icon = BlankSprite(name);
        b.Header = name + "Header";
        b.Content = name + "Content";
        b.Type = type;
        b.OpenedFromStart = b.Opened = true;
        b.Health = b.HealthAdd = 10;
        b.Speed = b.SpeedAdd = 100;
        b.maxBuffer = b.maxBufferAdd = 10;
        b.TimeToDo = b.TimeToDoAdd = 10;
        b.Cost = b.CostAdd = Cost((Main.StoreType.Med, 10));
        b.BuildSpeed = b.BuildSpeedAdd = 1;
        bes[name] = b;
        return b;
    }

    static void BuildBeeAssets()
    {
        // Both cards go into bes under their names and get a prefab each.
        BeePrefab(BeeCard("IdleBee", Main.BeeType.Idle));
        BeePrefab(BeeCard("BuilderBee", Main.BeeType.Builder));
    }

    /// <summary>A worker bee: Bee, its flight (BeeFly, ChillFly), health and the bucket it carries,
    /// three levels down as ResourcesBucket expects.</summary>
    static GameObject BeePrefab(Be card)
    {
        // The bee's root carries the mesh, a small box collider and a Rigidbody without gravity,
        // with drag to slow its moves.
        var g = new GameObject(card.Name);
        Mesh(g, card.Name);
        Box(g, new Vector3(0.4f, 0.4f, 0.6f));
        var rb = g.AddComponent<Rigidbody>();
        rb.useGravity = false;
        rb.drag = 0.5f;
        rb.angularDrag = 1f;
        var hp = g.AddComponent<HP>();
        hp.type = HP.FriendType.Bee;
        hp.hp = card.Health;
        hp.BeeCard = card;
        hp.TimeToDead = 5;
        hp.CloudsFight = cloudsFightPrefab;
        hp.CloudsDead = cloudsDeadPrefab;
        // Both bees and the queen get a HealVfx particle child that does not play on waking.
        hp.HealVfx = Particles("HealVfx", g.transform);
        var fly = g.AddComponent<BeeFly>();
        fly.Type = Main.BeeType.Carier;
        hp.BeeFly = fly;
        var chill = g.AddComponent<ChillFly>();
        chill.Speed = 100;
        chill.Chill = true;
        var bee = g.AddComponent<Bee>();
        bee.Base = card;
        bee.hp = hp;
        bee.beeFly = fly;
        // The Bee component links the card, health, flight and, further down, the bucket.
        bee.DigTimer = 2;

        var holder = Child("Holder", Child("Body", g.transform).transform);
        var bucketGo = Child("Bucket", holder.transform);
        var ps = bucketGo.AddComponent<ParticleSystem>();
        ps.playOnAwake = false;
        ps.loop = false;
        bucketGo.AddComponent<ParticleSystemRenderer>();
        var audio = bucketGo.AddComponent<AudioSource>();
        audio.playOnAwake = false;
        var bucket = bucketGo.AddComponent<ResourcesBucket>();
        bucket.bee = bee;
        bucket.Audio = audio;
        // Both carried objects start hidden under the bucket.
        bucket.ResBucketObj = Child("Resource", bucketGo.transform, false);
        Mesh(bucket.ResBucketObj, "Resource");
        bucket.EggObj = Child("Egg", bucketGo.transform, false);
        Mesh(bucket.EggObj, "Egg");
        // Six colours; ResColorHEX and ResColor share indexes, so entry i of each describes the
        // same resource.
        var colours = new[] { new Color(1f, 0.55f, 0f), new Color(0.45f, 0.3f, 0.15f), new Color(0.2f, 0.8f, 0.2f), new Color(1f, 0.9f, 0.1f), new Color(0.2f, 0.4f, 1f), new Color(0.1f, 0.1f, 0.1f) };
        bucket.ResColorHEX = colours;
        bucket.ResColor = new Material[colours.Length];
        // Each material takes the colour at the same index, e.g. Res1 is brown.
        for (int i = 0; i < colours.Length; i++) { bucket.ResColor[i] = BlankMat("Res" + i); bucket.ResColor[i].color = colours[i]; }
        bucket.DropReso = BlankClip("DropReso");
        bucket.PickReso = BlankClip("PickReso");
        bucket.PickEgg = BlankClip("PickEgg");
        bucket.DropEgg = BlankClip("DropEgg");
        bee.bucket = bucket;

        // Links the card to its prefab; BuildHive and BuildMain read the prefab through the card.
        card.Prefab = g;
        return g;
    }

    /// <summary>The queen. Its egg holders start as one empty slot, so its first laying rebuilds
    /// them from the egg storages tagged Finish.</summary>
    static void BuildKingPrefab()
    {
        // The queen's box is 1.2 by 1 by 1.6, with 30 as cooldownegg.
        kingPrefab = new GameObject("King");
        Mesh(kingPrefab, "King");
        Box(kingPrefab, new Vector3(1.2f, 1f, 1.6f));
        var king = kingPrefab.AddComponent<King>();
        king.cooldownegg = 30;
        king.EggHolders = new List<SotaStorage> { null };
        // NeUper matches KingSpot's height of 2.2, and Uper sits 0.15 above it.
        king.NeUper = new Vector3(0, 2.2f, 0);
        king.Uper = new Vector3(0, 2.35f, 0);
        var hp = kingPrefab.AddComponent<HP>();
        hp.type = HP.FriendType.Queen;
        // 500 HP, against 10 for each worker bee's card.
        hp.hp = 500;
        hp.CloudsFight = cloudsFightPrefab;
        hp.CloudsDead = cloudsDeadPrefab;
        hp.HealVfx = Particles("HealVfx", kingPrefab.transform);
    }

    /// <summary>TabGroup.ButtonPref: a build or action button (icon, count) with its tooltip.</summary>
    static void BuildButtonPrefab()
    {
        // With a null parent the prefab has no parent; Button and ButtonTrigger sit on the same
        // image, as in Btn.
        var img = Panel("BuildButton", null);
        buttonPrefab = img.gameObject;
        buttonPrefab.AddComponent<Button>().targetGraphic = img;
        buttonPrefab.AddComponent<ButtonTrigger>();
        var tip = buttonPrefab.AddComponent<ToolTipTrigger>();
        // The tooltip starts with empty header and content.
        tip.Header = "";
        tip.Content = "";
        Panel("Icon", buttonPrefab.transform);
        Label("Count", buttonPrefab.transform);
    }

    // =============================================================================================
    // The world: light, camera rig, sea, throne, folders, the starting hive and the queen
    // =============================================================================================

    static void BuildLight()
    {
        // The only directional light; NightManager gets this transform as SunRotation.
        var s = Root("Sun");
        s.transform.rotation = Quaternion.Euler(42f, 96f, 161f);
        var l = s.AddComponent<Light>();
        l.type = LightType.Directional;
        sun = s.transform;
    }

    /// <summary>Point (pivot) > CameraController (the rig that eases to ZoomPoint) > Main Camera;
    /// Camera.main.transform.parent.parent is Point, as the scripts walk it.</summary>
    static void BuildCameraRig()
    {
        // point is both the rig's pivot and the PointCamera that Main gets.
        var p = Root("Point");
        point = p.transform;
        pointCamera = p;
        // ZoomPoint and the rig start at the same local pose, 10 up and 9 back and tilted 45
        // degrees (about 13.45 units from the pivot), so the rig has no distance to close at the
        // start.
        var zoom = Child("ZoomPoint", point, new Vector3(0, 10, -9));
        zoom.transform.localRotation = Quaternion.Euler(45, 0, 0);
        var rig = Child("CameraController", point, new Vector3(0, 10, -9));
        rig.transform.localRotation = Quaternion.Euler(45, 0, 0);
        var cam = Child("Main Camera", rig.transform);
        // The MainCamera tag lets Camera.main find it; the PhysicsRaycaster sends pointer events
        // to 3D colliders such as cells and slots.
        cam.tag = "MainCamera";
        cam.AddComponent<Camera>();
        cam.AddComponent<AudioListener>();
        cam.AddComponent<PhysicsRaycaster>();
        var cc = rig.AddComponent<CameraController>();
        cc.Point = point;
        cc.ZoomPoint = zoom.transform;
        cc.Orientir = cam.transform;
        cc.ZoomSpeed = 500;
        cc.MovingZoomSpeed = 5;
        // The zoom stays between 5 and 40 and the turn between -30 and 30.
        cc.MaxMinZoom = new Vector2(5, 40);
        cc.MaxMinRot = new Vector2(-30, 30);
        cc.MoveSpeed = 20;
        cc.RotateSpeed = 10;

        // Not in roots, so it stays inactive; its camera is also tagged MainCamera, but while it
        // is off Camera.main does not pick it.
        var spectator = Root("SpectatorCamera", false);
        spectatorCamera = spectator.AddComponent<FollowToObject>();
        var scam = Child("SpectatorCam", spectator.transform, new Vector3(0, 3, -5));
        scam.tag = "MainCamera";
        scam.AddComponent<Camera>();
    }

    static void BuildEventSystem()
    {
        // UI buttons only get clicks while an EventSystem with an input module is in the scene.
        var e = Root("EventSystem");
        e.AddComponent<EventSystem>();
        e.AddComponent<StandaloneInputModule>();
    }

    static void BuildWorld()
    {
        // The ocean lies 0.5 below the hive's cells at height 0; the clouds sit 40 above and the
        // bottom 20 below.
        ocean = Root("Ocean");
        ocean.transform.position = new Vector3(0, -0.5f, 0);
        Mesh(ocean, "Ocean");

        clouds = Root("Clouds");
        clouds.transform.position = new Vector3(0, 40, 0);
        Mesh(clouds, "Clouds");
        bottom = Root("Bottom");
        bottom.transform.position = new Vector3(0, -20, 0);
        Mesh(bottom, "Bottom");

        // The queen's throne: cells that touch it are tagged Throne by Main.Check, the roots the
        // hive's cells must stay connected to.
        var throne = Root("Throne");
        // The throne has the cell collider at the origin, so it fills hex (0, 0), the centre of
        // both rings.
        throne.tag = "Finish";
        Mesh(throne, "Throne");
        Box(throne, CellSize);

        // Flowers the diggers fly to; as drop places, they stand where a flight ends (4 high).
        var dig = Root("DigPoints");
        // Three flowers: (18, 4, 6), (-16, 4, 12) and (4, 4, -20).
        foreach (var p in new[] { new Vector3(18, 4, 6), new Vector3(-16, 4, 12), new Vector3(4, 4, -20) })
        {
            var d = Child("DigPoint", dig.transform, p);
            Mesh(d, "Flower");
            digPoints.Add(d.AddComponent<DiggerPoint>());
        }
    }

    static void BuildFolders()
    {
        // Each folder is an empty scene root.
        sotaFolder = Root("SotaFolder").transform;
        buildingFolder = Root("BuildingFolder").transform;
        beeFolder = Root("BeeFolder").transform;
        shotFolder = Root("ShotFolder").transform;
        enemieFolder = Root("EnemieFolder").transform;
    }

    /// <summary>World position of hex cell (q, r): neighbours lie 60 degrees apart, CellStep away.</summary>
    static Vector3 Hex(int q, int r) => new Vector3(CellStep * 0.8660254f * q, 0, CellStep * (r + q * 0.5f));

    /// <summary>The starting hive that the first run saves as StartSave: the throne's ring with two
    /// egg storages (tagged Finish, the queen's egg holders), a second ring with wax, honey and
    /// pollen storages, the queen, idle and builder bees.</summary>
    static void BuildHive()
    {
        // The six neighbours of the throne's hex, each 2 units away: (1, 0) comes to (1.732, 0, 1)
        // and (0, 1) to (0, 0, 2).
        var ring1 = new (int q, int r, string kind)[]
        {
            (1, 0, "EggStorage"), (0, 1, "Sota"), (-1, 1, "Sota"), (-1, 0, "EggStorage"), (0, -1, "Sota"), (1, -1, "Sota"),
        };
        // Twelve cells at hex distance 2: (2, 0) comes to (3.464, 0, 2), 4 units from the centre,
        // and (2, -1) to (3.464, 0, 0), about 3.46 away.
        var ring2 = new (int q, int r, string kind)[]
        {
            (2, 0, "Sota"), (2, -1, "PilcaStorage"), (2, -2, "Sota"), (1, -2, "Sota"), (0, -2, "MedStorage"), (-1, -1, "Sota"),
            (-2, 0, "Sota"), (-2, 1, "Sota"), (-2, 2, "Sota"), (-1, 2, "Sota"), (0, 2, "VoskStorage"), (1, 1, "Sota"),
        };
        // Only the first egg storage in ring order, at (1, 0), starts with current 1; the one at
        // (-1, 0) starts at 0.
        bool firstEgg = true;
        foreach (var c in ring1)
        {
            var g = Place(cellPrefabs[c.kind], Hex(c.q, c.r), Quaternion.identity, buildingFolder);
            if (c.kind == "EggStorage")
            {
                // The tag is set on the placed copy, not on the prefab, so only these two starting
                // egg storages carry Finish.
                g.tag = "Finish";
                g.GetComponent<SotaStorage>().current = firstEgg ? 1 : 0;
                firstEgg = false;
            }
        }
        foreach (var c in ring2)
        {
            var g = Place(cellPrefabs[c.kind], Hex(c.q, c.r), Quaternion.identity, buildingFolder);
            var s = g.GetComponent<SotaStorage>();
            // Plain cells have no SotaStorage and keep their prefab state.
            if (s == null) continue;
            // Vosk storage starts at 40, Med at 30 and any other type at 10, so the Pilca storage
            // starts at 10.
            s.current = s.type == Main.StoreType.Vosk ? 40 : s.type == Main.StoreType.Med ? 30 : 10;
        }

        // The queen goes under BeeFolder at KingSpot, the spot Main also gets as KingPos.
        Place(kingPrefab, KingSpot, kingPrefab.transform.rotation, beeFolder);

        var idle = bes["IdleBee"].Prefab;
        var builder = bes["BuilderBee"].Prefab;
        // Six spots 6 to 7 units high around the hive; the first four get idle bees and the last
        // two builders.
        var beeSpots = new[] { new Vector3(3, 6, 0), new Vector3(-3, 6, 0), new Vector3(0, 6, 3), new Vector3(0, 6, -3), new Vector3(2, 7, 2), new Vector3(-2, 7, -2) };
        for (int i = 0; i < beeSpots.Length; i++)
            Place(i < 4 ? idle : builder, beeSpots[i], Quaternion.identity, beeFolder);
    }

    // =============================================================================================
    // Waves and the managers that live outside the canvas
    // =============================================================================================

    static void BuildWaves()
    {
        // A single wave entry with an empty list. The 5 minute, 0 second countdown matches the
        // HUD's starting "05:00".
        var g = Root("Waves");
        waves = g.AddComponent<Waves>();
        waves.WavesList = new List<Waves.WavesInt> { new Waves.WavesInt { WavesListVarList = new List<Waves.WavesListVar>() } };
        waves.MinToWaves = 5;
        waves.SecToWaves = 0;
        waves.Min = 5;
        waves.Sec = 0;
        waves.WaitingEndWaves = true;
        waves.WaveSound = Sound("WaveSound", g.transform, 3);
        waves.VictorySound = Sound("VictorySound", g.transform, 3);
        // Three spawn points at height 10, each about 78 to 80 units out, e.g. (-60, 10, 50).
        waves.SpawnLocation = new[]
        {
            Child("SpawnLocation", g.transform, new Vector3(80, 10, 0)).transform,
            Child("SpawnLocation", g.transform, new Vector3(-60, 10, 50)).transform,
            Child("SpawnLocation", g.transform, new Vector3(0, 10, -80)).transform,
        };
        waves.EnemieFolder = enemieFolder;
        // The enemy hive point is 120 units out on both x and z and 15 up.
        waves.EnemyHive = Child("EnemyHive", g.transform, new Vector3(120, 15, 120)).transform;
        waves.Ocean = ocean.transform;
        waves.SkyBoxMat = BlankMat("SkyBox");
        // Built here under Waves, but read by BuildHud for the peaceful hornets.
        hornetsSpawn = Child("PeacefulHornetsSpawn", g.transform, new Vector3(0, 8, 25)).transform;
    }

    static void BuildManagers()
    {
        // The NightLight starts inactive, with a Light of its own.
        var night = Root("NightManager");
        var nm = night.AddComponent<NightManager>();
        nm.SunRotation = sun;
        nm.NightLight = Child("NightLight", night.transform, false);
        nm.NightLight.AddComponent<Light>();
        nm.rotationSpeed = 10;

        var sm = Root("SoundManager");
        // The SoundManager gets the shared MainMixer asset.
        var sound = soundManager = sm.AddComponent<SoundManager>();
        sound.AudioMixer = mixer;
        sound.FightSound = new[] { BlankClip("Fight1"), BlankClip("Fight2") };
        sound.SwingsSound = new[] { BlankClip("Swings1"), BlankClip("Swings2") };
        sound.HealthSound = BlankClip("Health");
        // A 180-second looping music track; setting playOnAwake after Sound makes it start when
        // the root wakes, unlike the other sources Sound makes.
        sound.MainMusic = Sound("MainMusic", sm.transform, 180, true);
        sound.MainMusic.playOnAwake = true;
        sound.BuildSound = Sound("BuildSound", sm.transform);
        sound.BuildDestorySound = Sound("BuildDestorySound", sm.transform);
        sound.WeaponEquip = Sound("WeaponEquip", sm.transform);
        sound.WeaponUnEquip = Sound("WeaponUnEquip", sm.transform);
        sound.GameOverSound = Sound("GameOverSound", sm.transform, 5);
        sound.BuildBlock = Sound("BuildBlock", sm.transform);

        // Both managers sit on roots of their own; BuildHud and BuildMainMenu read them through
        // these fields.
        buttonsCheck = Root("ButtonsCheck").AddComponent<ButtonsCheck>();
        serialization = Root("SerializationManager").AddComponent<SerializationManager>();

        var paint = Root("PaintSots").AddComponent<PaintSots>();
        paint.GreatAtlas = greatAtlas;
        // Both atlases are new, empty textures.
        paint.NormalAtlas = new Texture2D { name = "NormalAtlas" };
        paint.NextAtlas = new Texture2D { name = "NextAtlas" };

        var cards = Root("CardsPull").AddComponent<CardsPull>();
        // Each pair starts on the same material: SotaOne is sotaMat, the material every plain cell
        // uses.
        cards.SotaOneOriginal = cards.SotaOne = sotaMat;
        cards.SotaTwoOriginal = cards.SotaTwo = BlankMat("SotaTwo");
        cards.SotaOne3LVL = BlankMat("SotaOne3LVL");
        cards.SotaTwo3LVL = BlankMat("SotaTwo3LVL");
    }

    /// <summary>Main with its ray helpers (Zero > One > Two, Three, Four: Check casts from One towards
    /// Three and puts slots at Four), its prefabs, data lists and folders.</summary>
    static void BuildMain()
    {
        // Two and Three both sit 1 unit ahead of One (CellStep / 2 is 1), and Four sits 2 ahead,
        // one cell step.
        var g = Root("Main");
        var zero = Child("Zero", g.transform);
        var one = Child("One", zero.transform);
        var two = Child("Two", one.transform, new Vector3(0, 0, CellStep / 2));
        var three = Child("Three", one.transform, new Vector3(0, 0, 1));
        var four = Child("Four", one.transform, new Vector3(0, 0, CellStep));
        var rota = Child("Rota", g.transform);
        // KingPos uses the same KingSpot where BuildHive places the queen.
        var kingPos = Child("KingPos", g.transform, KingSpot).transform;

        main = g.AddComponent<Main>();
        main.Zero = zero.transform;
        main.One = one.transform;
        main.Two = two.transform;
        main.Three = three.transform;
        main.Four = four.transform;
        main.Rota = rota.transform;
        main.KingPos = kingPos;
        main.KingPref = kingPrefab;
        // The cell prefab comes from the Sota card's FinalPref, set in CellPrefab.
        main.SotaPrefab = sotaConst.FinalPref;
        main.SotaConst = sotaConst;
        main.SlotPrefab = slotPrefab;
        main.IdleBeePrefab = bes["IdleBee"].Prefab;
        main.BuilderBeePrefab = bes["BuilderBee"].Prefab;
        main.HealthbarPref = healthbarPrefab;
        main.StopVfx = stopVfxPrefab;
        main.RepairVFX = repairVfxPrefab;
        // Main gets its own lists, so adding to or removing from them leaves the builder's lists
        // alone; the entries themselves are shared.
        main.StoreTypes = new List<Res1>(storeTypes);
        main.DigPoints = new List<DiggerPoint>(digPoints);
        // The cards come in the dictionary's enumeration order.
        main.Constractions = new List<Constraction>(constractions.Values);
        main.Bes = new List<Be>(bes.Values);
        // No research cards are set here; the list starts empty.
        main.Researches = new List<ResearchesCards>();
        main.StopIcon = BlankSprite("StopIcon");
        main.InfoIcon = BlankSprite("InfoIcon");
        main.mat = checkMat;
        main.RemoveMat = removeMat;
        main.CurrentMat = currentMat;
        main.SotaFolder = sotaFolder.gameObject;
        main.BuildingFolder = buildingFolder.gameObject;
        main.BeeFolder = beeFolder.gameObject;
        main.ShotFolder = shotFolder.gameObject;
        main.PointCamera = pointCamera;
        main.SpectatorCamera = spectatorCamera;
        // Both panels are made in BuildCanvas, which is why BuildMain runs after it.
        main.InfoAboutStores = infoAboutStores;
        main.Pricel = pricel;
    }

    // =============================================================================================
    // The canvas: HUD, build menu, research menu, panels, main menu, comic and end panel
    // =============================================================================================

    static GameObject infoAboutStores, pricel, startImage, startComics, mainMenu, translationPanel, tutorMenu;
    /// <summary>
    /// These are set by the canvas builders and read by WireMainMenuController at the end of
    /// BuildCanvas.
    /// </summary>
    static GameObject endPanel, endPanelContinue;
    static Animator menuAnim, endAnim;
    static TextLocaliser endPanelTL;
    static RectTransform mainm, settings, regimes;
    static TextMeshProUGUI sotaNumber, beeNumber;
    static TMP_Dropdown languageDropdown;

    static void BuildCanvas()
    {
        // A screen-overlay canvas with a scaler and a GraphicRaycaster, which lets its buttons
        // take clicks.
        var c = Root("Canvas");
        c.layer = 5;
        c.AddComponent<RectTransform>();
        c.AddComponent<Canvas>().renderMode = RenderMode.ScreenSpaceOverlay;
        c.AddComponent<CanvasScaler>();
        c.AddComponent<GraphicRaycaster>();
        canvas = c.transform;

        // The controllers the canvas' buttons call.
        var mmc = Root("MainMenuController");
        menu = mmc.AddComponent<MainMenuController>();
        hud = Rect("HUD", canvas);
        gameMenu = hud.gameObject.AddComponent<GameMenuController>();

        // The order counts: BuildLocalisation reads the dropdown made in BuildMainMenu, and
        // WireMainMenuController reads fields from all the others.
        BuildHud();
        BuildGameMenu();
        BuildResearchMenu();
        BuildPanels();
        BuildTutorial();
        BuildToolTip();
        BuildMainMenu();
        BuildComics();
        BuildEndPanel();
        BuildLocalisation();
        WireMainMenuController();
    }

    static void BuildHud()
    {
        // The counters start as "0/400" cells and "0/250" bees, each with a TextBolder pointed at
        // its own label.
        sotaNumber = Label("SotaNumber", hud, "0/400");
        sotaNumber.gameObject.AddComponent<TextBolder>().Text = sotaNumber;
        beeNumber = Label("BeeNumber", hud, "0/250");
        beeNumber.gameObject.AddComponent<TextBolder>().Text = beeNumber;

        gameMenu.Rubber = Btn("Rubber", hud, gameMenu, "RubberChange", 3);
        gameMenu.SlotsChange = Btn("SlotsChange", hud, gameMenu, "ChangeSlots", 3);
        gameMenu.Alarm = Btn("Alarm", hud, gameMenu, "ChangeAlarm", 3);
        // GameSpeed shows Speed1 at the start; the other two icons start hidden.
        var speed = Btn("GameSpeed", hud, gameMenu, "ChangeGameSpeed");
        gameMenu.SpeedIcons = new[]
        {
            Panel("Speed1", speed.transform).gameObject,
            Panel("Speed2", speed.transform, false).gameObject,
            Panel("Speed3", speed.transform, false).gameObject,
        };
        // The first closed-menu button calls ButtonsCheck.SwitchGameMenu, and the second calls
        // GameMenuController.SwitchLabeMenu.
        gameMenu.ClosedMenuBatton1 = Btn("ClosedMenuBatton1", hud, buttonsCheck, "SwitchGameMenu").gameObject;
        gameMenu.ClosedMenuBatton2 = Btn("ClosedMenuBatton2", hud, gameMenu, "SwitchLabeMenu").gameObject;

        // The wave timer and its skip button.
        var wp = Rect("WavesPanel", hud);
        waves.TimerText = Label("TimerText", wp, "05:00");
        var skip = Btn("ButtonSkip", wp, waves, "RestTimer");
        waves.ButtonSkip = skip;
        waves.ButtonSkipTextWaves = Label("ButtonSkipTextWaves", skip.transform, "Wave").gameObject;
        waves.ButtonSkipTextChill = Label("ButtonSkipTextChill", skip.transform, "Skip").gameObject;
        waves.ButtonSkipTextNumber = Label("ButtonSkipTextNumber", skip.transform, "0");
        // The game-over panel hangs on the canvas itself, not on the HUD, and starts hidden.
        waves.GameOverCanvas = Panel("GameOverCanvas", canvas, false).gameObject;

        // Abilities, opened by research: the bell (alarm), peaceful hornets and retreat.
        var ab = Rect("Abilities", hud);
        // The research opener and the two abilities share one object; the opener holds the bell
        // and the three ability buttons.
        var open = ab.gameObject.AddComponent<OpenResearchButton>();
        var hornets = ab.gameObject.AddComponent<CallOfPeacefulHornets>();
        var retreat = ab.gameObject.AddComponent<RetreatEnemy>();
        open.Bell = gameMenu.Alarm.gameObject;
        hornets.SpawnLocation = hornetsSpawn;
        hornets.MinToSpawn = 3;
        // Hornets and retreat both get MinToSpawn 3 and Min -1.
        hornets.Min = -1;
        var h1 = Btn("HornetButton1", ab, hornets, "SpawnHornet", 3);
        hornets.ButtonSpawn = h1;
        hornets.TimerText = Label("TimerText", h1.transform);
        open.HornetButton1 = h1.gameObject;
        var h2 = Btn("HornetButton2", ab, hornets, "SpawnHornet2", 3);
        hornets.ButtonSpawn2 = h2;
        hornets.TimerText2 = Label("TimerText2", h2.transform);
        open.HornetButton2 = h2.gameObject;
        retreat.MinToSpawn = 3;
        retreat.Min = -1;
        var re = Btn("RetreatEnemyButton", ab, retreat, "RetreatEnemyGo");
        retreat.ButtonSpawn = re;
        retreat.TimerText = Label("TimerText", re.transform);
        open.RetreatEnemyButton = re.gameObject;

        // The ammo marker starts hidden.
        var reload = Rect("ReloadIcon", hud).gameObject.AddComponent<ReloadIcon>();
        reload.Ammo = Panel("Ammo", reload.transform, false).gameObject;
        pricel = Panel("Pricel", hud, false).gameObject;
        // UnscaledTime lets the save icon animate while Time.timeScale is 0.
        var save = Panel("SaveIcon", hud).gameObject.AddComponent<Animator>();
        save.updateMode = AnimatorUpdateMode.UnscaledTime;
        serialization.SaveAnimator = save;
    }

    /// <summary>The build menu (TabGroup): its tabs, pages and the selected building's name.</summary>
    static void BuildGameMenu()
    {
        // The build menu panel is what GameMenuController knows as GameMenu.
        var gm = Panel("GameMenu", canvas);
        gameMenu.GameMenu = gm.gameObject;
        // On the canvas, not on GameMenu: GameMenuController.Start hides GameMenu, and a TabGroup there
        // would get its Start (MakeFirst) only when a selection first opens the menu, wiping its panel.
        tabGroup = canvas.gameObject.AddComponent<TabGroup>();
        tabGroup.SelectedColor = new Color(1f, 0.8f, 0.3f);
        tabGroup.NormalColor = Color.white;
        tabGroup.HoverColor = new Color(1f, 0.93f, 0.7f);
        var tabs = Rect("Tabs", gm.transform);
        // The only tab button, marked First.
        var first = Panel("FirstTab", tabs);
        var gb = first.gameObject.AddComponent<GroupButton>();
        gb.tabGroup = tabGroup;
        gb.Background = first;
        gb.First = true;
        Label("Text", first.transform, "FirstTab");
        tabGroup.tabButtons = new List<GroupButton> { gb };
        tabGroup.FirstPan = Rect("FirstPan", gm.transform).gameObject;
        tabGroup.BuildPan = Rect("BuildPan", gm.transform).gameObject;
        tabGroup.CustomPan = Rect("CustomPan", gm.transform).gameObject;
        // The scroll view moves CustomPan, and the two arrow buttons call TabGroup's scroll
        // methods.
        var scroll = UI<ScrollRect>("ScrollPan", gm.transform);
        scroll.content = tabGroup.CustomPan.GetComponent<RectTransform>();
        tabGroup.ScrollPan = scroll.gameObject;
        tabGroup.scrollRect = scroll;
        Btn("ScrollLeft", scroll.transform, tabGroup, "ScrollLeft");
        Btn("ScrollRight", scroll.transform, tabGroup, "ScrollRight");
        tabGroup.ButtonPref = buttonPrefab;
        tabGroup.BuildName = Label("BuildName", gm.transform);
    }

    /// <summary>The laboratory's menu: level pages, the three endings and their video.</summary>
    static void BuildResearchMenu()
    {
        // The hidden ResearchMenu rect is what GameMenuController and ResearchesMenuOpenClosed
        // know; the visible panel holds the level pages.
        var shown = Rect("ResearchMenu", canvas, false).gameObject;
        gameMenu.ResearchMenu = shown;
        var rm = Panel("ResearchesMenu", canvas);
        var r = rm.gameObject.AddComponent<ResearchesMenuOpenClosed>();
        r.OpenClosedResearchesMenu = shown;
        r.ResearchesMenu = rm.rectTransform;
        r.Lvl1ResearchPanel = Rect("Lvl1ResearchPanel", rm.transform);
        r.Lvl2ResearchPanel = Rect("Lvl2ResearchPanel", rm.transform);
        r.Lvl3ResearchPanel = Rect("Lvl3ResearchPanel", rm.transform);
        r.TheEndResearchPanel = Rect("TheEndResearchPanel", rm.transform);
        Btn("OpenLvl1", rm.transform, r, "OpenLvl1");
        Btn("OpenLvl2", rm.transform, r, "OpenLvl2");
        Btn("OpenLvl3", rm.transform, r, "OpenLvl3");
        Btn("OpenTheEnd", rm.transform, r, "OpenTheEnd");
        Btn("CloseResearchMenu", rm.transform, gameMenu, "SwitchLabeMenu");
        var end = r.TheEndResearchPanel;
        r.MilitaryEndClosed = Panel("MilitaryEndClosed", end).gameObject;
        // Each ending starts with its closed panel shown and its open button hidden, with a "0/10"
        // counter.
        var mil = Btn("MilitaryEndOpen", end, r, "ActivateEndMilitary", false);
        r.MilitaryEndOpen = mil.gameObject;
        r.ButtonTriggerMilitary = mil.GetComponent<ButtonTrigger>();
        r.CountResearchMilitaryText = Label("CountResearchMilitaryText", end, "0/10");
        r.BeeEndClosed = Panel("BeeEndClosed", end).gameObject;
        var bee = Btn("BeeEndOpen", end, r, "ActivateEndBee", false);
        r.BeeEndOpen = bee.gameObject;
        r.ButtonTriggerBee = bee.GetComponent<ButtonTrigger>();
        r.CountResearchBeeText = Label("CountResearchBeeText", end, "0/10");
        r.ConstractionEndClosed = Panel("ConstractionEndClosed", end).gameObject;
        var con = Btn("ConstractionEndOpen", end, r, "ActivateEndConstraction", false);
        r.ConstractionEndOpen = con.gameObject;
        r.ButtonTriggerConstraction = con.GetComponent<ButtonTrigger>();
        r.CountResearchConstractionText = Label("CountResearchConstractionText", end, "0/10");
        // The video player sits on a hidden RawImage and does not play on waking; the three clips
        // are 30 seconds each.
        var video = UI<RawImage>("VideoPlayer", canvas, false).gameObject.AddComponent<VideoPlayer>();
        video.playOnAwake = false;
        r.videoPlayer = video;
        r.MilitaryVideo = new VideoClip("MilitaryVideo", 30);
        r.BeeVideo = new VideoClip("BeeVideo", 30);
        r.CosmoVideo = new VideoClip("CosmoVideo", 30);
    }

    /// <summary>Storage info, colony stats and the wave warnings.</summary>
    static void BuildPanels()
    {
        // Hidden at the start; its cross hides it again.
        infoAboutStores = Panel("InfoAboutStores", canvas, false).gameObject;
        CloseBtn("CloseButton", infoAboutStores.transform, infoAboutStores);

        // The GameStats holder stays active while its stats panel starts hidden, and the cross
        // hides only the panel.
        var holder = Rect("GameStats", canvas);
        var gs = holder.gameObject.AddComponent<GameStats>();
        var stats = Panel("gameStats", holder, false);
        gs.gameStats = stats.gameObject;
        gs.IdleText = Label("IdleText", stats.transform, "0");
        gs.BuilderText = Label("BuilderText", stats.transform, "0");
        gs.MilitaryText = Label("MilitaryText", stats.transform, "0");
        gs.MedicText = Label("MedicText", stats.transform, "0");
        gs.AlliesText = Label("AlliesText", stats.transform, "0");
        gs.KinderText = Label("KinderText", stats.transform, "0");
        gs.VoskText = Label("VoskText", stats.transform, "0");
        gs.MedText = Label("MedText", stats.transform, "0");
        gs.AmbrosText = Label("AmbrosText", stats.transform, "0");
        gs.UkrepText = Label("UkrepText", stats.transform, "0");
        gs.DiedBees = Label("DiedBees", stats.transform, "0");
        gs.DiedEnemies = Label("DiedEnemies", stats.transform, "0");
        CloseBtn("CloseButton", stats.transform, stats.gameObject);

        // Both warnings start hidden and close through WarningPanel.ClosedWarningPanel; only the
        // queen warning's text is kept on WarningPanel.
        var wpHolder = Rect("WarningPanel", canvas);
        var wp = wpHolder.gameObject.AddComponent<WarningPanel>();
        var king = Panel("WarningPanelKing", wpHolder, false);
        wp.WarningPanelKing = king.gameObject;
        wp.TextPanelKing = Localised("TextPanelKing", king.transform, "WavesText2");
        Btn("ClosedWarningPanel", king.transform, wp, "ClosedWarningPanel");
        var war = Panel("WarningPanelWarBee1", wpHolder, false);
        wp.WarningPanelWarBee1 = war.gameObject;
        Localised("Text", war.transform, "WavesText1");
        Btn("ClosedWarningPanel", war.transform, wp, "ClosedWarningPanel");
    }

    /// <summary>The start tutorial's panel: its text and its one button (wired by Tutorial itself).</summary>
    static void BuildTutorial()
    {
        // The Tutorial component sits on its own root, while its panel hangs on the canvas and
        // starts hidden.
        var root = Root("Tutorial");
        var tut = root.AddComponent<Tutorial>();
        var panel = Panel("TutorialPanel", canvas, false);
        tut.TutorialPanel = panel.gameObject;
        tut.Text = Localised("TutorialText", panel.transform, "Tutorial1");
        var img = Panel("TutorialButton", panel.transform);
        img.gameObject.AddComponent<Button>().targetGraphic = img;
        img.gameObject.AddComponent<ButtonTrigger>();
        tut.Button = img.gameObject;
        tut.ButtonText = Localised("ButtonText", img.transform, "Ok");
        tut.ResourceNamesPanel = Panel("ResourceNamesPanel", canvas, false).gameObject;
        tut.QueenStatsMenu = Particles("QueenStatsMenu", root.transform);
        // KingSpot plus 2 up puts the particles at (0, 4.2, 0), above the queen.
        tut.QueenStatsMenu.transform.position = KingSpot + Vector3.up * 2;
        tutorMenu = Panel("TutorMenu", canvas, false).gameObject;
    }

    static void BuildToolTip()
    {
        // The tooltip wraps at 80 characters.
        var t = Panel("ToolTip", canvas);
        var tip = t.gameObject.AddComponent<ToolTip>();
        tip.rect = t.rectTransform;
        tip.layout = t.gameObject.AddComponent<LayoutElement>();
        tip.header = Label("header", t.transform);
        tip.content = Label("content", t.transform);
        tip.charWrap = 80;
        // Six hidden cost slots; CostTexts[i] is the label inside CostImages[i].
        for (int i = 0; i < 6; i++)
        {
            var ci = Panel("CostImage", t.transform, false);
            tip.CostImages.Add(ci);
            tip.CostTexts.Add(Label("CostText", ci.transform));
        }
        // Pilca, Nectar, Vosk, Med, Ambrosia, Ucrep, Egg.
        tip.cls = new List<Color> { new Color(1f, 0.9f, 0.1f), new Color(0.2f, 0.4f, 1f), new Color(0.45f, 0.3f, 0.15f), new Color(1f, 0.55f, 0f), new Color(0.2f, 0.8f, 0.2f), new Color(0.1f, 0.1f, 0.1f), Color.white };
    }

    /// <summary>The main menu: its animator (whose clips call MainMenuScript), the button column Mainm,
    /// and the settings and modes panels, open at x scale 1 and closed at 0.</summary>
    static void BuildMainMenu()
    {
        startImage = Panel("StartImage", canvas, false).gameObject;
        var mm = Panel("MainMenu", canvas);
        mainMenu = mm.gameObject;
        // UnscaledTime keeps the menu's clips and their events running while the game is paused.
        menuAnim = mainMenu.AddComponent<Animator>();
        menuAnim.updateMode = AnimatorUpdateMode.UnscaledTime;
        menuScript = mainMenu.AddComponent<MainMenuScript>();
        // NewGame runs NewGame and Close, Load runs Load, Close and SetTimeOnClose, and Close runs
        // Close and SetTimeOnClose, all at MenuClip; Open runs Open at 0 and SetTimeOnOpen at
        // MenuClip.
        menuAnim.AddClipEvent("NewGame", MenuClip, menuScript, "NewGame");
        menuAnim.AddClipEvent("NewGame", MenuClip, menuScript, "Close");
        menuAnim.AddClipEvent("Load", MenuClip, menuScript, "Load");
        menuAnim.AddClipEvent("Load", MenuClip, menuScript, "Close");
        menuAnim.AddClipEvent("Load", MenuClip, menuScript, "SetTimeOnClose");
        menuAnim.AddClipEvent("Close", MenuClip, menuScript, "Close");
        menuAnim.AddClipEvent("Close", MenuClip, menuScript, "SetTimeOnClose");
        menuAnim.AddClipEvent("Open", 0, menuScript, "Open");
        menuAnim.AddClipEvent("Open", MenuClip, menuScript, "SetTimeOnOpen");

        // MainMenuScript.UpdateButtons shows one of each pair: B while the start image is up (Play)
        // or while no GameSave exists (a blank Load), A otherwise (Continue, Save, Load).
        mainm = Rect("Mainm", mm.transform);
        // Both Play buttons call the same method; B starts shown and A hidden.
        menuScript.ProdB = Btn("ProdB", mainm, menu, "Play");
        menuScript.ProdA = Btn("ProdA", mainm, menu, "Play", false);
        Btn("NewGameButton", mainm, menu, "OnStartNewGamePressed");
        // SaveB and LoadB have no handler and cannot be clicked.
        menuScript.SaveB = Btn("SaveB", mainm);
        menuScript.SaveB.interactable = false;
        // SaveA saves under the name "GameSave".
        menuScript.SaveA = Btn("SaveA", mainm, serialization, "onSave", "GameSave", false);
        menuScript.LoadB = Btn("LoadB", mainm);
        menuScript.LoadB.interactable = false;
        menuScript.LoadA = Btn("LoadA", mainm, menu, "OnLoadGamePressed", false);
        Btn("SettingsButton", mainm, menu, "OpenSettings");
        Btn("RegimesButton", mainm, menu, "OpenRejimes");
        // A reload from the paused menu gives the game its speed back first, or the new scene's
        // timed start (Invoke) would wait for it.
        var reload = Btn("ReloadSceneButton", mainm, menuScript, "SetTimeOnClose");
        reload.onClick.AddPersistentListener(menu, "ReloadScene");
        Btn("QuitButton", mainm, menu, "GameQuit");

        // An x scale of 0 collapses the settings panel, so it starts closed.
        settings = Panel("Settings", mm.transform).rectTransform;
        settings.localScale = new Vector3(0, 1, 1);
        var sm = soundManager;
        // The volume sliders run from -20 to 15, with master starting at 15, music at -5 and the
        // rest at 0; slider3 runs from 0 to 3 and starts at 1.
        menu.SliderMaster = SliderUI("SliderMaster", settings, -20, 15, 15, sm, "ChangeVolumeMaster");
        menu.SliderMusicVol = SliderUI("SliderMusicVol", settings, -20, 15, -5, sm, "ChangeVolumeMusic");
        menu.SliderEffectsVol = SliderUI("SliderEffectsVol", settings, -20, 15, 0, sm, "ChangeVolumeEffects");
        menu.SliderWeapontVol = SliderUI("SliderWeapontVol", settings, -20, 15, 0, sm, "ChangeWeaponEffects");
        menu.SliderEmbientVol = SliderUI("SliderEmbientVol", settings, -20, 15, 0, sm, "ChangeEmbientEffects");
        menu.slider3 = SliderUI("slider3", settings, 0, 3, 1, menu, "SpeedCha");
        menu.MousePanning = ToggleUI("MousePanning", settings, true, menu, "SwitchPanninh");
        menu.togCloud = ToggleUI("togCloud", settings, true, menu, "CloudsCha");
        menu.togBottom = ToggleUI("togBottom", settings, true, menu, "BottomCha");
        // The caption starts on LanguageNames[0], and the options follow LanguageNames, so an
        // option's index matches the language's index in Languages.
        languageDropdown = UI<TMP_Dropdown>("LanguageDropdown", settings);
        languageDropdown.captionText = Label("Label", languageDropdown.transform, LanguageNames[0]);
        foreach (var n in LanguageNames) languageDropdown.options.Add(new TMP_Dropdown.OptionData(n));
        languageDropdown.onValueChanged.AddPersistentListener(menu, "ChageLangDrop");
        Btn("LanguageButton", settings, menu, "ChageLang");
        Btn("BackButton", settings, menu, "OpenMain");

        // Closed at x scale 0, like settings; its close button calls OpenRejimes, the same method
        // that opens it.
        regimes = Panel("Regimes", mm.transform).rectTransform;
        regimes.localScale = new Vector3(0, 1, 1);
        Label("Title", regimes, "Regimes");
        Btn("CloseRegimes", regimes, menu, "OpenRejimes");

        // The translation panel starts hidden and has its own submit and close buttons.
        translationPanel = Panel("TranslationPanel", canvas, false).gameObject;
        Btn("SubmitForm", translationPanel.transform, menu, "SubmitForm");
        Btn("CloseTranslationPanel", translationPanel.transform, menu, "CloseTranslationPanel");

        // The HUD's menu button does what Escape does: show the menu and play its opening.
        var open = Btn("OpenMenuButton", hud);
        open.onClick.AddPersistentListener(mainMenu, "SetActive", true);
        open.onClick.AddPersistentListener(menuAnim, "SetTrigger", "Open");
    }

    /// <summary>The comic that a new game shows: NextSlide steps it, EndComics ends it.</summary>
    static void BuildComics()
    {
        // Hidden until a new game shows it; three slides plus the next and end buttons.
        var sc = Panel("StartComics", canvas, false);
        startComics = sc.gameObject;
        var a = startComics.AddComponent<Animator>();
        a.updateMode = AnimatorUpdateMode.UnscaledTime;
        var comics = startComics.AddComponent<StartComics>();
        comics.anim = a;
        for (int i = 1; i <= 3; i++) Panel("Slide" + i, sc.transform);
        Btn("NextSlideButton", sc.transform, comics, "NextSlide");
        Btn("EndComicsButton", sc.transform, comics, "EndComics");
    }

    /// <summary>The end panel (game over, demo end, final ending). Its clips open the main menu behind
    /// it and hide it.</summary>
    static void BuildEndPanel()
    {
        // Hidden, with its Continue button also hidden; the text starts on the "Gameover" key.
        var ep = Panel("EndPanel", canvas, false);
        endPanel = ep.gameObject;
        endAnim = endPanel.AddComponent<Animator>();
        endAnim.updateMode = AnimatorUpdateMode.UnscaledTime;
        var e = endPanel.AddComponent<EndGamePanel>();
        endAnim.AddClipEvent("Open", MenuClip, e, "Open");
        endAnim.AddClipEvent("Close", MenuClip, e, "Close");
        endPanelTL = Localised("EndPanelTL", ep.transform, "Gameover");
        endPanelContinue = Btn("EndPanelContinue", ep.transform, e, "ClosePanel", false).gameObject;
        Btn("ToMainMenuFromEnd", ep.transform, e, "ToMainMenuFromEnd");
    }

    static void BuildLocalisation()
    {
        // Fonts, flags and names are all in Languages order, so one index picks one language in
        // each list.
        var l = Root("Localisation").AddComponent<Localisation>();
        l.DropDown = languageDropdown;
        l.LangsFonts = new List<TMP_FontAsset>(langFonts);
        foreach (var n in Languages) l.Sprites.Add(BlankSprite("Flag " + n));
        l.LangNames = new List<string>(LanguageNames);
    }

    static void WireMainMenuController()
    {
        // The hover, click and Vjih sources are children of the controller; the click and hover
        // clips last 0.1 seconds.
        var t = menu.transform;
        menu.HoverS = Sound("HoverS", t);
        menu.ClickS = Sound("ClickS", t);
        menu.Vjih = Sound("Vjih", t);
        menu.ClickC = BlankClip("Click", 0.1f);
        menu.HoverC = BlankClip("Hover", 0.1f);
        // Start writes the raw slider values to its own mixer; the game's sound mixer (SoundManager)
        // gets them through LoadPrefs and the sliders' handlers, with the -19 dB mute.
        menu.mixer = new AudioMixer { name = "MainMenuMixer" };
        // Mainm, settings and regimes are the panels the menu switches between.
        menu.Mainm = mainm.gameObject;
        menu.Settings = settings;
        menu.Regimes = regimes;
        menu.Clouds = clouds;
        menu.Bottom = bottom;
        menu.canvas = canvas.GetComponent<Canvas>();
        menu.TranslationPanel = translationPanel;
        menu.MainMenu = mainMenu;
        menu.StartImage = startImage;
        menu.StartComics = startComics;
        menu.MenuAnim = menuAnim;
        menu.TutorMenu = tutorMenu;
        menu.EndPanel = endPanel;
        menu.EndAnim = endAnim;
        menu.EndPanelTL = endPanelTL;
        menu.EndPanelContinue = endPanelContinue;
        menu.SotaNumber = sotaNumber;
        // The TextBolder fields are read back from the components BuildHud put on the two
        // counters.
        menu.SotaTB = sotaNumber.GetComponent<TextBolder>();
        menu.BeeNumber = beeNumber;
        menu.BeeTB = beeNumber.GetComponent<TextBolder>();
    }
}
