/*
 * Returns to the main menu when the close button is tapped, listening only while the screen is
 * enabled.
 */
using UnityEngine;
using TouchScript.Gestures;

public class CreditsScreen : MenuScreen
{
	[SerializeField]
	TapGesture btnClose;

	void OnEnable()
	{
		btnClose.Tapped += btnClose_Tapped;
	}

	void OnDisable()
	{
		btnClose.Tapped -= btnClose_Tapped;
	}

	void btnClose_Tapped (object sender, System.EventArgs e)
	{
		screensManager.Open(ScreensManager.Screens.MainMenu);
	}
}
