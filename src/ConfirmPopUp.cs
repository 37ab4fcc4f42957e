/*
 * Runs a confirmation popup for spending coins on a shop item, then swaps in a success panel.
 * itemToPurchase, tab and the callbacks are public fields that are read here but never assigned,
 * so they must be filled from outside before SetupStrings and BuyItem use them. BuyItem sends the
 * item by tab to one of four purchase methods. Each of these deducts coins, reports the sale,
 * updates ApplicationModel.SaveData, saves and then notifies a callback. Button listeners are
 * added on enable and removed on disable, and dismissing destroys the popup's parent object.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Linq;
using RALBEDOR;
using RALBEDOR.Translations;

public class ConfirmPopUp : MonoBehaviour {
	[SerializeField]
	private Text windowTitle;
	[SerializeField]
	private Text playerCoins;
	[SerializeField]
	private Text cost;
	[SerializeField]
	private Text result;
	[SerializeField]
	private Button BuyBtn;
	[SerializeField]
	private Button CancelBtn;
	[SerializeField]
	private Text success;
	[SerializeField]
	private Button OkBtn;
	[SerializeField]
	private GameObject parentCanvas;


	/// <summary>
	/// Format template built in SetupStrings: a localized prompt, a line break and a {0} slot for
	/// the item name.
	/// </summary>
	private string confirmLabel;

	/// <summary>
	/// SetupStrings and every purchase method dereference this, so it must be set before either
	/// runs.
	/// </summary>
	[HideInInspector]
	public ShopItem itemToPurchase;
	/// <summary>
	/// Matched against ApplicationModel tab constants in BuyItem; a value matching none makes the
	/// Buy button do nothing.
	/// </summary>
	[HideInInspector]
	public int tab;

	[SerializeField]
	private ShopItemListing shopListing;
				
	/// <summary>
	/// Takes priority over salePopupCallback in AttemptCallbacks; it is set to null when the shop
	/// tutorial ends during a special-item purchase.
	/// </summary>
	public ShopScreenManager shopManagerCallback;
	public IShopCallbacks salePopupCallback = null;

	/// <summary>
	/// Filled only in the shop-tutorial branch of PurchaseSpecialItem.
	/// </summary>
	private GameObject[] tutoButtons;

	#region Unity Methods

	private void OnEnable()
	{
		parentCanvas.GetComponent<Canvas>().renderMode = RenderMode.ScreenSpaceCamera;

		// Starts 590 units below its resting spot so the coroutine below can tween it to the
		// origin with an elastic ease over 0.7 seconds.
		transform.position -= Vector3.up * 590;

		windowTitle.gameObject.SetActive(true);
		cost.gameObject.SetActive(true);
		result.gameObject.SetActive(true);
		CancelBtn.gameObject.SetActive(true);
		BuyBtn.gameObject.SetActive(true);

		playerCoins.text = ApplicationModel.SaveData.Coins.ToString();
		// These listeners are cleared in OnDisable, so enabling the popup again does not stack
		// duplicate handlers.
		CancelBtn.onClick.AddListener(() => DismissPopup());
		BuyBtn.onClick.AddListener(() => BuyItem());

		StartCoroutine(Auto.MoveTo(transform, Vector3.zero, 0.7f, EaseType.ElasticOut));

		// The success panel starts hidden; SuccessFeedback swaps it in after a purchase.
		success.gameObject.SetActive(false);
		OkBtn.onClick.AddListener(() => DismissPopup());
		OkBtn.gameObject.SetActive(false);
	}

	private void OnDisable()
	{
		CancelBtn.onClick.RemoveAllListeners();
		BuyBtn.onClick.RemoveAllListeners();

		OkBtn.onClick.RemoveAllListeners();
	}

	#endregion

	#region Private Methods

	private void DismissPopup()
	{
		// OnDisable is called directly so the buttons lose their listeners before the parent, and
		// with it this popup, is destroyed.
		OnDisable();
		Destroy(transform.parent.gameObject);
	}

	public void SetupStrings()
	{
		playerCoins.text = ApplicationModel.SaveData.Coins.ToString();

		// A discount price of -1 means no discount, and any value from 0 up replaces the standard
		// price; the purchase methods use the same test.
		if(itemToPurchase.discountItemPrice > -1)
		{
			// Cost is shown negated, e.g. 150 displays as -150, while result is coins minus price,
			// e.g. 500 - 150 = 350, which can go below zero.
			cost.text = (itemToPurchase.discountItemPrice * -1).ToString();
			result.text = (ApplicationModel.SaveData.Coins - (int)itemToPurchase.discountItemPrice).ToString();
		}
		else
		{
			cost.text = (itemToPurchase.standardItemPrice * -1).ToString();
			result.text = (ApplicationModel.SaveData.Coins - (int)itemToPurchase.standardItemPrice).ToString();
		}

		// The localized prompt is followed by the item name on a new line and a question mark.
		confirmLabel = ResourcesManager.GetString(29) + "\n{0}?";
		windowTitle.text = string.Format(confirmLabel, ResourcesManager.GetString(itemToPurchase.itemNameID));
	}

	/// <summary>
	/// Each purchase runs before SuccessFeedback so the coin label shows the balance after the
	/// deduction; a tab matching no case leaves the popup unchanged.
	/// </summary>
	private void BuyItem()
	{
		switch(tab)
		{
		case ApplicationModel.powerupTab:
			PurchasePowerupItem(itemToPurchase);
			SuccessFeedback();
		break;
		
		case ApplicationModel.characterTab:
			PurchaseCharacterItem(itemToPurchase);
			SuccessFeedback();
		break;

		case ApplicationModel.specialTab:
			PurchaseSpecialItem(itemToPurchase);
			SuccessFeedback();
		break;

		case ApplicationModel.scenariosTab:
			PurchaseScenario(itemToPurchase);
			SuccessFeedback();
		break;
		}
	}

	/// <summary>
	/// Charges coins, reports the sale, raises the matching power-up level and saves. The cast
	/// assumes item is a PowerUpShopItem.
	/// </summary>
	public void PurchasePowerupItem(ShopItem item)
	{
		PowerUpShopItem powProduct = item as PowerUpShopItem;

		// upgradeAmt ends up in the logged product label, and costAmt is the coin amount logged.
		int upgradeAmt = 0;
		int costAmt = 0;

		// Coin transactions
		if(powProduct.discountItemPrice > -1)
		{
			ApplicationModel.SaveData.Coins -= (int)powProduct.discountItemPrice;
			costAmt = (int)powProduct.discountItemPrice;
			// The ItemData with the same server ID supplies the price ID sent with the sale:
			// DiscPriceId for a discounted buy, CoinPriceId otherwise.
			ItemData analyticsItem = ApplicationModel.RalbedorData.ItemDataList.Find(x => x.Id == powProduct.serverID);
			StartCoroutine(CydenexAnalytics.SendItemPurchase(powProduct.serverID, analyticsItem.DiscPriceId));
		}
		else
		{
			ApplicationModel.SaveData.Coins -= (int)powProduct.standardItemPrice;	
			costAmt = (int)powProduct.standardItemPrice;
			ItemData analyticsItem = ApplicationModel.RalbedorData.ItemDataList.Find(x => x.Id == powProduct.serverID);
			StartCoroutine(CydenexAnalytics.SendItemPurchase(powProduct.serverID, analyticsItem.CoinPriceId));
		}

		// Add PowerUps
		if(powProduct.powerUpID == 999)
		{
		}
		else
		{
			if(powProduct.powerUp is TurboType)
			{
				var turboType = powProduct.powerUp as TurboType;

				// Unlocked means the item's level is below the saved level for its kind, so the
				// pool already holds an entry to upgrade.
				if(PowerUpMethods.PowerUpUnlocked(item))
				{
					var turbo = ApplicationModel.SaveData.PowerUpPool.FirstOrDefault((x) => { return x.powerUpID == powProduct.powerUpID;});	
					// Post-increment: upgradeAmt gets the level before the rise, e.g. a stored 2
					// becomes 3 and 2 is logged.
					upgradeAmt = turbo.upgradeLevel++;
				}
				else
				{
					// On a first purchase the kind's saved level rises by one and a pool entry at
					// upgrade 0 is added; e.g. item level 0 with RocketLevel 0 fails 0 < 0,
					// RocketLevel becomes 1, and the next buy passes 0 < 1 and upgrades the entry.
					switch(turboType.turboKind)
					{
						case TurboKinds.Rocket:
							upgradeAmt = ApplicationModel.SaveData.RocketLevel++;
							break;

						case TurboKinds.Balloon:
							upgradeAmt = ApplicationModel.SaveData.BalloonLevel++;
							break;
					}

					ApplicationModel.SaveData.PowerUpPool.Add(new PowerUpLevel(powProduct.powerUpID, 0));
				}
			}

			else if(powProduct.powerUp is MagnetType)
			{

				// Magnet, shield and umbrella follow the turbo pattern, each with its own saved
				// level field.
				if(PowerUpMethods.PowerUpUnlocked(item))
				{
					var magnet = ApplicationModel.SaveData.PowerUpPool.FirstOrDefault((x) => { return x.powerUpID == powProduct.powerUpID;});	
					upgradeAmt = magnet.upgradeLevel++;
				}
				else
				{
					upgradeAmt = ApplicationModel.SaveData.MagnetLevel++;
					ApplicationModel.SaveData.PowerUpPool.Add(new PowerUpLevel(powProduct.powerUpID, 0));
				}
			}

			else if(powProduct.powerUp is ShieldType)
			{
				
				if(PowerUpMethods.PowerUpUnlocked(item))
				{
					var shield = ApplicationModel.SaveData.PowerUpPool.FirstOrDefault((x) => { return x.powerUpID == powProduct.powerUpID;});	
					upgradeAmt = shield.upgradeLevel++;
				}
				else
				{
					upgradeAmt = ApplicationModel.SaveData.ShieldLevel++;
					ApplicationModel.SaveData.PowerUpPool.Add(new PowerUpLevel(powProduct.powerUpID, 0));
				}
			}

			else if(powProduct.powerUp is UmbrellaType)
			{

				if(PowerUpMethods.PowerUpUnlocked(item))
				{
					var umbrella = ApplicationModel.SaveData.PowerUpPool.FirstOrDefault((x) => { return x.powerUpID == powProduct.powerUpID;});	
					upgradeAmt = umbrella.upgradeLevel++;
				}
				else
				{
					upgradeAmt = ApplicationModel.SaveData.UmbrellaLevel++;
					ApplicationModel.SaveData.PowerUpPool.Add(new PowerUpLevel(powProduct.powerUpID, 0));
				}
			}
		}

		// Logging
		string itemName = ResourcesManager.GetTerm(powProduct.itemNameID);
		// The product label appends an underscore and upgradeAmt to the item's term.
		GoogleAnalyticsV3.instance.LogItem("Item", itemName, "UpToy." + itemName + "_" + upgradeAmt.ToString(), "PowerUp", costAmt, 1, "Coins");

		// Save the game
		var saveObject = new SaveGame<SaveData> (ApplicationModel.SaveData);
		// Saving comes after every SaveData change and before AttemptCallbacks, so the purchase is
		// written before any callback runs.
		saveObject.Save ();
			
		AttemptCallbacks();
	}

	/// <summary>
	/// Charges the price, adds charID to OwnedCharacters, logs, saves, unlocks an achievement for
	/// charIDs 1 and 2, then notifies a callback; item must be a CharacterShopItem.
	/// </summary>
	public void PurchaseCharacterItem(ShopItem item)
	{
		CharacterShopItem charProduct = item as CharacterShopItem;

		int costAmt = 0;

		// Coin transactions
		if(charProduct.discountItemPrice > -1)
		{
			ApplicationModel.SaveData.Coins -= (int)charProduct.discountItemPrice;
			costAmt = (int)charProduct.discountItemPrice;
			ItemData analyticsItem = ApplicationModel.RalbedorData.ItemDataList.Find(x => x.Id == charProduct.serverID);
			Debug.Log(analyticsItem.DiscPriceId);
			StartCoroutine(CydenexAnalytics.SendItemPurchase(charProduct.serverID, analyticsItem.DiscPriceId));
		}
		else
		{
			ApplicationModel.SaveData.Coins -= (int)charProduct.standardItemPrice;	
			costAmt = (int)charProduct.standardItemPrice;
			ItemData analyticsItem = ApplicationModel.RalbedorData.ItemDataList.Find(x => x.Id == charProduct.serverID);
			Debug.Log(analyticsItem.CoinPriceId);
			StartCoroutine(CydenexAnalytics.SendItemPurchase(charProduct.serverID, analyticsItem.CoinPriceId));
		}

		// Add Character
		ApplicationModel.SaveData.OwnedCharacters.Add(charProduct.charID);

		// Logging
		string itemName = ResourcesManager.GetTerm(charProduct.itemNameID);
		GoogleAnalyticsV3.instance.LogItem("Item", itemName, "UpToy."+itemName, "Character", costAmt, 1, "Coins");
		// The name comes from BackgroundColorManager.CharactersInfo indexed by charID, which must
		// hold an entry for that ID.
		GoogleAnalyticsV3.instance.LogEvent("CHARACTERS", "Select", ResourcesManager.GetTerm(BackgroundColorManager.CharactersInfo[charProduct.charID].itemNameID), 1);

		// Save the game
		var saveObject = new SaveGame<SaveData> (ApplicationModel.SaveData);
		saveObject.Save ();

		// Achievements unlock only after the save, and any other charID unlocks none.
		switch(charProduct.charID)
		{
			case 1:
				UpToyAchievementManager.UnlockInfalliblePlan();
			break;

			case 2:
				UpToyAchievementManager.UnlockHydrophobia();
			break;
		}
			
		AttemptCallbacks();
	}

	/// <summary>
	/// item must be a SpecialShopItem; it grants either bunnies or double coins and may also end
	/// the shop tutorial.
	/// </summary>
	public void PurchaseSpecialItem(ShopItem item)
	{
		SpecialShopItem specProduct = item as SpecialShopItem;

		int costAmt = 0;

		// Coin transactions
		if(specProduct.discountItemPrice > -1)
		{
			ApplicationModel.SaveData.Coins -= (int)specProduct.discountItemPrice;
			costAmt = (int)specProduct.discountItemPrice;
			ItemData analyticsItem = ApplicationModel.RalbedorData.ItemDataList.Find(x => x.Id == specProduct.serverID);
			StartCoroutine(CydenexAnalytics.SendItemPurchase(specProduct.serverID, analyticsItem.DiscPriceId));
		}
		else
		{
			ApplicationModel.SaveData.Coins -= (int)specProduct.standardItemPrice;	
			costAmt = (int)specProduct.standardItemPrice;
			ItemData analyticsItem = ApplicationModel.RalbedorData.ItemDataList.Find(x => x.Id == specProduct.serverID);
			StartCoroutine(CydenexAnalytics.SendItemPurchase(specProduct.serverID, analyticsItem.CoinPriceId));
		}
		// A specialID of zero or more adds quantity to CurrentBunnies; a negative one turns on
		// DoubleCoins instead.
		if(specProduct.specialID >= 0)
		{
			// Non-currency items
			ApplicationModel.SaveData.CurrentBunnies += specProduct.quantity;	
		}
		else
		{
			ApplicationModel.SaveData.DoubleCoins = true;
		}

		// Logging
		string itemName = ResourcesManager.GetTerm(specProduct.itemNameID);
		GoogleAnalyticsV3.instance.LogItem("Item", itemName, "UpToy."+itemName, "Special Item", costAmt, 1, "Coins");

		// Save the game
		if(ApplicationModel.SaveData.ShowShopTutorial)
		{
			// Ending the shop tutorial moves the flags on to the character tutorial.
			// GameObject.Find returns only active objects, so the arrow, canvas and message must
			// be active at this point. shopManagerCallback is nulled so AttemptCallbacks can reach
			// only salePopupCallback.
			GoogleAnalyticsV3.instance.LogEvent("Tutorial", "Completed", "Shop", 1);

			ApplicationModel.SaveData.ShowShopTutorial = false;
			ApplicationModel.SaveData.ShowCharTutorial = true;

			GameObject.Find("Special Shop Tuto Arrow").SetActive(false);
			this.tutoButtons = GameObject.FindGameObjectsWithTag("TutoButton");
			for(int i = 0; i< this.tutoButtons.Length; i++)
			{
				this.tutoButtons[i].GetComponent<TutorialButtonDisabler>().EndTutorial();
			}

			GameObject.Find ("SHOP CANVAS").SetActive(false);
			GameObject.Find("Samson Tutorial Message").SetActive(false);
			shopManagerCallback = null;
		}

		var saveObject = new SaveGame<SaveData> (ApplicationModel.SaveData);
		saveObject.Save ();
							
		AttemptCallbacks();
	}

	/// <summary>
	/// item must be a ScenarioShopItem; this charges, reports, logs and saves without granting
	/// anything else here.
	/// </summary>
	public void PurchaseScenario(ShopItem item)
	{
		ScenarioShopItem scenarioProduct = item as ScenarioShopItem;

		int costAmt = 0;

		// Coin transactions
		if(scenarioProduct.discountItemPrice > -1)
		{
			ApplicationModel.SaveData.Coins -= (int)scenarioProduct.discountItemPrice;
			costAmt = (int)scenarioProduct.discountItemPrice;
			ItemData analyticsItem = ApplicationModel.RalbedorData.ItemDataList.Find(x => x.Id == scenarioProduct.serverID);
			StartCoroutine(CydenexAnalytics.SendItemPurchase(scenarioProduct.serverID, analyticsItem.DiscPriceId));
		}
		else
		{
			ApplicationModel.SaveData.Coins -= (int)scenarioProduct.standardItemPrice;	
			costAmt = (int)scenarioProduct.standardItemPrice;
			ItemData analyticsItem = ApplicationModel.RalbedorData.ItemDataList.Find(x => x.Id == scenarioProduct.serverID);
			StartCoroutine(CydenexAnalytics.SendItemPurchase(scenarioProduct.serverID, analyticsItem.CoinPriceId));
		}

		// Logging
		string itemName = ResourcesManager.GetTerm(scenarioProduct.itemNameID);
		GoogleAnalyticsV3.instance.LogItem("Item", itemName, "UpToy."+itemName, "Scenario Item", costAmt, 1, "Coins");

		// Save the game
		var saveObject = new SaveGame<SaveData> (ApplicationModel.SaveData);
		saveObject.Save ();

		AttemptCallbacks();
	}

	/// <summary>
	/// Replaces the confirm controls with the success text and the OK button, which dismisses like
	/// Cancel.
	/// </summary>
	private void SuccessFeedback()
	{
		success.gameObject.SetActive(true);
		OkBtn.gameObject.SetActive(true);

		windowTitle.gameObject.SetActive(false);
		cost.gameObject.SetActive(false);
		result.gameObject.SetActive(false);
		CancelBtn.gameObject.SetActive(false);
		BuyBtn.gameObject.SetActive(false);

		playerCoins.text = ApplicationModel.SaveData.Coins.ToString();
	}

	/// <summary>
	/// When both callbacks are set only the shop manager is called; with neither set nothing
	/// happens.
	/// </summary>
	private void AttemptCallbacks()
	{
		if(shopManagerCallback != null)
		{
			shopManagerCallback.ConfirmationCallback();	
		}
		else
		{
			if(salePopupCallback != null)
			{
				salePopupCallback.ConfirmationCallback();	
			}
		}
	}
		
	private void Update()
	{
		// Unity reports the Android back button as Escape, so either one dismisses the popup at
		// any stage.
		if(Input.GetKeyDown(KeyCode.Escape))
		{
			Debug.Log("Back Button pressed");
			DismissPopup();
		}
	}

	#endregion
}
