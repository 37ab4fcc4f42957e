/*
 * Shows one inventory row bound to a ShopItem: SetupItem puts the icon, equip button and amount
 * label into a default state, then SetupForPowerup hides the button and SetupForCharacter hides
 * the amount.
 */
using UnityEngine;
using UnityEngine.UI;
using RALBEDOR;
using RALBEDOR.Translations;

public class InventoryItem : MonoBehaviour {
	[HideInInspector]
	public ShopItem thisItem;
	[SerializeField]
	public Image itemIcon;
	[SerializeField]
	public Text itemAmount;
	[SerializeField]
	public Button equipBtn;

	#region Private Methods

	/// <summary>
	/// The reset matters because rows come from a pool, and SetupEquipButtons can leave a button
	/// disabled and labelled "Using".
	/// </summary>
	private void SetupItem(ShopItem item)
	{
		thisItem = item;
		itemIcon.sprite = thisItem.itemIcon;

		equipBtn.gameObject.SetActive(true);
		equipBtn.enabled = true;
		equipBtn.image.color = Color.white;
        equipBtn.GetComponentInChildren<Text>().text = "Use";

		itemAmount.gameObject.SetActive(true);
	}

	public void SetupForPowerup(PowerUpShopItem item)
	{
		SetupItem(item);

		equipBtn.gameObject.SetActive(false);
	}

	public void SetupForCharacter(CharacterShopItem item)
	{
		SetupItem(item);

		itemAmount.gameObject.SetActive(false);
	}

	#endregion
}
