using System;
using System.IO;
using UnityEngine;
using Xunit;

// The engine stand-in's state is global: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts from a fresh data folder and a reset engine, and boots the game as the host does.
/// Exceptions the game throws inside engine callbacks fail the test.
/// </summary>
public abstract class GameTest : IDisposable
{
    protected GameTest()
    {
        string dir = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
        Environment.SetEnvironmentVariable("GAME_DATA_DIR", dir);
        EngineHost.Log = TextWriter.Null;
        EngineHost.Reset();
        Commands.Boot();
    }

    public void Dispose()
    {
        Assert.True(EngineHost.Errors.Count == 0, string.Join("\n", EngineHost.Errors));
    }

    /// <summary>A new player's way into the first level: Play, the info panel closed, the tutorial planet, T1.</summary>
    protected static void PlayFirstStage()
    {
        Click("PlayButton");
        Click("CloseButton");
        Wait(1);
        Click("Tutorial");
        Wait(1.5f);
        Click("T1");
        Click("PlayStageButton");
    }

    protected static void Wait(float seconds)
    {
        EngineHost.Advance(seconds);
    }

    protected static void Click(string name, string method = null, string arg = null)
    {
        Commands.Click(name, method, arg);
    }

    protected static string Text(string objectName)
    {
        return Commands.Find(objectName).GetComponent<UnityEngine.UI.Text>().text;
    }
}
