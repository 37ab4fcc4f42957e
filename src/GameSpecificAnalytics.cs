using UnityEngine;
using System.Collections;

/// <summary>
/// Each event is signed by taking the SHA1 of game id, class id, device id, timestamp, secret and
/// the event's parameters, all concatenated in that order with no separators; the server has to
/// rebuild the same string.
/// </summary>
public static class GameSpecificAnalytics
{
	private static RALBEDORConfig config;

	/// <summary>
	/// The base data. Set to empty to update user data.
	/// </summary>
	private static string baseData;
	private static string facebookID;
	private static string googleID;
	private static string appleID;

	// MUST RUN BEFORE USING ANY METHODS IN CLASS
	private static void InitConfigs()
	{
		//Load config
		config = (RALBEDORConfig) Resources.Load ("RALBEDOR/config");

		// On failure the shared fields are left as they were, and the Send methods then fail when
		// they read config.
		if (config == null) {
			Debug.LogError ("No config file found under 'Resources/RALBEDOR'. Create a new config file from the 'Cydenex>RALBEDOR Settings' menu.");
			return;
		}

		// These are re-read on every send, so an ID that changes is picked up by the next event.
		facebookID = ApplicationModel.RalbedorData.facebookUserId;
		googleID = ApplicationModel.RalbedorData.googleUserId;
		appleID = ApplicationModel.RalbedorData.appleUserId;
	}

	private static string DeviceId() {
		//This is obviously needed, it's a unique device identifier
		return SystemInfo.deviceUniqueIdentifier;
	}

	private static string BaseDataWithTime(string classID, string dui, System.DateTime curDate)
	{
		// Uses the caller's time, so a queued event keeps its original timestamp in both the hash
		// and cdt.
		string time = curDate.ToString("yyyy-MM-dd HH:mm:ss");
		// No separators are used, so "g0"+"abc" and "g0a"+"bc" hash the same; the exact field
		// order must match the server.
		return config.gameIdentifier + classID + dui + time + config.secret;
	}

	public static IEnumerator SendGameplayStart(int gch, int s1i, int s2i, int s3i, int sav) {
		InitConfigs ();

		//For this particular class, we need to hash the Params in ALSO
		string classId = "g0";
		// This one Now reading is used for both cdt and the hash.
		System.DateTime curDate = System.DateTime.Now;
		string time = curDate.ToString("yyyy-MM-dd HH:mm:ss");
		// The secret is part of the hashed data but is never put into the URL.
		string baseData = BaseDataWithTime(classId, DeviceId(), curDate);
		// Ints are appended in their default text form, so gch=1, s1i=23 hash the same as gch=12,
		// s1i=3.
		string clientHash = CydenexSHA1.SHA1Sum(baseData + gch + s1i + s2i + s3i + sav);
		
		// This is the URL that we're going to request.
		// config.URL is your HTTP Endpoint, with the last &; so we don't need to add another
		string post_url = config.URL
			+ "&gid=" + WWW.EscapeURL(config.gameIdentifier)
			+ "&cid=" + WWW.EscapeURL(classId)
			+ "&cha=" + WWW.EscapeURL(clientHash)
			+ "&ufb=" + WWW.EscapeURL(facebookID)
			+ "&ugo=" + WWW.EscapeURL(googleID)
			+ "&uap=" + WWW.EscapeURL(appleID)
			+ "&uim=" + DeviceId()
			+ "&cdt=" + WWW.EscapeURL(time)
			
			//Params
			+ "&gch=" + WWW.EscapeURL(gch.ToString())		//Game Character Chosen
			+ "&s1i=" + WWW.EscapeURL(s1i.ToString())		//Slot 1 Item ID
			+ "&s2i=" + WWW.EscapeURL(s2i.ToString())		//Slot 2 Item ID
			+ "&s3i=" + WWW.EscapeURL(s3i.ToString())		//Slot 3 Item ID
			+ "&sav=" + WWW.EscapeURL(sav.ToString())		//Score Against Variant
			;
		
		// Post the URL to the site and create a download object to get the result.
		WWW hs_post = new WWW(post_url);
		Debug.Log (post_url);
		// Suspends until the request completes; the caller has to run this with StartCoroutine.
		yield return hs_post; // Wait until the download is done
		
		// Errors are ignored and nothing is retried.
		if(hs_post.error != null)
		{
		}
		hs_post.Dispose();
	}

	public static IEnumerator SendGameplayResult (int sco, int eco, int sav) {
		InitConfigs ();

		//For this particular class, we need to hash the Params in ALSO
		string classId = "g1";
		System.DateTime curDate = System.DateTime.Now;
		string time = curDate.ToString("yyyy-MM-dd HH:mm:ss");
		string baseData = BaseDataWithTime(classId, DeviceId(), curDate);
		// Parameter order in the hash is sco, eco, sav; it must match the server's order.
		string clientHash = CydenexSHA1.SHA1Sum(baseData + sco + eco + sav);
		
		// This is the URL that we're going to request.
		// config.URL is your HTTP Endpoint, with the last &; so we don't need to add another
		string post_url = config.URL
			+ "&gid=" + WWW.EscapeURL(config.gameIdentifier)
			+ "&cid=" + WWW.EscapeURL(classId)
			+ "&cha=" + WWW.EscapeURL(clientHash)
			+ "&ufb=" + WWW.EscapeURL(facebookID)
			+ "&ugo=" + WWW.EscapeURL(googleID)
			+ "&uap=" + WWW.EscapeURL(appleID)
			+ "&uim=" + DeviceId()
			+ "&cdt=" + WWW.EscapeURL(time)
			
			//Params
			+ "&sco=" + WWW.EscapeURL(sco.ToString())		//Score
			+ "&eco=" + WWW.EscapeURL(eco.ToString())		//Earned Coins
			+ "&sav=" + WWW.EscapeURL(sav.ToString())		//Score Against Variant
			;
		
		// Post the URL to the site and create a download object to get the result.
		WWW hs_post = new WWW(post_url);
		Debug.Log (post_url);
		yield return hs_post; // Wait until the download is done
		
		if(hs_post.error != null)
		{
		}
		hs_post.Dispose();
	}

	public static IEnumerator SendGameplayPowerup (int iid, bool inv, int csc) {
		InitConfigs ();

		//For this particular class, we need to hash the Params in ALSO
		string classId = "g2";
		System.DateTime curDate = System.DateTime.Now;
		string time = curDate.ToString("yyyy-MM-dd HH:mm:ss");
		string baseData = BaseDataWithTime(classId, DeviceId(), curDate);
		// Booleans are added as "True"/"False", and the same text is sent in inv, so the hash
		// input and the URL agree.
		string clientHash = CydenexSHA1.SHA1Sum(baseData + iid + inv + csc);
		
		// This is the URL that we're going to request.
		// config.URL is your HTTP Endpoint, with the last &; so we don't need to add another
		string post_url = config.URL
			+ "&gid=" + WWW.EscapeURL(config.gameIdentifier)
			+ "&cid=" + WWW.EscapeURL(classId)
			+ "&cha=" + WWW.EscapeURL(clientHash)
			+ "&ufb=" + WWW.EscapeURL(facebookID)
			+ "&ugo=" + WWW.EscapeURL(googleID)
			+ "&uap=" + WWW.EscapeURL(appleID)
			+ "&uim=" + DeviceId()
			+ "&cdt=" + WWW.EscapeURL(time)
			
			//Params
			+ "&iid=" + WWW.EscapeURL(iid.ToString())		//Item ID
			+ "&inv=" + WWW.EscapeURL(inv.ToString())		//Is Navigatable, or Velocity Change
			+ "&csc=" + WWW.EscapeURL(csc.ToString())		//Current Score
			;
		
		// Post the URL to the site and create a download object to get the result.
		WWW hs_post = new WWW(post_url);
		Debug.Log (post_url);
		yield return hs_post; // Wait until the download is done
		
		if(hs_post.error != null)
		{
		}
		hs_post.Dispose();
	}
	
	public static IEnumerator SendGameplayEnemy (int eid, bool wbl, int csc) {
		InitConfigs ();

		//For this particular class, we need to hash the Params in ALSO
		string classId = "g3";
		System.DateTime curDate = System.DateTime.Now;
		string time = curDate.ToString("yyyy-MM-dd HH:mm:ss");
		string baseData = BaseDataWithTime(classId, DeviceId(), curDate);
		// wbl is hashed and sent as "True"/"False"; changing its text form would break the
		// server's hash check.
		string clientHash = CydenexSHA1.SHA1Sum(baseData + eid + wbl + csc);
		
		// This is the URL that we're going to request.
		// config.URL is your HTTP Endpoint, with the last &; so we don't need to add another
		string post_url = config.URL
			+ "&gid=" + WWW.EscapeURL(config.gameIdentifier)
			+ "&cid=" + WWW.EscapeURL(classId)
			+ "&cha=" + WWW.EscapeURL(clientHash)
			+ "&ufb=" + WWW.EscapeURL(facebookID)
			+ "&ugo=" + WWW.EscapeURL(googleID)
			+ "&uap=" + WWW.EscapeURL(appleID)
			+ "&uim=" + DeviceId()
			+ "&cdt=" + WWW.EscapeURL(time)
			
			//Params
			+ "&eid=" + WWW.EscapeURL(eid.ToString())		//Enemy ID
			+ "&wbl=" + WWW.EscapeURL(wbl.ToString())		//Is Boss Level
			+ "&csc=" + WWW.EscapeURL(csc.ToString())		//Current Score at time of encounter
			;
		
		// Post the URL to the site and create a download object to get the result.
		WWW hs_post = new WWW(post_url);
		Debug.Log (post_url);
		yield return hs_post; // Wait until the download is done
		
		if(hs_post.error != null)
		{
		}
		hs_post.Dispose();
	}


	/*
	 * Time methods
	 */
	public static IEnumerator SendGameplayStartWithTime(int gch, int s1i, int s2i, int s3i, int sav, System.DateTime curDate) {
		InitConfigs ();

		//For this particular class, we need to hash the Params in ALSO
		string classId = "g0";
		string time = curDate.ToString("yyyy-MM-dd HH:mm:ss");
		// cdt and the hash share curDate, so they always match here.
		string baseData = BaseDataWithTime(classId, DeviceId(), curDate);
		// The hash input has the same layout as SendGameplayStart, so the server can check both
		// the same way.
		string clientHash = CydenexSHA1.SHA1Sum(baseData + gch + s1i + s2i + s3i + sav);
		
		// This is the URL that we're going to request.
		// config.URL is your HTTP Endpoint, with the last &; so we don't need to add another
		string post_url = config.URL
			+ "&gid=" + WWW.EscapeURL(config.gameIdentifier)
			+ "&cid=" + WWW.EscapeURL(classId)
			+ "&cha=" + WWW.EscapeURL(clientHash)
			+ "&ufb=" + WWW.EscapeURL(facebookID)
			+ "&ugo=" + WWW.EscapeURL(googleID)
			+ "&uap=" + WWW.EscapeURL(appleID)
			+ "&uim=" + DeviceId()
			+ "&cdt=" + WWW.EscapeURL(time)
			
			//Params
			+ "&gch=" + WWW.EscapeURL(gch.ToString())		//Game Character Chosen
			+ "&s1i=" + WWW.EscapeURL(s1i.ToString())		//Slot 1 Item ID
			+ "&s2i=" + WWW.EscapeURL(s2i.ToString())		//Slot 2 Item ID
			+ "&s3i=" + WWW.EscapeURL(s3i.ToString())		//Slot 3 Item ID
			+ "&sav=" + WWW.EscapeURL(sav.ToString())		//Score Against Variant
			;
		
		// Post the URL to the site and create a download object to get the result.
		WWW hs_post = new WWW(post_url);
		Debug.Log (post_url);
		yield return hs_post; // Wait until the download is done
		
		if(hs_post.error != null)
		{
		}
		hs_post.Dispose();
	}
	
	public static IEnumerator SendGameplayPowerupWithTime (int iid, bool inv, int csc, System.DateTime curDate) {
		InitConfigs ();

		//For this particular class, we need to hash the Params in ALSO
		string classId = "g2";
		string time = curDate.ToString("yyyy-MM-dd HH:mm:ss");
		string baseData = BaseDataWithTime(classId, DeviceId(), curDate);
		// Identical to SendGameplayPowerup apart from where the timestamp comes from.
		string clientHash = CydenexSHA1.SHA1Sum(baseData + iid + inv + csc);
		
		// This is the URL that we're going to request.
		// config.URL is your HTTP Endpoint, with the last &; so we don't need to add another
		string post_url = config.URL
			+ "&gid=" + WWW.EscapeURL(config.gameIdentifier)
			+ "&cid=" + WWW.EscapeURL(classId)
			+ "&cha=" + WWW.EscapeURL(clientHash)
			+ "&ufb=" + WWW.EscapeURL(facebookID)
			+ "&ugo=" + WWW.EscapeURL(googleID)
			+ "&uap=" + WWW.EscapeURL(appleID)
			+ "&uim=" + DeviceId()
			+ "&cdt=" + WWW.EscapeURL(time)
			
			//Params
			+ "&iid=" + WWW.EscapeURL(iid.ToString())		//Item ID
			+ "&inv=" + WWW.EscapeURL(inv.ToString())		//Is Navigatable, or Velocity Change
			+ "&csc=" + WWW.EscapeURL(csc.ToString())		//Current Score
			;
		
		// Post the URL to the site and create a download object to get the result.
		WWW hs_post = new WWW(post_url);
		Debug.Log (post_url);
		yield return hs_post; // Wait until the download is done
		
		if(hs_post.error != null)
		{
		}
		hs_post.Dispose();
	}
	
	public static IEnumerator SendGameplayEnemyWithTime (int eid, bool wbl, int csc, System.DateTime curDate) {
		InitConfigs ();

		//For this particular class, we need to hash the Params in ALSO
		string classId = "g3";
		string time = curDate.ToString("yyyy-MM-dd HH:mm:ss");
		string baseData = BaseDataWithTime(classId, DeviceId(), curDate);
		// Identical to SendGameplayEnemy apart from where the timestamp comes from.
		string clientHash = CydenexSHA1.SHA1Sum(baseData + eid + wbl + csc);
		
		// This is the URL that we're going to request.
		// config.URL is your HTTP Endpoint, with the last &; so we don't need to add another
		string post_url = config.URL
			+ "&gid=" + WWW.EscapeURL(config.gameIdentifier)
			+ "&cid=" + WWW.EscapeURL(classId)
			+ "&cha=" + WWW.EscapeURL(clientHash)
			+ "&ufb=" + WWW.EscapeURL(facebookID)
			+ "&ugo=" + WWW.EscapeURL(googleID)
			+ "&uap=" + WWW.EscapeURL(appleID)
			+ "&uim=" + DeviceId()
			+ "&cdt=" + WWW.EscapeURL(time)
			
			//Params
			+ "&eid=" + WWW.EscapeURL(eid.ToString())		//Enemy ID
			+ "&wbl=" + WWW.EscapeURL(wbl.ToString())		//Is Boss Level
			+ "&csc=" + WWW.EscapeURL(csc.ToString())		//Current Score at time of encounter
			;
		
		// Post the URL to the site and create a download object to get the result.
		WWW hs_post = new WWW(post_url);
		Debug.Log (post_url);
		yield return hs_post; // Wait until the download is done
		
		if(hs_post.error != null)
		{
		}
		hs_post.Dispose();
	}
}
