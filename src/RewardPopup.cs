/*
 * Rewarded-video popup that shows the reward amount and a preview of the coin total before and
 * after. The watch button is wired only if a video is ready. A completed video adds VIDEO_REWARD
 * coins, saves, and refreshes the shop's coin display.
 */
using UnityEngine;
using UnityEngine.UI;
using Heyzap;

public class RewardPopup : MonoBehaviour {
  [SerializeField]
  private Button watchVideoBtn;
  [SerializeField]
  private Text coinsToEarn;
  [SerializeField]
  private Text boxText;
  [SerializeField]
  private Text feedbackText;
  [SerializeField]
  private GameObject coinCounters;
  [SerializeField]
  private Text curCoins;
  [SerializeField]
  private Text earnCoins;
  [SerializeField]
  private Text resultCoins;
  [SerializeField]
  private ShopScreenManager shopManager;

  void OnEnable()
  {
    // With no video ready, the button gets no listener, only a fetch, until the popup is enabled
    // again.
    if (HZIncentivizedAd.IsAvailable())
    {
      watchVideoBtn.onClick.AddListener(WatchVideo);
    }
    else
    {
      HZIncentivizedAd.Fetch();
    }
    coinsToEarn.text = ApplicationModel.VIDEO_REWARD.ToString();
    feedbackText.gameObject.SetActive(false);
    boxText.gameObject.SetActive(true);
    curCoins.text = ApplicationModel.SaveData.Coins.ToString();
    earnCoins.text = "+" + ApplicationModel.VIDEO_REWARD;
    // Preview computed before any coins are added; for example, 120 coins and a reward of 30 shows
    // 150.
    resultCoins.text = (ApplicationModel.SaveData.Coins + ApplicationModel.VIDEO_REWARD).ToString();
    coinCounters.gameObject.SetActive(false);
  }

  void OnDisable()
  {
    // Clears the listener added in OnEnable so reopening does not stack duplicate handlers.
    watchVideoBtn.onClick.RemoveAllListeners();
  }

  void WatchVideo()
  {
    if (HZIncentivizedAd.IsAvailable())
    {
      HZIncentivizedAd.AdDisplayListener listener = delegate(string adState, string adTag)
      {
        // Only the complete state pays out; the incomplete state only logs, and any other state is
        // ignored.
        if (adState.Equals("incentivized_result_complete"))
        {
          ApplicationModel.SaveData.Coins += ApplicationModel.VIDEO_REWARD;
          SaveGame<SaveData> save = new SaveGame<SaveData>(ApplicationModel.SaveData);
          save.Save();
          curCoins.text = ApplicationModel.SaveData.Coins.ToString();
          GoogleAnalyticsV3.instance.LogEvent("UnityAds", 
              "Watched", 
              "REWARD POPUP", 1);
          StartCoroutine(CydenexAnalytics.SendAdFeedback((int)AdClickedArea.ShopAds, "Video Rewarded"));
          shopManager.ReloadPlayerCoins();
        }
        if (adState.Equals("incentivized_result_incomplete"))
        {
          GoogleAnalyticsV3.instance.LogEvent("UnityAds", 
              "Not Watched",
              "REWARD POPUP", 1);
        }
      };
      HZIncentivizedAd.SetDisplayListener(listener);
      HZIncentivizedAd.Show();
    }
  }

  /// <summary>
  /// Switches to the result view by hiding the watch button and prompt and showing the feedback
  /// text and coin counters; nothing in this class calls it.
  /// </summary>
  public void FeedbackWindow()
  {
    watchVideoBtn.gameObject.SetActive(false);
    boxText.gameObject.SetActive(false);
    feedbackText.gameObject.SetActive(true);
    coinCounters.gameObject.SetActive(true);
  }

  void Update()
  {
    if (Input.GetKeyDown(KeyCode.Escape)) //Check if the Back key/Escape keyboard key was pressed
    {
      transform.parent.gameObject.SetActive(false);
    }
  }
}
