using System;
using System.Collections;
using Facebook.Unity;
using GameCenter.Facebook;
using UnityEngine;
using UnityEngine.UI;
using System.Linq;

/// <summary>
/// Controls all the available features of a typical Game Center facebook app:
/// login, facebook permissions, leaderboards, achievements, invitations and sharing.
/// </summary>
public class FacebookGamesScreenManager : MonoBehaviour
{
	[SerializeField]
	private GameObject	loginPopUp;
	[SerializeField]
	private GameObject	loggedInPopUp;
	
	[SerializeField]
	private Button		btn_signIn;
	[SerializeField]
	private Button		btn_signOut;
	[SerializeField]
	private Button		btn_achievements;
	[SerializeField]
	private Button		btn_leaderboards;
	[SerializeField]
	private Button		btn_invitation;
	[SerializeField]
	private Button		btn_share;
	
	[SerializeField]
	private int 		points = 999;
	
	[SerializeField]
	private FbFriendsList		inviteList;
	[SerializeField]
	private FbFriendsList		leaderboardList;
	[SerializeField]
	private FbAchievementList	achievementList;
	
	[SerializeField]
	private GameObject BG;
	
	public static bool waitingToClose;
	
	protected void Awake()
	{
		// The private handlers are wired here; the scene wires only the public ones.
		btn_signOut.onClick.AddListener(btn_signOutTapped);
		btn_achievements.onClick.AddListener(btn_achievementsTapped);
		btn_leaderboards.onClick.AddListener(btn_leaderboardsTapped);
		btn_invitation.onClick.AddListener(btn_invitationTapped);
	}
	
	protected void OnEnable()
	{
		BG.SetActive(true);

	if(FB.IsLoggedIn)
	{
		// A returning player who already granted publish_actions skips the popups and goes
		// straight to the leaderboard.
		if(Facebook.Unity.AccessToken.CurrentAccessToken.Permissions.Contains("publish_actions"))
			btn_leaderboardsTapped();
	}
	}
	protected void OnDisable()
	{	
		// Log GA views, events
		GoogleAnalyticsV3.instance.LogEvent("LEADERBOARDS", "Button", "MAIN MENU", 1);
		GoogleAnalyticsV3.instance.LogScreen("MAIN MENU");
		
		BG.SetActive(false);
		// Resets to the login popup so the next opening starts from the signed-out layout.
		loginPopUp.SetActive(true);
	}
	void ShowPopup(bool state)
	{	
		// Switch popups on logged into FB
		if(state)
		{
			loginPopUp.SetActive(false);
			loggedInPopUp.SetActive(true);
			
			// Force alpha channel for all renderers in order to show
			foreach (SpriteRenderer renderer in loggedInPopUp.GetComponentsInChildren<SpriteRenderer>()){
				
				Color newColor = renderer.color; 
				newColor.a = 1;
				renderer.color = newColor;
			}
			// Force alpha channel for all texts in order to show
			foreach (TextMesh text in loggedInPopUp.GetComponentsInChildren<TextMesh>()){
				
				Color newColor = text.color; 
				newColor.a = 1;
				text.color = newColor;
			}
		}
		else
		{
			loginPopUp.SetActive(true);
			loggedInPopUp.SetActive(false);
			
			// Force alpha channel for all renderers in order to show
			foreach (SpriteRenderer renderer in loginPopUp.GetComponentsInChildren<SpriteRenderer>()){
				
				Color newColor = renderer.color; 
				newColor.a = 1;
				renderer.color = newColor;
			}
			// Force alpha channel for all texts in order to show
			foreach (TextMesh text in loginPopUp.GetComponentsInChildren<TextMesh>()){
				
				Color newColor = text.color; 
				newColor.a = 1;
				text.color = newColor;
			}
		}
		
	
	}
	
	
	
	
	/// <summary>
	/// Method to be called when player taps on the sign in button
	/// </summary>
	public void SignIn_Tapped()
	{
	
	 StartCoroutine(btn_signInTapped());
	}
	
	IEnumerator btn_signInTapped()
	{	
		if(!FB.IsLoggedIn)
		{
			FbHelper.Login(LoginResponse);
		}
		else
		{
			CheckPermissions();
		}		
		
		
		yield return null;
	}
	
	private IEnumerator ChangeScreenUponLogin()
	{
		// Polls once per frame until the SDK reports a login, then shows the leaderboard.
		while (!FB.IsLoggedIn)
		{
			yield return null;
		}
		// Call leaderboards
		btn_leaderboardsTapped();
		
		StopCoroutine("ChangeScreenUponLogin");
		
		yield return null;
	}
	
	/// <summary>
	/// Method to be called when player taps on the achievements button
	/// </summary>
	private void btn_achievementsTapped()
	{
		Debug.Log("Show The Achievements");
		
		achievementList.gameObject.SetActive(true);
	}
	
	/// <summary>
	/// Method to be called when player taps on the leaderboards button
	/// </summary>
	private void btn_leaderboardsTapped()
	{	
		BG.SetActive(true);
		ShowPopup(true);
		
		Debug.Log("Show The Leaderboard");
		leaderboardList.gameObject.SetActive(true);
	}
	
	/// <summary>
	/// Closes the overlay.
	/// </summary>
	public void Close()
	{
		gameObject.SetActive(false);
	}
	
	/// <summary>
	/// Method to be called when player taps on the invitation button
	/// </summary>
	private void btn_invitationTapped()
	{
		Debug.Log ("Show The invitation");
		// The 50 is the maximum number of recipients offered in the request dialog.
		FB.AppRequest(
			"Vem jogar também!",
			null,
			null,
			null,
			50,
			string.Empty,
			"Jogue agora!",
			FriendRequestCallback);
		}
	
	private void FriendRequestCallback(IAppRequestResult result)
	{
		string message = string.Empty;
		if (result != null) 
		{
			if (!string.IsNullOrEmpty(result.Error))
			{
				message = "Friend Request Callback: Error Response:\n" + result.Error;
			}
			else if (!string.IsNullOrEmpty(result.RawResult))
			{	
				message = "Friend Request Callback: Success Response:\n" + result.RawResult;
			}
			
			Debug.Log(message);
		}
		else
		{
			Debug.Log("Friend Request Callback: Response is empty");
		}
	}
	
	/// <summary>
	/// Method to be called when player taps on the sign out button
	/// </summary>
	private void btn_signOutTapped()
	{	
		FbHelper.LogOut();
		ShowPopup(false);
	}
	
	/// <summary>
	/// Share update with tapped.
	/// </summary>
	public void Share()
	{
		FB.FeedShare(
			string.Empty,
			null,
			string.Empty,
			string.Empty,
			string.Empty,
			null,
			string.Empty,
			null);
	}
	
	/// <summary>
	/// A failed or cancelled login closes the overlay instead of leaving the popups on screen.
	/// </summary>
	private void LoginResponse(ILoginResult res)
	{
		if(FB.IsLoggedIn)
		{
			FbHelper.GetMyInfo();
			CheckPermissions();
		}
		else
		{
			Close();
		}
	}
	/// <summary>
	/// Without publish_actions, posting the high score asks for it; the leaderboard opens only if
	/// it is granted, otherwise the overlay closes.
	/// </summary>
	private void CheckPermissions()
	{
		bool havePermission = false;
		// No current token counts as no permission.
		if (AccessToken.CurrentAccessToken != null)
		{
			havePermission = AccessToken.CurrentAccessToken.Permissions.Contains("publish_actions");
		}
		if(havePermission)
		{
			StartCoroutine(ChangeScreenUponLogin());
		}
		else
		{
		    FbHelper.PostScore(ApplicationModel.SaveData.HighScore, true, 
			isNowPermited => 
			{
				if(isNowPermited)
				{
					StartCoroutine(ChangeScreenUponLogin());
				}
				else
				{
					Close();
				}
			});
		}
		
	}
}
