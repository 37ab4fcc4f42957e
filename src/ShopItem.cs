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

	/// <summary>
	/// Reads the coin prices for serverID and saves them; List.Find returns null when no entry
	/// matches, so the next line would throw.
	/// </summary>
	public virtual void SetPrice() {
		ItemData i = ApplicationModel.RalbedorData.ItemDataList.Find(x => x.Id == serverID);
		discountItemPrice = i.DiscPrice;
		standardItemPrice = i.CoinPrice;
		ApplicationModel.SaveRalbedorData();
	}
	#endregion
}
