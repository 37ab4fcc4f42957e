/*
 * Holds one shop entry's ids, icon and prices, and fills the prices from the item record whose Id
 * equals serverID.
 */
using UnityEngine;

[System.Serializable]
public class ShopItem {
	#region GLOBALS

	public int itemNameID;
	
	public int serverID;
	
	public Sprite itemIcon = null;
	[HideInInspector]
	public float standardItemPrice;

	public int itemDescriptionID;
	[HideInInspector]
	public float discountItemPrice = -1f;
	#endregion

	#region UTILS

	public virtual void SetPrice() {
		ItemData itemData = ApplicationModel.RalbedorData.ItemDataList.Find(x => x.Id == serverID);
		discountItemPrice = itemData.DiscPrice;
		standardItemPrice = itemData.CoinPrice;
		ApplicationModel.SaveRalbedorData();
	}
	#endregion
}
