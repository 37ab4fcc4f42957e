/*
 * Plays through the shop screens of the menu scene and checks coins and ownership in the save:
 * power-ups, specials, scenarios, characters, coin bundles, rewarded videos, the sale popup, the
 * mini shop, the inventory and the item shop. Coin purchases go through a buy button and then the
 * confirm popup's BuyBtn; when coins are short the coin popup opens instead. A paid bundle is made
 * by marking the next billing purchase as paid, after which the pending item must be confirmed
 * exactly once. Saved() reads storage through a new SaveGame, so asserts on it check what was
 * written, while ApplicationModel.SaveData asserts check memory. Some tests run commands through
 * ShowcaseTests.Run to check the lines they print.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>The shop part of scene 1, played through the start's commands after the boot.</summary>
public class ShopTests
{
    const string Boxes = "SHOP CANVAS/shopScroll/shopBoxContainer/";
    const string Confirm = "CONFIRM CANVAS(Clone)/CONFIRM POPUP/";
    const string Carousel = "SHOP CANVAS/charScroll/";
    const string Mini = "SHOP CANVAS/miniShopPopup/miniShopContainer/MINI SHOP BOX(Clone)";

    /// <summary>
    /// This method shadows the Run class inside ShopTests, which is why the run helpers below are
    /// reached as global::Run.
    /// </summary>
    static void Run(params string[] lines) { foreach (var line in lines) Commands.Run(line); }
    static string Text(string path) { return GameObject.Find(path).GetComponent<Text>().text; }
    /// <summary>
    /// A new SaveGame loads from storage, so its values are the saved ones, not the in-memory
    /// SaveData.
    /// </summary>
    static SaveData Saved() { return new SaveGame<SaveData>(null).Load(); }
    static ShopItemListing Listing() { return Resources.Load<ShopItemListing>("CebolaJumpShopListing"); }

    static void Boot(int coins)
    {
        Game.Boot();
        // Set after the boot, in memory only, so the shop sees this amount.
        ApplicationModel.SaveData.Coins = coins;
    }

    [Fact]
    public void ShopOpensWithTheSavesCoins()
    {
        Game.Boot();
        Run("click MainMenu/btnShop");
        // A freshly booted save holds 250 coins.
        Assert.Equal("250", Text("SHOP CANVAS/userCoins"));
    }

    [Fact]
    public void BuyingAPowerUpTakesItsPriceAndRaisesItsLevel()
    {
        Boot(20000);
        int level = ApplicationModel.SaveData.PowerUpPool.First(p => p.powerUpID == 0).upgradeLevel;
        Run("click MainMenu/btnShop", "click SHOP CANVAS/shopTabsParent/btnPOWERUPS");
        // The price is read from the shown text, so the assert follows whatever the listing and
        // server set.
        int price = int.Parse(Text(Boxes + "PU SHOP BOX(Clone)/itemPrice"));
        var printed = ShowcaseTests.Run("click " + Boxes + "PU SHOP BOX(Clone)/buyBtn", "click " + Confirm + "BuyBtn", "wait 0.1");
        Assert.Equal(20000 - price, Saved().Coins);
        Assert.Equal(level + 1, Saved().PowerUpPool.First(p => p.powerUpID == 0).upgradeLevel);
        Assert.Contains("cid=6 item purchase", printed);
        Assert.Contains("iid=0 pid=10", printed); // the rocket, at the coin price id the server gave
    }

    [Fact]
    public void TooFewCoinsOpenTheCoinPopupInstead()
    {
        Boot(10);
        // 10 coins are too few for the power-up, so the buy click must open the coin popup and no
        // confirmation.
        Run("click MainMenu/btnShop", "click SHOP CANVAS/shopTabsParent/btnPOWERUPS", "click " + Boxes + "PU SHOP BOX(Clone)/buyBtn");
        Assert.NotNull(GameObject.Find("COIN POPUP/popChild"));
        Assert.Null(GameObject.Find("CONFIRM CANVAS(Clone)"));
    }

    [Fact]
    public void ASpecialItemAddsBunnies()
    {
        Boot(20000);
        int bunnies = ApplicationModel.SaveData.CurrentBunnies;
        var bunny = Listing().SpecialItens[0];
        Run("click MainMenu/btnShop", "click SHOP CANVAS/shopTabsParent/btnSPECIAL",
            "click " + Boxes + "SPECIAL SHOP BOX(Clone)/buyBtn", "click " + Confirm + "BuyBtn");
        Assert.Equal(bunnies + bunny.quantity, Saved().CurrentBunnies);
        // The price is cast to int before the subtraction, since the save holds coins as an int.
        Assert.Equal(20000 - (int)bunny.standardItemPrice, Saved().Coins);
    }

    [Fact]
    public void AScenarioBoughtIsOwnedAndSelectedInTheSave()
    {
        Boot(20000);
        Run("click SCENARIO CAROUSEL/btnNext");
        var carousel = GameObject.Find("SCENARIO CAROUSEL");
        carousel.SetActive(false); // hidden in the middle of the fade, then shown again
        carousel.SetActive(true);
        // The second Next after the hidden-and-shown carousel must still move to scenario 2.
        Run("wait 0.5", "click SCENARIO CAROUSEL/btnNext", "wait 0.5", "click SCENARIO CAROUSEL/buyButton", "click " + Confirm + "BuyBtn");
        Assert.Equal(2, Saved().CurrentScenario);
        Assert.Contains(2, Saved().OwnedScenario);
        // GetComponentsInChildren with false returns only active renderers, so only scenario 2's
        // picture may show.
        Assert.Equal(new[] { "Scenario2" }, carousel.transform.Find("Scenery").GetComponentsInChildren<SpriteRenderer>(false).Select(r => r.name));
        // Once the scenario is owned, its buy button is gone.
        Assert.Null(GameObject.Find("SCENARIO CAROUSEL/buyButton"));
    }

    [Fact]
    public void TheRewardedVideoAddsItsCoins()
    {
        Game.Boot();
        int coins = ApplicationModel.SaveData.Coins;
        var printed = ShowcaseTests.Run("click MainMenu/btnFreeCoins", "click REWARD POPUP/RewardPopup/watchVideoBtn", "wait 0.2");
        Assert.Equal(coins + ApplicationModel.VIDEO_REWARD, Saved().Coins);
        Assert.Contains("cid=5 ad feedback", printed);
        Assert.Contains("aid=5 sta=Video Rewarded", printed);
    }

    [Fact]
    public void ACoinBundleEndsUnpaidAndGrantsNothing()
    {
        Game.Boot();
        int coins = ApplicationModel.SaveData.Coins;
        Run("click MainMenu/btnShop", "click SHOP CANVAS/shopTabsParent/btnCOINS",
            "click COIN POPUP/popChild/shopBoxContainer/CoinShopBox(Clone)/buyBtn", "wait 1");
        // While the bundle stays unpaid, the coin popup shows the same text as the store's waiting
        // screen.
        Assert.Equal(Text("IapManager/StoreWaiter/loadingText"), Text("COIN POPUP/popChild/purchaseText"));
        Assert.Equal(RALBEDOR.Translations.ResourcesManager.GetString(301), Text("IapManager/StoreWaiter/loadingText"));
        Assert.Equal(coins, ApplicationModel.SaveData.Coins);
    }

    [Fact]
    public void BackFromTheCoinsTabReturnsToTheTabs()
    {
        Game.Boot();
        Run("click MainMenu/btnShop", "click SHOP CANVAS/shopTabsParent/btnCOINS",
            "click COIN POPUP/popChild/shopBoxContainer/CoinShopBox(Clone)/buyBtn", "wait 1", "click COIN POPUP/popChild/backButton");
        Assert.Null(GameObject.Find("COIN POPUP/popChild"));
        Assert.NotNull(GameObject.Find("SHOP CANVAS/shopTabsParent"));
        Assert.Equal("250", Text("SHOP CANVAS/userCoins"));
    }

    [Fact]
    public void TheShopsVideoButtonShowsOnlyWhenARewardedVideoIsFetched()
    {
        Game.Boot();
        // The video is first watched from the reward popup, so the shop's video button is hidden
        // at first; going back to the menu and into power-ups again brings it back.
        Run("click MainMenu/btnFreeCoins", "click REWARD POPUP/RewardPopup/watchVideoBtn", "wait 0.2", "click REWARD POPUP/btnClose",
            "click MainMenu/btnShop", "click SHOP CANVAS/shopTabsParent/btnPOWERUPS");
        Assert.Null(GameObject.Find("SHOP CANVAS/watchVideoAdBtn"));
        int coins = ApplicationModel.SaveData.Coins;
        Run("click SHOP CANVAS/menuButton", "click SHOP CANVAS/shopTabsParent/btnPOWERUPS", "click SHOP CANVAS/watchVideoAdBtn", "wait 0.2");
        Assert.Equal(coins + 200, Saved().Coins);
    }

    [Fact]
    public void APaidBundleBuysThePendingItemAfterTheCoinPopupCloses()
    {
        Boot(10);
        Run("click MainMenu/btnShop", "click SHOP CANVAS/shopTabsParent/btnPOWERUPS", "click " + Boxes + "PU SHOP BOX(Clone)/buyBtn");
        // Marks the next billing purchase as paid before the bundle is clicked.
        OnePF.OpenIAB.TestSetNextPurchasePaid(true);
        Run("click COIN POPUP/popChild/shopBoxContainer/CoinShopBox(Clone)#" + Listing().CoinBundleItens.Length + "/buyBtn", "wait 1", "click COIN POPUP/popChild/backButton");
        Assert.True(ApplicationModel.SaveData.Coins > 10);
        // FindObjectsOfTypeAll includes inactive objects, so Single asserts that exactly one
        // confirmation exists for the pending item.
        Assert.Single(Resources.FindObjectsOfTypeAll<ConfirmPopUp>());
    }

    [Fact]
    public void TheSalePopupSellsTheItemOfTheDayAtItsDiscount()
    {
        Boot(20000);
        Run("click MainMenu/IOTDButton");
        Assert.Equal("2500", Text("SALE POPUP/SalePopUp/oldPriceText"));
        // The item of the day costs 2450 instead of 2500, and the discounted price is the one
        // taken.
        Assert.Equal("2450", Text("SALE POPUP/SalePopUp/newPriceText"));
        Run("click SALE POPUP/SalePopUp/buyButton", "click " + Confirm + "BuyBtn");
        Assert.Equal(20000 - 2450, Saved().Coins);
        Assert.Null(GameObject.Find("SALE POPUP"));
    }

    [Fact]
    public void ASpecialItemOnSaleIsBoughtAsASpecial()
    {
        Boot(20000);
        var bunny = Listing().SpecialItens[0];
        // Setting the item of the day to the bunny's server id puts a special item on sale.
        ApplicationModel.RalbedorData.IOTD_ID = bunny.serverID;
        int bunnies = ApplicationModel.SaveData.CurrentBunnies;
        Run("click MainMenu/IOTDButton", "click SALE POPUP/SalePopUp/buyButton", "click " + Confirm + "BuyBtn");
        Assert.Equal(bunnies + bunny.quantity, Saved().CurrentBunnies);
    }

    [Fact]
    public void ClosingTheCoinPopupAfterAPaidBundleConfirmsTheSaleOnce()
    {
        Boot(10);
        Run("click MainMenu/IOTDButton", "click SALE POPUP/SalePopUp/buyButton");
        OnePF.OpenIAB.TestSetNextPurchasePaid(true);
        Run("click COIN POPUP/popChild/shopBoxContainer/CoinShopBox(Clone)#" + Listing().CoinBundleItens.Length + "/buyBtn", "wait 1", "click COIN POPUP/popChild/closeBtn");
        Assert.Single(Resources.FindObjectsOfTypeAll<ConfirmPopUp>());
    }

    [Fact]
    public void BackFromTheCoinPopupRunsItsCallbackOnceHoweverOftenTheShopOpenedIt()
    {
        Boot(10);
        // The coin popup is opened twice from the shop before the sale opens it, so a callback
        // kept from each opening would confirm more than once.
        Run("click MainMenu/btnShop", "click SHOP CANVAS/shopTabsParent/btnCOINS", "click COIN POPUP/popChild/backButton",
            "click SHOP CANVAS/shopTabsParent/btnCOINS", "click COIN POPUP/popChild/backButton", "click SHOP CANVAS/btnClose",
            "click MainMenu/IOTDButton", "click SALE POPUP/SalePopUp/buyButton");
        OnePF.OpenIAB.TestSetNextPurchasePaid(true);
        Run("click COIN POPUP/popChild/shopBoxContainer/CoinShopBox(Clone)#" + Listing().CoinBundleItens.Length + "/buyBtn", "wait 1", "click COIN POPUP/popChild/backButton");
        Assert.Single(Resources.FindObjectsOfTypeAll<ConfirmPopUp>());
    }

    [Fact]
    public void TheCoinPopupAnswersOnlyTheScreenThatOpenedItAndOnlyWhileItShows()
    {
        Game.Boot();
        // A character is clicked after the shop's coin popup closed, and the quit popup is opened;
        // neither may change the current character.
        Run("click MainMenu/btnShop", "click SHOP CANVAS/shopTabsParent/btnCOINS", "click COIN POPUP/popChild/backButton",
            "click SHOP CANVAS/shopTabsParent/btnCHARACTERS", "wait 1", "click " + Carousel + "content/CHAR SHOP BOX(Clone)#4/itemIcon", "wait 1",
            "click SHOP CANVAS/btnClose", "key Escape");
        Assert.Equal(0, ApplicationModel.SaveData.CurrentCharacter);
        // Closing the coin popup opened by the sale must not act for the shop either.
        Run("click QUIT POPUP/popChild/noBtn", "click MainMenu/IOTDButton", "click SALE POPUP/SalePopUp/buyButton", "click COIN POPUP/popChild/closeBtn");
        Assert.Equal(0, ApplicationModel.SaveData.CurrentCharacter);
    }

    [Fact]
    public void AnOwnedCharacterSelectedChangesThePlayerAndTheBackground()
    {
        Game.Boot();
        // A tap on a character while the carousel still moves to another one ends at the last tapped.
        Run("click MainMenu/btnCharacter", "wait 1", "click " + Carousel + "content/CHAR SHOP BOX(Clone)#5/itemIcon", "wait 0.1",
            "click " + Carousel + "content/CHAR SHOP BOX(Clone)#2/itemIcon", "wait 1");
        // Clone #2 is checked against CharacterItens[1] here and #5 against Character4 below, so
        // the number after # starts at 1.
        Assert.Equal(RALBEDOR.Translations.ResourcesManager.GetString(Listing().CharacterItens[1].itemNameID), Text(Carousel + "itemName"));
        // For an owned character the buy button selects it.
        Run("click " + Carousel + "buyBtn", "wait 1.1");
        Assert.Equal(1, Saved().CurrentCharacter);
        Assert.Equal("Character1(Clone)", global::Run.Player.activeAnim.name);
        Assert.Equal(Listing().CharacterItens[1].charColor, GameObject.Find("Main Camera/BACKGROUND").GetComponent<SpriteRenderer>().color);
    }

    [Fact]
    public void APaidCharacterIsGrantedAndWorn()
    {
        Game.Boot();
        Run("click MainMenu/btnCharacter", "wait 1", "click " + Carousel + "content/CHAR SHOP BOX(Clone)#5/itemIcon", "wait 1");
        OnePF.OpenIAB.TestSetNextPurchasePaid(true);
        Run("click " + Carousel + "buyBtn", "wait 1");
        Assert.Contains(4, Saved().OwnedCharacters);
        Assert.Equal("Character4(Clone)", global::Run.Player.activeAnim.name);
    }

    [Fact]
    public void TheMiniShopAfterAGameBuysWithoutConfirmation()
    {
        global::Run.Start(data => { data.ShowSaveTutorial = false; data.CurrentBunnies = 0; data.Coins = 20000; });
        // Set to the value at which the next return to the menu shows the mini shop.
        ApplicationModel.miniShopShown = 3;
        Assert.True(global::Run.Until(() => Scenes.Named("RESULTS SCREEN").activeSelf, 300f));
        Run("click RESULTS SCREEN/btnClose", "wait 1");
        int coins = ApplicationModel.SaveData.Coins, price = int.Parse(Text(Mini + "/itemPrice"));
        Run("click " + Mini + "/buyBtn");
        Assert.Equal(coins - price, Saved().Coins);
        // A mini shop purchase closes the shop canvas and opens no confirmation.
        Assert.False(Scenes.Named("SHOP CANVAS").activeSelf);
        Assert.Null(GameObject.Find("CONFIRM CANVAS(Clone)"));
    }

    [Fact]
    public void TheMiniShopKeepsItsItemsAfterThePaidCoinPopupCloses()
    {
        global::Run.Start(data => { data.ShowSaveTutorial = false; data.CurrentBunnies = 0; data.Coins = 0; });
        ApplicationModel.miniShopShown = 3;
        Assert.True(global::Run.Until(() => Scenes.Named("RESULTS SCREEN").activeSelf, 300f));
        // 0 coins make the mini shop's buy click open the coin popup.
        Run("click RESULTS SCREEN/btnClose", "wait 1", "click " + Mini + "/buyBtn");
        OnePF.OpenIAB.TestSetNextPurchasePaid(true);
        Run("click COIN POPUP/popChild/shopBoxContainer/CoinShopBox(Clone)#" + Listing().CoinBundleItens.Length + "/buyBtn", "wait 1",
            "click COIN POPUP/popChild/closeBtn");
        int coins = ApplicationModel.SaveData.Coins;
        // The price is read again after the coin popup closes, so the mini shop must still hold
        // its item.
        int price = int.Parse(Text(Mini + "/itemPrice"));
        Run("click " + Mini + "/buyBtn");
        Assert.Equal(coins - price, Saved().Coins);
    }

    [Fact]
    public void TheInventoryCountsOwnedPowerUpsAndSwitchesToAnOwnedCharacter()
    {
        Game.Boot();
        ApplicationModel.SaveData.OwnedCharacters = new System.Collections.Generic.List<int> { 0, 1, 2 };
        int changes = 0;
        System.Action counted = () => changes++;
        // Counts background colour changes; the finally block unsubscribes it.
        BackgroundColorManager.ChangeColor += counted;
        var listing = Listing();
        var order = listing.CharacterItens;
        try
        {
            Run("click MainMenu/btnInventory");
            // Each power-up line must end in x 1.
            Assert.All(Commands.Texts("INVENTORY/powerupContainer"), t => Assert.EndsWith("x 1", t));
            Run("click INVENTORY/characterContainer/INVENTORY ITEM(Clone)#3/equipBtn", "click INVENTORY/characterContainer/INVENTORY ITEM(Clone)#2/equipBtn");
            Assert.Equal(1, ApplicationModel.SaveData.CurrentCharacter);
            Assert.Equal(2, changes); // one switch a click
            // A listing whose characters are not in the order of their ids.
            listing.CharacterItens = order.Reverse().ToArray();
            Run("click INVENTORY/btnClose", "click MainMenu/btnInventory", "click INVENTORY/characterContainer/INVENTORY ITEM(Clone)#3/equipBtn");
            // After reversing, the third item equips character 0, so equipping follows the
            // character's id, not its place in the listing.
            Assert.Equal(0, ApplicationModel.SaveData.CurrentCharacter);
        }
        finally
        {
            BackgroundColorManager.ChangeColor -= counted;
            // Puts the listing's order back for tests that load it later.
            listing.CharacterItens = order;
        }
    }

    [Fact]
    public void TheItemShopBuysACoinItemAfterItsConfirmation()
    {
        Game.Boot();
        int coins = ApplicationModel.SaveData.Coins;
        Run("click MainMenu/btnItemShop", "click Bush");
        // Clicking an item takes no coins until its confirmation.
        Assert.Equal(coins, ApplicationModel.SaveData.Coins);
        Run("click ITEM SHOP/ConfirmationMessage/btnYes");
        // The item costs 150 coins, and the new total must be saved.
        Assert.Equal(coins - 150, Saved().Coins);
    }
}
