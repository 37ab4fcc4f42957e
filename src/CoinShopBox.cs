/*
 * Fills one coin bundle box from a CoinBundleShopItem: name, icon, bonus line, price after
 * SetPrice, coins granted, and an active, enabled buy button.
 */
using UnityEngine;
using UnityEngine.UI;

using RALBEDOR.Translations;

public class CoinShopBox: MonoBehaviour
{
    [HideInInspector]
	public CoinBundleShopItem thisProduct;

    [SerializeField]
    public Text itemName;
    [SerializeField]
    public Image itemIcon;
    [SerializeField]
    public Text itemRealPrice;
    [SerializeField]
    public Text coinToGrant;
    [SerializeField]
    public Image coinIcon;
    [SerializeField]
    public Text additionalItems;
    [SerializeField]
    public Button buyBtn;

    public void SetupBox(CoinBundleShopItem item)
	{
		thisProduct = item;

        itemName.text = ResourcesManager.GetString(thisProduct.itemNameID);
        itemIcon.sprite = thisProduct.itemIcon;
        // Resets the icon tint to white.
        itemIcon.color = Color.white;

        // The bonus text is written only when there are extras; otherwise a pooled box keeps
        // whatever text it had before.
        if (thisProduct.additionalBunnies > 0)
        {
            additionalItems.text = "+ " + thisProduct.additionalBunnies + " BUNNIES";
        }

        coinIcon.gameObject.SetActive(true);

		thisProduct.SetPrice();

		// A discount price of -1 or less means no discount, so the standard price is shown as a
		// plain number.
		if (thisProduct.discountItemPrice > -1f)
		{
            itemRealPrice.text = thisProduct.discountItemPrice.ToString();
		}
		else
		{
            itemRealPrice.text = thisProduct.standardItemPrice.ToString();
		}

		coinToGrant.text = thisProduct.coinsToGrant.ToString();

        buyBtn.gameObject.SetActive(true);
        buyBtn.enabled = true;
    }
}
