using UnityEngine;

/// <summary>
/// Shows one menu screen at a time: Open shows the chosen screen and hides every other one in
/// screens. The first entries follow the enum order; later ones are screens opened elsewhere
/// (credits, help, tutorial) that Open still hides.
/// </summary>
public class ScreensManager : MonoBehaviour {

	[SerializeField] public GameObject[] screens;

	public enum Screens {
		MainMenu
	}

	public void Open(Screens screen) {
		for (int i = 0; i < screens.Length; i++) {
			if (i != (int)screen) {
				screens[i].SetActive(false);
			}
		}
		screens[(int)screen].SetActive(true);
	}

}
