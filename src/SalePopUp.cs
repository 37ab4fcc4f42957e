/*
 * Shows the IOTD sale. It finds the offered server id in the shop listing, works out the old and
 * new prices and the discount percentage, and wires the buy button. With enough coins a purchase
 * goes through a ConfirmPopUp. Otherwise it goes through the coin bundle popup, which can call
 * InAppCallback to retry. A confirmed purchase dismisses this popup. All button listeners are
 * removed in OnDisable.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Linq;

public class SalePopUp : MonoBehaviour, IShopCallbacks {
	[SerializeField] private Text percentage;
    [SerializeField] private Text oldPriceText;
    [SerializeField] private Text newPriceText;
    [SerializeField] private Button CloseBtn;

    [SerializeField] private ShopItemListing shopListing;
    [SerializeField] private Canvas confirmPrefab;
    [SerializeField] private Canvas coinBundlePrefab;
    
    /// <summary>
    /// The offer's new price, compared against the coin balance in ShowConfirmation and
    /// InAppCallback.
    /// </summary>
    private float price;

    [SerializeField] private Image itemIcon;
    [SerializeField] private Button buyButton;
    /// <summary>
    /// Kept so that InAppCallback can reopen the confirmation for the same offer.
    /// </summary>
    private ShopItem IOTDHolder;

    [SerializeField] private GameObject coinIcon;
    [SerializeField] private GameObject coinIconBtn;

    /// <summary>
    /// True when the offered power-up is at upgrade level 6 or above. The buy button is then
    /// hidden.
    /// </summary>
    private bool maxedOut;

    void OnEnable(){
        SetupBoxContents();

        CloseBtn.onClick.AddListener(() => {
            StartCoroutine(DismissPopup());
        });

		StartCoroutine(Auto.MoveTo(transform, Vector3.zero, 0.8f, EaseType.ElasticOut));
	}

    void OnDisable() {
        CloseBtn.onClick.RemoveAllListeners();
        buyButton.onClick.RemoveAllListeners();
    }

    public IEnumerator DismissPopup() {
        GoogleAnalyticsV3.instance.LogScreen("MAIN MENU");
        // OnDisable is called directly to strip the listeners at once. Deactivating the parent
        // runs it again, which removes nothing further.
        OnDisable();
        transform.parent.gameObject.SetActive(false);
        yield return null;
    }
    
    private void SetupBoxContents() {
        ShopItem IOTD = null;
        int index = -1;
        maxedOut = false;
        // A server id of -1, or one that EvaluateShopTab finds in no list, leaves the popup
        // contents as they were.
        int serverID = ApplicationModel.RalbedorData.IOTD_ID;
        int tabId = EvaluateShopTab(serverID);
        if (serverID != -1 && tabId != -1) {
            string itemKind = string.Empty;
            switch (tabId) {
            case ApplicationModel.powerupTab:
                index = System.Array.FindIndex(shopListing.PowerupItens, x => x.serverID == serverID);
                IOTD = shopListing.PowerupItens[index];
                itemKind = "PowerUp";
                break;
            case ApplicationModel.characterTab:
                index = System.Array.FindIndex(shopListing.CharacterItens, x => x.serverID == serverID);
                IOTD = shopListing.CharacterItens[index];
                itemKind = "Character";
                break;
            case ApplicationModel.coinBundleTab:
                index = System.Array.FindIndex(shopListing.CoinBundleItens, x => x.serverID == serverID);
                IOTD = shopListing.CoinBundleItens[index];
                itemKind = "Coin Bundle";
                break;
            case ApplicationModel.specialTab:
                index = System.Array.FindIndex(shopListing.SpecialItens, x => x.serverID == serverID);
                IOTD = shopListing.SpecialItens[index];
                itemKind = "Special Item";
                break;
            }
            
            if (IOTD == null) {
                return;
            }
            
            itemIcon.sprite = IOTD.itemIcon;

            // SetPrice fills the standard and discount prices before they are read below.
            IOTD.SetPrice();

            float oldPrice = IOTD.standardItemPrice;
            float newPrice = IOTD.discountItemPrice;
            
            //Go through and calculate the price multiplier for the power up
            if (tabId == ApplicationModel.powerupTab) {
                PowerUpShopItem pu = IOTD as PowerUpShopItem;
                PowerUpLevel level = ApplicationModel.SaveData.PowerUpPool.FirstOrDefault(x => x.powerUpID == pu.powerUpID);
                if (level.upgradeLevel >= 6) {
                    maxedOut = true;
                }
                // The (int) cast truncates only the base price, which is then scaled by
                // (upgradeLevel + 1) times levelUpMultiplier. A base of 100 at level 2 becomes 100
                // * 3 * levelUpMultiplier, the same formula ShopBox uses.
                oldPrice = (int)IOTD.standardItemPrice * ((level.upgradeLevel + 1) * ApplicationModel.levelUpMultiplier);
                newPrice = (int)IOTD.discountItemPrice * ((level.upgradeLevel + 1) * ApplicationModel.levelUpMultiplier);
            }

            // The discount rounds up. Old 90 and new 60 give (1 - 0.667) * 100 = 33.3, which shows
            // as 34%.
            int percent = Mathf.CeilToInt((1f - (newPrice / oldPrice)) * 100);
            percentage.text = percent.ToString() + "%";

            price = newPrice;
            newPriceText.text = newPrice.ToString();
            oldPriceText.text = oldPrice.ToString();
            // A price of zero or less shows a localized string instead of the number.
            if (price <= 0) {
                newPriceText.text = RALBEDOR.Translations.ResourcesManager.GetString(37);
            }
            if (tabId == ApplicationModel.coinBundleTab) {
                coinIcon.gameObject.SetActive(false);
                coinIconBtn.gameObject.SetActive(false);
                // Coin bundles are priced in money, so the coin icons are hidden and the price
                // uses the current culture's currency format.
                newPriceText.text = string.Format("{0:C}", newPrice);
            }

            // The scaled prices are written back onto the listing item itself, the same object
            // later handed to ConfirmPopUp.
            IOTD.standardItemPrice = oldPrice;
            IOTD.discountItemPrice = newPrice;

            buyButton.onClick.AddListener (() => {
                ShowConfirmation(IOTD);
            });

            IOTDHolder = IOTD;
            GoogleAnalyticsV3.instance.LogEvent("Special Offer Discount", itemKind, RALBEDOR.Translations.ResourcesManager.GetTerm(IOTD.itemNameID), percent);

            buyButton.gameObject.SetActive(!maxedOut);
        }
    }

    private void ShowConfirmation (ShopItem item) {
        // If the coins fall short of price, the coin bundle popup opens instead.
        if (price <= ApplicationModel.SaveData.Coins) {
            Canvas newCanvas = Instantiate(confirmPrefab);
            // The confirmation canvas must contain a child named CONFIRM POPUP that holds a
            // ConfirmPopUp. That component gets the item, its shop tab and this object for
            // callbacks before its strings are set up.
            GameObject popup = newCanvas.transform.FindChild("CONFIRM POPUP").gameObject;
            ConfirmPopUp confirmPopUp = popup.GetComponent<ConfirmPopUp>();
            confirmPopUp.itemToPurchase = item;
            confirmPopUp.tab = EvaluateShopTab(item.serverID);
            confirmPopUp.salePopupCallback = this;

            confirmPopUp.SetupStrings();
        } else {
            ShowCoinBundlePopUp();
        }
    }

    public void ConfirmationCallback() {
        StartCoroutine(DismissPopup());
    }

    /// <summary>
    /// Cancelling leaves the sale popup open.
    /// </summary>
    public void CancellationCallback() {
    }

    private void ShowCoinBundlePopUp() {
        // GameObject.Find only finds active objects, so an active object named COIN POPUP must
        // exist in the scene.
        GameObject coinBundle = GameObject.Find("COIN POPUP");
        CoinBundlePopUp bundlePopUp = coinBundle.GetComponent <CoinBundlePopUp> ();
        bundlePopUp.salePopupCallback = this;
        bundlePopUp.OpenPopup();
    }

    public void InAppCallback () {
        // Runs after an in-app coin purchase. The confirmation reopens only if the new balance now
        // covers price.
        if (price <= ApplicationModel.SaveData.Coins) {
            ShowConfirmation (IOTDHolder);
        }
    }

    /// <summary>
    /// Returns the tab that holds serverID, or -1. When IOTD_isInApp is false it searches
    /// power-ups, then characters, then specials; when true, specials, then coin bundles. The first
    /// match wins, so an id found in two lists resolves to the earlier one.
    /// </summary>
    private int EvaluateShopTab(int serverID) {
        int index;
        if (!ApplicationModel.RalbedorData.IOTD_isInApp) {
            index = System.Array.FindIndex(shopListing.PowerupItens, x => x.serverID == serverID);
            if (index > -1) {
                return ApplicationModel.powerupTab;
            }
            index = System.Array.FindIndex(shopListing.CharacterItens, x => x.serverID == serverID);
            if (index > -1) {
                return ApplicationModel.characterTab;
            }
            index = System.Array.FindIndex(shopListing.SpecialItens, x => x.serverID == serverID);
            if (index > -1) {
                return ApplicationModel.specialTab;
            }
        } else {
            index = System.Array.FindIndex(shopListing.SpecialItens, x => x.serverID == serverID);
            if (index > -1) {
                return ApplicationModel.specialTab;
            }
            index = System.Array.FindIndex(shopListing.CoinBundleItens, x => x.serverID == serverID);
            if (index > -1) {
                return ApplicationModel.coinBundleTab;
            }
        }
        return -1;
    }

    void Update() {
        if (Input.GetKeyDown(KeyCode.Escape)) {
            // FindWithTag returns null when nothing tagged Popup is open, so Escape closes the
            // sale only when no other popup is showing.
            GameObject pop = GameObject.FindWithTag("Popup");
            if (!pop) {
                CloseBtn.onClick.Invoke();
            }
        }
    }
}
