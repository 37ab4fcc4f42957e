/*
 * Fills one shop tile from a CharacterShopItem with a localized name and description, an icon and
 * a price text. The price format depends on whether the item has an in-app id. Owned characters
 * hide the coin icon, and unowned ones show the icon tinted black.
 */
using UnityEngine;
using UnityEngine.UI;
using RALBEDOR.Translations;

public class CharShopBox : ShopBox 
{
  #region Fields
  Button charButton;
  #endregion

  #region Properties
  public Button CharButton { get { return charButton; } }
  #endregion
  #region Methods
  public void SetupCharBox(CharacterShopItem item)
  { 
    thisProduct = item;
    itemName.text = ResourcesManager.GetString(thisProduct.itemNameID);
    itemIcon.sprite = thisProduct.itemIcon;
    itemIcon.color = Color.white;
    charButton = itemIcon.GetComponent<Button>();
    itemDescription.text = ResourcesManager.GetString(thisProduct.itemDescriptionID);
    thisProduct.SetPrice();

    // A non-empty inAppId means a store purchase, so the price is formatted as currency and the
    // coin image is hidden; otherwise the price is a plain coin number.
    if (item.inAppId != string.Empty)
    {
      coinIcon.GetComponent<Image>().enabled = false;
      // Any discount value of -1 or below falls back to the standard price.
      if (thisProduct.discountItemPrice > -1f)
      {
        itemPrice.text = string.Format("{0:C}", thisProduct.discountItemPrice);
      }
      else
      {
        itemPrice.text = string.Format("{0:C}", thisProduct.standardItemPrice);
      }
    }
    else
    {
      coinIcon.GetComponent<Image>().enabled = true;
      if (thisProduct.discountItemPrice > -1f)
      {
        itemPrice.text = thisProduct.discountItemPrice.ToString();
      }
      else
      {
        itemPrice.text = thisProduct.standardItemPrice.ToString();
      }
    }

    if (ApplicationModel.SaveData.OwnedCharacters.Contains(item.charID))
    {
      coinIcon.gameObject.SetActive(false);
    }
    else
    {
      itemIcon.color = Color.black;
    }
  }
  #endregion
}
