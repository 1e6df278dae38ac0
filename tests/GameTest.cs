using System;
using System.IO;
using System.Threading;
using UnityEngine;
using Xunit;

// The game keeps its state in statics and in PlayerPrefs, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
///   Base of the tests: each test gets its own PlayerPrefs file, an empty world with the start's scenes registered,
///   and drives the game through the console player's commands.
/// </summary>
public abstract class GameTest : IDisposable
{
    private readonly string _prefsFile = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".json");

    protected GameTest()
    {
        Environment.SetEnvironmentVariable("GAME_PREFS_FILE", _prefsFile);
        Engine.Reset();
        Program.RegisterScenes();
        Global.States.CurHomeMenuState = States_HomeMenu.None;
        Global.States.CurGameMatchState = States_GameMatch.None;
        Global.Flags.CurPlayer = Flags_Players.None;
        Global.Flags.CurGameModeFlag = Flags_GameMode.None;
        Global.WaitingForClient = false;
        Global.WaitingForServer = false;
        MatchCore.CurRound = 1;
        // A fresh run of the app: the plug-ins' state and their "initialized" flags start over.
        Singleton<AndroidInAppPurchaseManager>.Reset();
        PAPIs.GooglePayments.IsInited = false;
        PAPIs.UpsightCore.IsInitialized = false;
        Upsight.Requests.Clear();
    }

    /// <summary>
    ///   Builds the scene as the start does and lets it settle.
    /// </summary>
    protected void Start(string scene = "Home")
    {
        Engine.Start(scene);
        Do("show");
    }

    protected void Do(params string[] commands)
    {
        foreach (var command in commands)
        {
            ConsolePlayer.Command(command);
        }
    }

    protected DrawnControl Find(string name)
    {
        return ConsolePlayer.Find(name);
    }

    /// <summary>
    ///   From the title to the main menu, as a player taps after a second.
    /// </summary>
    protected void ToMainMenu()
    {
        Start();
        Do("wait 1", "click 540 960");
        Assert.Equal(States_HomeMenu.Main, Global.States.CurHomeMenuState);
    }

    /// <summary>
    ///   Steps frames, sleeping a little for the network, until done (at most 5 s).
    /// </summary>
    protected static void Until(Func<bool> done)
    {
        var clock = System.Diagnostics.Stopwatch.StartNew();
        while (!done() && clock.ElapsedMilliseconds < 5000)
        {
            Engine.Frame();
            Thread.Sleep(2);
        }
        Assert.True(done());
    }

    public void Dispose()
    {
        Network.Disconnect();
        PhotonNetwork.Disconnect();
        Engine.Reset();
        File.Delete(_prefsFile);
    }
}
