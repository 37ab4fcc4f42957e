using System.Collections.Generic;
using System.Xml.Serialization;

#region SaveData
/// <summary>
/// The player's XML save: coins, progress, purchases and settings. XmlSerializer calls the
/// parameterless constructor, so the defaults below stay wherever the file has no value; the
/// lists start null and InitializeLists seeds them.
/// </summary>
[System.Serializable]
[XmlRoot("SaveData")]
public class SaveData
{
	[XmlAttribute("Coins")]
	public int Coins;

	[XmlAttribute("HighScore")]
	public int HighScore;

	[XmlAttribute("TotalMeters")]
	public int TotalMeters;

	[XmlAttribute("LifetimeSaves")]
	public int LifetimeSaves;

	[XmlAttribute("LifetimeEnemiesDestroyed")]
	public int LifetimeEnemiesDestroyed;

	// Carry-overs of the distance and coin achievements: below one step of 1000 m or 100 coins.
	[XmlAttribute("heightRest")]
	public int heightRest;

	[XmlAttribute("coinRest")]
	public int coinRest;

	// Index of the selected character and scenario; 0 is the one every player owns.
	[XmlAttribute("CurrentCharacter")]
	public int CurrentCharacter;

	[XmlAttribute("CurrentScenario")]
	public int CurrentScenario;

	// One bunny in stock, so the first Save Me, which is the save tutorial, can be paid.
	[XmlAttribute("CurrentBunnies")]
	public int CurrentBunnies = 1;

	// A save costs one bunny more each time; PlayerController puts it back to 1 at each start.
	[XmlAttribute("BunniesToSave")]
	public int BunniesToSave = 1;

	// Unlocked level of each power-up kind: items whose level is below it are owned. At 1 the
	// first item of each kind is owned, the items seeded in PowerUpPool.
	[XmlAttribute("RocketLevel")]
	public int RocketLevel = 1;

	[XmlAttribute("BalloonLevel")]
	public int BalloonLevel = 1;

	[XmlAttribute("MagnetLevel")]
	public int MagnetLevel = 1;

	[XmlAttribute("ShieldLevel")]
	public int ShieldLevel = 1;

	[XmlAttribute("UmbrellaLevel")]
	public int UmbrellaLevel = 1;

	[XmlAttribute("DoubleCoins")]
	public bool DoubleCoins;

	[XmlAttribute("AdsRemoved")]
	public bool AdsRemoved;

	// The save tutorial comes first; it turns the shop tutorial on, which turns the character
	// tutorial on.
	[XmlAttribute("ShowSaveTutorial")]
	public bool ShowSaveTutorial = true;

	[XmlAttribute("ShowShopTutorial")]
	public bool ShowShopTutorial;

	[XmlAttribute("ShowCharTutorial")]
	public bool ShowCharTutorial;

	[XmlAttribute("ShowEnemyTutorial")]
	public bool ShowEnemyTutorial = true;

	[XmlAttribute("MusicVolume")]
	public float MusicVolume = 1f;

	[XmlAttribute("SfxVolume")]
	public float SfxVolume = 1f;

	// Index into TranslationsLanguages.Languages.
	[XmlAttribute("Language")]
	public int Language;

	[XmlAttribute("UsingTouchInput")]
	public bool UsingTouchInput = true;

	[XmlAttribute("UsingVibrate")]
	public bool UsingVibrate = true;

	[XmlAttribute("UsingEveryplay")]
	public bool UsingEveryplay;

	// Tilt steering speed is 20 * (sensitivity + 1) times the tilt.
	[XmlAttribute("AccelerometerSensitivity")]
	public float AccelerometerSensitivity;

	[XmlArray("OwnedCharacters")]
	[XmlArrayItem("Character")]
	public List<int> OwnedCharacters;

	[XmlArray("OwnedScenario")]
	[XmlArrayItem("Scenario")]
	public List<int> OwnedScenario;

	[XmlArray("PowerUpPool")]
	[XmlArrayItem("PowerUpLevel")]
	public List<PowerUpLevel> PowerUpPool;

	/// <summary>
	/// Seeds each list the save lacks: character 0, scenario 0, and the first power-up of each
	/// kind at upgrade level 0 (rocket 0, balloon 3, magnet 8, shield 11, umbrella 14, the ids
	/// whose levels the saved-game recovery sets). Lists already there are left as they are.
	/// Returns true when it added a list, so the caller saves.
	/// </summary>
	public bool InitializeLists()
	{
		bool changed = false;

		if (this.OwnedCharacters == null)
		{
			this.OwnedCharacters = new List<int>() { 0 };
			changed = true;
		}

		if (this.OwnedScenario == null)
		{
			this.OwnedScenario = new List<int>() { 0 };
			changed = true;
		}

		if (this.PowerUpPool == null)
		{
			this.PowerUpPool = new List<PowerUpLevel>()
			{
				new PowerUpLevel(0, 0),
				new PowerUpLevel(3, 0),
				new PowerUpLevel(8, 0),
				new PowerUpLevel(11, 0),
				new PowerUpLevel(14, 0)
			};
			changed = true;
		}

		return changed;
	}
}
#endregion
