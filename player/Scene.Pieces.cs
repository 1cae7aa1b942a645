// The scene pieces (issue 11, J26): the components that nothing in the scripts names and only a scene
// places, put on the objects that carry them. On the assets (PiecesOnAssets, the last step of the
// asset build): healthbars and the stop icon face the camera (LppkAtCam), the worker bees' wings
// sound (Swings; the war part gives the fighters theirs), the radar's dish turns (KRYTILKA), the
// factories' filler holds its shader value (TryShader) and the defence buildings' data are
// DefensiveConstr. In the scene (PiecesOnScene, after the other parts' builders): the sea surface
// follows the camera (AmbientOcean), the cloud layer drifts (Clouds), panels whoosh as they open
// (VjihPanel), the selected building's name fits its text (BoundsToText), research cards grow under
// the pointer (AddScaleCard), the settings sliders carry SliderSettings, and the settings panel shows
// one page at a time: sound, graphics or game (TabGroupFromAstroWorld).
// Placed elsewhere already: DestroyP (Scene.cs, EffectPrefab), TextBolder (Scene.cs, the HUD's
// counters), HoverScrollDisable (Scene.Camera.cs), Swings and SlowDeadWater (Scene.War.cs, the
// fighters), ViletSchool, Effects and FillerObject (Scene.Colony.cs), TurretSot (Scene.Hive.cs).
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static partial class Scene
{
    /// <summary>A construction's data asset: a defence building's is a DefensiveConstr (the asset
    /// menu "Defense"), any other a Constraction.</summary>
    static Constraction NewConstraction(string name) =>
        Buildings.Any(b => b.name == name && b.tab == "DefenceTab") ? ScriptableObject.CreateInstance<DefensiveConstr>() : ScriptableObject.CreateInstance<Constraction>();

    /// <summary>Inside Engine.Assets(), after every prefab and data asset is made.</summary>
    static void PiecesOnAssets()
    {
        // A unit's healthbar and a stopped building's icon turn to face the camera.
        healthbarPrefab.AddComponent<LppkAtCam>();
        stopVfxPrefab.AddComponent<LppkAtCam>();

        // The worker bees' wings (the fighters got theirs with their bodies).
        foreach (var b in bes.Values)
            if (b.Prefab && b.Prefab.GetComponentInChildren<Swings>(true) == null) Wings(b.Prefab);

        // The radar's dish (a model whose Z axis stands up, with its horn off the axis) turns about it.
        if (constractions.TryGetValue("Radar", out var radar) && radar.FinalPref)
        {
            var dish = Child("Dish", radar.FinalPref.transform, new Vector3(0, 1.2f, 0));
            dish.transform.localRotation = Quaternion.Euler(-90, 0, 0);
            Mesh(dish, "RadarDish");
            Mesh(Child("Horn", dish.transform, new Vector3(0.8f, 0, 0.3f)), "RadarHorn");
            dish.AddComponent<KRYTILKA>();
        }

        // The working buildings' filler shows its shader at full.
        foreach (var c in constractions.Values)
        {
            var filler = c.FinalPref && c.FinalPref.GetComponent<SotaSpecFactory>() ? c.FinalPref.transform.Find("Filler") : null;
            if (filler && filler.GetComponent<MeshRenderer>()) filler.gameObject.AddComponent<TryShader>().Enter = 1;
        }
    }

    /// <summary>Wings as the fighters have them: a "Swings" child (HP stops its animator at death)
    /// whose flaps sound every half second near the camera.</summary>
    static void Wings(GameObject bee)
    {
        var swings = Child("Swings", bee.transform);
        swings.AddComponent<Animator>();
        var flap = swings.AddComponent<Swings>();
        flap.SpeedSwings = 0.5f;
        flap.Audio = swings.AddComponent<AudioSource>();
        flap.Audio.playOnAwake = false;
    }

    /// <summary>After the other parts' builders, before the roots wake.</summary>
    static void PiecesOnScene()
    {
        // The sea surface around the camera, with the waves' sound; it stays at the sea's height.
        var sea = Root("AmbientOcean");
        sea.transform.position = ocean.transform.position;
        sea.transform.localScale = new Vector3(100, 1, 100);
        Mesh(sea, "AmbientOcean");
        var surf = sea.AddComponent<AudioSource>();
        surf.clip = BlankClip("OceanWaves", 60);
        surf.loop = true;
        surf.playOnAwake = true;
        sea.AddComponent<AmbientOcean>();

        clouds.AddComponent<Clouds>();

        // A dead flyer hears the deep water (SlowDeadWater) through its trigger messages.
        var deep = ocean.transform.Find("DeepWater");
        if (deep) deep.GetComponent<Collider>().isTrigger = true;

        // The panels that open by being switched on whoosh as they do.
        var whoosh = new List<GameObject> { gameMenu.ResearchMenu, infoAboutStores };
        foreach (var p in new[] { "GameStats/gameStats", "WarningPanel/WarningPanelKing", "WarningPanel/WarningPanelWarBee1" })
            if (canvas.Find(p)) whoosh.Add(canvas.Find(p).gameObject);
        foreach (var p in whoosh) p.AddComponent<VjihPanel>().source = menu.Vjih;

        tabGroup.BuildName.gameObject.AddComponent<BoundsToText>();

        // A research card grows a little while the pointer is over it.
        foreach (var card in canvas.GetComponentsInChildren<CardsControl>(true))
        {
            var grow = card.gameObject.AddComponent<AddScaleCard>();
            grow.Scale = new Vector2(1.1f, 1.1f);
            var trigger = card.GetComponent<EventTrigger>();
            if (!trigger) trigger = card.gameObject.AddComponent<EventTrigger>();
            trigger.onEnter.AddPersistentListener(grow, "Enter");
            trigger.onExit.AddPersistentListener(grow, "Exit");
        }

        SettingsPages();
        foreach (var s in settings.GetComponentsInChildren<Slider>(true)) s.gameObject.AddComponent<SliderSettings>();
    }

    /// <summary>The settings panel's pages, each opened by its tab (the sound page first): the
    /// volumes; the resolution, shadows, clouds and sea bottom; the game speed, mouse panning,
    /// tutorials and language. The back button and anything else stay on the panel. Resolution
    /// settings apply the saved resolution at start, so only their controls go to the page.</summary>
    static void SettingsPages()
    {
        var pages = new (string name, string[] controls)[]
        {
            ("Sound", new[] { "SliderMaster", "SliderMusicVol", "SliderEffectsVol", "SliderWeapontVol", "SliderEmbientVol" }),
            ("Graphics", new[] { "ResolutionSettings/*", "ShadowQualityOption", "togCloud", "togBottom" }),
            ("Game", new[] { "slider3", "MousePanning", "TutorialOption", "LanguageDropdown", "LanguageButton", "LanguageFlag" }),
        };
        var group = settings.gameObject.AddComponent<TabGroupFromAstroWorld>();
        group.FirstOn = true;
        var tabs = Rect("SettingsTabs", settings);
        foreach (var (name, controls) in pages)
        {
            var page = Rect(name + "Page", settings);
            foreach (var c in controls)
            {
                var holder = settings.Find(c.TrimEnd('/', '*'));
                if (holder == null) continue;
                var moved = c.EndsWith("/*") ? holder.Cast<Transform>().ToList() : new List<Transform> { holder };
                foreach (var t in moved) t.SetParent(page, false);
            }
            var tab = Btn(name + "Tab", tabs, name);
            LocaliseLabel(tab.transform, "Text");
            group.Tabs.Add(new Tab { tab = tab, page = page.gameObject });
        }
    }
}
