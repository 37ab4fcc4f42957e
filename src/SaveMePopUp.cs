/*
 * Gives the player a chance to be saved during a run, while a countdown runs. The player can spend
 * bunnies, buy the missing bunnies with coins, or watch a rewarded ad; if the time runs out the
 * run ends. A save applies the turbo of bunnyPU through PlayerController.SaveTurbo, raises
 * BunniesToSave by one and writes SaveData to storage. DismissPopup slides the popup away and
 * destroys its parent canvas.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections;
using System.Linq;

public class SaveMePopUp : MonoBehaviour {
    
    [SerializeField] private Button SaveBtn;
    [SerializeField] private Button closeBtn;
    [SerializeField] private GameObject parentCanvas;

    private GameplayManager gameManager;
    private PlayerController player;

    /// <summary>
    /// Length of the countdown in seconds, advanced by fixedDeltaTime in FixedUpdate.
    /// </summary>
    [SerializeField]private float popupDuration;
    private float popupTimer;
    
    [SerializeField] private Text bunniesNeeded;
    [SerializeField] private Text bunniesForPurchase;

    private Vector3 startPos;

    [SerializeField] private Canvas coinPopupPrefab;

    /// <summary>
    /// False while the save tutorial shows, and while the bunny purchase window or a rewarded ad is
    /// open. This pauses the timer.
    /// </summary>
    [HideInInspector]public bool countingDown;

    [SerializeField] private GameObject bunnyBuyScreen;
    [SerializeField] private Button bunnyBuyBtn;
    [SerializeField] private Text bunnyBuyText;
    [SerializeField] private Button bunnyCloseBtn;

    [SerializeField] private ShopItemListing shopList;
    private PowerUpShopItem bunnyPU;

    [SerializeField] private Button watchVideoBtn;

    [SerializeField] private Image timerBG;
    [SerializeField] private Text timerText;

    void OnEnable() {
        // Recording is paused while the popup is up and resumed only after a successful save.
        if (Everyplay.IsRecording()) {
            Everyplay.PauseRecording();
        }

        startPos = transform.localPosition;

        countingDown = !ApplicationModel.SaveData.ShowSaveTutorial;
        timerBG.gameObject.SetActive(countingDown);
        
        gameManager = GameObject.Find("GAMEPLAY").GetComponent<GameplayManager>();
        player = GameObject.Find("PLAYER").GetComponent<PlayerController>();
        parentCanvas.GetComponent<Canvas> ().worldCamera = Camera.main;
        popupTimer = 0f;
        
        bunniesNeeded.text = ApplicationModel.SaveData.BunniesToSave.ToString();

        // When more than one bunny is needed, the run ends at once, before any listener is added.
        // Otherwise the video button is shown if an ad is ready and the tutorial is off, and
        // hidden if no ad is ready.
        if (ApplicationModel.SaveData.BunniesToSave > 1) {
            EndSaveMe();
            return;
        } else if (ApplicationModel.SaveData.BunniesToSave <= 1 && Heyzap.HZIncentivizedAd.IsAvailable()) {
            if (!ApplicationModel.SaveData.ShowSaveTutorial) {
                watchVideoBtn.gameObject.SetActive(true);
            }
        } else {
            watchVideoBtn.gameObject.SetActive(false);
        }

        SaveBtn.onClick.AddListener (() => {
            ApplyPowerUp();
        });
        bunnyBuyBtn.onClick.AddListener (() => {
            AttemptBunnyPurchase();
        });

        bunnyCloseBtn.onClick.AddListener(() => {
            CloseBunnyScreen();
        });

        // Slides in from 750 units below over 0.8 seconds. The startPos captured above is the
        // target DismissPopup moves back to.
        StartCoroutine(Auto.MoveFrom(transform, transform.position - (Vector3.up * 750f), 0.8f, EaseType.ElasticOut));

        // bunnyPU is the power-up listing entry with powerUpID 0. Its powerUp is passed to
        // SaveTurbo as a TurboType.
        bunnyPU = shopList.PowerupItens.FirstOrDefault(x => x.powerUpID == 0);
    }
    
    void OnDisable() {
        SaveBtn.onClick.RemoveAllListeners();
        bunnyBuyBtn.onClick.RemoveAllListeners();
        bunnyCloseBtn.onClick.RemoveAllListeners();
    }

    void FixedUpdate() {
        if (countingDown) {
            if (popupTimer < popupDuration) {
                popupTimer += Time.fixedDeltaTime;
                // With popupDuration 5, after 1.2 seconds the label shows ceil(3.8) = 4 and the
                // fill is 1 - 1.2 / 5 = 0.76.
                timerText.text = Mathf.CeilToInt(popupDuration - popupTimer).ToString();
                timerBG.fillAmount = 1f - (popupTimer / popupDuration);
            } else {
				// When time runs out, the run ends unless the game is already over.
				if (!gameManager.isGameOver)
                EndSaveMe();
            }
        }
    }

    public void EndSaveMe() {
        StartCoroutine(gameManager.GameOver());
        StartCoroutine(DismissPopup());
    }

    /// <summary>
    /// This method dismisses the popup
    /// </summary>
    public IEnumerator DismissPopup() {
        // Waits for the 0.3 second slide back, then removes the listeners and destroys the parent
        // object.
        yield return StartCoroutine(Auto.MoveTo(transform, startPos, 0.3f, EaseType.CubeOut));
        OnDisable();
        Destroy(transform.parent.gameObject);
    }

    public void ApplyPowerUp() {
        // A save needs at least BunniesToSave bunnies. With fewer, the purchase window opens for
        // the shortfall.
        if (ApplicationModel.SaveData.BunniesToSave <= ApplicationModel.SaveData.CurrentBunnies) {
		popupTimer = 0f;
        player.SaveTurbo(bunnyPU.powerUp as TurboType);
        StartCoroutine(DismissPopup());
		// The cost is deducted and the next save costs one more. Needing 1 with 3 held leaves 2
		// held and 2 needed.
		ApplicationModel.SaveData.CurrentBunnies -= ApplicationModel.SaveData.BunniesToSave;
		ApplicationModel.SaveData.BunniesToSave += 1;
		
        // Finishing the save tutorial turns it off and turns the shop tutorial on.
        if (ApplicationModel.SaveData.ShowSaveTutorial) {
			GoogleAnalyticsV3.instance.LogEvent("Tutorial", "Completed", "Save Me", 1);
			ApplicationModel.SaveData.ShowSaveTutorial = false;
			ApplicationModel.SaveData.ShowShopTutorial = true;
		}

		SaveGame<SaveData> sd = new SaveGame<SaveData> (ApplicationModel.SaveData);
		sd.Save ();

		// Updates the in-game coin counter to the saved balance, which AttemptBunnyPurchase may
		// have lowered.
		gameManager.CurrentCoins = ApplicationModel.SaveData.Coins;

            if (Everyplay.IsRecording()) {
                Everyplay.ResumeRecording();
            }
        } else {
            ShowBunnyPurchaseWindow();
        }
    }

    private void ShowBunnyPurchaseWindow() {
        countingDown = false;
        bunnyBuyScreen.SetActive(true);
        // Needing 2 and holding 0 shows 2 bunnies at twice the CoinPrice of item data entry 8.
        int bunniesNeeded = ApplicationModel.SaveData.BunniesToSave - ApplicationModel.SaveData.CurrentBunnies;
        bunniesForPurchase.text = bunniesNeeded.ToString();
        ItemData powerupData = ApplicationModel.RalbedorData.ItemDataList.Find(x => x.Id == 8);
        bunnyBuyText.text = (powerupData.CoinPrice * bunniesNeeded).ToString();
    }

    private void CloseBunnyScreen() {
        countingDown = !ApplicationModel.SaveData.ShowSaveTutorial;
        bunnyBuyScreen.SetActive(false);
    }

    private void AttemptBunnyPurchase() {
        int bunniesNeeded = ApplicationModel.SaveData.BunniesToSave - ApplicationModel.SaveData.CurrentBunnies;
        ItemData powerupData = ApplicationModel.RalbedorData.ItemDataList.Find(x => x.Id == 8);
        int cost = powerupData.CoinPrice * bunniesNeeded;
        // Buys exactly the shortfall and saves, then calls ApplyPowerUp, whose bunny check now
        // passes. With too few coins, the coin bundle popup opens instead.
        if (ApplicationModel.SaveData.Coins >= cost) {
            ApplicationModel.SaveData.Coins -= cost;
            ApplicationModel.SaveData.CurrentBunnies += bunniesNeeded;

            SaveGame<SaveData> sd = new SaveGame<SaveData> (ApplicationModel.SaveData);
            sd.Save ();

            ApplyPowerUp();
        } else {
            ShowCoinPopup();
        }
    }
    
    private void ShowCoinPopup() {
        GameObject coinPopup = GameObject.Find("COIN POPUP");
        CoinBundlePopUp cp = coinPopup.GetComponent <CoinBundlePopUp> ();
        cp.saveMeCallback = this;
        cp.OpenPopup();
    }


    public void InAppCallback () {
        // After an in-app purchase, the save goes through only if the bunny count now covers the
        // cost.
        if (ApplicationModel.SaveData.BunniesToSave <= ApplicationModel.SaveData.CurrentBunnies) {
            ApplyPowerUp();
        }
    }

    public void WatchVideo() {
        countingDown = false;
        if (Heyzap.HZIncentivizedAd.IsAvailable()) {
            // Only a completed view saves the player. It raises BunniesToSave without spending any
            // bunnies.
            Heyzap.HZIncentivizedAd.AdDisplayListener listener = delegate(string adState, string adTag) {
                if (adState.Equals("incentivized_result_complete")) {
                    popupTimer = 0f;
                    player.SaveTurbo(bunnyPU.powerUp as TurboType);
                    StartCoroutine(DismissPopup());
                    ApplicationModel.SaveData.BunniesToSave += 1;

                    SaveGame<SaveData> sd = new SaveGame<SaveData> (ApplicationModel.SaveData);
                    sd.Save ();
                    
                    if (Everyplay.IsRecording()) {
                        Everyplay.ResumeRecording();
                    }

                    //Send Google Analytics Event
                    GoogleAnalyticsV3.instance.LogEvent("UnityAds", "Watched", "Save Me", 1);

                    StartCoroutine(CydenexAnalytics.SendAdFeedback(5, "Video Rewarded"));
                }
                if (adState.Equals("incentivized_result_incomplete")) {
                    GoogleAnalyticsV3.instance.LogEvent("UnityAds", "Not Watched", "Save Me", 1);
                }
            };
            Heyzap.HZIncentivizedAd.SetDisplayListener(listener);
            Heyzap.HZIncentivizedAd.Show();
        }
    }
    
    void Update() {
        // Escape does nothing during the save tutorial or while the coin popup's child is active.
        // Otherwise it closes the bunny window and restores the countdown.
        if (Input.GetKeyDown(KeyCode.Escape) && !ApplicationModel.SaveData.ShowSaveTutorial) {
            GameObject coinPopup = GameObject.Find("COIN POPUP");
            CoinBundlePopUp cp = coinPopup.GetComponent <CoinBundlePopUp> ();
            if (!cp.popChild.activeSelf) {
                CloseBunnyScreen();
            }
        }
    }
}
