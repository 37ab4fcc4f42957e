/*
 * Builds the gameplay part of the scene in code: the launch pad, the player, the following camera,
 * the gameplay manager with its spawn prefabs, the HUD, and the results, Save Me, pause and coin
 * popups. BuildGameplay creates the objects, links them with Set and Use, and keeps the player,
 * the HUD and the pause canvas in static fields. WireGameplay then uses those fields to connect
 * the menu's Play button, the back-button managers and a settings popup built elsewhere. Screens
 * that open later are deactivated only after their click handlers have captured them. Use replaces
 * an object that a field already holds with a prefab or a shared object.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
    /// <summary>
    /// Filled by BuildGameplay and read by WireGameplay, so WireGameplay has to run after it or
    /// these are still null.
    /// </summary>
    static PlayerController player;
    static GameObject hud, pauseCanvas;

    /// <summary>The run: camera, player, gameplay manager with its prefabs and HUD, background, the Save Me
    /// prefab, the results and pause screens, the gameplay screens manager and the coin popup.</summary>
    static partial void BuildGameplay()
    {
        var shopListing = Resources.Load<ShopItemListing>("CebolaJumpShopListing");
        var powerUps = (PowerUpListing)Resources.Load("CebolaJumpPowerUpListing");

        // The launch pad the player stands on; the player counts as grounded within its height above it. The player
        // comes before the camera, so its speed cap applies before the camera reads the speed.
        var jumper = Obj("JUMPER");
        // The pad's collider is 5 tall, so it spans y -8.25 to -3.25; the player starts at -2.75
        // with a collider 1 tall, so the player's bottom edge at -3.25 meets the pad's top.
        jumper.transform.position = new Vector3(0f, -5.75f, 0f);
        var jumperCollider = Add<BoxCollider2D>(jumper);
        jumperCollider.size = new Vector2(2f, 5f);
        // The character count comes from the shop listing, so one character prefab is made for
        // each character item.
        player = BuildPlayer(jumper, jumperCollider, shopListing.CharacterItens.Length);

        // The camera follows the player; the screen collider, HUD anchor, background and floor recycler move with it.
        // The floor lies below the camera's lead over a boosting player, and above the launch pad when a fall ends near it.
        var cam = Obj("Main Camera");
        cam.tag = "MainCamera";
        cam.transform.position = new Vector3(0f, 0f, -10f);
        // An orthographic size of 5.12 gives a view 10.24 high; the screen collider below matches
        // it, and its width of 7.68 is that height at a 0.75 aspect.
        Add<Camera>(cam).orthographicSize = 5.12f;
        var screen = Add<BoxCollider2D>(Obj("ScreenCollider", cam.transform));
        screen.size = new Vector2(7.68f, 10.24f);
        screen.isTrigger = true;
        var movement = Add<PlayerMovement>(cam);
        movement.screenCollider = screen;
        Obj("HUD ANCHOR", cam.transform);
        var sky = Obj("BACKGROUND", cam.transform);
        Add<SpriteRenderer>(sky).sprite = Sprite("sky");
        Add<BackgroundColorManager>(sky);
        var floor = Obj("FLOOR RECYCLER", cam.transform);
        // Relative to the camera at y 0 and z -10, the floor sits at world y -6 and z 0; its 20 by
        // 1 collider spans y -6.5 to -5.5, around the pad's centre at -5.75.
        floor.transform.localPosition = new Vector3(0f, -6f, 10f);
        Add<BoxCollider2D>(floor).size = new Vector2(20f, 1f);
        // Kinematic, so the floor moves with the camera instead of falling under gravity.
        Add<Rigidbody2D>(floor).isKinematic = true;
        var recycler = Add<ObjectRecycler>(floor);

        var ground = Obj("GROUND");
        ground.transform.position = new Vector3(0f, -4.5f, 0f);
        var groundSprite = Add<SpriteRenderer>(ground);
        groundSprite.sprite = Sprite("ground");
        var clouds = Obj("CLOUDS");
        Add<SpriteRenderer>(clouds).sprite = Sprite("clouds0");
        var cloudsManager = Add<BackgroundManager>(clouds);
        // The cloud manager gets the screen collider, the ground sprite it starts from, and three
        // cloud sprites to choose among.
        Set(cloudsManager, "cameraCollider", screen);
        Set(cloudsManager, "baseSprite", groundSprite);
        Set(cloudsManager, "possibleBackgrounds", new[] { Sprite("clouds0"), Sprite("clouds1"), Sprite("clouds2") });
        var towers = Obj("TOWERS");
        // Three towers, TOWER 0 to TOWER 2, each take the sprite named by their lowercased name;
        // only TOWER 0 starts active, and the manager receives the whole array.
        var towerList = Enumerable.Range(0, 3).Select(i => Obj("TOWER " + i, towers.transform)).ToArray();
        foreach (var tower in towerList)
        {
            Add<SpriteRenderer>(tower).sprite = Sprite(tower.name.ToLower());
            tower.SetActive(tower == towerList[0]);
        }

        // The manager is built after the player and the camera, and the links follow: the player
        // and the recycler point at the manager, while the manager and the camera point at the
        // player. Use drops the object that the player's floorRecycler field held and points that
        // field at the floor under the camera.
        var gameplay = BuildGameplayManager(powerUps);
        Set(player, "gameManager", gameplay);
        Set(movement, "player", player);
        Set(recycler, "gameManager", gameplay);
        Set(recycler, "player", player);
        Use(player, "floorRecycler", floor);
        Set(gameplay, "player", player);
        Set(gameplay, "backgroundTowers", towerList);
        Set(gameplay, "backgroundSkies", new[] { Sprite("sky0"), Sprite("sky1"), Sprite("sky2") });

        // The HUD, shown by Play: coins, height, bunnies, the pause button, the power-up gauge and the motivational text.
        hud = Obj("HUD", gameplay.transform);
        hud.SetActive(false);
        // The three HUD texts already exist as the manager's fields; moving them under hud lets
        // Play show them all with one SetActive.
        foreach (var field in new[] { "HUDCoins", "HUDMeters", "HUDBunnies" })
            Get<Text>(gameplay, field).transform.SetParent(hud.transform, false);
        Get<Text>(gameplay, "HUDMeters").text = "0m";
        // The pause button is the player's field but is moved onto the HUD; its click handler is
        // added only once the pause canvas exists.
        var pauseBtn = Get<Button>(player, "pauseBtn");
        pauseBtn.transform.SetParent(hud.transform, false);
        Caption(pauseBtn.gameObject, "II");
        // The gauge group starts hidden, and Use swaps the player's timerGauge object for a
        // PowerUpTimer inside it.
        var gauge = Obj("POWERUP GAUGE", hud.transform);
        gauge.SetActive(false);
        Use(player, "timerGauge", Add<PowerUpTimer>(Obj("timerGauge", gauge.transform)));
        var motivation = Get<GameObject>(player, "motivationalText");
        motivation.transform.SetParent(hud.transform, false);
        Add<Text>(motivation);
        // The motivational object gets a Text and a manager holding its phrase IDs, then starts
        // hidden.
        Add<MotivationalTextManager>(motivation).phraseIDs = new[] { 240, 241, 242, 243, 244 };
        motivation.SetActive(false);

        var results = BuildResults(gameplay);
        Set(gameplay, "resultScreen", results);
        // Use replaces the manager's saveMeCanvas object with the Canvas of the Save Me prefab.
        Use(gameplay, "saveMeCanvas", BuildSaveMe(shopListing));

        // The pause screen: the HUD's pause button opens it, its buttons call PauseScreen's handlers.
        pauseCanvas = Obj("PAUSE CANVAS");
        pauseCanvas.tag = "Popup";
        Add<Canvas>(pauseCanvas);
        var pause = Add<PauseScreen>(Obj("PauseScreen", pauseCanvas.transform));
        Caption(pause.gameObject, "PAUSED");
        // Each tuple is field, caption and handler; btnClose and btnUnpause both call Unpause, and
        // btnRestart is captioned Menu.
        foreach (var (field, caption, call) in new (string, string, UnityEngine.Events.UnityAction)[] { ("btnClose", "X", pause.Unpause),
            ("btnUnpause", "Resume", pause.Unpause), ("btnSettings", "Settings", pause.SettingsPressed), ("btnRestart", "Menu", pause.RestartPressed) })
        {
            var button = Get<Button>(pause, field).gameObject;
            Caption(button, caption);
            OnClick(button, call);
        }
        // The pause screen's own settings screen starts hidden; WireGameplay swaps it for a
        // SETTINGS POPUP when one exists.
        var options = Get<GameObject>(pause, "settingsScreen");
        options.SetActive(false);
        pauseCanvas.SetActive(false);
        OnClick(pauseBtn.gameObject, () => pauseCanvas.SetActive(true));

        var screens = Add<GameplayScreensManager>(Obj("GAMEPLAY SCREENS"));
        // The screens manager gets the pause canvas, the settings screen and the results screen as
        // MenuScreens, and it starts disabled.
        screens.screens = new MenuScreen[] { Add<MenuScreen>(pauseCanvas), Add<MenuScreen>(options), results };
        screens.enabled = false;

        BuildCoinPopup(shopListing);
    }

    /// <summary>
    /// Makes the tagged player at y -2.75 with its body, animator and controller, then fills the
    /// controller's character, particle, equipment and music fields; the pad's Animator is created
    /// here and handed to the controller as jumper.
    /// </summary>
    static PlayerController BuildPlayer(GameObject jumper, BoxCollider2D jumperCollider, int characters)
    {
        var go = Obj("PLAYER");
        go.tag = "Player";
        go.transform.position = new Vector3(0f, -2.75f, 0f);
        Add<SpriteRenderer>(go).sprite = Sprite("player");
        Add<BoxCollider2D>(go).size = new Vector2(0.8f, 1f);
        Add<Rigidbody2D>(go);
        Add<Animator>(go);
        var pc = Add<PlayerController>(go);
        Obj("CHARS", go.transform);
        // One prefab a character, in charID order, each with its animator.
        Set(pc, "charPrefabs", Enumerable.Range(0, characters).Select(i =>
        {
            // Character prefabs are named Character0 upward, each with a child Anim that holds its
            // animator; three items give Character0 to Character2.
            var character = Engine.Prefab("Character" + i, typeof(SpriteRenderer));
            Add<Animator>(Obj("Anim", character.transform));
            return character;
        }).ToArray());
        Set(pc, "jumper", Add<Animator>(jumper));
        Set(pc, "jumperCollider", jumperCollider);
        Set(pc, "coinPart", Engine.Prefab("CoinParticle", typeof(ParticleSystem), typeof(ParticleRecycle)).GetComponent<ParticleRecycle>());
        Use(pc, "collisionPart", Engine.Prefab("CollisionParticle", typeof(ParticleSystem)));
        // The three particle systems become children named after their fields, and only magnetPart
        // starts inactive.
        foreach (var field in new[] { "magnetPart", "turboPart", "sansaoPart" })
            Set(pc, field, Add<ParticleSystem>(Obj(field, go.transform)));
        Get<ParticleSystem>(pc, "magnetPart").gameObject.SetActive(false);
        // shieldEquip and balloonEquip are existing fields: the shield gets a rotation and starts
        // hidden, and the balloon gets a trigger circle and a bubble that points back at the
        // player.
        Add<RotationAnim>(Get<GameObject>(pc, "shieldEquip")).gameObject.SetActive(false);
        var balloon = Get<GameObject>(pc, "balloonEquip");
        Add<CircleCollider2D>(balloon).isTrigger = true;
        Set(Add<BalloonBubble>(balloon), "player", pc);
        var trail = Obj("Trail", go.transform);
        Add<TrailRenderer>(trail);
        Add<TrailFixer>(trail);
        Set(pc, "gameTheme", Clip("gameTheme"));
        return pc;
    }

    static GameplayManager BuildGameplayManager(PowerUpListing powerUps)
    {
        // Makes the GAMEPLAY object and its spawn prefabs: a coin, an enemy with six animation
        // prefabs and six types, a power-up, a transition ray and the green overlay.
        var gm = Add<GameplayManager>(Obj("GAMEPLAY"));

        var coin = Engine.Prefab("Coin", typeof(Coin), typeof(SpriteRenderer));
        coin.tag = "Coin";
        coin.GetComponent<SpriteRenderer>().sprite = Sprite("coin");
        // Coins and power-ups use trigger circles of radius 0.3 and 0.4, and enemies use a 0.8
        // trigger box, so all three overlap the player instead of blocking it.
        var coinCollider = coin.AddComponent<CircleCollider2D>();
        coinCollider.radius = 0.3f;
        coinCollider.isTrigger = true;
        Use(gm, "coinPrefab", coin);

        // Enemies: one animation prefab and one type a map letter (S, D, U, F, R, L); animID is the index.
        var enemy = Engine.Prefab("Enemy", typeof(SpriteRenderer), typeof(AudioSource));
        enemy.tag = "Enemy";
        enemy.GetComponent<SpriteRenderer>().sprite = Sprite("enemy");
        var enemyCollider = enemy.AddComponent<BoxCollider2D>();
        enemyCollider.size = new Vector2(0.8f, 0.8f);
        enemyCollider.isTrigger = true;
        enemy.AddComponent<Enemy>().anims = Enumerable.Range(0, 6).Select(i =>
        {
            var anim = Engine.Prefab("EnemyAnim" + i, typeof(SpriteRenderer), typeof(Animator));
            anim.GetComponent<SpriteRenderer>().sprite = Sprite("enemy" + i);
            return anim;
        }).ToArray();
        Use(gm, "enemyPrefab", enemy);
        gm.Enemies = new[]
        {
            new EnemyType { name = "Sentinel" },
            new EnemyType { name = "Drone", xSpeed = 1.5f },
            new EnemyType { name = "Spark", xSpeed = 2f, shocksPlayer = true },
            new EnemyType { name = "Faller", ySpeed = -1.5f },
            new EnemyType { name = "Right Glider", xSpeed = 1.5f, halfScreen = true, rightHalf = true },
            new EnemyType { name = "Left Glider", xSpeed = -1.5f, halfScreen = true },
        };
        // Index i ties each type to animation prefab EnemyAnim i and sound clip enemy i; Drone at
        // index 1 uses EnemyAnim1 and clip enemy1, so the six types and the six animations must
        // keep the same order.
        for (int i = 0; i < gm.Enemies.Length; i++)
        {
            gm.Enemies[i].animID = i;
            gm.Enemies[i].sfx = Clip("enemy" + i);
        }

        var powerUp = Engine.Prefab("PowerUp", typeof(SpriteRenderer));
        var powerUpCollider = powerUp.AddComponent<CircleCollider2D>();
        powerUpCollider.radius = 0.4f;
        powerUpCollider.isTrigger = true;
        Use(gm, "powerupPrefab", powerUp);
        Set(gm, "powerupList", powerUps);
        Set(gm, "tophatChance", 0.1f);
        Set(gm, "tophatSprite", Sprite("tophat"));

        var ray = Engine.Prefab("TransitionRay", typeof(SpriteRenderer), typeof(TransitionRay));
        Set(ray.GetComponent<TransitionRay>(), "raySprites", new[] { Sprite("ray0"), Sprite("ray1") });
        Use(gm, "transitionRayPrefab", ray);
        var green = Add<SpriteRenderer>(Obj("GreenTransition", gm.transform));
        green.sprite = Sprite("green");
        // The green overlay starts at alpha 0, so it exists without showing.
        green.color = new Color(1f, 1f, 1f, 0f);
        Set(gm, "greenTransition", green);
        return gm;
    }

    /// <summary>The results screen, shown by GameOver: the run's coins, height and record, and its buttons.</summary>
    static ResultsScreen BuildResults(GameplayManager gameplay)
    {
        var results = Add<ResultsScreen>(Obj("RESULTS SCREEN"));
        results.tag = "Popup";
        Add<Canvas>(results.gameObject);
        Set(results, "gameManager", gameplay);
        // Each entry is field:caption, split at the colon, so btnClose:Menu captions btnClose as
        // Menu; fbAlone gets the same Share caption as btnFbShare.
        foreach (var pair in new[] { "btnClose:Menu", "btnRestart:Restart", "btnFbShare:Share", "fbAlone:Share", "btnEveryplay:Replay", "btnDoubleCoins:Double coins" })
            Caption(Get<Button>(results, pair.Split(':')[0]).gameObject, pair.Split(':')[1]);
        // myImage and three friend images go under the permitted group, and each friend image gets
        // its own Rank text, so the image and ranking arrays keep the same order.
        var permitted = Get<GameObject>(results, "leaderboardPermitedGO").transform;
        Get<Image>(results, "myImage").transform.SetParent(permitted, false);
        var friends = Enumerable.Range(0, 3).Select(i => Add<Image>(Obj("Friend" + i, permitted))).ToArray();
        Set(results, "friendScoreImages", friends);
        Set(results, "friendScoreRanking", friends.Select(f => Add<Text>(Obj("Rank", f.transform))).ToArray());
        Set(results, "defaultFriendSprite", Sprite("defaultFriend"));
        // The permissions button goes under the not-permitted group and calls the results screen's
        // Facebook permissions handler.
        var connect = Obj("btnFbPermissions", Get<GameObject>(results, "leaderboardNotPermitedGO").transform);
        Caption(connect, "Connect to see your friends");
        OnClick(connect, results.GetFbPermissions_Click);
        results.gameObject.SetActive(false);
        return results;
    }

    /// <summary>The Save Me canvas prefab that GameplayManager instantiates when the player falls.</summary>
    static Canvas BuildSaveMe(ShopItemListing shopListing)
    {
        var canvas = Engine.Prefab("SAVE ME CANVAS", typeof(Canvas));
        canvas.tag = "Popup";
        var save = Add<SaveMePopUp>(Obj("SaveMePopUp", canvas.transform));
        Caption(save.gameObject, "Save me!");
        // Use points parentCanvas at the prefab root and sets coinPopupPrefab to null, destroying
        // the objects that both fields held.
        Use(save, "parentCanvas", canvas);
        Use(save, "coinPopupPrefab", null);
        Set(save, "popupDuration", 5f);
        Set(save, "shopList", shopListing);
        Caption(Get<Button>(save, "SaveBtn").gameObject, "Save");
        var close = Get<Button>(save, "closeBtn").gameObject;
        Caption(close, "X");
        OnClick(close, save.EndSaveMe);
        var video = Get<Button>(save, "watchVideoBtn").gameObject;
        Caption(video, "Watch a video");
        OnClick(video, save.WatchVideo);
        // The video button has its handler but starts hidden.
        video.SetActive(false);
        var timer = Get<Image>(save, "timerBG");
        // The timer text moves onto the timer background, and the four bunny purchase parts move
        // onto bunnyBuyScreen, which starts hidden.
        Get<Text>(save, "timerText").transform.SetParent(timer.transform, false);
        var buy = Get<GameObject>(save, "bunnyBuyScreen");
        foreach (var field in new[] { "bunniesForPurchase", "bunnyBuyBtn", "bunnyBuyText", "bunnyCloseBtn" })
            Get<Component>(save, field).transform.SetParent(buy.transform, false);
        Caption(Get<Button>(save, "bunnyBuyBtn").gameObject, "Buy bunnies");
        Caption(Get<Button>(save, "bunnyCloseBtn").gameObject, "X");
        buy.SetActive(false);
        var countdown = Obj("Countdown", save.transform);
        Add<SpriteRenderer>(countdown).sprite = Sprite("countdown");
        Add<CountdownFader>(countdown);
        // Returns the Canvas on the prefab root, the value stored in saveMeCanvas.
        return canvas.GetComponent<Canvas>();
    }

    /// <summary>"COIN POPUP": the coin bundle popup that Save Me and the shop open when coins are short.</summary>
    static void BuildCoinPopup(ShopItemListing shopListing)
    {
        // The popup's own object stays active; popChild, which holds its buttons, text, box
        // container and confirm canvas, is tagged Popup and hidden.
        var popup = Add<CoinBundlePopUp>(Obj("COIN POPUP"));
        Add<Canvas>(popup.gameObject);
        Set(popup, "shopListing", shopListing);
        // One CoinShopBox prefab with a captioned buy button serves as shopBoxPrefab.
        var box = Engine.Prefab("CoinShopBox", typeof(CoinShopBox)).GetComponent<CoinShopBox>();
        Caption(box.buyBtn.gameObject, "Buy");
        Set(popup, "shopBoxPrefab", box);
        popup.popChild.tag = "Popup";
        // closeBtn, backButton and purchaseText hold components while the other three hold
        // GameObjects, hence the two loops with different Get types.
        foreach (var field in new[] { "closeBtn", "backButton", "purchaseText" })
            Get<Component>(popup, field).transform.SetParent(popup.popChild.transform, false);
        foreach (var field in new[] { "shopBoxContainer", "confirmCanvas", "OKButton" })
            Get<GameObject>(popup, field).transform.SetParent(popup.popChild.transform, false);
        Caption(Get<Button>(popup, "closeBtn").gameObject, "X");
        Caption(Get<Button>(popup, "backButton").gameObject, "Back");
        Caption(Get<GameObject>(popup, "OKButton"), "OK");
        Get<GameObject>(popup, "confirmCanvas").SetActive(false);
        popup.popChild.SetActive(false);
    }

    /// <summary>Play shows the HUD and hides the menu; the back key and the pause screen's settings use the other parts' objects.</summary>
    static partial void WireGameplay()
    {
        // FindObjectsOfTypeAll also finds an inactive menu, but First throws when no main menu
        // exists, so the menu part must already be built.
        var mainMenu = Resources.FindObjectsOfTypeAll<MonicaJumpMainMenu>().First();
        // On Play, the HUD built here shows and the main menu hides.
        OnClick(Get<Button>(mainMenu, "btnPlay").gameObject, () =>
        {
            hud.SetActive(true);
            mainMenu.gameObject.SetActive(false);
        });
        // Every back-button manager, active or not, gets the pause canvas and the player.
        foreach (var back in Resources.FindObjectsOfTypeAll<BackButtonManager>())
        {
            Set(back, "pausePopUp", pauseCanvas);
            Set(back, "controller", player);
        }
        // Looked up by name; when no SETTINGS POPUP exists, the settings screen from BuildGameplay
        // stays.
        var settings = Resources.FindObjectsOfTypeAll<Transform>().FirstOrDefault(t => t.name == "SETTINGS POPUP");
        if (settings != null) Set(Resources.FindObjectsOfTypeAll<PauseScreen>().First(), "settingsScreen", settings.gameObject);
    }

    /// <summary>Sets a field that the build filled with a new child object, dropping that child: a prefab or another object goes there.</summary>
    static void Use(Component target, string field, object value)
    {
        // made may be a component or a GameObject; only a child of target named exactly like the
        // field is destroyed, so a prefab or an object from elsewhere that the field held is left
        // alone.
        var made = Get<Object>(target, field);
        var madeObject = made is Component c ? c.gameObject : made as GameObject;
        // DestroyImmediate removes the child at once rather than at the end of the frame, so name
        // lookups no longer find it.
        if (madeObject != null && madeObject.transform.parent == target.transform && madeObject.name == field) Object.DestroyImmediate(madeObject);
        Set(target, field, value);
    }

    /// <summary>
    /// Loads a Sprite by resource name; a missing resource gives null.
    /// </summary>
    static Sprite Sprite(string name)
    {
        return Resources.Load<Sprite>(name);
    }
}
