/*
 * Special shop entry with an id and a quantity. It exposes its inherited fields through
 * IInAppProduct properties, takes money prices from in-app data when inAppId is set, and falls
 * back to ShopItem pricing otherwise.
 */
using UnityEngine;

[System.Serializable]
public class SpecialShopItem : ShopItem, IInAppProduct {
    /// <summary>
    /// Empty means no in-app product. A null value still takes the in-app branch, because the test
    /// compares with string.Empty.
    /// </summary>
    public string inAppId = string.Empty;
    public string InAppId {
        get {
            return inAppId;
        }
        set {
            inAppId = value;
        }
    }

    public float DiscountItemPrice {
        get {
            return discountItemPrice;
        }
        set {
            discountItemPrice = value;
        }
    }

    public int ItemNameID {
        get {
            return itemNameID;
        }
        set {
            itemNameID = value;
        }
    }

    public int ServerID {
        get {
            return serverID;
        }
        set {
            serverID = value;
        }
    }

    public float StandardItemPrice {
        get {
            return standardItemPrice;
        }
        set {
            standardItemPrice = value;
        }
    }

    public int specialID;
    public int quantity;

    public override void SetPrice() {
        if (inAppId != string.Empty) {
            // A matching InAppData entry for serverID must exist, because its fields are read
            // without a null check.
            InAppData inApp = ApplicationModel.RalbedorData.InAppDataList.Find(x => x.Id == this.serverID);
            this.discountItemPrice = inApp.MoneyDiscPrice;
            this.standardItemPrice = inApp.MoneyPrice;
            if (inApp.MoneyDiscPrice > (-1f)) {
                RALBEDORConfig config = Resources.Load("RALBEDOR/config") as RALBEDORConfig;
            } else {
                RALBEDORConfig config = Resources.Load("RALBEDOR/config") as RALBEDORConfig;
            }
        } else {
            base.SetPrice();
        }

    }
}
