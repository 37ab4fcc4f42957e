using System.IO;
using GooglePlayGames;
using UnityEngine;
using Xunit;

public class PlayGamesTests
{
    static StringWriter Log()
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
            Commands.Run("key Escape");
            Assert.False(Scenes.Named("GooglePlayGamesPopup").activeSelf);
        }
        finally { Debug.Output = System.Console.Error; }
    }

    [Fact]
    public void SignedOutPopupSignsInInsteadOfShowing()
    {
        Game.Menu();
        Scenes.Named("GooglePlayGamesPopup").SetActive(true);
        var log = Log();
        try
        {
            Commands.Run("click GooglePlayGamesPopup/btnLeaderboards");
            Assert.True(GameCenterManager.SignedIn);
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
        Assert.True(Scenes.Named("GameServices/GooglePlayMenu/debugWindow").activeSelf);
    }

    [Fact]
    public void DebugPanelSendsTheTypedScoreAndUnlocksOrIncrementsTheTypedIndex()
    {
        Game.Boot();
        Commands.Run("click GameServices/btnGPS");
        var debug = Scenes.Named("GameServices/GooglePlayMenu/debugWindow").GetComponent<GooglePlayDebug>();
        Scenes.Get<UnityEngine.UI.InputField>(debug, "scoreField").text = "321";
        Scenes.Get<UnityEngine.UI.InputField>(debug, "achID").text = "1";
        Scenes.Get<UnityEngine.UI.InputField>(debug, "steps").text = "3";
        Commands.Run("click GameServices/GooglePlayMenu/debugWindow/btnSendScore");
        Commands.Run("click GameServices/GooglePlayMenu/debugWindow/btnUnlock");
        Commands.Run("click GameServices/GooglePlayMenu/debugWindow/btnIncrement");
        var play = PlayGamesPlatform.Instance;
        Assert.Equal(321, play.Scores[GPG_CONSTANTS.leaderboard_highscores]);
        Assert.Equal(100, play.AchievementProgress[GPG_CONSTANTS.achievement_to_the_moon]);
        Assert.Equal(3, play.AchievementSteps[GPG_CONSTANTS.achievement_millionaire]);
    }
}
