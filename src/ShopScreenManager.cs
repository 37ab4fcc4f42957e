/*
 * Runs the shop screen. On enable it prepares object pools, hides both scroll views, loads prices
 * when they are missing, applies tutorial state and wires the tab buttons. Picking a tab runs
 * SetupShopList: it clears the pooled boxes, spawns one box per item of that tab through
 * SpawnShopBoxes, and then SetupBuyButtons binds each active buy button. A button can lead to a
 * coin purchase, a store purchase, a character selection or the coin-bundle popup, depending on
 * the item and on the player's coins. In the main shop, currentShopList, shopBoxes and buyButtons
 * are filled in step and share indexes, so a button's index is also its item's index. A post-game
 * mini shop reuses the same lists for two random power ups, and the store callbacks grant
 * products, report them and rebuild the open tab.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using UnityEngine;
using UnityEngine.UI;
using Heyzap;
using RALBEDOR.Translations;

/// <summary>
/// Shop screen manager.
/// This class manages all functionalities in the scene Shop. </summary>
public class ShopScreenManager : MonoBehaviour
{
    #region Fields and Properties
    //==========TOP BAR VARIABLES==========


    /// <summary>
    /// The current tab.
    /// </summary>
    public int currentTab;

    /// <summary>
    /// The shop listing.
    /// </summary>
    [SerializeField]
    public ShopItemListing shopListing;

    /// <summary>
    /// The shop tabs parent.
    /// </summary>
    [SerializeField]
    private GameObject shopTabsParent;

    /// <summary>
    /// The PU shop box prefab.
    /// </summary>
    [SerializeField]
    private ShopBox puShopBoxPrefab;

    /// <summary>
    /// The char shop box prefab.
    /// </summary>
    [SerializeField]
    private CharShopBox charShopBoxPrefab;

    /// <summary>
    /// The special shop box prefab.
    /// </summary>
    [SerializeField]
    private SpecialShopBox specialShopBoxPrefab;

    /// <summary>
    /// The container for the shop boxes.
    /// </summary>
    [SerializeField]
    private GameObject shopBoxContainer;

    /// <summary>
    /// The container for the character boxes.
    /// </summary>
    [SerializeField]
    private GameObject charBoxContainer;

    /// <summary>
    /// The shop boxes.
    /// </summary>
    private List<ShopBox> shopBoxes;

    /// <summary>
    /// The buy buttons.
    /// </summary>
    private List<Button> buyButtons = new List<Button>();
    /// <summary>
    /// The user coins.
    /// </summary>
    [SerializeField]
    public Text userCoins;
    /// <summary>
    /// The loading.
    /// </summary>
    [SerializeField]
    public Text loading;

    //==========SHOP LIST VARIABLES==========

    /// <summary>
    /// The index of the page.
    /// </summary>
    private int pageIndex;
    /// <summary>
    /// The current shop list.
    /// </summary>
    private List<ShopItem> currentShopList;

    /// <summary>
    /// The shop scroll.
    /// </summary>
    [SerializeField]
    private GameObject shopScroll;

    /// <summary>
    /// The char scroll.
    /// </summary>
    [SerializeField]
    private GameObject charScroll;

    /// <summary>
    /// The char scroll controller.
    /// </summary>
    [SerializeField]
    private CharacterScreenScrollController charScrollController;

    /// <summary>
    /// Is the player purchasing an in app product.
    /// </summary>
    private bool purchasingInApp = false;

    /// <summary>
    /// The confirm prefab.
    /// </summary>
    [SerializeField]
    private Canvas confirmPrefab;

    /// <summary>
    /// The coin popUp prefab.
    /// </summary>
    [SerializeField]
    private Canvas coinPopUpPrefab;

    /// <summary>
    /// The menu button.
    /// </summary>
    [SerializeField]
    private Button menuButton;
    /// <summary>
    /// The pending item purchase ID.
    /// </summary>
    private int pendingItemPurchaseID;
    /// <summary>
    /// The restore button.
    /// </summary>
    [SerializeField]
    private Button restoreBtn;

    /// <summary>
    /// The is restoring.
    /// </summary>
    private bool restoring = false;
    /// <summary>
    /// The current purchase.
    /// </summary>
    private IInAppProduct currentPurchase;

    /// <summary>
    /// The watch video ad button.
    /// </summary>
    [SerializeField]
    private Button watchVideoAdBtn;
    /// <summary>
    /// The reward window.
    /// </summary>
    [SerializeField]
    private RewardPopup rewardWindow;

    /// <summary>
    /// The main panel tuto arrow.
    /// </summary>
    [SerializeField]
    private GameObject mainPanelTutoArrow;

    /// <summary>
    /// The shop tuto arrow.
    /// </summary>
    [SerializeField]
    private GameObject shopTutoArrow;

    /// <summary>
    /// The character tuto arrow.
    /// </summary>
    [SerializeField]
    private GameObject charTutoArrow;
    /// <summary>
    /// The character tuto popup.
    /// </summary>
    [SerializeField]
    private GameObject charTutoPopup;

    /// <summary>
    /// The mini shop popup.
    /// </summary>
    [SerializeField]
    private GameObject miniShopPopup;
    
    /// <summary>
    /// The mini shop container.
    /// </summary>
    [SerializeField]
    private GameObject miniShopContainer;

    /// <summary>
    /// The mini shop box prefab.
    /// </summary>
    [SerializeField]
    private ShopBox miniShopBoxPrefab;

    /// <summary>
    /// The random power ups.
    /// </summary>
    private int[] randomPUs = new int[] { -1, -1 };
    #endregion Fields and Properties

    #region Methods
    /// <summary>
    /// Raises the enable event.
    /// Initializes all variables.
    /// </summary>
    public void OnEnable()
    {
        // Prepares the pool that SpawnShopBoxes takes power-up boxes from. It also starts the box
        // and button lists empty, so the first ClearShopList has nothing stale to recycle.
        ObjectPoolExtensions.CreatePool<ShopBox>(puShopBoxPrefab);
        shopBoxes = new List<ShopBox>();
        buyButtons = new List<Button>();

        // Registers pools for the coin popup canvas and the confirmation canvas before any tab can
        // open.
        ObjectPoolExtensions.CreatePool<Canvas>(coinPopUpPrefab);
        ObjectPoolExtensions.CreatePool<Canvas>(confirmPrefab);


        // The screen opens on the tab chooser: both scroll views are hidden, and so are the
        // back/menu button and the restore button, until a tab is opened.
        shopTabsParent.gameObject.SetActive(true);
        shopScroll.SetActive(false);
        charScroll.SetActive(false);
        menuButton.gameObject.SetActive(false);
        restoreBtn.gameObject.SetActive(false);
        // The listener is added on every enable and removed in OnDisable, so opening and closing
        // the shop repeatedly leaves RestorePurchases bound exactly once.
        restoreBtn.onClick.AddListener(RestorePurchases);

        watchVideoAdBtn.gameObject.SetActive(false);

        // In case the shop is opened without being properly loaded.
        if (!ApplicationModel.RalbedorData.PricesReceived && ApplicationModel.internetEstablished)
        {
			// Prices are missing but a connection exists, so LoadPrices hides the tabs and shows
			// the loading text until both price requests finish. In the other cases, including
			// offline without prices, the loading text is hidden at once.
			StartCoroutine(LoadPrices());
        }
        else
        {
            loading.gameObject.SetActive(false);
        }

        // If players need to pass by the shop tutorial.
        if (ApplicationModel.SaveData.ShowShopTutorial)
        {
            // During the shop tutorial the arrow starts on the main panel. It moves to the shop
            // arrow only when the special tab is opened in tutorial mode in SpawnShopBoxes.
            mainPanelTutoArrow.SetActive(true);
            shopTutoArrow.SetActive(false);
            // The tutorial guarantees at least 500 coins, and the save is written at once. For
            // example, a player with 120 coins is set to 500; a player with 800 keeps 800.
            if (ApplicationModel.SaveData.Coins < 500)
            {
                ApplicationModel.SaveData.Coins = 500;
                SaveGame<SaveData>  gameData = new SaveGame<SaveData>(ApplicationModel.SaveData);
                gameData.Save();
            }
        }

        // If players need to pass by the character tutorial.
        if (ApplicationModel.SaveData.ShowCharTutorial)
        {
            // This arrow is switched off again when the character tab is first opened in tutorial
            // mode.
            charTutoArrow.SetActive(true);
        }

        // Besides updating the coin label, this calls SetupBuyButtons. Here buyButtons was just
        // reset to an empty list, so no button is bound yet.
        ReloadPlayerCoins();
        // The value -1 marks that no item is waiting for a coin-bundle purchase. InAppCallback
        // only retries a purchase when this is above -1.
        pendingItemPurchaseID = -1;

        // The tabs are wired now. If LoadPrices is running, it wires them again once prices
        // arrive, and RemoveAllListeners keeps that from doubling the handlers.
        SetupShopTabListeners();
    }

    private void OnDisable()
    {
        // Leaving the shop is logged as a button press toward the main menu and as a main-menu
        // screen view.
        GoogleAnalyticsV3.instance.LogEvent("SHOP", "Button", "MAIN MENU", 1);
        GoogleAnalyticsV3.instance.LogScreen("MAIN MENU");

        // Closes the mini shop popup that appears post game.
        miniShopPopup.SetActive(false);
        // Hides the post-game mini shop and resets the shared mini-shop flag together, so both
        // agree whenever the shop is disabled.
        ApplicationModel.showMiniShop = false;
        restoreBtn.onClick.RemoveListener(RestorePurchases);

        // Returns every spawned box to its pool and strips the buy-button listeners, so the next
        // enable starts from empty lists.
        ClearShopList();
    }

    /// <summary>
    /// Sets up the shop tab listeners.
    /// Each tab opens its shop list, the fourth tab opens the coin bundle popup.
    /// </summary>
    private void SetupShopTabListeners()
    {
        // Buttons are taken in hierarchy order, and the loop index is compared with the
        // ApplicationModel tab constants. The child order under shopTabsParent must therefore
        // match those constants.
        Button[] buttons = shopTabsParent.GetComponentsInChildren<Button>();
        for (int i = 0; i < buttons.Length; ++i)
        {
            // A fresh copy of i is made per iteration. The lambda captures this copy, so each tab
            // button opens its own tab rather than the value the loop variable holds after the
            // loop ends.
            int localIndex = i;
            if (i == ApplicationModel.coinBundleTab)
            {
                // Old listeners are removed first, because this method runs on every enable and
                // again after LoadPrices.
                buttons[i].onClick.RemoveAllListeners();

                buttons[i].onClick.AddListener(delegate
                    {
                        // The coin-bundle tab builds no item list. It only records itself as the
                        // current tab and opens the bundle popup.
                        currentTab = ApplicationModel.coinBundleTab;
                        ShowCoinBundlePopUp();
                    }
                );
            }
            else
            {
                buttons[i].onClick.RemoveAllListeners();
                        
                buttons[i].onClick.AddListener(delegate
                    {
                        // Every other tab rebuilds its item list through the SetupShopList
                        // coroutine, passing its own index as the tab.
                        StartCoroutine(SetupShopList(localIndex));
                    }
                );
            }
        }

        // The tutorial buttons are released only when both the shop tutorial and the character
        // tutorial are finished.
        if (!ApplicationModel.SaveData.ShowShopTutorial && !ApplicationModel.SaveData.ShowCharTutorial)
        {
            // FindGameObjectsWithTag returns active objects only, so inactive tutorial buttons are
            // not ended here.
            GameObject[] tutoButtons = GameObject.FindGameObjectsWithTag("TutoButton");

            for (int i = 0; i < tutoButtons.Length; ++i)
            {
                tutoButtons[i].GetComponent<TutorialButtonDisabler>().EndTutorial();
            }
        }
    }

    /// <summary>
    /// Loads the item and in app prices before enabling the shop tabs.
    /// </summary>
    private IEnumerator LoadPrices()
    {
        // The tabs are hidden while prices load, so no tab can be opened and priced before the
        // data arrives.
        shopTabsParent.SetActive(false);
        restoreBtn.gameObject.SetActive(false);
        loading.gameObject.SetActive(true);

        // The two requests run one after the other: the in-app price request starts only after the
        // item price coroutine has finished.
        yield return StartCoroutine(CydenexAnalytics.GetItemPrices());
        yield return StartCoroutine(CydenexAnalytics.GetInAppPrices());

        loading.gameObject.SetActive(false);
        shopTabsParent.SetActive(true);
        // The restore button stays hidden after loading; tab opening keeps it hidden as well.
        restoreBtn.gameObject.SetActive(false);

        // Tab listeners are bound again now that the tab chooser is visible and prices are loaded.
        SetupShopTabListeners();

        yield return null;
    }

    /// <summary>
    /// Setups the shop list.
    /// This method handles all buttons and spawning of the boxes in the scene Shop.
    /// </summary>
    /// <param name="tab">Tab index.</param>
    private IEnumerator SetupShopList(int tab)
    {
        // The menu button serves as the in-tab back button and shows the tab's title. The restore
        // button is kept hidden.
        menuButton.gameObject.SetActive(true);
        restoreBtn.gameObject.SetActive(false);

        // Each tab logs its screen name and sets the title from a string index. The power-up and
        // character tabs also refresh the video-ad button.
        switch (tab)
        {
            case ApplicationModel.powerupTab:
                GoogleAnalyticsV3.instance.LogScreen("POWER UPS");
                menuButton.GetComponentInChildren<Text>().text = ResourcesManager.GetString(0);
                CheckForVideoAd();
                break;
            case ApplicationModel.characterTab:
                GoogleAnalyticsV3.instance.LogScreen("CHARACTERS");
                menuButton.GetComponentInChildren<Text>().text = ResourcesManager.GetString(1);
                CheckForVideoAd();
                break;
            case ApplicationModel.specialTab:
                GoogleAnalyticsV3.instance.LogScreen("SPECIAL ITEMS");
                menuButton.GetComponentInChildren<Text>().text = ResourcesManager.GetString(2);
                restoreBtn.gameObject.SetActive(false);
                break;
            case ApplicationModel.coinBundleTab:
                GoogleAnalyticsV3.instance.LogScreen("COINS BUNDLE");
                menuButton.GetComponentInChildren<Text>().text = ResourcesManager.GetString(3);
                break;
            default:
                break;
        }


        // The loading text is shown and the tab chooser hidden while boxes are built. All work
        // below runs before the coroutine's only yield, so it finishes within the StartCoroutine
        // call.
        loading.gameObject.SetActive(true);
        shopTabsParent.gameObject.SetActive(false);

        // The character tab uses its own scroll view and container; every other tab shares
        // shopScroll. Moving the container back to a world y of 0 returns the list to its top
        // before new boxes are added.
        if (tab != ApplicationModel.characterTab)
        {
            shopScroll.SetActive(true);
            ClearShopList();
            Vector3 pos = shopBoxContainer.transform.position;
            pos.y = 0;
            shopBoxContainer.transform.position = pos;
        }
        else
        {
            charScroll.SetActive(true);
            ClearShopList();
            Vector3 pos = charBoxContainer.transform.position;
            pos.y = 0;
            charBoxContainer.transform.position = pos;
        }
        // The order matters. SpawnShopBoxes fills currentShopList and buyButtons, and
        // SetupBuyButtons then reads both by the same index.
        SpawnShopBoxes(tab);
        SetupBuyButtons(tab);
        loading.gameObject.SetActive(false);
        // The current tab is set only after building. From here on, ReloadPlayerCoins, the
        // confirmation popups and the callbacks act on this tab.
        currentTab = tab;

        yield return null;
    }

    /// <summary>
    /// Spawns the shop boxes according to the received tab index.
    /// </summary>
    /// <param name="tab">Tab index.</param>
    private void SpawnShopBoxes(int tab)
    {
        // The list starts empty. A tab that matches no case below keeps an empty list and spawns
        // no boxes.
        currentShopList = new List<ShopItem>();

        switch (tab)
        {
            case ApplicationModel.powerupTab:
                // Power ups are listed with their purchaseable flag freshly computed.
                currentShopList = ProcessUnpurchaseablePowerUps(shopListing.PowerupItens);
                break;
            case ApplicationModel.characterTab:
                // Character items are upcast so they can share the ShopItem list and indexes.
                currentShopList = shopListing.CharacterItens.Cast<ShopItem>().ToList();

                // If players need to pass by the character tutorial.
                if (ApplicationModel.SaveData.ShowCharTutorial)
                {
                    // The first time the character tab opens during the character tutorial, the
                    // popup is shown and the arrow and back button are hidden. The flag is cleared
                    // and saved, so this happens only once.
                    charTutoPopup.SetActive(true);
                    charTutoArrow.SetActive(false);
                    menuButton.gameObject.SetActive(false);
                    ApplicationModel.SaveData.ShowCharTutorial = false;
                    
                    SaveGame<SaveData>  gameData = new SaveGame<SaveData>(ApplicationModel.SaveData);
                    gameData.Save();
                }
                break;
            case ApplicationModel.specialTab:
                // Outside the shop tutorial, every special item is listed.
                if (!ApplicationModel.SaveData.ShowShopTutorial)
                {
                    currentShopList = shopListing.SpecialItens.Cast<ShopItem>().ToList();
                }
                else // If player needs to pass by tutorial.
                {
                    // In the shop tutorial only the first special item is listed. The arrow moves
                    // from the main panel to the shop, and the back button is hidden so the player
                    // stays in this tab.
                    currentShopList.Add(shopListing.SpecialItens[0]);
                    mainPanelTutoArrow.SetActive(false);
                    shopTutoArrow.SetActive(true);
                    menuButton.gameObject.SetActive(false);
                }
                InitInApps();
                break;
        }

        // The second switch spawns one box per listed item, keeping list order. Box, button and
        // item therefore end up at the same index.
        switch(tab) {
            case ApplicationModel.powerupTab:

                for(int i = 0; i < currentShopList.Count; i++) {
                    if((tab == ApplicationModel.powerupTab && PowerUpMethods.PowerUpUnlocked(currentShopList[i])) || (tab != ApplicationModel.powerupTab)) {
                        // Unlocked power ups get a regular box from the power-up pool, parented to
                        // the shared container. The scale is reset to one after reparenting.
                        ShopBox newBox = ObjectPoolExtensions.Spawn<ShopBox>(puShopBoxPrefab);
                        newBox.transform.SetParent(shopBoxContainer.transform);
                        newBox.transform.localScale = Vector3.one;
                        newBox.SetupBox(currentShopList[i]);
                        // The prices held by the box's product after SetupBox are written back
                        // into the list item. SetupBuyButtons then compares the same prices the
                        // box shows.
                        currentShopList[i].standardItemPrice = newBox.thisProduct.standardItemPrice;
                        currentShopList[i].discountItemPrice = newBox.thisProduct.discountItemPrice;

                        // A discount applies whenever it is above -1; -1 means no discount. A
                        // price of 0 or below is shown as FREE!. For example, discount 0 shows
                        // FREE!; discount -1 with standard 0 shows FREE!; discount 40 keeps the
                        // label SetupBox wrote.
                        if(newBox.thisProduct.discountItemPrice > -1) {
                            if(newBox.thisProduct.discountItemPrice <= 0) {
                                newBox.itemPrice.text = "FREE!";
                            }
                        }
                        else {
                            if(newBox.thisProduct.standardItemPrice <= 0) {
                                newBox.itemPrice.text = "FREE!";
                            }
                        }

                        // The box and its buy button are added together, so both lists keep the
                        // same index as currentShopList.
                        shopBoxes.Add(newBox);
                        buyButtons.Add(newBox.buyBtn);

                        if(tab == ApplicationModel.coinBundleTab) {
                            newBox.coinIcon.gameObject.SetActive(false);

                            if(newBox.thisProduct.discountItemPrice > -1) {
                                newBox.itemPrice.text = string.Format("{0:C}", newBox.thisProduct.discountItemPrice);
                            }
                            else {
                                newBox.itemPrice.text = string.Format("{0:C}", newBox.thisProduct.standardItemPrice);
                            }
                        }
                    }
                    else if(tab == ApplicationModel.powerupTab && !PowerUpMethods.PowerUpUnlocked(currentShopList[i])) {
                        // Locked power ups get a locked box instead, with the same price copy-back
                        // into the list item.
                        ShopBox newBox = ObjectPoolExtensions.Spawn<ShopBox>(puShopBoxPrefab);
                        newBox.transform.SetParent(shopBoxContainer.transform);
                        newBox.transform.localScale = Vector3.one;
                        newBox.SetupLockedBox(currentShopList[i]);
                        currentShopList[i].discountItemPrice = newBox.thisProduct.discountItemPrice;
                        currentShopList[i].standardItemPrice = newBox.thisProduct.standardItemPrice;

						// For locked boxes, FREE! is shown only when the effective price is
						// exactly 0.
						if(newBox.thisProduct.discountItemPrice > -1) {
							if(newBox.thisProduct.discountItemPrice == 0) {
								newBox.itemPrice.text = "FREE!";
							}
						}
						else {
							if(newBox.thisProduct.standardItemPrice == 0) {
								newBox.itemPrice.text = "FREE!";
							}
						}

						if(newBox.thisProduct.discountItemPrice > -1) {
							if(newBox.thisProduct.discountItemPrice == -1) {
                                if(newBox.buyBtn.gameObject.activeSelf) {
                                    newBox.buyBtn.gameObject.SetActive(false);
                                }
								newBox.itemPrice.text = "?????";
							}
						}
						else {
							// When there is no discount and the standard price is -1, the buy
							// button is hidden and the price reads "?????". SetupBuyButtons skips
							// inactive buttons, so this box gets no purchase action. Its button
							// still stays in the list to keep indexes aligned.
							if(newBox.thisProduct.standardItemPrice == -1) {
                                if(newBox.buyBtn.gameObject.activeSelf) {
                                    newBox.buyBtn.gameObject.SetActive(false);
                                }
								newBox.itemPrice.text = "?????";
							}
						}

						// Locked boxes are added to both lists as well, so every listed power up
						// occupies one index whether locked or not.
						shopBoxes.Add(newBox);
                        buyButtons.Add(newBox.buyBtn);
                    }
                }

                break;

            case ApplicationModel.specialTab:
                for(int i = 0; i < currentShopList.Count; i++) {
                    // Special items each get a special box built from the item cast to
                    // SpecialShopItem, with prices copied back for SetupBuyButtons.
                    SpecialShopBox specialBox = ObjectPoolExtensions.Spawn<SpecialShopBox>(specialShopBoxPrefab);
                    specialBox.transform.SetParent(shopBoxContainer.transform);
                    specialBox.transform.localScale = Vector3.one;
                    specialBox.SetupSpecialBox(currentShopList[i] as SpecialShopItem);
                    currentShopList[i].discountItemPrice = specialBox.thisProduct.discountItemPrice;
                    currentShopList[i].standardItemPrice = specialBox.thisProduct.standardItemPrice;
                    shopBoxes.Add(specialBox);
                    buyButtons.Add(specialBox.buyBtn);
                }
                break;
            case ApplicationModel.characterTab:
                // The scroll controller's element list is rebuilt in the same order as the list.
                // Scroll position i therefore refers to character i, the same index used for
                // OwnedCharacters and CurrentCharacter.
                charScrollController.CharacterElements.Clear();
                for(int i = 0; i < currentShopList.Count; i++) {
                    CharShopBox charBox = ObjectPoolExtensions.Spawn<CharShopBox>(charShopBoxPrefab);
                    charBox.transform.SetParent(charBoxContainer.transform);
                    charBox.transform.localScale = Vector3.one;
                    charBox.SetupCharBox(currentShopList[i] as CharacterShopItem);
                    currentShopList[i].discountItemPrice = charBox.thisProduct.discountItemPrice;
                    currentShopList[i].standardItemPrice = charBox.thisProduct.standardItemPrice;
                    
                    charScrollController.CharacterElements.Add(charBox);
                    shopBoxes.Add(charBox);
                    buyButtons.Add(charBox.buyBtn);
                }


                // The scroll starts on the selected character. Initialize runs only after every
                // character box has been added.
                charScrollController.CurrentPosition = ApplicationModel.SaveData.CurrentCharacter;
                charScrollController.Initialize();
                break;
        }
    }

    /// <summary>
    /// Setups the buy buttons.
    /// </summary>
    /// <param name="tab">Tab index.</param>
    private void SetupBuyButtons(int tab)
    {
        // Each buy button index is also the index of its item in currentShopList. Inactive
        // buttons, such as those of locked boxes with unknown prices, are skipped.
        for (int i = 0; i < buyButtons.Count; i++)
        {
            if (buyButtons[i].gameObject.activeSelf)
            {
                int localIndex = i;
                // On the coin-bundle tab no buy button is bound here.
                if (tab != ApplicationModel.coinBundleTab)
                {
                    // Special items with a non-empty store ID go straight to the store purchase,
                    // whatever the player's coins.
                    if (tab == ApplicationModel.specialTab && (currentShopList[i] as SpecialShopItem).inAppId != string.Empty)
                    {
                        buyButtons[i].onClick.RemoveAllListeners();
                        buyButtons[i].onClick.AddListener(delegate
                        {
                            PurchaseSpecialInAppItem(localIndex);
                        });
                    }
                    else
                    {
                        float itemPrice;

                        // The effective price is the discount when it is above -1, otherwise the
                        // standard price. For example, standard 300 with discount 200 gives 200;
                        // standard 300 with discount -1 gives 300.
                        if (currentShopList[i].discountItemPrice > -1)
                        {
                            itemPrice = currentShopList[i].discountItemPrice;
                        }
                        else
                        {
                            itemPrice = currentShopList[i].standardItemPrice;
                        }
                        // Only a price strictly above the coin balance opens the coin-bundle
                        // popup, with the item index remembered. For example, price 300 with 250
                        // coins opens the popup; with 300 coins the purchase path is used.
                        if (itemPrice > ApplicationModel.SaveData.Coins)
                        {
                            buyButtons[i].onClick.RemoveAllListeners();
                            buyButtons[i].onClick.AddListener(delegate
                            {
                                PurchaseInAppPopUp(localIndex);
                            });
                        }
                        else
                        {
                            // For characters, ownership is checked by list index. The current
                            // character gets label 26 and no action; another owned character gets
                            // label 25 and selects it; an unowned one starts a store purchase.
                            if (tab == ApplicationModel.characterTab)
                            {
                                buyButtons[i].onClick.RemoveAllListeners();
                                if (ApplicationModel.SaveData.OwnedCharacters.Contains(i))
                                {
                                    if (ApplicationModel.SaveData.CurrentCharacter == i)
                                    {
                                        buyButtons[i].GetComponentInChildren<Text>().text = ResourcesManager.GetString(26);
                                    }
                                    else
                                    {
                                        buyButtons[i].GetComponentInChildren<Text>().text = ResourcesManager.GetString(25);
                                        buyButtons[i].onClick.AddListener(delegate
                                            {
                                                SelectCharacter(localIndex);
                                            }
                                        );
                                    }
                                }
                                else
                                {
                                    buyButtons[i].onClick.AddListener(delegate
                                        {
                                            PurchaseCharacterItem(localIndex);
                                        }
                                    );
                                }
                            }
                            else if (tab == ApplicationModel.powerupTab)
                            {
                                // Affordable power ups open the confirmation popup through
                                // PurchasePowerupItem.
                                buyButtons[i].onClick.RemoveAllListeners();
                                buyButtons[i].onClick.AddListener(delegate
                                {
                                    PurchasePowerupItem(localIndex);
                                });
                            }
                            else if (tab == ApplicationModel.specialTab)
                            {
                                // Special items without a store ID are bought with coins through
                                // the confirmation popup.
                                buyButtons[i].onClick.RemoveAllListeners();
                                buyButtons[i].onClick.AddListener(delegate
                                {
                                    PurchaseSpecialItem(localIndex);
                                });
                            }
                        }
                    }
                }
            }
        }
    }
    /// <summary>
    /// Reloads the player coins.
    /// </summary>
    public void ReloadPlayerCoins()
    {
        // Buttons are rebound because a changed balance can change which action each button takes.
        // For example, after coins rise from 100 to 600, a 300-coin item stops opening the bundle
        // popup and starts the purchase path.
        userCoins.text = ApplicationModel.SaveData.Coins.ToString();
        SetupBuyButtons(currentTab);
    }

    public void ReloadPlayerCoinsMini()
    {
        // Does the same for the mini shop, rebinding its two buttons to the stored random power-up
        // indexes.
        userCoins.text = ApplicationModel.SaveData.Coins.ToString();
        SetupMiniBuyButtons(currentTab, randomPUs[0], randomPUs[1]);
    }

    public void OpenPostgameShopPopup()
    {
        // Forces the power-up tab. Both picks are reset to -1 so that SpawnMiniShopBoxes, whose
        // draw loop runs while the picks are equal, chooses a fresh pair.
        currentTab = ApplicationModel.powerupTab;
        randomPUs[0] = -1;
		randomPUs[1] = -1;

        miniShopPopup.SetActive(true);
        StartCoroutine(SetupMiniShopList());
    }

    private IEnumerator SetupMiniShopList()
    {
        // Same build order as the main shop: spawn boxes, then bind buttons, with the loading text
        // shown around the work.
        loading.gameObject.SetActive(true);
        SpawnMiniShopBoxes(currentTab);
        SetupMiniBuyButtons(currentTab, randomPUs[0], randomPUs[1]);
        loading.gameObject.SetActive(false);
        currentTab = ApplicationModel.powerupTab;

        yield return null;
    }

    private void SpawnMiniShopBoxes(int tab)
    {
		// Only the power-up tab fills the list; any other tab leaves it empty.
		currentShopList = new List<ShopItem>();

		switch (tab)
		{
			case ApplicationModel.powerupTab:
				currentShopList = ProcessUnpurchaseablePowerUps(shopListing.PowerupItens);
				break;
		}

        // Indexes are drawn until two different ones come up. Random.Range with int arguments
        // excludes its maximum, so picks lie in 0 to Count-1. The loop can only finish when the
        // listing holds at least two power ups.
        while(randomPUs[0] == randomPUs[1]) {
            randomPUs[0] = Random.Range(0, currentShopList.Count);
            randomPUs[1] = Random.Range(0, currentShopList.Count);

            // The pair is ordered so the lower index comes first. For example, with 5 power ups a
            // draw of 3 and 1 is stored as 1 and 3.
            if(randomPUs[0] > randomPUs[1]) {
                int temp = randomPUs[0];
                int temp2 = randomPUs[1];
                randomPUs[1] = temp;
                randomPUs[0] = temp2;
            }
        }

        switch(tab) {
            case ApplicationModel.powerupTab:

                // Items are visited in ascending index order, so the first box spawned belongs to
                // randomPUs[0] and the second to randomPUs[1]. SetupMiniBuyButtons relies on that
                // order.
                for(int i = 0; i < currentShopList.Count; i++) {
                    if(i == randomPUs[0] || i == randomPUs[1]) {
                        if((tab == ApplicationModel.powerupTab && PowerUpMethods.PowerUpUnlocked(currentShopList[i])) || (tab != ApplicationModel.powerupTab)) {
                            // Unlocked picks get a regular mini box, with prices copied back and
                            // FREE! shown for effective prices of 0 or below.
                            ShopBox newBox = ObjectPoolExtensions.Spawn<ShopBox>(miniShopBoxPrefab);
                            newBox.transform.SetParent(miniShopContainer.transform);
                            newBox.transform.localScale = Vector3.one;
                            newBox.SetupBox(currentShopList[i]);
                            currentShopList[i].standardItemPrice = newBox.thisProduct.standardItemPrice;
                            currentShopList[i].discountItemPrice = newBox.thisProduct.discountItemPrice;

                            if(newBox.thisProduct.discountItemPrice > -1) {
                                if(newBox.thisProduct.discountItemPrice <= 0) {
                                    newBox.itemPrice.text = "FREE!";
                                }
                            }
                            else {
                                if(newBox.thisProduct.standardItemPrice <= 0) {
                                    newBox.itemPrice.text = "FREE!";
                                }
                            }

                            shopBoxes.Add(newBox);
                            buyButtons.Add(newBox.buyBtn);
                        }
                        else if(tab == ApplicationModel.powerupTab && !PowerUpMethods.PowerUpUnlocked(currentShopList[i])) {
                            // Locked picks get a locked mini box. FREE! appears only for a price
                            // of exactly 0.
                            ShopBox newBox = ObjectPoolExtensions.Spawn<ShopBox>(miniShopBoxPrefab);
                            newBox.transform.SetParent(miniShopContainer.transform);
                            newBox.transform.localScale = Vector3.one;

                            newBox.SetupLockedBox(currentShopList[i]);
                            currentShopList[i].discountItemPrice = newBox.thisProduct.discountItemPrice;
                            currentShopList[i].standardItemPrice = newBox.thisProduct.standardItemPrice;

                            if(newBox.thisProduct.discountItemPrice > -1) {
                                if(newBox.thisProduct.discountItemPrice == 0) {
                                    newBox.itemPrice.text = "FREE!";
                                }
                            }
                            else {
                                if(newBox.thisProduct.standardItemPrice == 0) {
                                    newBox.itemPrice.text = "FREE!";
                                }
                            }

                            if(newBox.thisProduct.discountItemPrice > -1) {
                                if(newBox.thisProduct.discountItemPrice == -1) {
                                    if(newBox.buyBtn.gameObject.activeSelf) {
                                        newBox.buyBtn.gameObject.SetActive(false);
                                    }
                                    newBox.itemPrice.text = "?????";
                                }
                            }
                            else {
                                // With no discount and a standard price of -1, the buy button is
                                // hidden and the price reads "?????", as in the main shop.
                                if(newBox.thisProduct.standardItemPrice == -1) {
                                    if(newBox.buyBtn.gameObject.activeSelf) {
                                        newBox.buyBtn.gameObject.SetActive(false);
                                    }
                                    newBox.itemPrice.text = "?????";
                                }
                            }

                            shopBoxes.Add(newBox);
                            buyButtons.Add(newBox.buyBtn);
                        }
                    }
                }

                break;
        }
    }

    private void SetupMiniBuyButtons(int tab, int randomPU1 = -1, int randomPU2 = -1)
    {
		// Only button positions 0 and 1 are handled. Button 0 pairs with randomPU1 and button 1
		// with randomPU2, which matches the ascending spawn order of the two boxes.
		for (int i = 0; i < buyButtons.Count; i++)
		{
            if(i == 0) {
                if(buyButtons[i].gameObject.activeSelf) {
                    float itemPrice;

                    // Same effective-price rule as the main shop, but the item is looked up by the
                    // random index, not by the button index.
                    if(currentShopList[randomPU1].discountItemPrice > -1) {
                        itemPrice = currentShopList[randomPU1].discountItemPrice;
                    }
                    else {
                        itemPrice = currentShopList[randomPU1].standardItemPrice;
                    }

                    // Too few coins opens the bundle popup in its mini-shop form. Otherwise the
                    // button buys the item directly through ExpressMiniShopPurchase, with no
                    // confirmation.
                    if(itemPrice > ApplicationModel.SaveData.Coins) {
                        buyButtons[i].onClick.RemoveAllListeners();
                        buyButtons[i].onClick.AddListener(delegate
                        {
                            PurchaseInAppPopupFromMini(randomPU1);
                        });
                    }
                    else {
                        buyButtons[i].onClick.RemoveAllListeners();
                        buyButtons[i].onClick.AddListener(delegate
                        {
                            ExpressMiniShopPurchase(randomPU1);
                        });
                    }
				}
            }

            if(i == 1) {
                if(buyButtons[i].gameObject.activeSelf) {
                    float itemPrice;

                        if(currentShopList[randomPU2].discountItemPrice > -1) {
                        itemPrice = currentShopList[randomPU2].discountItemPrice;
                    }
                    else {
                            itemPrice = currentShopList[randomPU2].standardItemPrice;
                    }

                    if(itemPrice > ApplicationModel.SaveData.Coins) {
                        buyButtons[i].onClick.RemoveAllListeners();
                        buyButtons[i].onClick.AddListener(delegate
                        {
								PurchaseInAppPopupFromMini(randomPU2);
                        });
                    }
                    else {
                        buyButtons[i].onClick.RemoveAllListeners();
                        buyButtons[i].onClick.AddListener(delegate
                        {
								ExpressMiniShopPurchase(randomPU2);
                        });
                    }
                }
            }
		}
	}

	/// <summary>
	/// Clears the shop list.
	/// Recycles all boxes into an object pool.
	/// </summary>
	private void ClearShopList()
    {
        // Every spawned box goes back to its pool. The lists are replaced so the next spawn starts
        // at index 0.
        foreach (ShopBox shopBox in shopBoxes)
        {
            ObjectPoolExtensions.Recycle(shopBox);
        }
        shopBoxes = new List<ShopBox>();
        // Listeners are removed so pooled buttons do not keep closures that point at old item
        // indexes.
        foreach (Button btn in buyButtons)
        {
            btn.onClick.RemoveAllListeners();
        }
        buyButtons.Clear();
        buyButtons = new List<Button>();
    }

    /// <summary>
    /// Clears the mini shop list.
    /// Recycles all boxes into an object pool.
    /// </summary>
    private void ClearMiniShopList()
    {
        // Runs the same steps as ClearShopList on the same shared lists, used when the mini shop
        // is rebuilt.
        foreach(ShopBox shopBox in shopBoxes)
        {
            ObjectPoolExtensions.Recycle(shopBox);
        }
        shopBoxes = new List<ShopBox>();
        foreach(Button btn in buyButtons)
        {
            btn.onClick.RemoveAllListeners();
        }
        buyButtons.Clear();
        buyButtons = new List<Button>();
    }

    /// <summary>
    /// Marks every power up in the shop as purchaseable or not
    /// and returns them as a list of shop items.
    /// </summary>
    /// <returns>List of all powerups in the shop.</returns>
    /// <param name="puList">Pu list.</param>
    private List<ShopItem> ProcessUnpurchaseablePowerUps(PowerUpShopItem[] puList)
    {
        List<PowerUpShopItem> tempPowerUpList = new List<PowerUpShopItem>();

        // Each power up's purchaseable flag is set from PowerUpMethods on the listing's own items.
        // The items are returned in listing order as ShopItem.
        for(int i = 0; i < puList.Length; ++i)
        {
            puList[i].purchaseable = PowerUpMethods.PowerUpPurchaseable(puList[i]);
            tempPowerUpList.Add(puList[i]);
        }

        return tempPowerUpList.Cast<ShopItem>().ToList();
    }

    private void ReloadShopList(int tab)
    {
        // Rebuilds the current tab's boxes and buttons. Unlike SetupShopList, it does not reset
        // the scroll position or show the loading text.
        ClearShopList();
        SpawnShopBoxes(tab);
        SetupBuyButtons(tab);
    }
    /// <summary>
    /// Method that get called when a player tries to buy a PowerUp.
    /// The call is sent to the ShowConfirmation() which will open the confirmation Popup.
    /// </summary>
    /// <param name="puIndex">The PowerUp index.</param>
    public void PurchasePowerupItem(int puIndex)
    {
        // Opens the confirmation popup for the item at this index; the coins are not spent here.
        ShowConfirmation(currentShopList[puIndex]);
    }

    public void ExpressMiniShopPurchase(int puIndex) {
		// The mini shop buys without confirmation. The item is cast to a power up, and its price
		// comes off the balance right away.
		ShopItem shopItem = currentShopList[puIndex];

		PowerUpShopItem powerUpItem = shopItem as PowerUpShopItem;
		int level = 0;
		int coins = 0;

		// The discount is charged when above -1, truncated to int: 149.9 becomes 149. The purchase
		// is reported with the server item ID and the matching discount price ID.
		if(powerUpItem.discountItemPrice > -1)
		{
			ApplicationModel.SaveData.Coins -= (int)powerUpItem.discountItemPrice;
			coins = (int)powerUpItem.discountItemPrice;

			ItemData itemData = ApplicationModel.RalbedorData.ItemDataList.Find(item => item.Id == powerUpItem.serverID);

			StartCoroutine(CydenexAnalytics.SendItemPurchase(powerUpItem.serverID, itemData.DiscPriceId));
		}
		else
		{
			// Without a discount, the standard price is charged and reported with the coin price
			// ID.
			ApplicationModel.SaveData.Coins -= (int)powerUpItem.standardItemPrice;
			coins = (int)powerUpItem.standardItemPrice;

			ItemData itemData = ApplicationModel.RalbedorData.ItemDataList.Find(item => item.Id == powerUpItem.serverID);

			StartCoroutine(CydenexAnalytics.SendItemPurchase(powerUpItem.serverID, itemData.CoinPriceId));
		}

        // Power-up ID 999 gets no level change; only the coins, the report, the save and the close
        // below apply.
        if (powerUpItem.powerUpID == 999)
        {
            
        }
        else
        {
            // For every power-up kind, an unlocked item raises its PowerUpPool entry's
            // upgradeLevel. A locked item raises that kind's SaveData level counter and adds a
            // pool entry at level 0. The post-increment leaves level at the value before the
            // raise: for example, upgradeLevel 2 gives level 2 and the entry becomes 3.
            if (powerUpItem.powerUp as TurboType != null)
            {
                TurboType turbo = powerUpItem.powerUp as TurboType;

                if(PowerUpMethods.PowerUpUnlocked(shopItem)) {
                    PowerUpLevel PULvl = ApplicationModel.SaveData.PowerUpPool.FirstOrDefault(x => x.powerUpID == powerUpItem.powerUpID);

                    level = PULvl.upgradeLevel++;

                }
                else {
                    // A locked turbo picks its counter by kind, rocket or balloon.
                    switch(turbo.turboKind) {
                        case TurboKinds.Rocket:
                            level = ApplicationModel.SaveData.RocketLevel++;
                            break;
                        case TurboKinds.Balloon:
                            level = ApplicationModel.SaveData.BalloonLevel++;
                            break;
                    }
                    ApplicationModel.SaveData.PowerUpPool.Add(new PowerUpLevel(powerUpItem.powerUpID, 0));
                }
            }
            else if (powerUpItem.powerUp as MagnetType != null) {
                if(PowerUpMethods.PowerUpUnlocked(shopItem)) {
                    PowerUpLevel PULvl = ApplicationModel.SaveData.PowerUpPool.FirstOrDefault(x => x.powerUpID == powerUpItem.powerUpID);

                    level = PULvl.upgradeLevel++;

                }
                else {
                    level = ApplicationModel.SaveData.MagnetLevel++;
                    ApplicationModel.SaveData.PowerUpPool.Add(new PowerUpLevel(powerUpItem.powerUpID, 0));
                }
            }
            else if (powerUpItem.powerUp as ShieldType != null) {
                if(PowerUpMethods.PowerUpUnlocked(shopItem)) {
                    PowerUpLevel PULvl = ApplicationModel.SaveData.PowerUpPool.FirstOrDefault(x => x.powerUpID == powerUpItem.powerUpID);

                    level = PULvl.upgradeLevel++;

                }
                else {
                    level = ApplicationModel.SaveData.ShieldLevel++;
                    ApplicationModel.SaveData.PowerUpPool.Add(new PowerUpLevel(powerUpItem.powerUpID, 0));
                }
            }
            else if (powerUpItem.powerUp as UmbrellaType != null) {
                if(PowerUpMethods.PowerUpUnlocked(shopItem)) {
                    PowerUpLevel PULvl = ApplicationModel.SaveData.PowerUpPool.FirstOrDefault(x => x.powerUpID == powerUpItem.powerUpID);

                    level = PULvl.upgradeLevel++;

                }
                else {
                    level = ApplicationModel.SaveData.UmbrellaLevel++;
                    ApplicationModel.SaveData.PowerUpPool.Add(new PowerUpLevel(powerUpItem.powerUpID, 0));
                }
            }
        }

		// The item name is resolved from its term ID. It is logged with the pre-raise level and
		// the coins spent.
		string itemName = ResourcesManager.GetTerm(powerUpItem.itemNameID);

		GoogleAnalyticsV3.instance.LogItem("Item", itemName, "UpToy." + itemName + "_" + level.ToString(), "PowerUp", coins, 1, "Coins");

        // After saving, the whole shop object is deactivated. That runs OnDisable, which hides the
        // mini popup and clears the lists.
        SaveGame<SaveData>  gameData = new SaveGame<SaveData>(ApplicationModel.SaveData);
        gameData.Save();
        gameObject.SetActive(false);
    }
    /// <summary>
    /// Handles the In App Purchase of a Character item.
    /// </summary>
    /// <param name="charIndex">Char index in the List.</param>
    public void PurchaseCharacterItem(int charIndex)
    {
        // The flag and currentPurchase record the pending store purchase. purchaseInAppCallback
        // then reads currentPurchase when the store answers.
        purchasingInApp = true;
        currentPurchase = currentShopList[charIndex] as CharacterShopItem;
        StoreWaiter.instance.OpenCallStore((currentShopList[charIndex] as CharacterShopItem).inAppId, purchaseInAppCallback);
    }
    /// <summary>
    /// Handles the choose/upgrade of a character.
    /// </summary>
    /// <param name="charIndex">Char index in the List.</param>
    public void SelectCharacter(int charIndex)
    {
        // The list index becomes the current character. Background listeners are notified if any
        // are subscribed, the save is written, and the player object refreshes its character.
        ApplicationModel.SaveData.CurrentCharacter = charIndex;

        //CHANGE BACKGROUND COLOR
        if(BackgroundColorManager.ChangeColor != null)
            BackgroundColorManager.ChangeColor();

        SaveGame<SaveData>  gameData = new SaveGame<SaveData>(ApplicationModel.SaveData);
        gameData.Save();
        GameObject.FindWithTag("Player").GetComponent<PlayerController>().SetCharacter();
    }
    /// <summary>
    /// Handles the InApp purchases in the shop.
    /// </summary>
    /// <param name="spIndex">Sp index.</param>
    public void PurchaseSpecialInAppItem(int spIndex)
    {
        // Starts a store purchase for the special item's store ID, with the same pending-purchase
        // bookkeeping as characters.
        purchasingInApp = true;
        currentPurchase = currentShopList[spIndex] as SpecialShopItem;
        StoreWaiter.instance.OpenCallStore((currentShopList[spIndex] as SpecialShopItem).inAppId, purchaseInAppCallback);
    }
    /// <summary>
    /// Handles the purchase of a Special item.
    /// </summary>
    /// <param name="spIndex">Sp index.</param>
    public void PurchaseSpecialItem(int spIndex)
    {
        // Coin-priced special items go through the same confirmation popup as power ups.
        ShowConfirmation(currentShopList[spIndex]);
    }
    /// <summary>
    /// Purchases the In app pop up.
    /// </summary>
    /// <param name="pendingItem">Pending item.</param>
    public void PurchaseInAppPopUp(int pendingItem)
    {
        // Remembers which item the player could not afford. InAppCallback retries it if a bundle
        // raises the balance enough.
        pendingItemPurchaseID = pendingItem;

        ShowCoinBundlePopUp();
    }
    /// <summary>
    /// Purchases the In App Pop-up from the Mini-shop.
    /// </summary>
    /// <param name="pendingItem">Pending item.</param>
    public void PurchaseInAppPopupFromMini(int pendingItem)
    {
        // Remembers the mini-shop item, which is indexed by random pick, and opens the bundle
        // popup in its mini-shop form.
        pendingItemPurchaseID = pendingItem;

        ShowCoinBundleMiniPopUp();
    }

    /// <summary>
    /// Shows the confirmation.
    /// Open a Confirmation Popup with the correct texts according to the received item and tab index.
    /// </summary>
    /// <param name="item">Shop Item.</param>
    private void ShowConfirmation(ShopItem item)
    {
        // A new confirmation canvas is instantiated for each request. The prefab must contain a
        // child named "CONFIRM POPUP" holding the ConfirmPopUp script.
        Canvas popup = Instantiate(confirmPrefab);
        ConfirmPopUp popupScript = popup.transform.FindChild("CONFIRM POPUP").GetComponent<ConfirmPopUp>();
        // The popup receives the item, the current tab and this manager, which it keeps as its
        // callback target.
        popupScript.itemToPurchase = item;
        popupScript.tab = currentTab;
        popupScript.shopManagerCallback = this;
        popupScript.SetupStrings();
    }

    /// <summary>
    /// Shows the coin bundle pop-up set up for the shop menu.
    /// </summary>
    private void ShowCoinBundlePopUp()
    {
        // The popup is located by name. GameObject.Find only returns active objects, so the "COIN
        // POPUP" object must be active in the scene.
        GameObject coinBundle = GameObject.Find("COIN POPUP");
        CoinBundlePopUp bundlePopUp = coinBundle.GetComponent<CoinBundlePopUp>();
        // Both callback fields point at this manager. SetupForMenu and SetupForMiniMenu then
        // prepare the popup for the main shop or the mini shop.
        bundlePopUp.menuCallback = bundlePopUp.shopManagerCallback = this;
        bundlePopUp.OpenPopup();
        bundlePopUp.SetupForMenu();
    }

    /// <summary>
    /// Shows the coin bundle pop-up set up for the mini shop.
    /// </summary>
    private void ShowCoinBundleMiniPopUp()
    {
        GameObject coinBundle = GameObject.Find("COIN POPUP");
        CoinBundlePopUp bundlePopUp = coinBundle.GetComponent<CoinBundlePopUp>();
        bundlePopUp.menuCallback = bundlePopUp.shopManagerCallback = this;
        bundlePopUp.OpenPopup();
        bundlePopUp.SetupForMiniMenu();
    }
    /// <summary>
    /// Handles the Callback event after a normal purchase, once purchases are used to buy PowerUps, Characters or SpecialItems.
    /// This ensures the Coin value is updated and the shop boxes reloaded.
    /// </summary>
    public void ConfirmationCallback()
    {
        // The coin label and buttons are refreshed first. On the character tab, the scroll's
        // position becomes the current character, and the whole list is then rebuilt.
        // CurrentCharacter is not saved here; RewardSuccessfulPurchase saves after calling this.
        ReloadPlayerCoins();
        if (currentTab == ApplicationModel.characterTab)
        {
            ApplicationModel.SaveData.CurrentCharacter = charScrollController.CurrentPosition;
            //CHANGE BACKGROUND COLOR
            if(BackgroundColorManager.ChangeColor != null)
                BackgroundColorManager.ChangeColor();
        }
        ReloadShopList(currentTab);
    }
    /// <summary>
    /// Handles the Callback event of the coin bundles popup if a player tries to buy something but 
    /// doesn't have the necessary amount of coins for it.
    /// If the player bought a coin bundle the item is bought automatically.
    /// </summary>
    public void InAppCallback()
    {
        // Runs the normal refresh first, so the balance from the bought bundle is in place before
        // the pending item is checked.
        ConfirmationCallback();

        if (pendingItemPurchaseID > -1)
        {
            float itemPrice;

            if (currentShopList[pendingItemPurchaseID].discountItemPrice > -1)
            {
                itemPrice = currentShopList[pendingItemPurchaseID].discountItemPrice;
            }
            else
            {
                itemPrice = currentShopList[pendingItemPurchaseID].standardItemPrice;
            }

            // The pending item continues only if its effective price is strictly below the new
            // balance. For example, price 300 with 301 coins continues, but with exactly 300 coins
            // it does not.
            if (itemPrice < ApplicationModel.SaveData.Coins)
            {
                // The retry goes down the current tab's own purchase path: confirmation for power
                // ups and coin special items, and the store for characters.
                if (currentTab == ApplicationModel.powerupTab)
                {
                    PurchasePowerupItem(pendingItemPurchaseID);
                }
                else if (currentTab == ApplicationModel.characterTab)
                {
                    PurchaseCharacterItem(pendingItemPurchaseID);
                }
                else if (currentTab == ApplicationModel.specialTab)
                {
                    PurchaseSpecialItem(pendingItemPurchaseID);
                }
            }
        }
        // The pending item is cleared whether or not it was bought.
        pendingItemPurchaseID = -1;
    }

    public void MiniShopCallback()
    {
        // Rebuilds the mini shop. randomPUs already hold two different indexes, so
        // SpawnMiniShopBoxes skips its draw loop and the same two power ups appear again.
        ClearMiniShopList();
        SpawnMiniShopBoxes(currentTab);
        SetupMiniBuyButtons(currentTab, randomPUs[0], randomPUs[1]);
        pendingItemPurchaseID = -1;
    }

    /// <summary>
    /// Opens the character screen if players buy the last character and items.
    /// </summary>
    public void OpenCharacterScreen() {
        // SetupShopList runs up to its only yield inside StartCoroutine. The hiding below
        // therefore overrides the back button it just showed.
        StartCoroutine(SetupShopList(ApplicationModel.characterTab));
		menuButton.gameObject.SetActive(false);
		restoreBtn.gameObject.SetActive(false);
    }

    #region Store related methods
    /// <summary>
    /// Handles the In App Purchase restoration call.
    /// </summary>
    private void RestorePurchases()
    {
		Debug.Log("Restoring");
		// The flag blocks a second restore request until restoreAppsCallback clears it.
		if(!restoring)
		{
			restoring = true;
			IapManager.instance.RestorePurchases(restoreAppsCallback);
		}
    }
    /// <summary>
    /// Handles the callbacks of all In App successfully restores.
    /// </summary>
    /// <param name="inAppID">In App ID.</param>
    private void restoreAppsCallback(string inAppID)
    {
        // Each restored product ID is mapped to its reward. Double coins sets the flag and saves;
        // the four single-character products add indexes 1 to 4; the all-characters product adds
        // all four.
        restoring = false;
        if (inAppID == "com.cydenex.uptoy.doublecoins")
        {
            ApplicationModel.SaveData.DoubleCoins = true;
            SaveGame<SaveData>  gameData = new SaveGame<SaveData>(ApplicationModel.SaveData);
            gameData.Save();
        }
        else if (inAppID == "com.cydenex.uptoy.cebolinha")
        {
            // Character grants here change OwnedCharacters in memory only; this callback saves
            // only in the double-coins branch.
            ApplicationModel.SaveData.OwnedCharacters.Add(1);
        }
        else if (inAppID == "com.cydenex.uptoy.cascao")
        {
            ApplicationModel.SaveData.OwnedCharacters.Add(2);
        }
        else if (inAppID == "com.cydenex.uptoy.magali")
        {
            ApplicationModel.SaveData.OwnedCharacters.Add(3);
        }
        else if (inAppID == "com.cydenex.uptoy.mauricio")
        {
            ApplicationModel.SaveData.OwnedCharacters.Add(4);
        }
        else if (inAppID == "com.cydenex.uptoy.allcharacters")
        {
            ApplicationModel.SaveData.OwnedCharacters.Add(1);
            ApplicationModel.SaveData.OwnedCharacters.Add(2);
            ApplicationModel.SaveData.OwnedCharacters.Add(3);
            ApplicationModel.SaveData.OwnedCharacters.Add(4);
        }
    }
    /// <summary>
    /// Initializes the In App products.
    /// </summary>
    private void InitInApps()
    {
    }
    /// <summary>
    /// Callback for whenever an In App is created.
    /// </summary>
    /// <param name="succeeded">If set to <c>true</c> did succeed.</param>
    private void createdCallback(bool succeeded)
    {
        // Logs whether the store reported the in-app setup as successful.
        Debug.Log("InApp createdCallback: " + succeeded);
    }
    /// <summary>
    /// Callback whenever an In App purchase is finished.
    /// </summary>
    /// <param name="inAppID">In App ID.</param>
    /// <param name="succeeded">If set to <c>true</c> succeeded.</param>
    protected virtual void purchaseInAppCallback(string inAppID, bool succeeded)
    {
        // The in-progress flag is cleared on any answer. A success grants the recorded product; a
        // failure drops it.
        purchasingInApp = false;

        if (succeeded)
        {
            RewardSuccessfulPurchase();
        }
        else
        {
            currentPurchase = null;
        }
    }
    /// <summary>
    /// Called whenever a purchase has been made but the app was closed before the actual confirmation.
    /// </summary>
    /// <param name="inAppID">In App ID.</param>
    /// <param name="succeeded">If set to <c>true</c> succeeded.</param>
    private void awardInterruptedPurchases(string inAppID, bool succeeded)
    {
    }
    /// <summary>
    /// Rewards players after a successful purchase.
    /// </summary>
    private void RewardSuccessfulPurchase()
    {
        // Nothing is granted when no purchase is recorded. currentPurchase is still cleared at the
        // end.
        if (currentPurchase != null)
        {
            // Product IDs map to rewards exactly as in restoreAppsCallback: double coins, one
            // character index each, or characters 1 to 4 together.
            if (currentPurchase.InAppId == "com.cydenex.uptoy.doublecoins")
            {
                ApplicationModel.SaveData.DoubleCoins = true;
                Debug.Log("Double Coins purchased!");
            }
            else if (currentPurchase.InAppId == "com.cydenex.uptoy.cebolinha")
            {
                ApplicationModel.SaveData.OwnedCharacters.Add(1);
            }
            else if (currentPurchase.InAppId == "com.cydenex.uptoy.cascao")
            {
                ApplicationModel.SaveData.OwnedCharacters.Add(2);
            }
            else if (currentPurchase.InAppId == "com.cydenex.uptoy.magali")
            {
                ApplicationModel.SaveData.OwnedCharacters.Add(3);
            }
            else if (currentPurchase.InAppId == "com.cydenex.uptoy.mauricio")
            {
                ApplicationModel.SaveData.OwnedCharacters.Add(4);
            }
            else if (currentPurchase.InAppId == "com.cydenex.uptoy.allcharacters")
            {
                ApplicationModel.SaveData.OwnedCharacters.Add(1);
                ApplicationModel.SaveData.OwnedCharacters.Add(2);
                ApplicationModel.SaveData.OwnedCharacters.Add(3);
                ApplicationModel.SaveData.OwnedCharacters.Add(4);
            }

            // The transaction is logged under the item's translated name, using the effective
            // price: the discount when above -1, otherwise the standard price.
            GoogleAnalyticsV3.instance.LogTransaction("TRANS_" + ResourcesManager.GetTerm(currentPurchase.ItemNameID), currentPurchase.InAppId, currentPurchase.DiscountItemPrice > -1 ? currentPurchase.DiscountItemPrice : currentPurchase.StandardItemPrice, 0, 0);

            // The server in-app record is found by the product's server ID. The price is sent
            // formatted as currency for the current culture.
            InAppData inApp = ApplicationModel.RalbedorData.InAppDataList.Find(x => x.Id == currentPurchase.ServerID);

            if (currentPurchase.DiscountItemPrice > -1)
            {
                StartCoroutine(CydenexAnalytics.SendInAppPurchase(inApp.Id, inApp.MoneyTierId, "", string.Format("{0:C}", currentPurchase.DiscountItemPrice)));
            }
            else
            {
                StartCoroutine(CydenexAnalytics.SendInAppPurchase(inApp.Id, inApp.MoneyTierId, "", string.Format("{0:C}", currentPurchase.StandardItemPrice)));
            }

            // The shop is rebuilt before saving, so the save also holds any CurrentCharacter
            // change that ConfirmationCallback made on the character tab.
            ConfirmationCallback();

            SaveGame<SaveData>  gameData = new SaveGame<SaveData>(ApplicationModel.SaveData);
            gameData.Save();
        }

        currentPurchase = null;
    }
    #endregion
    #region Ad Methods
    /// <summary>
    /// Checks if ad available to watch.
    /// </summary>
    private void CheckForVideoAd()
    {
        // If available, shows button to watch ad
        if (HZIncentivizedAd.IsAvailable())
        {
            // The ad button appears only when an incentivized ad is ready.
            watchVideoAdBtn.gameObject.SetActive(true);
        }
        else
        {
            // With no ad ready, the button is hidden and a fetch is started, so a later tab visit
            // may find one available.
            watchVideoAdBtn.gameObject.SetActive(false);
            // Pre-loads ad, because it wasn't available when asked before.
            HZIncentivizedAd.Fetch();

        }
    }

    /// <summary>
    /// Watches the video.
    /// </summary>
    public void WatchVideo()
    {

        if (HZIncentivizedAd.IsAvailable())
        {
            // The listener reacts to the ad's result state strings. A completed ad grants the
            // reward; an incomplete ad is only logged.
            HZIncentivizedAd.AdDisplayListener listener = delegate (string adState, string adTag)
            {
                if (adState.Equals("incentivized_result_complete"))
                {
                    rewardWindow.transform.parent.gameObject.SetActive(true);
                    rewardWindow.FeedbackWindow();


                    // Adds the fixed video reward to the balance and saves it at once.
                    ApplicationModel.SaveData.Coins += ApplicationModel.VIDEO_REWARD;

                    SaveGame<SaveData>  gameData = new SaveGame<SaveData>(ApplicationModel.SaveData);
                    gameData.Save();
                    // The reward is logged under the tab that was open when the ad finished.
                    switch (currentTab)
                    {
                        case ApplicationModel.characterTab:
                            GoogleAnalyticsV3.instance.LogEvent("UnityAds", "Watched", "CHARACTERS TAB", 1);
                            break;
                        case ApplicationModel.coinBundleTab:
                            GoogleAnalyticsV3.instance.LogEvent("UnityAds", "Watched", "COIN BUNDLE TAB", 1);
                            break;
                        case ApplicationModel.powerupTab:
                            GoogleAnalyticsV3.instance.LogEvent("UnityAds", "Watched", "POWER UP TAB", 1);
                            break;
                        case ApplicationModel.specialTab:
                            GoogleAnalyticsV3.instance.LogEvent("UnityAds", "Watched", "SPECIAL ITEMS TAB", 1);
                            break;
                    }
                    StartCoroutine(CydenexAnalytics.SendAdFeedback((int)AdClickedArea.ShopAds, "Video Rewarded"));

                    // The ad button is hidden after a reward. ReloadPlayerCoins rebinds the buy
                    // buttons, since the new balance may make more items affordable.
                    watchVideoAdBtn.gameObject.SetActive(false);
                    ReloadPlayerCoins();
                }
                if (adState.Equals("incentivized_result_incomplete"))
                {
                    GoogleAnalyticsV3.instance.LogEvent("UnityAds", "Not Watched", "Save Me", 1);
                }

            };

            // The listener is registered before Show, so results from this ad display reach it.
            HZIncentivizedAd.SetDisplayListener(listener);
            HZIncentivizedAd.Show();


        }
    }
    #endregion

    public void BackToMenu_Click() {
        // Returning to the tab chooser is logged as the shop screen view.
        GoogleAnalyticsV3.instance.LogScreen("SHOP");
    }


    // Update is called once per frame
    void Update()
    {
        // Escape is handled only when no object tagged "Popup" is active and the shop tutorial is
        // finished.
        if (Input.GetKeyDown(KeyCode.Escape) && !GameObject.FindWithTag("Popup") && !ApplicationModel.SaveData.ShowShopTutorial)
        {
            if (menuButton.gameObject.activeSelf)
            {
                // Inside a tab, Escape acts like pressing the visible back button. On the tab
                // chooser, it deactivates the whole shop, which runs OnDisable.
                menuButton.onClick.Invoke();
            }
            else
            {
                gameObject.SetActive(false);
            }
        }
    }
    #endregion Methods
}
