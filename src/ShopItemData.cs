/*
 * A serializable record of one shop entry: display name, price, currency label, an in-app flag
 * with its store ID, sprite, image path, tab and reward kind. The defaults are the name "Item", a
 * price of 1000 and the currency "coins". Reward and tab default to their first enum values, None
 * and Tipo1. Every property is a plain pass-through to its backing field, with no validation.
 */
using UnityEngine;
using System;

[Serializable]
public class ShopItemData
{
    public enum RewardType
    {
        None, Item, Coins, Skins
    }

    public enum TabCategory
    {
        Tipo1, Tipo2, Tipo3
    }

    private string name = "Item";

    /// <summary>
    /// Price is a float; ConfirmationMessage truncates it to int when it deducts coins.
    /// </summary>
    private float price = 1000;
    private bool isIap;
    private string iapID;

    /// <summary>
    /// Currency is a public field rather than a property; CoinsItemData sets it to "$".
    /// </summary>
    public string Currency = "coins";

    private Sprite image;
    private string imagePath;
    private TabCategory tab;
    private RewardType reward;

    public ShopItemData() { }

    public ShopItemData(string name, float price)
    {
        Name = name;
        Price = price;
    }

    public string Name
    {
        get { return name; }
        set
        {
            name = value;
        }
    }

    public float Price
    {
        get { return price; }
        set
        {
            price = value;
        }
    }

    public bool IsIap
    {
        get { return isIap; }
        set { isIap = value; }
    }

    public string IapID
    {
        get { return iapID; }
        set { iapID = value; }
    }

    public Sprite Image
    {
        get { return image; }
        set { image = value; }
    }

    public string ImagePath
    {
        get { return imagePath; }
        set { imagePath = value; }
    }

    public TabCategory Tab
    {
        get { return tab; }
        set { tab = value; }
    }

    public RewardType Reward
    {
        get { return reward; }
        set { reward = value; }
    }

}
