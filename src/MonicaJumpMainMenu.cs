/*
 * Main menu that, on enable, logs the screen, may start a partner-ad picture download, and records
 * the Google user name when signed in. After a retry it presses Play again. It then shows at most
 * one of a rating prompt or a rotating offer (interstitial ad, mini shop or partner ad). The
 * counters and flags that drive these choices live in ApplicationModel across menu visits.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using Heyzap;
using UnityEngine.SocialPlatforms;

public class MonicaJumpMainMenu : MainMenuManager
{
  #region Fields
  [SerializeField]
  private PlayerController playerContr;
  [SerializeField]
  private GameObject rewardVideoPopup;
  /// <summary>
  /// The daily sale button.
  /// </summary>
  [SerializeField]
  private Button IOTDButton;
  /// <summary>
  /// The rate pop up.
  /// </summary>
  [SerializeField]
  private GameObject ratePopup;
  private static HZInterstitialAd.AdDisplayListener interstitialListener;

  /// <summary>
  /// The in-app store popup.
  /// </summary>
  [SerializeField]
  private ShopScreenManager shopManager;
  [SerializeField]
  private PartnerAdPopup partnerAdPopup;
  #endregion
  #region Methods
  #region MonoBehaviour
  protected override void Awake()
  {
    removeAdId = "com.cydenex.cebola.removeads";
    base.Awake();
    if (ApplicationModel.SaveData.AdsRemoved)
    {
    }
  }
  
  protected override void OnEnable()
  {
    base.OnEnable();

    // A download runs only while the flag is set and at least one partner ad exists;
    // GetAndSavePartnerAdPicture clears the flag when it finishes.
    if (ApplicationModel.TryToLoadPartnerAd && ApplicationModel.PartnersAds.Length > 0)
    {
      LoadPartnerAdPicture();
    }

    GoogleAnalyticsV3.instance.LogScreen("MAIN MENU");

    // A negative daily-sale id means there is no offer, so the button is disabled.
    if (ApplicationModel.RalbedorData.IOTD_ID < 0)
    {
      Debug.Log("No Daily Sale.");
      IOTDButton.interactable = false;
    }
    if (GameCenterManager.SignedIn)
    {
      ApplicationModel.RalbedorData.googleUserId = Social.localUser.userName;
      StartCoroutine(CydenexAnalytics.SendGoogleConnect());
      ApplicationModel.SaveRalbedorData();
    }

    // Logs the retry, then RetryGame presses Play one frame later and clears the flag.
    if (ApplicationModel.retrying)
    {
      GoogleAnalyticsV3.instance.LogEvent("GAME OVER",
          "Button", 
          "Retry", 1);
      StartCoroutine(RetryGame());
    }

    bool rateShown = false;
    // The prompt appears only while the game is unrated and rateSeen is false: at login count 4,
    // then at later counts divisible by 3 (6, 9, 12). Counts 5 or 7 show nothing.
    if (!ApplicationModel.RalbedorData.GameRated && !ApplicationModel.rateSeen)
    {
      if (ApplicationModel.RalbedorData.LoginCount == 4)
      {
        ratePopup.SetActive(true);
        rateShown = true;
        ApplicationModel.rateSeen = true;
      }
      else if (ApplicationModel.RalbedorData.LoginCount > 4 && ApplicationModel.RalbedorData.LoginCount % 3 == 0)
      { 
        ratePopup.SetActive(true);
        rateShown = true;
        ApplicationModel.rateSeen = true;
      }
    }
    // The rotating offer is skipped when the rating prompt was just shown or the shop tutorial is
    // still pending.
    if (!rateShown && ApplicationModel.showMiniShop && !ApplicationModel.SaveData.ShowShopTutorial)
    {
      ApplicationModel.miniShopShown++;

      // The counter is incremented before the check. Counts 2, 5, 8 and 11 go to the interstitial,
      // even counts such as 4, 6, 10 and 12 open the mini shop, and 1, 3, 7 and 9 try the partner
      // ad.
      if (ApplicationModel.miniShopShown % 3 == 2)
      {
        // When no interstitial is ready it is only fetched, so that turn shows nothing.
        if (!HZInterstitialAd.IsAvailable())
        {
          HZInterstitialAd.Fetch();
        }
        else
        {
          HZInterstitialAd.SetDisplayListener((adState, tag) =>
            {
              Debug.Log(adState + tag);
            });
          HZInterstitialAd.Show();
        }
      }
      else if (ApplicationModel.miniShopShown % 2 == 0)
      {
        shopManager.gameObject.SetActive(true);
        shopManager.OpenPostgameShopPopup();
      }
      else
      {
        if (ApplicationModel.PartnersAds.Length > 0)
        {
          // The partner popup needs a downloaded picture, and showing it sets TryToLoadPartnerAd
          // so the next enable downloads a fresh random one.
          if (ApplicationModel.PartnerAdPictureData != null)
          {
            partnerAdPopup.ShowPopup();
            ApplicationModel.TryToLoadPartnerAd = true;
          }
        }
      }
    }
    if (!HZIncentivizedAd.IsAvailable())
    {
      HZIncentivizedAd.Fetch();
    }
  }

  protected override void OnDisable()
  {
    base.OnDisable();
  }
  #endregion
  private void LoadPartnerAdPicture()
  {
    // The integer overload of Random.Range excludes the upper bound, so the index stays inside
    // PartnersAds.
    int rndIndex = Random.Range(0, ApplicationModel.PartnersAds.Length);
    ApplicationModel.LastPartnerAdShown = rndIndex;
    this.StartCoroutine(GetAndSavePartnerAdPicture(ApplicationModel.PartnersAds[rndIndex].AdURI));
  }

  /// <summary>
  /// Gets the latest ad picture and save it inside ApplicationModel.
  /// </summary>
  /// <returns>The picture.</returns>
  /// <param name="uri">URI.</param>
  private IEnumerator GetAndSavePartnerAdPicture(string uri)
  {
    WWW www = new WWW(uri);
    yield return www;
    // The texture is stored only if the download succeeded; the load flag is cleared either
    // way, so a failure is not retried automatically.
    if (string.IsNullOrEmpty(www.error) && www.texture) 
    {
      ApplicationModel.PartnerAdPictureData = www.texture;
    }
    ApplicationModel.TryToLoadPartnerAd = false;
    www.Dispose();
  }

  #region Overrides
  /// <summary>
  /// Raises the play button click event.
  /// </summary>
  protected override void btnPlay_Click()
  {
    GoogleAnalyticsV3.instance.LogEvent("MAIN MENU",
                      "Button",
                      "GAMEPLAY", 1);
    GoogleAnalyticsV3.instance.LogScreen("GAMEPLAY");
    // Recording starts only when supported and enabled in settings, before the game begins.
    if (Everyplay.IsRecordingSupported() && ApplicationModel.SaveData.UsingEveryplay)
    {
      Everyplay.StartRecording();
    }
    playerContr.StartGame();
  }

  /// <summary>
  /// Shows the watch ad button.
  /// </summary>
  private void ShowWatchAdButton()
  {
    GoogleAnalyticsV3.instance.LogEvent("MAIN MENU", 
        "Button",
        "WATCH AD", 1);
    // If no rewarded video is ready, it is fetched and the popup stays closed.
    if (HZIncentivizedAd.IsAvailable())
    {
      rewardVideoPopup.SetActive(true);
    }
    else
    {
      HZIncentivizedAd.Fetch();
    }
  }
  
  public void Settings_Click()
  {
    GoogleAnalyticsV3.instance.LogEvent("MAIN MENU", 
        "Button", 
        "SETTINGS", 1);
    GoogleAnalyticsV3.instance.LogScreen("SETTINGS");
  }

  public void GameCenter_Click()
  {
    GoogleAnalyticsV3.instance.LogEvent("MAIN MENU", 
        "Button", 
        "GAME CENTER", 1);
    GoogleAnalyticsV3.instance.LogScreen("GAME CENTER");
  }

  public void Shop_Click()
  {
    GoogleAnalyticsV3.instance.LogEvent("MAIN MENU", 
        "Button",
        "SHOP", 1);
    GoogleAnalyticsV3.instance.LogScreen("SHOP");
  }

  public void Leaderboards_Click()
  {
    GoogleAnalyticsV3.instance.LogEvent("MAIN MENU",
        "Button",
        "LEADERBOARDS", 1);
    GoogleAnalyticsV3.instance.LogScreen("LEADERBOARDS");
  }

  public void IOTD_Click()
  {
    GoogleAnalyticsV3.instance.LogEvent("MAIN MENU",
        "Button",
        "SPECIAL OFFER", 1);
    GoogleAnalyticsV3.instance.LogScreen("SPECIAL OFFER");
  }

  public void ChangeCharacter_Click()
  {
    GoogleAnalyticsV3.instance.LogEvent("MainMenu",
        "Button",
        "CHARACTER SELECTION", 1);
    GoogleAnalyticsV3.instance.LogScreen("CHARACTER SELECTION");
  }

  /// <summary>
  /// Raised on buy app callback.
  /// </summary>
  /// <param name="inAppID">In app I.</param>
  /// <param name="succeeded">If set to <c>true</c> succeeded.</param>
  protected override void buyAppCallback(string inAppID, bool succeeded)
  {
    base.buyAppCallback(inAppID, succeeded);
    if (ApplicationModel.SaveData.AdsRemoved)
    {
    }
  }
  #endregion
  private IEnumerator showAppleGoogleButton()
  {
    yield return null;
  }

  private IEnumerator RetryGame()
  {
    // Play is pressed after the current frame ends, and retrying is cleared so the next menu visit
    // does not replay.
    yield return new WaitForEndOfFrame();
    btnPlay.onClick.Invoke();
    ApplicationModel.retrying = false;
  } 
  #endregion
}
