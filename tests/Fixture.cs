using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using StandIn;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Each test gets a fresh engine, an empty data folder and the log of what the game printed.</summary>
public abstract class Fresh : IDisposable
{
    protected readonly string DataPath;
    protected readonly List<string> log = new List<string>();

    protected Fresh()
    {
        DataPath = Path.Combine(Path.GetTempPath(), "hive-test-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(DataPath);
        Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", DataPath);
        UnityEngine.PlayerPrefs.Reload();
        Engine.Reset();
        Engine.OnLog += log.Add;
    }

    /// <summary>A started game with the menu closed (Play).</summary>
    protected static void Play()
    {
        Host.Start();
        Host.Wait(0.5f);
        Host.Execute("press ProdB");
        Host.Wait(1);
    }

    /// <summary>Puts the pointer on a 3D object; with tries above 1 it waits 0.1 s between tries for
    /// a passing bee to clear the view. False when something else stays under it.</summary>
    protected static bool PointAt(UnityEngine.GameObject g, int tries = 1)
    {
        for (int i = 0; ; i++)
        {
            var s = UnityEngine.Camera.main.WorldToScreenPoint(g.transform.position);
            if (s.z <= 0 || s.x < 0 || s.y < 0 || s.x > 1920 || s.y > 1080) return false;
            Host.Execute(FormattableString.Invariant($"mouse {s.x:0} {s.y:0}"));
            if (Host.Under() == g) return true;
            if (i + 1 >= tries) return false;
            Host.Wait(0.1f);
        }
    }

    /// <summary>The build menu's button of a construction (open tab first).</summary>
    protected static UnityEngine.GameObject BuildButton(string name) =>
        TabGroup.Ins.CustomPan.GetComponentsInChildren<ToolTipTrigger>().First(t => t.Header.key == name + "Header").gameObject;

    /// <summary>Chooses a construction in its tab and clicks the first cell where its ghost is green.</summary>
    protected static void PlaceFromMenu(string tab, string name, int tries = 1)
    {
        Host.Execute("press " + tab);
        Host.Press(BuildButton(name));
        foreach (var cell in Main.Ins.Sots.Where(s => s && s.Base.name == "Sota").ToList())
        {
            if (!PointAt(cell.gameObject, tries)) continue;
            Host.Wait(0.04f);
            if (!Main.Ins.BuildingAllow) continue;
            Host.Execute("click");
            // The button's release places it, in the next frame.
            Host.Wait(0.02f);
            return;
        }
        Assert.Fail("no free place for " + name);
    }

    protected void NoErrors() => Assert.DoesNotContain(log, l => l.StartsWith("Exception") || l.StartsWith("Error"));

    public void Dispose()
    {
        Engine.OnLog -= log.Add;
        Engine.Reset();
        try { Directory.Delete(DataPath, true); } catch (IOException) { }
    }
}
