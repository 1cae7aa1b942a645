/*
 * Checks the first start and the main menu's new game and quit. The first test starts twice: on a
 * clean data folder, the start writes StartSave.save, loads it and pauses behind the start image;
 * once GameSave.save exists, the next start loads that file and not the start save. The second
 * goes from new game through the comic into the tutorial, back to the menu and out through quit.
 */
using System.Collections.Generic;
using System.IO;
using StandIn;
using UnityEngine;
using Xunit;

/// <summary>J1 and J2: the start, the main menu and a new game, through the start's commands.</summary>
public class StartTests : Fresh
{

    [Fact]
    public void FirstRunSavesAndLoadsTheStartingHiveThenPauses()
    {
        Host.Start();
        Host.Wait(0.5f);

        Assert.True(File.Exists(Path.Combine(DataPath, "saves", "StartSave.save")));
        var screen = Host.Screen();
        // The HUD shows the counts against their limits, 400 cells and 250 bees.
        Assert.Contains("SotaNumber: " + Main.Ins.RealSots.Count + "/400", screen);
        Assert.Contains("BeeNumber: " + Main.Ins.Bees.Count + "/250", screen);
        // The log is the message, so a failed start shows what it printed.
        Assert.True(Main.Ins.RealSots.Count > 0 && Main.Ins.Bees.Count > 0, string.Join("\n", log));
        Assert.Contains("NewGameButton", screen);
        Assert.True(MainMenuController.Ins.StartImage.activeSelf);
        Assert.Equal(0, Time.timeScale);
        Assert.DoesNotContain(log, l => l.StartsWith("Exception") || l.StartsWith("Error"));

        // Writes the game save directly, then clears the log, so the second start's messages are
        // searched alone.
        SerializationManager.Ins.onSave("GameSave");
        log.Clear();
        Host.Start();
        Host.Wait(0.5f);
        Assert.True(log.Exists(l => l.StartsWith("Load:") && l.EndsWith("GameSave.save")), string.Join("\n", log));
        Assert.DoesNotContain(log, l => l.StartsWith("Load:") && l.EndsWith("StartSave.save"));
    }

    [Fact]
    public void NewGameReloadsTheStartSaveShowsTheComicAndStartsTheTutorial()
    {
        Host.Start();
        Host.Wait(0.5f);
        Host.Execute("press NewGameButton");
        Host.Wait(2);
        Assert.Contains(log, l => l.StartsWith("Load:") && l.EndsWith("StartSave.save"));
        Assert.Contains("StartComics/NextSlideButton", Host.Screen());

        // Both comic buttons must be pressed before the tutorial begins and time runs.
        Host.Execute("press NextSlideButton");
        Host.Execute("press EndComicsButton");
        Host.Wait(1);
        Assert.Contains(Localisation.GetLocalisedValue("Tutorial1"), Host.Screen());
        Assert.True(Time.timeScale > 0);
        Assert.True(Main.Ins.RealSots.Count > 0);

        Host.Execute("key Escape");
        Host.Wait(1);
        Assert.Contains("NewGameButton", Host.Screen());
        Host.Execute("press QuitButton");
        // Quit only records a request, which the test reads.
        Assert.True(Engine.QuitRequested);
        Assert.DoesNotContain(log, l => l.StartsWith("Exception") || l.StartsWith("Error"));
    }
}
