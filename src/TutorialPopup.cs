/*
 * Pauses the game by setting the time scale to zero while the popup is shown, and restores normal
 * speed when the unpause button closes it. The button listener exists only while this component is
 * enabled.
 */
using UnityEngine;
using UnityEngine.UI;

public class TutorialPopup : MonoBehaviour 
{
	#region INSPECTOR VARIABLES
	[SerializeField] private GameObject popup;
	[SerializeField] private Button unpauseBtn;
	#endregion

	#region CONTROLLER
		#region  EVENTS MANAGER
		private void OnEnable()
		{
			unpauseBtn.onClick.AddListener(ClosePopup);
		}
		private void OnDisable()
		{
			unpauseBtn.onClick.RemoveListener(ClosePopup);
		}
		#endregion
	#endregion

	#region PUBLIC FUNCTIONS

	public void ShowPopup()
	{
		// Freezing time stops scaled timers and physics, but UI button clicks still reach
		// ClosePopup.
		Time.timeScale = 0f;
		popup.SetActive(true);
	}
	#endregion

	#region PRIVATE FUNCTIONS
	private void ClosePopup()
	{
		popup.SetActive(false);
		Time.timeScale = 1f;
	}
	#endregion
}
