/*
 * Debug UI handlers that parse the input fields and send a score or achievement progress for the
 * Apple IDs through GameCenterManager.
 */
using UnityEngine;
using UnityEngine.UI;

public class iOSGameCenterDebug : MonoBehaviour {

	[SerializeField] private InputField scoreField;
	[SerializeField] private InputField achID;
	[SerializeField] private InputField percent;
	
	public void SendScore()
	{
		GameCenterManager.PostScore(int.Parse(scoreField.text), GameCenterManager.LeaderboardIDs_Apple[0]);
	}
	
	public void UnlockAchievement()
	{
		GameCenterManager.ProgressAchievement(GameCenterManager.AchievementIDs_Apple[int.Parse(achID.text)], 100);
	}
	
	public void IncrementAchievement()
	{
		// The ID field indexes the incremental Apple achievement IDs, and the percent field's
		// number is passed as the progress value.
		GameCenterManager.ProgressAchievement(GameCenterManager.IncAchievementIDs_Apple[int.Parse(achID.text)], 
		                                      int.Parse(percent.text));
	}
	
}
