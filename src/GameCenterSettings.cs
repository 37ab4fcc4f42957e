using UnityEngine;

/// <summary>
/// Add this component to a scene object named exactly "GameCenterSettings"; ProcessInspectorIDs
/// looks it up by name.
/// </summary>
public class GameCenterSettings : MonoBehaviour {
	
	// IDs gathered from Game Center Connect
	public string[] googleLeaderboardIDs;
	public string[] googleAchievementIDs;
	public string[] googleIncAchievementIDs;	// incremental
	
	// IDs gathered from iTunes Connect
	public string[] appleLeaderboardIDs;
	public string[] appleAchievementIDs;
	public string[] appleIncAchievementIDs;
	
	// flags to track game center availabilities
	public bool useGooglePlayServices = true;
	public bool useAppleGameCenter = true;
}
