// Shared by the tests: one scene at a time (the engine is static), each test on a fresh data folder.
using System;
using System.IO;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

static class Play
{
    // Starts the Player's scene on an empty data folder, as a first start on a new device.
    public static Host Fresh(float settle = 3f)
    {
        // A new temporary folder per call, so no test sees another's saves.
        Environment.SetEnvironmentVariable("GAME_DATA_DIR", Directory.CreateTempSubdirectory("game-").FullName);
        UnityEngine.Random.InitState(2); // the same draws whatever ran before
        return Host.Start(settle);
    }

    // A first start that makes the career, then a restart on the same data (the career is known from the start).
    public static Host Career()
    {
        // Quitting writes the new career out before the second start reads it.
        Fresh().Run("send __MenuControllers NewCareer", "quit");
        return Host.Start();
    }

    // Runs typed commands one after the other and returns what the last printed.
    public static string Run(this Host host, params string[] lines)
    {
        // With no lines, an empty string is returned.
        string last = "";
        foreach (string line in lines) last = host.Command(line);
        return last;
    }
}
