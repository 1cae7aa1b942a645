using System;
using System.IO;
using StandIn;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Each test gets a fresh engine and an empty data folder.</summary>
public abstract class Fresh : IDisposable
{
    protected readonly string DataPath;

    protected Fresh()
    {
        DataPath = Path.Combine(Path.GetTempPath(), "hive-test-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(DataPath);
        Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", DataPath);
        UnityEngine.PlayerPrefs.Reload();
        Engine.Reset();
    }

    public void Dispose()
    {
        Engine.Reset();
        try { Directory.Delete(DataPath, true); } catch (IOException) { }
    }
}
