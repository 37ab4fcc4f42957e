/*
 * Runs the end-of-run results screen. Enabling it records the run (achievement progress, total
 * meters, analytics for each statistic and each collected power type) and then saves. It wires the
 * buttons, picks share options by recording support, shows the Facebook ranking when the token has
 * publish permission, and offers a rewarded ad that doubles the coins. OnDisable strips every
 * button listener, so each enable starts clean, and Escape fires the close button.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using UnityEngine.UI;
using System.Linq;
using GameCenter.Facebook;
using Facebook.Unity;

public class ResultsScreen : MenuScreen {


    [SerializeField]
    private Button btnClose;
    [SerializeField]
    private Button btnRestart;
    [SerializeField]
    private Button btnFbShare;
    [SerializeField]
    private Button fbAlone;
    [SerializeField]
    private Button btnEveryplay;
    [SerializeField]
    public Text curScore;
    
    [SerializeField]
    public Text coins;
    [SerializeField]
    public Text record;
    [SerializeField]
    private GameplayManager gameManager;
    [Header("Facebook Ranking")]
    [SerializeField]
    private Image myImage;
    public static Sprite mySprite;
    [SerializeField]
    private Image[] friendScoreImages;
    [SerializeField]
    private Text[] friendScoreRanking;
    [SerializeField]
    private Sprite defaultFriendSprite;
    [SerializeField]
    private GameObject leaderboardPermitedGO;
    [SerializeField]
    private GameObject leaderboardNotPermitedGO;
    FBRanking storedRanking;

    [SerializeField]
    [Header("Double Coins")]
    private Button btnDoubleCoins;

    /// <summary>
    /// Receives the target image and the sprite built from the downloaded texture.
    /// </summary>
    private delegate void LoadPictureCallback(Image image, Sprite sprite);

    void OnEnable()
    {
        // Stops an active recording when the results appear, so the clip ends with the finished
        // run.
        if (Everyplay.IsRecording())
        {
            Everyplay.StopRecording();
        }

        //Social Achievements
        UpToyAchievementManager.SetMillionaire(gameManager.CollectedCoins / ApplicationModel.CoinDivider);
        // Both achievement calls receive CollectedCoins integer-divided by
        // ApplicationModel.CoinDivider, not the raw counter.
        UpToyAchievementManager.CheckforJackpot(gameManager.CollectedCoins / ApplicationModel.CoinDivider);

        
        // TotalMeters accumulates across runs and is written by the save further down.
        ApplicationModel.SaveData.TotalMeters += gameManager.scoreHeight;
        UpToyAchievementManager.SetAroundTheWorld(gameManager.scoreHeight);

        GoogleAnalyticsV3.instance.LogEvent("GAME OVER", "Results", "Total Coins", gameManager.CollectedCoins);
        GoogleAnalyticsV3.instance.LogEvent("GAME OVER", "Results", "Total Height", gameManager.scoreHeight);
        // Run duration in whole seconds from StartDate to now; the cast truncates, so 59.8 s logs
        // as 59.
        GoogleAnalyticsV3.instance.LogEvent("GAME OVER", "Results", "Total Time", (long)(DateTime.Now - gameManager.StartDate).TotalSeconds);
        GoogleAnalyticsV3.instance.LogEvent("GAME OVER", "Results", "Total Save Me", gameManager.GameplaySaveMe);
        GoogleAnalyticsV3.instance.LogEvent("GAME OVER", "Results", "Total Enemies Evaded", gameManager.obstaclePassed);
        GoogleAnalyticsV3.instance.LogEvent("GAME OVER", "Results", "Total Enemies Destroyed", gameManager.obstacleDestroyed);

        // Groups collected powers by itemID into (id, count) pairs; for example, IDs [1,1,3] give
        // (1,2) and (3,1).
        List<ItemCount<int, int>> group = gameManager.PowersCollected.GroupBy(p => p.itemID, p => p, (key, g) => new ItemCount<int, int>(g.First().itemID, g.Count())).ToList();

        for (int i = 0; i < group.Count(); i++)
        {
            string itemName = string.Empty;
            switch (group[i].ItemId)
            {
                case 0: itemName = "Turbos"; break;
                case 1: itemName = "Magnets"; break;
                case 2: itemName = "Umbrellas"; break;
                case 3: itemName = "Shields"; break;
                case 4: itemName = "Ballons"; break;
            }

            // IDs outside 0–4 keep the empty name and are not logged.
            if (!itemName.Equals(string.Empty))
            {
                GoogleAnalyticsV3.instance.LogEvent("GAME OVER", "Results", "Total " + itemName, group[i].Count);
            }
        }
        // Saving here, before any button is pressed, keeps the run's totals even if the app closes
        // on this screen.
        SaveGame<SaveData> saveFile = new SaveGame<SaveData>(ApplicationModel.SaveData);
        saveFile.Save();


        // Listeners are added on every enable; OnDisable's RemoveAllListeners keeps them from
        // stacking.
        btnRestart.onClick.AddListener(RestartGame);
        btnFbShare.onClick.AddListener(FBFeedShare);

        fbAlone.onClick.AddListener(FBFeedShare);
        btnClose.onClick.AddListener(BackToMenu);

        CheckFbPermissions();



        // With recording support and the player's opt-in, the Everyplay button and its paired
        // Facebook button are used. Otherwise only the standalone Facebook button is shown.
        if (Everyplay.IsRecordingSupported() && ApplicationModel.SaveData.UsingEveryplay)
        {
      
                btnEveryplay.onClick.AddListener (EveryplayShare);
                fbAlone.gameObject.SetActive (false);
           
        }
        else
        {
            btnEveryplay.gameObject.SetActive (false);
            btnFbShare.gameObject.SetActive (false);
            fbAlone.gameObject.SetActive(true);
        }

        storedRanking = Camera.main.GetComponent<FBRanking>();

        // With no rewarded ad ready, the button is hidden and a fetch starts. Nothing here
        // re-shows the button when the fetch completes, so it only appears on a later enable.
        if (Heyzap.HZIncentivizedAd.IsAvailable())
        {
            btnDoubleCoins.gameObject.SetActive(true);
            btnDoubleCoins.onClick.AddListener(DoubleCoins_Clicked);
        }
        else
        {
            btnDoubleCoins.gameObject.SetActive(false);
            Heyzap.HZIncentivizedAd.Fetch();
        }


    }

    void OnDisable()
    {
        btnRestart.onClick.RemoveAllListeners();
        btnFbShare.onClick.RemoveAllListeners();
        fbAlone.onClick.RemoveAllListeners();
        btnEveryplay.onClick.RemoveAllListeners();
        btnClose.onClick.RemoveAllListeners();
        btnDoubleCoins.onClick.RemoveAllListeners();
        
    }

    IEnumerator LoadRanking()
    {
        // Friend slots are filled at once, while the player's own picture may wait for FbHelper.
        StartCoroutine(GetFriendScores(friendScoreImages.Length));
        // Waits only while the score is absent and still loading, polling once per second. If the
        // score is still null afterwards, the default sprite is used.
        if(FbHelper.PlayerScore == null)
            while (FbHelper.loadingPlayerScore && !FbHelper.loadedPlayerScore)
            {
                yield return new WaitForSeconds(1f);
            }
        myImage.sprite = FbHelper.PlayerScore != null ? FbHelper.PlayerScore.Picture : defaultFriendSprite;
    }

    private void RestartGame()
    {
        GoogleAnalyticsV3.instance.LogEvent("GAME OVER", "Button", "Restart", 1);
        // Both navigation buttons reload the current scene; they differ only in the retrying and
        // showMiniShop flags set beforehand.
        ApplicationModel.retrying = true;
        Application.LoadLevel(Application.loadedLevelName);
    }

    private void BackToMenu()
    {
        GoogleAnalyticsV3.instance.LogEvent("GAME OVER", "Button", "MAIN MENU", 1);
        ApplicationModel.retrying = false;
        ApplicationModel.showMiniShop = true;
        Application.LoadLevel(Application.loadedLevelName);
    }

    private void EveryplayShare()
    {
        // Coins and height are attached as metadata before the last recording is played for
        // sharing.
        Everyplay.SetMetadata(new Dictionary<string, object>
        {
            {"Coins", gameManager.CollectedCoins},
            {"Max Height", gameManager.scoreHeight}
        });


        GoogleAnalyticsV3.instance.LogSocial("Everyplay", "Share", "Record");
        GoogleAnalyticsV3.instance.LogEvent("Everyplay", "Share", "Score", gameManager.scoreHeight);
        Everyplay.PlayLastRecording();
    }

    private IEnumerator GetFriendScores(int friends)
    {
        if(FBRanking.fbScores != null && FBRanking.fbScores.Count > 0)
        {
            var i = 0;
            // Fills as many slots as both the image array and fbScores allow. For example, 3
            // images and 5 scores fill 3, and 5 images with 2 scores fill 2, leaving the rest
            // untouched. friendScoreRanking must be at least as long as friendScoreImages.
            while (i < friends && i < FBRanking.fbScores.Count)
            {
                //Use this to load picture 
                friendScoreImages[i].sprite = FBRanking.fbScores[i].Picture;
                // Appends a degree sign to the rank, so 2 shows as "2°".
                friendScoreRanking[i].text = FBRanking.fbScores[i].rank + "°";
                i++;
            }
        }
  
        // The loop runs synchronously before this yield; the coroutine finishes in its first step.
        yield return null;
    }

    private void LoadProfilePicture(string fbId, Image image)
    {
        // On success it reads picture.data.url from the Graph result and downloads it; a result
        // with an error leaves the image unchanged.
        FbHelper.GetProfileUrl(fbId, (IGraphResult result) =>
        {
            if (String.IsNullOrEmpty(result.Error))
            {
                Debug.Log("Getting image url");
                // Get image from response
                IDictionary<string, object> response = result.ResultDictionary;
                // The casts expect the response to nest picture, then data, then url as
                // dictionaries and a string.
                var data = (Dictionary<string, object>)response["picture"];
                Dictionary<string, object> picDatas = (Dictionary<string, object>)data["data"];
                string url = (string)picDatas["url"];
                StartCoroutine(LoadPictureEnumerator(image, url, ProfilePictureCallback));
            }
        });
    }

    IEnumerator LoadPictureEnumerator(Image image, string url, LoadPictureCallback callback)
    {
        WWW www = new WWW(url);
        // Yielding the WWW suspends the coroutine until the download finishes.
        yield return www;
        // The sprite spans the whole texture, with its pivot at the centre (0.5, 0.5).
        callback(image, Sprite.Create(www.texture, new Rect(0, 0, www.texture.width, www.texture.height), Vector2.one * 0.5f));
        yield return null;
    }

    private void ProfilePictureCallback(Image image, Sprite sprite)
    {

        Debug.Log("Player photo created!");
        // A null sprite falls back to the default picture.
        if (sprite == null)
        {
            // Unity's object test skips an image destroyed while downloading.
            if (image)
            {
                image.sprite = defaultFriendSprite;
            }
        }
        else
        {
            if (image)
                image.sprite = sprite;
        }
    }

    private void FBFeedShare()
    {
        // Without an initialized SDK, Init is given this method as its callback, so the share runs
        // again once init completes. When logged out it only logs in, and the player must press
        // again to share.
        if (FB.IsInitialized) {
             if (FB.IsLoggedIn)
          {
                FB.FeedShare(
                    link: new Uri("https://www.facebook.com/games/?app_id=YOUR_FACEBOOK_APP_ID"),
                    linkName: "Up Toy",
                    linkCaption: "I reached " + curScore.text + " in Up Toy.",
                    linkDescription: "I scored " + curScore.text + " in Up Toy. Can you go higher? Try it out!",
                    picture: new System.Uri("http://server01.game.example/UpToy/ICON.png")
                );
            

                GoogleAnalyticsV3.instance.LogSocial("Facebook", "Share", "Score");
                GoogleAnalyticsV3.instance.LogEvent("Facebook", "Share", "Score", gameManager.scoreHeight);
            
            }
            else
            {
                
             FbHelper.Login();
            
            }
      
        } else {
            FB.Init(FBFeedShare, null);
        }

    }

    private void CheckFbPermissions()
    {
        // True only with a current token that includes publish_actions; this chooses which
        // leaderboard panel is visible and whether the ranking loads.
        var hasPermission = AccessToken.CurrentAccessToken != null && AccessToken.CurrentAccessToken.Permissions.Contains("publish_actions");
  
        leaderboardPermitedGO.SetActive(hasPermission);
        leaderboardNotPermitedGO.SetActive(!hasPermission);
        if (hasPermission)
            StartCoroutine(LoadRanking());
    }
    /// <summary>
    /// Both paths post the saved high score with true and GetPermissionsCallback; a login that
    /// leaves the player logged out posts nothing.
    /// </summary>
    public void GetFbPermissions_Click()
    {
        if (!FB.IsLoggedIn)
            FbHelper.Login(delegate (ILoginResult result)
            {
                if (FB.IsLoggedIn)
                {
                    FbHelper.PostScore(ApplicationModel.SaveData.HighScore,true,GetPermissionsCallback);
                  
                }
                
            });
        else
        {
            FbHelper.PostScore(ApplicationModel.SaveData.HighScore, true, GetPermissionsCallback);

        }
    }
    void GetPermissionsCallback(bool permited)
    {
        // A refusal leaves both panels as they were.
        if (permited)
            CheckFbPermissions();
    }

    void Update()
    {
        // Android back button
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            // Escape goes through the close button's listeners, so it acts like pressing Close
            // (BackToMenu while enabled).
            btnClose.onClick.Invoke();
        }
    }

    void DoubleCoins_Clicked()
    {
        // Availability is checked again at click time, since it may have changed since OnEnable.
        if (Heyzap.HZIncentivizedAd.IsAvailable())
        {
            Heyzap.HZIncentivizedAd.AdDisplayListener listener = delegate (string adState, string adTag)
            {
                // Runs on any ad state, so the button is disabled after one show, and nothing in
                // this class re-enables it.
                btnDoubleCoins.interactable = false;
                if (adState.Equals("incentivized_result_complete"))
                {
                    // Adds CollectedCoins to the saved coins a second time, so the run pays
                    // double; for example, 40 collected adds another 40.
                    ApplicationModel.SaveData.Coins += gameManager.CollectedCoins;
   
                    // Counts the display from the single amount up to the doubled amount.
                    StartCoroutine(DoubleCoinsReceivedAnimation(gameManager.CollectedCoins, gameManager.CollectedCoins * 2));

                    SaveGame<SaveData> saveFile = new SaveGame<SaveData>(ApplicationModel.SaveData);
                    saveFile.Save();

                    GoogleAnalyticsV3.instance.LogEvent("UnityAds", "Watched", "Double Coins", gameManager.CollectedCoins);
                    StartCoroutine(CydenexAnalytics.SendAdFeedback(5, "Video Rewarded"));
                }
                // An incomplete view only logs and grants nothing.
                if (adState.Equals("incentivized_result_incomplete"))
                {
                     GoogleAnalyticsV3.instance.LogEvent("UnityAds", "Not Watched", "Double Coins", gameManager.CollectedCoins);
                }

            };
            // The listener is registered before Show so it receives this ad's states.
            Heyzap.HZIncentivizedAd.SetDisplayListener(listener);
            Heyzap.HZIncentivizedAd.Show();

        }
    }

        IEnumerator DoubleCoinsReceivedAnimation(int startCoins, int finalCoins)
        {
            float time = 0;
            float totalTime = 1.0f;
            int currentCoins = startCoins;
            while (time < totalTime)
            {
                // Example: from 50 to 100 at time 0.5 of 1.0, Lerp gives 75; the int cast
                // truncates fractions.
                currentCoins = (int)Mathf.Lerp(startCoins, finalCoins, time / totalTime);
                coins.text = currentCoins.ToString();
                
                time += Time.deltaTime;

                yield return null;
            }
            // Sets the exact final value, since the last loop frame ends with a time below
            // totalTime.
            coins.text = finalCoins.ToString();
        }
    }
