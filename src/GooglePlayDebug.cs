/*
 * Debug UI handlers that parse the input fields and send a score, an achievement unlock or an
 * increment to Google Play through GameCenterManager.
 */
using UnityEngine;
using UnityEngine.UI;

public class GooglePlayDebug : MonoBehaviour {
	
	[SerializeField] private InputField scoreField;
	[SerializeField] private InputField achID;
	[SerializeField] private InputField steps;
	
	public void SendScore()
	{
		GameCenterManager.PostScore(int.Parse(scoreField.text), GameCenterManager.LeaderboardIDs_Google[0]);
	}
	
	public void UnlockAchievement()
	{
		// The achievement field is an index into the configured Google achievement IDs, and 100
		// reports full progress.
		GameCenterManager.ReportAchievementProgressGPS(GameCenterManager.AchievementIDs_Google[int.Parse(achID.text)], 100);
	}
	
	public void IncrementAchievement()
	{
		GameCenterManager.IncrementAchievementGPS(GameCenterManager.IncAchievementIDs_Google[int.Parse(achID.text)], int.Parse(steps.text));
	}
}
