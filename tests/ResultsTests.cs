/*
 * Drives whole runs through the Run, Commands and Scenes helpers and checks what happens after the
 * player falls. It covers the three ways the Save Me popup continues a run, the results screen's
 * texts and buttons, the popups the menu rotates through after a game, and pausing. Most tests
 * start a run, often with a callback that edits the SaveData before play, and wait with Run.Until
 * for a screen to become active. They then click by scene path and assert on the save, the player
 * or the shown text. Saved values are checked either by clearing ApplicationModel's cached
 * saveData through Game.Static or by loading a new SaveGame. Tests that redirect the log or the
 * server data put them back in a finally block.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ResultsTests
{
    /// <summary>
    /// Looked up through Scenes.Named rather than GameObject.Find, so activeSelf can be read, and
    /// be false, while the screen is hidden.
    /// </summary>
    static GameObject Results { get { return Scenes.Named("RESULTS SCREEN"); } }

    static string Shown(string path)
    {
        // GameObject.Find returns only active objects, so the path must be showing; otherwise the
        // GetComponent call throws on null.
        return GameObject.Find(path).GetComponent<Text>().text;
    }

    /// <summary>A run past its first Save Me (no bunnies, no tutorial) to the results.</summary>
    static void RunToResults(System.Action<SaveData> save = null)
    {
        Run.Start(data =>
        {
            data.ShowSaveTutorial = false;
            data.CurrentBunnies = 0;
            // The caller's edit runs after the two defaults above, so it can override them as well
            // as add fields.
            if (save != null) save(data);
        });
        // Fails the test unless the results screen becomes active within the limit passed to
        // Run.Until.
        Assert.True(Run.Until(() => Results.activeSelf, 300f));
    }

    [Fact]
    public void SavingWithABunnyContinuesTheRunWithARescueRocket()
    {
        // The default save is used, so the Save Me button can pay with a bunny.
        Run.Start();
        Assert.True(Run.Until(() => Run.SaveMe != null));
        Commands.Run("wait 1");
        Commands.Run("click SAVE ME CANVAS(Clone)/SaveMePopUp/SaveBtn");
        Commands.Run("wait 0.5");

        Assert.Null(Run.SaveMe);
        // A rescue shows as the boost flag set and an upward speed above 20.
        Assert.True(Run.Player.sansaoBoost && Run.Player.GetComponent<Rigidbody2D>().velocity.y > 20f);
        Assert.Equal(0, ApplicationModel.SaveData.CurrentBunnies);
        // BunniesToSave is 2 after a first save whichever way it was paid; the video and coin
        // tests below assert the same value.
        Assert.Equal(2, ApplicationModel.SaveData.BunniesToSave);
    }

    [Fact]
    public void AWatchedVideoSavesThePlayerWithoutABunny()
    {
        // The same settings as RunToResults, written inline so the test can stop at Save Me
        // instead of waiting for the results.
        Run.Start(data => { data.ShowSaveTutorial = false; data.CurrentBunnies = 0; });
        Assert.True(Run.Until(() => Run.SaveMe != null));
        Commands.Run("wait 1");
        Commands.Run("click SAVE ME CANVAS(Clone)/SaveMePopUp/watchVideoBtn");
        Commands.Run("wait 0.5");

        Assert.Null(Run.SaveMe);
        Assert.True(Run.Player.sansaoBoost);
        Assert.Equal(2, ApplicationModel.SaveData.BunniesToSave);

        // The video is used up, so the results offer no Double coins.
        Assert.True(Run.Until(() => Results.activeSelf, 300f));
        // A UnityEngine.Object converts to false when null, and Find returns null for a missing or
        // inactive button, so either counts as not offered.
        Assert.False(GameObject.Find("RESULTS SCREEN/btnDoubleCoins"));
    }

    [Fact]
    public void WithoutBunniesTheShortfallIsBoughtWithCoinsOrTheCoinPopupOpens()
    {
        // 100 coins are too few for the shortfall, so the first buy click must open the coin
        // popup.
        Run.Start(data => { data.CurrentBunnies = 0; data.Coins = 100; });
        Assert.True(Run.Until(() => Run.SaveMe != null));
        Commands.Run("wait 1");
        Commands.Run("click SAVE ME CANVAS(Clone)/SaveMePopUp/SaveBtn");
        Assert.Equal("500", Shown("SAVE ME CANVAS(Clone)/SaveMePopUp/bunnyBuyScreen/bunnyBuyText"));
        Commands.Run("click SAVE ME CANVAS(Clone)/SaveMePopUp/bunnyBuyScreen/bunnyBuyBtn");
        Assert.True(Scenes.Named("COIN POPUP/popChild").activeSelf);

        // 700 coins cover the 500 shown, so the second click leaves 700 - 500 = 200.
        ApplicationModel.SaveData.Coins = 700;
        Commands.Run("click SAVE ME CANVAS(Clone)/SaveMePopUp/bunnyBuyScreen/bunnyBuyBtn");
        Assert.Equal(200, ApplicationModel.SaveData.Coins);
        Assert.Equal(2, ApplicationModel.SaveData.BunniesToSave);
        Assert.True(Run.Player.boosting);
    }

    [Fact]
    public void TheCountdownEndsInResultsWithTheRunAndANewHighScoreIsSaved()
    {
        RunToResults();
        int height = Run.Gameplay.scoreHeight;

        // The record shows this run's height, so the run must beat the starting save's high score.
        Assert.Equal(height + "m", Shown("RESULTS SCREEN/curScore"));
        Assert.Equal(Run.Gameplay.CollectedCoins.ToString(), Shown("RESULTS SCREEN/coins"));
        Assert.Equal(height + "m", Shown("RESULTS SCREEN/record"));
        // Clearing the cached saveData makes the next SaveData read load from storage, so the
        // assert checks what was written, not what is in memory.
        Game.Static(typeof(ApplicationModel), "saveData", null);
        Assert.Equal(height, ApplicationModel.SaveData.HighScore);
    }

    [Fact]
    public void AWatchedVideoDoublesTheRunsCoins()
    {
        RunToResults();
        // Read once the results show, so this total already holds the run's coins; the video must
        // add them a second time.
        int coins = ApplicationModel.SaveData.Coins;
        Commands.Run("click RESULTS SCREEN/btnDoubleCoins");
        Commands.Run("wait 0.2");

        // With no collected coins the equality below would pass without anything being doubled.
        Assert.True(Run.Gameplay.CollectedCoins > 0);
        Assert.Equal(coins + Run.Gameplay.CollectedCoins, new SaveGame<SaveData>(null).Load().Coins);
    }

    [Fact]
    public void ALowerHeightLeavesTheSavedHighScore()
    {
        // The callback sets a high score the run is not expected to reach, so the record must keep
        // it.
        RunToResults(data => data.HighScore = 100000);

        Assert.Equal("100000m", Shown("RESULTS SCREEN/record"));
        Game.Static(typeof(ApplicationModel), "saveData", null);
        Assert.Equal(100000, ApplicationModel.SaveData.HighScore);
    }

    [Fact]
    public void RestartStartsANewRunWithoutTheMenu()
    {
        RunToResults();
        Commands.Run("click RESULTS SCREEN/btnRestart");
        Commands.Run("wait 1");

        Assert.False(Results.activeSelf);
        Assert.False(GameObject.Find("MainMenu"));
        Assert.True(Run.Player.gameStarted && Run.Player.transform.position.y > 0f);
        // The retrying flag must be clear again once the new run has started.
        Assert.False(ApplicationModel.retrying);
    }

    [Fact]
    public void CloseReturnsToTheMenuAndItsPostGameRotation()
    {
        RunToResults();
        Commands.Run("click RESULTS SCREEN/btnClose");
        Commands.Run("wait 1");

        Assert.True(GameObject.Find("MainMenu"));
        Assert.False(Run.Player.gameStarted);
        // The first return to the menu sets miniShopShown to 1 and shows the partner ad.
        Assert.Equal(1, ApplicationModel.miniShopShown);
        Assert.True(Scenes.Named("PartnerAdPopup/popChild").activeSelf);

        // ShowcaseTests.Run returns what the click printed, so the URL the yes button opens can be
        // found in that text.
        var printed = ShowcaseTests.Run("click PartnerAdPopup/popChild/yesBtn");
        Assert.Contains("[OpenURL] market://details?id=com.example.partnergame", printed);
        Assert.False(Scenes.Named("PartnerAdPopup/popChild").activeSelf);
    }

    [Fact]
    public void APartnerPictureThatFailsToDownloadShowsNoPartnerAd()
    {
        // The server data is rewritten so the partner picture path points to a missing file; the
        // finally block sets an identity function so later tests get the data unchanged.
        Game.ServerData(json => json.Replace("/ads/partner_", "/ads/missing_"));
        try
        {
            RunToResults();
            Commands.Run("click RESULTS SCREEN/btnClose");
            Commands.Run("wait 1");
            Assert.True(GameObject.Find("MainMenu"));
            Assert.False(Scenes.Named("PartnerAdPopup/popChild").activeSelf);
        }
        finally { Game.ServerData(json => json); }
    }

    /// <summary>From the menu, a run that meets an enemy at once, through Save Me's countdown to the results, then back to the menu; tells whether Save Me offered a video.</summary>
    static bool PlayAShortRunToTheMenu()
    {
        Commands.Run("click MainMenu/btnPlay");
        Commands.Run("wait 1");
        Run.Meet('S', "Enemy");
        Assert.True(Run.Until(() => Run.SaveMe != null));
        // Read while Save Me is still showing, before its countdown ends and the popup is gone.
        bool videoOffered = GameObject.Find("SAVE ME CANVAS(Clone)/SaveMePopUp/watchVideoBtn") != null;
        Assert.True(Run.Until(() => Results.activeSelf, 300f));
        Commands.Run("click RESULTS SCREEN/btnClose");
        Commands.Run("wait 1");
        return videoOffered;
    }

    [Fact]
    public void LaterVisitsShowTheInterstitialThePartnerAdAndTheMiniShopInTurn()
    {
        RunToResults();
        Commands.Run("click RESULTS SCREEN/btnClose");
        Commands.Run("wait 1");
        Commands.Run("click PartnerAdPopup/popChild/noBtn");
        // Log captures the debug output; the finally block points Debug.Output back to the console
        // error stream.
        var log = PlayGamesTests.Log();
        try
        {
            // The first return showed the partner ad, closed above; later returns show in turn an
            // interstitial, the partner ad, then the mini shop.
            PlayAShortRunToTheMenu();
            Assert.Contains("[Heyzap] interstitial show", log.ToString());
            Assert.False(Scenes.Named("PartnerAdPopup/popChild").activeSelf);
            // The run feeding the partner ad visit must also have offered a video at Save Me.
            Assert.True(PlayAShortRunToTheMenu());
            Assert.True(Scenes.Named("PartnerAdPopup/popChild").activeSelf);
            Commands.Run("click PartnerAdPopup/popChild/noBtn");
            PlayAShortRunToTheMenu();
            Assert.True(Scenes.Named("SHOP CANVAS/miniShopPopup").activeInHierarchy);
        }
        finally { Debug.Output = System.Console.Error; }
    }

    [Fact]
    public void PauseStopsTimeAndUnpauseResumesIt()
    {
        Run.Start();
        Commands.Run("wait 1");
        Commands.Run("click GAMEPLAY/HUD/pauseBtn");
        // Read right after the pause click; the exact equality after a second holds only if
        // nothing moves while timeScale is 0.
        float y = Run.Player.transform.position.y;
        Commands.Run("wait 1");
        Assert.Equal(0f, Time.timeScale);
        Assert.Equal(y, Run.Player.transform.position.y);

        Commands.Run("click PAUSE CANVAS/PauseScreen/btnUnpause");
        // No wait is needed: unpausing restores the time scale at once.
        Assert.Equal(1f, Time.timeScale);
    }

    [Fact]
    public void GoingToTheBackgroundPausesTheRunUnlessAPopupIsOpen()
    {
        Run.Start();
        Commands.Run("wait 1");
        Commands.Run("background");
        var meters = GameObject.Find("GAMEPLAY/HUD/HUDMeters").GetComponent<Text>();
        // If the height text is the same a second later, the run has stopped.
        string height = meters.text;
        Commands.Run("wait 1");
        Assert.True(GameObject.Find("PAUSE CANVAS"));
        Assert.Equal(height, meters.text);

        Commands.Run("foreground");
        Commands.Run("click PAUSE CANVAS/PauseScreen/btnUnpause");
        // Once Save Me is open, going to the background must leave the pause screen closed.
        Assert.True(Run.Until(() => Run.SaveMe != null));
        Commands.Run("background");
        Assert.False(GameObject.Find("PAUSE CANVAS"));
    }
}
