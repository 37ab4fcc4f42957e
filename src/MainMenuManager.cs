using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SocialPlatforms;
using GameCenter.Facebook;
using RALBEDOR.Translations;
using Heyzap;

/// <summary>
/// Main menu screen functionalities.
/// </summary>
public class MainMenuManager : MenuScreen
{
  #region Fields
  /// <summary>
  /// The play button.
  /// </summary>
  [SerializeField] protected Button btnPlay;
  /// <summary>
  /// The settings button.
  /// </summary>
  [SerializeField] protected Button btnSettings;
  /// <summary>
  /// The Remove ads button.
  /// </summary>
  [SerializeField] protected Button btnRemoveAds;
  /// <summary>
  /// Performs in-app waiting calling once.
  /// </summary>
  private bool waitingInApp    = false;
  /// <summary>
  /// The remove ad identifier.
  /// </summary>
  protected string removeAdId = string.Empty;
  #endregion
  #region Methods

  #region Monobehaviour methods
  /// <summary>
  /// Empty hook so subclasses can call base.Awake() safely.
  /// </summary>
  protected virtual void Awake()
  {    
  }
  #endregion

  #region IAP COMPLETED!
  /// <summary>
  /// Raises the self enable event.
  /// </summary>
  protected virtual void OnEnable()
  {
    // Paired with RemoveAllListeners in OnDisable, so listeners never pile up across enable
    // cycles.
    btnPlay.onClick.AddListener(btnPlay_Click);
    btnSettings.onClick.AddListener(btnSetting_Click);
  }

  /// <summary>
  /// Raises the disable event.
  /// </summary>
  protected virtual void OnDisable()
  {
    // Removes every listener on these buttons, including any added in the inspector or by
    // subclasses.
    btnPlay.onClick.RemoveAllListeners();
    btnSettings.onClick.RemoveAllListeners();
  }

  /// <summary>
  /// Event receiver from created callback of Prime31 IAP Manager 
  /// </summary>
  /// <param name="succeeded">If set to <c>true</c> its succeeded.</param>
  private void createdCallback(bool succeeded)
  {
    Debug.Log("InApp createdCallback: " + succeeded);
  }

  /// <summary>
  /// Raises the event when the app was finished quitted during a purchase process.
  /// </summary>
  /// <param name="inAppID">selected inApp in app purchase</param>
  /// <param name="succeeded">revcovery is succeeded or not</param>
  private void awardInterruptedPurchases(string inAppID, bool succeeded)
  {
  }
  #endregion

  /// <summary>
  /// Raises the play button click event.
  /// </summary>
  protected virtual void btnPlay_Click() { Debug.Log("PLAY"); }

  /// <summary>
  /// Raises the setting button click event.
  /// </summary>
  protected virtual void btnSetting_Click() { Debug.Log("SETTINGS"); }

  /// <summary>
  /// Raises the remove ads button click event.
  /// </summary>
  protected virtual void btnRemoveAds_Click()
  {
    Debug.Log("REMOVE ADS");
    // waitingInApp blocks a second purchase request while one is pending; buyAppCallback clears
    // it.
    if (!waitingInApp)
    {                       
    }
  }
  
  /// <summary>
  /// Raises the restore button click event.
  /// </summary>
  protected virtual void btnRestore_Click()
  {
    Debug.Log("RESTORE");
    if (!waitingInApp)
    {
      // Stays true until buyAppCallback runs; if that callback never arrives, later restore taps
      // do nothing.
      waitingInApp = true;
    }
  }
  
  /// <summary>
  /// Raised when App in purchase is finished ,delegate from IAP Manager
  /// </summary>
  /// <param name="inAppID">rawInAppID</param>
  /// <param name="succeeded">The purchase state</param>
  protected virtual void buyAppCallback(string inAppID, bool succeeded)
  {
    // Cleared before the result is checked, so a failed purchase also lets the player try again.
    waitingInApp = false;
    Debug.Log("Buy Item: " + inAppID + "    Succeeded: " + succeeded);
    if (succeeded)
    {
      // The ads-removed flag is saved to disk before the button is hidden, so it persists even if
      // the UI step fails.
      ApplicationModel.SaveData.AdsRemoved = true;
      SaveGame<SaveData> save = new SaveGame<SaveData>(ApplicationModel.SaveData);
      save.Save();
      btnRemoveAds.gameObject.SetActive(false);
    }
  }
  
  /// <summary>
  /// Raises the event from InApp in restore ,delegate from IAP Manager 
  /// </summary>
  /// <param name="inAppID">rawInAppID</param>
  /// <param name="succeeded">The purchase state</param>
  private void restoreAppsCallback(string inAppID, bool succeeded)
  {
  }
  #endregion
}
