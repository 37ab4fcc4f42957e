/*
 * Describes a real-money purchase that grants a number of coins, shown as the name and kept in
 * Amount.
 */
using UnityEngine;

class CoinsItemData : ShopItemData
{
    public int Amount;

    public CoinsItemData(int coins)
    {
        Name = coins + " coins";
        Amount = coins;

        IsIap = true;
        Currency = "$";
        Reward = RewardType.Coins;
    }
}
