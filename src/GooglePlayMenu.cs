using UnityEngine;
using System.Collections;

public class GooglePlayMenu : MonoBehaviour {
	
	[SerializeField] private GameObject loginWindow;
	[SerializeField] private GameObject loggedInWindow;
	[SerializeField] private GameObject debugWindow;

	public void OnEnable() {
		ChangeScreens();
	}

	// determines what screen to show user (login or options)
	private void ChangeScreens()
	{
		// Only the current sign-in state is read, so calling this again is harmless.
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
			// Follows loggedInWindow's own active flag, which the branch above has just set.
			debugWindow.SetActive(loggedInWindow.activeSelf);
		}
	}
	
	// called by the SIGN IN button
	public void SignIn()
	{
		GameCenterManager.Authenticate();
		// Starts polling even if Authenticate ignored the call; when sign-in fails the loop keeps
		// spinning until the menu is disabled.
		StartCoroutine(ChangeScreensAfterSignIn());

	}
	
	// wait until we're authenticated before changing screens
	public IEnumerator ChangeScreensAfterSignIn()
	{
		// Checks once per frame until the platform reports the user as authenticated.
		while (GameCenterManager.SignedIn == false)
			yield return null;
		
		ChangeScreens();

		StopCoroutine( ChangeScreensAfterSignIn() );
		yield return null;
	}

	public void SignOut()
	{
		GameCenterManager.SignOut();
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
