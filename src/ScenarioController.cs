/*
 * Lets the player browse scenarios, select ones they own and buy locked ones with coins.
 * ViewedScenario tracks the scenario on screen, while Scenario reads and saves the selected one in
 * the save data. ChangeScenario wraps the index and swaps the visible object, either instantly or
 * through a cross-fade coroutine. It then shows the buy button as select or unlock, or hides it
 * when the viewed scenario is already selected. A purchase opens a confirmation popup, or the coin
 * bundle popup when coins fall short, and both call back through IShopCallbacks.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public class ScenarioController : MonoBehaviour, IShopCallbacks {

	[SerializeField] private GameObject[] scenarioList;
	[SerializeField] private Button buyButton;
	[SerializeField] private Text selectScenarioText;
	[SerializeField] private Text unlockScenarioText;

	[SerializeField] private ShopItemListing shopListing;
	[SerializeField] private Canvas confirmPrefab;

	/// <summary>
	/// Each assignment writes the whole save data to storage at once.
	/// </summary>
	public int Scenario {
		get { return ApplicationModel.SaveData.CurrentScenario; }
		set {
			ApplicationModel.SaveData.CurrentScenario = value;
			SaveGame<SaveData> saveGame = new SaveGame<SaveData>(ApplicationModel.SaveData);
			saveGame.Save();
		}
	}

	private int viewedScenario;
	public int ViewedScenario {
		get { return viewedScenario; }
		set { viewedScenario = value; }
	}

	private bool isInTransition;
	private IEnumerator transition;
	private bool scenarioIsBought;

	/// <summary>
	/// The field is static, so the item list is fetched and priced only for the first instance that
	/// wakes, and later instances reuse it.
	/// </summary>
	private static ScenarioShopItem[] scenarioItems;

	void Awake() {
		// Every scenario starts hidden, so the later ChangeScenario call leaves only the selected
		// one active.
		for (int i = 0; i < scenarioList.Length; i++) {
			scenarioList[i].SetActive(false);
		}

		if (scenarioItems == null) {
			scenarioItems = shopListing.ScenarioItems;
			for (int i = 0; i < scenarioItems.Length; i++) {
				scenarioItems[i].SetPrice();
			}
		}
		
		ViewedScenario = Scenario;

		// ViewedScenario already equals the target here, so the instant path hides and then
		// reshows the same object. The buy button ends up hidden because the viewed scenario is
		// the selected one.
		ChangeScenario(ViewedScenario, false);
	}

	/// <summary>
	/// Listeners are added on enable and all cleared on disable, so repeated toggling never leaves
	/// duplicate click handlers. A fade cut short by a disable goes on from where it stopped.
	/// </summary>
	void OnEnable() {
		buyButton.onClick.AddListener(BuyButton_Clicked);
		if (isInTransition) {
			StartCoroutine(transition);
		}
	}
	void OnDisable() {
		buyButton.onClick.RemoveAllListeners();
	}

	public void PrevScenario() {	
		ChangeScenario(ViewedScenario - 1);
	}

	public void NextScenario() {
		ChangeScenario(ViewedScenario + 1);
	}
	
	public void ChangeScenario(int newScenario, bool useTransition = true) {
		// Requests are ignored during a fade, so quick Prev and Next clicks cannot start
		// overlapping transitions.
		if (isInTransition) {
			return;
		}
		
		// The index wraps by one step at each end: with six scenarios, Next from 5 gives 6, which
		// becomes 0, and Prev from 0 gives -1, which becomes 5.
		if (newScenario >= scenarioList.Length) {
			newScenario = 0;
		}
		else if (newScenario < 0) {
			newScenario = scenarioList.Length - 1;
		}
		
		if (!useTransition) {
			scenarioList[ViewedScenario].SetActive(false);
			scenarioList[newScenario].SetActive(true);
			ViewedScenario = newScenario;			
		}
		else {
			// The coroutine receives the old index before ViewedScenario changes, and the stored
			// reference lets OnEnable resume it.
			StartCoroutine(transition = ScenarioTransition(ViewedScenario, newScenario));
			ViewedScenario = newScenario;
		}

		// An owned but unselected scenario shows the select text, and an unowned one shows the
		// unlock text. Both return early so the button stays visible.
		if (ViewedScenario != Scenario) {
			buyButton.gameObject.SetActive(true);
			if (ApplicationModel.SaveData.OwnedScenario.Contains(ViewedScenario)) {
				scenarioIsBought = true;
				selectScenarioText.gameObject.SetActive(true);
				unlockScenarioText.gameObject.SetActive(false);
				return;
			}
			else {
				scenarioIsBought = false;
				selectScenarioText.gameObject.SetActive(false);
				unlockScenarioText.gameObject.SetActive(true);
				return;
			}
		}
		
		buyButton.gameObject.SetActive(false);
	}

	IEnumerator ScenarioTransition(int oldScenario, int newScenario) {
		// A same-index call returns before isInTransition is set, so refreshing the current
		// scenario neither fades nor blocks later input.
		if (oldScenario == newScenario) { yield break; }
		
		isInTransition = true;
		
		float time = 0f; float totalTime = .4f;

		List<SpriteRenderer> oldScenarioRenderers = new List<SpriteRenderer>();
		// includeInactive is true, so the renderers are collected even from the new scenario,
		// which is still inactive at this point.
		scenarioList[oldScenario].GetComponentsInChildren<SpriteRenderer>(true, oldScenarioRenderers);

		List<SpriteRenderer> newScenarioRenderers = new List<SpriteRenderer>();
		scenarioList[newScenario].GetComponentsInChildren<SpriteRenderer>(true, newScenarioRenderers);

		// The new scenario's renderers are zeroed before activation, so it never shows at full
		// opacity before the fade begins.
		for (int i = 0; i < newScenarioRenderers.Count; i++) {
			Color c = newScenarioRenderers[i].color;
			c.a = 0f;
			newScenarioRenderers[i].color = c;
		}

		scenarioList[newScenario].SetActive(true);

		while (time < totalTime) {
			// The fade runs over 0.4 seconds: at time 0.1 the old alpha is 0.75 and the new one is
			// 0.25. It advances by scaled Time.deltaTime, so it only progresses while the time
			// scale is above zero.
			float oldAlpha = Mathf.Lerp(1f, 0f, time/totalTime);
			float newAlpha = Mathf.Lerp(0f, 1f, time/totalTime);
			for (int i = 0; i < newScenarioRenderers.Count; i++) {
				Color c = newScenarioRenderers[i].color;
				c.a = newAlpha;
				newScenarioRenderers[i].color = c;
			}
			for (int i = 0; i < oldScenarioRenderers.Count; i++) {
				Color c = oldScenarioRenderers[i].color;
				c.a = oldAlpha;
				oldScenarioRenderers[i].color = c;
			}

			time += Time.deltaTime;
			yield return null;
		}

		// The loop exits before reaching exactly 1 and 0, so the end alphas are set explicitly.
		for (int i = 0; i < newScenarioRenderers.Count; i++) {
			Color c = newScenarioRenderers[i].color;
			c.a = 1f;
			newScenarioRenderers[i].color = c;
		}
		for (int i = 0; i < oldScenarioRenderers.Count; i++) {
			Color c = oldScenarioRenderers[i].color;
			c.a = 0f;
			oldScenarioRenderers[i].color = c;
		}

		// The old scenario is hidden only once it is fully transparent, and the lock is released
		// after that.
		scenarioList[oldScenario].SetActive(false);
		isInTransition = false;
		yield return null;
	}

	private void BuyButton_Clicked() {
		// For an owned scenario, the click saves it as selected, and the same-index ChangeScenario
		// call then hides the buy button.
		if (scenarioIsBought) {
			Debug.Log("Selected Scenario " + ViewedScenario);
			Scenario = ViewedScenario;
			ChangeScenario(ViewedScenario);
		}
		else {
			ScenarioShopItem scenToBuy = null;
			// The shop item is chosen by the viewed index. Any index outside 0 to 5 leaves it
			// null, and the click then does nothing.
			switch (ViewedScenario) {
			case 0:
				scenToBuy = shopListing.ScenarioItems[0];
				break;
			case 1:
				scenToBuy = shopListing.ScenarioItems[1];
				break;
			case 2:
				scenToBuy = shopListing.ScenarioItems[2];
				break;
			case 3:
				scenToBuy = shopListing.ScenarioItems[3];
				break;
			case 4:
				scenToBuy = shopListing.ScenarioItems[4];
				break;
			case 5:
				scenToBuy = shopListing.ScenarioItems[5];
				break;
			default:
				break;
			}

			if (scenToBuy != null) {
				// If the coins on hand cover the price, the confirmation popup opens; otherwise
				// the coin bundle offer opens.
				if (scenToBuy.standardItemPrice <= ApplicationModel.SaveData.Coins) {
					ShowConfirmation(scenToBuy);
				}
				else {
					ShowCoinBundlePopUp();
				}
			}
		}
	}

	private void ShowConfirmation(ShopItem item) {
		Canvas confirmPopup = Instantiate(confirmPrefab);
		ConfirmPopUp confirm = confirmPopup.transform.FindChild("CONFIRM POPUP").GetComponent<ConfirmPopUp>();
		confirm.itemToPurchase = item;
		// The scenarios tab value selects which confirm message the popup uses.
		confirm.tab = ApplicationModel.scenariosTab; // To make sure the correct confirm message is used
		confirm.salePopupCallback = this;
		confirm.SetupStrings();
	}

	private void ShowCoinBundlePopUp() {
		// Find returns only active objects, so the coin popup object must be active in the scene.
		GameObject coinPopup = GameObject.Find("COIN POPUP");
		CoinBundlePopUp coins = coinPopup.GetComponent<CoinBundlePopUp>();
		coins.salePopupCallback = this;
		coins.OpenPopup();
	}

	/// <summary>
	/// Called by the confirmation popup once the purchase goes through; it records ownership,
	/// then saves the selection with it, then refreshes the button.
	/// </summary>
	public void ConfirmationCallback() {
		Debug.Log("Bought Scenario " + ViewedScenario);
		ApplicationModel.SaveData.OwnedScenario.Add(ViewedScenario);
		Scenario = ViewedScenario;
		scenarioIsBought = true;
		// The index is unchanged, so there is no fade, and because the viewed scenario now equals
		// the selected one the buy button is hidden.
		this.ChangeScenario(ViewedScenario);
	}
	public void CancellationCallback() {}

	/// <summary>
	/// After a coin bundle purchase, this looks up the viewed scenario's item again and opens
	/// confirmation only if coins now cover its price. Otherwise nothing happens.
	/// </summary>
	public void InAppCallback() {
		ScenarioShopItem scenToBuy = null;
		switch (ViewedScenario) {
		case 0:
			scenToBuy = shopListing.ScenarioItems[0];
			break;
		case 1:
			scenToBuy = shopListing.ScenarioItems[1];
			break;
		case 2:
			scenToBuy = shopListing.ScenarioItems[2];
			break;
		case 3:
			scenToBuy = shopListing.ScenarioItems[3];
			break;
		case 4:
			scenToBuy = shopListing.ScenarioItems[4];
			break;
		case 5:
			scenToBuy = shopListing.ScenarioItems[5];
			break;
		default:
			break;
		}

		if (scenToBuy != null) {
			if (scenToBuy.standardItemPrice <= ApplicationModel.SaveData.Coins) {
				ShowConfirmation(scenToBuy);
			}
		}
	}
}
