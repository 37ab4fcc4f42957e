/*
 * Forwards each 2D trigger contact with a collider tagged "Coin" to the player's coin collection.
 */
using UnityEngine;

public class BalloonBubble : MonoBehaviour {

	[SerializeField] private PlayerController player;
	
	void OnTriggerEnter2D(Collider2D coll) {
		if (coll.gameObject.tag == "Coin") {
			player.CollectCoin(coll);
		}
	}
}
