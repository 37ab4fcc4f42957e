using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Google game center popup.
/// </summary>
public class GooglePlayGamesPopup : MonoBehaviour
{
  #region Properties
  /// <summary>	
  /// The back button.
  /// </summary>
  [SerializeField] private Button closeBtn;
  #endregion

  #region Methods
  /// <summary>
  /// Raises the disable event.
  /// </summary>
  private void OnDisable()
  {
    // Closing this popup returns to the main menu, so both the screen view and the navigation
    // event are logged as that transition.
    GoogleAnalyticsV3.instance.LogScreen("MAIN MENU");
    GoogleAnalyticsV3.instance.LogEvent("GAME CENTER",
        "Button",
        "MAIN MENU", 1);
  }

  /// <summary>
  /// Leaderboards Button event.
  /// </summary>
  public void Leaderboards()
  {
    // A tap while signed out only starts sign-in; the leaderboard is not opened after it, so the
    // player has to tap again.
    if (!GameCenterManager.SignedIn)
    {
      GameCenterManager.Authenticate();
    }
    else
    {
      GameCenterManager.ShowGoogleLeaderboard();
    }
  }

  /// <summary>
  /// Achievements Button event.
  /// </summary>
  public void Achievements()
  {
    // Same rule as the leaderboards: signed out only authenticates and the achievements need a
    // second tap.
    if (!GameCenterManager.SignedIn)
    {
      GameCenterManager.Authenticate();
    }
    else
    {
      GameCenterManager.ShowAchievements();
    }
  }

  /// <summary>
  /// Update this instance.
  /// </summary>
  private void Update()
  {
    // The Android back key reuses the close button's listeners, so both paths always close the
    // same way.
    if (Input.GetKeyDown(KeyCode.Escape))       //Check if the Back key/Escape keyboard key was pressed
    {
      closeBtn.onClick.Invoke();                //Do the same action of the Back button has being pressed
    }
  }
  #endregion
}
