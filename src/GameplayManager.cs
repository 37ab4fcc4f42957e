/*
 * Runs one climb: it fills the space above the player with coins, enemies and power-ups by
 * stamping randomly chosen text layouts from maps. When the player rises past clearHeight it runs
 * LoopTower, which clears the board, moves the player, camera and rays down, swaps the background
 * tower and carries the height climbed so far in recordedHeight. Update asks GenerateMap for a new
 * chunk whenever the player comes within 30 units of topY, and GenerateMap raises topY past what
 * it placed. LateUpdate turns camera height plus recordedHeight into the meters HUD, and
 * scoreHeight parses that text back, so the HUD text is where the final score comes from. Spawned
 * objects are tracked in the onScreen lists so a loop can recycle them all, and GameOver runs its
 * work once, shows results, saves a new high score and starts the analytics upload.
 */
using System;
using GameCenter;
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Collections.Generic;
using Facebook.Unity;

/// <summary>
/// Holds all per-run state. Inspector fields wire in prefabs, HUD texts and screens, and Unity
/// calls OnEnable, Start, Update and LateUpdate in that order.
/// </summary>
public class GameplayManager : MonoBehaviour
{
	[SerializeField]
	private PlayerController player;
	/// <summary>
	/// Two separate generators: rndItem picks which pool entry a '?' cell becomes and rndTophat
	/// decides whether it shows tophatSprite, so neither draw shifts the other's sequence.
	/// </summary>
	private System.Random rndItem;
	private System.Random rndTophat;
	[SerializeField]
	private GameObject coinPrefab;
	[SerializeField]
	private GameObject enemyPrefab;
	[SerializeField]
	private EnemyType[] enemies;
	[SerializeField]
	private PowerUpListing powerupList;
	[SerializeField]
	private GameObject powerupPrefab;
	/// <summary>
	/// Probability that a spawned power-up shows tophatSprite instead of its own sprite. It is
	/// compared with NextDouble, which lies in [0,1), so 1 always swaps the sprite and 0 swaps it
	/// only on an exact 0.0 draw.
	/// </summary>
	[SerializeField]
	[Range(0, 1)]
	private float tophatChance;
	[SerializeField]
	private Sprite tophatSprite;
	[SerializeField]
	private GameObject transitionRayPrefab;
	/// <summary>
	/// World units between map rows. GenerateMap uses it both to place rows and to decide how far
	/// it advances topY.
	/// </summary>
	private float yMapSpacing = .75f;
	/// <summary>
	/// World y of the base line of the next chunk. Start sets it 4 units above the player,
	/// GenerateMap raises it after each chunk, and LoopTower resets it after moving the player
	/// down.
	/// </summary>
	private float topY;
	/// <summary>
	/// Player height that makes Update start LoopTower. Each loop subtracts this amount from the
	/// player's and the rays' y, then multiplies it by 1.1.
	/// </summary>
	private float clearHeight = Mathf.Infinity;
	private int loops;

	public EnemyType[] Enemies
	{
		get { return enemies; }
		set { enemies = value; }
	}
	[SerializeField]
	private Text HUDCoins;
	[SerializeField]
	private Text HUDMeters;
	private int recordHeight;
    [SerializeField]
    private Text HUDBunnies;

	/// <summary>
	/// The setter ignores any value not above the current one, so the recorded height never goes
	/// down: 300 followed by 280 keeps 300.
	/// </summary>
	int RecordHeight
	{
		get { return recordHeight; }
		set
		{
			if (value > recordHeight)
				recordHeight = value;
		}
	}
	/// <summary>
	/// Persistent coin balance kept in the save data. Writing it also refreshes the coin HUD text.
	/// </summary>
	public int CurrentCoins
	{
		get
		{
			return ApplicationModel.SaveData.Coins;
		}
		set
		{
			ApplicationModel.SaveData.Coins = value;
			HUDCoins.text = value.ToString();
		}
	}
	/// <summary>
	/// Coins picked up in this run, before the division GameOver applies. Start resets it to 0.
	/// </summary>
	public int CollectedCoins
	{
		get
		{
			return collectedCoins;
		}
		set
		{ 
			collectedCoins = value;
		}
	}
	public int LastLaunchCoins
	{
		get;
		set;
	}
	/// <summary>
	/// With CollectedCoins 40 and LastLaunchCoins 25 this returns 15. LastLaunchCoins is never
	/// assigned in this class.
	/// </summary>
	public int CoinsSinceLastLaunch
	{
		get { return CollectedCoins - LastLaunchCoins; }

	}
	public int hitEnemy
	{
		get;
		set;
	}
	public int bigStatic
	{
		get;
		set;
	}
	public int moving
	{
		get;
		set;
	}
	public int smallFalling
	{
		get;
		set;
	}
	/// <summary>
	/// Index into backgroundTowers of the tower on show. It is set only by Start and SetTowerTheme.
	/// </summary>
	public int currentTheme
	{
		get;
		private set;
	}

	/// <summary>
	/// True from the start of LoopTower until its fade-out begins. While it is true, Update skips
	/// chunk generation, the loop check and the energy drain.
	/// </summary>
	public bool looping
	{
		get;
		private set;
	}
	/// <summary>
	/// Update only lowers this value and clamps it at 0. Nothing in this class raises it.
	/// </summary>
	public float energy
	{
		get;
		set;
	}
	public int bigCoins
	{
		get;
		set;
	}
	public int littleCoins
	{
		get;
		set;
	}
	public int playerTurbo
	{
		get;
		set;
	}
	public int obstaclePassed
	{
		get;
		set;
	}
	/// <summary>
	/// Read straight from the player; nothing is stored here.
	/// </summary>
	public int GameplaySaveMe
	{
		get { return player.GameplaySaves; }
	}
	public DateTime StartDate
	{
		get { return player.startTime; }
	}

	public int obstacleDestroyed
	{
		get;
		set;
	}
	/// <summary>
	/// Returns the player's own list rather than a copy, so changes made through it alter the
	/// player's entries.
	/// </summary>
	public List<PowerUpEntry> PowersCollected
	{
		get { return player.powerupEntries; }
	}
	private int collectedCoins;
	List<GameObject> onScreenCoins;
	List<GameObject> onScreenEnemy;
	List<GameObject> onScreenPowerups;
	List<GameObject> onScreenRays;
	[SerializeField]
	SpriteRenderer greenTransition;
	[SerializeField]
	private GameObject[] backgroundTowers;	
	[SerializeField]
	private Sprite[] backgroundSkies;
	[SerializeField]
	private GameObject gameOverPopUp;
	[SerializeField]
	private GameObject[] screens;
	[SerializeField]
	private ResultsScreen resultScreen;
	/// <summary>
	/// Parses the meters HUD text, which LateUpdate writes as a number followed by 'm': "125m"
	/// gives 125. While the camera is at or below 0 the text is "0m", so the score reads 0 then.
	/// </summary>
	public int scoreHeight
	{
		get { return int.Parse(HUDMeters.text.TrimEnd('m')); }
	}
	public int LastLaunchHeight
	{
		get;
		set;
	}
	/// <summary>
	/// Height gained since LastLaunchHeight: a score of 125 against a mark of 90 gives 35.
	/// </summary>
	public int HeightDelta
	{
		get { return scoreHeight - LastLaunchHeight; }
	}
	float timePlayed;
	/// <summary>
	/// Set by the first GameOver call and not cleared in this class, so later calls skip the
	/// results work.
	/// </summary>
	public bool isGameOver;
    public Canvas saveMeCanvas;
    [SerializeField]
    public GameObject videoCanvas;
    /// <summary>
    /// Creates the object pools before Start's warm-up spawns or any GenerateMap call uses them. It
    /// also resets the per-run counters, both random generators and the achievement manager's match
    /// values.
    /// </summary>
    void OnEnable()
	{
		coinPrefab.CreatePool();
		enemyPrefab.CreatePool();
		powerupPrefab.CreatePool();
		transitionRayPrefab.CreatePool();
		playerTurbo = 0;
		obstaclePassed = 0;
		rndItem = new System.Random();
		rndTophat = new System.Random();
		UpToyAchievementManager.ResetMatchValues();
	}
	void Start()
	{
		// Theme 0 is the starting tower. RandomizeTheme later avoids repeating whichever theme is
		// current.
		currentTheme = 0;
		CollectedCoins = 0;
		topY = player.transform.position.y + 4;
        onScreenCoins = new List<GameObject>();
		onScreenEnemy = new List<GameObject>();
		onScreenPowerups = new List<GameObject>();
		onScreenRays = new List<GameObject>();
		// Off-screen parking spot for the warm-up instances.
		Vector3 hold = new Vector3(-100, 50);
		// Spawns 7 and then 60 enemies and recycles each batch straight away, so that many pooled
		// enemy instances are created up front rather than during play.
		int ec = 7;
		GameObject[] enemiesbuffer1 = new GameObject[ec];

		for (int i = 0; i < ec; i++)
		{
			enemiesbuffer1[i] = enemyPrefab.Spawn(hold);
		}
		for (int i = 0; i < ec; i++)
		{
			enemiesbuffer1[i].Recycle();
		}

		int ecount = 60;
		GameObject[] enemiesBuffer = new GameObject[ecount];

		for (int i = 0; i < ecount; i++)
		{
			enemiesBuffer[i] = enemyPrefab.Spawn(hold);
		}
		for (int i = 0; i < ecount; i++)
		{
			enemiesBuffer[i].Recycle();
		}
	}
	void Update()
	{
		// Keeps at least 30 units of layout above the player. At most one random chunk is added
		// per frame, and each raises topY by its own height (7.75 units for 11 rows), so
		// consecutive frames keep generating until the gap is restored. gameStarted holds
		// generation back before the run begins.
		if (player.transform.position.y + 30f > topY && !looping && player.gameStarted)
		{
			GenerateMap(UnityEngine.Random.Range(0, maps.Count));
		}

		// StartCoroutine runs LoopTower up to its first yield at once, so looping is already true
		// on the next frame and no second transition starts.
		if (player.transform.position.y > clearHeight && !looping)
		{
			StartCoroutine(LoopTower());
		}


		// Drains energy only while the player is airborne and frozen, rising at no more than a
		// third of topSpeed or falling, and never during a loop.
		if (player.GetComponent<Rigidbody2D>().velocity.y <= player.topSpeed / 3 && !player.IsGrounded && player.frozen && !looping)
		{
			// The drain is 0.01 * 15 * deltaTime, which is 0.15 per second or about 0.0025 per
			// frame at 60 fps. A step that would reach or pass 0 sets energy to exactly 0 instead.
			if (energy - (0.01f * (Time.deltaTime * 15)) > 0)
			{
				energy -= 0.01f * (Time.deltaTime * 15);
			}
			else
			{
				energy = 0;
			}
		}
	}

	/// <summary>
	/// Builds the meters text from the camera height plus recordedHeight, the height carried over
	/// from earlier loops.
	/// </summary>
	void LateUpdate()
	{
		if (Camera.main.transform.position.y > 0)
		{
			// Sums of 99999 or more show 0m and are not recorded.
			if (Camera.main.transform.position.y + recordedHeight < 99999f)
			{
				// The cast truncates the camera height: 412.8 plus 1000 carried gives 1412. The
				// value goes through the setter, so a lower reading leaves the record unchanged.
				RecordHeight = (int)Camera.main.transform.position.y + recordedHeight;
				// The flag set inside each branch stops that achievement from unlocking again on
				// later frames.
				if (RecordHeight >= 1000 && !UpToyAchievementManager.wentOver1000)
				{
					UpToyAchievementManager.wentOver1000 = true;
					UpToyAchievementManager.UnlockStratosphere();
				}
				if (RecordHeight >= 2000 && !UpToyAchievementManager.wentOver2000)
				{
					UpToyAchievementManager.wentOver2000 = true;
					UpToyAchievementManager.UnlockToTheMoon();
				}
				// The 'm' suffix written here is what scoreHeight trims off when it parses the
				// text.
				HUDMeters.text = RecordHeight.ToString() + "m";
			}
			else
			{
				HUDMeters.text = "0m";
			}
		}
		else
		{
			HUDMeters.text = "0m";
		}
		// The bunny count is copied from the save data every frame.
		HUDBunnies.text = ApplicationModel.SaveData.CurrentBunnies.ToString();
	}
	/// <summary>
	/// Height carried over from earlier loops. LoopTower adds the camera's y just before moving
	/// everything down by clearHeight, so camera y plus this value keeps counting upward across
	/// loops.
	/// </summary>
	int recordedHeight;
	/// <summary>
	/// Chunk layouts as text rows, top row first. A space leaves the cell empty, and the digits 1,
	/// 2 and 3 place Normal, Big and HorizontalMovement coins. The letters S, D, U, F, R and L
	/// place an enemy set up from enemies entries 0 to 5, and '?' places a power-up drawn from the
	/// save's pool. Row lengths and row counts vary, and GenerateMap scales every row to the same
	/// horizontal span.
	/// </summary>
	public readonly List<List<string>> maps = new List<List<string>>()
	{
		new List<string>
		{
"           ",
"        1  ",
"        1  ",
"        1  ",
"           ",
"           ",
"           ",
"  1        ",
"  1        ",
"  1        ",
"           "
		},
		new List<string>
		{
"           ",
"        2  ",
"        1  ",
"        1  ",
"           ",
"           ",
"           ",
"  2        ",
"  1        ",
"  1        ",
"           "
		},
		new List<string>
		{
"           ",
"        1  ",
"       1 1 ",
"        1  ",
"           ",
"           ",
"           ",
"  1        ",
" 1 1       ",
"  1        ",
"           "
		},
		new List<string>
		{
"           ",
"       111 ",
"       111 ",
"       111 ",
"           ",
"           ",
"           ",
" 111       ",
" 111       ",
" 111       ",
"           "
		},
		new List<string>
		{
"           ",
"        1  ",
"           ",
"           ",
"           ",
"  1        ",
"           ",
"           ",
"           ",
"        1  ",
"           "
		},
		new List<string>
		{
"           ",
"           ",
"       111 ",
"           ",
"           ",
"           ",
"           ",
"           ",
" 111       ",
"           ",
"           "
		},
		new List<string>
		{
"           ",
"           ",
"  11       ",
"           ",
"           ",
"           ",
"           ",
"           ",
"       11  ",
"           ",
"           "
		},
		new List<string>
		{
"           ",
"           ",
"        2  ",
"           ",
"           ",
"           ",
"           ",
"           ",
"  2        ",
"           ",
"           "
		},

		new List<string>{
"           ",
"   1       ",
"  1 1      ",
"           ",
"           ",
"           ",
"           ",
"       1   ",
"      1 1  ",
"           ",
"           "
		},
		new List<string>{
"           ",
"        1  ",
"           ",
"           ",
"           ",
"  2        ",
"           ",
"           ",
"           ",
"        1  ",
"           "
		},
		new List<string>{
"     3     ",
"     3     ",
"     3     ",
"     3     ",
"     3     ",
"     3     ",
"     3     ",
"     3     ",
"     3     ",
"     3     ",
"     3     "
		},
		new List<string>{
"3          ",
" 3         ",
"  3        ",
"   3       ",
"    3      ",
"     3     ",
"      3    ",
"       3   ",
"        3  ",
"         3 ",
"          3"
		},
		new List<string>{
"           ",
"           ",
"       33  ",
"           ",
"           ",
"           ",
"           ",
"           ",
"  33       ",
"           ",
"           "
		},
		new List<string>{
"           ",
"        1  ",
"        3  ",
"        1  ",
"           ",
"           ",
"           ",
"  1        ",
"  3        ",
"  1        ",
"           "
		},
		new List<string>{
"           ",
"       33  ",
"       33  ",
"           ",
"           ",
"           ",
"           ",
"  33       ",
"  33       ",
"           ",
"           "
		},
		new List<string>{
"        1  ",
"           ",
"   1       ",
"  1 1      ",
"           ",
"     3     ",
"           ",
"        11 ",
"           ",
" 2     111 ",
"           "
		},


new List<string>{
"    2      ",
"           ",
" 1      11 ",
"           ",
"           ",
"    333    ",
"           ",
"       11  ",
"           ",
" 111    2  ",
"           "
		},
		new List<string>{
"           ",
"     3     ",
"           ",
"           ",
"           ",
"     3     ",
"           ",
"           ",
"           ",
"     3     ",
"           "
		},
		 new List<string>{
"           ",
"        3  ",
"        1  ",
"        1  ",
"           ",
"           ",
"           ",
"  3        ",
"  1        ",
"  1        ",
"           "
		},
		new List<string>{
"           ",
"           ",
"     3     ",
"           ",
"           ",
"     2     ",
"           ",
"           ",
"     3     ",
"           ",
"           "
		},
		new List<string>{
"     1     ",
"    1      ",
"    1      ",
"     1     ",
"      1    ",
"       1   ",
"      1    ",
"     1     ",
"    1      ",
"    1      ",
"     1     "
		},
		new List<string>{
"           ",
"           ",
"     ?     ",
"           ",
"           ",
"1          ",
"  1        ",
"   1       ",
"    1      ",
"     1     ",
"     1     "
		},

		new List<string>{
"           ",
"           ",
"     ?     ",
"           ",
"           ",
"          1",
"        1  ",
"       1   ",
"      1    ",
"     1     ",
"     1     "
		},
		new List<string>{
"     1     ",
"     1     ",
"     1     ",
"     1     ",
"     1     ",
"     1     ",
"     1     ",
"     1     ",
"     1     ",
"     1     ",
"     1     "
		},
		new List<string>{
"      1    ",
"       1   ",
"       1   ",
"      1    ",
"     1     ",
"    1      ",
"     1     ",
"      1    ",
"       1   ",
"       1   ",
"      1    "
		},
		new List<string>{
"  1  1  1  ",
"  1  1  1  ",
"  1  1  1  ",
"  1  1  1  ",
"  1  1  1  ",
"  1  1  1  ",
"  1  1  1  ",
"  1  1  1  ",
"  1  1  1  ",
"  1  1  1  ",
"  1  1  1  "
		},
		new List<string>{
"     1 1   ",
"      1 1  ",
"      1 1  ",
"     1 1   ",
"    1 1    ",
"   1 1     ",
"    1 1    ",
"     1 1   ",
"      1 1  ",
"     1  1  ",
"    1  1   "
		},
		new List<string>{
"     2     ",
"           ",
"     2     ",
"           ",
"     2     ",
"           ",
"     2     ",
"           ",
"     2     "
		},
		new List<string>{
"           ",
"           ",
"     2     ",
"     1     ",
"     1     ",
"     1     ",
"     1     ",
"           ",
"           "
		},
		new List<string>
		{
"           ",
"     1     ",
"  1111111  ",
"  1     1  ",
"  1     1  ",
"  1     1  ",
"  1     1  ",
"  1     1  ",
"  1111111  ",
"     1     ",
"           "
		},
		new List<string>{
"           ",
"           ",
"     1     ",
"    111    ",
"   1 1 1   ",
"     1     ",
"     1     ",
"     1     ",
"     1     ",
"           "
		},
		new List<string>{
"           ",
"        1  ",
"     2  1  ",
"  1111111  ",
"  1  1     ",
"  1  1     ",
"     1111  ",
"  1111  1  ",
"  1     11 ",
"           "
		}
		,
		new List<string>{
"1         1",
"1    1    1",
"1    1    1",
"1    1    1",
"1         1",
"1         1",
"1         1",
"1    1    1",
"1    1    1",
"1    1    1",
"1         1"
		}
		,
		new List<string>{
"           ",
"           ",
" 111   111 ",
" 111111111 ",
" 111111111 ",
" 11 111 11 ",
" 11  1  11 ",
" 11     11 ",
"           ",
"           "
		}
		,
		new List<string>{
"           ",
"           ",
" 111111111 ",
" 111111111 ",
"    111    ",
"    111    ",
"    111    ",
"    111    ",
"           ",
"           "
		}
		,
		new List<string>{
"       1   ",
"        1  ",
"  11111111 ",
"        1  ",
"       1   ",
"    1      ",
"   1       ",
"  11111111 ",
"   1       ",
"    1      "
		}
		,
		new List<string>{
"           ",
"    1111   ",
"   1    1  ",
"        1  ",
"      11   ",
"     1     ",
"     1     ",
"     2     ",
"           ",
"           "
		}
		,
		new List<string>{
"           ",
"           ",
"     1     ",
"     1     ",
"     1     ",
"     1     ",
"     1     ",
"     2     ",
"           ",
"           "
		}
		,
		new List<string>{
"           ",
"           ",
"     2     ",
"    1 1    ",
"2111   1112",
" 1   1   1 ",
"  1 1 1 1  ",
"  2     2  ",
"           ",
"           "
		}
		,
		new List<string>{
"           ",
"   11111   ",
"  1     1  ",
"  11   11  ",
"    1 1    ",
"     1     ",
"     1     ",
"  111 111  ",
"           ",
"           "
		}
		,
		new List<string>{
"       1   ",
"  2        ",
"     1     ",
"         1 ",
"   1       ",
"       1   ",
"           ",
"      2    ",
" 1         ",
"         1 "
		}
		,
		new List<string>{
"       1   ",
"  2        ",
"     1     ",
"         1 ",
"   1       ",
"       1   ",
"           ",
"       ?   ",
" 2         ",
"         1 "
		}
		,
		new List<string>{
"1      1   ",
"   1       ",
"     1     ",
"1        1 ",
"    1      ",
" 1     1   ",
"   1       ",
"      1    ",
" 1         ",
"    1    1 "
		}
		,
		new List<string>{
"1      1   ",
"   1       ",
"     1     ",
"1        1 ",
"    1      ",
" 1    ? 1  ",
"   1       ",
"      1    ",
" 1         ",
"    1    1 "
		}
		,
		new List<string>{
"       111 ",
"  111      ",
"       111 ",
"   111     ",
"  111      ",
"       111 ",
"111        ",
"  111      ",
"      111  ",
"   111     "
		}
		,
		new List<string>{
"     3     ",
" 1     1   ",
"     3     ",
"  1  1   1 ",
"     3     ",
"   1   1   ",
"     3     ",
"  1  1   1 ",
"     3     ",
"   1    2  "
		}
		,
		new List<string>{
"     3     ",
" 1     1   ",
"     3     ",
"  1  1   1 ",
"     ?     ",
"   1   1   ",
"     3     ",
"  1  1   1 ",
"     3     ",
"   1    2  "
		}
		,
		new List<string>{
"    11     ",
"    11     ",
"11  11     ",
"11         ",
"11      11 ",
"        11 ",
"  11    11 ",
"  11  11   ",
"  11  11   ",
"      11   "
		}
		,
		new List<string>{
"        2  ",
"        1  ",
"  2     1  ",
"  1     1  ",
"  1   2    ",
"  1   1    ",
"    2 1    ",
"    1 1    ",
"    1      ",
"    1      "
		}
		,
		new List<string>{
"           ",
"        1  ",
" 1         ",
"           ",
"     S     ",
"           ",
"         1 ",
"           ",
"   1       ",
"           "
		},
		new List<string>{
"           ",
"           ",
"1 1 1 1 1 1",
" 1 1 1 1 1 ",
"1 1 1 1 1 1",
" 1 1 1 1 1 ",
"1 1 1 1 1 1",
"           ",
"           ",
"           "
		}
		,
		new List<string>{
"           ",
"           ",
"11111111111",
"11111111111",
"11111111111",
"11111111111",
"11111111111",
"           ",
"           ",
"           "
		}
		,
		new List<string>{
"           ",
"     1     ",
"   1   1   ",
" 1   1   1 ",
"   1   1   ",
" 1   1   1 ",
"   1   1   ",
" 1       1 ",
"           ",
"           "
		},
		new List<string>{
"           ",
"           ",
"           ",
"  11111    ",
"111 1111 1",
"111    1111",
"11       11",
"           ",
"           ",
"           "
		},
		new List<string>{
"           ",
"           ",
"11111      ",
"11111      ",
"11111      ",
"11111      ",
"11111      ",
"           ",
"           ",
"           "
		},
		
		new List<string>{
"           ",
"           ",
"2 2 2 2 2 2",
" 1 1 1 1 1 ",
"1 1 1 1 1 1",
" 1 1 1 1 1 ",
"2 2 2 2 2 2",
"           ",
"           ",
"           "
		},
		new List<string>{
"11111111111",
"11111111111",
"11111111111",
"           ",
"     ?     ",
"           ",
"           ",
"11111111111",
"11111111111",
"11111111111"
		},
		new List<string>{
"           ",
"           ",
"           ",
"2 2 2 2 2 2",
" 2 2 2 2 2 ",
"2 2 2 2 2 2",
"           ",
"           ",
"           ",
"           "
		},
		
		new List<string>{
"           ",
"           ",
" 1 1 1 1 1 ",
" 1 1 1 1 1 ",
" 1 1 1 1 1 ",
" 1 1 1 1 1 ",
" 1 1 1 1 1 ",
"           ",
"           ",
"           "
		},
		new List<string>{
"           ",
"           ",
"     111111",
"     111111",
"     111111",
"     111111",
"     111111",
"           ",
"           ",
"           "
		},
		new List<string>{
"           ",
"           ",
" 11        ",
"           ",
"           ",
"        11 ",
"           ",
"           ",
" 11        ",
"           ",
"           "
		},
		new List<string>{
"           ",
"           ",
"        11 ",
"           ",
"           ",
" 11        ",
"           ",
"           ",
"        11 ",
"           ",
"           "
		},
		new List<string>{
"           ",
"           ",
" 11        ",
"           ",
"           ",
"        11 ",
"           ",
"           ",
" 11        ",
"           ",
"           "
		},
		new List<string>{
"           ",
"           ",
"        11 ",
"           ",
"           ",
" 11        ",
"           ",
"           ",
"        11 ",
"           ",
"           "
		},
		new List<string>{
"           ",
"           ",
"        2  ",
"           ",
"           ",
"           ",
"           ",
"           ",
"  2        ",
"           ",
"           "
		},
		new List<string>{
"           ",
"           ",
"  2        ",
"           ",
"           ",
"           ",
"           ",
"           ",
"        2  ",
"           ",
"           "
		},
		new List<string>{
"  1     1  ",
"           ",
"     1     ",
"           ",
"  1     1  ",
"           ",
"     1     ",
"           ",
"  1     1  ",
"           ",
"     1     "
		},
		new List<string>{
"  1     1  ",
"           ",
"     1     ",
"           ",
"  1     1  ",
"           ",
"     1     ",
"           ",
"  1     1  ",
"           ",
"     1     "
		},
		new List<string>{
"        11 ",
"           ",
"  11       ",
"       11  ",
"         11",
"           ",
"           ",
"  11       ",
"       11  ",
"           ",
"           "
		},
		new List<string>{
"           ",
"        1  ",
"   1    1  ",
"        1  ",
"  2        ",
"         1 ",
"     1     ",
"           ",
"  1    111 ",
"  1        ",
"  1        "
		},
		new List<string>{
"           ",
"           ",
"    111    ",
"   1   1   ",
"  1  2  1  ",
"   1   1   ",
"    111    ",
"           ",
"           ",
"           "
		},
		new List<string>{
"           ",
"           ",
"    222    ",
"   2   2   ",
"  2  2  2  ",
"   2   2   ",
"    222    ",
"           ",
"           ",
"           "
		},
		new List<string>{
"           ",
"    111    ",
"  11   11  ",
" 1       1 ",
"1    ?    1",
"1         1",
" 1       1 ",
"  11   11  ",
"    111    ",
"           "
		},
		new List<string>{
"           ",
"         11",
"       11  ",
"      1   1",
"     1   1 ",
"     1  1 1",
"     1   1 ",
"      1   1",
"       11  ",
"         11",
"           "
		},
		new List<string>{
"           ",
"11         ",
"  11       ",
"1   1      ",
" 1   1     ",
"1 1  1     ",
" 1  1      ",
"1   1      ",
"  11       ",
"11         ",
"           "
		},
		new List<string>{
"           ",
" 1    111  ",
"   1 1 2 1 ",
"      111  ",
" 1         ",
"        1  ",
"  111  1   ",
" 1 2 1     ",
"  111    1 ",
"           "
		},
		new List<string>{
"           ",
"    111    ",
"   1 2 1   ",
"    111    ",
"           ",
"    111    ",
"   1 2 1   ",
"    111    ",
"           ",
"    111    ",
"   1 2 1   ",
"    111    ",
"           "
		}
		,
		new List<string>{
"         1 ",
"  111   1 1",
" 1 2 1     ",
"  111      ",
"       1 1 ",
"        1  ",
"  1        ",
" 1 1  111  ",
"     1 2 1 ",
"      111  ",
"           "
		},
		new List<string>{
"     1     ",
"    111    ",
"  11 1 11  ",
" 1  111  1 ",
"1  1   1  1",
"1111 1 1111",
"1  1   1  1",
" 1  111  1 ",
"  11 1 11  ",
"    111    ",
"     1     "
		},
		new List<string>{
"   1   1   ",
"   1   1   ",
"  1     1  ",
"11       11",
"           ",
"  111    11",
"11   1111  ",
"           ",
"11       11",
"  1     1  ",
"   1   1   ",
"   1   1   "
		},
		new List<string>{
"           ",
"           ",
" 11        ",
"           ",
"           ",
"    11     ",
"           ",
"           ",
"        11 ",
"           ",
"           "
		}
		,
		new List<string>{
"           ",
"           ",
"  1        ",
"  1        ",
"  1        ",
"     1     ",
"     1     ",
"     1     ",
"         1 ",
"         1 ",
"         1 "
		}
		,
		new List<string>{
"           ",
"           ",
"        2  ",
"           ",
"           ",
"     2     ",
"           ",
"           ",
"  2        ",
"           ",
"           "
		}
		,
		new List<string>{
"           ",
"           ",
"  2        ",
"           ",
"           ",
"     2     ",
"           ",
"           ",
"        2  ",
"           ",
"           "
		}
		,
		new List<string>{
"           ",
"           ",
"  1        ",
"           ",
"           ",
"     1     ",
"           ",
"           ",
"        1  ",
"           ",
"           "
		}
		,
		new List<string>{
"           ",
"           ",
"  3        ",
"           ",
"           ",
"     3     ",
"           ",
"           ",
"        3  ",
"           ",
"           "
		}
		,
		new List<string>{
"           ",
"        1  ",
"        1  ",
"  1     1  ",
"  1        ",
"  1   1    ",
"      1    ",
"    1 1    ",
"    1      ",
"    1      "
		}
		,
		new List<string>{
"           ",
" 11        ",
" 11        ",
" 11        ",
"    11     ",
"    11     ",
"    11     ",
"       11  ",
"       11  ",
"       11  ",
"           "
		}
		,
		new List<string>{
"           ",
"       11  ",
"       11  ",
"       11  ",
"     11    ",
"     11    ",
"     11    ",
" 11        ",
" 11        ",
" 11        ",
"           "
		}
		,
		new List<string>{
"           ",
"11111   2  ",
"    1      ",
"    1111   ",
"       1   ",
"111    1111",
"  1        ",
"  11111    ",
"      1    ",
"  2   11111",
"           "
		}
		,
		new List<string>{
"           ",
"11       11",
"           ",
"           ",
"     S     ",
"           ",
"           ",
"11       11",
"           "
		}
		
		,
		new List<string>{
"           ",
"   11111   ",
"           ",
"           ",
"S    1     ",
"           ",
"           ",
"    111    ",
"           "
		}
		,
		new List<string>{
"           ",
"        1  ",
"        1  ",
"        1  ",
"           ",
"           ",
"           ",
"  1        ",
"  1    R   ",
"  1        ",
"           "
		}
		,
		new List<string>{
"    1      ",
"       1   ",
"  1      1 ",
"           ",
"           ",
"     F     ",
"           ",
"           ",
" 1      1  ",
"   1       ",
"      1    "
		}
		,
		new List<string>{
"           ",
" 111   111 ",
" 111   111 ",
"           ",
"     D     ",
"           ",
" 111   111 ",
" 111   111 ",
"           ",
"           "
		},
		new List<string>{
"           ",
"           ",
" 111   111 ",
"           ",
"         D ",
"    111    ",
"           ",
" 1   1   1 ",
"           ",
"           "
		}
		,
		new List<string>{
"   1   1   ",
"           ",
" D  1111   ",
"           ",
"           ",
"           ",
"   1111    ",
"           ",
"           "
		},
		new List<string>{
"           ",
"   1       ",
"  1 1     U",
"           ",
"           ",
"           ",
"           ",
"       1   ",
"      1 1  ",
"           ",
"           "
		},
		new List<string>{
"          S",
"           ",
"  1111     ",
"  1111     ",
"        2  ",
"           ",
"           "
		}

	};

	/// <summary>
	/// The object must be removed from the tracking list along with the recycle, or LoopTower would
	/// recycle it again later. RecycleEnemy, RecyclePowerup and RecycleRay follow the same pattern.
	/// </summary>
	public void RecycleCoin(GameObject coin)
	{
		onScreenCoins.Remove(coin);
		coin.Recycle();
	}
	public void RecycleEnemy(GameObject enemy)
	{
		onScreenEnemy.Remove(enemy);
		enemy.Recycle();
	}
	public void RecyclePowerup(GameObject pow)
	{
		onScreenPowerups.Remove(pow);
		pow.Recycle();
	}
	/// <summary>
	/// Stamps layout maps[index] above topY, then raises topY so the next chunk starts above it.
	/// index must be a valid maps index; Update passes a uniformly random one.
	/// </summary>
	public void GenerateMap(int index)
	{
		for (var i = 0; i < maps[index].Count; i++)
		{
			for (var j = 0; j < maps[index][i].Length; j++)
			{
				char mapPoint = maps[index][i][j];

				if (mapPoint != ' ')
				{
					// Spreads each row across x from -2 to 1.93 whatever its length. For an
					// 11-character row, j=0 gives -2, j=5 gives about -0.035 and j=10 gives 1.93.
					float x = (float)j / (maps[index][i].Length - 1) * 3.93f - 2;

					// Counts rows from the bottom: in an 11-row layout, row 0 sits 7.5 above topY
					// and row 10 sits at offset 0.
					float y = (maps[index].Count - i - 1) * yMapSpacing;

					var point = new Vector2(x, y + topY);

					// Only points strictly above topY are used, so a layout's bottom row (offset
					// 0) is always skipped and its cells place nothing.
					if (point.y > topY)
					{
						// A coin or enemy cell spawns exactly one object. A '?' cell can spawn
						// none, one or several, depending on how many type entries match the drawn
						// ID.
						if (char.IsNumber(mapPoint)) //coins
						{
							GameObject coin = coinPrefab.Spawn(point);
							onScreenCoins.Add(coin);
							switch (mapPoint)
							{
								case ('1'):
									coin.GetComponent<Coin>().SetupCoin(CoinKinds.Normal);
									break;
								case ('2'):
									coin.GetComponent<Coin>().SetupCoin(CoinKinds.Big);
									break;
								case ('3'):
									coin.GetComponent<Coin>().SetupCoin(CoinKinds.HorizontalMovement);
									break;
							}
						}
						else if (char.IsLetter(mapPoint))
						{
							GameObject enemy = enemyPrefab.Spawn(point);
							onScreenEnemy.Add(enemy);
							switch (mapPoint)
							{
								case ('S'):
									// Each letter indexes enemies directly, so the array must hold
									// an entry for every letter used, which means six entries if L
									// appears.
									enemy.GetComponent<Enemy>().SetupEnemy(enemies[0]);
									break;
								case ('D'):
									enemy.GetComponent<Enemy>().SetupEnemy(enemies[1]);
									break;
								case ('U'):
									enemy.GetComponent<Enemy>().SetupEnemy(enemies[2]);
									break;
								case ('F'):
									enemy.GetComponent<Enemy>().SetupEnemy(enemies[3]);
									break;
								case ('R'):
									enemy.GetComponent<Enemy>().SetupEnemy(enemies[4]);
									break;
								case ('L'):
									enemy.GetComponent<Enemy>().SetupEnemy(enemies[5]);
									break;
							}
						}
						else if (mapPoint == '?')
						{
							// Picks uniformly from the save's power-up pool, since Next(Count)
							// returns 0 to Count-1.
							PowerUpLevel drawn = ApplicationModel.SaveData.PowerUpPool[rndItem.Next(ApplicationModel.SaveData.PowerUpPool.Count)];
							bool hat = false;
							// Drawn before the type is known, so the hat applies to whichever
							// power-up kind matches.
							var ratio = (float)rndTophat.NextDouble();
							if (ratio <= tophatChance)
							{
								hat = true;
							}
							// The drawn ID is checked against all four type lists, and each
							// matching entry spawns its own object at this point. An ID found in
							// none of them places nothing.
							for (int c = 0; c < powerupList.turboTypes.Length; c++)
							{
								if (powerupList.turboTypes[c].ID == drawn.powerUpID)
								{
									GameObject pow = powerupPrefab.Spawn(point);
									pow.tag = "Turbo";
									// The object is pooled: a reused instance keeps the component
									// added at an earlier spawn, so it is added only once.
									if (pow.GetComponent<TurboPowerup>() == null)
										pow.AddComponent<TurboPowerup>();
									pow.GetComponent<TurboPowerup>().SetupTurbo(powerupList.turboTypes[c]);
									onScreenPowerups.Add(pow);
									// The hat swaps only the sprite; the tag and component still
									// carry the drawn type.
									if (hat == false)
										pow.GetComponent<SpriteRenderer>().sprite = powerupList.turboTypes[c].sprite;
									else
										pow.GetComponent<SpriteRenderer>().sprite = tophatSprite;
								}
							}
							for (int m = 0; m < powerupList.magnetTypes.Length; m++)
							{
								if (powerupList.magnetTypes[m].ID == drawn.powerUpID)
								{
									GameObject pow = powerupPrefab.Spawn(point);
									pow.tag = "Magnet";
									// Only the component for this kind is added or set up. Nothing
									// here removes components of other kinds that a reused object
									// may hold from earlier spawns.
									if (pow.GetComponent<MagnetPowerup>() == null)
										pow.AddComponent<MagnetPowerup>();
									pow.GetComponent<MagnetPowerup>().SetupMagnet(powerupList.magnetTypes[m]);
									onScreenPowerups.Add(pow);
									if (hat == false)
										pow.GetComponent<SpriteRenderer>().sprite = powerupList.magnetTypes[m].sprite;
									else
										pow.GetComponent<SpriteRenderer>().sprite = tophatSprite;
								}
							}
							for (int s = 0; s < powerupList.shieldTypes.Length; s++)
							{
								if (powerupList.shieldTypes[s].ID == drawn.powerUpID)
								{
									GameObject pow = powerupPrefab.Spawn(point);
									pow.tag = "Shield";
									if (pow.GetComponent<ShieldPowerup>() == null)
										pow.AddComponent<ShieldPowerup>();
									pow.GetComponent<ShieldPowerup>().SetupShield(powerupList.shieldTypes[s]);
									onScreenPowerups.Add(pow);
									if (hat == false)
										pow.GetComponent<SpriteRenderer>().sprite = powerupList.shieldTypes[s].sprite;
									else
										pow.GetComponent<SpriteRenderer>().sprite = tophatSprite;
								}
							}
							for (int u = 0; u < powerupList.umbrellaTypes.Length; u++)
							{
								if (powerupList.umbrellaTypes[u].ID == drawn.powerUpID)
								{
									GameObject pow = powerupPrefab.Spawn(point);
									pow.tag = "Umbrella";
									if (pow.GetComponent<UmbrellaPowerup>() == null)
										pow.AddComponent<UmbrellaPowerup>();
									pow.GetComponent<UmbrellaPowerup>().SetupUmbrella(powerupList.umbrellaTypes[u]);
									onScreenPowerups.Add(pow);
									if (hat == false)
										pow.GetComponent<SpriteRenderer>().sprite = powerupList.umbrellaTypes[u].sprite;
									else
										pow.GetComponent<SpriteRenderer>().sprite = tophatSprite;
								}
							}

						}
					}
				}

			}
		}
		// Advances the base by the layout height minus 0.5. For 11 rows that is 8.25 - 0.5 = 7.75,
		// so the next chunk's skipped bottom row lands 0.25 above this chunk's top row at 7.5, and
		// its first placed row lands 1.0 above it.
		topY += maps[index].Count * yMapSpacing - 0.5f;
	}

	/// <summary>
	/// Runs the tower transition over about 3.5 seconds and a frame. The order matters:
	/// recordedHeight takes the camera height before the camera is moved, and looping stays true
	/// until the fade back starts, so Update neither generates chunks nor starts a second loop in
	/// the meantime.
	/// </summary>
	IEnumerator LoopTower()
	{
		looping = true;
		Singleton<SfxManager>.Instance.Play(SfxSound.Transition);
		player.TransitionBoost();
		// 700 rays over 3 seconds, running alongside this coroutine. The 3-second wait below
		// matches that duration.
		StartCoroutine(GenerateTransitionRays(rays: 700, duration: 3f));
		// Walks backwards because RecycleCoin removes the item from this same list; walking
		// forward would skip elements.
		for (int i = onScreenCoins.Count - 1; i >= 0; i--)
		{
			RecycleCoin(onScreenCoins[i]);
		}
		for (int i = onScreenPowerups.Count - 1; i >= 0; i--)
		{
			RecyclePowerup(onScreenPowerups[i]);
		}
		for (int i = onScreenEnemy.Count - 1; i >= 0; i--)
		{
			RecycleEnemy(onScreenEnemy[i]);
		}
		// Fades the green overlay in over 0.8 seconds while the board is being cleared.
		StartCoroutine(AnimationHelper.AlphaAnimation(greenTransition, 0, 1, 0.8f, 0));
		yield return new WaitForSeconds(3f);
		loops += 1;
		SetTowerTheme(RandomizeTheme());
		// Adds the camera height before anything moves. A camera at 520 with nothing carried gives
		// 520, so LateUpdate's sum continues from there once the camera drops.
		recordedHeight = recordedHeight + (int)Camera.main.transform.position.y;
		// Shifts the player down by exactly clearHeight. The rays get the same shift below, so
		// they keep their place relative to the player.
		player.transform.position = new Vector2(player.transform.position.x, player.transform.position.y - clearHeight);
		for (int i = 0; i < onScreenRays.Count; i++)
		{
			onScreenRays[i].transform.position = new Vector2(onScreenRays[i].transform.position.x, onScreenRays[i].transform.position.y - clearHeight);
		}
		var pos = Camera.main.transform.position;
		// Places the camera above the player by half of the screen collider's vertical extent,
		// which is a quarter of its height.
		pos.y = player.transform.position.y + (Camera.main.GetComponent<PlayerMovement>().screenCollider).GetComponent<Collider2D>().bounds.extents.y / 2;
		Camera.main.transform.position = pos;
		// Resets the chunk base to the same 4-unit lead that Start uses, since every chunk object
		// was recycled above.
		topY = player.transform.position.y + 4;
		// Truncates, then grows the threshold by 10%: 500.7 becomes 500 * 1.1 = 550.
		clearHeight = (int)clearHeight * 1.1f;
		yield return new WaitForSeconds(0.5f);
		StartCoroutine(AnimationHelper.AlphaAnimation(greenTransition, 1, 0, 0.8f, 0));
		looping = false;
		yield return null;
		obstaclePassed -= 1;
	}
	/// <summary>
	/// Shows only the tower at themeID by deactivating all of them and then activating the matching
	/// one. An ID outside the array leaves none shown. It also records the ID as currentTheme for
	/// RandomizeTheme.
	/// </summary>
	void SetTowerTheme(int themeID)
	{
		currentTheme = themeID;
		for (int i = 0; i < backgroundTowers.Length; i++)
		{
			backgroundTowers[i].SetActive(false);
		}
		for (int i = 0; i < backgroundTowers.Length; i++)
		{
			if (i == themeID)
			{
				backgroundTowers[i].SetActive(true);
			}
		}
	}

	/// <summary>
	/// With rays 700 and duration 3, the outer loop runs while i &lt; 233.33, which is 234 steps.
	/// Each step waits 3 / 233.33 ≈ 0.0129 s and spawns 3 rays (inner loop j &lt; 3), for 702 rays
	/// in total. A wait shorter than a frame still lasts at least one frame, so at 60 fps the steps
	/// take about 234 frames, close to 3.9 s.
	/// </summary>
	IEnumerator GenerateTransitionRays(int rays, float duration)
	{
		for (int i = 0; i < rays / duration; i++)
		{
			yield return new WaitForSeconds(duration / (rays / duration));
			for (int j = 0; j < duration; j++)
			{
				// Spawned with no position given. Each ray is tracked so LoopTower can shift it
				// and RecycleRay can drop it.
				GameObject ray = transitionRayPrefab.Spawn();
				onScreenRays.Add(ray);
			}
		}
	}
	public void RecycleRay(GameObject ray)
	{
		onScreenRays.Remove(ray);
		ray.Recycle();
	}
	/// <summary>
	/// Draws until the result differs from currentTheme, so backgroundTowers needs at least two
	/// entries or the loop cannot end. With exactly two, the themes always alternate.
	/// </summary>
	int RandomizeTheme()
	{
		var theme = UnityEngine.Random.Range(0, backgroundTowers.Length);
		while (theme == currentTheme)
		{
			theme = UnityEngine.Random.Range(0, backgroundTowers.Length);
		}
		return theme;
	}

	/// <summary>
	/// Does its work only on the first call. Results, save and leaderboard posts all happen in the
	/// same frame, while the analytics coroutine keeps running on its own.
	/// </summary>
	public IEnumerator GameOver()
	{
		if (!isGameOver)
		{
			isGameOver = true;
			//Send Analytics for the game
			StartCoroutine(ProcessAnalyticsData());
			resultScreen.gameObject.SetActive(true);
			// Clearing gameStarted stops Update from generating further chunks.
			player.gameStarted = false;
			// Integer division comes before doubling: with a divider of 10, 257 coins give 25, or
			// 50 with DoubleCoins. The result is only displayed here; it is not added to the saved
			// balance.
			int dividedCoins = CollectedCoins / ApplicationModel.CoinDivider;
			if (ApplicationModel.SaveData.DoubleCoins)
			{
				dividedCoins *= 2;
			}
			resultScreen.coins.text = dividedCoins.ToString();
			resultScreen.curScore.text = scoreHeight + "m";
			// Only a new best is saved and posted. Otherwise the results screen just shows the
			// stored record.
			if (scoreHeight > ApplicationModel.SaveData.HighScore)
			{
				ApplicationModel.SaveData.HighScore = scoreHeight;
				SaveGame<SaveData> save = new SaveGame<SaveData>(ApplicationModel.SaveData);
				save.Save();
				// Facebook posting needs a logged-in session, and the local ranking copy is
				// updated before the score is posted.
				if (FB.IsLoggedIn)
				{
					GameCenter.Facebook.FbHelper.PlayerScore.height = scoreHeight;
					FBRanking.ReorderRanking();
					GameCenter.Facebook.FbHelper.PostScore(scoreHeight);
				}
				if (GameCenterManager.SignedIn)
				{
					// Posts to the first ID in the Google leaderboard list.
					GameCenterManager.PostScore(scoreHeight, GameCenterManager.LeaderboardIDs_Google[0]);
				}
			}
			resultScreen.record.text = ApplicationModel.SaveData.HighScore.ToString() + "m";
		}
		yield return null;
	}
	public IEnumerator setAchievement()
	{
		yield return null;
	}
	IEnumerator setFacebookAchievements()
	{
		yield return null;
	}
	IEnumerator getAchievementGoogleIPhone()
	{
		yield return null;
	}
	IEnumerator getAchievementGoogleAndroid()
	{
		yield return null;
	}

    /// <summary>
    /// Freezes the player at once and shows the save-me canvas half a second later. Each call
    /// instantiates a fresh copy of the canvas.
    /// </summary>
    public void OpenSaveMePopup()
    {
        player.FreezePlayer(true);
        StartCoroutine(OpenSaveMeRoutine(0.5f));

    }

    private IEnumerator OpenSaveMeRoutine(float time)
    {
        yield return new WaitForSeconds(time);
        Instantiate(saveMeCanvas);

    }
    /// <summary>
    /// Sends the run's analytics one request after another. Each yield return StartCoroutine waits
    /// for the previous send to finish, so the order is session time, start, every enemy entry,
    /// every power-up entry, result and score.
    /// </summary>
    IEnumerator ProcessAnalyticsData()
    {
        yield return StartCoroutine(CydenexAnalytics.SendGameplayWithTime(player.startTime));
        // The start event carries the current character, three zero values and the bunny count,
        // stamped with the player's start time.
        yield return StartCoroutine(GameSpecificAnalytics.SendGameplayStartWithTime(ApplicationModel.SaveData.CurrentCharacter, 0, 0, 0, ApplicationModel.SaveData.CurrentBunnies, player.startTime));
        for (int i= 0; i < player.enemyEntries.Count;i++)
        {
            yield return StartCoroutine(GameSpecificAnalytics.SendGameplayEnemyWithTime(player.enemyEntries[i].enemyID, player.enemyEntries[i].wasBlocked, player.enemyEntries[i].currentScore, player.enemyEntries[i].curDate));
        }
        for(int i=0; i<player.powerupEntries.Count;i++)
        {
            yield return StartCoroutine(GameSpecificAnalytics.SendGameplayPowerupWithTime(player.powerupEntries[i].itemID, player.powerupEntries[i].fromInventory, player.powerupEntries[i].currentScore, player.powerupEntries[i].curDate));
        }
        // Coins use the same integer division as GameOver but without the DoubleCoins doubling.
        yield return StartCoroutine(GameSpecificAnalytics.SendGameplayResult(scoreHeight, CollectedCoins / ApplicationModel.CoinDivider, ApplicationModel.SaveData.CurrentBunnies));
        yield return StartCoroutine(CydenexAnalytics.SendScore(scoreHeight));
    }
}
