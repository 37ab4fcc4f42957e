/*
 * Runs a single popup that lists the player's invitable Facebook friends as checked toggle rows
 * and sends app requests to them, granting one coin per invited friend. Open sets triedToOpen and
 * activates the parent, which runs OnEnable. OnEnable logs in if needed, loads pages of 60 friends
 * into pooled rows and slides the panel in. Send batches the checked rows by 50, and SendAll pages
 * the Graph API by 50 ids. Each batch polls waitingForResponse every second until
 * InviteHandleResult or a confirmation button clears it. wasCancelled stops further batches, and
 * Cancel slides the panel out and deactivates the parent.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Facebook.Unity;
using Facebook.MiniJSON;
using GameCenter.Facebook;
using RALBEDOR.Translations;


public class FbInviteWindow : MonoBehaviour
{
    #region Static Variables

    /// <summary>
    /// Awake keeps the first window as instance and destroys the parent of any later one; OnDestroy
    /// clears it only if it still points here.
    /// </summary>
    public static FbInviteWindow instance;

    #endregion

    #region Inspector Variables

    [SerializeField] private Text titleText;
    [SerializeField] private Text inviteSelectedText;
    [SerializeField] private Text inviteAllText;
    [SerializeField] private ScrollRect scrollRect;

    /// <summary>
    /// Rows are pooled and reused by index across opens; only the first `instantiated` entries
    /// belong to the list currently shown.
    /// </summary>
    private List<FbInviteFriendToggle> toggledFriends;
    [SerializeField] private FbInviteFriendToggle togglePrefab;
    [SerializeField] private Sprite clearSprite;

    #endregion

    #region Private Variables

    /// <summary>
    /// Language the cached texts were loaded for; UpdateTranslations reloads them whenever
    /// TranslationsLanguages.ActiveLanguage differs from this value.
    /// </summary>
    private int currentLanguage = -1;
    /// <summary>
    /// Rows filled since the last OnEnable; it is the write offset for the next page and the read
    /// bound in SendEnumerator.
    /// </summary>
    private int instantiated;
    private bool update;

    /// <summary>
    /// Set only by Open; OnEnable and Awake check it, so the object being active when the scene
    /// loads does not trigger the open sequence.
    /// </summary>
    private bool triedToOpen;

    [SerializeField] private EventSystem eventSystem;
    /// <summary>
    /// True only when OnEnable had to switch the event system on, so OnDisable switches it back off
    /// in that case alone.
    /// </summary>
    private bool eventSystemWasOff;

    /// <summary>
    /// Static paging cursor for the friends list; empty means the first page. It outlives both this
    /// open and this instance.
    /// </summary>
    private static string nextPage = string.Empty;
    private CanvasGroup group;

    [SerializeField] private Transform popupBase;
    private Image filter;

    [SerializeField]
    private Collider2D[] conflictingColliders;

    #region Confirmation

    /// <summary>
    /// True while an app request or its confirmation popup is pending; Send and SendAll ignore
    /// clicks while it is set, and the send coroutines poll it.
    /// </summary>
    private bool waitingForResponse;
    /// <summary>
    /// Set by a request with no recipients or by the No button; the send loops stop at their next
    /// check.
    /// </summary>
    private bool wasCancelled;

    [SerializeField]
    [Header("REWARD CONFIRMATION")]
    private GameObject confirmationPopupParent;
    [SerializeField] private Button confirmationYes;
    [SerializeField] private Button confirmationNo;
    [SerializeField] private Button confirmationThanks;
    [SerializeField] private Text confirmationRewardMessage;

    private string confirmationRewardTranslationMask;
    private string confirmationRewardThanksMask;

    private string confirmationNoFriendsTranslation;

    #endregion

    #endregion

    #region Invite Paging

    /// <summary>
    /// Whether more recipients follow the batch just sent; it chooses between the Yes/No
    /// confirmation and the single Thanks button.
    /// </summary>
    private bool hasNextPage;
    private string inviteMessageMask;

    #endregion

    #region Unity Methods

    void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }
        else
        {
            // The duplicate still runs the rest of Awake before it is destroyed.
            Destroy(transform.parent.gameObject);
        }

        toggledFriends = new List<FbInviteFriendToggle>();
        group = GetComponent<CanvasGroup>();
        filter = GetComponent<Image>();

        // Without a pending Open, Cancel runs CloseAnimation, which parks the panel off screen and
        // deactivates the parent, so the popup starts hidden.
        if (!this.triedToOpen)
        {
            Cancel();
        }
    }

    void OnDestroy()
    {
        if (instance == this)
        {
            instance = null;
        }
    }

    void OnEnable()
    {
        if (this.triedToOpen)
        {
            // Cleared so a flag left over from a session that closed mid-request cannot block
            // Send.
            this.waitingForResponse = false;
            group.alpha = 1.0f;

            if (!eventSystem.gameObject.activeSelf)
            {
                eventSystemWasOff = true;
                eventSystem.gameObject.SetActive(true);
            }

            // Colliders behind the popup are disabled so taps do not reach the game; OnDisable
            // re-enables them.
            for (int index = 0; index < conflictingColliders.Length; index++)
            {
                conflictingColliders[index].enabled = false;
            }

            UpdateTranslations();

            // The new list is written from row 0; ResetFriends hides any rows left over from
            // earlier opens.
            instantiated = 0;

            // When already logged in, the list is fetched at once; otherwise ConnectCallback
            // fetches it or closes the popup on failure.
            if (FB.IsLoggedIn)
            {
                ResetFriends();
            }
            else
            {
                FbHelper.Login(ConnectCallback);
            }

            StartCoroutine(OpenAnimation());
        }
    }

    /// <summary>
    /// The masks are format strings filled with the invited count later; caching the language
    /// avoids repeated lookups when reopening in the same language.
    /// </summary>
    void UpdateTranslations()
    {
        if (currentLanguage != TranslationsLanguages.ActiveLanguage)
        {
            titleText.text = ResourcesManager.GetString(506);
            inviteAllText.text = ResourcesManager.GetString(507);
            inviteSelectedText.text = ResourcesManager.GetString(508);
            inviteMessageMask = ResourcesManager.GetString(509);
            confirmationRewardTranslationMask = ResourcesManager.GetString(510);
            confirmationRewardThanksMask = ResourcesManager.GetString(511);
            confirmationNoFriendsTranslation = ResourcesManager.GetString(512);

            currentLanguage = TranslationsLanguages.ActiveLanguage;
        }
    }

    void OnDisable()
    {
        group.alpha = 0.0f;

        if (eventSystemWasOff)
        {
            eventSystemWasOff = false;
            eventSystem.gameObject.SetActive(false);
        }

        for (int index = 0; index < conflictingColliders.Length; index++)
        {
            conflictingColliders[index].enabled = true;
        }

        // Ends the UpdateScroll polling loop at its next wake-up.
        update = false;
    }

    void Update()
    {
        if (UnityEngine.Input.GetKeyUp(KeyCode.Escape))
        {
            Cancel();
        }
    }

    /// <summary>
    /// Over 0.25 s, fades the filter to 0.7 alpha and lerps popupBase from y 2048 to 0; at 60 fps
    /// that takes about 15 frames.
    /// </summary>
    private IEnumerator OpenAnimation()
    {
        float time = 0.0f;
        float totalTime = 0.25f;

        filter.CrossFadeAlpha(0.7f, totalTime, true);

        // Only x and y are animated; z keeps its current value.
        Vector3 startPosition = new Vector3(0.0f, 2048.0f, popupBase.localPosition.z);
        Vector3 endPosition = new Vector3(0.0f, 0.0f, popupBase.localPosition.z);

        while (time < totalTime)
        {
            popupBase.localPosition = Vector3.Lerp(startPosition, endPosition, time / totalTime);
            time += Time.deltaTime;
            yield return null;
        }

        // The last loop step uses a fraction below 1, so the position is snapped to the exact end.
        popupBase.localPosition = endPosition;
    }
    #endregion

    #region Public Methods

    /// <summary>
    /// Show this popup.
    /// </summary>
    public static void Show()
    {
        // Does nothing when no window exists in the scene.
        if (FbInviteWindow.instance != null)
        {
            FbInviteWindow.instance.Open();
        }
    }

    /// <summary>
    /// Opens this popup.
    /// </summary>
    public void Open()
    {
        // Must be set before SetActive, because activating the parent runs OnEnable right away and
        // OnEnable checks this flag; if the parent is already active, OnEnable does not rerun.
        this.triedToOpen = true;
        this.transform.parent.gameObject.SetActive(true);
    }

    /// <summary>
    /// Closes this popup.
    /// </summary>
    public void Cancel()
    {
        StartCoroutine(CloseAnimation());
    }

    /// <summary>
    /// Mirrors OpenAnimation: it fades the filter out and slides the panel from wherever it is to y
    /// 2048. Deactivating the parent as the last step triggers OnDisable.
    /// </summary>
    private IEnumerator CloseAnimation()
    {
        float time = 0.0f;
        float totalTime = 0.25f;

        filter.CrossFadeAlpha(0.0f, totalTime, true);

        Vector3 startPosition = popupBase.localPosition;
        Vector3 endPosition = new Vector3(0.0f, 2048.0f, popupBase.localPosition.z);

        while (time < totalTime)
        {
            popupBase.localPosition = Vector3.Lerp(startPosition, endPosition, time / totalTime);
            time += Time.deltaTime;
            yield return null;
        }

        popupBase.localPosition = endPosition;
        this.transform.parent.gameObject.SetActive(false);
    }


    private IEnumerator UpdateScroll()
    {
        update = true;

        while (update)
        {
            yield return new WaitForSeconds(2.0f);
            if (nextPage != string.Empty && scrollRect.verticalNormalizedPosition < 0.05f)
            {
                GetFriends();
            }
        }
    }

    #endregion

    #region Private Methods

    /// <summary>
    /// Callback of Log In.
    /// </summary>
    /// <param name="result">Login Result.</param>
    private void ConnectCallback(ILoginResult result)
    {
        // The outcome is read from FB.IsLoggedIn rather than from the result object.
        if (FB.IsLoggedIn)
        {
            ResetFriends();
        }
        else
        {
            Cancel();
        }
    }


    /// <summary>
    /// Retrieve the friends query.
    /// </summary>
    private void ResetFriends()
    {
        // Leftover rows are hidden before the request; GetFriends then uses whatever cursor
        // nextPage holds.
        for (int index = 0; index < toggledFriends.Count; index++)
        {
            toggledFriends[index].gameObject.SetActive(false);
        }

        GetFriends();
    }

    /// <summary>
    /// Retrieve the friends query.
    /// </summary>
    private void GetFriends()
    {
        // Requests 60 friends per page, adding the after cursor when one is stored.
        if (string.IsNullOrEmpty(nextPage))
        {
            FB.API("me/invitable_friends?limit=60", HttpMethod.GET, GetFriendsCallback);
        }
        else
        {
            FB.API("me/invitable_friends?limit=60&after=" + nextPage, HttpMethod.GET, GetFriendsCallback);
        }
    }

    /// <summary>
    /// Callback of get friends query.
    /// </summary>
    /// <param name="result">Friends.</param>
    private void GetFriendsCallback(IGraphResult result)
    {
        Dictionary<string, object> resultDictionary = Json.Deserialize(result.RawResult) as Dictionary<string, object>;

        List<object> data = resultDictionary["data"] as List<object>;
        // New friends go after the rows already filled; for example, after a first page of 60, the
        // second page's first friend lands in row 60.
        int oldCount = this.instantiated;
        int[] randomIndex = new int[data.Count];

        for (int index = 0; index < randomIndex.Length; index++)
        {
            randomIndex[index] = index;
        }

        // Shuffles the indices by sorting them on random keys, so friends appear in random order
        // within a page while the pages themselves keep their order.
        randomIndex = randomIndex.OrderBy(i => UnityEngine.Random.value).ToArray();

        for (int index = 0; index < data.Count; index++)
        {
            int counter = oldCount + index;
            Dictionary<string, object> friend = data[randomIndex[index]] as Dictionary<string, object>;

            // The pool grows only past its current size. A clone is placed under the prefab's
            // parent and its scale is reset to one, because SetParent keeps the world scale.
            if (toggledFriends.Count <= counter)
            {
                toggledFriends.Add(Instantiate(togglePrefab));
                toggledFriends[counter].transform.SetParent(togglePrefab.transform.parent);
                toggledFriends[counter].transform.localScale = Vector3.one;
            }

            // Each row starts checked and shows clearSprite until its picture download finishes.
            toggledFriends[counter].InviteToggle.isOn = true;
            toggledFriends[counter].Id = friend["id"].ToString();
            toggledFriends[counter].NameText.text = friend["name"].ToString();
            toggledFriends[counter].ProfileImage.sprite = clearSprite;

            Dictionary<string, object> picture = friend["picture"] as Dictionary<string, object>;
            Dictionary<string, object> pictureData = picture["data"] as Dictionary<string, object>;
            string pictureUrl = pictureData["url"].ToString();
            StartCoroutine(GetProfileImage(counter, pictureUrl));

            toggledFriends[counter].gameObject.SetActive(true);

            this.instantiated++;
        }

        // A missing paging block becomes an empty dictionary and is treated as the last page.
        Dictionary<string, object> paging = resultDictionary.ContainsKey("paging") ? resultDictionary["paging"] as Dictionary<string, object> : new Dictionary<string, object>();

        if (paging.ContainsKey("next"))
        {
            // The cursor comes from paging.cursors.after, but only when a next link is present.
            nextPage = (paging["cursors"] as Dictionary<string, object>)["after"].ToString();
        }
        else
        {
            nextPage = string.Empty;

            // When nothing at all was found, a popup with only the Thanks button is shown, and
            // ConfirmationNoFriends closes it.
            if (data.Count == 0 && instantiated == 0)
            {
                confirmationRewardMessage.text = confirmationNoFriendsTranslation;
                confirmationThanks.onClick.AddListener(ConfirmationNoFriends);

                confirmationThanks.gameObject.SetActive(true);
                confirmationYes.gameObject.SetActive(false);
                confirmationNo.gameObject.SetActive(false);

                confirmationPopupParent.SetActive(true);
            }
            else
            {

                update = false;
            }
        }
    }

    /// <summary>
    /// Receives the profile picture image.
    /// </summary>
    /// <param name="index">Index.</param>
    /// <param name="pictureUrl">Picture URL.</param>
    private IEnumerator GetProfileImage(int index, string pictureUrl)
    {
        // Downloads the picture and, if a texture arrives, builds a sprite covering the whole
        // texture with a centred pivot for the row at the given index.
        WWW request = new WWW(pictureUrl);
        yield return request;

        if (request.texture)
        {
            Sprite sprite = Sprite.Create(request.texture, new Rect(0, 0, request.texture.width, request.texture.height), Vector2.one * 0.5f);
            toggledFriends[index].ProfileImage.sprite = sprite;
        }
        request.Dispose();
    }

    /// <summary>
    /// Send invitations to selected friends.
    /// </summary>
    public void Send()
    {
        // Prevents a second send from starting while a request or its confirmation is pending.
        if (!waitingForResponse)
        {
            StartCoroutine(SendEnumerator());
        }
    }

    /// <summary>
    /// Send invitations to selected friends.
    /// </summary>
    public IEnumerator SendEnumerator()
    {
        // Collects the ids of checked rows in display order and sends them as one app request per
        // 50 ids, waiting for each response before going on.
        wasCancelled = false;
        int counter = 0;

        List<string> toList = new List<string>();

        // Only the rows filled since this open are read; rows pooled by an earlier open stay hidden.
        for (int index = 0; index < instantiated; index++)
        {
            if (toggledFriends[index].InviteToggle.isOn)
            {
                toList.Add(toggledFriends[index].Id);
                counter++;
            }

            if (toList.Count == 50)
            {
                // True when rows remain after this one; for example, with 120 rows and the 50th id
                // found at index 49, the Yes/No popup is shown.
                hasNextPage = (index < instantiated - 1);
                this.waitingForResponse = true;
                FB.AppRequest(inviteMessageMask, toList.ToArray(), null, null, 0, string.Empty, "Up Toy", InviteHandleResult);

                while (this.waitingForResponse)
                {
                    yield return new WaitForSeconds(1.0f);
                }

                // A fresh list starts the next batch of 50.
                toList = new List<string>();
            }

            // Checked after every row, so a dialog closed without sending, or the No button, ends
            // the loop straight away.
            if (wasCancelled)
            {
                Cancel();
                yield break;
            }
        }

        // The remaining fewer-than-50 ids are the last batch, so only the Thanks popup can follow.
        if (toList.Count > 0)
        {
            hasNextPage = false;
            this.waitingForResponse = true;
            FB.AppRequest(inviteMessageMask, toList.ToArray(), null, null, 0, string.Empty, "Up Toy", InviteHandleResult);

            while (this.waitingForResponse)
            {
                yield return new WaitForSeconds(1.0f);
            }
        }

        Cancel();
    }

    #region Invite All

    /// <summary>
    /// Static cursor for SendAll; it keeps the next page after a cancelled run, so a later SendAll
    /// resumes there, and it is emptied after the last page.
    /// </summary>
    private static string inviteAllafter;

    /// <summary>
    /// Send invitations to ALL friends.
    /// </summary>
    public void SendAll()
    {
        if (!this.waitingForResponse)
        {
            wasCancelled = false;

            if (string.IsNullOrEmpty(inviteAllafter))
            {
                // Requests only ids, 50 per page, so each page maps to exactly one app request.
                FB.API("me/invitable_friends?fields=id&limit=50", HttpMethod.GET, SendAllCallback);
            }
            else
            {
                FB.API("me/invitable_friends?fields=id&limit=50&after=" + inviteAllafter, HttpMethod.GET, SendAllCallback);
            }
        }
    }

    /// <summary>
    /// Callback of get friends query.
    /// </summary>
    /// <param name="result">Friends.</param>
    private void SendAllCallback(IGraphResult result)
    {
        // Graph callbacks cannot yield, so the batch is handled in a coroutine that can wait for
        // the response.
        this.StartCoroutine(SendAllCallbackEnumerator(result));
    }
    
    private IEnumerator SendAllCallbackEnumerator(IGraphResult result)
    {
        Dictionary<string, object> resultDictionary = Json.Deserialize(result.RawResult) as Dictionary<string, object>;
        List<object> data = resultDictionary["data"] as List<object>;

        int requests = data.Count;
        List<string> toList = new List<string>();

        for (int index = 0; index < requests; index++)
        {
            Dictionary<string, object> friend = data[index] as Dictionary<string, object>;
            toList.Add(friend["id"].ToString());
        }

        // Set before the request so the wait loop below blocks until InviteHandleResult or a
        // confirmation button clears it.
        this.waitingForResponse = true;

        Dictionary<string, object> paging = resultDictionary.ContainsKey("paging") ? resultDictionary["paging"] as Dictionary<string, object> : new Dictionary<string, object>();
        hasNextPage = paging.ContainsKey("next");
        FB.AppRequest(inviteMessageMask, toList.ToArray(), null, null, 0, string.Empty, "Up Toy", InviteHandleResult);

        while (this.waitingForResponse)
        {
            yield return new WaitForSeconds(1.0f);
        }

        if (paging.ContainsKey("next"))
        {
            inviteAllafter = (paging["cursors"] as Dictionary<string, object>)["after"].ToString();
        }
        else
        {
            inviteAllafter = string.Empty;
        }

        // Chains the next page only after an uncancelled batch; each chained page starts a new
        // coroutine through SendAllCallback, and otherwise the popup closes.
        if (!wasCancelled && paging.ContainsKey("next"))
        {
            string after = (paging["cursors"] as Dictionary<string, object>)["after"].ToString();
            FB.API("me/invitable_friends?fields=id&limit=50&after=" + after, HttpMethod.GET, SendAllCallback);
        }
        else
        {
            Cancel();
        }
    }

    #endregion

    /// <summary>
    /// Reads the number of recipients from the "to" list of the raw result; a null or unparsable
    /// result counts as zero.
    /// </summary>
    private void InviteHandleResult(IAppRequestResult result)
    {
        Dictionary<string, object> resultDictionary = Json.Deserialize(result.RawResult) as Dictionary<string, object>;
        List<object> to = resultDictionary != null && resultDictionary.ContainsKey("to") ? resultDictionary["to"] as List<object> : null;

        int invitedCount = to != null ? to.Count : 0;

        // An empty or missing "to" list (a dialog closed without sending) counts as cancelled and
        // releases the waiting loop without a reward.
        if (invitedCount <= 0)
        {
            this.wasCancelled = true;
            this.waitingForResponse = false;
        }
        else
        {
            // waitingForResponse stays true here until a button on the confirmation popup calls
            // CloseConfirmation.
            ShowConfirmation(invitedCount);
        }
    }

    /// <summary>
    /// Grants the reward first, then shows Yes/No when more batches follow or only Thanks
    /// otherwise. Listeners added here are removed in CloseConfirmation, so handlers do not pile up
    /// between showings.
    /// </summary>
    private void ShowConfirmation(int invitedCount)
    {
        GiveReward(invitedCount);

        if (hasNextPage)
        {
            // The mask is formatted with the invited count as its first argument.
            confirmationRewardMessage.text = string.Format(confirmationRewardTranslationMask, invitedCount);
            confirmationYes.onClick.AddListener(ConfirmationYes_Clicked);
            confirmationNo.onClick.AddListener(ConfirmationNo_Clicked);

            confirmationThanks.gameObject.SetActive(false);
            confirmationYes.gameObject.SetActive(true);
            confirmationNo.gameObject.SetActive(true);

            confirmationPopupParent.SetActive(true);
        }
        else
        {
            confirmationRewardMessage.text = string.Format(confirmationRewardThanksMask, invitedCount);
            // Thanks reuses the No handler, so it also sets wasCancelled, which ends the send
            // loop.
            confirmationThanks.onClick.AddListener(ConfirmationNo_Clicked);

            confirmationThanks.gameObject.SetActive(true);
            confirmationYes.gameObject.SetActive(false);
            confirmationNo.gameObject.SetActive(false);

            confirmationPopupParent.SetActive(true);
        }
    }

    /// <summary>
    /// Adds one coin per invited friend (50 invited gives 50 coins), saves the game at once and
    /// logs the count as an analytics event.
    /// </summary>
    private void GiveReward(int invitedCount)
    {
        ApplicationModel.SaveData.Coins += invitedCount;
        SaveGame<SaveData> saveGame = new SaveGame<SaveData>(ApplicationModel.SaveData);
        saveGame.Save();

        GoogleAnalyticsV3.instance.LogEvent("Facebook", "Invite Friends", "REWARD POPUP", invitedCount);
    }

    /// <summary>
    /// Only releases the wait, so the send loop goes on to the next batch.
    /// </summary>
    private void ConfirmationYes_Clicked()
    {
        CloseConfirmation();
    }

    private void ConfirmationNo_Clicked()
    {
        this.wasCancelled = true;
        CloseConfirmation();
    }

    private void ConfirmationNoFriends()
    {
        CloseConfirmation();
    }

    /// <summary>
    /// Releases the waiting send loop, hides the popup and clears every confirmation button's
    /// listeners.
    /// </summary>
    private void CloseConfirmation()
    {
        this.waitingForResponse = false;
        confirmationPopupParent.SetActive(false);
        confirmationYes.onClick.RemoveAllListeners();
        confirmationNo.onClick.RemoveAllListeners();
        confirmationThanks.onClick.RemoveAllListeners();
    }

    #endregion
}
