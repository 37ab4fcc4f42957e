/*
 * Drives the showcase feature through console-style commands, then checks scene objects found by
 * hierarchy path and the text printed meanwhile. Printed swaps Console.Out for a buffer around an
 * action and puts the old writer back afterwards. Run sends each command through Commands.Run
 * inside Printed. Each test starts from Game.Boot or Game.Fresh, then issues click, wait and key
 * commands.
 */
using System;
using System.IO;
using System.Linq;
using RALBEDOR.Showcase;
using RALBEDOR.Translations;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ShowcaseTests
{
    /// <summary>What the game and the server stand-in print while the action runs.</summary>
    public static string Printed(Action action)
    {
        var output = new StringWriter();
        var console = Console.Out;
        // The synchronized wrapper makes writes to the buffer thread-safe, so output from other
        // threads during the action is not garbled.
        Console.SetOut(TextWriter.Synchronized(output));
        // The finally restores the previous writer even if the action throws, so later tests do
        // not keep printing into this buffer.
        try { action(); }
        finally { Console.SetOut(console); }
        return output.ToString();
    }

    /// <summary>Runs the start's commands and returns what was printed meanwhile.</summary>
    public static string Run(params string[] commands)
    {
        return Printed(() => { foreach (var command in commands) Commands.Run(command); });
    }

    [Fact]
    public void ShowcaseListsTheServersGamesAndTheDownloadButtonReportsTheClick()
    {
        Game.Boot();
        var featured = GameObject.Find("MainMenu/Showcase/buttonParent/featuredIconButton");
        Assert.Equal(64, featured.GetComponent<Image>().sprite.texture.width); // game1.png's size: downloaded from the server stand-in

        Commands.Run("click MainMenu/Showcase/buttonParent/featuredIconButton");
        var boxes = GameObject.Find("ShowcaseScreen/List").GetComponentsInChildren<ShowcaseBox>();
        Assert.Equal(new[] { "Test Game One", "Test Game Two", "Test Game Three" },
            boxes.Select(b => Scenes.Get<Text>(b, "gameTitle").text));
        Assert.Equal("A second test game.", Scenes.Get<Text>(boxes[1], "desc").text);

        // The test expects this path to reach the first box, and the one-second wait gives it time
        // to expand.
        Run("click ShowcaseScreen/List/ShowcaseBox(Clone)", "wait 1");
        Assert.Equal(BoxStates.Expanded, boxes[0].boxState);
        // The last argument is a precision of one decimal place, so the height only has to round
        // to 400.0.
        Assert.Equal(400f, boxes[0].GetComponent<LayoutElement>().preferredHeight, 1);

        var printed = Run("click ShowcaseScreen/List/ShowcaseBox(Clone)/downloadBtn");
        Assert.Contains("cid=18 showcase click", printed);
        Assert.Contains("sgi=1", printed);
        Assert.Contains("[OpenURL] market://details?id=com.example.game1", printed);
    }

    [Fact]
    public void MenuLoadedAgainDuringTheDownloadShowsItsButtonAndKeepsOneHandler()
    {
        Game.Fresh();
        // With loggedInServer false, both scene loads happen before the download can finish;
        // setting it true lets the wait complete it.
        CydenexAnalytics.loggedInServer = false;
        var downloader = new GameObject("ShowcaseDownloader").AddComponent<ShowcaseDownloader>();
        Engine.LoadScene(1);
        Engine.LoadScene(1);
        CydenexAnalytics.loggedInServer = true;
        Run("wait 1");

        Assert.Equal(DownloadStates.Done, downloader.downloadState);
        Assert.NotNull(GameObject.Find("MainMenu/Showcase/buttonParent/featuredIconButton"));
        // One delegate in the list shows that loading the menu again did not register a second
        // completion handler.
        Assert.Single(downloader.onDownloadComplete.GetInvocationList());
    }

    [Fact]
    public void DescriptionFollowsTheActiveLanguage()
    {
        Game.Boot();
        Game.Static(typeof(TranslationsLanguages), "activeLanguage", (int)TranslationsLanguages.Languages.Portuguese);
        try
        {
            Commands.Run("click MainMenu/Showcase/buttonParent/featuredIconButton");
            Assert.Equal("Um primeiro jogo de teste.", GameObject.Find("ShowcaseScreen/List/ShowcaseBox(Clone)/desc").GetComponent<Text>().text);
        }
        finally { Game.Static(typeof(TranslationsLanguages), "activeLanguage", -1); }
    }

    [Fact]
    public void BackKeyShrinksAnOpenBoxBeforeClosingTheScreen()
    {
        Game.Boot();
        Run("click MainMenu/Showcase/buttonParent/featuredIconButton", "click ShowcaseScreen/List/ShowcaseBox(Clone)", "wait 1", "key Escape", "wait 1");
        Assert.Equal(BoxStates.Shrinked, GameObject.Find("ShowcaseScreen/List/ShowcaseBox(Clone)").GetComponent<ShowcaseBox>().boxState);

        // With no box open, Escape now closes the showcase screen itself.
        Run("key Escape");
        Assert.False(Scenes.Named("ShowcaseScreen").activeSelf);
    }
}
