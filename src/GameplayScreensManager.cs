/*
 * Drives an in-game menu over an array of screens, freezing game time while this component is
 * enabled and restoring it when disabled. Space switches from Pause to Options, or from any other
 * screen to Pause. Escape hides every screen and disables the component, which stops Update and
 * lets time run again.
 */
using UnityEngine;

public class GameplayScreensManager : MonoBehaviour {

	[SerializeField] public MenuScreen[] screens;

	private int currentScreen;
	private int nextScreen;

	/// <summary>
	/// The enum values double as indices into screens, so the array must be ordered Pause, Options,
	/// Results.
	/// </summary>
	public enum Screens {
		Pause, Options, Results
	}

	void OnEnable() {
		Time.timeScale = 0f;
	}
	void OnDisable() {
		Time.timeScale = 1f;
	}

	void Update() {
		if (Input.GetKeyDown(KeyCode.Space)) {
			if (currentScreen == (int)Screens.Pause) {
				OpenScreen((int) Screens.Options);
			}
			else {
				OpenScreen((int)Screens.Pause);
			}
		}

		if (Input.GetKeyUp(KeyCode.Escape)) {
			CloseAllScreens();
		}
	}

	public void Open(Screens screen) {
		OpenScreen((int) screen);
	}

	private void OpenScreen(int screenID) {
		// The current screen is hidden before the new one opens, so only one screen in the array
		// is shown at a time.
		screens[currentScreen].gameObject.SetActive(false);
		screens[screenID].OpenMenu();
		currentScreen = screenID;

		if (GetComponent<Collider2D>()) {
			GetComponent<Collider2D>().enabled = false;
		}
	}

	public void CloseAllScreens() {
		for (int i = 0; i < screens.Length; i++) {
			screens[i].gameObject.SetActive(false);
		}

		currentScreen = (int)Screens.Pause;
		this.enabled = false;
	}

}
