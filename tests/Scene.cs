/*
 * Gives each test a process-like start: a new temporary HOME, a chosen LANG and the game's static
 * state reset, followed by a new Host running the "game" scene. These environment variables and
 * statics are process-wide, so test parallelisation is turned off for the assembly.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Starts the example's scenes as a fresh process would: its own HOME and LANG, the game's statics unset.</summary>
static class Scene
{
    public static string Home { get; private set; }

    public static Host Game(string lang = "en_US.UTF-8", bool freshHome = true, int width = 1080, int height = 1920)
    {
        // freshHome deletes the previous HOME and makes a new one. Passing false reuses the
        // existing HOME so saves survive a restart, but a HOME is still created on the first call.
        if (freshHome && Home != null) Directory.Delete(Home, true);
        if (freshHome || Home == null) Home = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "spinner-tests", Guid.NewGuid().ToString())).FullName;
        Environment.SetEnvironmentVariable("HOME", Home);
        Environment.SetEnvironmentVariable("LANG", lang);
        // Statics outlive a scene, so they are cleared by hand before the new Host starts.
        GameController.currentState = default;
        GameController.exitDialogVisible = false;
        MenuSpinnersController.currentTabSelection = 0;
        MenuSpinnersController.previousTabSelection = 0;
        return new Host("game", width, height);
    }

    /// <summary>A started game, in GAME with its input on.</summary>
    public static Host Playing(string lang = "en_US.UTF-8", bool freshHome = true)
    {
        Host host = Game(lang, freshHome);
        // One second lets start-up reach GAME with input enabled.
        host.Execute("wait 1");
        return host;
    }

    /// <summary>
    /// Inactive objects are searched too, and First throws if no component has that name.
    /// </summary>
    public static T Find<T>(string name) where T : Component => UnityEngine.Object.FindObjectsOfType<T>(true).First(c => c.name == name);

    public static PlayerController.PlayerData Data => PlayerController.Player.Data;
    public static SpinnerController Spinner => (SpinnerController)GameController.i.spinnerGame;
}
