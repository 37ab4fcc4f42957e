/*
 * A shop entry that, when clicked, either runs a store purchase for in-app items or opens the
 * coin-purchase confirmation. The confirmation, store waiter and message box are static fields
 * shared by all buttons and must be assigned elsewhere before a click, and item must be set
 * through ItemData. For an in-app item, the waiter is shown while its CallStore coroutine runs. On
 * success, coin rewards are added and saved, and a result message is shown either way.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Cydenex.Responsibility;

public class ItemButton : MonoBehaviour, IPointerClickHandler
{
    private ShopItemData item;

    [SerializeField]
    Text nameText;

    [SerializeField]
    Image image;

    [SerializeField]
    Text priceText;

    /// <summary>
    /// Static, so one confirmation pop-up serves every ItemButton; it stays null until assigned.
    /// </summary>
    public static ConfirmationMessage confirmationMessage = null;
    public static StoreWaiter storeWaiter;
    public static MessageBox messageBox;

    public ShopItemData ItemData
    {
        get { return item; }
        set
        {
            item = value;
        }
    }

    public Text NameText
    {
        get
        {
            return nameText;
        }
    }

    public Image Image
    {
        get
        {
            return image;
        }
    }

    public Text PriceText
    {
        get
        {
            return priceText;
        }
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        // The price check, deduction and saving for coin items happen inside ConfirmationMessage
        // when the player confirms.
        if (item.IsIap)
        {
            StartCoroutine(LoadIAP());
        }
        else
        {
            confirmationMessage.Item = this.ItemData;
            confirmationMessage.YesAction = BoughtWithCoins;
            // Activating the object directly matches ConfirmationMessage.Show, which does only
            // that.
            confirmationMessage.gameObject.SetActive(true);
        }
    }

    void BoughtWithCoins()
    {
    }

    IEnumerator LoadIAP()
    {
        storeWaiter.gameObject.SetActive(true);
        // Waits for the whole store call, so Success is read only after CallStore has finished.
        yield return StartCoroutine(storeWaiter.CallStore(item.IapID));

        if (storeWaiter.Success)
        {
            // CoinsItemData sets the Coins reward. Its Amount is added and saved at once, for
            // example a 500-coin pack on a 200 balance gives 700.
            if (this.ItemData.Reward == ShopItemData.RewardType.Coins)
            {
                CoinsItemData itemData = this.ItemData as CoinsItemData;
                int newValue = ApplicationModel.SaveData.Coins + itemData.Amount;
                ApplicationModel.SaveData.Coins = newValue;

                var saveGame = new SaveGame<SaveData>(ApplicationModel.SaveData);
                saveGame.Save();
            }

			messageBox.Show ("Compra concluida!", "Compra bem sucedida  " + item.Name);

            Debug.Log("Compra bem sucedida  " + item.Name);
        }
        else
        {
			messageBox.Show ("Compra cancelada.", "Erro ao comprar o item " + item.Name + ".");
            Debug.Log("Falha na compra  " + item.Name);
        }
        // The waiter is hidden on both outcomes, after the message box has been shown.
        storeWaiter.gameObject.SetActive(false);

        yield return null;
    }
}
