/*
 * Builds the Facebook screens of the menu scene in code and links them to the main menu.
 * BuildFacebook first makes the connect popup, invite window, games screen and test panel, then
 * adds the MainMenu buttons whose click lambdas capture those objects and reactivate them. Most
 * pieces come from reading a component's field with Get, moving that object under a parent and
 * captioning it, while Set stores prefabs, sprites and lists. WireFacebook reaches objects of
 * other parts through Resources.FindObjectsOfTypeAll, which also returns inactive objects, so
 * those parts have to exist before it runs.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static partial class Scenes
{
    /// <summary>The Facebook part of the menu: its menu buttons, the connect popup, the invite
    /// window, the Facebook games screen with its friends lists and achievements, and the test panel.</summary>
    static partial void BuildFacebook()
    {
        // The popup sits under its own canvas root, and both the close button and btnFbConnect
        // toggle this root rather than the popup, so the popup and all its buttons show and hide
        // together.
        var connectRoot = Obj("FB CONNECT");
        Add<Canvas>(connectRoot);
        var connect = Add<FBConnectPopup>(Obj("Popup", connectRoot.transform));
        // Caption's result has the button as its parent, so .transform.parent.gameObject hands
        // OnClick the button object again; the same chain recurs for every captioned button below.
        OnClick(Caption(Get<Button>(connect, "signInBtn").gameObject, "Sign in").transform.parent.gameObject, connect.SignIn);
        OnClick(Caption(Get<Button>(connect, "signOutBtn").gameObject, "Sign out").transform.parent.gameObject, connect.SignOut);
        OnClick(Caption(Get<Button>(connect, "closeBtn").gameObject, "Close").transform.parent.gameObject, () => connectRoot.SetActive(false));
        // Deactivated only after the three handlers have captured connectRoot; it stays hidden
        // until btnFbConnect is clicked.
        connectRoot.SetActive(false);

        // Built before the menu buttons because the lambdas below capture games and testPanel; the
        // invite window is returned nowhere and is reached later through its type.
        BuildInviteWindow();
        var games = BuildGamesScreen();
        var testPanel = BuildTestPanel();

        var mainMenu = Named("MainMenu").transform;
        var fbButton = Obj("btnFacebook", mainMenu);
        Add<Image>(fbButton);
        var switcher = Add<FbButtonSwitcher>(fbButton);
        Set(switcher, "loginSprite", Resources.Load<Sprite>("fbLogin"));
        Set(switcher, "leaderboardSprite", Resources.Load<Sprite>("fbLeaderboard"));
        Caption(fbButton, "Facebook");
        // Reopens the games screen that BuildGamesScreen leaves inactive.
        OnClick(fbButton, () => games.SetActive(true));
        OnClick(Caption(Obj("btnFbConnect", mainMenu), "Facebook connect").transform.parent.gameObject, () => connectRoot.SetActive(true));
        var invite = Add<FbInviteButton>(Obj("btnInvite", mainMenu));
        // The invite button's facebookWindow is the connect popup, not the invite window built
        // above.
        Set(invite, "facebookWindow", connect);
        Caption(invite.gameObject, "Invite friends");
        OnClick(Caption(Obj("btnFbTest", mainMenu), "Facebook test").transform.parent.gameObject, () => testPanel.SetActive(true));
    }

    /// <summary>The invite window: active in the scene so that its Awake closes it; rows are copies of an inactive template.</summary>
    static void BuildInviteWindow()
    {
        var root = Obj("FB INVITE");
        Add<Canvas>(root);
        var windowObject = Obj("InviteWindow", root.transform);
        Add<CanvasGroup>(windowObject);
        Add<Image>(windowObject);
        var window = Add<FbInviteWindow>(windowObject);
        // The window's own fields name the objects to arrange: the title, scroll view and
        // confirmation parent go under popupBase, and SetParent with false keeps their local
        // layout values.
        var popupBase = Get<Transform>(window, "popupBase");
        foreach (var field in new[] { "titleText", "scrollRect", "confirmationPopupParent" })
            TransformOf(Get<Object>(window, field)).SetParent(popupBase, false);
        var confirmation = Get<GameObject>(window, "confirmationPopupParent").transform;
        foreach (var field in new[] { "confirmationRewardMessage", "confirmationYes", "confirmationNo", "confirmationThanks" })
            Get<Component>(window, field).transform.SetParent(confirmation, false);
        Caption(Get<Button>(window, "confirmationYes").gameObject, "Yes");
        Caption(Get<Button>(window, "confirmationNo").gameObject, "No");
        Caption(Get<Button>(window, "confirmationThanks").gameObject, "OK");
        // The confirmation group starts hidden, and the four children moved into it above hide
        // with it.
        confirmation.gameObject.SetActive(false);

        var send = Obj("btnSend", popupBase);
        // The selected and all texts become children of their send buttons, so each label sits on
        // the button that sends it.
        Get<Text>(window, "inviteSelectedText").transform.SetParent(send.transform, false);
        OnClick(send, window.Send);
        var sendAll = Obj("btnSendAll", popupBase);
        Get<Text>(window, "inviteAllText").transform.SetParent(sendAll.transform, false);
        OnClick(sendAll, window.SendAll);
        OnClick(Caption(Obj("btnCancel", popupBase), "Cancel").transform.parent.gameObject, window.Cancel);

        // The single row sits under the scroll view and is deactivated so it never shows by
        // itself; the window receives it as togglePrefab to copy for each friend.
        var row = Add<FbInviteFriendToggle>(Obj("Row", Get<ScrollRect>(window, "scrollRect").transform));
        row.gameObject.SetActive(false);
        Set(window, "togglePrefab", row);
        Set(window, "clearSprite", Resources.Load<Sprite>("clearProfile"));
    }

    /// <summary>The Facebook games screen: sign-in popup, the logged-in buttons, the leaderboard,
    /// share and ask-lives friends lists and the achievements list.</summary>
    static GameObject BuildGamesScreen()
    {
        // The screen component sits on the root object, so deactivating that root at the end hides
        // the login popup, the logged-in group and every list at once.
        var games = Add<FacebookGamesScreenManager>(Obj("FACEBOOK GAMES"));
        Add<Canvas>(games.gameObject);
        var login = Get<GameObject>(games, "loginPopUp").transform;
        var loggedIn = Get<GameObject>(games, "loggedInPopUp").transform;
        // btn_signIn is read three times through Get, and each read returns the same button, so
        // the reparenting, the caption and the click handler all land on one object.
        Get<Button>(games, "btn_signIn").transform.SetParent(login, false);
        Caption(Get<Button>(games, "btn_signIn").gameObject, "Connect to see your friends' scores");
        OnClick(Get<Button>(games, "btn_signIn").gameObject, games.SignIn_Tapped);
        // Each pair is field name, then caption; all five buttons go under loggedInPopUp, which
        // starts hidden.
        foreach (var pair in new[] { new[] { "btn_leaderboards", "Leaderboard" }, new[] { "btn_achievements", "Achievements" },
            new[] { "btn_invitation", "Invite" }, new[] { "btn_share", "Share" }, new[] { "btn_signOut", "Sign out" } })
        {
            var button = Get<Button>(games, pair[0]);
            button.transform.SetParent(loggedIn, false);
            Caption(button.gameObject, pair[1]);
        }
        // Of the five logged-in buttons, only btn_share gets a handler here.
        OnClick(Get<Button>(games, "btn_share").gameObject, games.Share);
        OnClick(Caption(Obj("btnClose", games.transform), "Close").transform.parent.gameObject, games.Close);

        // Leaderboard rows use FriendScoreObject, while share and ask-lives rows use
        // FriendToggleObject; FriendsList returns all three lists hidden.
        var leaderboard = FriendsList(games.transform, "LeaderboardList", FbFriendsList.RequestType.Ranking, typeof(FriendScoreObject));
        var shareFriends = FriendsList(games.transform, "ShareFriendsList", FbFriendsList.RequestType.ShareFriends, typeof(FriendToggleObject));
        OnClick(Caption(Obj("btnShare", shareFriends.transform), "Share").transform.parent.gameObject, shareFriends.Share);
        var askLives = FriendsList(games.transform, "AskLivesList", FbFriendsList.RequestType.AskLives, typeof(FriendToggleObject));
        // Only the leaderboard and share lists are handed to the screen; the ask-lives list is
        // reached only through btnAskLives in the logged-in group.
        Set(games, "leaderboardList", leaderboard);
        Set(games, "inviteList", shareFriends);
        OnClick(Caption(Obj("btnShareFriends", loggedIn), "Share with friends").transform.parent.gameObject, () => shareFriends.gameObject.SetActive(true));
        OnClick(Caption(Obj("btnAskLives", loggedIn), "Ask for lives").transform.parent.gameObject, () => askLives.gameObject.SetActive(true));

        var achievements = Add<FbAchievementList>(Obj("AchievementList", games.transform));
        // The achievement prefab gets a yellow-orange onColor and a mid-grey offColor before it is
        // stored as the list's achievementPrefab.
        var achievement = Engine.Prefab("Achievement", typeof(AchievementObject)).GetComponent<AchievementObject>();
        Set(achievement, "onColor", new Color(1f, 0.85f, 0.2f));
        Set(achievement, "offColor", new Color(0.5f, 0.5f, 0.5f));
        Set(achievements, "achievementPrefab", achievement);
        Caption(Get<Button>(achievements, "closeButton").gameObject, "Close");
        achievements.gameObject.SetActive(false);
        Set(games, "achievementList", achievements);

        // loggedIn is hidden first, then the whole screen, which stays inactive until the menu's
        // btnFacebook opens it.
        loggedIn.gameObject.SetActive(false);
        games.gameObject.SetActive(false);
        return games.gameObject;
    }

    /// <summary>
    /// Makes one friends list under parent: windowType selects its request, and row is the
    /// component type of its Friend prefab, which is read back as FriendObject, so row has to be a
    /// FriendObject type such as the two used above. Its close and send buttons are captioned, and
    /// the list is returned inactive.
    /// </summary>
    static FbFriendsList FriendsList(Transform parent, string name, FbFriendsList.RequestType type, System.Type row)
    {
        var list = Add<FbFriendsList>(Obj(name, parent));
        Set(list, "windowType", type);
        Set(list, "friendPrefab", Engine.Prefab("Friend", row).GetComponent<FriendObject>());
        Caption(Get<Button>(list, "closeButton").gameObject, "Close");
        Caption(Get<Button>(list, "sendButton").gameObject, "Send");
        list.gameObject.SetActive(false);
        return list;
    }

    /// <summary>The Facebook test panel (FbPlayerExample) with the share fields filled in, as the scene holds them.</summary>
    static GameObject BuildTestPanel()
    {
        var panel = Add<FbPlayerExample>(Obj("FB TEST PANEL"));
        Add<Canvas>(panel.gameObject);
        // The test panel's friendPrefab uses toggle rows, as the share list does.
        Set(panel, "friendPrefab", Engine.Prefab("Friend", typeof(FriendToggleObject)).GetComponent<FriendObject>());
        var loginPanel = Get<GameObject>(panel, "loginPanel");
        // The log-in button sits on loginPanel and the other actions sit on loggedPanel.
        OnClick(Caption(Obj("btnLogin", loginPanel.transform), "Log in").transform.parent.gameObject, panel.Login);
        var logged = Get<GameObject>(panel, "loggedPanel").transform;
        OnClick(Caption(Obj("btnLogout", logged), "Log out").transform.parent.gameObject, panel.Logout);
        OnClick(Caption(Obj("btnFriends", logged), "Friends").transform.parent.gameObject, panel.GetFriends);
        OnClick(Caption(Obj("btnInvitable", logged), "Invitable friends").transform.parent.gameObject, panel.GetInvitableFriends);
        OnClick(Caption(Obj("btnShareImage", logged), "Load image").transform.parent.gameObject, panel.UpdateShareImage);
        OnClick(Caption(Obj("btnShare", logged), "Share").transform.parent.gameObject, panel.Share);
        OnClick(Caption(Obj("btnUpload", logged), "Upload points").transform.parent.gameObject, panel.UploadPoints);
        OnClick(Caption(Obj("btnDeleteScores", logged), "Delete scores").transform.parent.gameObject, panel.DeleteAllScores);
        // The paging buttons already exist as fields, so they get handlers but no new caption.
        OnClick(Get<Button>(panel, "btnPrevFriendPage").gameObject, panel.PrevFriendsPage);
        OnClick(Get<Button>(panel, "btnNextFriendPage").gameObject, panel.NextFriendsPage);
        // Preset share text, link and point count, so Share and Upload points can run without
        // typing first; the type command can replace them.
        Get<InputField>(panel, "shareMessage").text = "Come and climb with me!";
        Get<InputField>(panel, "shareLinkUrl").text = "http://127.0.0.1/uptoy";
        Get<InputField>(panel, "points").text = "200";
        OnClick(Caption(Obj("btnClose", panel.transform), "Close").transform.parent.gameObject, () => panel.gameObject.SetActive(false));
        panel.gameObject.SetActive(false);
        return panel.gameObject;
    }

    /// <summary>The camera's friends ranking and height markers; the event system the invite window turns on.</summary>
    static partial void WireFacebook()
    {
        // The camera is found by its PlayerMovement, which the gameplay build adds to Main Camera;
        // First throws when none exists, so that build has to come first.
        var camera = Resources.FindObjectsOfTypeAll<PlayerMovement>().First().gameObject;
        Set(Add<FBRanking>(camera), "defaultProfilePic", Resources.Load<Sprite>("defaultProfile"));
        // The height marker prefab gets its player image and rank text as new children of its box
        // transform, then goes to the rank manager as playerBox.
        var box = Engine.Prefab("FBPlayerBox", typeof(FBPlayerHeight)).GetComponent<FBPlayerHeight>();
        var boxTransform = Get<Transform>(box, "box");
        Set(box, "playerImage", Add<SpriteRenderer>(Obj("playerImage", boxTransform)));
        Set(box, "rankText", Add<TextMesh>(Obj("rankText", boxTransform)));
        Set(Add<FBHeightRankManager>(camera), "playerBox", box.gameObject);

        // An existing event system, active or not, is reused; a new EventSystem object is made
        // only when none exists.
        var events = Resources.FindObjectsOfTypeAll<EventSystem>().FirstOrDefault() ?? Add<EventSystem>(Obj("EventSystem"));
        // FindObjectsOfTypeAll also returns inactive objects, so the invite window is found even
        // after its Awake has closed it.
        Set(Resources.FindObjectsOfTypeAll<FbInviteWindow>().First(), "eventSystem", events);
    }

    static Transform TransformOf(Object o)
    {
        // Accepts a field that holds either a GameObject or a component; any other Object fails
        // the cast.
        return o is GameObject go ? go.transform : ((Component)o).transform;
    }
}
