using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Facebook.MiniJSON;
using Facebook.Unity ; 
using UnityEngine;
using Debug = UnityEngine.Debug ;  

namespace GameCenter.Facebook
{
public class FbHelper
{
    public static string LastPagingURL;
    public delegate void LoadPictureCallback(Sprite sprite);
    
    public static FBScore PlayerScore ;
    public static bool loadingPlayerScore = false ; 
    public static bool loadedPlayerScore = false ; 

    private static string[] permissions = new string[] { "public_profile", "user_friends", "email", "user_location", "user_birthday" };
    
    /// <summary>
    /// Facebook default login
    /// </summary>
    public static void Login(FacebookDelegate<ILoginResult> loginCallback = null)
    {
        // The caller's callback is wrapped so AfterLogin always runs after it.
        Login(permissions, (result) => { AfterLogin(result, loginCallback) ; });
    }

    /// <summary>
    /// Deals with the after login login on the facebook portal.
    /// </summary>
    /// <param name="result"> The login result.</param>
    /// <param name="loginCallback">The call back to deal with after login</param>
    public static void AfterLogin(ILoginResult result, FacebookDelegate<ILoginResult> loginCallback = null)
    {
        // The caller's callback runs first. Player info and ranking loading follow, whether or not
        // the login succeeded.
        if (loginCallback != null)
        {
            loginCallback(result);
        }
        foreach (FbButtonSwitcher switcher in UnityEngine.Object.FindObjectsOfType<FbButtonSwitcher>()) switcher.ReloadState();
        if (FBRanking.instance)
        {
            // Load the player data.
            FBRanking.instance.StartCoroutine(FBRanking.instance.LoadPlayerInfo());
        }
        
        // Get the friends FB scores too.
        Camera.main.GetComponent<FBRanking>().StartRanking() ; 
    }
    
    /// <summary>
    /// Facebook login with custom permissions
    /// </summary>
    /// <param name="permissions">Login permissions</param>
    public static void Login(IEnumerable<string> permissions, FacebookDelegate<ILoginResult> loginCallback = null)
    {
        FB.LogInWithReadPermissions(permissions, loginCallback);
    }

    public static void LogOut()
    {
        FB.LogOut();
        
        // Clear the player ranking.
        PlayerScore = null ; 
        // Both cached rankings are cleared so a later session does not show the previous account's
        // scores.
        FBRanking.fbScores = null ;
        foreach (FbButtonSwitcher switcher in UnityEngine.Object.FindObjectsOfType<FbButtonSwitcher>()) switcher.ReloadState();
    }

    /// <summary>
    /// Custom post method
    /// </summary>
    /// <param name="cmd">Command string</param>
    /// <param name="query">Request parameters</param>
    public static void CustomPost(string cmd, Dictionary<string, string> query = null, FacebookDelegate<IGraphResult> callback = null)
    {
        FB.API(cmd, HttpMethod.POST, callback, query);
    }

    /// <summary>
    /// Custom get methode
    /// </summary>
    /// <param name="cmd">Command string</param>
    /// <param name="query">Request parameters</param>
    public static void CustomGet(string cmd, Dictionary<string, string> query = null, FacebookDelegate<IGraphResult> callback = null)
    {
        FB.API(cmd, HttpMethod.GET, callback, query);
    }

    /// <summary>
    /// Custom delete methode
    /// </summary>
    /// <param name="cmd">Command string</param>
    /// <param name="query">Request parameters</param>
    public static void CustomDelete(string cmd, Dictionary<string, string> query = null, FacebookDelegate<IGraphResult> callback = null)
    {
        FB.API(cmd, HttpMethod.DELETE, callback, query);
    }

    /// <summary>
    /// Record the game activity on Facebook -- requires no parameters
    /// </summary>
    public static void ActivateApp()
    {
        FB.ActivateApp();
    }

    #region get data methodes

    /// <summary>
    /// Loads player profile picture and returns sprite to the callback function
    /// </summary>
    public static IEnumerator LoadPictureEnumerator(FBScore player, LoadPictureCallback callback)
    {
        // This must run as a coroutine. The sprite covers the whole texture with a centred pivot.
        WWW www = new WWW("https://graph.facebook.com/" + player.fbUserID + "/picture?height=200&width=200");
        yield return www;
        callback(Sprite.Create(www.texture, new Rect(0, 0, www.texture.width, www.texture.height), Vector2.one * 0.5f));
        www.Dispose();
    }

    /// <summary>
    /// Loads player profile picture and returns sprite to the callback function
    /// </summary>
    public static IEnumerator LoadPictureEnumerator(string fbId, LoadPictureCallback callback)
    {
        Debug.Log("Getting player photo") ; 
        WWW www = new WWW("https://graph.facebook.com/" + fbId + "/picture?height=200&width=200");
        yield return www;
        Debug.Log("Player photo downloaded") ; 
        callback(Sprite.Create(www.texture, new Rect(0, 0, www.texture.width, www.texture.height), Vector2.one * 0.5f));
        www.Dispose();
    }

    #endregion

    #region achievements

    /// <summary>
    /// Post new achievement to Facebook -- needs a web url address connected to app acheivements. Contains title, description and image.
    /// Identical achievements can not be created, the url address needs to be changed.
    /// </summary>
    /// <param name="achievementUrl">Web url addess to achievement content</param>
    public static void CreateAchievement(string achievementUrl, int displayOrder)
    {
        Dictionary<string, string> postParams = new Dictionary<string, string>();

        postParams.Add("achievement", achievementUrl);
        postParams.Add("display_order", displayOrder.ToString());

        // This posts on the app node rather than on the player.
        CustomPost(FB.AppId + "/achievements", postParams, (r) =>
        {
            Debug.Log("Create achievement result: " + achievementUrl + " \t" + r.RawResult);
        });
    }

    /// <summary>
    /// Post one achievement for the player -- can only use official achievement urls registered for the app
    /// </summary>
    /// <param name="achievementUrl">Web url addess to achievement content</param>
    public static void PostAchievement(string achievementUrl)
    {
        Dictionary<string, string> postParams = new Dictionary<string, string>();

        postParams.Add("achievement", achievementUrl);

        CustomPost("me/achievements", postParams, (r) =>
        {
            Debug.Log("Post achievement result: " + achievementUrl + " \t" + r.RawResult);
        });
    }

    /// <summary>
    /// Get all player achievements -- result object contains list with achievements that must be deserialized
    /// </summary>
    public static void GetAchievements()
    {
        CustomGet("me/achievements", null, (r) =>
        {
            Debug.Log("Get achievements result:  \t" + r.RawResult);  
        });
    }

    #endregion

    #region publish

        #region Publish Scores
    
    public static void PostScore(long score, bool forceGetPublish = false, Action<bool> callback = null)
    {
        if (FB.IsLoggedIn)
        {
            // This relies on the permissions of the current token. A new permission shows up only
            // after a fresh login call.
            var hasPublish = AccessToken.CurrentAccessToken.Permissions.Contains("publish_actions");

            if (hasPublish)
            {
                Debug.Log("Has publish permissions");
                UploadScore(score);
                // This reports true as soon as the upload is started, not when it finishes. When
                // publish is missing and forceGetPublish is false, the callback is never invoked.
                if (callback != null) callback(true);
            }
            else if(forceGetPublish)
            {
                var publish_permissions = new[] {"publish_actions"};
                Debug.Log("Asking publish permissions");
                FB.LogInWithPublishPermissions(publish_permissions, (result) =>
                {
                    // The callback runs before the upload and even when the login returned an
                    // error. It reports whether publish_actions is now present.
                    if (callback != null) callback(AccessToken.CurrentAccessToken.Permissions.Contains("publish_actions"));
                    if(string.IsNullOrEmpty(result.Error))
                    {
                        Debug.Log("Permissions granted");
                        UploadScore(score);
                    }
                });
            }
        }
    }

    static void UploadScore(long score)
    {
        Dictionary<string, string> postParams = new Dictionary<string, string>();

        postParams.Add("score", score.ToString());

        CustomPost("me/scores", postParams, (r) =>
        {
            if (!string.IsNullOrEmpty(r.Error)) Debug.LogError("Set Score error " + r.Error) ;
            Debug.Log("Post score result:  \t" + r.RawResult);
        });
    }

    #endregion

        #region Ranking
    
    /// <summary>
    /// Get all app scores
    /// </summary>
    /// <param name="limitCount">heighest score top limit</param>
    /// <param name="callback">callback</param>
    public static void GetScores(int limitCount, FacebookDelegate<IGraphResult> callback)
    {
        // limitCount is formatted into the user field, so 10 gives
        // "scores?fields=score,user.limit(10)".
        CustomGet(FB.AppId + string.Format("/scores?fields=score,user.limit({0})", limitCount),
                  null, callback);
    }

    #endregion

        #region Delete Scores

    public static void DeleteAppScores()
    {
        CustomDelete(FB.AppId + "/scores", null, (r) =>
        {
            Debug.Log("Scores deleted result:  \t" + r.RawResult);
        });
    }

    #endregion
        
    #endregion

    #region friends

    /// <summary>
    /// Get invitable friends
    /// </summary>
    public static void GetInvitableFriends(FacebookDelegate<IGraphResult> callback)
    {
        // LastPagingURL keeps the base query so the paging buttons can append "&after=" or
        // "&before=" cursors. It must therefore already contain a '?'. Pages hold 20 entries.
        LastPagingURL = "me/invitable_friends?fields=picture,first_name&limit=20";
        CustomGet(LastPagingURL, null, callback);
    }

    /// <summary>
    /// Get friend info
    /// </summary>
    public static void GetProfileUrl(string fbId, FacebookDelegate<IGraphResult> callback)
    {
        // This overwrites LastPagingURL too. Paging after this call appends cursors to this query
        // instead of a friends query.
        LastPagingURL = fbId + "?fields=picture{url}";
        CustomGet(LastPagingURL, null, callback);
    }

    /// <summary>
    /// Get friends playing
    /// </summary>
    public static void GetFriendsPlaying(FacebookDelegate<IGraphResult> callback)
    {
        LastPagingURL = "me/friends?fields=picture,first_name&limit=20";
        CustomGet(LastPagingURL, null, callback);
    }

    #endregion

    #region Parse Facebook Json

    /// <summary>
    /// This expects a top-level object with a "data" list. A missing key or a non-object response
    /// throws.
    /// </summary>
    public static List<object> DeserializeJSONFriends(string response)
    {
        Dictionary<string, object> responseObject = Json.Deserialize(response) as Dictionary<string, object>;

        return (List<object>)responseObject["data"];
    }

    public static List<object> DeserializeJSONAchievements(string response)
    {
        Dictionary<string, object> responseObject = Json.Deserialize(response) as Dictionary<string, object>;

        return (List<object>)responseObject["data"];
    }

    public static List<string> DeserializeJSONMyAchievementsIds(string response)
    {
        Dictionary<string, object> responseObject = Json.Deserialize(response) as Dictionary<string, object>;
        List<object> achievementList = (List<object>)responseObject["data"];

        List<string> achievementsIds = new List<string>();
        for(int i = 0; i < achievementList.Count; i++)
        {
             // Each entry holds its id at data.achievement.id.
             var achievement = (((Dictionary<string, object>)achievementList[i])["data"] as Dictionary<string, object>)["achievement"] as Dictionary<string, object>;
             achievementsIds.Add(achievement["id"] as string);
        }

        return achievementsIds;
    }

    /// <summary>
    /// The result holds "Next" only when both a next link and an after cursor exist, and "Prev"
    /// only with previous and before. With no paging it is empty.
    /// </summary>
    public static Dictionary<string, string> DeserializeJSONPaging(string response)
    {
        Dictionary<string, object> responseObject = Json.Deserialize(response) as Dictionary<string, object>;
        Dictionary<string, string> pagingParams = new Dictionary<string, string>();
        Dictionary<string, object> pagingObject = null;
        object pagingPointers;

        //get paging object values with next/prev pointers
        if (responseObject.TryGetValue("paging", out pagingPointers))
        {
            pagingObject = (Dictionary<string, object>)pagingPointers;

            Dictionary<string, object> cursorsObject;
            object vPointers;

            pagingObject.TryGetValue("cursors", out vPointers);

            if (vPointers != null)
            {
                cursorsObject = vPointers as Dictionary<string, object>;

                if (pagingObject.ContainsKey("next") && cursorsObject.ContainsKey("after")) pagingParams.Add("Next", cursorsObject["after"].ToString());
                if (pagingObject.ContainsKey("previous") && cursorsObject.ContainsKey("before")) pagingParams.Add("Prev", cursorsObject["before"].ToString());
            }
        }



        return pagingParams;
    }

    /// <summary>
    /// Returns profile pic url
    /// </summary>
    public static string DeserializePictureURLString(string response)
    {
        return DeserializePictureURLObject(Json.Deserialize(response));
    }

    public static string DeserializePictureURLObject(object pictureObj)
    {
        // This expects {"data":{"url":...}} and returns null when url is absent.
        var picture = (Dictionary<string, object>)((Dictionary<string, object>)pictureObj)["data"];
        object pic;
        if (picture.TryGetValue("url", out pic)) return (string)pic;

        return null;
    }

    /// <summary>
    /// Returns 'me' result object
    /// </summary>

    public static Dictionary<string, object> DeserializeJSONMe(string response)
    {
        return Json.Deserialize(response) as Dictionary<string, object>;
    }

    /// <summary>
    /// Gets the player Information from facebook
    /// </summary>
    public static void GetMyInfo()
    {
        // This flag is set here and cleared as soon as the answer comes.
        loadingPlayerScore = true ; 
        Debug.Log("Getting player Information from Facebook") ;
        FB.API("me?fields=id,email,gender,name,birthday,score{score}", HttpMethod.GET, UpdatePlayerInfo);
    }
    
    /// <summary>
    /// Callback of player informations loading.
    /// </summary>
    /// <param name="playerResult">The player data structure wit hall the info.</param>
    private static void UpdatePlayerInfo(IGraphResult playerResult)
    {
        Debug.Log("UpdatePlayerInfo") ;  
        loadingPlayerScore = false ; 
        if (!String.IsNullOrEmpty(playerResult.Error))
        {
            Debug.LogError(playerResult.Error);
        }
        else if (!String.IsNullOrEmpty(playerResult.RawResult))
        {
            Debug.Log(playerResult.RawResult);
            Dictionary<string, object> dict = DeserializeJSONMe(playerResult.RawResult);

            var id = (string) dict["id"];
            var email = dict.ContainsKey("email") ? (string) dict["email"] : string.Empty;
            // Only the first character of gender is sent on, none when the profile has no gender.
            var gender = dict.ContainsKey("gender") ? (string) dict["gender"] : string.Empty;
            gender = gender.Length > 0 ? gender.Substring(0, 1) : string.Empty;
            var name = (string) dict["name"];
            int age = 0;
            if (dict.ContainsKey("birthday"))
            {
                string birthdayText = (string) dict["birthday"];
                DateTime birthday;
            
                // Age is whole elapsed days divided by 365 and truncated. For example, 7300 days
                // gives 20. The birthday is read as Facebook writes it (MM/DD/YYYY) whatever the
                // device's locale; one without the year, or one that doesn't parse, gives 0.
                if (DateTime.TryParse(birthdayText, CultureInfo.InvariantCulture, DateTimeStyles.None, out birthday))
                    age = (int) ((DateTime.Today - birthday).TotalDays / 365.0);
            }

            // A player with no score yet, or any other parse failure, lands in the catch. The id
            // is still saved and the profile is still sent below.
            try
            {
                var score = (Dictionary<string, object>) dict["score"];
                UnityEngine.Debug.LogWarning(score["data"].GetType());
                List<System.Object> scores = (score["data"] as List<System.Object>);
                
                // Only the first entry of score.data is read; its value is parsed as an int.
                var highScore = int.Parse(((Dictionary<string, object>)scores.ToArray()[0])["score"].ToString());

                // Take the cloud score if it is greater.
                if(ApplicationModel.SaveData.HighScore < highScore)
                {
                    ApplicationModel.SaveData.HighScore = highScore;
                    SaveGame<SaveData> saveGame = new SaveGame<SaveData>(ApplicationModel.SaveData);
                    saveGame.Save();
                }
                // Otherwise publish the local score.
                else if (FB.IsLoggedIn)
                {
                    FbHelper.PostScore(ApplicationModel.SaveData.HighScore, false) ; 
                }
            }
            catch (Exception e)
            {
                UnityEngine.Debug.LogException(e);
                UnityEngine.Debug.LogError(e.Message);
                loadedPlayerScore = false ; 
                loadingPlayerScore = false ; 
            }

            ApplicationModel.RalbedorData.facebookUserId = id;
            ApplicationModel.SaveRalbedorData() ;
            
            // This requires a scene object named "CydenexManager" that carries an CydenexLogin
            // component. Age and gender are passed as strings.
            GameObject.Find("CydenexManager").GetComponent<CydenexLogin>()
                .FacebookSender(name, email, age.ToString(), gender);            
        }

        // This is cleared on every path, including an error result or an empty result, so the
        // screen never waits forever on this request.
        FacebookGamesScreenManager.waitingToClose = false;
    }
    
    #endregion
}
}
