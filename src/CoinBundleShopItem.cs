/*
 * Coin bundle priced in money. SetPrice always copies prices from the in-app entry matching
 * serverID, and takes the store product id from the discount tier when DiscTierId is above -1,
 * else from the regular tier.
 */
using UnityEngine;

[System.Serializable]
public class CoinBundleShopItem : ShopItem {
    public int coinsToGrant;
    public int additionalBunnies;

    /// <summary>
    /// Hidden from the inspector because SetPrice overwrites it on every call.
    /// </summary>
    [HideInInspector]public string inAppId = string.Empty;

    public override void SetPrice() {
        InAppData inApp = ApplicationModel.RalbedorData.InAppDataList.Find(x => x.Id == this.serverID);
        this.discountItemPrice = inApp.MoneyDiscPrice;
        this.standardItemPrice = inApp.MoneyPrice;

        if (inApp.DiscTierId > -1) {
            RALBEDORConfig conf = (RALBEDORConfig)Resources.Load("RALBEDOR/config");
            inAppId = conf.InAppString(inApp.DiscTier);
        } else {
            RALBEDORConfig conf = (RALBEDORConfig)Resources.Load("RALBEDOR/config");
            inAppId = conf.InAppString(inApp.Tier);
        }
    }
}
