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
    static IDisposable server;

    static Game()
    {
        server = ServerStandIn.Start();
        Scenes.Register(false);
    }

    /// <summary>Restarts the server stand-in on a copy of its data file changed by the test.</summary>
    public static void ServerData(Func<string, string> change)
    {
        server.Dispose();
        var path = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N") + ".json");
        Directory.CreateDirectory(Path.GetDirectoryName(path));
        File.WriteAllText(path, change(File.ReadAllText(ServerStandIn.DefaultDataPath)));
        server = ServerStandIn.Start(ServerStandIn.DefaultConfigPath, path);
    }

    /// <summary>Scene 0 loaded and run until the boot has loaded scene 1.</summary>
    public static void Boot()
    {
        Fresh();
        Launch();
    }

    /// <summary>Scene 0 loaded on the current save folder and run until the boot has loaded scene 1.</summary>
    public static void Launch()
    {
        Engine.LoadScene(0);
        for (int i = 0; i < 2000 && Application.loadedLevel == 0; i++) Engine.Step();
        Engine.Step();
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
        ApplicationModel.PartnerAdPictureData = null;
        Static(typeof(RALBEDOR.Translations.TranslationsLanguages), "activeLanguage", -1);
        Static(typeof(GooglePlayGames.PlayGamesPlatform), "instance", null);
        Social.Active = (UnityEngine.SocialPlatforms.ISocialPlatform)Activator.CreateInstance(typeof(Social).GetNestedType("None", BindingFlags.NonPublic));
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
