/*
 * Character shop entry that exposes its inherited price, name and server-id fields through
 * IInAppProduct properties. It prices itself from in-app purchase data when it has an in-app id,
 * and through the base ShopItem pricing otherwise.
 */
using System;
using UnityEngine;

[System.Serializable]
public class CharacterShopItem : ShopItem, IInAppProduct {
    public int charID;
    public Color charColor = new Color(210f / 255f, 163f / 255f, 139f / 255f, 1.0f);
    /// <summary>
    /// A non-empty inAppId switches SetPrice to in-app pricing. A null value also takes that
    /// branch, because the test compares against string.Empty.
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

    /// <summary>
    /// These properties read and write the inherited ShopItem fields directly, so interface callers
    /// and ShopItem code share one stored value.
    /// </summary>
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

    public override void SetPrice() {
        if (inAppId != string.Empty) {
            // An InAppData entry whose Id equals serverID must exist, because the result is used
            // without a null check. Its money prices overwrite both price fields.
            InAppData inApp = ApplicationModel.RalbedorData.InAppDataList.Find(x => x.Id == this.serverID);
            this.discountItemPrice = inApp.MoneyDiscPrice;
            this.standardItemPrice = inApp.MoneyPrice;

            if (inApp.MoneyDiscPrice > -1) {
                RALBEDORConfig conf = (RALBEDORConfig)Resources.Load("RALBEDOR/config");
            } else {
                RALBEDORConfig conf = (RALBEDORConfig)Resources.Load("RALBEDOR/config");
            }
        } else {
            base.SetPrice();
        }
    }
}
