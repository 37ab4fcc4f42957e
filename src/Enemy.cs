/*
 * Moves an enemy sprite across the screen and turns it back at margins of the viewport. It hands
 * the enemy back to GameplayManager once the enemy drops below a height, or three seconds after
 * its hit animation starts. SetupEnemy copies an EnemyType's speeds, screen bounds, sound and
 * animation onto a spawned enemy. OnEnable must run first, since Update and LateUpdate rely on the
 * HUD anchor and manager it looks up. EnemyEntry and PowerUpEntry record an enemy or power-up
 * event with the score and time.
 */
using UnityEngine;
using System.Collections;
using System;

public class Enemy : MonoBehaviour {
		[SerializeField]
		Transform targetCursor;
		private Transform HUDAnchor;
		private float dist;
		private float initDist;
		public float xSpeed;
		public float ySpeed;
		private bool halfScreen;
		private bool rightHalf;
		public bool shocksPlayer;

		[HideInInspector]
		public int enemyID { get; private set; }

		public GameObject[] anims;
		[HideInInspector]
		public GameObject activeAnim;

		private float colliderSize;
		private GameplayManager gameManager;

		private void OnEnable () {
				HUDAnchor = GameObject.Find ("HUD ANCHOR").transform;
				gameManager = GameObject.Find ("GAMEPLAY").GetComponent<GameplayManager> ();
				dist = Vector3.Distance (transform.position, HUDAnchor.transform.position);
				// The starting distance is kept apart from dist, which Update refreshes every
				// frame.
				initDist = dist;
				colliderSize = GetComponent<SpriteRenderer> ().sprite.bounds.size.x;
				targetCursor.gameObject.SetActive (true);
				// The cursor width follows the sprite width; for example, a sprite 0.5 units wide
				// gives a cursor scale of 50 by 20.
				targetCursor.localScale = new Vector3 (colliderSize * 100f, 20, 1);
		}

		private void Update () {
				dist = Vector3.Distance (transform.position, HUDAnchor.transform.position);

				var t = Camera.main.WorldToViewportPoint (transform.position);
				// Viewport x runs from 0 at the left edge to 1 at the right. Full-screen enemies
				// turn between 0.1 and 0.9, right-half ones between 0.5 and 0.9, and left-half
				// ones between 0.1 and 0.5. A turn needs the enemy to still be heading toward the
				// edge it crossed, so it does not flip again on the next frame.
				if (!halfScreen) {
						if ((t.x < 0.1f && xSpeed < 0) || (t.x > 0.9f && xSpeed > 0)) {
								RevertDirection ();
						}
				} else {
						if (rightHalf) {
								if ((t.x < 0.5f && xSpeed < 0) || (t.x > 0.9f && xSpeed > 0)) {
										RevertDirection ();
								}
						} else {
								if ((t.x < 0.1f && xSpeed < 0) || (t.x > 0.5f && xSpeed > 0)) {
										RevertDirection ();
								}
						}
				}

				// Assigning a Vector2 sets z to 0.
				transform.position = new Vector2 (transform.position.x + (xSpeed * Time.deltaTime), transform.position.y + (ySpeed * Time.deltaTime));
		}

		private void LateUpdate () {
				if (transform.position.y < 50f) {
						gameManager.RecycleEnemy (gameObject);
				}

				// tutorial time
				if (HUDAnchor.transform.position.y > 20f && dist < 15f && ApplicationModel.SaveData.ShowEnemyTutorial) {
						Debug.LogWarning ("Showing Enemy Tuto");
						GameObject.Find ("ENEMY TUTORIAL OVERLAY").GetComponent<TutorialPopup> ().ShowPopup ();
						// The flag is cleared and saved, so the tutorial shows once and later
						// enemies skip it.
						ApplicationModel.SaveData.ShowEnemyTutorial = false;
						var game = new SaveGame<SaveData> (ApplicationModel.SaveData);
						game.Save ();
				}
		}

		public void SetupEnemy (EnemyType ene) {
				xSpeed = ene.xSpeed;
				ySpeed = ene.ySpeed;
				halfScreen = ene.halfScreen;
				rightHalf = ene.rightHalf;
				shocksPlayer = ene.shocksPlayer;
				enemyID = ene.animID;
				GetComponent<AudioSource> ().clip = ene.sfx;
				// Only animID 3 loops its sound; every other type plays its clip once.
				if (enemyID == 3) {
						GetComponent<AudioSource> ().loop = true;
				}
				else {
						GetComponent<AudioSource> ().loop = false;
				}
				if (ApplicationModel.SaveData.SfxVolume > 0) {
						GetComponent<AudioSource> ().Play ();
				}

				SetAnim (ene.animID);
		}

		private void SetAnim (int animID) {
				// The previous animation object is destroyed, so a reused enemy holds only one.
				if (activeAnim != null) {
						Destroy (activeAnim);
						activeAnim = null;
				}

				GameObject anim = anims [animID].Spawn (transform.position);
				anim.transform.SetParent (transform);
				// A local scale of one lets the child mirror along with the parent when
				// RevertDirection negates x.
				anim.transform.localScale = Vector3.one;
				anim.SetActive (true);
				activeAnim = anim;
		}

		public void HitAnim () {
				// trigger the death animation
				if (activeAnim.GetComponentInChildren<Animator> ()) {
						activeAnim.GetComponentInChildren<Animator> ().SetTrigger ("hit");
				}

				// fire off a coroutine to wait for the animation to play and then recyle this enemy
				StartCoroutine (WipeObj ());
		}

		private void RevertDirection () {
				xSpeed *= -1;
				// Negating x scale mirrors the sprite to face its new direction, for example 1
				// becomes -1.
				transform.localScale = new Vector3 (transform.localScale.x * -1, transform.localScale.y, transform.localScale.z);
		}

		private IEnumerator WipeObj () {
				// The wait is a fixed 3 seconds, whatever the length of the hit animation.
				yield return new WaitForSeconds (3f);
				gameManager.RecycleEnemy (gameObject);
		}
}

[System.Serializable]
public class EnemyType {
		public string name;
		public float xSpeed;
		public float ySpeed;
		public bool halfScreen;
		public bool rightHalf;
		public int animID;
		public bool shocksPlayer;
		public AudioClip sfx;

}

public class EnemyEntry {
		public int enemyID;
		public bool wasBlocked;
		public int currentScore;
		public DateTime curDate;

		public EnemyEntry (int enemyID, bool wasBlocked, int currentScore, DateTime curDate) {
				this.enemyID = enemyID;
				this.wasBlocked = wasBlocked;
				this.currentScore = currentScore;
				this.curDate = curDate;
		}
}

public class PowerUpEntry {
		public int itemID;
		public bool fromInventory;
		public int currentScore;
		public DateTime curDate;

		public PowerUpEntry (int itemID, bool fromInventory, int currentScore, DateTime curDate) {
				this.itemID = itemID;
				this.fromInventory = fromInventory;
				this.currentScore = currentScore;
				this.curDate = curDate;
		}
}
