using UnityEngine;
using System.Collections;

public class iOSGameCenterMenu : MonoBehaviour {

	[SerializeField] private GameObject loginWindow;
	[SerializeField] private GameObject loggedInWindow;
	[SerializeField] private GameObject debugWindow;

	public void OnEnable() {
		ChangeScreens();
	}
	
	// determines what screen to show user (login or options)
	private void ChangeScreens()
	{
		// Same sign-in state as the Google menu, because both read Social.Active.
		if (GameCenterManager.SignedIn)
		{
			loginWindow.SetActive(false);
			loggedInWindow.SetActive(true);
		}
		else
		{
			loginWindow.SetActive(true);
			loggedInWindow.SetActive(false);
		}
		
		// also turn debug window on/off based on logged in state
		if (debugWindow) {
			debugWindow.SetActive(loggedInWindow.activeSelf);
		}
	}
	
	// called by the SIGN IN button
	public void SignIn()
	{
		GameCenterManager.Authenticate();
		// Keeps polling every frame until SignedIn is true; it never stops on a failed sign-in.
		StartCoroutine(ChangeScreensAfterSignIn());
		
	}
	
	// wait until we're authenticated before changing screens
	public IEnumerator ChangeScreensAfterSignIn()
	{
		while (GameCenterManager.SignedIn == false)
			yield return null;
		
		ChangeScreens();
		
		StopCoroutine( ChangeScreensAfterSignIn() );
		yield return null;
	}

	public void ShowLeaderboard()
	{
		GameCenterManager.ShowLeaderboard();
	}
	
	public void ShowAchievements()
	{
		GameCenterManager.ShowAchievements();
	}

}
