using UnityEngine;
using UnityEngine.UI;

public class GameServicesLoader : MonoBehaviour {

	[SerializeField]
	private Button btnGPS;
	[SerializeField]
	private Button btnIOS;


	// should only be awake should in the very first scene in the game
	private void Awake() {
		// Runs in Awake so the IDs and platform are ready before any Start that uses them.
		GameCenterManager.AwakeManager();
	}

	// Use this for initialization
	void Start () {
		// The buttons are only switched on here, never off, so they should start inactive in the
		// scene.
		if (GameCenterManager.UsingGooglePlayServices) {
			btnGPS.gameObject.SetActive (true);
		}
		if (GameCenterManager.UsingAppleGameCenter) {
			btnIOS.gameObject.SetActive (true);
		}
	}
	

}
