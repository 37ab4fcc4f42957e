/// <summary>
/// Wraps the OpenIAB billing plugin as a persistent singleton for in-app purchases. Start maps each
/// product ID to itself in the Google, iOS and Windows Phone stores and initializes the plugin.
/// Once billing is reported as supported, the inventory is queried and cached; GetItemPrice and
/// ConsumeProduct read that cache. Purchases are started by index into the product list, and their
/// outcome reaches the StoreWaiter through Success and IsWaiting. Event handlers are attached in
/// OnEnable and detached in OnDisable.
/// </summary>
public class IapManager : UnityEngine.MonoBehaviour {
    public IapManager() {}
    private const string SKU = "sku";
    private int lastPurchasedItemId;
    [UnityEngine.SerializeField]
    private StoreWaiter storeWaiter;
    private bool _isInitialized;
    private OnePF.Inventory _inventory;
    public static IapManager instance;
    /// <summary>
    /// An index into this array is the skuIndex used by PurchaseProduct, ConsumeProduct and
    /// GetItemPrice. itemsConsumable must keep the same length and order.
    /// </summary>
    private string[] itemsSKU = new string[] {
        "com.cydenex.uptoy.doublecoins",
        "com.cydenex.uptoy.coin_tier01",
        "com.cydenex.uptoy.coin_tier03",
        "com.cydenex.uptoy.coin_tier10",
        "com.cydenex.uptoy.coin_tier20",
        "com.cydenex.uptoy.coin_tier40",
        "com.cydenex.uptoy.coin_tier59",
        "com.cydenex.uptoy.cebolinha",
        "com.cydenex.uptoy.cascao",
        "com.cydenex.uptoy.magali",
        "com.cydenex.uptoy.mauricio",
        "com.cydenex.uptoy.allcharacters"
    };
    /// <summary>
    /// Parallel to itemsSKU: only the entries at indices 1 to 6 are consumable.
    /// </summary>
    private bool[] itemsConsumable = new bool[] { false, true, true, true, true, true, true, false, false, false, false, false };
    private string _label = string.Empty;
    public string[] ItemsSKU {
        get {
            return itemsSKU;
        }
    }
    public OnePF.Inventory Inventory {
        get {
            return _inventory;
        }
        set {
            _inventory = value;
        }
    }
    /// <summary>
    /// The first instance wins and survives scene loads. Any later copy destroys its own game
    /// object, and OnDisable detaches the handlers that the copy attached.
    /// </summary>
    private void Awake() {
        if (instance == null) {
            instance = this;
            // Publishes the serialized StoreWaiter through its static field.
            StoreWaiter.instance = this.storeWaiter;
            UnityEngine.Object.DontDestroyOnLoad(this.gameObject);
        }
        else {
            UnityEngine.Object.Destroy(this.gameObject);
        }
    }
    private void OnDestroy() {
        // Clears the static reference only when it points at this object, so destroying a
        // duplicate leaves the live instance registered.
        if (IapManager.instance == this) {
            IapManager.instance = null;
        }
    }
    private void OnEnable() {
        OpenIABEventManager.billingSupportedEvent += new System.Action(this.billingSupportedEvent);
        OpenIABEventManager.billingNotSupportedEvent += new System.Action<string>(this.billingNotSupportedEvent);
        OpenIABEventManager.queryInventorySucceededEvent += new System.Action<OnePF.Inventory>(this.queryInventorySucceededEvent);
        OpenIABEventManager.queryInventoryFailedEvent += new System.Action<string>(this.queryInventoryFailedEvent);
        OpenIABEventManager.purchaseSucceededEvent += new System.Action<OnePF.Purchase>(this.purchaseSucceededEvent);
        OpenIABEventManager.purchaseFailedEvent += new System.Action<int, string>(this.purchaseFailedEvent);
        OpenIABEventManager.consumePurchaseSucceededEvent += new System.Action<OnePF.Purchase>(this.consumePurchaseSucceededEvent);
        OpenIABEventManager.consumePurchaseFailedEvent += new System.Action<string>(this.consumePurchaseFailedEvent);
    }
    private void OnDisable() {
        // Removing a freshly created delegate works because C# delegates compare equal by target
        // and method.
        OpenIABEventManager.billingSupportedEvent -= new System.Action(this.billingSupportedEvent);
        OpenIABEventManager.billingNotSupportedEvent -= new System.Action<string>(this.billingNotSupportedEvent);
        OpenIABEventManager.queryInventorySucceededEvent -= new System.Action<OnePF.Inventory>(this.queryInventorySucceededEvent);
        OpenIABEventManager.queryInventoryFailedEvent -= new System.Action<string>(this.queryInventoryFailedEvent);
        OpenIABEventManager.purchaseSucceededEvent -= new System.Action<OnePF.Purchase>(this.purchaseSucceededEvent);
        OpenIABEventManager.purchaseFailedEvent -= new System.Action<int, string>(this.purchaseFailedEvent);
        OpenIABEventManager.consumePurchaseSucceededEvent -= new System.Action<OnePF.Purchase>(this.consumePurchaseSucceededEvent);
        OpenIABEventManager.consumePurchaseFailedEvent -= new System.Action<string>(this.consumePurchaseFailedEvent);
    }
    private void Start() {
        for (int i = 0; i < this.itemsSKU.Length;
        i++) {
            string sku = this.itemsSKU[i];
            // Each SKU maps to the identical ID string in all three stores.
            OnePF.OpenIAB.mapSku(sku, OnePF.OpenIAB_Android.STORE_GOOGLE, sku);
            OnePF.OpenIAB.mapSku(sku, OnePF.OpenIAB_iOS.STORE, sku);
            OnePF.OpenIAB.mapSku(sku, OnePF.OpenIAB_WP8.STORE, sku);
        }
        InitializeOpenIAB();
    }
    public void PurchaseProduct(int skuIndex) {
        // Remembers the index and then starts the purchase. An index outside 0 to 11 throws before
        // the plugin is called. The result arrives later through purchaseSucceededEvent or
        // purchaseFailedEvent.
        this.lastPurchasedItemId = skuIndex;
        OnePF.OpenIAB.purchaseProduct(this.itemsSKU[skuIndex],
        string.Empty);
    }
    public void ConsumeProduct(int skuIndex) {
        // Does nothing unless the item is consumable and the cached inventory holds a purchase for
        // it, so a successful inventory query must come first.
        if (this.itemsConsumable[skuIndex] && (object)this.Inventory != null && this.Inventory.HasPurchase(this.itemsSKU[skuIndex])) {
            OnePF.OpenIAB.consumeProduct(this.Inventory.GetPurchase(this.itemsSKU[skuIndex]));
        }
    }
    public string GetItemPrice(int skuIndex) {
        // Returns an empty string until an inventory with details for this SKU has been received.
        if ((object)this.Inventory != null && this.Inventory.HasDetails(this.itemsSKU[skuIndex])) {
            return this.Inventory.GetSkuDetails(this.itemsSKU[skuIndex]).Price;
        }
        else {
            return string.Empty;
        }
    }
    private void QueryInventory() {
        OnePF.OpenIAB.queryInventory(itemsSKU);
    }
    private static void InitializeOpenIAB() {
        string text = "YOUR_GOOGLE_PLAY_PUBLIC_KEY";
        OnePF.Options options = new OnePF.Options();
        // Timeouts are in milliseconds: 20 s for inventory checks and 10 s for store discovery.
        options.checkInventoryTimeoutMs = 20000;
        options.discoveryTimeoutMs = 10000;
        options.checkInventory = false;
        options.verifyMode = OnePF.OptionsVerifyMode.VERIFY_EVERYTHING;
        // Only the Google store is preferred and available, with the key from above registered for
        // it.
        options.prefferedStoreNames = new string[] { OnePF.OpenIAB_Android.STORE_GOOGLE };
        options.availableStoreNames = new string[] { OnePF.OpenIAB_Android.STORE_GOOGLE };
        options.storeKeys = new System.Collections.Generic.Dictionary<string, string> {
            {OnePF.OpenIAB_Android.STORE_GOOGLE,
            text}
        };
        options.storeSearchStrategy = OnePF.SearchStrategy.INSTALLER_THEN_BEST_FIT;
        OnePF.OpenIAB.init(options);
    }
    private void billingSupportedEvent() {
        // Marks billing as ready and immediately queries the inventory; this handler is the only
        // place the query is started.
        this._isInitialized = true;
        UnityEngine.Debug.Log("billingSupportedEvent");
        this.QueryInventory();
    }
    private void billingNotSupportedEvent(string error) {
        UnityEngine.Debug.Log("billingNotSupportedEvent: " + error);
    }
    private void queryInventorySucceededEvent(OnePF.Inventory inventory) {
        UnityEngine.Debug.Log("queryInventorySucceededEvent: " + inventory);
        // A null inventory leaves the previously cached inventory in place.
        if ((object)inventory != null) {
            this._label = inventory.ToString();
            this.Inventory = inventory;
        }
    }
    private void queryInventoryFailedEvent(string error) {
        UnityEngine.Debug.Log("queryInventoryFailedEvent: " + error);
        this._label = error;
    }
    private void purchaseSucceededEvent(OnePF.Purchase purchase) {
        UnityEngine.Debug.Log("purchaseSucceededEvent: " + purchase);
        this._label = "PURCHASED:" + purchase.ToString();
        // Reports success to the waiter and hands it the purchase. The failure handler below also
        // clears IsWaiting but leaves LastPurchase unchanged.
        this.storeWaiter.Success = true;
        this.storeWaiter.IsWaiting = false;
        this.storeWaiter.LastPurchase = purchase;
    }
    private void purchaseFailedEvent(int errorCode, string errorMessage) {
        UnityEngine.Debug.Log("purchaseFailedEvent: " + errorMessage);
        this._label = "Purchase Failed: " + errorMessage;
        this.storeWaiter.Success = false;
        this.storeWaiter.IsWaiting = false;
    }
    private void consumePurchaseSucceededEvent(OnePF.Purchase purchase) {
        UnityEngine.Debug.Log("consumePurchaseSucceededEvent: " + purchase);
        this._label = "CONSUMED: " + purchase.ToString();
    }
    private void consumePurchaseFailedEvent(string error) {
        UnityEngine.Debug.Log("consumePurchaseFailedEvent: " + error);
        this._label = "Consume Failed: " + error;
    }
    public void RestorePurchases(System.Action<string>
    callback) {
        // Subscribes the caller's callback to restored-transaction events before starting the
        // restore, so each restored SKU string is passed to it.
        OpenIABEventManager.transactionRestoredEvent += callback;
        OnePF.OpenIAB.restoreTransactions();
    }
    private void TransactionRestoredEvent(string sku) {
    }
}
