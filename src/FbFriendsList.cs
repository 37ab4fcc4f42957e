/*
 * Shows a pooled list of friend entries in a window and, depending on the chosen request type,
 * fills it with paged Graph API friend results or with cached ranking scores. Entries are never
 * destroyed: Awake gathers the prefab children already under the container, each load hides them
 * all, and the fill coroutines reuse the first hidden entry or instantiate a new one when none is
 * left. Enabling the window wires the buttons and starts a load, and disabling unwires them. The
 * paging cursors are written by each friends response and read by the Prev and Next buttons, which
 * request the adjacent page through the same callback.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Facebook.Unity;
using GameCenter.Facebook;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using UnityEngine.UI;

public class FbFriendsList : MonoBehaviour
{
    public enum RequestType
    {
        Ranking,
        ShareFriends,
        AskLives,
    }

    [SerializeField] private Button closeButton;
    [SerializeField] private Button sendButton;
    /// <summary>
    /// Chooses both what LoadFriends fetches and what the send button does.
    /// </summary>
    [SerializeField] private RequestType windowType;
    [SerializeField] private Transform friendsConteiner;
    [SerializeField] private FriendObject friendPrefab;
    /// <summary>
    /// Pool of every entry under the container, shown or hidden; an entry counts as free when its
    /// GameObject is inactive.
    /// </summary>
    private List<FriendObject> friendList;

    [SerializeField] private Button btnPrevFriendPage;
    [SerializeField] private Button btnNextFriendPage;
    /// <summary>
    /// Paging cursors from the last response; null or empty means no page in that direction.
    /// </summary>
    private string nextFriendPageURL = string.Empty;
    private string prevFriendPageURL = string.Empty;

    void Awake()
    {
        friendList = new List<FriendObject>();
        // Passing true also collects inactive children, so entries placed hidden in the scene join
        // the pool too.
        var friends = friendsConteiner.GetComponentsInChildren<FriendObject>(true);
        for (var i = 0; i < friends.Length; i++)
        {
            friendList.Add(friends[i]);
            friends[i].gameObject.SetActive(false);
        }
    }
    void OnEnable()
    {
        // Listeners are added on every enable and cleared in OnDisable, so reopening the window
        // does not stack duplicate handlers.
        closeButton.onClick.AddListener(CloseWindow);
        sendButton.onClick.AddListener(SendRequest);

        btnNextFriendPage.onClick.AddListener(NextFriendsPage);
        btnPrevFriendPage.onClick.AddListener(PrevFriendsPage);
        LoadFriends();
    }

    void OnDisable()
    {
        closeButton.onClick.RemoveAllListeners();
        sendButton.onClick.RemoveAllListeners();

        btnNextFriendPage.onClick.RemoveAllListeners();
        btnPrevFriendPage.onClick.RemoveAllListeners();
    }

    void CloseWindow()
    {
        gameObject.SetActive(false);
    }

    void SendRequest()
    {
        // Collects the ids of entries that are both shown and toggled on; hidden pool entries are
        // skipped even if their toggle stayed on.
        var friends = new List<string>();
        // Only AskLives sends anything; the other two types leave the button without effect.
        switch (windowType)   
        {
            case RequestType.Ranking:
                break;
            case RequestType.ShareFriends:
                break;
            case RequestType.AskLives:
                for (var i = 0; i < friendList.Count; i++)
                {
                    if (friendList[i].gameObject.activeSelf &&
                        (friendList[i] as FriendToggleObject).Toggle.isOn)
                        friends.Add(friendList[i].Id);
                }
                FB.AppRequest(
                    "Me mande uma vida!",
                    objectId: "Life",
                    title: "Pedir vidas",
                    actionType: OGActionType.ASKFOR,
                    to: friends.ToArray(),
                    data: string.Empty,
                    callback: r =>
                    {
                        Debug.Log("Resposta  " + r.RawResult);
                        if (!string.IsNullOrEmpty(r.Error))
                        {
                            Debug.Log("Erro  " + r.Error);
                            Debug.Log("Tentando novamente");
                        }
                    });
                break;
        }
    }

    void FriendRequestCallback(IGraphResult result)
    {
        string message = string.Empty;
        // An error takes precedence over the raw body; with neither set, an empty message is
        // logged.
        if (result != null)
        {
            if (!String.IsNullOrEmpty(result.Error))
            {
                message = "Friend Request Callback: Error Response:\n" + result.Error;
            }
            else if (!String.IsNullOrEmpty(result.RawResult))
            {
                message = "Friend Request Callback: Success Response:\n" + result.RawResult;
            }
            Debug.Log(message);
        }
        else
        {
            Debug.Log("Friend Request Callback: Response is empty");
        }
    }  

    #region Load Friends

    public void LoadFriends()
    {
        // Hiding every entry first frees the whole pool for the fill that follows.
        for (var i = 0; i < friendList.Count; i++)
        {
            friendList[i].gameObject.SetActive(false);
        }
        switch (windowType)
        {
            case RequestType.ShareFriends:
            case RequestType.AskLives:
                GetFriends();
                break;
            case RequestType.Ranking:
                GetLeaderboard();
                break;
        }
    }

    public void GetFriends()
    {
        // The string form is needed: StopCoroutine with a name only stops coroutines started by
        // that same name, as UpdateFriendList does, so a fill still running cannot mix its entries
        // into the new list.
        StopCoroutine("UpdateFriendListEnumerator");
        FbHelper.GetFriendsPlaying(UpdateFriendList);
    }

    public void GetInvitableFriends()
    {
        StopCoroutine("UpdateFriendListEnumerator");
        FbHelper.GetInvitableFriends(UpdateFriendList);
    }

    /// <summary>
    /// The cursor is empty or null when the last response had no "Prev" entry, and then nothing
    /// happens. A fill still running is stopped and entries are hidden before the request so the
    /// new page reuses them.
    /// </summary>
    public void PrevFriendsPage()
    {
        if (!string.IsNullOrEmpty(prevFriendPageURL))
        {
            StopCoroutine("UpdateFriendListEnumerator");
            for (var i = 0; i < friendList.Count; i++)
            {
                friendList[i].gameObject.SetActive(false);
            }
            // The cursor is appended with "&", so LastPagingURL has to already carry a query
            // string.
            FB.API(FbHelper.LastPagingURL + "&before=" + prevFriendPageURL, HttpMethod.GET, UpdateFriendList);
        }
    }

    public void NextFriendsPage()
    {
        if (!string.IsNullOrEmpty(nextFriendPageURL))
        {
            StopCoroutine("UpdateFriendListEnumerator");
            for (var i = 0; i < friendList.Count; i++)
            {
                friendList[i].gameObject.SetActive(false);
            }
            // Mirrors PrevFriendsPage with the "after" cursor; the response comes back through
            // UpdateFriendList, which resets both cursors.
            FB.API(FbHelper.LastPagingURL + "&after=" + nextFriendPageURL, HttpMethod.GET, UpdateFriendList);
        }
    }

    void UpdateFriendList(IGraphResult result)
    {
        // Started by name so the Get and page methods can stop it by name.
        StartCoroutine("UpdateFriendListEnumerator", result);
    }

    IEnumerator UpdateFriendListEnumerator(IGraphResult result)
    {
        var response = result.RawResult;

        var friends = FbHelper.DeserializeJSONFriends(response);
        var paging = FbHelper.DeserializeJSONPaging(response);
        // TryGetValue writes the cursor field directly, leaving it null when the key is absent, so
        // each button's visibility always matches whether its cursor exists.
        btnPrevFriendPage.gameObject.SetActive(paging.TryGetValue("Prev", out prevFriendPageURL));
        btnNextFriendPage.gameObject.SetActive(paging.TryGetValue("Next", out nextFriendPageURL));
        // Waiting one frame before filling, and one frame per entry below, spreads the UI work
        // over frames.
        yield return null;

        for (var i = 0; i < friends.Count; i++)
        {
            var fd = (Dictionary<string, object>) friends[i];
            // Reuse-or-create: with five hidden entries and seven friends, the first five are
            // reused and two are instantiated, leaving seven in the pool.
            var friend = friendList.FirstOrDefault(f => !f.gameObject.activeSelf);
            if (friend == null)
            {
                friend = Instantiate(friendPrefab);
                friendList.Add(friend);
                friend.transform.SetParent(friendsConteiner);
                // Scale is reset after reparenting because keeping the world transform can leave a
                // scale other than one under the container.
                friend.transform.localScale = Vector3.one;
            }
            friend.Id = (string) fd["id"];
            friend.Name = (string) fd["first_name"];
            friend.gameObject.SetActive(true);

            // The picture URL sits two levels down, under picture then data.
            var pictureDict = (Dictionary<string, object>) fd["picture"];
            var pictureDataDict = (Dictionary<string, object>) pictureDict["data"];
            friend.ImageUrl = (string) pictureDataDict["url"];
            yield return null;
        }
    }
    #endregion

    #region Load Leaderboard(Friends Score)

    void GetLeaderboard()
    {
        // Scores come from the ranking cache rather than a Graph request; UpdateLeaderboardList
        // starts the same coroutine and ignores its result.
        StartCoroutine(InstantiateFriends());
    }

    void UpdateLeaderboardList(IGraphResult result)
    {
        StartCoroutine(InstantiateFriends());
    }

    IEnumerator UpdateLeaderboardListEnumerator(IGraphResult result)
    {
        if (!string.IsNullOrEmpty(result.Error))
        {
            Debug.LogError(result.Error);
        }

        if (result != null && !string.IsNullOrEmpty(result.RawResult))
        {
            IDictionary<string, object> response = result.ResultDictionary;
            // Each element of data holds a nested user dictionary plus a score read as a long.
            var friends = response["data"] as List<object>;
            if (response.ContainsKey("paging"))
            {
                var paging = response["paging"] as Dictionary<string, object>;
                object prevPage, nextPage;
                btnPrevFriendPage.gameObject.SetActive(paging.TryGetValue("Prev", out prevPage));
                // The as cast turns a missing or non-string value into null, which the page
                // methods treat as no page.
                prevFriendPageURL = prevPage as string;
                btnNextFriendPage.gameObject.SetActive(paging.TryGetValue("Next", out nextPage));
                nextFriendPageURL = nextPage as string;
            }
            yield return null;

            for (var i = 0; i < friends.Count; i++)
            {
                var fd = (Dictionary<string, object>) friends[i];
                var user = (Dictionary<string, object>) fd["user"];
                var friend = friendList.FirstOrDefault(f => !f.gameObject.activeSelf);
                if (friend == null)
                {
                    friend = Instantiate(friendPrefab) as FriendScoreObject;
                    friendList.Add(friend);
                    friend.transform.SetParent(friendsConteiner);
                    friend.transform.localScale = Vector3.one;
                }
                friend.Id = (string) user["id"];
                friend.Name = (string) user["first_name"];
                (friend as FriendScoreObject).Score = (long) fd["score"];
                (friend as FriendScoreObject).Rank = i + 1;
                friend.gameObject.SetActive(true);
                var pictureDict = (Dictionary<string, object>) user["picture"];
                var pictureDataDict = (Dictionary<string, object>) pictureDict["data"];
                friend.ImageUrl = (string) pictureDataDict["url"];
                yield return null;
            }
        }
    }
    
    #endregion

    #region Load Leaderboard from Ranking Manager

    IEnumerator InstantiateFriends()
    {
        // A null static cache means scores are not ready; ranking is started on the main camera's
        // FBRanking component and the cache is polled once a second until it is set.
        var friends = FBRanking.fbScores;
        if (friends == null)
        {
            Camera.main.GetComponent<FBRanking>().StartRanking();
            while (FBRanking.fbScores == null)
            {
                yield return new WaitForSeconds(1f);
            }
            friends = FBRanking.fbScores;
        }
        for (var i = 0; i < friends.Count; i++)
        {
            var friend = friendList.FirstOrDefault(f => !f.gameObject.activeSelf);
            if (friend == null)
            {
                friend = Instantiate(friendPrefab) as FriendScoreObject;
                friendList.Add(friend);
                friend.transform.SetParent(friendsConteiner);
                friend.transform.localScale = Vector3.one;
            }
            friend.Id = friends[i].fbUserID;
            friend.Name = friends[i].name;
            (friend as FriendScoreObject).Score = friends[i].height;
            (friend as FriendScoreObject).Rank = friends[i].rank;
            friend.gameObject.SetActive(true);
            // A picture already loaded is assigned at once; otherwise the entry subscribes to
            // PictureLoaded and is updated when that event fires.
            if (friends[i].Picture)
                friend.Image = friends[i].Picture;
            else
            {
                // The index is copied so the handler reads the score this entry was filled from.
                var j = i;
                friends[j].PictureLoaded += () => friend.Image = friends[j].Picture;
            }
            yield return null;
        }
        // After two seconds each score's picture is assigned again to the pool entry at the same
        // index.
        yield return new WaitForSeconds(2f);
        for (var i = 0; i < friends.Count; i++)
        {
            var friend = friendList[i];
            friend.Image = friends[i].Picture;
        }
    }
    #endregion

    #region Send Share Request
    /// <summary>
    /// Posts to the first shown entry whose toggle is on, or to the player's own feed when none is on.
    /// </summary>
    public void Share()
    {
        var friend = friendList.FirstOrDefault(f => f.gameObject.activeSelf && (f as FriendToggleObject).Toggle.isOn);
        var toId = friend != null ? friend.Id : AccessToken.CurrentAccessToken.UserId;
        // Only the target and caption are set; the result is logged and any error is logged as an
        // error.
        FB.FeedShare(
            toId: toId,
            callback: r =>
            {
                Debug.Log(r.RawResult);
                if (!string.IsNullOrEmpty(r.Error))
                {
                    Debug.LogError(r.Error);
                }
            }, 
            link: null, 
            linkName: string.Empty, 
            linkCaption: "Venha jogar também!", 
            linkDescription: string.Empty, 
            picture: null,
            mediaSource: string.Empty);
    }
    #endregion

    void Update()
    {
        // Escape goes through the close button's onClick, so it runs whatever listeners are
        // attached at that moment; after OnDisable there are none from this script.
        if (Input.GetKeyDown(KeyCode.Escape))
            closeButton.onClick.Invoke();
    }
}
