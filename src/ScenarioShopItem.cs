/*
 * Prices a scenario entry from the in-app list when it has an in-app id, and otherwise from the
 * coin item list as ShopItem does.
 */
using UnityEngine;

[System.Serializable]
public class ScenarioShopItem : ShopItem {
	#region IN-APP PRODUCT

	public string inAppId = string.Empty;
	#endregion

	#region GLOBALS

	public int scenarioID;
	#endregion

	public override void SetPrice() {
		if (inAppId != string.Empty) {
			// The in-app record is matched by serverID, not by inAppId; inAppId only decides which
			// branch runs.
			InAppData inApp = ApplicationModel.RalbedorData.InAppDataList.Find(x => x.Id == this.serverID);
			discountItemPrice = inApp.MoneyDiscPrice;
			standardItemPrice = inApp.MoneyPrice;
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
