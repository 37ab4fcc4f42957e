/*
 * Shows a popup that lists coin bundles from shopListing, each in a pooled CoinShopBox whose buy
 * button opens a store purchase. Awake builds the list, first waiting for the price-fetch
 * coroutines if prices have not been received yet. A purchase keeps the bundle in currentPurchase
 * until purchaseInAppCallback reports the result. On success the coins are added, the purchase is
 * reported and saved, and the coins shown by menuCallback are refreshed. Dismissing runs the
 * registered callbacks once and clears them, and the close button behaves differently when
 * SetupForMiniMenu has marked this as a mini shop.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

using RALBEDOR.Translations;

public class CoinBundlePopUp: MonoBehaviour
{
    [SerializeField]
    public GameObject popChild;

	[SerializeField]
	private Button closeBtn;
    [SerializeField]
    private GameObject shopBoxContainer;
    [SerializeField]
    private ShopItemListing shopListing;
    [SerializeField]
    private CoinShopBox shopBoxPrefab;
    private List<CoinShopBox> shopBoxes;
    private List<Button> buyButtons;
	private List<CoinBundleShopItem> currentShopList;
    [SerializeField]
    private Button backButton;

    [SerializeField]
    private GameObject confirmCanvas;
    [SerializeField]
    private Text purchaseText;
    [SerializeField]
    private GameObject OKButton;

    /// <summary>
    /// The caller sets these callbacks. shopManagerCallback, salePopupCallback and saveMeCallback
    /// are cleared after every dismiss, while menuCallback stays for coin refreshes and
    /// DismissShopMenu.
    /// </summary>
    public ShopScreenManager shopManagerCallback;
    public ShopScreenManager menuCallback;
    /// <summary>
    /// Set by SetupForMiniMenu and cleared in AttemptCallbacks, but only when shopManagerCallback
    /// is set.
    /// </summary>
    private bool isMiniShop;
    public IShopCallbacks salePopupCallback;
    public SaveMePopUp saveMeCallback;

    private bool purchasingInApp;

    /// <summary>
    /// The bundle whose store call is pending. It is set in PurchaseInApp and cleared after either
    /// result.
    /// </summary>
    private CoinBundleShopItem currentPurchase;

    private void Awake()
    {
		GetComponent<Canvas>().worldCamera = Camera.main;

        currentPurchase = null;

        // The pool must exist before SpawnShopBoxes calls Spawn.
        ObjectPoolExtensions.CreatePool<CoinShopBox>(shopBoxPrefab);

        shopBoxes = new List<CoinShopBox>();
        buyButtons = new List<Button>();

        backButton.gameObject.SetActive(false);

        // Prices are fetched first when missing, so the boxes are built with the fetched prices.
        if (!ApplicationModel.RalbedorData.PricesReceived)
        {
            StartCoroutine(LoadPrices());
        }
        else
        {
            StartCoroutine(SetupShopList());
        }
    }

    private void OnEnable()
    {
        // Rewires the close button on every enable, which discards listeners added earlier by
        // SetupForMenu or SetupForMiniMenu. In mini mode, closing only hides popChild and skips
        // the callbacks; otherwise it goes through DismissScreen.
        if (isMiniShop)
        {
            closeBtn.onClick.RemoveAllListeners();
            closeBtn.onClick.AddListener(() =>
               {
                   OnDisable();
               });
            backButton.gameObject.SetActive(false);
        }
        else
        {
            closeBtn.onClick.RemoveAllListeners();
            closeBtn.onClick.AddListener(() =>
               {
                   DismissScreen();
               });
        }
    }

    private void OnDisable()
    {
        // Hides only the child panel, so this component and its Escape check stay active.
        popChild.SetActive(false);      
    }

    private IEnumerator LoadPrices()
    {
        // The two price requests run one after the other before the list is built.
        yield return StartCoroutine(CydenexAnalytics.GetItemPrices());
        yield return StartCoroutine(CydenexAnalytics.GetInAppPrices());

        StartCoroutine(SetupShopList());

        yield return null;
    }

    // Scroll menu Code
    #region ScrollSnapMenu
    private IEnumerator SetupShopList()
    {
        // Old boxes are recycled first, so rebuilding the list does not duplicate entries.
        ClearShopList();

        Vector3 pos = shopBoxContainer.transform.position;
        // Resets the container's world Y to 0 before it is filled.
        pos.y = 0;
        shopBoxContainer.transform.position = pos;
   
        SpawnShopBoxes();
        SetupBuyButtons();
        InitInApps();

        yield return null;
    }

    private void SpawnShopBoxes()
    {
		currentShopList = shopListing.CoinBundleItens.ToList();

        for (int i = 0; i < currentShopList.Count; i++)
        {
            CoinShopBox _tempBox = shopBoxPrefab.Spawn();
            _tempBox.transform.SetParent(shopBoxContainer.transform);
            _tempBox.transform.localScale = Vector3.one;

			// SetupBox computes the prices and writes the texts; the lines below copy the chosen
			// price back into the list entry and replace two of those texts.
			_tempBox.SetupBox(currentShopList[i]);

			if (_tempBox.thisProduct.discountItemPrice > -1f)
			{
				currentShopList[i].discountItemPrice = _tempBox.thisProduct.discountItemPrice;
			}
			else
			{
				currentShopList[i].standardItemPrice = _tempBox.thisProduct.standardItemPrice;
			}

            if (_tempBox.thisProduct.additionalBunnies > 0)
            {
                // Uses string 120 when there is more than one extra, otherwise string 117. This
                // replaces the bonus text that SetupBox wrote.
                _tempBox.additionalItems.text = "+ " + _tempBox.thisProduct.additionalBunnies.ToString() + " " + (_tempBox.thisProduct.additionalBunnies > 1 ? ResourcesManager.GetString(120) : ResourcesManager.GetString(117));
            }
            else
            {
                _tempBox.additionalItems.text = string.Empty;
            }

			// Case da InApp
			if (_tempBox.thisProduct.discountItemPrice > -1f)
			{
                // Replaces the plain-number price from SetupBox with a currency-formatted one.
                _tempBox.itemRealPrice.text = string.Format("{0:C}", _tempBox.thisProduct.discountItemPrice);
			}
			else
			{
                _tempBox.itemRealPrice.text = string.Format("{0:C}", _tempBox.thisProduct.standardItemPrice);
			}

            shopBoxes.Add(_tempBox);
            buyButtons.Add(_tempBox.buyBtn);
        }
    }

    private void SetupBuyButtons()
    {
        for (int i = 0; i < buyButtons.Count; i++)
        {
            // Only buttons whose objects are active get a listener; SetupBox activates every
            // button it sets up.
            if (buyButtons[i].gameObject.activeSelf)
            {
                int tempIndex = i; // use a new variable to feed the button listener because if directly use the for index, it stores the last iteration of it 

                buyButtons[i].onClick.AddListener(() =>
                    {
                        PurchaseInApp(tempIndex);
                    });
            }
        }
    }

    /// <summary>
    /// The index refers to shopListing.CoinBundleItens directly, which matches the box order
    /// because the boxes are spawned in that order. The OK button stays hidden and string 300 is
    /// shown until the store callback arrives.
    /// </summary>
    public void PurchaseInApp(int inappIndex)
    {
        purchasingInApp = true;

        OKButton.SetActive(false);
        purchaseText.text = ResourcesManager.GetString(300);

        currentPurchase = shopListing.CoinBundleItens[inappIndex];
        StoreWaiter.instance.OpenCallStore(shopListing.CoinBundleItens[inappIndex].inAppId, purchaseInAppCallback);
    }

    void ClearShopList()
    {
        foreach (CoinShopBox box in shopBoxes)
        {
            // Returns each box to the pool, and the listeners are removed so recycled buttons
            // start without handlers.
            box.Recycle();
        }

        shopBoxes = new List<CoinShopBox>();

        foreach (Button button in buyButtons)
        {
            button.onClick.RemoveAllListeners();
        }

        buyButtons.Clear();
        buyButtons = new List<Button>();
    }

    #endregion

    public void OpenPopup()
    {
        popChild.SetActive(true);
        GoogleAnalyticsV3.instance.LogScreen("COIN BUNDLE SHOP");
    }

    public void SetupForMenu()
    {
        backButton.gameObject.SetActive(true);
        backButton.GetComponentInChildren<Text>().text = ResourcesManager.GetString(3);
        // Adds to the close button without removing existing listeners; OnEnable later replaces
        // them all.
        closeBtn.onClick.AddListener(() =>
            {
                DismissShopMenu();
            });
        backButton.onClick.RemoveAllListeners();
        backButton.onClick.AddListener(() =>
            {
                DismissScreen();
            });
    }

    public void SetupForMiniMenu()
    {
        backButton.gameObject.SetActive(false);
        closeBtn.onClick.AddListener(() =>
            {
                OnDisable();
            });
        isMiniShop = true;
    }

    public void DismissShopMenu()
    {
        menuCallback.gameObject.SetActive(false);
    }

    public void DismissScreen()
    {
        AttemptCallbacks();
        OnDisable();
    }

    private void AttemptCallbacks()
    {
        // shopManagerCallback gets MiniShopCallback in mini mode, which also clears the flag, and
        // InAppCallback otherwise. After that, at most one of the sale and save-me callbacks runs,
        // with the sale callback first.
        if (shopManagerCallback != null)
        {
            if (isMiniShop)
            {
                isMiniShop = false;
                shopManagerCallback.MiniShopCallback();
            }
            else
            {
                shopManagerCallback.InAppCallback();
            }
        }
        if (salePopupCallback != null)
        {
            salePopupCallback.InAppCallback();
        }
        else if (saveMeCallback != null)
        {
            saveMeCallback.InAppCallback();
        }
        // All three are cleared, so each registration fires at most once.
        shopManagerCallback = null;
        salePopupCallback = null;
        saveMeCallback = null;
    }

    // InApp Implementation START
    private void InitInApps()
    {
    }

    private void createdCallback(bool succeeded)
    {
        Debug.Log("InApp createdCallback: " + succeeded);
    }

    private void awardInterruptedPurchases(string inAppID, bool succeeded)
    {
    }

    protected virtual void purchaseInAppCallback(string inAppID, bool succeeded)
    {
        purchasingInApp = false;

        OKButton.SetActive(true);

        Debug.Log("Buy Tier: " + inAppID + "    Succeeded: " + succeeded);

        // Finds the server entry whose Id matches the bundle's serverID; List.Find returns null
        // when there is no match.
        InAppData correspondingData = ApplicationModel.RalbedorData.InAppDataList.Find(x => x.Id == currentPurchase.serverID);

        if (succeeded)
        {
            GoogleAnalyticsV3.instance.LogTransaction("TRANS_" + ResourcesManager.GetTerm(currentPurchase.itemNameID), inAppID, correspondingData.MoneyPrice, 0, 0);
            RewardSuccessfulPurchase();
            purchaseText.text = ResourcesManager.GetString(30);
        }
        else
        {
            GoogleAnalyticsV3.instance.LogEvent("Purchase", "Cancelled", ResourcesManager.GetTerm(currentPurchase.itemNameID), 1);
            // On failure the pending bundle is dropped here; on success RewardSuccessfulPurchase
            // clears it.
            currentPurchase = null;

            purchaseText.text = ResourcesManager.GetString(301);
        }
    }

    private void RewardSuccessfulPurchase()
    {
        // Adds the bundle's coins, reports the effective price formatted as currency, saves, and
        // then refreshes the coin display in mini or full form.
        if (currentPurchase != null)
        {
            ApplicationModel.SaveData.Coins += currentPurchase.coinsToGrant;
            Debug.Log("Coins Earned: " + currentPurchase.coinsToGrant);

            // Save the new inApp purchase to sync online and offline
            InAppData correspondingData = ApplicationModel.RalbedorData.InAppDataList.Find(x => x.Id == currentPurchase.serverID);
            if (currentPurchase.discountItemPrice > -1f)
            {
                StartCoroutine(CydenexAnalytics.SendInAppPurchase(correspondingData.Id, correspondingData.MoneyTierId, string.Empty, string.Format("{0:C}", currentPurchase.discountItemPrice)));
            }
            else
            {
                StartCoroutine(CydenexAnalytics.SendInAppPurchase(correspondingData.Id, correspondingData.MoneyTierId, string.Empty, string.Format("{0:C}", currentPurchase.standardItemPrice)));
            }

            SaveGame<SaveData> save = new SaveGame<SaveData>(ApplicationModel.SaveData);
            save.Save();

            if (menuCallback != null)
            {
                if (isMiniShop)
                {
                    menuCallback.ReloadPlayerCoinsMini();
                }
                else
                {
                    menuCallback.ReloadPlayerCoins();
                }
            }
        }
        currentPurchase = null;
    }

    // InApp Implementation END


    private void LateUpdate()
    {
        // Checked in LateUpdate: Escape (also the Android back button in Unity) dismisses the
        // popup, but only while the panel is visible.
        if (Input.GetKeyDown(KeyCode.Escape) && popChild.activeSelf)
        {
            Debug.Log("Back Button pressed");
            DismissScreen();
        }
    }
}
