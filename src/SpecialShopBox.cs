/*
 * Fills a shop box from a SpecialShopItem: name, icon and quantity first, then the price and look,
 * depending on whether the item has an in-app ID or is bought with bunnies. In-app items show a
 * currency-formatted price on the yellow background, with the bunny counter and coin icon hidden.
 * Bunny items show the player's current bunnies, a plain number price and the standard background.
 * The buy button is re-enabled at the end.
 */
using UnityEngine;
using UnityEngine.UI;
using RALBEDOR.Translations;

public class SpecialShopBox : ShopBox
{
	#region INSPECTOR VARIABLES
		[SerializeField] public Sprite standardBG; 
		[SerializeField] public Sprite yellowBG; 
		[SerializeField] public Text quantityText; 
		[SerializeField] public Text currentBunnies; 
	#endregion

	#region PUBLIC FUNCTIONS
	public void SetupSpecialBox(SpecialShopItem item)
	{
		thisProduct = item;
		itemName.text = ResourcesManager.GetString(thisProduct.itemNameID);
		itemIcon.sprite = thisProduct.itemIcon;
		itemIcon.color = Color.white;

		// A zero or negative quantity leaves the label blank instead of showing x0.
		if(item.quantity > 0)
		{
			quantityText.text = "x" + item.quantity;
		}
		else
		{
			quantityText.text = string.Empty;
		}

		thisProduct.SetPrice();

		//if item is inApp
		if(item.inAppId != string.Empty)
		{
			currentBunnies.transform.parent.gameObject.SetActive(false);
			coinIcon.GetComponent<Image>().enabled = false;

			// A discount price above -1 takes precedence over the standard price; -1 or lower
			// means there is no discount.
			if(thisProduct.discountItemPrice > -1)
			{
				// {0:C} formats with the current culture's currency, so 0.99 under en-US shows as
				// $0.99.
				itemPrice.text = string.Format("{0:C}", thisProduct.discountItemPrice);
			}
			else
			{
				itemPrice.text = string.Format("{0:C}", thisProduct.standardItemPrice);
			}

			gameObject.GetComponent<Image>().sprite = yellowBG;
		}
		else
		{
			currentBunnies.transform.parent.gameObject.SetActive(true);
			currentBunnies.text = "x" + ApplicationModel.SaveData.CurrentBunnies.ToString();
			coinIcon.GetComponent<Image>().enabled = true;
			// Same precedence as above, but the price is shown as a plain number because it is
			// paid in bunnies.
			if(thisProduct.discountItemPrice > -1)
			{
				itemPrice.text = thisProduct.discountItemPrice.ToString();
			}
			else
			{
				itemPrice.text = thisProduct.standardItemPrice.ToString();
			}

			itemPrice.color = Color.white;
			gameObject.GetComponent<Image>().sprite = standardBG;
		}

		buyBtn.gameObject.SetActive(true);
		buyBtn.enabled = true;

		
	}
		#endregion
}
