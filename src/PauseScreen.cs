/*
 * Pause overlay that freezes time while enabled, pauses any running Everyplay recording and logs
 * the pause to Google Analytics, undoing each of these on disable. Its handlers reload the current
 * scene, hide the parent to unpause, or show the settings screen.
 */
using UnityEngine;
using UnityEngine.UI;

public class PauseScreen : MonoBehaviour {

	[SerializeField] private Button btnClose;
	[SerializeField] private Button btnUnpause;
	[SerializeField] private Button btnSettings;
	[SerializeField] private Button btnRestart;

	[SerializeField] private GameObject settingsScreen;

	void OnEnable() {
		Time.timeScale = 0f;

        if (Everyplay.IsRecording()) {
            Everyplay.PauseRecording();
        }

		GoogleAnalyticsV3.instance.LogScreen("PAUSE");
		GoogleAnalyticsV3.instance.LogEvent("GAMEPLAY", "Button", "PAUSE", 1L);
	}
	void OnDisable() {
		Time.timeScale = 1f;

        if (Everyplay.IsRecording()) {
            Everyplay.ResumeRecording();
        }
		
		GoogleAnalyticsV3.instance.LogScreen("GAMEPLAY");
		GoogleAnalyticsV3.instance.LogEvent("PAUSE", "Button", "GAMEPLAY", 1L);
	}

	public void RestartPressed() {
		GoogleAnalyticsV3.instance.LogEvent("PAUSE", "Button", "MAIN MENU", 1L);
		Application.LoadLevel(Application.loadedLevelName);
	}

	public void Unpause() {
		// Deactivating the parent also deactivates this object, so OnDisable runs and restores the
		// time scale.
		transform.parent.gameObject.SetActive(false);
	}

	public void SettingsPressed() {
		settingsScreen.SetActive(true);
	}

	void Update() {
		if (Input.GetKeyDown(KeyCode.Escape)) {
			// GameObject.Find returns only active objects, so Escape is ignored while the settings
			// popup is showing.
			if (GameObject.Find("SETTINGS POPUP") == null) {
				btnClose.onClick.Invoke();
			}
		}
	}
}
