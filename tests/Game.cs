using System;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Runs the game as the start joins it: the server stand-in, the start's scene builders and the
/// engine stand-in's frames. Each test begins from a new save folder and an empty scene.
/// </summary>
public static class Game
{
    static readonly IDisposable server;

    static Game()
    {
        server = ServerStandIn.Start();
        Scenes.Register(false);
    }

    /// <summary>An empty engine, a new save folder and the game's static state as at launch.</summary>
    public static string Fresh()
    {
        Engine.Reset();
        var folder = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
        Environment.SetEnvironmentVariable("GAME_DATA_PATH", folder);
        foreach (var name in new[] { "saveData", "ralbedorData" }) Static(typeof(ApplicationModel), name, null);
        ApplicationModel.retrying = ApplicationModel.showMiniShop = ApplicationModel.rateSeen = false;
        ApplicationModel.miniShopShown = 0;
        return folder;
    }

    /// <summary>Scene 1 loaded directly, as after the boot.</summary>
    public static void Menu()
    {
        Fresh();
        Engine.LoadScene(1);
        Engine.Step();
    }

    public static void Static(Type type, string field, object value)
    {
        type.GetField(field, BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public).SetValue(null, value);
    }
}
