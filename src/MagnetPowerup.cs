/*
 * Holds a magnet power-up pickup. SetupMagnet copies a template's values into a new MagnetType,
 * stores it and shows the sprite. Level and kind are not copied, so they keep their defaults.
 * Awake finds the HUD anchor and gameplay objects by name, so both must be active in the scene
 * when this wakes.
 */
using UnityEngine;

public class MagnetPowerup : MonoBehaviour {

	[SerializeField] private PowerUpListing powerupList;
	private bool visible;
	public bool Visible {
		get { return visible; }
		set {
			visible = value;
			GetComponent<SpriteRenderer>().enabled = visible;
		}
	}

	[HideInInspector]
	public MagnetType thisMagnet;
	private float dist;
	private int detectionDist;
	private float spawnDist;
	private Transform HUDAnchor;
	private float difficultyMultiplier;
	
	private GameplayManager gameManager;

	void Awake() {
		HUDAnchor = GameObject.Find ("HUD ANCHOR").transform;
		gameManager = GameObject.Find ("GAMEPLAY").GetComponent<GameplayManager>();
	}

	void OnEnable() {
	}

	public void SetupMagnet(MagnetType mag) {
		MagnetType nextMagnet = new MagnetType();
		nextMagnet.magnetForce = mag.magnetForce;
		nextMagnet.sprite = mag.sprite;
		nextMagnet.name = mag.name;
		nextMagnet.tintColor = mag.tintColor;
		nextMagnet.pullRange = mag.pullRange;
		nextMagnet.baseDuration = mag.baseDuration;
		nextMagnet.upgradeDuration = mag.upgradeDuration;
		nextMagnet.ID = mag.ID;
		
		SetType(nextMagnet);
		Visible = true;
	}

	/// <summary>
	/// The multiplier starts at zero, so the first call sets it to 1 and each later call scales it
	/// by 1.1, giving 1, 1.1, 1.21 and so on.
	/// </summary>
	public void IncreaseDifficulty() {
		if (difficultyMultiplier < 1f) {
			difficultyMultiplier = 1f;
		}
		else {
			difficultyMultiplier *= 1.1f;
		}
	}

	private void SetType(MagnetType mag) {
		thisMagnet = mag;
	}
	
	private void Respawn() {
		// This places the pickup at a random x between -2 and 2, at a height of the HUD anchor
		// plus spawnDist plus a random offset between -30 and 30.
		float newXpos = Random.Range(-2f, 2f);
		float newYpos = Random.Range(-30f, 30f);
		transform.position = new Vector2(newXpos, HUDAnchor.transform.position.y + spawnDist + newYpos);
	}
	
}

[System.Serializable]
public class MagnetType : PowerUpType {
	public float magnetForce;
	public float pullRange;
}
