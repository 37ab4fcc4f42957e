using System.Linq;
using LongLaserGame.Input;
using RALBEDOR.Translations;
using TouchScript.Gestures;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public static partial class Scenes
{
    static GameObject settingsRoot, creditsScreen, helpScreen, tutorialScreen;
    static BackButtonManager backButton;

    /// <summary>The settings popup with its panels, the quit popup and back key, the credits, help
    /// and tutorial screens, the enemy tutorial overlay, and on the menu its translated texts,
    /// tutorial guards, sprite sub-menus and the settings button's listeners.</summary>
    static partial void BuildSettings()
    {
        var screens = Named("ScreensManager").GetComponent<ScreensManager>();
        // On the first root of the scene, so the back key is read before the screens that close
        // themselves on it.
        backButton = Add<BackButtonManager>(screens.gameObject);
        var menuGroup = Add<CanvasGroup>(menu.gameObject);
        Add<CanvasResizer>(menu.gameObject);

        BuildScreens(screens, menuGroup);
        BuildSettingsPopup();

        var quit = Add<QuitGamePopup>(Obj("QUIT POPUP"));
        Add<Canvas>(quit.gameObject);
        var quitChild = Get<GameObject>(quit, "popChild");
        Label(quitChild, 413);
        Labelled(Get<Button>(quit, "yesBtn"), quitChild.transform, 414);
        Labelled(Get<Button>(quit, "noBtn"), quitChild.transform, 415);
        quitChild.SetActive(false);
        Swap(backButton, "quitPopup", quitChild);
        Swap(backButton, "pausePopUp", null);

        var enemyTutorial = Add<TutorialPopup>(Obj("ENEMY TUTORIAL OVERLAY"));
        Add<Canvas>(enemyTutorial.gameObject);
        var tutorialChild = Get<GameObject>(enemyTutorial, "popup");
        Label(tutorialChild, 418);
        Labelled(Get<Button>(enemyTutorial, "unpauseBtn"), tutorialChild.transform, 419);
        tutorialChild.SetActive(false);

        BuildMenuExtras();
    }

    /// <summary>The credits, help (pages faded in and out) and tutorial screens: sprites and gestures
    /// in the world, hiding the menu's canvas while they show.</summary>
    static void BuildScreens(ScreensManager screens, CanvasGroup menuGroup)
    {
        creditsScreen = Obj("CREDITS SCREEN");
        var credits = Add<CreditsScreen>(creditsScreen);
        Set(credits, "screensManager", screens);
        Set(credits, "btnClose", SpriteTap("btnClose", creditsScreen.transform));
        Set(Add<CanvasHider>(creditsScreen), "canvases", new[] { menuGroup });
        var title = Obj("Title", creditsScreen.transform);
        Add<TextMesh>(title);
        Add<TranslatedTextManager>(title).texts = new[] { "Credits", "Créditos", "Créditos" };
        Label(creditsScreen, 409);
        // The names scroll up and the partner logos sideways, each within its collider's bounds.
        var names = Obj("Names", creditsScreen.transform);
        names.transform.localPosition = new Vector3(0f, -3f, 0f);
        Add<BoxCollider2D>(names).size = new Vector2(6f, 12f);
        Add<PanGesture>(names);
        Add<AdvancedSide>(names);
        Caption(names, "Game design, code and art");
        var logos = Obj("Logos", creditsScreen.transform);
        logos.transform.localPosition = new Vector3(-2f, -4f, 0f);
        Add<BoxCollider2D>(logos).size = new Vector2(10f, 1f);
        Add<PanGesture>(logos);
        Add<AdvancedSideways>(logos);
        var site = SpriteTap("btnWebsite", logos.transform);
        Set(Add<OpenUrlOnClick>(site.gameObject), "url", "https://example.com/");
        Add<TranslatedSpriteManager>(site.gameObject).sprites = Sprites("website_{0}");
        creditsScreen.SetActive(false);

        var helpFade = Add<FadeUpperSceneController>(Obj("HelpController"));
        helpScreen = Obj("HELP SCREEN");
        Set(helpFade, "menuScreen", helpScreen);
        Set(Add<HelpScreen>(helpScreen), "screensManager", screens);
        var pages = Add<PagesMenuScreen>(helpScreen);
        Set(pages, "controller", helpFade);
        Set(pages, "btnNextPage", SpriteTap("btnNext", helpScreen.transform));
        var close = Add<CloseMessage>(helpScreen);
        Set(close, "btnClose", SpriteTap("btnClose", helpScreen.transform));
        Set(close, "controller", helpFade);
        Set(Add<CanvasHider>(helpScreen), "canvases", new[] { menuGroup });
        Set(pages, "Pages", Enumerable.Range(0, 3).Select(i =>
        {
            var page = Add<SpriteRenderer>(Obj("Page" + (i + 1), helpScreen.transform));
            Set(Add<ResourceSpriteRenderer>(page.gameObject), "id", 431 + i);
            Label(page.gameObject, 424 + i);
            return page;
        }).ToArray());
        helpScreen.SetActive(false);

        tutorialScreen = Obj("TUTORIAL SCREEN");
        var strip = Obj("Pages", tutorialScreen.transform);
        var tutorial = Add<TutorialScreen>(strip);
        Set(tutorial, "screenManager", screens);
        Set(tutorial, "btnNext", SpriteTap("btnNext", tutorialScreen.transform));
        Set(tutorial, "btnBack", SpriteTap("btnBack", tutorialScreen.transform));
        Set(Add<CanvasHider>(tutorialScreen), "canvases", new[] { menuGroup });
        for (int i = 0; i < 3; i++)
        {
            var page = Obj("Page" + (i + 1), strip.transform);
            page.transform.localPosition = new Vector3(5f * i, 0f, 0f);
            Label(page, 424 + i);
        }
        tutorialScreen.SetActive(false);
    }

    /// <summary>"SETTINGS POPUP": the popup (SettingsPopUp) over three panels, main (music, sound,
    /// ranking, Facebook and the buttons to the other panels), controls and languages.</summary>
    static void BuildSettingsPopup()
    {
        settingsRoot = Obj("SETTINGS POPUP");
        Add<Canvas>(settingsRoot);
        Add<CanvasResizer>(settingsRoot);
        var window = new GameObject("SettingsPopUp", typeof(RectTransform));
        window.transform.SetParent(settingsRoot.transform, false);
        Set(Add<RectTransformResizer>(window), "defaultSize", new Vector2(640f, 900f));
        var popup = Add<SettingsPopUp>(window);
        Swap(popup, "parentCanvas", settingsRoot);
        var closeBtn = Get<Button>(popup, "closeBtn");
        Caption(closeBtn.gameObject, "X");
        Add<ClickSound>(closeBtn.gameObject);
        var title = Get<Text>(popup, "title");
        Set(Add<TextFontResizer>(title.gameObject), "defaultSize", 40);

        var main = Add<MainSettings>(Obj("Main", window.transform));
        Switch(Get<Toggle>(main, "musicTgl"), main.SwitchMusicState, 407);
        Switch(Get<Toggle>(main, "sfxTgl"), main.SwitchSFXState, 408);
        foreach (var (field, id) in new[] { ("rankBtn", 416), ("fbconnectBtn", 417) })
        {
            var button = Get<Button>(main, field);
            Label(button.gameObject, id);
            Add<ButtonHider>(button.gameObject);
            Add<ClickSound>(button.gameObject);
        }
        Call(Nav(main.transform, "btnControls", 406), popup, "ChangeScreens", 1);
        Call(Nav(main.transform, "btnLanguages", 400), popup, "ChangeScreens", 2);

        var input = Add<InputSettings>(Obj("Controls", window.transform));
        Switch(Get<Toggle>(input, "controlsTgl"), input.SwitchInputMethods, -1);
        Switch(Get<Toggle>(input, "vibrateTgl"), input.SwitchVibrate, -1);
        Switch(Get<Toggle>(input, "everyplayTgl"), input.SwitchEverplay, 412);

        var languages = Add<LanguageScreen>(Obj("Languages", window.transform));
        Swap(languages, "titleText", title);
        var grid = Add<GridLayoutResizer>(languages.gameObject);
        Set(grid, "defaultCellSize", new Vector2(240f, 90f));
        Set(grid, "defaultSpacingSize", new Vector2(10f, 10f));
        var captions = new[] { "English", "Português", "Español" };
        Set(languages, "languageButtons", captions.Select((caption, i) =>
        {
            var button = Add<Button>(Obj(((TranslationsLanguages.Languages)i).ToString(), languages.transform));
            Caption(button.gameObject, caption);
            Add<LanguageButton>(button.gameObject).thisIdiom = i;
            Add<ClickSound>(button.gameObject);
            return button;
        }).ToArray());
        Set(languages, "languages", new[] { 0, 1, 2 });
        Add<TranslatedImage>(Obj("Flag", languages.transform)).sprites = Sprites("flag_{0}");

        Set(popup, "menuPanels", new[] { main.gameObject, input.gameObject, languages.gameObject });
        Set(popup, "menuNamesID", new[] { 405, 406, 400 });
        settingsRoot.SetActive(false);
    }

    /// <summary>On the main menu: the settings button's listeners, click sounds, the buttons of the
    /// credits, help and tutorial screens, the buttons held during the shop and character tutorials,
    /// the translated logo and subtitle, and the two sprite sub-menus of links.</summary>
    static void BuildMenuExtras()
    {
        var btnPlay = Get<Button>(menu, "btnPlay");
        var btnSettings = Get<Button>(menu, "btnSettings");
        Call(btnSettings, settingsRoot, "SetActive", true);
        Call(btnSettings, menu, "Settings_Click");
        foreach (var button in new[] { btnPlay, btnSettings }) Add<ClickSound>(button.gameObject);
        // The menu's screens, which return to the menu when they close.
        Call(Nav(menu.transform, "btnCredits", 409), creditsScreen.GetComponent<CreditsScreen>(), "OpenMenu");
        Call(Nav(menu.transform, "btnHelp", 410), Named("HelpController").GetComponent<FadeUpperSceneController>(), "set_IsActive", true);
        Call(Nav(menu.transform, "btnTutorial", 411), tutorialScreen, "SetActive", true);
        var playGuard = Add<TutorialButtonDisabler>(btnPlay.gameObject);
        Set(playGuard, "disabledDuringShop", true);
        Set(playGuard, "disabledDuringChar", true);
        Set(Add<TutorialButtonDisabler>(btnSettings.gameObject), "disabledDuringShop", true);
        var saleGuard = Add<TutorialButtonDisabler>(Get<Button>(menu, "IOTDButton").gameObject);
        Set(saleGuard, "disabledDuringShop", true);
        Set(saleGuard, "isIOTD", true);

        Set(Add<ResourceImage>(Obj("Logo", menu.transform)), "id", 430);
        var subtitle = Obj("Subtitle", menu.transform);
        Add<Text>(subtitle);
        Add<TranslatedText>(subtitle).texts = new[] { "Jump as high as you can!", "Pule o mais alto que puder!", "¡Salta lo más alto que puedas!" };

        var more = SubMenu("btnMore", new[] { "btnSound", "btnWebsite" });
        var soundState = more.transform.Find("SubMenu/Item0/btnSound").gameObject;
        Set(Add<StateButton>(soundState), "offSprite", Resources.Load<Sprite>("sound_off"));
        Set(soundState.GetComponent<StateButton>(), "onSprite", Resources.Load<Sprite>("sound_on"));
        var social = SubMenu("btnSocial", new[] { "btnFacebookPage", "btnTwitter" });
        var urls = new[] { ("btnMore/SubMenu/Item1/btnWebsite", "https://example.com/"),
            ("btnSocial/SubMenu/Item0/btnFacebookPage", "https://example.com/facebook"),
            ("btnSocial/SubMenu/Item1/btnTwitter", "https://example.com/twitter") };
        foreach (var (path, url) in urls) Set(Add<OpenUrlOnClick>(menu.transform.Find(path).gameObject), "url", url);
        Set(more, "checkPartner", social);
        Set(social, "checkPartner", more);
    }

    /// <summary>The screens manager's other screens, the back key's wait for the other parts' screens
    /// and popups, the ranking and Facebook buttons, the camera's resizer and the Save Me tutorial.</summary>
    static partial void WireSettings()
    {
        var screens = Named("ScreensManager").GetComponent<ScreensManager>();
        screens.screens = screens.screens.Concat(new[] { creditsScreen, helpScreen, tutorialScreen }).ToArray();
        Set(backButton, "requiredPopups", new[] { settingsRoot, creditsScreen, helpScreen, tutorialScreen }.Concat(new[] { "RatePopup/popChild", "PartnerAdPopup/popChild",
            "COIN POPUP/popChild", "SHOP CANVAS", "REWARD POPUP", "SALE POPUP", "INVENTORY", "NO MONEY POPUP",
            "FB CONNECT", "FACEBOOK GAMES", "FB TEST PANEL", "GooglePlayGamesPopup", "ShowcaseScreen", "AnalyticsDebugger" }.Select(Named)).ToArray());

        Add<CameraResizer>(Named("Main Camera"));
        Call(Named("SETTINGS POPUP/SettingsPopUp/Main/rankBtn").GetComponent<Button>(), Resources.FindObjectsOfTypeAll<GameCenterButton>().First(), "ButtonClicked");
        Call(Named("SETTINGS POPUP/SettingsPopUp/Main/fbconnectBtn").GetComponent<Button>(), Named("FB CONNECT"), "SetActive", true);

        // The Save Me prefab: the save tutorial's hint, and its close button held until the first save.
        var saveMe = Resources.FindObjectsOfTypeAll<GameplayManager>().First().saveMeCanvas.GetComponentInChildren<SaveMePopUp>(true);
        var hint = Obj("Save Tutorial Message", saveMe.transform);
        Set(Add<TutorialGOEnabler>(hint), "enableDuringSaveMe", true);
        Label(hint, 421);
        Set(Add<TutorialButtonDisabler>(Get<Button>(saveMe, "closeBtn").gameObject), "disabledDuringSaveMe", true);
    }

    /// <summary>A toggle with its scene listener and, unless the code writes it, a translated label.</summary>
    static void Switch(Toggle toggle, UnityAction handler, int labelId)
    {
        toggle.onValueChanged.AddPersistentListener(handler);
        if (labelId < 0) Add<Text>(Obj("Label", toggle.transform));
        else Label(toggle.gameObject, labelId);
        Add<ClickSound>(toggle.gameObject);
    }

    /// <summary>A labelled button of a panel, with its click sound.</summary>
    static Button Nav(Transform parent, string name, int labelId)
    {
        var button = Add<Button>(Obj(name, parent));
        Label(button.gameObject, labelId);
        Add<ClickSound>(button.gameObject);
        return button;
    }

    /// <summary>A popup's button moved under its shown child, with a label and click sound.</summary>
    static void Labelled(Button button, Transform parent, int labelId)
    {
        button.transform.SetParent(parent, false);
        Label(button.gameObject, labelId);
        Add<ClickSound>(button.gameObject);
    }

    /// <summary>A button's scene listener with the fixed argument the editor gives it (a method or a
    /// property setter).</summary>
    static void Call(Button button, Object target, string method, object argument = null)
    {
        button.onClick.persistentCalls.Add(new UnityEngine.Events.PersistentCall { target = target, methodName = method, argument = argument });
    }

    /// <summary>Sets a reference field that AddComponent filled with a new child, dropping that child.</summary>
    static void Swap(Component owner, string field, Object value)
    {
        var made = Get<Object>(owner, field);
        Set(owner, field, value);
        Object.DestroyImmediate(made is Component c ? c.gameObject : made);
    }

    /// <summary>A tappable sprite: renderer, collider and tap gesture.</summary>
    static TapGesture SpriteTap(string name, Transform parent)
    {
        var go = Obj(name, parent);
        Add<SpriteRenderer>(go).sprite = Resources.Load<Sprite>(name);
        Add<BoxCollider2D>(go);
        return Add<TapGesture>(go);
    }

    /// <summary>One sprite per language, named after the pattern.</summary>
    static Sprite[] Sprites(string pattern)
    {
        return System.Enum.GetNames(typeof(TranslationsLanguages.Languages)).Select(l => Resources.Load<Sprite>(string.Format(pattern, l))).ToArray();
    }

    /// <summary>A sprite button on the menu that grows its sub-menu of released buttons on a tap.</summary>
    static OnReleaseScale SubMenu(string name, string[] items)
    {
        var go = Obj(name, menu.transform);
        Add<SpriteRenderer>(go).sprite = Resources.Load<Sprite>(name);
        Add<BoxCollider2D>(go);
        var scale = Add<OnReleaseScale>(go);
        Get<Transform>(scale, "toScale").name = "SubMenu";
        Set(scale, "overSprite", Resources.Load<Sprite>(name + "_over"));
        Set(scale, "childrenReleases", items.Select((item, i) =>
        {
            var button = SpriteTap(item, Obj("Item" + i, Get<Transform>(scale, "toScale")).transform);
            return Add<ReleaseGesture>(button.gameObject);
        }).ToArray());
        return scale;
    }
}
