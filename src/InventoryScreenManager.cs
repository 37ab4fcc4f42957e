/*
 * Builds the inventory screen each time it is enabled, spawning pooled InventoryItem rows for
 * owned power-ups and owned characters in shopListing's order. A power-up is owned when
 * SaveData.PowerUpPool has an entry with its ID, and a character when SaveData.OwnedCharacters
 * contains it. Character buttons sit in equipButtons at the same index as characterItens, which
 * SetupEquipButtons relies on to mark the current character "Using" and wire the rest to
 * SwitchCharacter. On disable, rows are recycled, containers are reset and listeners are removed,
 * so the next enable starts from empty lists.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System.Linq;
using RALBEDOR;
using RALBEDOR.Translations;

public class InventoryScreenManager : MonoBehaviour
{
	[SerializeField]
	private GameObject powerupContainer;
	[SerializeField]
	private GameObject characterContainer;
	[SerializeField]
	private InventoryItem inventoryItemPrefab;
	[SerializeField]
	private ShopItemListing shopListing;

	private List<InventoryItem> powerupItens;
	private List<InventoryItem> characterItens;
	private List<Button> equipButtons;

	#region Unity Methods

	private void OnEnable()
	{
		// The pool must exist before the setup methods below call Spawn.
		inventoryItemPrefab.CreatePool();

		powerupItens = new List<InventoryItem>();
		characterItens = new List<InventoryItem>();
		equipButtons = new List<Button>();

		//Setting up item lists
		SetupPowerupList();
		SetupCharacterList();

		//Setting up button status
		SetupEquipButtons();
	}

	private void OnDisable()
	{
		ClearInventoryList();
	}

	#endregion

	#region Private Methods

	/// <summary>
	/// Setups the powerup panel.
	/// </summary>
	private void SetupPowerupList()
	{
		List<PowerUpShopItem> ownedPowerups = RetrieveOwnedPowerups();
		// powerupsCount[i] is the count for ownedPowerups[i]; the two match by index.
		int[] powerupsCount = OwnedPowerupAmount(ownedPowerups);

		for(int i = 0; i < ownedPowerups.Count; i++)
		{
			InventoryItem item = inventoryItemPrefab.Spawn();
			item.transform.SetParent(powerupContainer.transform);
			item.transform.localScale = Vector3.one;

			item.SetupForPowerup(ownedPowerups[i]);
			// E.g. two pool entries with the same powerUpID show "x 2".
			item.itemAmount.text = "x " + powerupsCount[i].ToString();
			
			powerupItens.Add(item);
		}
	}

	/// <summary>
	/// Setups the character panel.
	/// </summary>
	private void SetupCharacterList()
	{
		List<CharacterShopItem> ownedCharacters = RetrieveOwnedCharacters();

		for(int i = 0; i < ownedCharacters.Count; i++)
		{
			InventoryItem item = inventoryItemPrefab.Spawn();
			item.transform.SetParent(characterContainer.transform);
			item.transform.localScale = Vector3.one;

			item.SetupForCharacter(System.Array.Find(shopListing.CharacterItens, element => element.charID == ownedCharacters[i].charID));

			characterItens.Add(item);
			// Only character rows add their button, which keeps equipButtons aligned with
			// characterItens.
			equipButtons.Add(item.equipBtn);
		}
	}

	/// <summary>
	/// Setups the equip buttons.
	/// </summary>
	private void SetupEquipButtons()
	{
		// Button i belongs to characterItens[i], whose item gives the character ID.
		for(int i = 0; i < equipButtons.Count; i++)
		{
			if(equipButtons[i].gameObject.activeSelf)
			{
				// A local per button, so each listener keeps its own ID.
				int cachedID = (characterItens[i].thisItem as CharacterShopItem).charID;
				if(ApplicationModel.SaveData.OwnedCharacters.Contains(cachedID))
				{
					if(ApplicationModel.SaveData.CurrentCharacter == cachedID)
					{
						// Disabling the button and dropping its listeners keeps the current
						// character from being selected again.
						equipButtons[i].enabled = false;
						equipButtons[i].GetComponentInChildren<Text>().text = "Using";
						equipButtons[i].onClick.RemoveAllListeners();
					}
					else
					{
						equipButtons[i].enabled = true;
						equipButtons[i].image.color = Color.white;
						equipButtons[i].GetComponentInChildren<Text>().text = "Use";
						equipButtons[i].onClick.RemoveAllListeners();
						equipButtons[i].onClick.AddListener(() => SwitchCharacter(cachedID));
					}
				}
			}
		}
	}

	/// <summary>
	/// Switches the character.
	/// </summary>
	/// <param name="charID">Character ID.</param>
	private void SwitchCharacter(int charID)
	{
		ApplicationModel.SaveData.CurrentCharacter = charID;

		// ChangeColor may have no subscribers, hence the null check.
		if(BackgroundColorManager.ChangeColor != null)
		{
			BackgroundColorManager.ChangeColor();
		}

		// Rebuilding every button moves "Using" to the new character and gives the previous one a
		// "Use" listener.
		SetupEquipButtons();
	}

	/// <summary>
	/// Retrieves the owned powerups.
	/// </summary>
	/// <returns>The owned powerups.</returns>
	private List<PowerUpShopItem> RetrieveOwnedPowerups()
	{
		List<PowerUpShopItem> powerupList = new List<PowerUpShopItem>();

		for(int j = 0; j < shopListing.PowerupItens.Length; j++)
		{
			// A power-up counts as owned when any pool entry has its ID; the list keeps the
			// listing's order.
			PowerUpLevel powerup = ApplicationModel.SaveData.PowerUpPool.FirstOrDefault((x) => { return x.powerUpID == shopListing.PowerupItens[j].powerUpID;});

			if(powerup != null)
			{
				powerupList.Add(shopListing.PowerupItens[j]);
			}
		}

		return powerupList;
	}

	/// <summary>
	/// Returns the amount of each owned powerup.
	/// </summary>
	/// <returns>The powerup amount.</returns>
	/// <param name="powerupList">List of owned powerups</param>
	private int[] OwnedPowerupAmount(List<PowerUpShopItem> powerupList)
	{
		// Counts pool entries per ID, e.g. pool IDs [3, 3, 5] with list [3, 5] gives [2, 1].
		int[] powerupCount = new int[powerupList.Count];

		for(int i = 0; i < powerupList.Count; i++)
		{
			for(int j = 0; j < ApplicationModel.SaveData.PowerUpPool.Count; j++)
			{
				PowerUpLevel powerup = ApplicationModel.SaveData.PowerUpPool[j];

				if(powerup.powerUpID == powerupList[i].powerUpID)
				{
					powerupCount[i]++;
				}
			}
		}

		return powerupCount;
	}

	/// <summary>
	/// Retrieves owned characters.
	/// </summary>
	/// <returns>Array of owned characters.</returns>
	private List<CharacterShopItem> RetrieveOwnedCharacters()
	{
		List<CharacterShopItem> characterList = new List<CharacterShopItem>();

		for(int i = 0; i < shopListing.CharacterItens.Length; i++)
		{
			if(ApplicationModel.SaveData.OwnedCharacters.Contains(shopListing.CharacterItens[i].charID))
			{
				characterList.Add(shopListing.CharacterItens[i]);
			}
		}

		return characterList;
	}

	/// <summary>
	/// Clears the inventory list.
	/// </summary>
	private void ClearInventoryList()
	{
		foreach(InventoryItem item in powerupItens)
		{
			item.Recycle();
		}
		powerupItens = new List<InventoryItem>();

		foreach(InventoryItem item in characterItens)
		{
			item.Recycle();
		}
		characterItens = new List<InventoryItem>();

		// Both containers move back to x = 0 so the next build starts from that horizontal
		// position.
		Vector3 tempPos = powerupContainer.transform.position;
		tempPos.x = 0f;
		powerupContainer.transform.position = tempPos;

		tempPos = characterContainer.transform.position;
		tempPos.x = 0f;
		characterContainer.transform.position = tempPos;

		// Listeners are removed before the list is dropped, because recycled rows keep their
		// Button.
		foreach(Button button in equipButtons)
		{
			button.onClick.RemoveAllListeners();
		}
		equipButtons.Clear();
		equipButtons = new List<Button>();
	}

	#endregion
}
