/*
 * Runs a horizontal snap carousel of character shop boxes. Dragging picks the current index from
 * the scroll's normalized position, and releasing or tapping a box starts a coroutine that eases
 * the scroll to that index. Each time the index changes, SetValues fills the name, description,
 * price and buy button for that character and records whether it is owned and selected. Buy_Click
 * reads those flags to either select the character or pass the purchase to the shop manager.
 * Initialize must run after CharacterElements is filled, because it wires the box buttons and
 * moves the view to the stored position.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

using RALBEDOR.Translations;

public class CharacterScreenScrollController: ScrollController
{
    private List<CharShopBox> characterElements;
    /// <summary>
    /// The list is created on first read, so callers can add boxes before Initialize, and reading
    /// this property never returns null.
    /// </summary>
    public List<CharShopBox> CharacterElements
    {
        get
        {
            if (characterElements == null)
            {
                characterElements = new List<CharShopBox>();
            }

            return characterElements;
        }
    }

    /// <summary>
    /// Returns -1 rather than 0 while the list has never been created; loops bounded by this value
    /// then run zero times.
    /// </summary>
    public int NumberOfElements
    {
        get
        {
            return characterElements == null ? -1 : characterElements.Count;
        }
    }
    [SerializeField]
    private int currentPosition;
    public int CurrentPosition
    {
        get { return currentPosition; }
        set
        {
            // Indices at or past the count wrap to 0, while negative values pass through
            // unchanged. Before the list exists the count is -1, so every value becomes 0.
            if (value >= NumberOfElements)
            {
                value = 0;
            }

            // SetValues runs only on a real change, so assigning the same index again leaves the
            // labels as they are.
            if (value != currentPosition)
            {
                SetValues(value);
            }
            currentPosition = value;
        }
    }

    /// <summary>
    /// Base duration in seconds of one snap; GoToPosition lengthens it with the distance travelled.
    /// </summary>
    [SerializeField]
    private float timeBetween = 0.2f;

    /// <summary>
    /// The fields from here to totalTime hold the state of the running snap and are shared, which
    /// is why SetPosition stops coroutines before starting a new one.
    /// </summary>
    private float startX;
    private float endX;
    private float time;
    private float totalTime;

    [SerializeField]
    private Text itemName;
    [SerializeField]
    private Text itemDescription;
    [SerializeField]
    private Text itemPrice;
    [SerializeField]
    private Button buyBtn;
	[SerializeField]
	private Image coinIcon;
    [SerializeField]
    private ShopScreenManager shopManager;
    /// <summary>
    /// Both flags describe the character last shown by SetValues and are read by Buy_Click.
    /// </summary>
    private bool hasCharacter;
    private bool isSelected;

    public void OnDisable()
    {
        // Clears every listener on each box button, so a later Initialize does not stack a second
        // handler per box.
        for (int i = 0; i < NumberOfElements; i++)
        {
            CharacterElements[i].CharButton.onClick.RemoveAllListeners();
        }
    }

    public void Initialize()
    {   
        SetPosition(CurrentPosition);
        // Called explicitly because the CurrentPosition setter skips SetValues when the index has
        // not changed.
        SetValues(CurrentPosition);

        for (int i = 0; i < NumberOfElements; i++)
        {
            // A per-iteration copy, so each lambda snaps to its own box rather than to the final
            // loop value.
            int finalIndex = i;
            CharacterElements[i].CharButton.onClick.AddListener(() =>
                {
                    SetPosition(finalIndex);
                });
        }

        UpdateSizes();
        SelectCharacter();
    }

    public override void OnDrag(PointerEventData eventData)
    {
        base.OnDrag(eventData);
        // Each index owns an equal slice of the scroll range. With 5 elements the lerp spans -0.5
        // to 4.5, so NormalizedX 0.5 gives 2.0 and index 2, and 0.05 gives -0.25, which rounds and
        // clamps to 0.
        CurrentPosition = Mathf.Clamp(Mathf.RoundToInt(Mathf.Lerp(-0.5f, NumberOfElements - 1f + 0.5f, NormalizedX)), 0, NumberOfElements - 1);
    }

    public override void OnEndDrag(PointerEventData eventData)
    {
        base.OnEndDrag(eventData);
        // After a drag, snaps to the index that was chosen while dragging.
        SetPosition(currentPosition);
    }

    private IEnumerator GoToPosition(int index)
    {
        startX = scroll.horizontalNormalizedPosition;
        // Spreads the indices evenly over 0 to 1. With 5 elements, index 3 maps to 0.75.
        endX = Mathf.InverseLerp(0, NumberOfElements - 1f, index);
        time = 0f;
        // Each index of distance adds 30% of the base time. Going from 0 to 3 with 0.2 gives 0.2 +
        // 0.2 * 0.9 = 0.38 seconds.
        totalTime = timeBetween + (timeBetween * (Mathf.Abs(currentPosition - index) * 0.3f));

        while (time < totalTime)
        {
            scroll.horizontalNormalizedPosition = Mathf.Lerp(startX, endX, time / totalTime);
            time += Time.deltaTime;
            yield return null;
        }

        // The loop can end before t reaches 1, so the end value is set exactly. The assignment
        // below then triggers SetValues if the index changed.
        scroll.horizontalNormalizedPosition = endX;
        CurrentPosition = index;
    }

    public void SetValues(int index)
    {
        CharacterShopItem item = CharacterElements[index].thisProduct as CharacterShopItem;
        itemName.text = ResourcesManager.GetString(item.itemNameID);
        itemDescription.text = ResourcesManager.GetString(item.itemDescriptionID);

        // Prices are computed before they are read. A discount price of -1 or less means no
        // discount, and the standard price is used instead.
        item.SetPrice();

        if (item.discountItemPrice > -1f)
        {
            itemPrice.text = item.discountItemPrice.ToString();
        }
        else
        {
            itemPrice.text = item.standardItemPrice.ToString();
        }

        // A non-empty inAppId means a real-money item: the coin icon is hidden and the price is
        // formatted as currency. Otherwise the price is a plain number shown with the coin icon.
        if (item.inAppId != string.Empty)
        {
            coinIcon.GetComponent<Image>().enabled = false;

            if (item.discountItemPrice > -1f)
            {
                itemPrice.text = string.Format("{0:C}", item.discountItemPrice);
            }
            else
            {
                itemPrice.text = string.Format("{0:C}", item.standardItemPrice);
            }

        }
        else
        {
            coinIcon.GetComponent<Image>().enabled = true;

            if (item.discountItemPrice > -1f)
            {
                itemPrice.text = item.discountItemPrice.ToString();
            }
            else
            {
                itemPrice.text = item.standardItemPrice.ToString();
            }
        }

		// The price label is copied onto the buy button first; owned characters replace it below.
		buyBtn.GetComponentInChildren<Text>().text = itemPrice.text;
        buyBtn.gameObject.SetActive(true);
        buyBtn.enabled = true;

        int charID = item.charID;
        // An owned character hides both coin icons and shows string 26 on the button if it is the
        // current character, otherwise string 25. An unowned character shows the coin icon and
        // tints its box icon black.
        if (ApplicationModel.SaveData.OwnedCharacters.Contains(charID)) 
        {
            CharacterElements[index].coinIcon.gameObject.SetActive(false);
            hasCharacter = true;

			coinIcon.gameObject.SetActive(false);
            if (ApplicationModel.SaveData.CurrentCharacter == charID)
            {
                buyBtn.GetComponentInChildren<Text>().text = ResourcesManager.GetString(26);
                isSelected = true;
            }
            else
            {
                buyBtn.GetComponentInChildren<Text>().text = ResourcesManager.GetString(25);
                isSelected = false;
            }
        }
        else 
        {
            hasCharacter = false;
			coinIcon.gameObject.SetActive(true);
            CharacterElements[index].itemIcon.color = Color.black;
        }
    }

    public void UpdateSizes()
    {
        for (int i = 0; i < NumberOfElements; i++)
        {
            // Scale shrinks with distance from the box's own normalized slot. With 5 elements at
            // position 0.5, box 0 gets 1 - 0.5 * 1.2 = 0.4 and box 2 gets 1.0.
            float magnitude = Mathf.Abs(scroll.horizontalNormalizedPosition - (1f / (NumberOfElements - 1f)) * i) * 1.2f;
            CharacterElements[i].transform.localScale = Vector3.one * (1f - magnitude);
        }
    }

    public void SelectCharacter()
    {
        shopManager.SelectCharacter(CurrentPosition);
    }

    public void SetPosition(int index)
    {
        // Only one snap may run at a time, since all snaps write the same timing fields.
        StopAllCoroutines();
        StartCoroutine(GoToPosition(index));
    }

    public void Buy_Click()
    {
        // Owned and already selected does nothing. Owned but not selected logs the choice, selects
        // it and refreshes the labels so the button text updates.
        if (hasCharacter)
        {
            if (isSelected)
            {
                // Ja esta selecionado
            } 
            else
            {
                // Assumes BackgroundColorManager.CharactersInfo lists characters in the same order
                // as the carousel.
                GoogleAnalyticsV3.instance.LogEvent("CHARACTERS", "Select", ResourcesManager.GetTerm(BackgroundColorManager.CharactersInfo[CurrentPosition].itemNameID), 1);
                shopManager.SelectCharacter(CurrentPosition);
                SetValues(CurrentPosition);
            }
        }
        else
        {
            // For an unowned character, the effective price (the discount if set) is compared to
            // the saved coins. Enough coins buys directly; too few opens the in-app purchase
            // popup.
            if (CharacterElements[currentPosition].thisProduct.discountItemPrice > -1f)
            {
                if (CharacterElements[currentPosition].thisProduct.discountItemPrice <= ApplicationModel.SaveData.Coins)
                {
                    shopManager.PurchaseCharacterItem(CurrentPosition);
                }
                else
                {
                    shopManager.PurchaseInAppPopUp(currentPosition);
                }
            }
            else
            {
                if (CharacterElements[currentPosition].thisProduct.standardItemPrice <= ApplicationModel.SaveData.Coins)
                {
                    shopManager.PurchaseCharacterItem(CurrentPosition);
                }
                else
                {
                    shopManager.PurchaseInAppPopUp(currentPosition);
                }
            }
        }
    }
}
