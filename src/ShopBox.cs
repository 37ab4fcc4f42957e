/*
 * Fills one shop tile from a ShopItem: localized name and description, icon, price text and buy
 * button. SetupBox prices unlocked items and, for power-ups, shows the upgrade gauge and scales
 * the price by level. SetupLockedBox handles locked power-ups. A discount price above -1 is shown
 * in place of the standard price.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Linq;

public class ShopBox : MonoBehaviour {

    [HideInInspector]public ShopItem thisProduct;
    [SerializeField]public Text itemName;
    [SerializeField]public Image itemIcon;
    [SerializeField]public Image lockIcon;
    [SerializeField]public Text itemPrice;
    [SerializeField]public Image coinIcon;
    [SerializeField]public Text itemDescription;
    [SerializeField]public Button buyBtn;
    [SerializeField]public Image timerGauge;

    public void SetupBox (ShopItem item) {
        thisProduct = item;
        
        itemName.text = RALBEDOR.Translations.ResourcesManager.GetString(thisProduct.itemNameID);
        
        itemIcon.sprite = thisProduct.itemIcon;
        // White leaves the sprite in its own colors, while the locked version tints it black.
        itemIcon.color = Color.white;
        if(itemDescription) {
            itemDescription.text = RALBEDOR.Translations.ResourcesManager.GetString(thisProduct.itemDescriptionID);
        }

        coinIcon.gameObject.SetActive(true);

        // SetPrice runs first so that SetUpPowerUpLevel scales freshly set prices. The price text
        // is written last, so it shows the scaled value.
        thisProduct.SetPrice();

        //Check if the thisProduct is a power-up
        PowerUpShopItem pu = thisProduct as PowerUpShopItem;
        if (pu != null) {
            SetUpPowerUpLevel(pu);
        } else {
            buyBtn.gameObject.SetActive(true);
            buyBtn.enabled = true;
            buyBtn.GetComponentInChildren<Text>().text = "PURCHASE";
        }

        if (thisProduct.discountItemPrice > -1) {
            itemPrice.text = thisProduct.discountItemPrice.ToString();
        } else {
            itemPrice.text = thisProduct.standardItemPrice.ToString();
        }
    }

    public void SetupLockedBox (ShopItem item) {
        thisProduct = item;
        
        itemName.text = RALBEDOR.Translations.ResourcesManager.GetString(thisProduct.itemNameID);
        
        itemIcon.sprite = thisProduct.itemIcon;
        itemIcon.color = Color.black;
        // The item must be a PowerUpShopItem and itemDescription must be assigned, because both
        // are used here without the checks SetupBox makes.
        PowerUpShopItem pu = thisProduct as PowerUpShopItem;
        itemDescription.text = RALBEDOR.Translations.ResourcesManager.GetString(pu.lockedDescriptionID);

        coinIcon.gameObject.SetActive(true);
        lockIcon.gameObject.SetActive(true);
        timerGauge.transform.parent.gameObject.SetActive(false);

        // Uses the locked price instead of SetPrice. purchaseable decides whether an UNLOCK button
        // appears.
        pu.SetLockedPrice();
        if (thisProduct.discountItemPrice > -1) {
            itemPrice.text = thisProduct.discountItemPrice.ToString();
        } else {
            itemPrice.text = thisProduct.standardItemPrice.ToString();
        }

        if (pu.purchaseable) {
            buyBtn.gameObject.SetActive(true);
            buyBtn.enabled = true;
            buyBtn.GetComponentInChildren<Text>().text = "UNLOCK";
        } else {
             buyBtn.gameObject.SetActive(false);
        }
    }

    private void SetUpPowerUpLevel(PowerUpShopItem pu) {
        // With no saved level for this power-up, the gauge and buy button are hidden and the price
        // is left unscaled.
        PowerUpLevel level = ApplicationModel.SaveData.PowerUpPool.FirstOrDefault(x => x.powerUpID == pu.powerUpID);
        if (level != null) {
            timerGauge.transform.parent.gameObject.SetActive(true);

            if (level.upgradeLevel < 6) {
                // Six steps fill the gauge, so level 3 gives 0.167 * 3 = 0.501.
                timerGauge.fillAmount = 0.167f * level.upgradeLevel;
                
                buyBtn.gameObject.SetActive(true);
                buyBtn.enabled = true;
                buyBtn.GetComponentInChildren<Text>().text = RALBEDOR.Translations.ResourcesManager.GetString(28);
            } else if (level.upgradeLevel >= 6) {
                timerGauge.fillAmount = 1f;
                buyBtn.gameObject.SetActive(false);

                // The achievement unlock runs on every setup of a box at the top level.
                UpToyAchievementManager.UnlockGearedUp();
            }
        } else {
            timerGauge.transform.parent.gameObject.SetActive(false);
            timerGauge.fillAmount = 0f;
            buyBtn.gameObject.SetActive(false);
        }

        //Get the price
        ItemData itemData = ApplicationModel.RalbedorData.ItemDataList.Find(x => x.Id == pu.serverID);
        // Only the displayed price is scaled: the discount price when one exists, else the
        // standard price. A standard 50 at level 1 becomes 50 * 2 * levelUpMultiplier.
        if (itemData != null && level != null) {
            if (thisProduct.discountItemPrice > -1) {
                pu.discountItemPrice = (int)thisProduct.discountItemPrice * ((level.upgradeLevel + 1) * ApplicationModel.levelUpMultiplier);
            } else {
                pu.standardItemPrice = (int)thisProduct.standardItemPrice * ((level.upgradeLevel + 1) * ApplicationModel.levelUpMultiplier);
            }
        }
    }
}
