/*
 * Boots the game and checks the settings popup, audio, button press feedback, the back key, the
 * rate popup, the credits, help and tutorial screens, sprite submenus, panning, first-run
 * tutorials and scaling on a taller screen. Most tests click paths built from the Popup prefix or
 * the menu, then assert on the save, manager singletons or scene objects. Relaunch empties the
 * engine and clears the cached save and language before launching again, so a value that holds
 * after it must have been read back from the save folder. Tests that change the log output or
 * Screen.height restore them in a finally block.
 */
using System.Linq;
using LongLaserGame.Input;
using TouchScript.Gestures;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class SettingsTests
{
    /// <summary>
    /// Ends in a slash so child names are appended directly.
    /// </summary>
    const string Popup = "SETTINGS POPUP/SettingsPopUp/";

    static void Do(params string[] commands)
    {
        foreach (var command in commands) Commands.Run(command);
    }

    static void OpenSettings(string panelButton = null)
    {
        Do("click MainMenu/btnSettings");
        // Panel buttons sit under Main, so callers pass only the button's name.
        if (panelButton != null) Do("click " + Popup + "Main/" + panelButton);
    }

    /// <summary>A new launch on the same save folder: the engine emptied, the save read again, the boot run.</summary>
    static void Relaunch()
    {
        Engine.Reset();
        Game.Static(typeof(ApplicationModel), "saveData", null);
        // The active language is reset as well, so the language after the relaunch comes from the
        // save rather than from memory.
        Game.Static(typeof(RALBEDOR.Translations.TranslationsLanguages), "activeLanguage", -1);
        Game.Launch();
    }

    static bool Active(string path)
    {
        // activeInHierarchy is false when any parent is inactive, so a popup child counts only if
        // its whole chain shows.
        return Scenes.Named(path).activeInHierarchy;
    }

    [Fact]
    public void MusicAndSoundTogglesSetTheVolumesAndAreKeptAfterARelaunch()
    {
        Game.Boot();
        OpenSettings();
        // Both toggles start on, so one click each turns music and sound off.
        Do("click " + Popup + "Main/musicTgl", "click " + Popup + "Main/sfxTgl");
        Assert.Equal(0f, Singleton<MusicManager>.Instance.Volume);
        Assert.Equal(0f, Singleton<SfxManager>.Instance.Volume);

        Relaunch();
        Assert.Equal(0f, Singleton<MusicManager>.Instance.Volume);
        Assert.Equal(0f, Singleton<SfxManager>.Instance.Volume);
        OpenSettings();
        // The toggle must also show the kept setting after the relaunch, not only the volume.
        Assert.False(Scenes.Named(Popup + "Main/musicTgl").GetComponent<Toggle>().isOn);
    }

    [Fact]
    public void TheStartThemeGivesWayToTheGameThemeAndAClickPlaysItsSound()
    {
        var log = PlayGamesTests.Log();
        try
        {
            Game.Boot();
            // The newline straight after the name shows the start theme plays without the looping
            // suffix the game theme gets.
            Assert.Contains("[Audio] play startTheme" + System.Environment.NewLine, log.ToString());
            Do("wait 30");
            Assert.Contains("[Audio] play gameTheme, looping", log.ToString());
            // Clearing the captured text lets the next Contains see only what the click played.
            log.GetStringBuilder().Clear();
            Do("click MainMenu/btnSettings");
            Assert.Contains("[Audio] play once sfx7", log.ToString());
        }
        finally { Debug.Output = System.Console.Error; }
    }

    [Fact]
    public void APressShrinksAButtonMadeInteractableLaterAndKeepsItsOtherTriggers()
    {
        Game.Boot();
        var button = Scenes.Named("MainMenu/btnSettings").GetComponent<Button>();
        var trigger = button.gameObject.AddComponent<UnityEngine.EventSystems.EventTrigger>();
        int own = 0;
        var entry = new UnityEngine.EventSystems.EventTrigger.Entry();
        entry.callback.AddListener(e => own++);
        trigger.triggers.Add(entry);
        // Turning interactable off, cycling the object inactive and active, then on again means
        // the press effect must work on a button that became interactable only after being
        // enabled.
        button.interactable = false;
        button.gameObject.SetActive(false);
        button.gameObject.SetActive(true);
        button.interactable = true;

        var scale = button.transform.localScale;
        // The handler is called directly with no event data; the scale must drop to 0.9 of its
        // size, and the count of 1 shows the entry added here still runs.
        trigger.OnPointerDown(null);
        Assert.Equal(scale * 0.9f, button.transform.localScale);
        Assert.Equal(1, own);
        trigger.OnPointerUp(null);
        Assert.Equal(scale, button.transform.localScale);
    }

    [Fact]
    public void ControlTogglesChangeTheSaveAndTheirTranslatedLabels()
    {
        Game.Boot();
        OpenSettings("btnControls");
        Do("click " + Popup + "Controls/controlsTgl", "click " + Popup + "Controls/vibrateTgl", "click " + Popup + "Controls/everyplayTgl");

        var save = ApplicationModel.SaveData;
        // After one click each, touch input and vibration are off and the third flag is on.
        Assert.False(save.UsingTouchInput);
        Assert.False(save.UsingVibrate);
        Assert.True(save.UsingEveryplay);
        // Texts returns entries of the form path: text, which is the form the Contains checks
        // below match.
        var texts = Commands.Texts(Popup + "Controls");
        Assert.Contains(Popup + "Controls/controlsTgl/Label: Controls: tilt", texts);
        Assert.Contains(Popup + "Controls/vibrateTgl/Label: Vibration: off", texts);
    }

    [Fact]
    public void ChosenLanguageChangesTheMenuAtOnceAndIsKept()
    {
        Game.Boot();
        OpenSettings("btnLanguages");
        Do("click " + Popup + "Languages/Spanish");

        Assert.Contains("MainMenu/btnPlay/Text: Jugar", Commands.Texts("MainMenu"));
        Assert.Contains("MainMenu/Subtitle: ¡Salta lo más alto que puedas!", Commands.Texts("MainMenu"));
        // The logo sprite is swapped by language as well as the texts.
        Assert.Equal("logo_es", Scenes.Named("MainMenu/Logo").GetComponent<Image>().sprite.name);
        Assert.Contains(Popup + "title: Idiomas", Commands.Texts("SETTINGS POPUP"));
        Assert.True(Scenes.Named(Popup + "Languages/Spanish/yellowBG").activeSelf);

        Relaunch();
        // A label not checked before the relaunch shows the language was read back from the save.
        Assert.Contains("MainMenu/btnSettings/Text: Opciones", Commands.Texts("MainMenu"));
    }

    [Fact]
    public void BackKeyTogglesTheQuitPopupInTheMenuAndClosesOnlyTheScreenOnTop()
    {
        Game.Boot();
        Do("key Escape");
        Assert.True(Active("QUIT POPUP/popChild"));
        Do("click QUIT POPUP/popChild/noBtn");
        Assert.False(Active("QUIT POPUP/popChild"));
        // With the shop on top, Escape closes only the shop and the quit popup stays shut.
        Do("click MainMenu/btnShop", "key Escape");
        Assert.False(Active("SHOP CANVAS"));
        Assert.False(Active("QUIT POPUP/popChild"));

        // In a run Escape opens the pause screen; settings opened from there are on top, so the
        // next Escape must close only them.
        Do("click MainMenu/btnPlay", "wait 1", "key Escape", "click PAUSE CANVAS/PauseScreen/btnSettings");
        Assert.True(Active("SETTINGS POPUP"));
        Do("key Escape");
        Assert.False(Active("SETTINGS POPUP"));
        Assert.True(Active("PAUSE CANVAS"));
        Assert.False(Active("QUIT POPUP/popChild"));
    }

    static void FourthLogin()
    {
        // A fresh save whose login count is 4 before the menu scene loads, so the scene opens with
        // the rate popup showing.
        Game.Fresh();
        ApplicationModel.RalbedorData.LoginCount = 4;
        Engine.LoadScene(1);
        Engine.Step();
    }

    [Fact]
    public void BackKeyOverTheRatePopupOnlyClosesIt()
    {
        FourthLogin();
        // The first Escape closes the rate popup alone; only the second reaches the quit popup.
        Do("key Escape");
        Assert.False(Active("RatePopup/popChild"));
        Assert.False(Active("QUIT POPUP/popChild"));
        Do("key Escape");
        Assert.True(Active("QUIT POPUP/popChild"));
    }

    [Fact]
    public void RatePopupYesRecordsTheGameAsRated()
    {
        FourthLogin();

        Do("click RatePopup/popChild/yesBtn");
        // Clearing the cached ralbedorData makes the next read load it, so GameRated must have
        // been saved.
        Game.Static(typeof(ApplicationModel), "ralbedorData", null);
        Assert.True(ApplicationModel.RalbedorData.GameRated);
        Assert.False(Active("RatePopup/popChild"));
    }

    [Fact]
    public void CreditsHelpAndTutorialScreensOpenAndClose()
    {
        Game.Boot();
        var menuGroup = Scenes.Named("MainMenu").GetComponent<CanvasGroup>();
        Do("click MainMenu/btnCredits");
        Assert.True(Active("CREDITS SCREEN"));
        // While the credits show, the menu's canvas group is fully transparent; closing them
        // brings it back to 1.
        Assert.Equal(0f, menuGroup.alpha);
        Do("tap CREDITS SCREEN/btnClose");
        Assert.False(Active("CREDITS SCREEN"));
        Assert.Equal(1f, menuGroup.alpha);

        Do("click MainMenu/btnHelp");
        Do("wait 1.2", "tap HELP SCREEN/btnNext", "wait 0.5");
        // Where keeps the pages in their order, so the equality fails if any page but Page2 is
        // active after one Next.
        Assert.Equal(new[] { "Page2" }, new[] { "Page1", "Page2", "Page3" }.Where(p => Active("HELP SCREEN/" + p)));
        Do("tap HELP SCREEN/btnClose", "wait 1.2");
        Assert.False(Active("HELP SCREEN"));

        Do("click MainMenu/btnTutorial");
        Do("tap TUTORIAL SCREEN/btnNext", "tap TUTORIAL SCREEN/btnNext");
        // After two Nexts the pages sit at x -10; a third Next closes the tutorial and returns to
        // the menu.
        Assert.Equal(-10f, Scenes.Named("TUTORIAL SCREEN/Pages").transform.position.x);
        Do("tap TUTORIAL SCREEN/btnNext");
        Assert.False(Active("TUTORIAL SCREEN"));
        Assert.True(Active("MainMenu"));
    }

    [Fact]
    public void SpriteSubMenusGrowOnATapAndRetractTheirPartner()
    {
        Game.Menu();
        Do("tap MainMenu/btnMore", "wait 1");
        Assert.Equal(Vector3.one, Scenes.Named("MainMenu/btnMore/SubMenu/Item1").transform.localScale);
        Assert.True(Scenes.Named("MainMenu/btnMore/SubMenu/Item1/btnWebsite").GetComponent<ReleaseGesture>().enabled);

        Do("tap MainMenu/btnSocial", "wait 1");
        Assert.Equal(Vector3.one, Scenes.Named("MainMenu/btnSocial/SubMenu").transform.localScale);
        // Opening one submenu must shrink the other to zero scale.
        Assert.Equal(Vector3.zero, Scenes.Named("MainMenu/btnMore/SubMenu").transform.localScale);
    }

    [Fact]
    public void PanMovesAdvancedSideWithinItsBoundsAndTapFlipsAStateButton()
    {
        Game.Boot();
        Do("click MainMenu/btnCredits");
        var names = Scenes.Named("CREDITS SCREEN/Names");
        Do("pan CREDITS SCREEN/Names 0 4", "wait 1");
        // The last argument is the number of decimal places compared. Traced through the asserts:
        // a pan of 4 ends at 1, a further 20 stops at 6 and -50 stops at -3, so the names stay
        // within those bounds.
        Assert.Equal(1f, names.transform.localPosition.y, 2);
        Do("pan CREDITS SCREEN/Names 0 20", "wait 1");
        Assert.Equal(6f, names.transform.localPosition.y, 2);
        Do("pan CREDITS SCREEN/Names 0 -50", "wait 1");
        Assert.Equal(-3f, names.transform.localPosition.y, 2);

        Do("tap CREDITS SCREEN/btnClose");
        var state = Scenes.Named("MainMenu/btnMore/SubMenu/Item0/btnSound").GetComponent<StateButton>();
        int clicks = 0;
        // Subscribed before the tap so the count of 1 below is the tap's own click.
        state.OnClick += (sender, e) => clicks++;
        Do("tap MainMenu/btnMore/SubMenu/Item0/btnSound");
        Assert.True(state.IsActive);
        Assert.Equal("sound_on", state.GetComponent<SpriteRenderer>().sprite.name);
        Assert.Equal(1, clicks);
    }

    [Fact]
    public void AFirstRunShowsTheEnemyAndSaveTutorialsAndTheyEnd()
    {
        Game.Boot();
        // A fixed seed makes the random parts of the run repeat from one test run to the next.
        Random.InitState(7);
        Do("click MainMenu/btnPlay");
        bool enemyPaused = false, closeHeld = false;
        // The predicate runs over and over, clicking through each tutorial as it appears and
        // recording what held while it showed.
        Assert.True(Run.Until(() =>
        {
            if (GameObject.Find("ENEMY TUTORIAL OVERLAY/popup"))
            {
                enemyPaused = Time.timeScale == 0f;
                Do("click ENEMY TUTORIAL OVERLAY/popup/unpauseBtn");
            }
            if (GameObject.Find("SAVE ME CANVAS(Clone)/SaveMePopUp/Save Tutorial Message"))
            {
                // The close button must not be interactable while the save tutorial shows.
                closeHeld = !GameObject.Find("SAVE ME CANVAS(Clone)/SaveMePopUp/closeBtn").GetComponent<Button>().interactable;
                Do("click SAVE ME CANVAS(Clone)/SaveMePopUp/SaveBtn");
            }
            // A run may end before meeting an enemy; the next one shows the tutorial then.
            if (GameObject.Find("RESULTS SCREEN")) Do("click RESULTS SCREEN/btnRestart");
            return enemyPaused && closeHeld;
        }, 300f));
        Assert.Equal(1f, Time.timeScale);
        var save = ApplicationModel.SaveData;
        Assert.False(save.ShowEnemyTutorial || save.ShowSaveTutorial);
        // Once both tutorials end, the shop tutorial becomes due.
        Assert.True(save.ShowShopTutorial);
    }

    [Fact]
    public void ShopTutorialHoldsTheMenuUntilItsPurchaseThenTheCharacterTutorialShows()
    {
        Game.Boot();
        ApplicationModel.SaveData.ShowSaveTutorial = false;
        ApplicationModel.SaveData.ShowShopTutorial = true;
        // The scene is loaded again so the menu reads the edited tutorial flags.
        Engine.LoadScene(1);
        Engine.Step();
        var play = Scenes.Named("MainMenu/btnPlay").GetComponent<Button>();
        Assert.True(Active("MainMenu/Samson Tutorial Message"));
        Assert.False(play.interactable);
        // The back key must not open the quit popup while the shop tutorial holds the menu.
        Do("key Escape");
        Assert.False(Active("QUIT POPUP/popChild"));

        Do("click MainMenu/btnShop", "click SHOP CANVAS/shopTabsParent/btnSPECIAL",
            "click SHOP CANVAS/shopScroll/shopBoxContainer/SPECIAL SHOP BOX(Clone)/buyBtn", "click CONFIRM CANVAS(Clone)/CONFIRM POPUP/BuyBtn");
        Assert.False(ApplicationModel.SaveData.ShowShopTutorial);
        Assert.True(play.interactable);
        Assert.False(Active("MainMenu/Samson Tutorial Message"));
        Do("click MainMenu/btnCharacter");
        Assert.True(Active("SHOP CANVAS/charTutoPopup"));
        // The character tutorial's flag is cleared as soon as it shows.
        Assert.False(ApplicationModel.SaveData.ShowCharTutorial);
    }

    [Fact]
    public void ResizersScaleWithATallerScreen()
    {
        // The finally block sets the height back to 1024 for the tests that follow.
        Screen.height = 1280;
        try
        {
            Game.Boot();
            OpenSettings();
            // Each expected value is the one at a 1280 height; the last argument is the number of
            // decimal places compared.
            Assert.Equal(960f, Scenes.Named("SETTINGS POPUP").GetComponent<CanvasScaler>().referenceResolution.y, 2);
            Assert.Equal(1125f, Scenes.Named("SETTINGS POPUP/SettingsPopUp").GetComponent<RectTransform>().sizeDelta.y, 2);
            Assert.Equal(50, Scenes.Named(Popup + "title").GetComponent<Text>().fontSize);
            Assert.Equal(6.4f, Camera.main.orthographicSize, 3);
        }
        finally { Screen.height = 1024; }
    }
}
