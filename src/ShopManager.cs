/*
 * Builds shop pages from a fixed item list. Each tab toggle selects a category, and SetPage hides
 * everything and then lays that category's items out in list order. Items with a negative price
 * become text lines; the others become buttons placed two per grid row. Buttons, texts and rows
 * live in lists and are reused by taking the first inactive one before instantiating a new one.
 * Awake puts the confirmation window, waiter and message box into static ItemButton fields that
 * all buttons share.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Cydenex.Responsibility;
using UnityEngine;
using UnityEngine.UI;

#region Item Data
/// <summary>
/// Text-only entry; its price of -1 is what makes SetPage render it as a text line instead of a
/// button.
/// </summary>
class TextItemData : ShopItemData
{
    public bool IsFull = false;

    public TextItemData(string text)
    {
        Name = text;
        Price = -1;
    }
}
#endregion

/// <summary>
/// Sets the page and instantiate the items
/// </summary>
public class ShopManager : PopUp
{
    #region Settings
    /// <summary>
    /// Toggle index matches the TabCategory value cast to int, which SetPage compares against.
    /// </summary>
    [SerializeField, Header("Pages")]
    Toggle[] tabs;
    /// <summary>
    /// Holds rows and text lines, and also receives pooled objects when they are hidden.
    /// </summary>
    [SerializeField, Header("Children")]
    Transform pageParent;
    [SerializeField, Header("Prefabs")]
    GridLayoutGroup gridRowPrefab;
    /// <summary>
    /// Pools created in Awake; their entries are reused once inactive.
    /// </summary>
    List<GridLayoutGroup> gridRows;
    [SerializeField]
    ItemButton itemButtonPrefab;
    List<ItemButton> itemButtons;
    [SerializeField]
    Text shopTextPrefab;
    List<Text> shopTexts;
    [Header("Other Windows")]
    [SerializeField]
    ConfirmationMessage confirmationMessage;
    [SerializeField]
    StoreWaiter storeWaiter;
    #endregion

    MessageBox messageBox;

    #region Shop Of Items
    /// <summary>
    /// Order here is the display order within each tab; text entries interleave with buttons.
    /// </summary>
    ShopItemData[] itemsData =
    {
        new ShopItemData("Crystal", 1500)
        {
            Tab = ShopItemData.TabCategory.Tipo1,
            ImagePath = "Textures/Shop/Crystal"
        },
        new ShopItemData("Imperial Bot", 1000)
        {
            Tab = ShopItemData.TabCategory.Tipo1,
            ImagePath = "Textures/Shop/Robot"
        },
        new ShopItemData("Tree", 300)
        {
            Tab = ShopItemData.TabCategory.Tipo1,
            ImagePath = "Textures/Shop/Tree"
        },
        new ShopItemData("Bush", 150)
        {
            Tab = ShopItemData.TabCategory.Tipo1,
            ImagePath = "Textures/Shop/Bush"
        },
        new TextItemData("Este texto pode ficar em qualquer linha da loja.")
        {
            Tab = ShopItemData.TabCategory.Tipo1
        },
        new ShopItemData("Grass", 50)
        {
            Tab = ShopItemData.TabCategory.Tipo1,
            ImagePath = "Textures/Shop/Grass"
        },
        new TextItemData("Este texto é para exemplificar uma loja de items.")
        {
            Tab = ShopItemData.TabCategory.Tipo2
        },
        new ShopItemData
        {
            Name = "Cebolinha",
            Price = 1500,
            Tab = ShopItemData.TabCategory.Tipo2
        },
        new TextItemData("Este texto pode ficar em qualquer linha da loja.")
        {
            Tab = ShopItemData.TabCategory.Tipo2
        },
        new ShopItemData
        {
            Name = "Gato",
            Price = 100,
            Tab = ShopItemData.TabCategory.Tipo2
        },
        new TextItemData("Esta é a página 3 da loja.")
        {
            Tab = ShopItemData.TabCategory.Tipo3
        },
        new CoinsItemData(1000)
        {
            Price = 0.99f,
            Tab = ShopItemData.TabCategory.Tipo3
        }
    };
    #endregion

    #region Mono Members
    private void Awake()
    {
        // Searches the scene's PopUpsManager only when no message box was assigned.
        if (!messageBox)
        {
            messageBox = FindObjectOfType<PopUpsManager>().FindPopUp<MessageBox>();
        }

        gridRows = new List<GridLayoutGroup>();
        itemButtons = new List<ItemButton>();
        shopTexts = new List<Text>();

        // Static, so every ItemButton sees these values; the last ShopManager to wake sets them.
        ItemButton.confirmationMessage = confirmationMessage;
        ItemButton.storeWaiter = storeWaiter;
        ItemButton.messageBox = messageBox;
    }

    private void OnEnable()
    {
        // Every time the shop is enabled it rebuilds the first page and turns its toggle on.
        tabs[0].isOn = true;
        // Called directly because the listeners are added only afterwards, so turning the toggle
        // on above triggers no rebuild.
        SetPage(0);

        for (int i = 0; i < tabs.Length; i++)
        {
            // Copies the loop index so each lambda captures its own tab number.
            var j = i;
            tabs[i].onValueChanged.AddListener(value =>
            {
                // Only a toggle turning on rebuilds the page; turning off is ignored.
                if (value) Tab_Clicked(j);
            });
        }
    }

    private void OnDisable()
    {
        for (int i = 0; i < tabs.Length; i++)
        {
            // Removes every listener on the toggles, so the next OnEnable can add its own without
            // duplicates.
            tabs[i].onValueChanged.RemoveAllListeners();
        }
    }
    #endregion

    public override void Show()
    {
        gameObject.SetActive(true);
    }

    #region Methods

    void Tab_Clicked(int category)
    {
        SetPage(category);
    }

    /// <summary>
    /// Sets the shop items depending on the category
    /// </summary>
    /// <param name="category"></param>
    void SetPage(int category)
    {
        TurnOffItems();

        // Counts button slots at two per row, so buttonCount / 2 is the row index.
        int buttonCount = 0;
        for (int i = 0; i < itemsData.Length; i++)
        {
            if ((int)itemsData[i].Tab == category)
            {
                // Example of button, text, button: after the first button the count is 1, the text
                // bumps it to 2, so the next button starts row 1 instead of filling row 0.
                if (itemsData[i].Price < 0)
                {
                    CreateText(itemsData[i]);
                    if (buttonCount % 2 == 1) //If the last thing was not a button and was not botton. Skip a button.
                        buttonCount++;
                }
                else
                {
                    // For example, buttonCount 3 gives row 1, second slot.
                    int rowIndex = Mathf.FloorToInt(buttonCount / 2f);
                    // Rows below rowIndex are already active, so CreateRow appends a new row that
                    // lands exactly at rowIndex.
                    if (rowIndex >= gridRows.Count)
                        CreateRow();

                    GridLayoutGroup row = gridRows[rowIndex];
                    // Moving the row to the end places it after any text created before it,
                    // keeping page order equal to list order.
                    row.transform.SetAsLastSibling();
                    row.gameObject.SetActive(true);
                    CreateButton(itemsData[i], row);
                    buttonCount++;
                }

            }
        }
    }

    /// <summary>
    /// Turn off the in game itens and grids from the last page
    /// </summary>
    void TurnOffItems()
    {
        for (int i = 0; i < itemButtons.Count; i++)
        {
            // Pulls buttons out of their rows so rows and buttons can be reused independently.
            itemButtons[i].transform.SetParent(pageParent);
            itemButtons[i].gameObject.SetActive(false);
        }

        for (int i = 0; i < shopTexts.Count; i++)
        {
            shopTexts[i].transform.SetParent(pageParent);
            shopTexts[i].gameObject.SetActive(false);
        }

        for (int i = 0; i < gridRows.Count; i++)
        {
            gridRows[i].transform.SetParent(pageParent);
            gridRows[i].gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Turn on and set the Text that will be displayed on the shop
    /// </summary>
    /// <param name="shopItemData"></param>
    /// <returns></returns>
    Text CreateText(ShopItemData shopItemData)
    {
        // All texts were deactivated by TurnOffItems at page start, so any inactive one is free to
        // reuse.
        var shopText = shopTexts.FirstOrDefault(i => !i.gameObject.activeSelf);
        if (shopText == null)
        {
            shopText = Instantiate(shopTextPrefab);
            shopTexts.Add(shopText);
        }
        shopText.transform.SetParent(pageParent);
        shopText.transform.SetAsLastSibling();
        shopText.name = "Text: " + shopItemData.Name;
        shopText.text = shopItemData.Name;
        // SetParent keeps world scale by default, so local scale is reset to one.
        shopText.transform.localScale = Vector3.one;
        shopText.gameObject.SetActive(true);
        return shopText;
    }

    /// <summary>
    /// Turn on and set the Button that will be displayed on the shop
    /// </summary>
    /// <param name="shopItemData"></param>
    /// <param name="row"></param>
    /// <returns></returns>
    ItemButton CreateButton(ShopItemData shopItemData, GridLayoutGroup row)
    {
        var itemButton = itemButtons.FirstOrDefault(i => !i.gameObject.activeSelf);
        if (itemButton == null)
        {
            itemButton = Instantiate(itemButtonPrefab);
            itemButtons.Add(itemButton);
        }

        itemButton.transform.SetParent(row.transform);
        itemButton.transform.SetAsLastSibling();
        itemButton.name = shopItemData.Name;

        if (!string.IsNullOrEmpty(shopItemData.ImagePath))
        {
            // Loads the sprite once and caches it on the item data, where later page rebuilds
            // reuse it.
            if (!shopItemData.Image)
            {
                shopItemData.Image = Resources.Load<Sprite>(shopItemData.ImagePath);
            }
            itemButton.Image.sprite = shopItemData.Image;
            itemButton.Image.color = Color.white;
        }
        else
        {
            // With no image path, the image is hidden by making it transparent.
            itemButton.Image.color = Color.clear;
        }

        itemButton.NameText.text = shopItemData.Name;
        // IAP prices show two decimals and others whole numbers: 0.99 shows as 0.99 and 1500 as
        // 1500, followed by the currency.
        itemButton.PriceText.text = shopItemData.Price.ToString(shopItemData.IsIap ? "0.00" : "0") + " " + shopItemData.Currency;
        itemButton.ItemData = shopItemData;
        itemButton.transform.localScale = Vector3.one;
        itemButton.gameObject.SetActive(true);

        return itemButton;
    }

    GridLayoutGroup CreateRow()
    {
        var gridLayoutGroup = gridRows.FirstOrDefault(i => !i.gameObject.activeSelf);
        if (gridLayoutGroup == null)
        {
            gridLayoutGroup = Instantiate(gridRowPrefab);
            gridRows.Add(gridLayoutGroup);
        }
        gridLayoutGroup.transform.SetParent(pageParent);
        gridLayoutGroup.transform.SetAsLastSibling();
        // Resets the name to the prefab's, since Instantiate adds a (Clone) suffix.
        gridLayoutGroup.name = gridRowPrefab.name;
        gridLayoutGroup.transform.localScale = Vector3.one;
        gridLayoutGroup.gameObject.SetActive(true);
        return gridLayoutGroup;
    }
    #endregion
}
