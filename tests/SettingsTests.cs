/*
 * Drives the game through Host commands (presses, keys, slider and dropdown sets) and checks
 * saving and loading, the settings pages, the language switch, the entry panel and the CSV loader
 * behind the texts. Save tests compare snapshot strings: Hive and Spec write the state a save
 * should keep as sorted text, so a single Assert.Equal covers the whole hive and list order after
 * a load doesn't matter. Settings and language tests call Begin a second time in the same test to
 * start the game again, then read the stored choices back through the UI. Most tests finish with
 * NoErrors after their own asserts.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization.Formatters.Binary;
using QuasaVan.GraphicSettingsMenu;
using StandIn;
using UnityEngine;
using UnityEngine.Rendering.HighDefinition;
using UnityEngine.UI;
using Xunit;

/// <summary>J3 save and load, J4 settings, J5 language, J6 access code, and the rules under them.</summary>
public class SettingsTests : Fresh
{

    /// <summary>
    /// Starts the game and lets half a second of game time pass, so the start-up save and load are
    /// done before a test acts; restart tests call it again.
    /// </summary>
    void Begin()
    {
        Host.Start();
        Host.Wait(0.5f);
    }

    /// <summary>
    /// Reads an exposed audio-mixer parameter by name; the bool that GetFloat returns is dropped,
    /// so only the value is compared.
    /// </summary>
    static float Mixer(string name) { SoundManager.SM.AudioMixer.GetFloat(name, out var v); return v; }

    /// <summary>What a save keeps of the hive: every cell and building (kind, place, tag, hp, store),
    /// every bee's kind and load, the queen, the counters and the cards.</summary>
    static string Hive()
    {
        // One line per building: base name, position, tag, hit points, and store type and amount.
        // A building with no HP or store component writes 0 and an empty type. Lines are sorted,
        // so a load that rebuilds objects in another order still compares equal.
        var sots = Main.Ins.Sots.Select(s => string.Format("{0} {1} {2} hp{3} {4}{5}", s.Base.name, s.transform.position, s.tag, s.hp ? s.hp.hp : 0,
            s.Store ? s.Store.type + " " : "", s.Store ? s.Store.current : 0)).OrderBy(x => x);
        // Bees are written by kind, carried amount and carried resource only, not position, so
        // bees that fly between the save and the compare don't break equality.
        var bees = Main.Ins.Bees.Select(b => b.Base.Name + " " + b.buffer + " " + b.ResType).OrderBy(x => x);
        // Cards are left in list order, so a load must also keep them in that order to compare
        // equal.
        var cards = Main.Ins.Constractions.Select(c => c.name + (c.Opened ? " open " : " closed ") + c.MaxHPAdd);
        // Enemies are listed by type only; their hit points are compared separately by the first
        // test.
        var enemies = Waves.Wav.AllEnemy.Select(e => e.type.ToString()).OrderBy(x => x);
        // The queen's hp over max, the destroyed-hornet counter and the two HUD counters close the
        // snapshot.
        return string.Join("\n", sots.Concat(bees).Concat(cards).Concat(enemies)) + "\nqueen " + Waves.Wav.Queen.hp + "/" + Waves.Wav.Queen.MaxHp +
            "\nhornets " + GameStats.Ins.DestroyedHornets + "\n" + MainMenuController.Ins.SotaNumber.text + " " + MainMenuController.Ins.BeeNumber.text;
    }

    /// <summary>
    /// Remaining break time in seconds; for example, Min 4 and Sec 30.5 give 270.5.
    /// </summary>
    static float WaveTimer => Waves.Wav.Min * 60 + Waves.Wav.Sec;

    [Fact]
    public void LoadUndoesWhatTheRunChangedAfterTheSave()
    {
        Begin();
        // ProdB takes the game past the main menu, and ButtonSkip starts a wave, so there are
        // enemies to save.
        Host.Execute("press ProdB");
        Host.Execute("press ButtonSkip");
        Host.Wait(1);
        // The carrier bee and every enemy get values no fresh object has, so the equality after
        // the load proves these fields came from the file.
        var carrier = Main.Ins.Bees[0];
        carrier.buffer = 5;
        carrier.ResType = Main.StoreType.Vosk;
        foreach (var e in Waves.Wav.AllEnemy) e.hp -= 7;
        // F5 writes GameSave.save, and the snapshots are taken straight after it, so they describe
        // the saved moment.
        Host.Execute("key F5");
        var saved = Hive();
        // Enemy hp is kept apart from Hive, which lists enemies only by type.
        var enemyHp = string.Join(" ", Waves.Wav.AllEnemy.Select(e => e.hp).OrderBy(x => x));
        var savedTimer = WaveTimer;
        // Without a hornet the enemy part of the compare would be empty and prove nothing.
        Assert.Contains("Hornet", saved);
        Assert.True(File.Exists(Path.Combine(DataPath, "saves", "GameSave.save")));

        // The run goes on: storages filled and a bee spawned (cheats), the queen hurt, a hornet counted.
        Host.Execute("hold LeftShift");
        // F1 and F6 are sent while Shift is held; Shift is released before the queen is hurt.
        Host.Execute("key F1");
        Host.Execute("key F6");
        Host.Execute("release LeftShift");
        Waves.Wav.Queen.Damage(50);
        GameStats.Ins.DestroyedHornets += 2;
        Host.Wait(5);
        // Guard: if the later changes didn't alter the snapshot, the equality after the load would
        // hold without the load doing anything.
        Assert.NotEqual(saved, Hive());

        // Escape opens the pause menu, where LoadA is the load button; the no-save test shows that
        // it is missing when no save exists.
        Host.Execute("key Escape");
        Host.Wait(1);
        Host.Execute("press LoadA");
        Host.Wait(1);

        // The whole snapshot must equal the one taken at F5, so every change made after the save
        // has been undone.
        Assert.Equal(saved, Hive());
        Assert.Equal(enemyHp, string.Join(" ", Waves.Wav.AllEnemy.Select(e => e.hp).OrderBy(x => x)));
        // The restored timer may sit up to 2 seconds below the saved value, for the time that runs
        // after the load, but never above it.
        Assert.InRange(WaveTimer, savedTimer - 2, savedTimer);
        // Loading from the pause menu must leave the game running, not paused.
        Assert.True(Time.timeScale > 0);
        NoErrors();
    }

    /// <summary>A building's own state as the save keeps it: paused, its input and output storages,
    /// its construction, production queue, factory and laboratory flags.</summary>
    static string Spec(Sota s)
    {
        // Only a building's master part writes its state, so a building that spans several cells
        // is listed once. Every other Sota gives an empty string, which adds nothing to the
        // concatenation.
        if (!(s is SotaSpec m) || s.Master != m) return "";
        // Stop flag, then each input storage as type:current, with an f appended when it is
        // filled.
        var r = " stop" + m.Stop + " in[" + string.Join(",", m.StorageIn.Select(x => x.type + ":" + x.current + (x.filled ? "f" : ""))) + "]";
        if (m.StorageOut) r += " out" + m.StorageOut.type + ":" + m.StorageOut.current;
        // A construction site writes its build timer, with f when its materials are filled.
        if (m.Building) r += " site" + m.Building.buildingObject.BuildTimer + (m.Building.buildingObject.filled ? "f" : "");
        if (m is SotaSpecFactory f) r += " factory" + f.working + f.waiting;
        // The production queue and the object being prepared.
        if (m.Prodaction) r += " queue" + string.Join(",", m.Prodaction.Queue) + " prep" + m.Prodaction.PrepObject;
        if (m.labProdaction) r += " lab" + m.labProdaction.ResTaskanie + m.labProdaction.WaitForResearch;
        return r;
    }

    [Fact]
    public void LoadRestoresEachKindOfBuilding()
    {
        // Begin starts the game and lets the start-up save and load finish before the hive is
        // changed.
        Begin();
        Host.Execute("press ProdB");
        // Beside the starting hive's cells and storages: every other kind as a final building on open
        // water, placed as the load places it, and a construction site of the wax factory.
        var kinds = Main.Ins.Constractions.Where(c => c.FinalPref && !Main.Ins.Sots.Any(s => s.Base == c)).ToList();
        for (int i = 0; i < kinds.Count; i++)
            UnityEngine.Object.Instantiate(kinds[i].FinalPref, new Vector3(40 + 10 * (i % 6), 0, 40 + 10 * (i / 6)), Quaternion.identity, Main.Ins.BuildingFolder.transform);
        var wax = Main.Ins.Constractions.Find(c => c.name == "WaxFactory");
        // A site of the wax factory, built from its BuildPref and not its final prefab, so the
        // save must also keep a construction in progress; skipped if the card isn't found.
        if (wax) UnityEngine.Object.Instantiate(wax.BuildPref, new Vector3(-40, 0, -40), Quaternion.identity, Main.Ins.BuildingFolder.transform);
        Host.Wait(0.5f);
        var placed = Main.Ins.Sots.Select(s => s.Base.name).Distinct().ToList();
        // xUnit's Subset takes the superset first, so this checks that the five starting kinds are
        // all among the placed names.
        Assert.Subset(placed.ToHashSet(), new HashSet<string> { "Sota", "EggStorage", "VoskStorage", "MedStorage", "PilcaStorage" });
        foreach (var s in Main.Ins.Sots)
        {
            // Every building loses 7 hp, and every master is given non-default state, so each
            // field in Spec has a value that a fresh object would not have.
            s.hp.hp -= 7;
            if (s is SotaSpec m && m.Master == m)
            {
                m.Stop = true;
                foreach (var x in m.StorageIn) x.current = 3;
                if (m.Building) m.Building.buildingObject.BuildTimer = 4;
                // The queue is only set on buildings that have products, so index 0 names a real
                // product; two entries check that the list length survives too.
                if (m.Prodaction && m.Base.Products.Count > 0) m.Prodaction.Queue = new List<int> { 0, 0 };
            }
        }
        Host.Execute("key F5");
        // The snapshot joins Hive with every building's Spec, sorted in the same way.
        var saved = Hive() + string.Concat(Main.Ins.Sots.Select(Spec).OrderBy(x => x));

        // Wrecks the hive (empty storages, 1 hp everywhere), so the load has to restore these
        // values.
        foreach (var s in Main.Ins.Storages) s.current = 0;
        foreach (var s in Main.Ins.Sots) s.hp.hp = 1;
        Host.Execute("key F9");
        Host.Wait(0.2f);

        // After F9 loads the save, the rebuilt snapshot must equal the one taken at F5.
        Assert.Equal(saved, Hive() + string.Concat(Main.Ins.Sots.Select(Spec).OrderBy(x => x)));
        // After the load there must be exactly two egg storages tagged Finish, so loading neither
        // drops nor duplicates them.
        Assert.Equal(2, Main.Ins.Sots.Count(s => s.Base.name == "EggStorage" && s.CompareTag("Finish")));
        NoErrors();
    }

    [Fact]
    public void LoadingWithoutASaveDoesNothing()
    {
        // Begin, then ProdB into play; with no F5 in this test, no GameSave.save exists yet.
        Begin();
        Host.Execute("press ProdB");
        Host.Wait(0.5f);
        var cells = Main.Ins.Sots.ToList();
        // The log is cleared, so only messages from the F9 below are searched.
        log.Clear();

        Host.Execute("key F9");
        Host.Wait(0.2f);

        Assert.DoesNotContain(log, l => l.StartsWith("Load:"));
        // The same objects in the same order, and Unity's bool conversion is false for destroyed
        // objects, so F9 with no save neither rebuilt nor destroyed a cell.
        Assert.Equal(cells, Main.Ins.Sots);
        Assert.True(cells.All(c => c));
        Host.Execute("key Escape");
        Host.Wait(1);
        // With no save, LoadB shows but can't be pressed, and LoadA is absent.
        Assert.Contains("LoadB (not interactable)", Host.Screen());
        Assert.Null(Host.FindUI("LoadA"));
        NoErrors();
    }

    [Fact]
    public void AFileThatHoldsNoSaveIsNotReadAndLoadingItLeavesTheGameAsItIs()
    {
        Begin();
        Host.Execute("press ProdB");
        Host.Wait(0.5f);
        Host.Execute("key F5");
        var file = Path.Combine(DataPath, "saves", "GameSave.save");
        // The first 100 bytes of a real save are kept for the second case below.
        var cut = File.ReadAllBytes(file).Take(100).ToArray();
        var hive = Hive();
        // The save file is overwritten with a valid BinaryFormatter stream that holds a Version
        // instead of a save.
        using (var stream = File.Create(file))
            new BinaryFormatter().Serialize(stream, new Version(1, 2));

        // Load returns null for a stream of the wrong type.
        Assert.Null(SerializationManager.Load(file));
        Host.Execute("key F9");
        Host.Wait(0.2f);
        // Neither load attempt may change the hive.
        Assert.Equal(hive, Hive());
        // Second case: a real save cut to its first 100 bytes.
        File.WriteAllBytes(file, cut);
        Host.Execute("key F9");
        Host.Wait(0.2f);
        Assert.Equal(hive, Hive());
        // Neither bad file may log an exception.
        Assert.DoesNotContain(log, l => l.StartsWith("Exception"));
    }

    [Fact]
    public void EndPanelsMainMenuButtonReloadsTheStartSave()
    {
        Begin();
        // The hive as the start leaves it, before play begins.
        var start = Hive();
        Host.Execute("press ProdB");
        Host.Wait(1);
        Host.Execute("key F5");
        // Emptying the storages makes the current hive differ from the start one; DemoEnds then
        // brings up the end panel.
        foreach (var s in Main.Ins.Storages) s.current = 0;
        Main.Ins.DemoEnds();
        Host.Wait(1);
        log.Clear();

        Host.Execute("press ToMainMenuFromEnd");
        Host.Wait(1);
        // The end panel's button loads StartSave.save and returns to the start image, and the game
        // save stays on disk.
        Assert.Contains(log, l => l.StartsWith("Load:") && l.EndsWith("StartSave.save"));
        Assert.True(File.Exists(Path.Combine(DataPath, "saves", "GameSave.save")));
        Assert.True(MainMenuController.Ins.StartImage.activeSelf);

        Host.Execute("press ProdB");
        Host.Wait(1);
        // Entering play again shows the start hive, not the emptied one.
        Assert.Equal(start, Hive());
        NoErrors();
    }

    [Fact]
    public void SettingsTakeEffectAndComeBackAfterARestart()
    {
        Begin();
        var sun = Host.FindUI("Sun").GetComponent<Light>();
        Host.Execute("press SettingsButton");
        // The slider values go straight to the mixer: effects set to -20 read back as -80, the
        // muted level seen in the mute test, while the other channels keep their values.
        Host.Execute("set SliderMaster 5");
        Host.Execute("set SliderMusicVol -10");
        Host.Execute("set SliderEffectsVol -20");
        Host.Execute("set SliderWeapontVol 3");
        Host.Execute("set SliderEmbientVol -2");
        Assert.Equal(new[] { 5f, -10f, -80f, 3f, -2f }, new[] { "MasterVolume", "MusicVolume", "EffectsVolume", "WeaponVolume", "EmbientVolume" }.Select(Mixer));
        Host.Execute("press GameTab");
        // The game tab's third slider sets the time scale.
        Host.Execute("set slider3 2");
        Assert.Equal(2, Time.timeScale);
        Host.Execute("set MousePanning off");
        Host.Execute("press GraphicsTab");
        Host.Execute("set togCloud off");
        Host.Execute("set togBottom off");
        Assert.False(CameraController.Ins.MousePanning);
        Assert.Empty(Host.Objects("Clouds"));
        Assert.Empty(Host.Objects("Bottom"));
        // Index 1 of the resolution dropdown is 1600 x 900 on the test display.
        Host.Execute("set resolutionDropdown 1");
        Assert.Equal((1600, 900), (Screen.width, Screen.height));
        // Off turns the sun's shadows off, and Low gives hard shadows at a 512 shadow map.
        Host.Execute("set ShadowQualityOption/Dropdown Off");
        Assert.Equal(LightShadows.None, sun.shadows);
        Host.Execute("set ShadowQualityOption/Dropdown Low");
        Assert.Equal(LightShadows.Hard, sun.shadows);
        Assert.Equal(512, sun.GetComponent<HDAdditionalLightData>().shadowResolution);
        Host.Execute("press GameTab");
        // Turning the tutorial off marks all four tutorial keys as done (1).
        Host.Execute("set TutorialOption/Dropdown Off");
        Assert.All(new[] { "TutorialStart", "TutorialKindergarden", "TutorialLaboratory", "TutorialTurret" }, k => Assert.Equal(1, PlayerPrefs.GetInt(k)));
        Host.Execute("press BackButton");
        NoErrors();

        // The second Begin is a restart, so every value below must come from what was stored.
        Begin();
        Host.Execute("press SettingsButton");
        // Each tab lists only its own controls, so the three tabs' screens are joined before
        // searching.
        var screen = Host.Screen();
        Host.Execute("press GraphicsTab");
        screen += Host.Screen();
        Host.Execute("press GameTab");
        screen += Host.Screen();
        // The trailing newline keeps 5 from matching the start of a longer value such as 50.
        Assert.Contains("SliderMaster: 5\n", screen);
        Assert.Contains("SliderMusicVol: -10\n", screen);
        Assert.Contains("SliderEffectsVol: -20\n", screen);
        Assert.Contains("MousePanning: off", screen);
        Assert.Contains("togCloud: off", screen);
        Assert.Contains("togBottom: off", screen);
        Assert.False(CameraController.Ins.MousePanning);
        Assert.Empty(Host.Objects("Clouds"));
        Assert.Equal((1600, 900), (Screen.width, Screen.height));
        Assert.Contains("resolutionDropdown: 1 1600 x 900", screen);
        Assert.Equal(1, PlayerPrefs.GetInt("TutorialStart"));
        NoErrors();
    }

    [Fact]
    public void TheResolutionDropdownAppliesTheSizeItShowsWhenTheDisplayListsASizeTwice()
    {
        var modes = Screen.resolutions;
        // The test edits the display list in place and copies the kept copy back in finally, so
        // later tests see the list unchanged.
        var given = (Resolution[])modes.Clone();
        // A display that lists 1280 x 720 at two refresh rates and goes up to 2560 x 1440.
        modes[1] = new Resolution { width = 1280, height = 720, refreshRate = 144 };
        modes[2] = new Resolution { width = 1920, height = 1080, refreshRate = 60 };
        modes[3] = new Resolution { width = 2560, height = 1440, refreshRate = 60 };
        try
        {
            Begin();
            Host.Execute("press SettingsButton");
            Host.Execute("press GraphicsTab");
            // With the duplicate size folded, the dropdown's position 1 shows 1920 x 1080 while
            // raw index 1 is 1280 x 720; the game applies the size the dropdown shows.
            Assert.Contains("resolutionDropdown: 1 1920 x 1080", Host.Screen());
            Assert.Equal((1920, 1080), (Screen.width, Screen.height));
            Host.Execute("set resolutionDropdown 2");
            Assert.Equal((2560, 1440), (Screen.width, Screen.height));

            // An index saved on a display with more sizes shows and applies the last size.
            PlayerPrefs.SetInt("ResolutionIndex", 5);
            // Saved before the restart so that the start reads the index.
            PlayerPrefs.Save();
            Begin();
            Assert.Equal((2560, 1440), (Screen.width, Screen.height));
            NoErrors();
        }
        finally
        {
            given.CopyTo(modes, 0);
        }
    }

    [Fact]
    public void LoadPrefsMutesAChannelAt19DecibelsDownOrBelow()
    {
        // Set before Begin so that the start reads them: -19 is muted to -80, so the threshold
        // includes -19 itself; -18.5 stays, -20 is muted, and 0 and 10 pass unchanged.
        PlayerPrefs.SetFloat("MusicVolume", -19);
        PlayerPrefs.SetFloat("EffectsVolume", -18.5f);
        PlayerPrefs.SetFloat("EmbientVolume", -20);
        PlayerPrefs.SetFloat("WeaponVolume", 0);
        PlayerPrefs.SetFloat("MasterVolume", 10);
        Begin();

        Assert.Equal(new[] { -80f, -18.5f, -80f, 0f, 10f }, new[] { "MusicVolume", "EffectsVolume", "EmbientVolume", "WeaponVolume", "MasterVolume" }.Select(Mixer));
        NoErrors();
    }

    [Fact]
    public void LanguageChangesEveryShownTextAndComesBackAfterARestart()
    {
        Begin();
        Host.Execute("press SettingsButton");
        // Texts that have both a TextLocaliser and a TMP text, captured while the settings screen
        // is open.
        var texts = UnityEngine.Object.FindObjectsOfType<TextLocaliser>().Where(t => t.GetComponent<TMPro.TMP_Text>()).ToList();
        var before = texts.Select(t => t.GetComponent<TMPro.TMP_Text>().text).ToList();
        Assert.Contains("New game", before);

        Host.Execute("press GameTab");
        // One press moves from English to Russian and swaps the flag sprite.
        Host.Execute("press LanguageButton");
        Assert.Equal(Localisation.Language.ru, Localisation.language);
        Assert.Equal("Flag ru", Host.FindUI("LanguageFlag").GetComponent<Image>().sprite.name);
        // The sound page's labels take the language when the page shows again.
        Host.Execute("press SoundTab");
        var after = texts.Select(t => t.GetComponent<TMPro.TMP_Text>().text).ToList();
        // Every captured text must differ after the switch, pair by pair.
        Assert.All(before.Zip(after), p => Assert.NotEqual(p.First, p.Second));
        Assert.Contains("Новая игра", after);
        Host.Execute("press GameTab");
        // Together with the first press, 24 presses bring it back to English.
        for (int i = 1; i < 24; i++) Host.Execute("press LanguageButton");
        Assert.Equal(Localisation.Language.en, Localisation.language);

        // The dropdown selects a language by its shown name; Simplified Chinese is stored as 8 and
        // opens the translation panel.
        Host.Execute("set LanguageDropdown 简体中文");
        Assert.Equal(Localisation.Language.zhcn, Localisation.language);
        Assert.Equal(8, PlayerPrefs.GetInt("Language"));
        Assert.NotNull(Host.FindUI("TranslationPanel"));
        // Submit opens the localised form link, which the log records, and closes the panel;
        // choosing Russian afterwards doesn't open it.
        Host.Execute("press SubmitForm");
        Assert.Contains("Application.OpenURL: " + Localisation.GetLocalisedValue("formlink"), log);
        Assert.Null(Host.FindUI("TranslationPanel"));
        Host.Execute("set LanguageDropdown Русский");
        Assert.Null(Host.FindUI("TranslationPanel"));
        NoErrors();

        // After a restart the last choice, Russian, is still in effect.
        Begin();
        Assert.Equal(Localisation.Language.ru, Localisation.language);
        Assert.Contains("NewGameButton/Text: Новая игра", Host.Screen());
        NoErrors();
    }

    [Fact]
    public void AWrongAccessCodeLeavesThePanel()
    {
        Begin();
        // A wrong code is entered in the field, then sent with Return and with the button.
        Host.Execute("set EnterGame/Panel/InputField 000000");
        Host.Execute("key Return");
        Host.Execute("press EnterButton");
        Host.Wait(0.1f);

        // The field keeps the text, and the panel stays open.
        Assert.Contains("EnterGame/Panel/InputField: 000000", Host.Screen());
        Assert.NotNull(Host.FindUI("EnterGame/Panel"));
        NoErrors();
    }

    [Fact]
    public void CsvLoaderReadsTheFirstColumnWhoseHeaderHoldsTheCodeAndMarksShortRows()
    {
        var loader = new CSVLoader();
        // csvFile is private, so reflection puts the table in without a file.
        typeof(CSVLoader).GetField("csvFile", BindingFlags.NonPublic | BindingFlags.Instance)
            .SetValue(loader, new TextAsset("LangName;ru;en;zhtw;zhcn\nOk;Ок;OK;好;好的\nShort;Кратко\nOk;Ок2;OK2;;"));

        // Columns are found by code: "en" is column 2 and gives OK for the first Ok row, so the
        // later duplicate row with OK2 doesn't replace it.
        var en = loader.GetDictionatyValues("en");
        Assert.Equal("OK", en["Ok"]);
        // The Short row ends after its ru value, so its en entry is NotFound.
        Assert.Equal("NotFound", en["Short"]);
        Assert.Equal("Кратко", loader.GetDictionatyValues("ru")["Short"]);
        // "zh" matches the first header containing it, zhtw, so Ok gives 好 and not the zhcn 好的.
        Assert.Equal("好", loader.GetDictionatyValues("zh")["Ok"]);
    }

    [Fact]
    public void CsvLoaderRemovesOnlyTheRowOfItsKeyAndKeepsTheRowsAddedSinceTheLoad()
    {
        // The loader writes Assets/Resources/Local.csv relative to the working directory, so that
        // directory moves into DataPath and is restored in finally.
        var cwd = Directory.GetCurrentDirectory();
        Directory.CreateDirectory(Path.Combine(DataPath, "Assets", "Resources"));
        Directory.SetCurrentDirectory(DataPath);
        try
        {
            var text = "LangName;ru;en\nNextLevel;Дальше;Next level\nNext;Далее;Next";
            File.WriteAllText("Assets/Resources/Local.csv", text);
            var loader = new CSVLoader();
            typeof(CSVLoader).GetField("csvFile", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(loader, new TextAsset(text));

            // The Ok row is added after the load and must survive the Remove that follows.
            loader.Add("Ok", "Ок", "OK");
            loader.Remove("Next");

            // Removing Next drops only its own row; NextLevel, which starts with the same letters,
            // stays, and the added Ok row is kept.
            Assert.Equal("LangName;ru;en\nNextLevel;Дальше;Next level\nOk;Ок;OK", File.ReadAllText("Assets/Resources/Local.csv"));
        }
        finally
        {
            Directory.SetCurrentDirectory(cwd);
        }
    }

    [Fact]
    public void AnUnknownSubOptionValueFallsBackToTheFallbackOption()
    {
        Begin();
        Host.Execute("press SettingsButton");
        Host.Execute("press GraphicsTab");
        var option = Host.FindUI("ShadowQualityOption").GetComponent<ShadowQualityOption>();
        // The shadow option starts on High.
        Assert.Equal("High", option.currentSubOption.name);

        // 7 matches no sub-option, so the option falls back to Medium at index 2, logs a warning
        // and applies a 1024 shadow map.
        option.SetCurrentsuboptionByValue(7);
        option.Apply();

        Assert.Equal("Medium", option.currentSubOption.name);
        Assert.Equal(2, option.currentSubOptionIndex);
        Assert.Contains(log, l => l.StartsWith("Warning: Suboption with value : 7 ,not found"));
        Assert.Equal(1024, Host.FindUI("Sun").GetComponent<HDAdditionalLightData>().shadowResolution);
        NoErrors();
    }
}
