// The settings part of SampleScene (issue 9: save and load, settings, language, access code): the
// settings panel's resolution dropdown (ResolutionSettings) and its graphic options (shadow quality and
// tutorials, QuasaVan.GraphicSettingsMenu), the menus' texts in the current language (TextLocaliser),
// the language flag (ImageLocalisation), the translation panel's text and the access-code gate
// (EnterGame). The sliders, toggles, language controls and Load buttons are built in Scene.cs.
using System.Collections.Generic;
using QuasaVan.GraphicSettingsMenu;
using TMPro;
using UnityEngine;
using UnityEngine.Rendering.HighDefinition;
using UnityEngine.UI;

public static partial class Scene
{
    static void BuildSettings()
    {
        BuildResolution();
        BuildGraphicOptions();
        LocaliseMenus();
        BuildEnterGame();
    }

    /// <summary>A dropdown with these items, showing item `value`, whose choice goes to target.method.</summary>
    static TMP_Dropdown DropdownUI(string name, Transform parent, IEnumerable<string> items, int value, Object target, string method)
    {
        var d = UI<TMP_Dropdown>(name, parent);
        d.captionText = Label("Label", d.transform);
        foreach (var i in items) d.options.Add(new TMP_Dropdown.OptionData(i));
        d.SetValueWithoutNotify(value);
        d.RefreshShownValue();
        if (target != null) d.onValueChanged.AddPersistentListener(target, method);
        return d;
    }

    /// <summary>ResolutionSettings fills its dropdown from Screen.resolutions at Start; a choice calls SetResolution.</summary>
    static void BuildResolution()
    {
        var holder = Rect("ResolutionSettings", settings);
        var rs = holder.gameObject.AddComponent<ResolutionSettings>();
        Localised("Title", holder, "Resolution");
        rs.resolutionDropdown = DropdownUI("resolutionDropdown", holder, new string[0], 0, rs, "SetResolution");
    }

    /// <summary>An option of the graphic settings: its sub-options, the shown one's name (subOptionText)
    /// and a dropdown of the sub-options (their integer values are their places) that chooses one by
    /// value (SetCurrentsuboptionByValue) and applies it.</summary>
    static T OptionUI<T>(string name, string titleKey, string[] subOptions, int current, int fallBack) where T : Option
    {
        var holder = Rect(name, settings);
        var o = holder.gameObject.AddComponent<T>();
        Localised("Title", holder, titleKey);
        for (int i = 0; i < subOptions.Length; i++) o.subOptionList.Add(new SubOption { name = subOptions[i], integerValue = i, indexInList = i });
        // A serialized sub-option is a copy, not a reference to the list's entry.
        o.currentSubOption = new SubOption { name = subOptions[current], integerValue = current, indexInList = current };
        o.currentSubOptionIndex = current;
        o.fallBackOption = new SubOption { name = subOptions[fallBack], integerValue = fallBack, indexInList = fallBack };
        o.subOptionText = Label("subOptionText", holder, subOptions[current]);
        var d = DropdownUI("Dropdown", holder, subOptions, current, o, "SetCurrentsuboptionByValue");
        d.onValueChanged.AddPersistentListener(o, "Apply");
        return o;
    }

    /// <summary>Shadow quality (the sun's shadows and their HDRP resolution) and tutorials on or off
    /// (the four tutorial flags). The scene starts with high shadows and tutorials on.</summary>
    static void BuildGraphicOptions()
    {
        var light = sun.GetComponent<Light>();
        light.shadows = LightShadows.Hard;
        sun.gameObject.AddComponent<HDAdditionalLightData>().SetShadowResolution(4096);
        var shadows = OptionUI<ShadowQualityOption>("ShadowQualityOption", "ShadowQuality", new[] { "Off", "Low", "Medium", "High" }, 3, 2);
        shadows.Sun = light;
        // Value 0 writes the flags as "already shown" (tutorials off), value 1 clears them.
        OptionUI<TutorialOption>("TutorialOption", "Tutorials", new[] { "Off", "On" }, 1, 1);
    }

    /// <summary>The menus' labels take their text from Local.csv, keyed by their control's name; the
    /// language flag follows the language.</summary>
    static void LocaliseMenus()
    {
        foreach (Transform c in mainm) LocaliseLabel(c, "Text");
        foreach (Transform c in settings)
        {
            if (c.GetComponent<Button>()) LocaliseLabel(c, "Text");
            else if (c.GetComponent<Slider>() || c.GetComponent<Toggle>()) LocaliseLabel(c, "Label");
        }
        LocaliseLabel(regimes, "Title", "Regimes");
        LocaliseLabel(regimes.Find("CloseRegimes"), "Text");
        foreach (Transform c in translationPanel.transform) LocaliseLabel(c, "Text");
        Localised("TranslationText", translationPanel.transform, "TranslationText");

        var flag = Panel("LanguageFlag", settings);
        var il = flag.gameObject.AddComponent<ImageLocalisation>();
        il.TargetImage = flag;
        il.Sprites = FlagSprites();
    }

    static List<Sprite> FlagSprites()
    {
        var l = new List<Sprite>();
        foreach (var n in Languages) l.Add(BlankSprite("Flag " + n));
        return l;
    }

    /// <summary>Gives control's label (its child `label`) a TextLocaliser keyed by the control's name.</summary>
    static void LocaliseLabel(Transform control, string label, string key = null)
    {
        var t = control.Find(label);
        if (t == null || t.GetComponent<TextLocaliser>()) return;
        t.gameObject.AddComponent<TextLocaliser>().localisedString = key ?? control.name;
    }

    /// <summary>The access-code gate: its Panel over the screen with a text field whose text EnterGame
    /// reads; Enter or the Enter button checks it.</summary>
    static void BuildEnterGame()
    {
        var holder = Rect("EnterGame", canvas);
        var gate = holder.gameObject.AddComponent<EnterGame>();
        var panel = Panel("Panel", holder);
        gate.Panel = panel.gameObject;
        Localised("EnterCode", panel.transform, "EnterCode");
        var field = UI<TMP_InputField>("InputField", panel.transform);
        field.textComponent = Label("Text", field.transform);
        gate.text = (TextMeshProUGUI)field.textComponent;
        var enter = Btn("EnterButton", panel.transform, gate, "play");
        LocaliseLabel(enter.transform, "Text");
    }
}
