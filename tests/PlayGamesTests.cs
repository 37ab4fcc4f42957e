/*
 * Checks Google Play Games sign-in and what the game reports to the platform, reading either the
 * log or PlayGamesPlatform.Instance. PlayGamesTests covers the menu popups, sign-out and the debug
 * panel's typed values. PlayGamesRunTests plays seeded runs and checks the height achievements,
 * the shield and save achievements, and the high score and steps sent when a run ends. Log
 * redirects Debug output to a new writer, and each caller puts standard error back in a finally
 * block.
 */
using System.IO;
using System.Text.RegularExpressions;
using GooglePlayGames;
using UnityEngine;
using Xunit;

public class PlayGamesTests
{
    /// <summary>
    /// Returns the writer now receiving Debug output; only what is logged after this call is
    /// captured.
    /// </summary>
    internal static StringWriter Log()
    {
        var log = new StringWriter();
        Debug.Output = log;
        return log;
    }

    [Fact]
    public void BootSignsInAndTheGameCenterButtonsPopupShowsLeaderboardAndAchievements()
    {
        Game.Boot();
        Assert.True(GameCenterManager.SignedIn);
        var log = Log();
        try
        {
            Commands.Run("click MainMenu/btnGameCenter");
            Commands.Run("click GooglePlayGamesPopup/btnLeaderboards");
            Commands.Run("click GooglePlayGamesPopup/btnAchievements");
            Assert.Contains("the leaderboards UI would show", log.ToString());
            Assert.Contains("the achievements UI would show", log.ToString());
            // Escape must close the popup.
            Commands.Run("key Escape");
            Assert.False(Scenes.Named("GooglePlayGamesPopup").activeSelf);
        }
        finally { Debug.Output = System.Console.Error; }
    }

    [Fact]
    public void SignedOutPopupSignsInInsteadOfShowing()
    {
        // Menu loads scene 1 directly, skipping the boot and its sign-in, so the popup is switched
        // on by hand while signed out.
        Game.Menu();
        Scenes.Named("GooglePlayGamesPopup").SetActive(true);
        var log = Log();
        try
        {
            Commands.Run("click GooglePlayGamesPopup/btnLeaderboards");
            Assert.True(GameCenterManager.SignedIn);
            // Signed out, the button signs in instead of asking for a UI.
            Assert.DoesNotContain("UI would show", log.ToString());
        }
        finally { Debug.Output = System.Console.Error; }
    }

    [Fact]
    public void GooglePlayMenuSignsInThenShowsTheLoggedInWindowAndDebugPanel()
    {
        Game.Menu();
        Commands.Run("click GameServices/btnGPS");
        Assert.False(Scenes.Named("GameServices/GooglePlayMenu/loggedInWindow").activeSelf);
        Commands.Run("click GameServices/GooglePlayMenu/loginWindow/btnSignIn");
        Commands.Run("wait 0.1");
        Assert.True(GameCenterManager.SignedIn);
        Assert.False(Scenes.Named("GameServices/GooglePlayMenu/loginWindow").activeSelf);
        // After sign-in the login window hides and the debug window opens.
        Assert.True(Scenes.Named("GameServices/GooglePlayMenu/debugWindow").activeSelf);
    }

    [Fact]
    public void SignOutMakesTheMenuAndTheGameCenterButtonOfferSignInAgain()
    {
        Game.Boot();
        Commands.Run("click GameServices/btnGPS");
        Commands.Run("click GameServices/GooglePlayMenu/loggedInWindow/btnSignOut");
        Assert.False(GameCenterManager.SignedIn);
        Commands.Run("click GameServices/GooglePlayMenu/btnBack");
        Commands.Run("click GameServices/btnGPS");
        Assert.True(Scenes.Named("GameServices/GooglePlayMenu/loginWindow").activeSelf);
        // After the sign-out, the game center button signs in again and leaves the popup closed.
        Commands.Run("click MainMenu/btnGameCenter");
        Assert.True(GameCenterManager.SignedIn);
        Assert.False(Scenes.Named("GooglePlayGamesPopup").activeSelf);
    }

    [Fact]
    public void DebugPanelSendsTheTypedScoreAndUnlocksOrIncrementsTheTypedIndex()
    {
        Game.Boot();
        Commands.Run("click GameServices/btnGPS");
        Commands.Run("type GameServices/GooglePlayMenu/debugWindow/scoreField 4321");
        Commands.Run("type GameServices/GooglePlayMenu/debugWindow/achID 1");
        Commands.Run("type GameServices/GooglePlayMenu/debugWindow/steps 3");
        Commands.Run("click GameServices/GooglePlayMenu/debugWindow/btnSendScore");
        Commands.Run("click GameServices/GooglePlayMenu/debugWindow/btnUnlock");
        Commands.Run("click GameServices/GooglePlayMenu/debugWindow/btnIncrement");
        var play = PlayGamesPlatform.Instance;
        // The typed 4321 must reach the highscores leaderboard. Index 1 is expected to unlock
        // to_the_moon at 100, and the 3 typed steps to reach millionaire.
        Assert.Equal(4321, play.Scores[GPG_CONSTANTS.leaderboard_highscores]);
        Assert.Equal(100, play.AchievementProgress[GPG_CONSTANTS.achievement_to_the_moon]);
        Assert.Equal(3, play.AchievementSteps[GPG_CONSTANTS.achievement_millionaire]);
    }
}

public class PlayGamesRunTests
{
    static bool ResultsShown() { return Scenes.Named("RESULTS SCREEN").activeSelf; }

    static void Start()
    {
        // A heightRest of 980 and a coinRest of 95 sit just below whole steps of 1000 and 100, so
        // even a short run crosses them.
        Run.Start(data => { data.ShowSaveTutorial = false; data.CurrentBunnies = 0; data.heightRest = 980; data.coinRest = 95; });
    }

    /// <summary>Lifts the player, the camera and the layouts' top together, as a long climb does.</summary>
    static void Climb(float height)
    {
        // Moving the player, the camera and topY together keeps the layouts generating above the
        // new height; the 0.1 s wait lets the game register the climb.
        foreach (var t in new[] { Run.Player.transform, Camera.main.transform })
            t.position += new Vector3(0f, height, 0f);
        Scenes.Set(Run.Gameplay, "topY", Scenes.Get<float>(Run.Gameplay, "topY") + height);
        Commands.Run("wait 0.1");
    }

    [Fact]
    public void PassingEachThousandMetresUnlocksItsAchievementOncePerRun()
    {
        Start();
        Commands.Run("wait 1");
        var log = PlayGamesTests.Log();
        try
        {
            Climb(1000f);
            Climb(1000f);
            Climb(100f);
            // After climbing 2100 metres, the run is left to end on its own before restarting.
            Assert.True(Run.Until(ResultsShown, 60f));
            Commands.Run("click RESULTS SCREEN/btnRestart");
            Commands.Run("wait 1");
            Climb(1000f);
        }
        finally { Debug.Output = System.Console.Error; }
        // The first run passes both thresholds and the restart passes only the first again, so
        // STRATOSPHERE is logged twice and TO_THE_MOON once.
        Assert.Equal(2, Regex.Matches(log.ToString(), "STRATOSPHERE_ID progress 100").Count);
        Assert.Single(Regex.Matches(log.ToString(), "TO_THE_MOON_ID progress 100"));
    }

    [Fact]
    public void AnEnemyDestroyedWithAShieldAndASaveAdvanceDemolitionAndLifeInsurance()
    {
        Run.Start(data => { Run.Pool(11, 0); data.ShowSaveTutorial = false; data.CurrentBunnies = 1; });
        Commands.Run("wait 1");
        Run.Meet('?', "Shield");
        Commands.Run("wait 0.02");
        Run.Meet('S', "Enemy");
        Commands.Run("wait 0.02");
        var play = PlayGamesPlatform.Instance;
        // One enemy destroyed while shielded adds one demolition step.
        Assert.Equal(1, play.AchievementSteps[GPG_CONSTANTS.achievement_demolition]);
        Assert.True(Run.Until(() => Run.SaveMe != null));
        Commands.Run("wait 1");
        Commands.Run("click SAVE ME CANVAS(Clone)/SaveMePopUp/SaveBtn");
        // Taking the save adds one life insurance step.
        Assert.Equal(1, play.AchievementSteps[GPG_CONSTANTS.achievement_life_insurance]);
    }

    [Fact]
    public void TheRunsEndPostsTheNewHighScoreAndAdvancesDistanceAndCoinsByWholeStepsKeepingTheRests()
    {
        Start();
        Assert.True(Run.Until(ResultsShown, 300f));
        int height = Run.Gameplay.scoreHeight, coins = Run.Gameplay.CollectedCoins;

        var play = PlayGamesPlatform.Instance;
        Assert.Equal(height, play.Scores[GPG_CONSTANTS.leaderboard_highscores]);
        // Steps are whole thousands of height plus the old rest. For example, height 1234 gives
        // (1234 + 980) / 1000 = 2 steps and leaves a rest of 214; 30 coins give (30 + 95) / 100 =
        // 1 step and a rest of 25.
        Assert.Equal((height + 980) / 1000, play.AchievementSteps[GPG_CONSTANTS.achievement_around_the_world]);
        Assert.Equal((coins + 95) / 100, play.AchievementSteps[GPG_CONSTANTS.achievement_millionaire]);
        // Clearing saveData makes the rests below come from what the run saved.
        Game.Static(typeof(ApplicationModel), "saveData", null);
        Assert.Equal((height + 980) % 1000, ApplicationModel.SaveData.heightRest);
        Assert.Equal((coins + 95) % 100, ApplicationModel.SaveData.coinRest);
    }
}
