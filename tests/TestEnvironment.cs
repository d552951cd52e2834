using System;
using System.IO;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Points the engine stand-in's persistent data (PlayerPrefs, saves) at a fresh temporary folder.
/// </summary>
public static class TestEnvironment
{
    static bool done;

    public static void Init()
    {
        if (done)
            return;
        done = true;
        var dir = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(dir);
        Environment.SetEnvironmentVariable("GAME_DATA_DIR", dir);
    }
}
