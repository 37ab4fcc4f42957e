using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public static partial class Scenes
{
    static GameCenterButton gameCenterButton;

    /// <summary>The Play Games IDs, in the order UpToyAchievementManager indexes them. Each scene whose
    /// objects run GameCenterManager.AwakeManager holds this object, which it finds by name.</summary>
    static void PlayGamesSettings()
    {
        var settings = Add<GameCenterSettings>(Obj("GameCenterSettings"));
        settings.googleLeaderboardIDs = new[] { GPG_CONSTANTS.leaderboard_highscores };
        settings.googleAchievementIDs = new[]
        {
            GPG_CONSTANTS.achievement_stratosphere, GPG_CONSTANTS.achievement_to_the_moon, GPG_CONSTANTS.achievement_jackpot,
            GPG_CONSTANTS.achievement_life_saver, GPG_CONSTANTS.achievement_collector, GPG_CONSTANTS.achievement_unstoppable,
            GPG_CONSTANTS.achievement_geared_up, GPG_CONSTANTS.achievement_infallible_plan, GPG_CONSTANTS.achievement_hydrophobia,
        };
        settings.googleIncAchievementIDs = new[]
        {
            GPG_CONSTANTS.achievement_around_the_world, GPG_CONSTANTS.achievement_millionaire,
            GPG_CONSTANTS.achievement_life_insurance, GPG_CONSTANTS.achievement_demolition,
        };
    }

    /// <summary>The Game Center button and its Play Games popup; the game services loader with its two
    /// buttons, which open the Google Play and the Game Center menus with their debug panels.</summary>
    static partial void BuildPlayGames()
    {
        PlayGamesSettings();

        var popup = Add<GooglePlayGamesPopup>(Obj("GooglePlayGamesPopup"));
        Add<Canvas>(popup.gameObject);
        var close = Get<Button>(popup, "closeBtn").gameObject;
        Caption(close, "Back");
        OnClick(close, () => popup.gameObject.SetActive(false));
        PlayGamesButton(popup, "btnLeaderboards", "Leaderboards", "Leaderboards");
        PlayGamesButton(popup, "btnAchievements", "Achievements", "Achievements");
        popup.gameObject.SetActive(false);

        gameCenterButton = Add<GameCenterButton>(Obj("btnGameCenter"));
        Add<Image>(gameCenterButton.gameObject);
        Caption(gameCenterButton.gameObject, "Play Games");
        Set(gameCenterButton, "googleBtn", Resources.Load<Sprite>("googleBtn"));
        Set(gameCenterButton, "appleBtn", Resources.Load<Sprite>("appleBtn"));
        Set(gameCenterButton, "gpgPopup", popup.gameObject);
        OnClick(gameCenterButton.gameObject, gameCenterButton.ButtonClicked);

        var loader = Add<GameServicesLoader>(Obj("GameServices"));
        Add<Canvas>(loader.gameObject);
        var google = ServicesMenu<GooglePlayMenu, GooglePlayDebug>(loader, "btnGPS", "Google Play", "steps");
        PlayGamesButton(google, "loggedInWindow", "btnSignOut", "Sign out", "SignOut");
        ServicesMenu<iOSGameCenterMenu, iOSGameCenterDebug>(loader, "btnIOS", "Game Center", "percent");
    }

    /// <summary>A menu behind one of the loader's buttons (which the loader only switches on, so they
    /// start off): a back button, the login window with SIGN IN, the logged-in window with the
    /// leaderboard and achievements, and the debug panel. On its typed fields a player types a
    /// score, an achievement index and a step count or percentage; they start at 100, 0 and 1.</summary>
    static T ServicesMenu<T, TDebug>(GameServicesLoader loader, string buttonField, string title, string amountField)
        where T : MonoBehaviour where TDebug : MonoBehaviour
    {
        var panel = Add<T>(Obj(typeof(T).Name, loader.transform));
        var open = Get<Button>(loader, buttonField).gameObject;
        Caption(open, title);
        OnClick(open, () => panel.gameObject.SetActive(true));
        open.SetActive(false);
        OnClick(Caption(Obj("btnBack", panel.transform), "Back").transform.parent.gameObject, () => panel.gameObject.SetActive(false));
        PlayGamesButton(panel, "loginWindow", "btnSignIn", "Sign in", "SignIn");
        PlayGamesButton(panel, "loggedInWindow", "btnLeaderboard", "Leaderboard", "ShowLeaderboard");
        PlayGamesButton(panel, "loggedInWindow", "btnAchievements", "Achievements", "ShowAchievements");

        var debug = Add<TDebug>(Get<GameObject>(panel, "debugWindow"));
        Get<InputField>(debug, "scoreField").text = "100";
        Get<InputField>(debug, "achID").text = "0";
        Get<InputField>(debug, amountField).text = "1";
        PlayGamesButton(debug, "btnSendScore", "Send score", "SendScore");
        PlayGamesButton(debug, "btnUnlock", "Unlock", "UnlockAchievement");
        PlayGamesButton(debug, "btnIncrement", "Increment", "IncrementAchievement");
        panel.gameObject.SetActive(false);
        return panel;
    }

    /// <summary>A captioned button under a script's object (or under one of its GameObject fields),
    /// wired to one of the script's public handlers.</summary>
    static void PlayGamesButton(MonoBehaviour target, string button, string caption, string handler)
    {
        PlayGamesButton(target, null, button, caption, handler);
    }

    static void PlayGamesButton(MonoBehaviour target, string under, string button, string caption, string handler)
    {
        var parent = under == null ? target.transform : Get<GameObject>(target, under).transform;
        var go = Obj(button, parent);
        Caption(go, caption);
        OnClick(go, (UnityAction)Delegate.CreateDelegate(typeof(UnityAction), target, handler));
    }

    /// <summary>The Game Center button sits in the main menu.</summary>
    static partial void WirePlayGames()
    {
        gameCenterButton.transform.SetParent(Named("MainMenu").transform, false);
    }
}
