// The HUD's part of SampleScene (issue 10: J22 speed and modes, J23 tutorials, J24 tooltips and HUD).
// Scene.cs already holds the HUD's counters (with their TextBolder), the mode and speed buttons, the
// wave timer, the build menu (GameMenu), the tutorial panel with its one button and the tooltip.
// This part adds what those show and hide: the speed icons' marks, the objects that the start
// tutorial switches (CubeOffStep4, CubeOffEnd), the resource names it shows, and the help pages
// (TutorController on TutorMenu, its animator's clips and the button that opens it).
using UnityEngine;

public static partial class Scene
{
    static readonly (Main.StoreType type, string key)[] ResourceNames =
    {
        (Main.StoreType.Med, "ResourceNameMed"), (Main.StoreType.Vosk, "ResourceNameVosk"), (Main.StoreType.Pilca, "ResourceNamePilca"),
        (Main.StoreType.Nectar, "ResourceNameNectar"), (Main.StoreType.Ambrosia, "ResourceNameAmbrosia"), (Main.StoreType.Ucrep, "ResourceNameUcrep"),
    };

    static void BuildHudScene()
    {
        // Speed icon i shows for speed i + 1 (GameMenuController.UpdateGameSpeed): its mark is what
        // the player reads.
        for (int i = 0; i < gameMenu.SpeedIcons.Length; i++) Label("Text", gameMenu.SpeedIcons[i].transform, "x" + (i + 1));

        BuildTutorialObjects();
        BuildTutorMenu();
    }

    /// <summary>What the start tutorial switches on at its start: markers over the hive that stay
    /// through the camera steps (CubeOffStep4) or to its end (CubeOffEnd), and the names of the
    /// resources that step 11 shows.</summary>
    static void BuildTutorialObjects()
    {
        var tut = roots.Find(r => r.name == "Tutorial").GetComponent<Tutorial>();
        var root = tut.transform;
        var step4 = Child("CubeOffStep4", root, new Vector3(0, 6, 0), false);
        Mesh(step4, "CubeOffStep4");
        var end = Child("CubeOffEnd", root, new Vector3(0, 8, 0), false);
        Mesh(end, "CubeOffEnd");
        tut.CubeOffStep4 = new[] { step4 };
        tut.CubeOffEnd = new[] { end };

        var names = tut.ResourceNamesPanel.transform;
        foreach (var r in ResourceNames) Localised(r.type.ToString(), names, r.key);
    }

    /// <summary>The help pages: TutorMenu's animator steps First, Second and Third and pauses the game
    /// (Arar); NextPage steps on and, on the last page, closes the menu.</summary>
    static void BuildTutorMenu()
    {
        var t = tutorMenu.transform;
        var anim = tutorMenu.AddComponent<Animator>();
        anim.updateMode = AnimatorUpdateMode.UnscaledTime;
        var first = Panel("First", t, false).gameObject;
        Localised("Text", first.transform, "TutorPage1");
        var second = Panel("Second", t, false).gameObject;
        Localised("Text", second.transform, "TutorPage2");
        var third = Panel("Third", t, false).gameObject;
        Localised("Text", third.transform, "TutorPage3");
        var tc = tutorMenu.AddComponent<TutorController>();
        tc.anim = anim;
        tc.First = first;
        tc.Second = second;
        tc.Third = third;
        Btn("NextPage", t, tc, "NextPage");

        anim.AddClipEvent("Start", 0, first, "SetActive", "true");
        anim.AddClipEvent("Start", 0, second, "SetActive", "false");
        anim.AddClipEvent("Start", 0, third, "SetActive", "false");
        anim.AddClipEvent("Start", 0, tc, "Arar");
        anim.AddClipEvent("Next", 0, first, "SetActive", "false");
        anim.AddClipEvent("Next", 0, second, "SetActive", "true");
        anim.AddClipEvent("NextTwo", 0, second, "SetActive", "false");
        anim.AddClipEvent("NextTwo", 0, third, "SetActive", "true");

        // Nothing in the code opens the help: the HUD's help button shows it.
        var open = Btn("TutorMenuButton", hud);
        open.onClick.AddPersistentListener(tutorMenu, "SetActive", true);
    }
}
