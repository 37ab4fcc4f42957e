/*
 * Extends a shop entry with power-up fields and a second server id whose item record can supply
 * the prices.
 */
using System;
using UnityEngine;

[System.Serializable]
public class PowerUpShopItem : ShopItem {
	#region GLOBALS

	public int lockedDescriptionID;
	public PowerUpKinds powerUpKind = default(PowerUpKinds);
	[HideInInspector]
	public PowerUpType powerUp = default(PowerUpType);
	[HideInInspector]
	public bool purchaseable = false;
	public int powerUpID;
	public int lockedServerId;
	#endregion

	#region UTILS

	/// <summary>
	/// Unlike SetPrice, this looks up lockedServerId instead of serverID, and it does not save the
	/// data afterwards.
	/// </summary>
	public void SetLockedPrice() {
		ItemData itemData = ApplicationModel.RalbedorData.ItemDataList.Find(x => x.Id == lockedServerId);
		discountItemPrice = itemData.DiscPrice;
		standardItemPrice = itemData.CoinPrice;
	}
	#endregion
}
