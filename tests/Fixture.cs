using System;
using System.Collections.Generic;
using System.IO;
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

    protected void NoErrors() => Assert.DoesNotContain(log, l => l.StartsWith("Exception") || l.StartsWith("Error"));

    public void Dispose()
    {
        Engine.OnLog -= log.Add;
        Engine.Reset();
        try { Directory.Delete(DataPath, true); } catch (IOException) { }
    }
}
