/*
 * Handles objects that reach this collider. Coins go back through the gameplay manager, and
 * enemies and power-ups are recycled. A player collision opens the save-me popup.
 */
using UnityEngine;
using System;

public class ObjectRecycler : MonoBehaviour {

	[SerializeField]
	GameplayManager gameManager;

	[SerializeField]
	PlayerController player;

	void OnTriggerEnter2D (Collider2D coll) {
		if (coll.gameObject.tag == "Coin") {
			gameManager.RecycleCoin (coll.gameObject);
		}
		if (coll.gameObject.tag == "Enemy") {
			coll.gameObject.Recycle ();
			// An enemy counts as avoided only while the player is airborne and not looping.
			if (!player.IsGrounded && !gameManager.looping) {
				gameManager.obstaclePassed++;
				UpToyAchievementManager.EnemiesAvoided++;
			}
		}
		if (coll.gameObject.tag == "Magnet" || coll.gameObject.tag == "Turbo" || coll.gameObject.tag == "Umbrella" || coll.gameObject.tag == "Shield") {
			coll.gameObject.Recycle ();
		}
	}

	void OnCollisionEnter2D (Collision2D coll) {
		if (coll.gameObject.tag == "Player" && !gameManager.isGameOver && !player.boosting) {
			if (player.canControl) {
				// Analytics are sent only while the player has control. Falls are numbered from 1,
				// so 0 saves logs "Fall Count = 1".
				GoogleAnalyticsV3.instance.LogEvent ("GAMEPLAY", "Player Fall Height", "Fall Count = " + (player.GameplaySaves + 1), gameManager.HeightDelta);
				GoogleAnalyticsV3.instance.LogEvent ("GAMEPLAY", "Player Fall Coins", "Fall Count = " + (player.GameplaySaves + 1), gameManager.CoinsSinceLastLaunch);
				GoogleAnalyticsV3.instance.LogEvent ("GAMEPLAY", "Player Fall Seconds", "Fall Count = " + (player.GameplaySaves + 1), (int)(DateTime.Now - player.LastLaunchTime).TotalSeconds);
			}
			gameManager.OpenSaveMePopup ();
			Singleton<SfxManager>.Instance.Play (9);
		}
	}
}
