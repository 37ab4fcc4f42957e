/*
 * Facebook sign-in popup that shows the sign-in or sign-out button and a localized status text,
 * both chosen from FB.IsLoggedIn. It logs analytics whenever it is shown or hidden. When it was
 * opened from an invite button, a successful login hands off to the invite window.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using RALBEDOR.Translations;
using Facebook.Unity;

public class FBConnectPopup : MonoBehaviour {
  #region Fields
  [SerializeField]
  private Button signInBtn;
  [SerializeField]
  private Button signOutBtn;
  [SerializeField]
  private Button closeBtn;
  [SerializeField]
  private Text FBLoginStatus;
  #endregion
  /// <summary>
  /// Set by EnabledFromInvite; while it is non-null, a logged-in UpdateScreenInfo opens the invite
  /// window and clears it.
  /// </summary>
  private FbInviteButton inviteButton;

  void OnEnable()
  {
    GoogleAnalyticsV3.instance.LogEvent("SETTINGS",
                                      "Button",
                                      "FB CONNECT", 1);
    GoogleAnalyticsV3.instance.LogScreen("FB CONNECT");

    UpdateScreenInfo();
  }

  void OnDisable()
  {
    GoogleAnalyticsV3.instance.LogEvent("FB CONNECT",
        "Button", "SETTINGS", 1);
    GoogleAnalyticsV3.instance.LogScreen("SETTINGS");
  }

  public void SignIn()
  {
    StartCoroutine(FBSignInSequence());
  }

  /// <summary>
  /// Login runs only when the user is logged out, and its result arrives later through
  /// LoginResponse, which refreshes the screen; if already logged in, the screen is refreshed here.
  /// </summary>
  private IEnumerator FBSignInSequence()
  {
    if (!FB.IsLoggedIn)
    {
      GameCenter.Facebook.FbHelper.Login(this.LoginResponse);
    }
    else
    {
      UpdateScreenInfo();
    }
    yield return null;
  }

  private void UpdateScreenInfo()
  {
    if (FB.IsLoggedIn)
    {
      signInBtn.gameObject.SetActive(false);
      signOutBtn.gameObject.SetActive(true);
      FBLoginStatus.text = ResourcesManager.GetString((int)RALBEDORTermsMapping.FBConnected);
      if (inviteButton != null)
      {
        InviteCallback();
      }
    }
    else
    {
      signInBtn.gameObject.SetActive(true);
      signOutBtn.gameObject.SetActive(false);
      FBLoginStatus.text = ResourcesManager.GetString((int)RALBEDORTermsMapping.FBNotConnected);
    }
  }

  /// <summary>
  /// The event that triggers with the login result.
  /// </summary>
  /// <param name="res">Res.</param>
  private void LoginResponse(ILoginResult res)
  {
    // The result object is not inspected; success is read from FB.IsLoggedIn, so a failed or
    // cancelled login leaves the buttons unchanged.
    if (FB.IsLoggedIn)
    {
      GameCenter.Facebook.FbHelper.GetMyInfo();
      UpdateScreenInfo();
      // Analytics login
      GoogleAnalyticsV3.instance.LogEvent("FACEBOOK",
          "Login",
          "Connected", 1);
    }
  }

  public void SignOut()
  {
    StartCoroutine(FBSignOutSequence());
  }

  private IEnumerator FBSignOutSequence()
  {
    GameCenter.Facebook.FbHelper.LogOut();
    // The buttons are redrawn from FB.IsLoggedIn one second after LogOut is called, and the logout
    // event is logged after that.
    yield return new WaitForSeconds(1);
    UpdateScreenInfo();

    // Analytics logout
    GoogleAnalyticsV3.instance.LogEvent("FACEBOOK", 
        "Login", 
        "Disconnected", 1);
  }

  void Update()
  {
    if (Input.GetKeyDown(KeyCode.Escape)) //Check if the Back key/Escape keyboard key was pressed
    {
      closeBtn.onClick.Invoke(); //Do the same action of the Back button has being pressed
    }
  }

  void InviteCallback()
  {
    // Cleared before the invite window opens so a later refresh will not reopen it; the popup's
    // parent object is then hidden.
    inviteButton = null;
    FbInviteWindow.Show();
    transform.parent.gameObject.SetActive(false);
  }

  public void EnabledFromInvite(FbInviteButton button)
  {
    transform.parent.gameObject.SetActive(true);
    inviteButton = button;
  }

}
