/*
 * Holds an umbrella power-up pickup. SetupUmbrella copies a template's name, sprite, stop force,
 * tint, durations and ID into a new UmbrellaType, stores it and shows the sprite. Level and kind
 * keep their defaults. Awake finds the HUD anchor and gameplay objects by name, so both must be
 * active in the scene when this wakes.
 */
using UnityEngine;

public class UmbrellaPowerup : MonoBehaviour {
	
	[SerializeField] private PowerUpListing powerupList;
	private bool visible;
	/// <summary>
	/// Setting this toggles the SpriteRenderer, so a SpriteRenderer must be on this object.
	/// </summary>
	public bool Visible {
		get { return visible; }
		set {
			visible = value;
			GetComponent<SpriteRenderer>().enabled = visible;
		}
	}

	[HideInInspector]
	public UmbrellaType thisUmbrella;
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

	public void SetupUmbrella(UmbrellaType umb) {
		UmbrellaType nextUmbrella = new UmbrellaType();
		nextUmbrella.name = umb.name;
		nextUmbrella.sprite = umb.sprite;
		nextUmbrella.stopForce = umb.stopForce;
		nextUmbrella.tintColor = umb.tintColor;
		nextUmbrella.baseDuration = umb.baseDuration;
		nextUmbrella.upgradeDuration = umb.upgradeDuration;
		nextUmbrella.ID = umb.ID;
		
		SetType(nextUmbrella);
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

	private void SetType(UmbrellaType umb) {
		thisUmbrella = umb;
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
public class UmbrellaType : PowerUpType {
	public float stopForce;
}
