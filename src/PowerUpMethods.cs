/*
 * Compares a power-up item's level with the saved level for its kind: rocket, balloon, magnet,
 * shield or umbrella. PowerUpUnlocked uses a strict less-than, while PowerUpPurchaseable also
 * allows equality. With MagnetLevel 2, a level-1 magnet is both, a level-2 magnet is purchasable
 * but not unlocked, and a level-3 magnet is neither. ConfirmPopUp uses PowerUpUnlocked to choose
 * between upgrading an existing pool entry and adding a new one.
 */
using UnityEngine;
using UnityEngine.UI;
using RALBEDOR;
using RALBEDOR.Translations;

public static class PowerUpMethods
{
	public static bool PowerUpUnlocked(ShopItem item)
	{
		// Expects a PowerUpShopItem with powerUp set; the turbo branch also expects a TurboType.
		PowerUpShopItem prod = item as PowerUpShopItem;

		if(prod.powerUp.kind == PowerUpKinds.Turbo)
		{
			TurboType turbo = prod.powerUp as TurboType;

			// A turbo of any other turbo kind leaves the switch, matches none of the later kind
			// checks and returns false.
			switch(turbo.turboKind)
			{	
				case TurboKinds.Rocket:
					if(prod.powerUp.level < ApplicationModel.SaveData.RocketLevel)
					{
						return true;
					}
					else
					{
						return false;
					}

				case TurboKinds.Balloon:
					if(prod.powerUp.level < ApplicationModel.SaveData.BalloonLevel)
					{
						return true;
					}
					else
					{
						return false;
					}
			}
		}

		if(prod.powerUp.kind == PowerUpKinds.Magnet)
		{
			if(prod.powerUp.level < ApplicationModel.SaveData.MagnetLevel)
			{
				return true;
			}
			else
			{
				return false;
			}
		}

		if(prod.powerUp.kind == PowerUpKinds.Shield)
		{
			if(prod.powerUp.level < ApplicationModel.SaveData.ShieldLevel)
			{
				return true;
			}
			else
			{
				return false;
			}
		}

		if(prod.powerUp.kind == PowerUpKinds.Umbrella)
		{
			if(prod.powerUp.level < ApplicationModel.SaveData.UmbrellaLevel)
			{
				return true;
			}
			else
			{
				return false;
			}
		}

		return false;
	}

	/// <summary>
	/// Runs the same tests as PowerUpUnlocked, with &lt;= in place of &lt;.
	/// </summary>
	public static bool PowerUpPurchaseable(ShopItem item)
	{
		PowerUpShopItem prod = item as PowerUpShopItem;

		if(prod.powerUp.kind == PowerUpKinds.Turbo)
		{
			TurboType turbo = prod.powerUp as TurboType;

			switch(turbo.turboKind)
			{	
				case TurboKinds.Rocket:
					if(prod.powerUp.level  <= ApplicationModel.SaveData.RocketLevel)
					{
						return true;
					}
					else
					{
						return false;
					}

				case TurboKinds.Balloon:
					if(prod.powerUp.level  <= ApplicationModel.SaveData.BalloonLevel)
					{
						return true;
					}
					else
					{
						return false;
					}
			}
		}

		if(prod.powerUp.kind == PowerUpKinds.Magnet)
		{
			if(prod.powerUp.level  <= ApplicationModel.SaveData.MagnetLevel)
			{
				return true;
			}
			else
			{
				return false;
			}
		}

		if(prod.powerUp.kind == PowerUpKinds.Shield)
		{
			if(prod.powerUp.level <= ApplicationModel.SaveData.ShieldLevel)
			{
				return true;
			}
			else
			{
				return false;
			}
		}

		if(prod.powerUp.kind == PowerUpKinds.Umbrella)
		{
			if(prod.powerUp.level <= ApplicationModel.SaveData.UmbrellaLevel)
			{
				return true;
			}
			else
			{
				return false;
			}
		}

		return false;
	}
}
