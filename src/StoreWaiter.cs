/*
 * Shows a modal waiting panel around an in-app purchase. OpenCallStore stores the caller's
 * callback, activates the panel and runs a coroutine that maps the SKU to its index. That
 * coroutine asks IapManager to buy it, then waits until other code clears IsWaiting or 10 s pass.
 * Success, which this class only resets to false, decides whether the product is consumed and
 * which translated message appears, and the callback then receives the SKU and result once.
 * Meanwhile Update animates the loading dots every 0.5 s and then counts down 5 s to deactivation;
 * the filter button can close the panel early only after closing is allowed.
 */
using UnityEngine;
using System.Collections;
using OnePF;
using UnityEngine.UI;
using RALBEDOR.Translations;

public class StoreWaiter : MonoBehaviour
{
	/// <summary>
	/// Assigned in Awake, so the most recently awakened instance is the one referenced.
	/// </summary>
	public static StoreWaiter instance;
	[SerializeField] private IapManager iapManager;

	/// <summary>
	/// Dot count cycles from 1 to 3 as (dots % 3) + 1.
	/// </summary>
	private const int totalDots = 3;
	/// <summary>
	/// A single countdown used both for the 0.5 s dot interval and for the 5 s close delay;
	/// OnEnable does not reset it.
	/// </summary>
	private float currentTime;

	[SerializeField] private Text loadingText;
	[SerializeField] private Button filter;

	/// <summary>
	/// Ticks since the panel was enabled; it also measures waiting time, since 20 ticks is about 10
	/// s.
	/// </summary>
	private int dots;

	/// <summary>
	/// Set true when a purchase starts and never cleared here, so the wait loop ends early only
	/// when other code sets it false.
	/// </summary>
	private bool isWaiting;
	public bool IsWaiting { get { return isWaiting; } set { isWaiting = value; } }

	private bool success;
	private string error;

	public Purchase LastPurchase { get; set; }
	/// <summary>
	/// Invoked once per purchase and then nulled, so a later completion will not call it again.
	/// </summary>
	public System.Action<string, bool> PurchaseCallback;

	public bool Success { get { return success; } set { success = value; } }

	/// <summary>
	/// Once true, Update stops animating and instead counts currentTime down to Close.
	/// </summary>
	private bool canClose;

	private string loadingStoreMask;
	private string successPurchaseMask;
	private string failedPurchaseMask;

	/// <summary>
	/// Starts at -1 so that the first call with any other language value loads the strings.
	/// </summary>
	private int currentLanguage = -1;

	private float timeToUpdate = 0.5f;

	/// <summary>
	/// Reloads the three masks only when the language differs from the cached one. While the panel
	/// is enabled it is subscribed to LanguageChanged, so the panel follows a switch from the next
	/// dot tick.
	/// </summary>
	private void UpdateTranslations(int language)
	{
		if(currentLanguage != language)
		{
			loadingStoreMask = ResourcesManager.GetString(513);
			successPurchaseMask = ResourcesManager.GetString(30);
			failedPurchaseMask = ResourcesManager.GetString(301);

			currentLanguage = language;
		}
	}

	void Awake()
	{
		instance = this;
	}

	void OnEnable()
	{
		// Resets the close and result state each time the panel opens.
		canClose = false;
		Success = false;
		// The masks must load before the first format; with dots at 0 the text shows one dot.
		UpdateTranslations(TranslationsLanguages.ActiveLanguage);
		dots = 0;
		loadingText.text = string.Format(loadingStoreMask, new string('.', (dots % totalDots) + 1));

		TranslationsLanguages.LanguageChanged += UpdateTranslations;

		// Tapping the filter calls Close, which does nothing until canClose is set.
		filter.onClick.AddListener(Close);
	}

	void OnDisable()
	{
		TranslationsLanguages.LanguageChanged -= UpdateTranslations;
		// Removes every listener added from script, so the AddListener in OnEnable does not stack
		// across openings.
		filter.onClick.RemoveAllListeners();
	}

	void Update()
	{
		if(!canClose)
		{
			// While no result has arrived, the dots advance; once Success is true but canClose is
			// still false, the text holds still. For example, currentTime at -0.01 becomes 0.49,
			// and dots going from 3 to 4 shows (4 % 3) + 1 = 2 dots.
			if(!Success)
			{
				currentTime -= Time.deltaTime;

				if(currentTime < 0)
				{
					currentTime += timeToUpdate;
					dots++;
					loadingText.text = string.Format(loadingStoreMask, new string('.', (dots % totalDots) + 1));
				}

				// After 20 ticks (about 10 s) with the purchase still pending, the panel becomes
				// closable, and closes by itself 5 s later, once the purchase wait (10 s at most)
				// has called back.
				if(dots >= 20 && isWaiting)
				{
					PrepareToClose();
				}
			}
		}
		else
		{
			// Countdown started by PrepareToClose. Deactivating the object stops its running
			// coroutines, so CallStore has to finish before this point to deliver the callback.
			currentTime -= Time.deltaTime;

			if(currentTime < 0)
			{
				Close();
			}
		}
	}

	private void Close()
	{
		if(canClose)
		{
			gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// The object is activated first because StartCoroutine cannot run on an inactive GameObject.
	/// </summary>
	public void OpenCallStore(string sku, System.Action<string, bool> purchaseCallback)
	{
		PurchaseCallback = purchaseCallback;
		gameObject.SetActive(true);
		StartCoroutine(CallStore(sku));
	}

	/// <summary>
	/// Linear search for the SKU; an unknown SKU only logs, so no purchase starts and the callback
	/// is not invoked.
	/// </summary>
	public IEnumerator CallStore(string sku)
	{
		for(int i = 0; i < iapManager.ItemsSKU.Length; i++)
		{
			// Waits for the index overload to complete, then yield break ends the search.
			if(iapManager.ItemsSKU[i] == sku) {	yield return StartCoroutine(CallStore(i));	yield break;	}
		}
		Debug.Log("Invalid sku for purchase");
	}

	public IEnumerator CallStore(int skuIndex)
	{
		// Cleared before the request so that a result left from an earlier purchase cannot count.
		Success = false;
		yield return StartCoroutine(WaitForPurchaseResponse(skuIndex));

		// The product is consumed only on success, before the message and the callback.
		if (Success) { iapManager.ConsumeProduct(skuIndex); SetSuccessMessage(); 	}
		else {	SetFailedMessage();	}

		if(PurchaseCallback != null)
		{
			// Reports the SKU looked up by index, which equals the SKU passed to OpenCallStore
			// when the purchase started there.
			PurchaseCallback(iapManager.ItemsSKU[skuIndex], Success);
			PurchaseCallback = null;
		}
	}

	/// <summary>
	/// Switches Update to the close countdown; it is reached on a result or from the long-wait
	/// check.
	/// </summary>
	private void PrepareToClose()
	{
		canClose = true;
		// Keeps the panel, and the result message once set, visible for 5 s before closing.
		currentTime = 5.0f;
	}

	private void SetSuccessMessage()
	{
		loadingText.text = successPurchaseMask;
		PrepareToClose();
	}

	private void SetFailedMessage()
	{
		loadingText.text = failedPurchaseMask;
		PrepareToClose();
	}

	private IEnumerator WaitForPurchaseResponse(int skuIndex)
	{
		// Set before the request so that a response clearing it synchronously inside
		// PurchaseProduct is not overwritten.
		IsWaiting = true;
		
		iapManager.PurchaseProduct(skuIndex);
		
		float timeWaited = 0.0f;
		// After 10 s the loop ends with IsWaiting still true and Success however other code left
		// it.
		float cancelTimeout = 10f;
		
		while (IsWaiting && timeWaited < cancelTimeout)
		{
			yield return null;
			// Time.deltaTime is scaled, so a time scale of zero would stop this timeout from
			// advancing.
			timeWaited += Time.deltaTime;
		}
	}
}
