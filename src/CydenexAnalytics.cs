/*
 * Sends game analytics events to a remote endpoint and pulls server-side data back into the game,
 * as Unity coroutines that must be driven by the engine so the yielded WWW requests are awaited.
 * Each public method reloads the RALBEDORConfig asset and the three account IDs through
 * InitConfigs. It then hashes a base string (game identifier, class id, device id, timestamp,
 * secret) together with its own event fields, and sends everything as query parameters on one
 * request. Fetch methods pass a successful, non-empty reply to a private Handle method. That
 * method splits the delimited text into records, stores them in ApplicationModel.RalbedorData or
 * SaveData, and in most cases persists them with SaveRalbedorData.
 */
using UnityEngine;
using System.Collections;
using System.Linq;
using System.Xml.Schema;

/// <summary>
/// Static and stateless apart from the fields below, so every coroutine shares the same config and
/// IDs. Each call refreshes them, and the last InitConfigs call wins.
/// </summary>
public static class CydenexAnalytics {

	/// <summary>
	/// Set by InitConfigs and read by every request builder for URL, gameIdentifier and secret; it
	/// is reassigned on each load.
	/// </summary>
	private static RALBEDORConfig config = null;
    
	private static string baseData = "";
    private static string facebookID = "";
	private static string googleID = "";
	private static string appleID = "";
	/// <summary>
	/// Becomes true only after a SendUserLogin request completes without a WWW error. Nothing in
	/// this class resets it.
	/// </summary>
	public static bool loggedInServer = false;

	
    /// <summary>
    /// Must run before any request is built, because BaseDataWithTime and the URL builders read
    /// config and the three IDs. On a missing asset it logs and returns early, leaving the IDs as
    /// they were.
    /// </summary>
    private static void InitConfigs()
    {
		// The path is relative to a Resources folder, so the asset must sit at
		// Resources/RALBEDOR/config to be found.
		config = (RALBEDORConfig)Resources.Load("RALBEDOR/config");
		
		if (config == null) {
			Debug.LogError("No config file found under \'Resources/RALBEDOR\'. Create a new config file from the \'Cydenex>RALBEDOR Settings\' menu.");
			return;
		}
        
        // The IDs are copied from the shared RalbedorData at call time. If a sign-in updates them
        // later, only requests built after the next InitConfigs carry the new values.
        facebookID = ApplicationModel.RalbedorData.facebookUserId;
        googleID = ApplicationModel.RalbedorData.googleUserId;
        appleID = ApplicationModel.RalbedorData.appleUserId;
	}

	
	//RALBEDOR
	
	static string DeviceId() {
		// Each request uses this value twice: inside the hashed base string and as the uim
		// parameter.
		return SystemInfo.deviceUniqueIdentifier;
    }
	
    /// <summary>
    /// Builds the prefix shared by every hash as gameIdentifier, classID, device id, formatted time
    /// and config.secret, joined with no separators. The caller passes the same curDate it puts in
    /// the cdt parameter, so the hashed time and the sent time always match.
    /// </summary>
    static string BaseDataWithTime(string classID, string dui, System.DateTime curDate)
    {
        // HH is the 24-hour clock, so 3 PM appears as 15. The format has no time zone because
        // DateTime.Now is local time.
        string time = curDate.ToString("yyyy-MM-dd HH:mm:ss");

        return config.gameIdentifier + classID + dui + time + config.secret;
    }
	
	/// <summary>
	/// Class 0 login event. It also sends the operating system string, the caller-supplied public
	/// IP and fixed coordinates. A request without a WWW error sets loggedInServer.
	/// </summary>
	public static IEnumerator SendUserLogin(string publicIP) {
		// Each yield null defers one frame, so InitConfigs runs one frame after the coroutine
		// starts, and the request is built a frame after that.
		yield return null;
        InitConfigs();
        yield return null;

        string classId = "0";
		
		// Read once and reused for both the cdt parameter and the hash, so the two cannot drift
		// across a second boundary.
		System.DateTime curDate = System.DateTime.Now;
        string time = curDate.ToString("yyyy-MM-dd HH:mm:ss");
		string cos = SystemInfo.operatingSystem;
		string lat = "0";
		string lon = "0";
		
		string baseData = BaseDataWithTime(classId, DeviceId(), curDate);
		
		// The hashed fields follow the same order as the extra query parameters below: cos, pip,
		// lat, lon.
		string clientHash = CydenexSHA1.SHA1Sum(baseData+cos+publicIP+lat+lon);
        
		// Every parameter is appended with an ampersand, so they extend whatever query string
		// config.URL already carries. The device id goes in as uim without passing through
		// EscapeURL.
		string post_url = config.URL+"&gid="+WWW.EscapeURL(config.gameIdentifier)+"&cid="+WWW.EscapeURL(classId)+"&cha="+WWW.EscapeURL(clientHash)+"&ufb="+WWW.EscapeURL(facebookID)+"&ugo="+WWW.EscapeURL(googleID)+"&uap="+WWW.EscapeURL(appleID)+"&uim="+DeviceId()+"&cdt="+WWW.EscapeURL(time)+"&cos="+WWW.EscapeURL(cos)+"&pip="+WWW.EscapeURL(publicIP)+"&lat="+WWW.EscapeURL(lat)+"&lon="+WWW.EscapeURL(lon);
		
		// A WWW built from a URL alone issues a GET, so all data travels in the query string.
		WWW hs_post = new WWW(post_url);
        Debug.LogWarning(post_url);
		// Yielding the WWW suspends the coroutine until the request finishes or fails.
		yield return hs_post;
		
		// On failure the response body, not the error message, is logged.
		if (hs_post.error != null) {
            Debug.LogError(hs_post.text);
		}
		else
        {
		    Debug.Log("Logging in");
            // The flag and the success log are reached only when WWW reports no error.
            loggedInServer = true;
            Debug.Log(hs_post.text);
		}
		

	}
	
	/// <summary>
	/// Class 1 Facebook connect event. The Facebook id comes from InitConfigs rather than a
	/// parameter, and the name, email, age and gender strings are hashed and sent as fbn, fbe, fba
	/// and fbg.
	/// </summary>
	public static IEnumerator SendFacebookConnect(string fbName, string fbEmail, string fbAge, string fbGender) {
		yield return null;
        InitConfigs();
        yield return null;

        string classId = "1";
		
		System.DateTime curDate = System.DateTime.Now;
        string time = curDate.ToString("yyyy-MM-dd HH:mm:ss");
	
		string baseData = BaseDataWithTime(classId, DeviceId(), curDate);
		
		// Profile fields are concatenated without separators in the same order as the query
		// parameters, after the Facebook id.
		string clientHash = CydenexSHA1.SHA1Sum(baseData+facebookID+fbName+fbEmail+fbAge+fbGender);
        
		string post_url = config.URL+"&gid="+WWW.EscapeURL(config.gameIdentifier)+"&cid="+WWW.EscapeURL(classId)+"&cha="+WWW.EscapeURL(clientHash)+"&ufb="+WWW.EscapeURL(facebookID)+"&ugo="+WWW.EscapeURL(googleID)+"&uap="+WWW.EscapeURL(appleID)+"&uim="+DeviceId()+"&cdt="+WWW.EscapeURL(time)+"&fbn="+WWW.EscapeURL(fbName)+"&fbe="+WWW.EscapeURL(fbEmail)+"&fba="+WWW.EscapeURL(fbAge)+"&fbg="+WWW.EscapeURL(fbGender);
		
		WWW hs_post = new WWW(post_url);
		yield return hs_post;
		
		if (hs_post.error != null) {
		}

	}
	
	/// <summary>
	/// Class 2 Google connect event. Only googleID is added to the hash; the request carries the
	/// common parameters alone.
	/// </summary>
	public static IEnumerator SendGoogleConnect() {
		yield return null;
        InitConfigs();
        yield return null;

        string classId = "2";
		
		System.DateTime curDate = System.DateTime.Now;
        string time = curDate.ToString("yyyy-MM-dd HH:mm:ss");
	
		string baseData = BaseDataWithTime(classId, DeviceId(), curDate);
		
		string clientHash = CydenexSHA1.SHA1Sum(baseData+googleID);
        
		string post_url = config.URL+"&gid="+WWW.EscapeURL(config.gameIdentifier)+"&cid="+WWW.EscapeURL(classId)+"&cha="+WWW.EscapeURL(clientHash)+"&ufb="+WWW.EscapeURL(facebookID)+"&ugo="+WWW.EscapeURL(googleID)+"&uap="+WWW.EscapeURL(appleID)+"&uim="+DeviceId()+"&cdt="+WWW.EscapeURL(time);
		
		WWW hs_post = new WWW(post_url);
		yield return hs_post;
		
		if (hs_post.error != null) {
		}

	}
	
	/// <summary>
	/// Class 3 Apple connect event, built like the Google one but hashing appleID.
	/// </summary>
	public static IEnumerator SendAppleConnect() {
		yield return null;
        InitConfigs();
        yield return null;

        string classId = "3";
		
		System.DateTime curDate = System.DateTime.Now;
        string time = curDate.ToString("yyyy-MM-dd HH:mm:ss");
	
		string baseData = BaseDataWithTime(classId, DeviceId(), curDate);
		
		string clientHash = CydenexSHA1.SHA1Sum(baseData+appleID);
        
		string post_url = config.URL+"&gid="+WWW.EscapeURL(config.gameIdentifier)+"&cid="+WWW.EscapeURL(classId)+"&cha="+WWW.EscapeURL(clientHash)+"&ufb="+WWW.EscapeURL(facebookID)+"&ugo="+WWW.EscapeURL(googleID)+"&uap="+WWW.EscapeURL(appleID)+"&uim="+DeviceId()+"&cdt="+WWW.EscapeURL(time);
		
		WWW hs_post = new WWW(post_url);
		yield return hs_post;
		
		if (hs_post.error != null) {
		}
		
	}
	
	/// <summary>
	/// Class 4 button click. Unlike the connect methods there are no leading yields, so InitConfigs
	/// and the URL build run on the coroutine's first step.
	/// </summary>
	public static IEnumerator SendButtonClick(int buttonID) {
        InitConfigs();

        string classId = "4";
		
		System.DateTime curDate = System.DateTime.Now;
        string time = curDate.ToString("yyyy-MM-dd HH:mm:ss");
	
		string baseData = BaseDataWithTime(classId, DeviceId(), curDate);
		
		// Adding an int to a string calls its ToString, so buttonID 12 appends the characters 12
		// to the base string.
		string clientHash = CydenexSHA1.SHA1Sum(baseData+buttonID);
        
		string post_url = config.URL+"&gid="+WWW.EscapeURL(config.gameIdentifier)+"&cid="+WWW.EscapeURL(classId)+"&cha="+WWW.EscapeURL(clientHash)+"&ufb="+WWW.EscapeURL(facebookID)+"&ugo="+WWW.EscapeURL(googleID)+"&uap="+WWW.EscapeURL(appleID)+"&uim="+DeviceId()+"&cdt="+WWW.EscapeURL(time)+"&bid="+WWW.EscapeURL(buttonID.ToString());
		
		WWW hs_post = new WWW(post_url);
		yield return hs_post;
		
		if (hs_post.error != null) {
		}
		
	}
	
	/// <summary>
	/// Class 5 ad feedback. It records the current scene index with the ad id and a caller-defined
	/// state string.
	/// </summary>
	public static IEnumerator SendAdFeedback(int adID, string adState) {
        InitConfigs();

        string classId = "5";
		
		System.DateTime curDate = System.DateTime.Now;
        string time = curDate.ToString("yyyy-MM-dd HH:mm:ss");
	
		// Application.loadedLevel is the build index of the loaded scene, read when the coroutine
		// first runs rather than when the ad event happened.
		int sid = Application.loadedLevel;
		
		string baseData = BaseDataWithTime(classId, DeviceId(), curDate);
		
		// Hash order is sid, adID, adState, matching the order of the sid, aid and sta parameters.
		string clientHash = CydenexSHA1.SHA1Sum(baseData+sid+adID+adState);
        
		string post_url = config.URL+"&gid="+WWW.EscapeURL(config.gameIdentifier)+"&cid="+WWW.EscapeURL(classId)+"&cha="+WWW.EscapeURL(clientHash)+"&ufb="+WWW.EscapeURL(facebookID)+"&ugo="+WWW.EscapeURL(googleID)+"&uap="+WWW.EscapeURL(appleID)+"&uim="+DeviceId()+"&cdt="+WWW.EscapeURL(time)+"&sid="+WWW.EscapeURL(sid.ToString())+"&aid="+WWW.EscapeURL(adID.ToString())+"&sta="+WWW.EscapeURL(adState);
		
		WWW hs_post = new WWW(post_url);
		yield return hs_post;
		
		if (hs_post.error != null) {
		}
		
	}
	
	/// <summary>
	/// Class 6 in-game item purchase, sending the item id as iid and the price id as pid.
	/// </summary>
	public static IEnumerator SendItemPurchase(int itemID, int priceID) {
        InitConfigs();

        string classId = "6";
		
		System.DateTime curDate = System.DateTime.Now;
        string time = curDate.ToString("yyyy-MM-dd HH:mm:ss");
	
		string baseData = BaseDataWithTime(classId, DeviceId(), curDate);
		
		string clientHash = CydenexSHA1.SHA1Sum(baseData+itemID+priceID);
        
		string post_url = config.URL+"&gid="+WWW.EscapeURL(config.gameIdentifier)+"&cid="+WWW.EscapeURL(classId)+"&cha="+WWW.EscapeURL(clientHash)+"&ufb="+WWW.EscapeURL(facebookID)+"&ugo="+WWW.EscapeURL(googleID)+"&uap="+WWW.EscapeURL(appleID)+"&uim="+DeviceId()+"&cdt="+WWW.EscapeURL(time)+"&iid="+WWW.EscapeURL(itemID.ToString())+"&pid="+WWW.EscapeURL(priceID.ToString());
		
		WWW hs_post = new WWW(post_url);
		yield return hs_post;
		
		if (hs_post.error != null) {
		}
		
	}
	
	/// <summary>
	/// Class 7 item use; only the item id is added to the hash and the query.
	/// </summary>
	public static IEnumerator SendItemUse(int itemID) {
        InitConfigs();

        string classId = "7";
		
		System.DateTime curDate = System.DateTime.Now;
        string time = curDate.ToString("yyyy-MM-dd HH:mm:ss");
	
		string baseData = BaseDataWithTime(classId, DeviceId(), curDate);
		
		string clientHash = CydenexSHA1.SHA1Sum(baseData+itemID);
        
		string post_url = config.URL+"&gid="+WWW.EscapeURL(config.gameIdentifier)+"&cid="+WWW.EscapeURL(classId)+"&cha="+WWW.EscapeURL(clientHash)+"&ufb="+WWW.EscapeURL(facebookID)+"&ugo="+WWW.EscapeURL(googleID)+"&uap="+WWW.EscapeURL(appleID)+"&uim="+DeviceId()+"&cdt="+WWW.EscapeURL(time)+"&iid="+WWW.EscapeURL(itemID.ToString()); 
		
		WWW hs_post = new WWW(post_url);
		yield return hs_post;
		
		if (hs_post.error != null) {
		}
		
	}
	
	/// <summary>
	/// Class 8 real-money purchase. Tier ids are ints, while the order number and the device price
	/// are sent as strings exactly as supplied.
	/// </summary>
	public static IEnumerator SendInAppPurchase(int inAppID, int moneyTierID, string orderNumber, string devicePrice) {
        InitConfigs();

        string classId = "8";
		
		System.DateTime curDate = System.DateTime.Now;
        string time = curDate.ToString("yyyy-MM-dd HH:mm:ss");
	
		string baseData = BaseDataWithTime(classId, DeviceId(), curDate);
		
		// The fields join the hash in the order inAppID, moneyTierID, orderNumber, devicePrice,
		// matching the iai, mid, orn and dpr parameters.
		string clientHash = CydenexSHA1.SHA1Sum(baseData+inAppID+moneyTierID+orderNumber+devicePrice);
        
		string post_url = config.URL+"&gid="+WWW.EscapeURL(config.gameIdentifier)+"&cid="+WWW.EscapeURL(classId)+"&cha="+WWW.EscapeURL(clientHash)+"&ufb="+WWW.EscapeURL(facebookID)+"&ugo="+WWW.EscapeURL(googleID)+"&uap="+WWW.EscapeURL(appleID)+"&uim="+DeviceId()+"&cdt="+WWW.EscapeURL(time)+"&iai="+WWW.EscapeURL(inAppID.ToString())+"&mid="+WWW.EscapeURL(moneyTierID.ToString())+"&orn="+WWW.EscapeURL(orderNumber)+"&dpr="+WWW.EscapeURL(devicePrice); 
		
		WWW hs_post = new WWW(post_url);
		yield return hs_post;
		
		if (hs_post.error != null) {
		}
		
	}
	
	/// <summary>
	/// Class 9 fetch of item prices; the hash covers only the base string. A reply is parsed by
	/// HandleItemResponse.
	/// </summary>
	public static IEnumerator GetItemPrices() {
        InitConfigs();

        string classId = "9";
		
		System.DateTime curDate = System.DateTime.Now;
        string time = curDate.ToString("yyyy-MM-dd HH:mm:ss");
	
		string baseData = BaseDataWithTime(classId, DeviceId(), curDate);
		
		string clientHash = CydenexSHA1.SHA1Sum(baseData);
        
		string post_url = config.URL+"&gid="+WWW.EscapeURL(config.gameIdentifier)+"&cid="+WWW.EscapeURL(classId)+"&cha="+WWW.EscapeURL(clientHash)+"&ufb="+WWW.EscapeURL(facebookID)+"&ugo="+WWW.EscapeURL(googleID)+"&uap="+WWW.EscapeURL(appleID)+"&uim="+DeviceId()+"&cdt="+WWW.EscapeURL(time);
		
		WWW hs_post = new WWW(post_url);
		yield return hs_post;
		
		// Errors and empty or null bodies are both skipped, so the handlers never see an empty
		// reply and the stored lists keep their previous contents.
		if (hs_post.error != null) {
			
		} else if (hs_post.text != null && hs_post.text != "") {
			
			HandleItemResponse(hs_post.text);
			
		}
		
	}
	
	/// <summary>
	/// Class 10 fetch of in-app prices, parsed by HandleInAppResponse.
	/// </summary>
	public static IEnumerator GetInAppPrices() {
        InitConfigs();

        string classId = "10";
		
		System.DateTime curDate = System.DateTime.Now;
        string time = curDate.ToString("yyyy-MM-dd HH:mm:ss");
	
		string baseData = BaseDataWithTime(classId, DeviceId(), curDate);
		
		string clientHash = CydenexSHA1.SHA1Sum(baseData);
        
		string post_url = config.URL+"&gid="+WWW.EscapeURL(config.gameIdentifier)+"&cid="+WWW.EscapeURL(classId)+"&cha="+WWW.EscapeURL(clientHash)+"&ufb="+WWW.EscapeURL(facebookID)+"&ugo="+WWW.EscapeURL(googleID)+"&uap="+WWW.EscapeURL(appleID)+"&uim="+DeviceId()+"&cdt="+WWW.EscapeURL(time);
		
		WWW hs_post = new WWW(post_url);
		yield return hs_post;
		
		if (hs_post.error != null) {
			
		} else if (hs_post.text != null && hs_post.text != "") {
			// The flag is set before parsing, so it is true even if the reply yields no stored
			// records.
			ApplicationModel.RalbedorData.PricesReceived = true;
            HandleInAppResponse(hs_post.text);
            
		}

	}
	
	/// <summary>
	/// Class 11 fetch of the scene-to-ad assignments, parsed by HandleAdResponse.
	/// </summary>
	public static IEnumerator GetAdScenes() {
        InitConfigs();

        string classId = "11";
		
		System.DateTime curDate = System.DateTime.Now;
        string time = curDate.ToString("yyyy-MM-dd HH:mm:ss");
	
		string baseData = BaseDataWithTime(classId, DeviceId(), curDate);
		
		string clientHash = CydenexSHA1.SHA1Sum(baseData);
        
		string post_url = config.URL+"&gid="+WWW.EscapeURL(config.gameIdentifier)+"&cid="+WWW.EscapeURL(classId)+"&cha="+WWW.EscapeURL(clientHash)+"&ufb="+WWW.EscapeURL(facebookID)+"&ugo="+WWW.EscapeURL(googleID)+"&uap="+WWW.EscapeURL(appleID)+"&uim="+DeviceId()+"&cdt="+WWW.EscapeURL(time);
		
		
		WWW hs_post = new WWW(post_url);
		yield return hs_post;
		
		if (hs_post.error != null) {
			
		} else if (hs_post.text != null && hs_post.text != "") {
			
			HandleAdResponse(hs_post.text);

		}

	}
	
	/// <summary>
	/// Class 21 fetch of partner ad entries, parsed by HandlePartnerAdsResponse into
	/// ApplicationModel rather than RalbedorData.
	/// </summary>
	public static IEnumerator GetPartnerAds() {
		InitConfigs();
		
		string classId = "21";
		
		System.DateTime curDate = System.DateTime.Now;
		string time = curDate.ToString("yyyy-MM-dd HH:mm:ss");
		
		string baseData = BaseDataWithTime(classId, DeviceId(), curDate);
		
		string clientHash = CydenexSHA1.SHA1Sum(baseData);
		
		string post_url = config.URL+"&gid="+WWW.EscapeURL(config.gameIdentifier)+"&cid="+WWW.EscapeURL(classId)+"&cha="+WWW.EscapeURL(clientHash)+"&ufb="+WWW.EscapeURL(facebookID)+"&ugo="+WWW.EscapeURL(googleID)+"&uap="+WWW.EscapeURL(appleID)+"&uim="+DeviceId()+"&cdt="+WWW.EscapeURL(time);
		
		
		WWW hs_post = new WWW(post_url);
		yield return hs_post;
		
		if (hs_post.error != null) {
			
		} else if (hs_post.text != null && hs_post.text != "") {
			
			HandlePartnerAdsResponse(hs_post.text);
			
		}
		
	}
	
	/// <summary>
	/// Class 12 gameplay event stamped with the current time; SendGameplayWithTime sends the same
	/// class with a caller-chosen time.
	/// </summary>
	public static IEnumerator SendGameplay() {
        InitConfigs();

        string classId = "12";
		
		System.DateTime curDate = System.DateTime.Now;
        string time = curDate.ToString("yyyy-MM-dd HH:mm:ss");
	
		string baseData = BaseDataWithTime(classId, DeviceId(), curDate);
		
		string clientHash = CydenexSHA1.SHA1Sum(baseData);
        
		string post_url = config.URL+"&gid="+WWW.EscapeURL(config.gameIdentifier)+"&cid="+WWW.EscapeURL(classId)+"&cha="+WWW.EscapeURL(clientHash)+"&ufb="+WWW.EscapeURL(facebookID)+"&ugo="+WWW.EscapeURL(googleID)+"&uap="+WWW.EscapeURL(appleID)+"&uim="+DeviceId()+"&cdt="+WWW.EscapeURL(time);
		
		WWW hs_post = new WWW(post_url);
		yield return hs_post;
		
		if (hs_post.error != null) {
		}

	}
	
	/// <summary>
	/// Class 13 score submission; the score is hashed and sent as sco.
	/// </summary>
	public static IEnumerator SendScore(int score) {
        InitConfigs();

        string classId = "13";
		
		System.DateTime curDate = System.DateTime.Now;
        string time = curDate.ToString("yyyy-MM-dd HH:mm:ss");
	
		string baseData = BaseDataWithTime(classId, DeviceId(), curDate);
		
		string clientHash = CydenexSHA1.SHA1Sum(baseData+score);
        
		string post_url = config.URL+"&gid="+WWW.EscapeURL(config.gameIdentifier)+"&cid="+WWW.EscapeURL(classId)+"&cha="+WWW.EscapeURL(clientHash)+"&ufb="+WWW.EscapeURL(facebookID)+"&ugo="+WWW.EscapeURL(googleID)+"&uap="+WWW.EscapeURL(appleID)+"&uim="+DeviceId()+"&cdt="+WWW.EscapeURL(time)+"&sco="+WWW.EscapeURL(score.ToString());
		
		WWW hs_post = new WWW(post_url);
		yield return hs_post;
		
		if (hs_post.error != null) {
		}

	}
	
	
	/// <summary>
	/// Class 14 ranking fetch for one page. The page number is hashed and sent as pag, and the
	/// reply replaces RankDataList.
	/// </summary>
	public static IEnumerator GetRanking(int page) {
        InitConfigs();

        string classId = "14";
		
		System.DateTime curDate = System.DateTime.Now;
        string time = curDate.ToString("yyyy-MM-dd HH:mm:ss");
	
		string baseData = BaseDataWithTime(classId, DeviceId(), curDate);
		
		string clientHash = CydenexSHA1.SHA1Sum(baseData+page);
        
		string post_url = config.URL+"&gid="+WWW.EscapeURL(config.gameIdentifier)+"&cid="+WWW.EscapeURL(classId)+"&cha="+WWW.EscapeURL(clientHash)+"&ufb="+WWW.EscapeURL(facebookID)+"&ugo="+WWW.EscapeURL(googleID)+"&uap="+WWW.EscapeURL(appleID)+"&uim="+DeviceId()+"&cdt="+WWW.EscapeURL(time)+"&pag="+WWW.EscapeURL(page.ToString());
		
		WWW hs_post = new WWW(post_url);
		yield return hs_post;
		
		if (hs_post.error != null) {
			
		} else if (hs_post.text != null && hs_post.text != "") {
			
			HandleRankingResponse(hs_post.text);
			
		}

	}
	
	/// <summary>
	/// Class 15 fetch of the login count, stored by HandleLoginCountResponse.
	/// </summary>
	public static IEnumerator GetLoginTimes() {
        InitConfigs();

        string classId = "15";
		
		System.DateTime curDate = System.DateTime.Now;
        string time = curDate.ToString("yyyy-MM-dd HH:mm:ss");
	
		string baseData = BaseDataWithTime(classId, DeviceId(), curDate);
		
		string clientHash = CydenexSHA1.SHA1Sum(baseData);
        
		string post_url = config.URL+"&gid="+WWW.EscapeURL(config.gameIdentifier)+"&cid="+WWW.EscapeURL(classId)+"&cha="+WWW.EscapeURL(clientHash)+"&ufb="+WWW.EscapeURL(facebookID)+"&ugo="+WWW.EscapeURL(googleID)+"&uap="+WWW.EscapeURL(appleID)+"&uim="+DeviceId()+"&cdt="+WWW.EscapeURL(time);
		
		WWW hs_post = new WWW(post_url);
		yield return hs_post;
		
		if (hs_post.error != null) {
			
		} else if (hs_post.text != null && hs_post.text != "") {
			
			HandleLoginCountResponse(hs_post.text);
			
		}
		
	}
	
	/// <summary>
	/// Class 16 fetch of the rated state, turned into a bool by HandleGameRatedResponse.
	/// </summary>
	public static IEnumerator GetGameRated() {
        InitConfigs();

        string classId = "16";
		
		System.DateTime curDate = System.DateTime.Now;
        string time = curDate.ToString("yyyy-MM-dd HH:mm:ss");
	
		string baseData = BaseDataWithTime(classId, DeviceId(), curDate);
		
		string clientHash = CydenexSHA1.SHA1Sum(baseData);
        
		string post_url = config.URL+"&gid="+WWW.EscapeURL(config.gameIdentifier)+"&cid="+WWW.EscapeURL(classId)+"&cha="+WWW.EscapeURL(clientHash)+"&ufb="+WWW.EscapeURL(facebookID)+"&ugo="+WWW.EscapeURL(googleID)+"&uap="+WWW.EscapeURL(appleID)+"&uim="+DeviceId()+"&cdt="+WWW.EscapeURL(time);
		
		WWW hs_post = new WWW(post_url);
		yield return hs_post;
		
		if (hs_post.error != null) {
			
		} else if (hs_post.text != null && hs_post.text != "") {
			
			HandleGameRatedResponse(hs_post.text);
			
		}

	}
    
    
    /// <summary>
    /// Class id g4 fetch that restores coins and owned content through HandleItemsRecovery; its
    /// reply uses a different layout from the other fetches.
    /// </summary>
    public static IEnumerator GetGameSave()
    {
        InitConfigs();

        string classId = "g4";

        System.DateTime curDate = System.DateTime.Now;
        string time = curDate.ToString("yyyy-MM-dd HH:mm:ss");

        string baseData = BaseDataWithTime(classId, DeviceId(), curDate);

        string clientHash = CydenexSHA1.SHA1Sum(baseData);

        string post_url = config.URL + "&gid=" + WWW.EscapeURL(config.gameIdentifier) + "&cid=" + WWW.EscapeURL(classId) + "&cha=" + WWW.EscapeURL(clientHash) + "&ufb=" + WWW.EscapeURL(facebookID) + "&ugo=" + WWW.EscapeURL(googleID) + "&uap=" + WWW.EscapeURL(appleID) + "&uim=" + DeviceId() + "&cdt=" + WWW.EscapeURL(time);

        WWW hs_post = new WWW(post_url);
        yield return hs_post;

        if (hs_post.error != null)
        {

        }
        else if (hs_post.text != null && hs_post.text != "")
        {

            HandleItemsRecovery(hs_post.text);

        }

    }
    /// <summary>
    /// Same request as SendGameplay, but the caller's curDate drives both the hash and cdt. The
    /// event can therefore carry a time other than now, for example one recorded earlier.
    /// </summary>
    public static IEnumerator SendGameplayWithTime(System.DateTime curDate) {
        InitConfigs();

        string classId = "12";

        string time = curDate.ToString("yyyy-MM-dd HH:mm:ss");

        string baseData = BaseDataWithTime(classId, DeviceId(),curDate);

        string clientHash = CydenexSHA1.SHA1Sum(baseData);

        string post_url = config.URL + "&gid=" + WWW.EscapeURL(config.gameIdentifier) + "&cid=" + WWW.EscapeURL(classId) + "&cha=" + WWW.EscapeURL(clientHash) + "&ufb=" + WWW.EscapeURL(facebookID) + "&ugo=" + WWW.EscapeURL(googleID) + "&uap=" + WWW.EscapeURL(appleID) + "&uim=" + DeviceId() + "&cdt=" + WWW.EscapeURL(time);

        WWW hs_post = new WWW(post_url);
        yield return hs_post;

        if (hs_post.error != null)
        {
        }

	}
	
	/// <summary>
	/// Parses a reply of pipe-separated fields, ten per item, into ItemDataList. It first resets
	/// the item-of-the-day values to fixed defaults, and the last full record with DiscType 2
	/// replaces them.
	/// </summary>
	private static void HandleItemResponse(string postText) {
		
		// These defaults are saved before parsing starts, so a reply with no DiscType 2 record
		// leaves them in place.
		ApplicationModel.RalbedorData.IOTD_ID = 2;
		ApplicationModel.RalbedorData.IOTD_isInApp = false;
		ApplicationModel.RalbedorData.IOTD_DiscPrice = 2450;
		ApplicationModel.RalbedorData.IOTD_DiscTier = -1;
		ApplicationModel.RalbedorData.IOTD_MoneyDiscPrice = -1;
		
		ApplicationModel.SaveRalbedorData();
		
		// A trailing pipe yields an extra empty element. It starts a record that never reaches
		// field 9, so it is dropped along with any other incomplete final record, such as the last
		// 5 of 25 fields.
		string[] texts = postText.Split('|');
		
		
		ItemData curData = new ItemData(-1, -1, -1, -1, -1, -1, -1, -1, -1);
		
		ApplicationModel.RalbedorData.ItemDataList.Clear();
		
		for (int i=0; i<texts.Length;i++) {
			// i modulo 10 gives the field index within the current record. Index 0 always starts a
			// fresh ItemData with every value at -1.
			int place = i%10;
			
			if (place == 0) {
				//create new object
				curData = new ItemData(-1, -1, -1, -1, -1, -1, -1, -1, -1);
				
				//id
				if (!string.IsNullOrEmpty(texts[i])) {
					
					try {
						// A failed parse is swallowed, so the field keeps -1 from the constructor.
						curData.Id = int.Parse(texts[i]);
					} catch {
					}
					
				}
				
			} else if (place == 1) {
				//name
				if (!string.IsNullOrEmpty(texts[i])) {
					
				}
				
			} else if (place == 2) {
				//description
				if (!string.IsNullOrEmpty(texts[i])) {
					
				}
				
			} else if (place == 3) {
				//type
				try {
					// This field has no empty-string check; int.Parse throws on an empty value,
					// the catch swallows it, and the type stays -1.
					curData.ItemTypeId = int.Parse(texts[i]);
				} catch {
				}
				
			} else if (place == 4) {
				//itemref
				if (!string.IsNullOrEmpty(texts[i])) {
					
					try {
						curData.ItemLevelRef = int.Parse(texts[i]);
					} catch {
					}
					
				}
				
			} else if (place == 5) {
				//coin price id
				try {
					curData.CoinPriceId = int.Parse(texts[i]);
				} catch {
				}
				
			} else if (place == 6) {
				//coin price
				try {
					curData.CoinPrice = int.Parse(texts[i]);
				} catch {
				}
				
			} else if (place == 7) {
				//discount type
				if (!string.IsNullOrEmpty(texts[i])) {
					
					try {
						curData.DiscType = int.Parse(texts[i]);
					} catch {
						curData.DiscType = 0;
					}
					
				} else {
					
					// A missing or unparsable discount type becomes 0, so a full record is dropped
					// only when this field literally holds -1.
					curData.DiscType = 0;
					
				}
				
			} else if (place == 8) {
				//coin discounted price id
				if (!string.IsNullOrEmpty(texts[i])) {
					
					try {
						curData.DiscPriceId = int.Parse(texts[i]);
					} catch {
					}
					
				}
				
			} else if (place == 9) {
				//coin discounted price
				if (!string.IsNullOrEmpty(texts[i])) {
					
					try {
						curData.DiscPrice = int.Parse(texts[i]);
					} catch {
					}
					
				}
				
				// Records are added only when the tenth field completes them, so the list holds
				// complete records only.
				if (curData.DiscType != -1) {
					ApplicationModel.RalbedorData.ItemDataList.Add(curData);
					
					// Each DiscType 2 record overwrites the item of the day, so with several such
					// records the last one in the reply wins.
					if (curData.DiscType == 2) {
						ApplicationModel.RalbedorData.IOTD_ID = curData.Id;
						ApplicationModel.RalbedorData.IOTD_isInApp = false;
						ApplicationModel.RalbedorData.IOTD_DiscPrice = curData.DiscPrice;
					}
				}
				
				
				// Cleared after being stored; the next index 0 creates a new object, so stored
				// records are never mutated afterwards.
				curData = null;
				
			}
			
		}
		
		// The second save persists both the list and any item-of-the-day change made during
		// parsing.
		ApplicationModel.SaveRalbedorData();
		
	}
	
	/// <summary>
	/// Same ten-field layout and rules as HandleItemResponse, filling InAppDataList. It does not
	/// reset the item-of-the-day values first, so a DiscType 2 record here overrides what the item
	/// handler set, and otherwise leaves it unchanged.
	/// </summary>
	private static void HandleInAppResponse(string postText) {
		
		string[] texts = postText.Split('|');
		
		
		InAppData curData = new InAppData(-1, -1, -1, -1, -1, -1, -1 ,-1, -1, -1);
		
		ApplicationModel.RalbedorData.InAppDataList.Clear();
		
		for (int i=0; i<texts.Length;i++) {
			// Field order per record is id, name, description, money tier id, money price, tier,
			// discount type, discount tier id, discounted price, discount tier.
			int place = i%10;
			
			if (place == 0) {
				//create new object
				curData = new InAppData(-1, -1, -1, -1, -1, -1, -1 ,-1, -1, -1);
				
				//id
				if (!string.IsNullOrEmpty(texts[i])) {
					
					try {
						curData.Id = int.Parse(texts[i]);
					} catch {
					}
					
					
				}
				
			} else if (place == 1) {
				//name
				if (!string.IsNullOrEmpty(texts[i])) {

				}
				
			} else if (place == 2) {
				//description
				if (!string.IsNullOrEmpty(texts[i])) {
					
				}
				
			} else if (place == 3) {
				//money price id
				if (!string.IsNullOrEmpty(texts[i])) {
					
					try {
						curData.MoneyTierId = int.Parse(texts[i]);
					} catch {
					}
					
				}

			} else if (place == 4) {
				//money price
				if (!string.IsNullOrEmpty(texts[i])) {
					
					try {
						// Invariant culture means a price such as 0.99 parses the same on devices
						// whose locale uses a comma as decimal separator.
						curData.MoneyPrice = float.Parse(texts[i], System.Globalization.CultureInfo.InvariantCulture);
					} catch {
					}
					
				}
				
			} else if (place == 5) {
				//tier
				if (!string.IsNullOrEmpty(texts[i])) {
					
					try {
						curData.Tier = int.Parse(texts[i]);
					} catch {
					}
					
				}
				
			} else if (place == 6) {
				//discount type
				if (!string.IsNullOrEmpty(texts[i])) {
					
					try {
						curData.DiscType = int.Parse(texts[i]);
					} catch {
						curData.DiscType = 0;
					}
					
				} else {
					
					curData.DiscType = 0;
					
				}
				
			} else if (place == 7) {
				//disc tier id
				if (!string.IsNullOrEmpty(texts[i])) {
					
					try {
						curData.DiscTierId = int.Parse(texts[i]);
					} catch {
					}
					
				}
				
			} else if (place == 8) {
				//discounted money price
				if (!string.IsNullOrEmpty(texts[i])) {
					
					try {
						curData.MoneyDiscPrice = float.Parse(texts[i], System.Globalization.CultureInfo.InvariantCulture);
					} catch {
					}
					
				}
				
			} else if (place == 9) {
				//disc tier
				if (!string.IsNullOrEmpty(texts[i])) {
					
					try {
						curData.DiscTier = int.Parse(texts[i]);
					} catch {
					}
					
				}
				
				// The rule for dropping a record matches the item handler: it is dropped only when
				// the discount type field holds -1.
				if (curData.DiscType != -1) {
					ApplicationModel.RalbedorData.InAppDataList.Add(curData);
					
					// Marks the item of the day as an in-app product and stores its discount tier
					// and discounted money price; IOTD_DiscPrice keeps its previous value.
					if (curData.DiscType == 2) {
						ApplicationModel.RalbedorData.IOTD_ID = curData.Id;
						ApplicationModel.RalbedorData.IOTD_isInApp = true;
						ApplicationModel.RalbedorData.IOTD_DiscTier = curData.DiscTier;
						ApplicationModel.RalbedorData.IOTD_MoneyDiscPrice = curData.MoneyDiscPrice;
					}
				}
				
				
				curData = null;
				
			}
			
		}
		
		ApplicationModel.SaveRalbedorData();
		
	}
	
	/// <summary>
	/// Merges a server save into local SaveData from a reply shaped as coins, an at sign, then
	/// pipe-separated owned ids. Unlike the other handlers, its parses are unguarded, so a
	/// malformed value throws out of the method before the later steps run.
	/// </summary>
	private static void HandleItemsRecovery (string postText) {
		
		string[] data = postText.Split('@');
		
		// The coin count must be the text before the first at sign; data[1] below also requires at
		// least one at sign to be present.
		int coins = int.Parse(data[0]);
		
		// Coins only ever go up here: a local balance of 500 and a server value of 300 keeps 500.
		ApplicationModel.SaveData.Coins = Mathf.Max(coins, ApplicationModel.SaveData.Coins);
		
		// Each pipe-separated entry is one owned id, and repeated ids count again, so three zeros
		// mean three rocket upgrades.
		string[] owneds = data[1].Split('|');
		
		int rocketUpgrades = 0;
		int magnetUpgrades = 0;
		int umbrellaUpgrades = 0;
		int shieldUpgrades = 0;
		int balloonUpgrades = 0;
		
		for (int i=0; i<owneds.Length; i++) {
			
			int owned = int.Parse(owneds[i]);
			
			// Ids 0 to 4 count power-up upgrades and 5 is accepted but ignored. Ids 6, 7, 10 and
			// 11 unlock characters 1 to 4, and ids 12 to 17 unlock scenarios 0 to 5. Any other id
			// falls to the default case.
			switch (owned) {
				
				//POWER UPS
				
				//ROCKET
				case 0:
					rocketUpgrades ++;
					break;
				//MAGNET
				case 1:
					magnetUpgrades ++;
					break;
				//UMBRELLA
				case 2:
					umbrellaUpgrades ++;
					break;
				//SHIELD
				case 3:
					shieldUpgrades ++;
					break;
				//BUBBLEGUM
				case 4:
					balloonUpgrades ++;
					break;
				//TIME
				case 5:
					break;
				
				//CHARACTERS
				
				//BOOT
				case 6:
					// The Contains checks keep the owned lists free of duplicates when an id
					// repeats or is already owned locally.
					if (!ApplicationModel.SaveData.OwnedCharacters.Contains(1)) {
						ApplicationModel.SaveData.OwnedCharacters.Add(1);
					}
					break;
				//PIT
				case 7:
					if (!ApplicationModel.SaveData.OwnedCharacters.Contains(2)) {
						ApplicationModel.SaveData.OwnedCharacters.Add(2);
					}
					break;
				//GIZMO
				case 10:
					if (!ApplicationModel.SaveData.OwnedCharacters.Contains(3)) {
						ApplicationModel.SaveData.OwnedCharacters.Add(3);
					}
					break;
				//VROCK
				case 11:
					if (!ApplicationModel.SaveData.OwnedCharacters.Contains(4)) {
						ApplicationModel.SaveData.OwnedCharacters.Add(4);
					}
					break;
				
				//SCENARIOS
				
				//SUBWAY1
				case 12:
					if (!ApplicationModel.SaveData.OwnedScenario.Contains(0)) {
						ApplicationModel.SaveData.OwnedScenario.Add(0);
					}
					break;
				//SUBWAY2
				case 13:
					if (!ApplicationModel.SaveData.OwnedScenario.Contains(1)) {
						ApplicationModel.SaveData.OwnedScenario.Add(1);
					}
					break;
				//FANTASY
				case 14:
					if (!ApplicationModel.SaveData.OwnedScenario.Contains(2)) {
						ApplicationModel.SaveData.OwnedScenario.Add(2);
					}
					break;
				//VACAY
				case 15:
					if (!ApplicationModel.SaveData.OwnedScenario.Contains(3)) {
						ApplicationModel.SaveData.OwnedScenario.Add(3);
					}
					break;
				//WINTER
				case 16:
					if (!ApplicationModel.SaveData.OwnedScenario.Contains(4)) {
						ApplicationModel.SaveData.OwnedScenario.Add(4);
					}
					break;
				//CASTLE
				case 17:
					if (!ApplicationModel.SaveData.OwnedScenario.Contains(5)) {
						ApplicationModel.SaveData.OwnedScenario.Add(5);
					}
					break;
				
				default:
					break;
			}
			
		}
		
		
		// Levels are set only when at least one upgrade was found, so a power-up absent from the
		// reply keeps its local level.
		if (rocketUpgrades > 0) {
			// The level is the count plus one, capped at 7: 3 upgrades give level 4, and 9 give 7.
			// It replaces the local value rather than keeping the larger one.
			ApplicationModel.SaveData.RocketLevel = Mathf.Min(7, rocketUpgrades+1);
			// The pool entry is looked up by its own powerUpID, which differs from the reply ids:
			// rocket 0, magnet 8, umbrella 14, shield 11, balloon 3. Its upgradeLevel is kept one
			// below the level.
			ApplicationModel.SaveData.PowerUpPool.FirstOrDefault(x => x.powerUpID == 0).upgradeLevel = ApplicationModel.SaveData.RocketLevel-1;
		}
		if (magnetUpgrades > 0) {
			ApplicationModel.SaveData.MagnetLevel = Mathf.Min(7, magnetUpgrades+1);
			ApplicationModel.SaveData.PowerUpPool.FirstOrDefault(x => x.powerUpID == 8).upgradeLevel = ApplicationModel.SaveData.MagnetLevel-1;
		}
		if (umbrellaUpgrades > 0) {
			ApplicationModel.SaveData.UmbrellaLevel = Mathf.Min(7, umbrellaUpgrades+1);
			ApplicationModel.SaveData.PowerUpPool.FirstOrDefault(x => x.powerUpID == 14).upgradeLevel = ApplicationModel.SaveData.UmbrellaLevel-1;
		}
		if (shieldUpgrades > 0) {
			ApplicationModel.SaveData.ShieldLevel = Mathf.Min(7, shieldUpgrades+1);
			ApplicationModel.SaveData.PowerUpPool.FirstOrDefault(x => x.powerUpID == 11).upgradeLevel = ApplicationModel.SaveData.ShieldLevel-1;
		}
		if (balloonUpgrades > 0) {
			ApplicationModel.SaveData.BalloonLevel = Mathf.Min(7, balloonUpgrades+1);
			ApplicationModel.SaveData.PowerUpPool.FirstOrDefault(x => x.powerUpID == 3).upgradeLevel = ApplicationModel.SaveData.BalloonLevel-1;
		}
		Debug.LogFormat("Recovered   {0} Rockets    {1} Magnets    {2} Umbrellas    {3} Shield    {4} Bubblegums", rocketUpgrades, magnetUpgrades, umbrellaUpgrades, shieldUpgrades, balloonUpgrades);
		
	}
	
	/// <summary>
	/// Parses alternating scene id and ad id values into AdDataList. Every complete pair is stored,
	/// with -1 standing for a missing or unparsable value.
	/// </summary>
	private static void HandleAdResponse(string postText) {
		
		string[] texts = postText.Split('|');
		
		AdData curData = new AdData();
		
		ApplicationModel.RalbedorData.AdDataList.Clear();
		
		for (int i=0; i<texts.Length;i++) {
			// Even indexes start a pair and odd indexes complete it, so an odd-length reply drops
			// its last value.
			int place = i%2;
			
			
			if (place == 0) {
				//create new object
				curData = new AdData();
				
				//sceneid
				if (!string.IsNullOrEmpty(texts[i])) {
					
					try {
						curData.SceneId = int.Parse(texts[i]);
					} catch {
						curData.SceneId = -1;
					}
					
				} else {
					
					curData.SceneId = -1;
					
				}
				
			} else if (place == 1) {
				//adid
				if (!string.IsNullOrEmpty(texts[i])) {
					
					try {
						curData.AdId = int.Parse(texts[i]);
					} catch {
						curData.AdId = -1;
					}
					
				} else {
					
					curData.AdId = -1;
					
				}
				
				// Pairs are stored even when one or both values are -1, so consumers must skip -1
				// themselves.
				ApplicationModel.RalbedorData.AdDataList.Add(curData);
				
				curData = null;
				
			}
			
		}
		
		ApplicationModel.SaveRalbedorData();
		
	}
	
	/// <summary>
	/// Builds the partner ad array from at-sign-separated partners, each with five pipe-separated
	/// fields: portrait image, landscape image, then Android, Apple and WP8 store links. Each
	/// partner needs all five fields, or indexing past the split array throws.
	/// </summary>
	private static void HandlePartnerAdsResponse(string postText) {
        
		string[] adsPerPartner = postText.Split('@');
		
		PartnerAdData[] partnerAdArray = new PartnerAdData[adsPerPartner.Length];
		
		for (int i=0; i<adsPerPartner.Length; i++)
		{
			PartnerAdData newPartnerAdData = new PartnerAdData();
			string[] partnerData = adsPerPartner[i].Split('|');
			
			// The orientation is read at parse time: a screen taller than wide takes field 0, and
			// a square or wide screen takes field 1.
			if(Screen.width < Screen.height)
				newPartnerAdData.AdURI = partnerData[0];
			else
				newPartnerAdData.AdURI = partnerData[1];
			
			newPartnerAdData.AndroidStoreURI = partnerData[2];
			newPartnerAdData.AppleStoreURI = partnerData[3];
			newPartnerAdData.WP8StoreURI = partnerData[4];
			
			partnerAdArray[i] = newPartnerAdData;
		}
		
		// The result replaces the whole array, and the flag is set so other code can pick the ads
		// up. RalbedorData is not saved here.
		ApplicationModel.PartnersAds = partnerAdArray;
		ApplicationModel.TryToLoadPartnerAd = true;
    }
	
	/// <summary>
	/// Parses rank, username, score triples into RankDataList, replacing the previous page. An
	/// incomplete final triple is dropped.
	/// </summary>
	private static void HandleRankingResponse(string postText) {
		
		string[] texts = postText.Split('|');
		
		RankData curData = new RankData();
		
		ApplicationModel.RalbedorData.RankDataList.Clear();
		
		for (int i=0; i<texts.Length;i++) {
			int place = i%3;
			
			
			if (place == 0) {
				//create new object
				curData = new RankData();
				
				//rank
				if (!string.IsNullOrEmpty(texts[i])) {
					
					try {
						curData.Rank = int.Parse(texts[i]);
					} catch {
						curData.Rank = -1;
					}
					
				} else {
					
					curData.Rank = -1;
					
				}
				
			} else if (place == 1) {
				//username
				try {
					// The username is stored as received, including an empty string.
					curData.Username = texts[i];
				} catch {
					curData.Username = "Player";
                }
			
			} else if (place == 2) {
				//score
				if (!string.IsNullOrEmpty(texts[i])) {
					
					try {
						curData.Score = int.Parse(texts[i]);
					} catch {
						curData.Score = -1;
					}
					
				} else {
					
					curData.Score = -1;
					
				}
				
				// Each complete triple is added, with -1 for an unparsable rank or score.
				ApplicationModel.RalbedorData.RankDataList.Add(curData);
				
				curData = null;
				
			}
			
		}
		
		ApplicationModel.SaveRalbedorData();
		
	}

	/// <summary>
	/// Stores the reply as LoginCount, using -1 when it is empty or not an integer, so -1 stands
	/// apart from a real count of 0.
	/// </summary>
	private static void HandleLoginCountResponse(string postText) {
		
		int newPlayerCount = 0;
		
		if (!string.IsNullOrEmpty(postText)) {
			
			try {
				newPlayerCount = int.Parse(postText);
			} catch {
				newPlayerCount = -1;
			}
			
		} else {
			
			newPlayerCount = -1;
			
		}
		
		ApplicationModel.RalbedorData.LoginCount = newPlayerCount;
		
		ApplicationModel.SaveRalbedorData();
		
	}
	
	/// <summary>
	/// Turns the reply into GameRated: any positive integer means rated, while zero, negatives,
	/// empty or non-numeric replies all mean not rated.
	/// </summary>
	private static void HandleGameRatedResponse(string postText) {
		
		int newRateCount = 0;
		
		if (!string.IsNullOrEmpty(postText)) {
			
			try {
				newRateCount = int.Parse(postText);
			} catch {
				newRateCount = 0;
			}
			
		} else {
			
			newRateCount = 0;
			
		}
		
		// With the failure fallback set to 0 above, a reply of 3 sets true, and a reply of -2 or
		// text sets false.
		if (newRateCount <= 0) {
			ApplicationModel.RalbedorData.GameRated = false;
		} else {
			ApplicationModel.RalbedorData.GameRated = true;
		}
		
		ApplicationModel.SaveRalbedorData();
		
	}
	
}
