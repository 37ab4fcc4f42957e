/*
 * Holds a turbo power-up pickup. SetupTurbo copies a template's boost, sprite, animation ID, tint,
 * turbo kind, durations and ID into a new TurboType. Name, level and kind are not copied. It then
 * stores the copy, puts its sprite on the renderer and shows it. Awake finds the HUD anchor and
 * gameplay objects by name, so both must exist and be active in the scene.
 */
using UnityEngine;

public class TurboPowerup : MonoBehaviour {
	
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
	public TurboType thisTurbo;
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

	public void SetupTurbo(TurboType tur) {
		TurboType nextTurbo = new TurboType();
		nextTurbo.boostMultiplier = tur.boostMultiplier;
		nextTurbo.sprite = tur.sprite;
		nextTurbo.animID = tur.animID;
		nextTurbo.tintColor = tur.tintColor;
		nextTurbo.turboKind = tur.turboKind;
		nextTurbo.baseDuration = tur.baseDuration;
		nextTurbo.upgradeDuration = tur.upgradeDuration;
		nextTurbo.ID = tur.ID;
		
		SetType(nextTurbo);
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

	private void SetType(TurboType tur) {
		// Unlike the stored data alone, this also swaps the rendered sprite, so the pickup shows
		// its turbo kind.
		GetComponent<SpriteRenderer>().sprite = tur.sprite;
		thisTurbo = tur;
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
public class TurboType : PowerUpType {
	public int animID;
	public float boostMultiplier;
	public TurboKinds turboKind;
}
