/*
 * Boots the game from scene 0 and checks what the login step leaves behind: the menu scene, the
 * saved server prices, the rate popup driven by the login count, and the save recovered from the
 * server. Tests that change the server's data restore it in a finally block by restarting on an
 * unchanged copy, so later tests see the default data.
 */
using System.Globalization;
using System.Linq;
using UnityEngine;
using Xunit;

public class BootTests
{
    [Fact]
    public void LoginSceneSavesTheServersPricesAndLoadsTheMenu()
    {
        Game.Boot();

        Assert.Equal("MainMenu", Application.loadedLevelName);
        Assert.True(GameObject.Find("MainMenu").activeInHierarchy);
        // Clears the static field behind RalbedorData, so the property has to obtain the data
        // again instead of returning the instance held since the boot.
        Game.Static(typeof(ApplicationModel), "ralbedorData", null);
        var saved = ApplicationModel.RalbedorData;
        Assert.True(saved.PricesReceived);
        Assert.Equal(2500, saved.ItemDataList.First(i => i.Id == 0).CoinPrice);
        Assert.True(saved.InAppDataList.Count > 0);
        Assert.False(Scenes.Named("RatePopup/popChild").activeSelf);
    }

    [Fact]
    public void InAppPricesReadTheSameUnderACommaDecimalLocale()
    {
        var culture = CultureInfo.CurrentCulture;
        // German culture writes decimals with a comma, yet the price must still read as 2.99. The
        // finally block puts the old culture back so later tests are unaffected.
        CultureInfo.CurrentCulture = new CultureInfo("de-DE");
        try
        {
            Game.Boot();
            Assert.Equal(2.99f, ApplicationModel.RalbedorData.InAppDataList.First(i => i.Id == 2).MoneyPrice);
        }
        finally { CultureInfo.CurrentCulture = culture; }
    }

    [Fact]
    public void FourthLoginShowsTheRatePopup()
    {
        // Changes loginCount from 1 to 4 in the server's data before the boot; finally restarts
        // the server on an unchanged copy.
        Game.ServerData(json => json.Replace("\"loginCount\": 1", "\"loginCount\": 4"));
        try
        {
            Game.Boot();
            Assert.Equal(4, ApplicationModel.RalbedorData.LoginCount);
            Assert.True(Scenes.Named("RatePopup/popChild").activeSelf);
        }
        finally { Game.ServerData(json => json); }
    }

    [Fact]
    public void LoginRecoversTheServersSavedCoinsAndOwnedItems()
    {
        // The server now reports 900 coins and owned ids 3, 3, 7 and 13, duplicate included. The
        // asserts expect these ids to become a shield level, an upgrade level for power-up 11, an
        // owned character and an owned scenario.
        Game.ServerData(json => json.Replace("{\"coins\": 250, \"owned\": [0, 6]}", "{\"coins\": 900, \"owned\": [3, 3, 7, 13]}"));
        try
        {
            Game.Boot();
            var save = ApplicationModel.SaveData;
            Assert.Equal(900, save.Coins);
            Assert.Equal(3, save.ShieldLevel);
            Assert.Equal(2, save.PowerUpPool.First(p => p.powerUpID == 11).upgradeLevel);
            Assert.Contains(2, save.OwnedCharacters);
            Assert.Contains(1, save.OwnedScenario);
        }
        finally { Game.ServerData(json => json); }
    }

    [Fact]
    public void InitializerBootReachesTheMenu()
    {
        // Registers the scenes with true for this test only. finally restores the false
        // registration that Game's static constructor uses.
        Scenes.Register(true);
        try
        {
            Game.Boot();
            Assert.Equal("MainMenu", Application.loadedLevelName);
            Assert.True(GameCenterManager.SignedIn);
        }
        finally { Scenes.Register(false); }
    }
}
