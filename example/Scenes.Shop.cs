/*
 * Builds the shop side of the scene in two steps sharing three static fields. BuildShop loads one
 * shop listing, makes one confirm popup prefab from it, and hands both to the shop canvas, the
 * sale popup and the scenario carousel. It then adds the reward, inventory and no-money popups,
 * the item shop, and the menu buttons that open them, so the menu field must already be built.
 * WireShop runs later, once the coin bundle popup and the IapManager exist, and fills the
 * references on the objects BuildShop kept.
 */
using System.Linq;
using Cydenex.Responsibility;
using RALBEDOR.Translations;
using TouchScript.Gestures;
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
    /// <summary>
    /// Held between BuildShop and WireShop; WireShop writes into all three, so it must run after
    /// BuildShop or they are still null.
    /// </summary>
    static ShopScreenManager shop;
    static SalePopUp sale;
    static StoreWaiter itemShopWaiter;

    /// <summary>The shop canvas (tabs, lists, character carousel, mini shop), its confirm popup prefab, the sale,
    /// reward, inventory and no-money popups, the scenario carousel, the generic item shop, and the menu's buttons
    /// that open them. The coin popup is the gameplay part's.</summary>
    static partial void BuildShop()
    {
        // The same listing and confirm canvas reach the shop canvas, the sale popup and the
        // scenario carousel. ConfirmPrefab must run before ShopCanvas, which stores its result.
        var listing = Resources.Load<ShopItemListing>("CebolaJumpShopListing");
        var confirm = ConfirmPrefab(listing);
        shop = ShopCanvas(listing, confirm);

        // Popup returns its root already inactive, so everything built under it stays hidden until
        // a button turns that root on.
        var reward = Popup("REWARD POPUP");
        var rewardPopup = Add<RewardPopup>(Obj("RewardPopup", reward.transform));
        Set(rewardPopup, "shopManager", shop);
        // The reward popup and the shop point at each other.
        Set(shop, "rewardWindow", rewardPopup);
        Caption(Get<Button>(rewardPopup, "watchVideoBtn").gameObject, "WATCH VIDEO");
        Get<Text>(rewardPopup, "boxText").text = "Watch a video to earn coins";
        Get<Text>(rewardPopup, "feedbackText").text = "You earned";
        var counters = Get<GameObject>(rewardPopup, "coinCounters").transform;
        // The three counter texts are grouped under the coinCounters object.
        foreach (var field in new[] { "curCoins", "earnCoins", "resultCoins" })
            Get<Text>(rewardPopup, field).transform.SetParent(counters, false);
        var closeReward = Obj("btnClose", reward.transform);
        Caption(closeReward, "X");
        // Close hides the outer root, not the RewardPopup child, the same object the free coins
        // button shows.
        OnClick(closeReward, () => reward.SetActive(false));
        Use(menu, "rewardVideoPopup", reward);

        var banner = Add<RewardEvents>(Obj("REWARD BANNER"));
        Add<TapGesture>(banner.gameObject);
        Add<Animator>(banner.gameObject);
        var bannerText = Add<TextMesh>(Obj("earnedCoinsTxt", banner.transform));
        // The text holds a format pattern with one slot after the plus sign.
        bannerText.text = "+{0}";
        Set(banner, "earnedCoinsTxt", bannerText);
        Use(banner, "part", Obj("CoinParticles", banner.transform));
        // The particles start hidden.
        Get<GameObject>(banner, "part").SetActive(false);

        var saleRoot = Popup("SALE POPUP");
        sale = Add<SalePopUp>(Obj("SalePopUp", saleRoot.transform));
        Set(sale, "shopListing", listing);
        Set(sale, "confirmPrefab", confirm);
        Caption(Get<Button>(sale, "CloseBtn").gameObject, "X");
        var saleBuy = Get<Button>(sale, "buyButton").gameObject;
        Caption(saleBuy, "BUY");
        // The coin icon sits inside the buy button, so it moves and hides with it.
        Get<GameObject>(sale, "coinIconBtn").transform.SetParent(saleBuy.transform, false);

        var inventory = Popup("INVENTORY");
        var inv = Add<InventoryScreenManager>(inventory);
        Set(inv, "shopListing", listing);
        var item = Engine.Prefab("INVENTORY ITEM", typeof(InventoryItem)).GetComponent<InventoryItem>();
        // The equip button gets an Image so it has a graphic to show.
        Add<Image>(item.equipBtn.gameObject);
        Caption(item.equipBtn.gameObject, "Use");
        Set(inv, "inventoryItemPrefab", item);
        var closeInventory = Obj("btnClose", inventory.transform);
        Caption(closeInventory, "X");
        OnClick(closeInventory, () => inventory.SetActive(false));

        var noMoney = Popup("NO MONEY POPUP");
        // The close control is a ReleaseGesture rather than a Button, and NoMoneyScreen holds that
        // gesture.
        var close = Add<ReleaseGesture>(Obj("btnClose", noMoney.transform));
        Set(Add<NoMoneyScreen>(noMoney), "btnClose", close);
        // The caption goes on the popup root itself, beside the close control.
        Caption(noMoney, "Not enough coins!");

        ScenarioCarousel(listing, confirm);
        ItemShop();

        // The menu's buttons: analytics handler and the screen they open.
        var menuT = menu.transform;
        // Each menu button gets listeners in this order: the menu's handler first, then the lambda
        // that shows its screen. The free coins and inventory buttons have only the lambda.
        var btnShop = Obj("btnShop", menuT);
        Caption(btnShop, "SHOP");
        OnClick(btnShop, menu.Shop_Click);
        OnClick(btnShop, () => shop.gameObject.SetActive(true));
        var iotd = Get<Button>(menu, "IOTDButton").gameObject;
        Caption(iotd, "SPECIAL OFFER");
        OnClick(iotd, menu.IOTD_Click);
        OnClick(iotd, () => saleRoot.SetActive(true));
        var btnCharacter = Obj("btnCharacter", menuT);
        Caption(btnCharacter, "CHARACTERS");
        OnClick(btnCharacter, menu.ChangeCharacter_Click);
        // The shop is switched on before OpenCharacterScreen is called, so the character screen
        // opens on an active canvas.
        OnClick(btnCharacter, () => { shop.gameObject.SetActive(true); shop.OpenCharacterScreen(); });
        var btnFreeCoins = Obj("btnFreeCoins", menuT);
        Caption(btnFreeCoins, "FREE COINS");
        OnClick(btnFreeCoins, () => reward.SetActive(true));
        // The menu's message of the shop tutorial, which the tutorial's purchase hides.
        var samson = Obj("Samson Tutorial Message", menuT);
        Caption(samson, "Buy bunnies in the shop!");
        // TutorialGOEnabler with enableDuringShop shows this message during the shop tutorial.
        Set(Add<TutorialGOEnabler>(samson), "enableDuringShop", true);
        var btnInventory = Obj("btnInventory", menuT);
        Caption(btnInventory, "INVENTORY");
        OnClick(btnInventory, () => inventory.SetActive(true));
    }

    /// <summary>References to objects other parts build: the coin popup (gameplay) and the store (scene 0).</summary>
    static partial void WireShop()
    {
        // First throws if no CoinBundlePopUp is found; FindObjectsOfTypeAll also returns inactive
        // objects. That popup's Canvas is used as the coin popup prefab for both the shop and the
        // sale.
        var coins = Resources.FindObjectsOfTypeAll<CoinBundlePopUp>().First().GetComponent<Canvas>();
        Set(shop, "coinPopUpPrefab", coins);
        Set(sale, "coinBundlePrefab", coins);
        // FirstOrDefault leaves iapManager null when no IapManager exists, instead of throwing.
        Set(itemShopWaiter, "iapManager", Resources.FindObjectsOfTypeAll<IapManager>().FirstOrDefault());
    }

    /// <summary>"SHOP CANVAS": the tab panel, the box lists, the character carousel, the mini shop and the tutorial arrows.</summary>
    static ShopScreenManager ShopCanvas(ShopItemListing listing, Canvas confirm)
    {
        var root = Obj("SHOP CANVAS");
        Add<Canvas>(root);
        var s = Add<ShopScreenManager>(root);
        // shopListing is set directly, while the other fields go through Set.
        s.shopListing = listing;
        Set(s, "confirmPrefab", confirm);
        Set(s, "puShopBoxPrefab", BoxPrefab<ShopBox>("PU SHOP BOX"));
        Set(s, "miniShopBoxPrefab", BoxPrefab<ShopBox>("MINI SHOP BOX"));
        Set(s, "specialShopBoxPrefab", BoxPrefab<SpecialShopBox>("SPECIAL SHOP BOX"));
        Set(s, "charShopBoxPrefab", BoxPrefab<CharShopBox>("CHAR SHOP BOX"));
        s.loading.text = "Loading...";

        var tabs = Get<GameObject>(s, "shopTabsParent");
        // Object names drop the spaces, so "POWER UPS" becomes btnPOWERUPS.
        foreach (var tab in new[] { "POWER UPS", "CHARACTERS", "SPECIAL", "COINS" })
            Caption(Add<Button>(Obj("btn" + tab.Replace(" ", ""), tabs.transform)).gameObject, tab);
        var closeShop = Obj("btnClose", root.transform);
        Caption(closeShop, "X");
        OnClick(closeShop, () => root.SetActive(false));

        var shopScroll = Get<GameObject>(s, "shopScroll");
        Get<GameObject>(s, "shopBoxContainer").transform.SetParent(shopScroll.transform, false);
        // charScroll is made with a RectTransform before the carousel component is added. The
        // ScrollRect read next must be on charScroll once CharacterScreenScrollController is
        // added, and its content is pointed at the child made here.
        var charScroll = new GameObject("charScroll", typeof(RectTransform));
        charScroll.transform.SetParent(root.transform, false);
        var content = new GameObject("content", typeof(RectTransform));
        content.transform.SetParent(charScroll.transform, false);
        var carousel = Add<CharacterScreenScrollController>(charScroll);
        charScroll.GetComponent<ScrollRect>().content = (RectTransform)content.transform;
        Set(carousel, "shopManager", s);
        var carouselBuy = Get<Button>(carousel, "buyBtn").gameObject;
        // The buy caption is created empty.
        Caption(carouselBuy, "");
        OnClick(carouselBuy, carousel.Buy_Click);
        Use(s, "charScroll", charScroll);
        Use(s, "charBoxContainer", content);
        Set(s, "charScrollController", carousel);

        // The back button of a list: the scene turns the lists off and the tab panel on.
        var back = Get<Button>(s, "menuButton").gameObject;
        Caption(back, "");
        OnClick(back, s.BackToMenu_Click);
        // After the shop's own handler, the scene hides both lists and this back button and shows
        // the tab panel again.
        OnClick(back, () => { shopScroll.SetActive(false); charScroll.SetActive(false); back.SetActive(false); tabs.SetActive(true); });
        Caption(Get<Button>(s, "restoreBtn").gameObject, "RESTORE");
        var watch = Get<Button>(s, "watchVideoAdBtn").gameObject;
        Caption(watch, "FREE COINS");
        OnClick(watch, s.WatchVideo);

        var mini = Get<GameObject>(s, "miniShopPopup");
        Get<GameObject>(s, "miniShopContainer").transform.SetParent(mini.transform, false);
        // PostgameShopPopup receives the tab panel and the shop's main close button as the
        // elements it closes.
        Set(Add<PostgameShopPopup>(mini), "elementsToClose", new[] { tabs, closeShop });
        var closeMini = Obj("btnClose", mini.transform);
        Caption(closeMini, "X");
        // The mini shop's close button hides the whole shop canvas, not just the mini popup.
        OnClick(closeMini, () => root.SetActive(false));
        mini.SetActive(false);

        Get<GameObject>(s, "shopTutoArrow").name = "Special Shop Tuto Arrow";
        var tutoPopup = Get<GameObject>(s, "charTutoPopup");
        Caption(tutoPopup, "Choose your character!");
        OnClick(tutoPopup, () => tutoPopup.SetActive(false));
        // The three tutorial arrows and the character tutorial popup start hidden. The popup also
        // hides itself when clicked.
        foreach (var field in new[] { "mainPanelTutoArrow", "shopTutoArrow", "charTutoArrow", "charTutoPopup" })
            Get<GameObject>(s, field).SetActive(false);
        // The shop canvas starts off; the menu's shop and character buttons turn it on.
        root.SetActive(false);
        return s;
    }

    /// <summary>A shop box prefab: its texts, icons, the gauge under its own frame and the buy button's label.</summary>
    static T BoxPrefab<T>(string name) where T : ShopBox
    {
        // The prefab is made with an Image and T. The fields used below (icon, buy button, lock
        // icon and gauge) are read straight after it is made.
        var box = Engine.Prefab(name, typeof(Image), typeof(T)).GetComponent<T>();
        Add<Button>(box.itemIcon.gameObject);
        Caption(box.buyBtn.gameObject, "");
        box.lockIcon.gameObject.SetActive(false);
        // The timer gauge moves under a new child named gauge, inside the box's own frame.
        box.timerGauge.transform.SetParent(Obj("gauge", box.transform).transform, false);
        // The as-cast is null for plain ShopBox and CharShopBox, so only SpecialShopBox gets the
        // bunnies group and the two backgrounds.
        var special = box as SpecialShopBox;
        if (special != null)
        {
            special.currentBunnies.transform.SetParent(Obj("bunnies", box.transform).transform, false);
            special.standardBG = Resources.Load<Sprite>("standardBG");
            special.yellowBG = Resources.Load<Sprite>("yellowBG");
        }
        return box;
    }

    /// <summary>The confirm popup prefab: a canvas with its child "CONFIRM POPUP".</summary>
    static Canvas ConfirmPrefab(ShopItemListing listing)
    {
        var canvas = Engine.Prefab("CONFIRM CANVAS", typeof(Canvas)).GetComponent<Canvas>();
        var popup = Add<ConfirmPopUp>(Obj("CONFIRM POPUP", canvas.transform));
        // The popup's parentCanvas is the prefab canvas itself, its direct parent.
        Use(popup, "parentCanvas", canvas.gameObject);
        Set(popup, "shopListing", listing);
        // The success text is translated through ResourceText with id 30, while the three buttons
        // keep fixed English captions.
        Set(Add<ResourceText>(Get<Text>(popup, "success").gameObject), "id", 30);
        Caption(Get<Button>(popup, "BuyBtn").gameObject, "BUY");
        Caption(Get<Button>(popup, "CancelBtn").gameObject, "CANCEL");
        Caption(Get<Button>(popup, "OkBtn").gameObject, "OK");
        return canvas;
    }

    /// <summary>The scenario carousel: the six sceneries, previous and next, and the select or unlock button.</summary>
    static void ScenarioCarousel(ShopItemListing listing, Canvas confirm)
    {
        var root = Obj("SCENARIO CAROUSEL");
        Add<Canvas>(root);
        var carousel = Add<ScenarioController>(root);
        Set(carousel, "shopListing", listing);
        Set(carousel, "confirmPrefab", confirm);
        var scenery = Obj("Scenery", root.transform).transform;
        // Range(0, 6) gives Scenario0 to Scenario5, each drawing the sprite resource of the same
        // index, such as scenario3 for i = 3.
        Set(carousel, "scenarioList", Enumerable.Range(0, 6).Select(i =>
        {
            var go = Obj("Scenario" + i, scenery);
            Add<SpriteRenderer>(go).sprite = Resources.Load<Sprite>("scenario" + i);
            return go;
        }).ToArray());
        var buy = Get<Button>(carousel, "buyButton").transform;
        // Both texts go under the buy button, which carries either the select or the unlock
        // wording.
        Get<Text>(carousel, "selectScenarioText").transform.SetParent(buy, false);
        Get<Text>(carousel, "unlockScenarioText").transform.SetParent(buy, false);
        Get<Text>(carousel, "selectScenarioText").text = "SELECT";
        Get<Text>(carousel, "unlockScenarioText").text = "UNLOCK";
        var prev = Obj("btnPrev", root.transform);
        Caption(prev, "<");
        OnClick(prev, carousel.PrevScenario);
        var next = Obj("btnNext", root.transform);
        Caption(next, ">");
        OnClick(next, carousel.NextScenario);
    }

    /// <summary>The generic item shop: tabs of toggles, rows of item buttons, its confirmation, message box and store waiter.</summary>
    static void ItemShop()
    {
        var root = Obj("ITEM SHOP");
        var popups = Add<PopUpsManager>(root);
        var shopManager = Add<ShopManager>(Obj("ShopManager", root.transform));
        var toggles = Obj("tabs", shopManager.transform);
        var group = Add<ToggleGroup>(toggles);
        // Range(1, 3) yields 1, 2 and 3, giving toggles Tipo1 to Tipo3 captioned PAGE 1 to PAGE 3.
        // Only Tipo1 starts on, and the shared ToggleGroup lets one tab be on at a time.
        Set(shopManager, "tabs", Enumerable.Range(1, 3).Select(i =>
        {
            var toggle = Add<Toggle>(Obj("Tipo" + i, toggles.transform));
            Caption(toggle.gameObject, "PAGE " + i);
            toggle.group = group;
            toggle.isOn = i == 1;
            return toggle;
        }).ToArray());
        Set(shopManager, "gridRowPrefab", Engine.Prefab("Row", typeof(GridLayoutGroup)).GetComponent<GridLayoutGroup>());
        Set(shopManager, "itemButtonPrefab", Engine.Prefab("ItemButton", typeof(ItemButton)).GetComponent<ItemButton>());
        Set(shopManager, "shopTextPrefab", Engine.Prefab("ShopText", typeof(Text)).GetComponent<Text>());
        var closeShop = Obj("btnClose", shopManager.transform);
        Caption(closeShop, "X");
        OnClick(closeShop, () => shopManager.gameObject.SetActive(false));

        var confirmation = Add<ConfirmationMessage>(Obj("ConfirmationMessage", root.transform));
        Set(confirmation, "shopManager", shopManager);
        Caption(Get<Button>(confirmation, "btnYes").gameObject, "YES");
        Caption(Get<Button>(confirmation, "btnNo").gameObject, "NO");
        var box = Add<MessageBox>(Obj("MessageBox", root.transform));
        var ok = Obj("btnOk", box.transform);
        Caption(ok, "OK");
        OnClick(ok, () => box.gameObject.SetActive(false));
        itemShopWaiter = Add<StoreWaiter>(Obj("StoreWaiter", root.transform));
        Set(shopManager, "confirmationMessage", confirmation);
        Set(shopManager, "storeWaiter", itemShopWaiter);
        // The PopUpsManager gets the three PopUp instances in this order. The store waiter is left
        // out of this list, though it is also deactivated below.
        Set(popups, "instances", new PopUp[] { shopManager, confirmation, box });
        // All four children start inactive while the ITEM SHOP root stays active; the menu's
        // button reaches the shop through ShopManager.Show.
        foreach (var go in new Component[] { shopManager, confirmation, box, itemShopWaiter }) go.gameObject.SetActive(false);

        var open = Obj("btnItemShop", menu.transform);
        Caption(open, "ITEM SHOP");
        OnClick(open, shopManager.Show);
    }

    /// <summary>An inactive popup canvas at the root of the scene.</summary>
    static GameObject Popup(string name)
    {
        // The object is made at the scene root and deactivated before any of its contents are
        // added.
        var go = Obj(name);
        Add<Canvas>(go);
        go.SetActive(false);
        return go;
    }
}
