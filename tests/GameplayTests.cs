/*
 * Starts seeded runs from the boot and checks movement, coins, enemies and power-ups. Run wraps
 * the boot and Play with seed 7 and an optional save edit applied before Play. Its properties
 * search the scene on each read, so a restarted run's objects are found. Until waits in 0.1 s
 * steps for a condition, and Meet stacks a layout holding a chosen mark and puts the player on its
 * new object. GameplayTests builds on these, with PickUp restarting a whole run per power-up, and
 * reads private fields through Scenes.Get.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// A run as a player starts it: the boot, then Play. Runs are seeded; the enemy tutorial is off
/// (its overlay belongs to the tutorials' part).
/// </summary>
public static class Run
{
    /// <summary>
    /// Each read searches the scene, so after a restart the new run's player is found.
    /// </summary>
    public static PlayerController Player { get { return UnityEngine.Object.FindObjectOfType<PlayerController>(); } }
    public static GameplayManager Gameplay { get { return UnityEngine.Object.FindObjectOfType<GameplayManager>(); } }
    public static GameObject SaveMe { get { return GameObject.Find("SAVE ME CANVAS(Clone)"); } }

    public static void Start(Action<SaveData> save = null)
    {
        Game.Boot();
        // The seed is set after the boot and before Play, so the run's random layouts repeat from
        // test to test. The save callback runs after the tutorial flag is cleared and can change
        // anything else.
        UnityEngine.Random.InitState(7);
        ApplicationModel.SaveData.ShowEnemyTutorial = false;
        if (save != null) save(ApplicationModel.SaveData);
        Commands.Run("click MainMenu/btnPlay");
    }

    /// <summary>Plays on until the condition holds, at most the given simulated seconds.</summary>
    public static bool Until(Func<bool> done, float seconds = 120f)
    {
        // Checks the condition before each 0.1 s wait and once more at the end. With the default
        // 120 s that is about 1200 waits, and false comes back if the condition never held.
        for (float t = 0f; t < seconds && !done(); t += 0.1f) Commands.Run("wait 0.1");
        return done();
    }

    /// <summary>Stacks a layout holding the mark ('?' a power-up, 'S' an enemy) and puts the player on its new object.</summary>
    public static GameObject Meet(char mark, string tag)
    {
        var before = GameObject.FindGameObjectsWithTag(tag);
        // Generates the first layout whose rows contain the mark; if none has it, FindIndex's -1
        // is passed on as is.
        Gameplay.GenerateMap(Gameplay.maps.FindIndex(m => m.Any(row => row.Contains(mark))));
        // Objects tagged before the generation are left out, so the first one remaining comes from
        // the new layout. A pooled object reused here also counts, because inactive objects are
        // not found by tag. First throws if nothing new appeared.
        var met = GameObject.FindGameObjectsWithTag(tag).Except(before).First();
        Player.transform.position = met.transform.position;
        return met;
    }

    public static void Pool(int powerUpID, int level)
    {
        // Replaces the whole pool with one power-up at the given level, so power-ups spawned
        // afterwards are of that kind.
        ApplicationModel.SaveData.PowerUpPool = new List<PowerUpLevel> { new PowerUpLevel(powerUpID, level) };
    }
}

public class GameplayTests
{
    [Fact]
    public void PlayLaunchesTheRunAndTheHudHeightCountsUp()
    {
        Run.Start();
        Commands.Run("wait 2");

        Assert.True(Run.Player.transform.position.y > 10f);
        Assert.False(GameObject.Find("MainMenu"));
        // The HUD shows the height with a trailing m, which is trimmed before parsing.
        Assert.True(int.Parse(GameObject.Find("GAMEPLAY/HUD/HUDMeters").GetComponent<UnityEngine.UI.Text>().text.TrimEnd('m')) > 10);
    }

    [Fact]
    public void TouchAndTiltSteerAndThePlayerWrapsAtTheEdge()
    {
        Run.Start();
        Commands.Run("wait 0.5");
        Commands.Run("touch right");
        Commands.Run("wait 0.4");
        Assert.True(Run.Player.transform.position.x > 1f);
        // Held right, the player must pass the screen edge and come round to the left side within
        // 2 s.
        Assert.True(Run.Until(() => Run.Player.transform.position.x < -4f, 2f));

        Commands.Run("touch none");
        Commands.Run("touch right"); // a short tap, then its speed brakes to a stop
        Commands.Run("touch none");
        Assert.True(Stops());

        // Switches steering from touch to tilt. A 0.5 tilt must move the player more than one unit
        // in 0.3 s, and tilt 0 must let it stop.
        ApplicationModel.SaveData.UsingTouchInput = false;
        float x = Run.Player.transform.position.x;
        Commands.Run("tilt 0.5");
        Commands.Run("wait 0.3");
        Assert.True(Run.Player.transform.position.x > x + 1f);
        Commands.Run("tilt 0");
        Assert.True(Stops());
    }

    /// <summary>Whether the player, left half a second without input, then stays where it is.</summary>
    static bool Stops()
    {
        Commands.Run("wait 0.5");
        float x = Run.Player.transform.position.x;
        Commands.Run("wait 0.1");
        // Exact float equality: any remaining drift, however small, counts as not stopped.
        return Run.Player.transform.position.x == x;
    }

    [Fact]
    public void TheCloudsKeepAllTheirTilesWhenEnabledAgain()
    {
        Run.Start();
        var clouds = UnityEngine.Object.FindObjectOfType<BackgroundManager>();
        var tiles = clouds.GetComponentsInChildren<SpriteRenderer>(false);
        clouds.gameObject.SetActive(false);
        clouds.gameObject.SetActive(true);
        // Disabling and enabling the clouds must leave the same active tiles in the same order,
        // both in the hierarchy and in the private activeBackgrounds list.
        Assert.Equal(tiles, clouds.GetComponentsInChildren<SpriteRenderer>(false));
        Assert.Equal(tiles, Scenes.Get<List<SpriteRenderer>>(clouds, "activeBackgrounds"));
    }

    [Fact]
    public void ABigCoinAddsFiveToTheHudAndTheSavedCoins()
    {
        Run.Start();
        Commands.Run("wait 1");
        Run.Player.transform.position = new Vector3(3f, Run.Player.transform.position.y, 0f); // beside the layouts' coins
        int coins = ApplicationModel.SaveData.Coins;
        // The coin is spawned from the manager's private prefab at the player's position, so it is
        // collected within the next 0.02 s.
        var coin = Scenes.Get<GameObject>(Run.Gameplay, "coinPrefab").Spawn(Run.Player.transform.position);
        coin.GetComponent<Coin>().SetupCoin(CoinKinds.Big);
        Commands.Run("wait 0.02");

        Assert.False(coin.activeSelf);
        // A big coin adds 5 to the saved coins, and the HUD shows the new total.
        Assert.Equal(coins + 5, ApplicationModel.SaveData.Coins);
        Assert.Equal(ApplicationModel.SaveData.Coins.ToString(), GameObject.Find("GAMEPLAY/HUD/HUDCoins").GetComponent<UnityEngine.UI.Text>().text);
    }

    [Fact]
    public void AnUnprotectedHitFreezesThePlayerAndItFallsToTheFloorRecycler()
    {
        Run.Start();
        Commands.Run("wait 1");
        Run.Meet('S', "Enemy");
        Commands.Run("wait 0.1");
        Assert.True(Run.Player.frozen);
        // An enemy met without protection freezes the player and counts one hit.
        Assert.Equal(1, Run.Gameplay.hitEnemy);

        Assert.True(Run.Until(() => Run.SaveMe != null, 10f));
        // When save-me appears, the player must still be above the floor recycler.
        Assert.True(Run.Player.transform.position.y > GameObject.Find("FLOOR RECYCLER").transform.position.y);
    }

    [Fact]
    public void AShieldDestroysTheEnemyInsteadOfStoppingThePlayer()
    {
        Run.Start(save => Run.Pool(11, 0));
        Commands.Run("wait 1");
        Run.Meet('?', "Shield");
        Commands.Run("wait 0.02");
        // The shield is picked up first and given 0.02 s to take effect before the enemy is met.
        var enemy = Run.Meet('S', "Enemy");
        Commands.Run("wait 0.02");

        Assert.False(enemy.activeSelf);
        Assert.False(Run.Player.frozen);
        // The enemy is deactivated, the player keeps moving and one destroyed obstacle is counted.
        Assert.Equal(1, Run.Gameplay.obstacleDestroyed);
    }

    /// <summary>A run whose power-ups are all of one kind, with the player put on the first of them.</summary>
    static Rigidbody2D PickUp(int powerUpID, string tag)
    {
        // Each call boots and starts a new run, so one power-up's effects do not carry into the
        // next check.
        Run.Start(save => Run.Pool(powerUpID, 0));
        Commands.Run("wait 1");
        Run.Player.transform.position = new Vector3(3f, Run.Player.transform.position.y, 0f); // beside the layouts' coins
        Run.Meet('?', tag);
        Commands.Run("wait 0.1");
        return Run.Player.GetComponent<Rigidbody2D>();
    }

    [Fact]
    public void TheRocketMagnetUmbrellaAndBalloonActOnTheRun()
    {
        var body = PickUp(0, "Turbo");
        // Power-up 0 pushes the player up at over 20 units per second, and an enemy met while
        // boosting is deactivated without freezing the player.
        Assert.True(Run.Player.boosting && body.velocity.y > 20f);
        var enemy = Run.Meet('S', "Enemy");
        Commands.Run("wait 0.02");
        Assert.False(enemy.activeSelf);
        Assert.False(Run.Player.frozen);

        body = PickUp(8, "Magnet");
        // A coin 2.5 units to the side must come within 2 units after 0.1 s, so the magnet pulls
        // it in.
        var coin = Scenes.Get<GameObject>(Run.Gameplay, "coinPrefab").Spawn(body.transform.position + new Vector3(2.5f, 0f, 0f));
        Commands.Run("wait 0.1");
        Assert.True(Vector3.Distance(coin.transform.position, body.transform.position) < 2f);

        body = PickUp(14, "Umbrella");
        // A fall of 10 units per second is set by hand; the umbrella must slow it within 0.2 s.
        body.velocity = new Vector2(0f, -10f);
        Commands.Run("wait 0.2");
        Assert.True(body.velocity.y > -10f);

        // Power-up 3 is also tagged Turbo, and it boosts with the balloon equipment shown.
        body = PickUp(3, "Turbo");
        Assert.True(Run.Player.boosting && body.velocity.y > 0f);
        Assert.True(Scenes.Get<GameObject>(Run.Player, "balloonEquip").activeSelf);
    }

    [Fact]
    public void APooledPickupActsAsItsNewTypeForBasePlusUpgradeTime()
    {
        Run.Start(save => Run.Pool(0, 0));
        Commands.Run("wait 1");
        var rocket = Run.Meet('?', "Turbo");
        // The rocket is recycled and the pool switched to a level 1 magnet; the next Meet must
        // reuse the same object, now tagged Magnet.
        Run.Gameplay.RecyclePowerup(rocket);
        Run.Pool(8, 1);
        var magnet = Run.Meet('?', "Magnet");
        Assert.Same(rocket, magnet);
        Run.Gameplay.RecyclePowerup(magnet);
        Assert.Same(magnet, Run.Meet('?', "Magnet"));
        // After two reuses the object still holds a single MagnetPowerup, so reuse does not stack
        // components.
        Assert.Single(magnet.GetComponents<MagnetPowerup>());

        Commands.Run("wait 0.02");
        Run.Player.canControl = false; // nothing else is picked up or hits while the magnet is timed
        float lasted = 0.02f;
        // Counts the magnet's life in 0.02 s steps, starting at 0.02 for the step already waited,
        // until currentMagnet is cleared or 20 s pass.
        for (; Scenes.Get<object>(Run.Player, "currentMagnet") != null && lasted < 20f; lasted += 0.02f) Commands.Run("wait 0.02");
        Assert.False(Run.Player.boosting);
        Assert.InRange(lasted, 9.4f, 9.6f); // magnet: 8 s base + 1.5 s for upgrade level 1
    }
}
