// Stand-in for the OpenIAB billing plugin for Unity (OnePF.OpenIAB with its Options, store names,
// Inventory, Purchase, SkuDetails, and OpenIABEventManager's events): a billing service. Init
// succeeds, inventory queries succeed, and every purchase answers unpaid (purchaseFailedEvent),
// on a later frame. Only a test's own call to OpenIAB.TestSetNextPurchasePaid(true) makes the
// next purchase answer paid; nothing in a start or setting does.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace OnePF
{
    /// <summary>
    /// The billing calls.
    /// </summary>
    public static class OpenIAB
    {
        private static readonly Inventory inventory = new Inventory();
        private static bool nextPurchasePaid;
        private static int orders;

        /// <summary>
        /// For tests only: the next purchase answers paid (true) or unpaid (false, the default).
        /// </summary>
        public static void TestSetNextPurchasePaid(bool paid)
        {
            nextPurchasePaid = paid;
        }

        /// <summary>
        /// The mapping is dropped in this stub, unlike OpenIAB, which maps the SKU to the given
        /// store's own SKU for that store.
        /// </summary>
        public static void mapSku(string sku, string storeName, string storeSku)
        {
        }

        public static void init(Options options)
        {
            // This stub always reports billing as supported, whatever the options. OpenIAB raises
            // billingNotSupportedEvent when no store can be set up.
            BillingRunner.Later("billing supported", () => OpenIABEventManager.BillingSupported());
        }

        public static void queryInventory(string[] skus)
        {
            BillingRunner.Later("inventory: " + inventory, () => OpenIABEventManager.InventoryQueried(inventory));
        }

        public static void purchaseProduct(string sku, string developerPayload)
        {
            bool paid = nextPurchasePaid;
            nextPurchasePaid = false;
            if (!paid)
            {
                BillingRunner.Later("purchase of " + sku + " not paid",
                    () => OpenIABEventManager.PurchaseFailed(1, "The purchase of " + sku + " was not paid."));
                return;
            }
            var purchase = new Purchase(sku, "LOCAL." + (++orders));
            BillingRunner.Later("purchase of " + sku + " paid (test)", () =>
            {
                inventory.purchases[sku] = purchase;
                OpenIABEventManager.PurchaseSucceeded(purchase);
            });
        }

        public static void consumeProduct(Purchase purchase)
        {
            bool owned = purchase != null && inventory.HasPurchase(purchase.Sku);
            BillingRunner.Later((owned ? "consumed " : "not consumed, not owned: ") + purchase, () =>
            {
                if (owned)
                {
                    inventory.purchases.Remove(purchase.Sku);
                    OpenIABEventManager.ConsumeSucceeded(purchase);
                }
                else
                {
                    OpenIABEventManager.ConsumeFailed("Not owned: " + purchase);
                }
            });
        }

        public static void restoreTransactions()
        {
            List<string> owned = inventory.purchases.Keys.ToList();
            BillingRunner.Later("restored " + owned.Count + " purchase(s)", () =>
            {
                foreach (string sku in owned)
                {
                    OpenIABEventManager.TransactionRestored(sku);
                }
            });
        }
    }

    public static class OpenIAB_Android
    {
        public const string STORE_GOOGLE = "com.google.play";
    }

    public static class OpenIAB_iOS
    {
        public const string STORE = "com.apple.appstore";
    }

    public static class OpenIAB_WP8
    {
        public const string STORE = "com.microsoft.wp8";
    }

    public enum OptionsVerifyMode
    {
        VERIFY_EVERYTHING
    }

    public enum SearchStrategy
    {
        INSTALLER_THEN_BEST_FIT
    }

    /// <summary>
    /// The init settings; the stand-in reads none of them.
    /// </summary>
    public class Options
    {
        public int checkInventoryTimeoutMs;
        public int discoveryTimeoutMs;
        public bool checkInventory;
        public OptionsVerifyMode verifyMode;
        public string[] prefferedStoreNames;
        public string[] availableStoreNames;
        public Dictionary<string, string> storeKeys;
        public SearchStrategy storeSearchStrategy;
    }

    /// <summary>
    /// The owned purchases; the stand-in knows no product details.
    /// </summary>
    public class Inventory
    {
        internal readonly Dictionary<string, Purchase> purchases = new Dictionary<string, Purchase>();

        public bool HasPurchase(string sku)
        {
            return purchases.ContainsKey(sku);
        }

        public Purchase GetPurchase(string sku)
        {
            Purchase purchase;
            return purchases.TryGetValue(sku, out purchase) ? purchase : null;
        }

        public bool HasDetails(string sku)
        {
            // This stub always gives false, unlike OpenIAB, which holds details for the SKUs the
            // store returned from queryInventory.
            return false;
        }

        public SkuDetails GetSkuDetails(string sku)
        {
            return null;
        }

        public override string ToString()
        {
            return "{purchases: [" + string.Join(", ", purchases.Keys) + "]}";
        }
    }

    public class Purchase
    {
        internal Purchase(string sku, string orderId)
        {
            Sku = sku;
            OrderId = orderId;
        }

        public string Sku { get; private set; }

        public string OrderId { get; private set; }

        public override string ToString()
        {
            return "{sku: " + Sku + ", order: " + OrderId + "}";
        }
    }

    public class SkuDetails
    {
        public string Price { get; private set; }
    }

    /// <summary>
    /// Answers on a later frame, from an object kept across scene loads.
    /// </summary>
    internal sealed class BillingRunner : MonoBehaviour
    {
        private static BillingRunner instance;

        internal static void Later(string line, Action answer)
        {
            if (instance == null)
            {
                var runner = new GameObject("OpenIABStandIn");
                DontDestroyOnLoad(runner);
                instance = runner.AddComponent<BillingRunner>();
            }
            instance.StartCoroutine(Run(line, answer));
        }

        private static IEnumerator Run(string line, Action answer)
        {
            yield return null;
            Debug.Log("[OpenIAB] " + line);
            answer();
        }
    }
}

/// <summary>
/// The billing events.
/// </summary>
public static class OpenIABEventManager
{
    public static event Action billingSupportedEvent;
    public static event Action<string> billingNotSupportedEvent;
    public static event Action<OnePF.Inventory> queryInventorySucceededEvent;
    public static event Action<string> queryInventoryFailedEvent;
    public static event Action<OnePF.Purchase> purchaseSucceededEvent;
    public static event Action<int, string> purchaseFailedEvent;
    public static event Action<OnePF.Purchase> consumePurchaseSucceededEvent;
    public static event Action<string> consumePurchaseFailedEvent;
    public static event Action<string> transactionRestoredEvent;

    internal static void BillingSupported()
    {
        if (billingSupportedEvent != null)
        {
            billingSupportedEvent();
        }
    }

    internal static void InventoryQueried(OnePF.Inventory inventory)
    {
        if (queryInventorySucceededEvent != null)
        {
            queryInventorySucceededEvent(inventory);
        }
    }

    internal static void PurchaseSucceeded(OnePF.Purchase purchase)
    {
        if (purchaseSucceededEvent != null)
        {
            purchaseSucceededEvent(purchase);
        }
    }

    internal static void PurchaseFailed(int errorCode, string message)
    {
        if (purchaseFailedEvent != null)
        {
            purchaseFailedEvent(errorCode, message);
        }
    }

    internal static void ConsumeSucceeded(OnePF.Purchase purchase)
    {
        if (consumePurchaseSucceededEvent != null)
        {
            consumePurchaseSucceededEvent(purchase);
        }
    }

    internal static void ConsumeFailed(string message)
    {
        if (consumePurchaseFailedEvent != null)
        {
            consumePurchaseFailedEvent(message);
        }
    }

    internal static void TransactionRestored(string sku)
    {
        if (transactionRestoredEvent != null)
        {
            transactionRestoredEvent(sku);
        }
    }
}
