using UnityEngine;

[System.Serializable]
public class SpecialShopItem : ShopItem, IInAppProduct {
    public string inAppId;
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
}
