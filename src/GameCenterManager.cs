using UnityEngine;
using System.Collections.Generic;		// for dictionary in achievement progress reporting
using UnityEngine.SocialPlatforms;		// for TimeScope selection in scores
using GooglePlayGames;
using GooglePlayGames.BasicApi;

/*
 * This class does all of the implementation-neutral processing for using
 * Game Center or Google Play games. It will pass off to the service-specific
 * code for where appropriate.
 * 
 * The purpose of this class is to hide implementation details (e.g. Google Play
 * /Social code) from the scripts that want to use this code, so that it can
 * easily be ported to use different services.
 * 
 * This class is static and all methods are static.
 */

public static class GameCenterManager {

	/* Member variables */
	
	// flags, and other config filed in GameCenterSettings
	private static bool usingGooglePlayServices;
	/// <summary>
	/// Read by GameServicesLoader to choose which sign-in buttons to show.
	/// </summary>
	public static bool UsingGooglePlayServices
	{
		get { return usingGooglePlayServices; }
		private set { usingGooglePlayServices = value; }
	}
	
	private static bool usingAppleGameCenter;
	public static bool UsingAppleGameCenter
	{
		get { return usingAppleGameCenter; }
		private set { usingAppleGameCenter = value; }
	}

	/// <summary>
	/// Reads the active social platform's local user, which is the Play Games platform once
	/// InitializeGooglePlayServices has run.
	/// </summary>
	public static bool SignedIn
	{
		get { return Social.Active.localUser.authenticated; }
	}
	
	/// <summary>
	/// Always false here, so iOS Play Games sign-in is never reported.
	/// </summary>
	public static bool SignedInGPSiOS
	{
		get { return false; }
	}
	
	/// <summary>
	/// Set before Authenticate calls the platform and cleared in the callback, so repeat taps are
	/// ignored while a sign-in is pending.
	/// </summary>
	private static bool signingIn = false;
	public static bool SigningIn
	{
		get { return signingIn; }
		set { signingIn = value; }
	}

	private static Texture2D screencap;

	/// <summary>
	/// No method here reads or writes this dictionary.
	/// </summary>
	private static Dictionary<string, int> achIncrements = new Dictionary<string, int>();

	private static GameObject gameCenterIDs;
	private static string[] leaderboardIDs_google;
	public static string[] LeaderboardIDs_Google {
		get { return leaderboardIDs_google; }
	}
	private static string[] achievementIDs_google;
	public static string[] AchievementIDs_Google {
		get { return achievementIDs_google; }
	}
	private static string[] incAchievementIDs_google;		// incremental achievements
	public static string[] IncAchievementIDs_Google {
		get { return incAchievementIDs_google; }
	}
	
	private static string[] leaderboardIDs_apple;
	public static string[] LeaderboardIDs_Apple {
		get { return leaderboardIDs_apple; }
	}
	private static string[] achievementIDs_apple;
	public static string[] AchievementIDs_Apple {
		get { return achievementIDs_apple; }
	}
	private static string[] incAchievementIDs_apple;		// incremental achievements
	public static string[] IncAchievementIDs_Apple {
		get { return incAchievementIDs_apple; }
	}
	
	/* Methods */
	
	// should be called once before using
	public static void AwakeManager()
	{
		// The settings flags read by ProcessInspectorIDs are overwritten right after, so Google
		// Play is always on and Apple Game Center always off.
		ProcessInspectorIDs();
		UsingGooglePlayServices = true;
		UsingAppleGameCenter = false;
		
		// Must run before Authenticate so that Social.localUser is backed by Play Games.
		InitializeGooglePlayServices();
	}
	
	// search for the GameCenterSettings object and store local variables for leaderboard and achievement IDs
	private static void ProcessInspectorIDs()
	{
		// Throws if no object named "GameCenterSettings" exists in the loaded scene, so this needs
		// the first scene.
		GameCenterSettings gcSettings = GameObject.Find("GameCenterSettings").GetComponent<GameCenterSettings>();
		
		leaderboardIDs_google = gcSettings.googleLeaderboardIDs;
		achievementIDs_google = gcSettings.googleAchievementIDs;
		incAchievementIDs_google = gcSettings.googleIncAchievementIDs;
		
		leaderboardIDs_apple = gcSettings.appleLeaderboardIDs;
		achievementIDs_apple = gcSettings.appleAchievementIDs;
		incAchievementIDs_apple = gcSettings.appleIncAchievementIDs;

		usingGooglePlayServices = gcSettings.useGooglePlayServices;
		usingAppleGameCenter = gcSettings.useAppleGameCenter;
	}
	
	public static void InitializeGooglePlayServices()
	{
		// Turns on the plugin's debug logging for every build.
		PlayGamesPlatform.DebugLogEnabled = true;
		
		PlayGamesClientConfiguration config = new PlayGamesClientConfiguration.Builder().Build();
		// The instance has to be initialized before Activate makes it the Social.Active platform.
		PlayGamesPlatform.InitializeInstance(config);
		PlayGamesPlatform.Activate();
	}
	
	public static void Authenticate()
	{
		// Guards against a second platform sign-in while the first is pending or done.
		if (SignedIn || SigningIn)
		{
			Debug.LogWarning("User is already logged in or is already trying to log in. Ignoring repeated call to Authenticate().");
			return;
		}
		SigningIn = true;
		
		Social.localUser.Authenticate( HandleAuthentication );
	}
	
	public static void AuthenticateGPSiOS()
	{
	}

	// callback for the authentication response
	private static void HandleAuthentication( bool success )
	{
		if ( success )
		{
			Debug.Log("Authenticated, checking achievements." );
			GoogleAnalyticsV3.instance.LogEvent("GAME CENTER", "Login", "Succeeded", 1);
		}
		else 
		{
			GoogleAnalyticsV3.instance.LogEvent("GAME CENTER", "Login", "Failed to authenticate", 1);
			Debug.LogError("Failed to authenticate");
		}
		// Cleared on success and on failure alike, so a failed sign-in can be retried.
		SigningIn = false;

	}
	
	/// <summary>
	/// Nothing passes this as a callback.
	/// </summary>
	private static void HandleGPSAuthentication( bool success )
	{
		if ( success )
		{
			Debug.Log("Authenticated with Google");

		}
		else 
			Debug.LogError("Failed to authenticate");

		SigningIn = false;
	}

	public static void SignOut()
	{
		PlayGamesPlatform.Instance.SignOut();
	}

	public static void SignOutGPSiOS()
	{
	}
	
	public static void ProgressAchievement( string achievementID, int percentage )
	{
	}
	
	/// <summary>
	/// Sets an achievement's progress; the debug screen passes 100 to unlock it.
	/// </summary>
	public static void ReportAchievementProgressGPS(string achievementID, int percentage)
	{
		// The result of the report is ignored.
		PlayGamesPlatform.Instance.ReportProgress(achievementID, percentage, (bool success) => {
		});
	}

	public static void IncrementAchievementGPS(string achievementID, int steps)
	{
		PlayGamesPlatform.Instance.IncrementAchievement(achievementID, steps, (bool success) => {
		});
	}

	public static void ShowAchievements()
	{
		Social.ShowAchievementsUI();
	}

	public static void ShowAchievementsGPSiOS()
	{
	}
	
	// report to specific leaderboard
	public static void PostScore( int score, string boardID)
	{
		// The result is ignored, so a failed post goes unnoticed.
		Social.ReportScore(score, boardID, (bool success) => {
		});
	}
	
	public static void PostScoreGPSiOS(int score, string boardID)
	{
	}
	
	public static void ShowLeaderboard()
	{
		Social.ShowLeaderboardUI();
	}

	public static void ShowLeaderboard(string leaderboardID)
	{
		PlayGamesPlatform.Instance.ShowLeaderboardUI(leaderboardID);
	}
	
	/// <summary>
	/// The scope argument is not passed on, so the leaderboard opens with the plugin's default time
	/// scope.
	/// </summary>
	public static void ShowLeaderboard(string leaderboardID, TimeScope scope)
	{
		PlayGamesPlatform.Instance.ShowLeaderboardUI(leaderboardID);
	}
	
	public static void ShowGoogleLeaderboard()
	{
		PlayGamesPlatform.Instance.ShowLeaderboardUI();
	}

	public static void ShowGoogleLeaderboard(string leaderboardID)
	{
		PlayGamesPlatform.Instance.ShowLeaderboardUI(leaderboardID);
	}
}
