/*
 * Drives a Facebook demo screen: it initializes the SDK, switches between the login and logged-in
 * panels, and fills a pooled list of friend rows one page at a time from Graph API results. Friend
 * requests first hide every row, then pass their responses to UpdateFriendList. That method starts
 * a coroutine which reads the paging cursors, toggles the previous and next buttons, and fills
 * rows. The previous and next requests append the stored cursor to whatever query
 * FbHelper.LastPagingURL last held. Sharing, score upload and score deletion are separate one-shot
 * Graph calls.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Facebook.MiniJSON;
using Facebook.Unity ; 
using GameCenter.Facebook;
using Debug = UnityEngine.Debug ;  

public class FbPlayerExample : MonoBehaviour
{
    [SerializeField]
    GameObject loginPanel;
    [SerializeField]
    GameObject loggedPanel;
    [SerializeField]
    Transform friendsConteiner;
    [SerializeField]
    FriendObject friendPrefab;

    /// <summary>
    /// Pool of friend rows. A hidden row counts as free and is reused before a new prefab copy is
    /// made.
    /// </summary>
    List<FriendObject> friendList;

    [SerializeField]
    Button btnPrevFriendPage;
    [SerializeField]
    Button btnNextFriendPage;
    
    /// <summary>
    /// Paging cursors from the last response, appended as the before or after parameter.
    /// TryGetValue leaves them null when the response has no such page, which makes the page
    /// buttons do nothing.
    /// </summary>
    string nextFriendPageURL = string.Empty;
    string prevFriendPageURL = string.Empty;
    
    [SerializeField]
    InputField shareMessage;

    [SerializeField]
    InputField shareLinkUrl;

    [SerializeField]
    InputField shareLinkImage;

    [SerializeField]
    InputField shareLinkDescription;

    [SerializeField]
    Image shareImage;

    [SerializeField]
    InputField points;
  
    void Start()
    {
        FbHelper.ActivateApp();
        loginPanel.SetActive(false);

        // SetPanels runs once initialization completes, so both panels reflect the login state
        // only after the SDK is ready.
        FB.Init(SetPanels);

        friendList = new List<FriendObject>();
        // Rows already placed under the container, inactive ones included, join the pool hidden so
        // the first page can reuse them.
        FriendObject[] friends = friendsConteiner.GetComponentsInChildren<FriendObject>(true);
        for (int i = 0; i < friends.Length; i++)
        {
            friendList.Add(friends[i]);
            friends[i].gameObject.SetActive(false);
        }

    }
   
    void SetPanels()
    {
        loginPanel.SetActive(!FB.IsLoggedIn);
        loggedPanel.SetActive(FB.IsLoggedIn);
    }

    #region login/logout methodes

    /// <summary>
    /// Login
    /// </summary>
    public void Login()
    {
        FbHelper.Login((r) =>
        {
            Debug.Log("Result: " + r.RawResult);
            SetPanels();
        });
    }

    /// <summary>
    /// Logout
    /// </summary>
    public void Logout()
    {
        FbHelper.LogOut();
        SetPanels();
    }

    #endregion


    #region friends

    /// <summary>
    /// Get app playing friends
    /// </summary>
    public void GetFriends()
    {
        // Stops a fill still running from an earlier response, so two coroutines don't write into
        // the same pooled rows.
        StopCoroutine("UpdateFriendListEnumerator");
        //hide already showned friends
        for (int i = 0; i < friendList.Count; i++)
        {
            friendList[i].gameObject.SetActive(false);
        }
        FbHelper.GetFriendsPlaying(UpdateFriendList);
    }

    /// <summary>
    /// Get app non-playing friends
    /// </summary>
    public void GetInvitableFriends()
    {
        StopCoroutine("UpdateFriendListEnumerator");
        //hide already showned friends
        for (int i = 0; i < friendList.Count; i++)
        {
            friendList[i].gameObject.SetActive(false);
        }
        FbHelper.GetInvitableFriends(UpdateFriendList);
    }

    /// <summary>
    /// Get previous friends page
    /// </summary>
    public void PrevFriendsPage()
    {
        if (!String.IsNullOrEmpty(prevFriendPageURL))
        {
            //hide already showned friends
            for (int i = 0; i < friendList.Count; i++)
            {
                friendList[i].gameObject.SetActive(false);
            }

            // For example, after GetFriends with stored cursor X, this requests
            // me/friends?fields=picture,first_name&limit=20&before=X.
            FB.API(FbHelper.LastPagingURL + "&before=" + prevFriendPageURL, HttpMethod.GET, UpdateFriendList);
        }
    }

    /// <summary>
    /// Get next friends page
    /// </summary>
    public void NextFriendsPage()
    {
        if (!String.IsNullOrEmpty(nextFriendPageURL))
        {
            //hide already showned friend objects
            for (int i = 0; i < friendList.Count; i++)
            {
                friendList[i].gameObject.SetActive(false);
            }

            FB.API(FbHelper.LastPagingURL + "&after=" + nextFriendPageURL, HttpMethod.GET, UpdateFriendList);
        }
    }

    /// <summary>
    /// Update friend list.
    /// </summary>
    void UpdateFriendList(IGraphResult result)
    {
        // Started by name so that the StopCoroutine calls using the same string can cancel it.
        StartCoroutine("UpdateFriendListEnumerator", result);
    }

    /// <summary>
    /// Friends list collecta Coroutine
    /// </summary>
    IEnumerator UpdateFriendListEnumerator(IGraphResult result)
    {

        string response = result.RawResult;
        List<object> friends = FbHelper.DeserializeJSONFriends(response);
        // Holds "Prev" and "Next" only when the response carried both the page link and the
        // matching cursor.
        System.Collections.Generic.Dictionary<string, string> paging = FbHelper.DeserializeJSONPaging(response);

        //activating prev
        if (paging.TryGetValue("Prev", out prevFriendPageURL))
        {
            btnPrevFriendPage.gameObject.SetActive(true);
        }
        else
        {
            btnPrevFriendPage.gameObject.SetActive(false);
        }

        //activating next
        if (paging.TryGetValue("Next", out nextFriendPageURL))
        {
            btnNextFriendPage.gameObject.SetActive(true);
        }
        else
        {
            btnNextFriendPage.gameObject.SetActive(false);
        }

        // Waits one frame after the buttons change; the loop below then fills one row per frame.
        yield return null;

        for (int i = 0; i < friends.Count; i++)
        {
            var f = (Dictionary<string, object>)friends[i];

            //find or create friends object
            FriendObject friend = friendList.FirstOrDefault(x => x.gameObject.activeSelf == false);
            if (friend == null)
            {
                friend = Instantiate(friendPrefab);
                friendList.Add(friend);
                friend.transform.SetParent(friendsConteiner);
                friend.transform.localScale = Vector3.one;
            }

            // setting new values to friend
            friend.Id = (string)f["id"];
            friend.Name = (string)f["first_name"];
            friend.gameObject.SetActive(true);

            // Each entry is read as id, first_name and picture.data.url. A missing key or a
            // different type throws and ends the fill at that row.
            var pictureDict = (Dictionary<string, object>)f["picture"];
            var pictureDataDict = (Dictionary<string, object>)pictureDict["data"];
            friend.ImageUrl = (string)pictureDataDict["url"];

            yield return null;
        }
    }
    #endregion
    
    #region share

    /// <summary>
    /// Update ShowImage from input field. If text is empy and app has logo_url, image will be loaded from app logo_url
    /// </summary>
    public void UpdateShareImage()
    {
        // An empty image field falls back to a fixed logo address before anything is loaded.
        if (shareLinkImage.text == string.Empty)
        {
            shareLinkImage.text = "http://www.game-site.example/uploads/logo.png" ;   
        }

        if (shareLinkImage.text == string.Empty)
        {
            // load app info
            FacebookDelegate<IGraphResult> UpdateUrl = (r) => {
                Dictionary<string, object> responseObject = Json.Deserialize(r.RawResult) as Dictionary<string, object>;
                if (responseObject.ContainsKey("logo_url"))
                    shareLinkImage.text = responseObject["logo_url"].ToString();
                if (shareLinkImage.text != string.Empty) UpdateShareImage();
            };

            FbHelper.CustomGet(FB.AppId + "/?fields=logo_url", null, UpdateUrl);
        }
        else
        {
            // load ShowImage
            StartCoroutine(FbHelper.LoadPictureEnumerator(shareLinkImage.text, (image) =>
            {
                shareImage.sprite = image;                
            }));
        }
    }

    /// <summary>
    /// Share to friend. If no firends selected share to self
    /// </summary>
    public void Share()
    {
        // Only the first shown toggled friend receives the share. With none selected, it goes to the
        // current user's own feed. An empty link or image field shares without it.
        FriendObject friend = friendList.FirstOrDefault(x => x.gameObject.activeSelf && (x as FriendToggleObject).Toggle.isOn == true);
        string toId = friend != null ? friend.Id : AccessToken.CurrentAccessToken.UserId;
        FB.FeedShare(toId, shareLinkUrl.text == string.Empty ? null : new System.Uri(shareLinkUrl.text),
                     string.Empty, string.Empty,
                     shareMessage.text, shareLinkImage.text == string.Empty ? null : new System.Uri(shareLinkImage.text),
                     string.Empty,
                     (r) =>
        {
            Debug.Log(r.RawResult);
            if (!string.IsNullOrEmpty(r.Error))
                Debug.LogError(r.Error);
        });
    }

    #endregion

    #region Post Score

    public void UploadPoints()
    {
        // An empty field posts 0. The text is parsed and re-formatted, so "007" is sent as "7".
        if (string.IsNullOrEmpty(points.text)) points.text = "0";

        Dictionary<string, string> query = new Dictionary<string, string>();
        query["score"] = int.Parse(points.text).ToString();
        // Posts the score for the logged-in user; the response is only logged.
        FB.API("/me/scores", HttpMethod.POST, (r) =>
        {
            Debug.Log("Result: " + r.RawResult);
        }, query);
    }

    /// <summary>
    /// Deletes the scores stored for the whole app, not only the current user's; the error and the
    /// raw result are logged.
    /// </summary>
    public void DeleteAllScores()
    {
        //https://graph.facebook.com/{app-id}/scores
        FB.API(FB.AppId + "/scores", HttpMethod.DELETE, (r) =>
        {
            if (!string.IsNullOrEmpty(r.Error)) Debug.Log("Result: " + r.Error);
            Debug.Log("Result: " + r.RawResult);
        });
    }
    #endregion
}
