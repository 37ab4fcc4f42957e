/*
 * A pop-up that asks the player to confirm spending coins on a shop item and, if the balance
 * covers it, deducts the price and saves the game. Setting Item fills the question, image, price
 * and resulting-balance texts. The caller then sets YesAction and NoAction and activates the
 * object, and OnEnable wires the two buttons. Either button closes the pop-up. If the balance is
 * too low, the MessageBox found in Awake is shown instead of running YesAction.
 */
using UnityEngine;
using UnityEngine.UI;
using Cydenex.Responsibility;

public class ConfirmationMessage : PopUp
{
    [SerializeField]
    Button btnYes;
    [SerializeField]
    Button btnNo;

    [SerializeField]
    Text questionText;

    [SerializeField]
    Text priceTagText;

    [SerializeField]
    Text resultMoneyText;

    [SerializeField]
    Image image;

    ShopItemData item;

    [SerializeField]
    ShopManager shopManager;

    [SerializeField]
    MessageBox messageBox;

    public System.Action YesAction;
    public System.Action NoAction;

    public ShopItemData Item
    {
        get { return item; }
        set

        {
            item = value;

            // Assigning null stores null but leaves the previous texts on screen.
            if (value != null)
            {
                questionText.text = string.Format("Are you sure that you want to buy {0}?", value.Name);
                image.sprite = value.Image;
                priceTagText.text = "" + value.Price + " coins";
                // Shows the balance after the purchase, for example 1500 coins minus a 1000 price
                // shows 500 coins. The value can be negative; the Yes handler rejects that case.
                resultMoneyText.text = "" + (ApplicationModel.SaveData.Coins - value.Price) + " coins";
            }
        }
    }

    void Awake()
    {
        // Replaces any serialized reference with the first MessageBox registered in the scene's
        // PopUpsManager.
        messageBox = FindObjectOfType<PopUpsManager>().FindPopUp<MessageBox>();
    }

    void OnEnable()
    {
        btnYes.onClick.AddListener(BtnYes_Clicked);
        btnNo.onClick.AddListener(BtnNo_Clicked);
    }

    void OnDisable()
    {
        // RemoveAllListeners also drops listeners added elsewhere, and OnEnable adds back only
        // these two handlers.
        btnYes.onClick.RemoveAllListeners();
        btnNo.onClick.RemoveAllListeners();
    }

    public override void Show()
    {
        this.gameObject.SetActive(true);
    }

    void BtnNo_Clicked()
    {
        if (NoAction != null)
        {
            NoAction();
        }

        this.gameObject.SetActive(false);
    }

    void BtnYes_Clicked()
    {
        // The float price is truncated to int. For example, 300 coins and a 299.9 price leave 1,
        // so the purchase goes through.
        int remaining = ApplicationModel.SaveData.Coins - (int)Item.Price;
        if (remaining >= 0)
        {
            if (YesAction != null)
            {
                // YesAction runs before the coins are deducted and saved, so it still sees the old
                // balance.
                YesAction();
            }

            Debug.Log("Item comprado: " + Item.Name);
            ApplicationModel.SaveData.Coins = remaining;
            new SaveGame<SaveData>(ApplicationModel.SaveData).Save();
        }
        else
        {
			messageBox.Show("Compra cancelada", "Você não tem dinheiro suficiente.");

            Debug.Log("Você não tem dinheiro suficiente: " + Item.Name);
        }
        // Both outcomes close the pop-up, and the message box stays open on its own.
        this.gameObject.SetActive(false);
    }
}
