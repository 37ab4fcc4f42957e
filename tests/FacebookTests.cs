/*
 * Drives the Facebook features of the menu, leaderboard, invite, share, achievements and results
 * screens through clicks and waits, then checks both the UI and the game's log. The constructor
 * copies the graph JSON into a new temp folder, points FB_GRAPH_FILE at the copy, logs out and
 * boots, so each test starts signed out on its own data. Graph writes changed copies beside that
 * file, so one test's edits never reach another. The log writer captures Debug output from after
 * the boot until Dispose sends it back to standard error. PlayToResults, Run and Texts keep the
 * command sequences short.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;
using Facebook.Unity;
using GameCenter.Facebook;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class FacebookTests : IDisposable
{
    /// <summary>
    /// Collects the game's Debug output for the asserts that search for request lines; it starts
    /// receiving only once the constructor assigns it.
    /// </summary>
    readonly StringWriter log = new StringWriter();

    /// <summary>The menu after the boot, logged out, on a fresh copy of the graph file, with the game's log kept.</summary>
    public FacebookTests()
    {
        var source = AppContext.BaseDirectory;
        while (!File.Exists(Path.Combine(source, "stubs/Facebook/graph.json"))) source = Path.GetDirectoryName(source);
        var folder = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(folder);
        File.Copy(Path.Combine(source, "stubs/Facebook/graph.json"), Path.Combine(folder, "graph.json"));
        Environment.SetEnvironmentVariable("FB_GRAPH_FILE", Path.Combine(folder, "graph.json"));
        // Logging out before the boot makes the test begin signed out, whatever an earlier test
        // left behind.
        FbHelper.LogOut();
        Game.Boot();
        Commands.Run("wait 1");
        // Assigned after the boot and a one-second wait, so the captured log starts with what the
        // test itself triggers.
        Debug.Output = log;
    }

    public void Dispose()
    {
        // Puts Debug output back on standard error, so later tests do not write into this
        // instance's writer.
        Debug.Output = Console.Error;
    }

    /// <summary>Signs in through the leaderboard (publish permission granted), then plays a seeded run, saved
    /// once by a bunny, to its results.</summary>
    static void PlayToResults()
    {
        // Signing in from the Facebook games window opens the leaderboard list, which is closed
        // along with the window before the run starts.
        Run("click MainMenu/btnFacebook", "click FACEBOOK GAMES/loginPopUp/btn_signIn", "wait 3",
            "click FACEBOOK GAMES/LeaderboardList/closeButton", "click FACEBOOK GAMES/btnClose");
        // Seed 7 and both tutorials off make the run repeatable. With one bunny the save-me popup
        // offers a save, which is taken before the run goes on to the results.
        UnityEngine.Random.InitState(7);
        ApplicationModel.SaveData.ShowEnemyTutorial = ApplicationModel.SaveData.ShowSaveTutorial = false;
        ApplicationModel.SaveData.CurrentBunnies = 1;
        Run("click MainMenu/btnPlay");
        // global:: is needed because this class's static Run method hides the Run class.
        Assert.True(global::Run.Until(() => global::Run.SaveMe != null));
        Run("wait 1", "click SAVE ME CANVAS(Clone)/SaveMePopUp/SaveBtn");
        Assert.True(global::Run.Until(() => Scenes.Named("RESULTS SCREEN").activeSelf, 300f));
    }

    /// <summary>Points the Facebook stand-in at a copy of the current graph file changed by the test.</summary>
    static void Graph(Action<JsonObject> change)
    {
        var path = Environment.GetEnvironmentVariable("FB_GRAPH_FILE");
        var graph = JsonNode.Parse(File.ReadAllText(path)).AsObject();
        change(graph);
        // Each change goes to a new randomly named file in the same folder, and the variable is
        // moved to it. Edits therefore stack: the next Graph call reads the already changed file.
        var changed = Path.Combine(Path.GetDirectoryName(path), Guid.NewGuid().ToString("N") + ".json");
        File.WriteAllText(changed, graph.ToJsonString());
        Environment.SetEnvironmentVariable("FB_GRAPH_FILE", changed);
    }

    static void Run(params string[] commands)
    {
        foreach (var command in commands) Commands.Run(command);
    }

    static string[] Texts(string path)
    {
        // Cuts each text after its last ": ", keeping only the shown value. A text without that
        // separator gives LastIndexOf -1, so Substring(1) drops just its first character.
        return Commands.Texts(path).Select(t => t.Substring(t.LastIndexOf(": ") + 2)).ToArray();
    }

    [Fact]
    public void ConnectPopupSignsInWithTheTranslatedTextAndSignsOut()
    {
        Run("click MainMenu/btnFbConnect", "click FB CONNECT/Popup/signInBtn", "wait 1");
        Assert.Equal("Connected to Facebook", Scenes.Named("FB CONNECT/Popup/FBLoginStatus").GetComponent<Text>().text);
        // After connecting, the save's high score becomes 60, the same height the player holds in
        // the leaderboard test.
        Assert.Equal(60, ApplicationModel.SaveData.HighScore);
        Assert.Equal("fbLeaderboard", Scenes.Named("MainMenu/btnFacebook").GetComponent<Image>().sprite.name);

        // The 1.5 s wait lets the sign-out finish before the status text and the menu button's
        // sprite are read.
        Run("click FB CONNECT/Popup/signOutBtn", "wait 1.5");
        Assert.False(FB.IsLoggedIn);
        Assert.Equal("Not connected to Facebook", Scenes.Named("FB CONNECT/Popup/FBLoginStatus").GetComponent<Text>().text);
        Assert.Equal("fbLogin", Scenes.Named("MainMenu/btnFacebook").GetComponent<Image>().sprite.name);
    }

    [Fact]
    public void InvitingTwoFriendsAddsTwoCoinsToTheSave()
    {
        int coins = ApplicationModel.SaveData.Coins;
        Run("click MainMenu/btnInvite", "click FB CONNECT/Popup/signInBtn", "wait 1");
        const string rows = "FB INVITE/InviteWindow/popupBase/scrollRect/Row(Clone)";
        Run("click " + rows + "#1/inviteToggle", "click " + rows + "#2/inviteToggle", "click FB INVITE/InviteWindow/popupBase/btnSend", "wait 1");

        Assert.Contains("sent to 2 friend(s)", log.ToString());
        // Clearing the saveData field makes SaveData obtain its data again, so the two extra coins
        // must have been saved, not just held in memory.
        Game.Static(typeof(ApplicationModel), "saveData", null);
        Assert.Equal(coins + 2, ApplicationModel.SaveData.Coins);
        Run("click FB INVITE/InviteWindow/popupBase/confirmationPopupParent/confirmationThanks", "wait 2");
        Assert.False(Scenes.Named("FB INVITE").activeSelf);
    }

    [Fact]
    public void InviteWindowSendsOnlyToTheRowsItShowsAndClosesOnAnAnswerWithoutRecipients()
    {
        const string window = "FB INVITE/InviteWindow/popupBase/";
        Run("click MainMenu/btnInvite", "click FB CONNECT/Popup/signInBtn", "wait 1", "click " + window + "btnCancel", "wait 1");
        // Removes the first of the four invitable friends before the window is reopened. Sending
        // without ticking anything then reaches the three rows left.
        Graph(g => g["invitable_friends"].AsArray().RemoveAt(0));
        Run("click MainMenu/btnInvite", "wait 1", "click " + window + "btnSend", "wait 1");
        Assert.Contains("sent to 3 friend(s)", log.ToString());
        Run("click " + window + "confirmationPopupParent/confirmationThanks", "wait 2");

        // The session ends while the window is open: the request answers without a recipient list.
        Run("click MainMenu/btnInvite", "wait 1");
        FbHelper.LogOut();
        Run("click " + window + "btnSend", "wait 2");
        // Any exception raised while handling the answer would appear in the captured log.
        Assert.DoesNotContain("Exception", log.ToString());
        Assert.False(Scenes.Named("FB INVITE").activeSelf);
    }

    [Fact]
    public void ProfileIsSentWithoutAGenderAndWithADayFirstLocale()
    {
        // The profile loses its gender and gets a month-first birthday, while the en-GB culture
        // reads dates day first. The expected age below is still counted from the month-first
        // reading.
        Graph(g => { g["me"].AsObject().Remove("gender"); g["me"]["birthday"] = "04/25/1990"; });
        var culture = CultureInfo.CurrentCulture;
        CultureInfo.CurrentCulture = new CultureInfo("en-GB");
        string printed;
        try { printed = ShowcaseTests.Run("click MainMenu/btnFacebook", "click FACEBOOK GAMES/loginPopUp/btn_signIn", "wait 3"); }
        finally { CultureInfo.CurrentCulture = culture; }

        // Whole years of 365 days since the birthday, truncated by the int cast; the game's count
        // has to give the same number for the assert to pass.
        int age = (int)((DateTime.Today - new DateTime(1990, 4, 25)).TotalDays / 365.0);
        Assert.Contains("cid=1 facebook connect", printed);
        // Checks the last printed cid=1 line: name, email and age must end it back to back, so no
        // gender field sits between them.
        Assert.EndsWith("fbn=Alex Tester fbe=alex.tester@example.com fba=" + age, printed.Split('\n').Last(l => l.Contains("cid=1 ")).Trim());
    }

    [Fact]
    public void PagingWhileAListFillsShowsOnlyTheNewPageAndSharesToAShownFriend()
    {
        Graph(g =>
        {
            // Adds 17 friends (F5 to F21) and 26 achievements (A5 to A30) to the graph before
            // sign-in.
            for (int i = 5; i <= 21; i++)
                g["friends"].AsArray().Add(new JsonObject { ["id"] = (10100 + i).ToString(), ["name"] = "F" + i + " Test", ["first_name"] = "F" + i, ["picture"] = "pictures/bia.png" });
            for (int i = 5; i <= 30; i++)
                g["achievements"].AsArray().Add(new JsonObject { ["id"] = (20100 + i).ToString(), ["title"] = "A" + i, ["description"] = "-", ["image"] = "pictures/ach_jackpot.png" });
        });
        Run("click MainMenu/btnFacebook", "click FACEBOOK GAMES/loginPopUp/btn_signIn", "wait 3", "click FACEBOOK GAMES/LeaderboardList/closeButton");

        // The next page is clicked only 0.1 s after the list opens, while it may still be filling.
        // The second page must then hold F21 alone, with no rows left over from the first.
        Run("click FACEBOOK GAMES/loggedInPopUp/btnShareFriends", "wait 0.1", "click FACEBOOK GAMES/ShareFriendsList/btnNextFriendPage", "wait 1");
        Assert.Equal(new[] { "F21" }, Texts("FACEBOOK GAMES/ShareFriendsList/friendsConteiner"));
        Run("click FACEBOOK GAMES/ShareFriendsList/friendsConteiner/Friend(Clone)/toggle", "click FACEBOOK GAMES/ShareFriendsList/btnShare", "wait 0.1");
        Assert.Contains("shared to 10001:", log.ToString());
        Run("click FACEBOOK GAMES/ShareFriendsList/closeButton");

        Run("click FACEBOOK GAMES/loggedInPopUp/btn_achievements", "wait 0.1", "click FACEBOOK GAMES/AchievementList/btnNextAchievementPage", "wait 1");
        var shown = Scenes.Named("FACEBOOK GAMES/AchievementList").GetComponentsInChildren<AchievementObject>();
        // The second achievements page must show exactly the last five of the thirty, in order.
        Assert.Equal(new[] { "A26", "A27", "A28", "A29", "A30" }, shown.Select(a => a.Name));
    }

    [Fact]
    public void LeaderboardRanksTheFriendsAndThePlayerByHeight()
    {
        // A sign-in cut short by a sign-out: the friends' scores answer an error.
        Run("click MainMenu/btnFbConnect", "click FB CONNECT/Popup/signInBtn", "click FB CONNECT/Popup/signOutBtn", "wait 2", "click FB CONNECT/Popup/closeBtn");
        // The sign-out cuts short the friends' scores request begun by the sign-in, so it logs an
        // error; the later sign-in must still build the leaderboard.
        Assert.Contains("GET me/friends?fields=scores,first_name,picture,id -> error", log.ToString());
        Run("click MainMenu/btnFacebook", "click FACEBOOK GAMES/loginPopUp/btn_signIn", "wait 3");

        // Rows read rank, height and name in turn. The player's row, 4th at 60m, has no name text,
        // and Enzo comes last at 0m.
        Assert.Equal(new[] { "1°", "540m", "Duda", "2°", "320m", "Bia", "3°", "95m", "Caio", "4°", "60m", "5°", "0m", "Enzo" },
            Texts("FACEBOOK GAMES/LeaderboardList/friendsConteiner"));
        // The player's score object itself, not an equal one, sits at index 3, the 4th place.
        Assert.Same(FbHelper.PlayerScore, FBRanking.fbScores[3]);
        Run("click FACEBOOK GAMES/LeaderboardList/closeButton", "click FACEBOOK GAMES/loggedInPopUp/btn_signOut");
        Assert.True(Scenes.Named("FACEBOOK GAMES/loginPopUp").activeSelf);
    }

    [Fact]
    public void AskLivesSendsTheRequestToTheTickedFriends()
    {
        Run("click MainMenu/btnFacebook", "click FACEBOOK GAMES/loginPopUp/btn_signIn", "wait 3",
            "click FACEBOOK GAMES/LeaderboardList/closeButton", "click FACEBOOK GAMES/loggedInPopUp/btnAskLives", "wait 1",
            "click FACEBOOK GAMES/AskLivesList/friendsConteiner/Friend(Clone)#2/toggle", "click FACEBOOK GAMES/AskLivesList/sendButton", "wait 0.1");

        // Only one row's toggle is clicked, yet three friends receive the request, so the rows
        // start ticked and the click unticks one.
        Assert.Contains("sent to 3 friend(s): 10002,10004,10005", log.ToString());
    }

    [Fact]
    public void AchievementsListMarksThePlayersAchievements()
    {
        Run("click MainMenu/btnFacebook", "click FACEBOOK GAMES/loginPopUp/btn_signIn", "wait 3",
            "click FACEBOOK GAMES/LeaderboardList/closeButton", "click FACEBOOK GAMES/loggedInPopUp/btn_achievements", "wait 1");

        var shown = Scenes.Named("FACEBOOK GAMES/AchievementList").GetComponentsInChildren<AchievementObject>();
        Assert.Equal(new[] { "Jackpot", "Life Insurance", "Stratosphere", "Millionaire" }, shown.Select(a => a.Name));
        // HasGot follows the player's achievements in the graph; only the first and third are
        // marked.
        Assert.Equal(new[] { true, false, true, false }, shown.Select(a => a.HasGot));
    }

    [Fact]
    public void TestPanelLogsInListsFriendsAndShares()
    {
        Run("click MainMenu/btnFbTest", "wait 0.1", "click FB TEST PANEL/loginPanel/btnLogin", "wait 1",
            "click FB TEST PANEL/loggedPanel/btnFriends", "click FB TEST PANEL/loggedPanel/btnShareImage", "wait 1");
        Assert.Equal(new[] { "Bia", "Caio", "Duda", "Enzo" }, Texts("FB TEST PANEL/friendsConteiner"));

        Run("click FB TEST PANEL/friendsConteiner/Friend(Clone)#1/toggle", "click FB TEST PANEL/loggedPanel/btnShare", "wait 0.1");
        Assert.Contains("shared to 10003", log.ToString());
    }

    [Fact]
    public void TestPanelsInvitableListReplacesTheFriendsList()
    {
        Run("click MainMenu/btnFbTest", "wait 0.1", "click FB TEST PANEL/loginPanel/btnLogin", "wait 1",
            "click FB TEST PANEL/loggedPanel/btnFriends", "wait 1", "click FB TEST PANEL/loggedPanel/btnInvitable", "wait 1");
        // The invitable friends replace the four friends listed before instead of being added
        // after them.
        Assert.Equal(new[] { "Fabi", "Gabi", "Hugo", "Iris" }, Texts("FB TEST PANEL/friendsConteiner"));
    }

    [Fact]
    public void FriendsMarkersStandAtTheirHeightsInEachRun()
    {
        Run("click MainMenu/btnFbConnect", "click FB CONNECT/Popup/signInBtn", "wait 1");
        // The menu is loaded again after connecting, and the run started from it places one marker
        // per ranked friend plus one for the player.
        Application.LoadLevel("MainMenu");
        Run("wait 1", "click MainMenu/btnPlay", "wait 1");

        // Markers are keyed by score name, with the player's nameless score under "me"; a
        // duplicate name would make ToDictionary throw.
        var markers = UnityEngine.Object.FindObjectsOfType<FBPlayerHeight>().ToDictionary(m => m.FbScore.name ?? "me");
        // Each marker's y position is its height in metres; Enzo's marker is expected at -30
        // rather than at 0.
        Assert.Equal(new[] { 540f, 320f, 95f, 60f, -30f }, new[] { "Duda", "Bia", "Caio", "me", "Enzo" }.Select(n => markers[n].transform.position.y));
        // Caio's marker text shows his leaderboard rank.
        Assert.Equal("3°", markers["Caio"].GetComponentInChildren<TextMesh>().text);
        Assert.All(markers.Values, m => Assert.NotNull(m.FBPic));
    }

    [Fact]
    public void NewHighScoreIsPostedToTheGraph()
    {
        PlayToResults();

        var height = global::Run.Gameplay.scoreHeight;
        // The run must beat the player's earlier 60 for a new high score to be posted.
        Assert.True(height > 60);
        // The posted score is the height written as a JSON string, and PlayerScore.height takes
        // the same value.
        Assert.Contains("POST me/scores {\"score\":\"" + height + "\"}", log.ToString());
        Assert.Equal(height, FbHelper.PlayerScore.height);
        // The 2 s wait gives the results screen time to show its leaderboard part with the
        // player's picture set.
        Run("wait 2");
        Assert.True(Scenes.Named("RESULTS SCREEN/leaderboardPermitedGO").activeSelf);
        Assert.NotNull(Scenes.Named("RESULTS SCREEN/leaderboardPermitedGO/myImage").GetComponent<Image>().sprite);
    }

    [Fact]
    public void ResultsShareButtonSharesTheHeight()
    {
        PlayToResults();
        Run("click RESULTS SCREEN/fbAlone", "wait 0.1");

        // The shared text embeds the same height as the run's scoreHeight.
        Assert.Contains("shared to own feed: Up Toy I reached " + global::Run.Gameplay.scoreHeight + "m in Up Toy.", log.ToString());
    }
}
