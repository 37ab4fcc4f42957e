/*
 * Runs the startup loading screen, then moves on to the next scene. Awake sets the version label,
 * starts the ad SDK, keeps this object across scene loads, disables screen sleep and starts the
 * loading animations and Facebook init. LoginProcedure then works out the public IP, sends the
 * login, starts the price, ad, rating and save requests, and holds until 15 seconds after the
 * level loaded. After that it checks connectivity, authenticates with Game Center if online, plays
 * the start theme and loads the next scene. extIP is shared between LoginProcedure and
 * AttemptExternalIP.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.UI;

public class CydenexLogin : MonoBehaviour {
	string extIP;
	bool fbEnded = false;
	bool ipEnded = false;
	[SerializeField]
	AudioClip startTheme;
	[SerializeField]
	Text loadingText, loadingDotsText, versionText;

	// Use this for initialization
	public void Awake () {
		versionText.text = "v" + CurrentBundleVersion.version;
		Heyzap.HeyzapAds.Start ("YOUR_HEYZAP_PUBLISHER_ID", Heyzap.HeyzapAds.FLAG_NO_OPTIONS);
		// Keeps the GameObject, and the coroutines running on it, alive after LoadLevel switches
		// scenes.
		DontDestroyOnLoad (this);
		Screen.sleepTimeout = SleepTimeout.NeverSleep;
		ApplicationModel.internetEstablished = false;
		StartCoroutine (LoadingRing ());
		StartCoroutine (LoadingDotsAnim ());
		Network.Connect ("www.google.com");
		GameCenterManager.AwakeManager ();
		// FBEnd runs when the Facebook SDK finishes initializing, which can happen at any point
		// during LoginProcedure.
		Facebook.Unity.FB.Init (FBEnd);

		StartCoroutine (LoginProcedure ());
	}

	void FBEnd() {
		fbEnded = true;
		if (FBRanking.instance) {
			StartCoroutine (FBRanking.instance.LoadPlayerInfo ());
		}
	}

	IEnumerator LoginProcedure() {
		yield return StartCoroutine (AttemptLocation ());
		ApplicationModel.RalbedorData.PricesReceived = false;
		ApplicationModel.SaveRalbedorData ();
		// StartCoroutine runs the lookup up to its first yield before returning. Assigning the
		// saved IP afterwards makes SendUserLogin use the saved value, while the lookup keeps
		// polling and may save a newer one.
		if (!string.IsNullOrEmpty (ApplicationModel.RalbedorData.userPublicIP)) {
			Debug.Log ("Saved Previous IP Found. Skipping Location!");
			StartCoroutine (AttemptExternalIP ());
			extIP = ApplicationModel.RalbedorData.userPublicIP;
		} else {
			// Without a saved IP, login waits for the lookup, at most until 10 seconds after the
			// level loaded.
			yield return StartCoroutine (AttemptExternalIP ());
		}
		yield return StartCoroutine (CydenexAnalytics.SendUserLogin (extIP));
		StartCoroutine (CydenexAnalytics.GetItemPrices ());
		StartCoroutine (CydenexAnalytics.GetInAppPrices ());
		StartCoroutine (CydenexAnalytics.GetAdScenes ());
		StartCoroutine (CydenexAnalytics.GetPartnerAds ());
		Heyzap.HZInterstitialAd.Fetch ();
		// If rating is already recorded, both requests are skipped. GetLoginTimes runs only when
		// GetGameRated leaves GameRated false.
		if (ApplicationModel.RalbedorData.GameRated) {
		} else {
			yield return StartCoroutine (CydenexAnalytics.GetGameRated ());
			if (!ApplicationModel.RalbedorData.GameRated) {
				yield return StartCoroutine (CydenexAnalytics.GetLoginTimes ());
			}
		}

		StartCoroutine (CydenexAnalytics.GetGameSave ());
		// Holds the loading screen until 15 seconds after the level loaded, letting the requests
		// that were not awaited run. If the steps above took longer, it continues at once.
		while (Time.timeSinceLevelLoad < 15) {
			yield return new WaitForSeconds(0.25f);
		}

		// WebClient.OpenRead is synchronous, so this check blocks the main thread until the URL
		// opens or fails.
		ApplicationModel.internetEstablished = NetworkConnection ();
		if (ApplicationModel.internetEstablished) {
			GameCenterManager.Authenticate ();
		}
		Singleton<MusicManager>.Instance.Play (startTheme, false);
		// Loads the next scene in build order.
		Application.LoadLevel (Application.loadedLevel + 1);
	}

	IEnumerator AttemptLocation() {
		Debug.Log("Location disabled for Google standards.");
		yield break;
	}

	IEnumerator AttemptExternalIP() {
		Debug.Log ("Retrieving Public IP...");
		extIP = Network.player.externalIP;
		//Continue retrieving IP until found or timeout
		while (!extIP.Contains (".") && Time.timeSinceLevelLoad < 10) {
			yield return new WaitForSeconds (0.5f);
			extIP = Network.player.externalIP;
		}
		if (extIP.Contains (".")) {
			Debug.Log ("Found IP: " + extIP + " within " + Time.timeSinceLevelLoad + " seconds.");
			ApplicationModel.RalbedorData.userPublicIP = extIP;
			ApplicationModel.SaveRalbedorData ();
		} else {
			Debug.Log ("Couldn't retrieve Public IP.");
		}
		ipEnded = true;
		yield break;
	}

	IEnumerator LoadingRing() {
		while (Time.timeSinceLevelLoad < 12) {
			yield return new WaitForSeconds (0.25f);
		}
		// Reveals the loading text once 12 seconds have passed since the level loaded.
		if (!loadingText.gameObject.activeSelf) {
			loadingText.gameObject.SetActive (true);
		}
	}

	public void ButtonSender(int buttonID) {
		StartCoroutine (CydenexAnalytics.SendButtonClick (buttonID));
	}

	public void FacebookSender(string name, string email, string age, string gender) {
		StartCoroutine (CydenexAnalytics.SendFacebookConnect (name, email, age, gender));
	}

	bool NetworkConnection() {
		try {
			using (var client = new System.Net.WebClient()) {
				// Any exception counts as disconnected, including a missing config asset, whose
				// null cast fails on URL. The stream is opened and disposed, never read.
				using (var stream = client.OpenRead(((RALBEDORConfig)Resources.Load("RALBEDOR/config")).URL)) {
					Debug.LogWarning("Connected!");
					return true;
				}
			}
		} catch {
			Debug.LogWarning("Disconnected!");
			return false;
		}
	}

	IEnumerator LoadingDotsAnim() {
		int dots = 0;
		// Cycles the dots through 1, 2, 3, then 0 every 0.35 seconds. Unity's null check ends the
		// loop once the Text is destroyed.
		while (loadingDotsText) {
			dots++;
			if (dots > 3) {
				dots = 0;
			}
			if (loadingDotsText == null) {
				break;
			}
			loadingDotsText.text = new string('.', dots);
			yield return new WaitForSeconds(0.35f);
		}
	}

}
