/*
 * Loads Facebook friends' scores and the player's own score into a static list sorted by
 * descending height, then has FBHeightRankManager on the same object build markers from it.
 * Enabling starts the player-info load and the ranking side by side. The ranking initialises the
 * SDK if needed, queries the Graph API, and parses the reply in a coroutine. Profile pictures
 * download in separate coroutines and reach each FBScore later through its Picture property.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Facebook.Unity;
using GameCenter.Facebook;

public class FBRanking : MonoBehaviour
{
	[HideInInspector]
	public static List<FBScore> fbScores;
	public delegate void LoadPictureCallback(FBScore fbScore, Sprite downloadedSprite);
	public delegate void LoadPlayerPictureCallback(Sprite sprite);

	[SerializeField]
	Sprite defaultProfilePic;

	public static FBRanking instance = null;

	void OnEnable()
	{
		instance = this;
		StartCoroutine(LoadPlayerInfo());
		StartRanking();
	}

	public void StartRanking() 
	{
		StartCoroutine(LoadFbFriendsScore());
	}

	IEnumerator LoadFbFriendsScore() 
	{
		// Once the SDK is ready, onInitComplete starts this coroutine again so that the logged-in
		// branch can run.
		if (FB.IsInitialized == false) 
		{
			// Initialize the Facebook SDK
			FB.Init(onInitComplete);
		}
		else 
		{
			if (FB.IsLoggedIn)
			{
				if (fbScores == null)
				{
					FB.API("me/friends?fields=scores,first_name,picture,id", HttpMethod.GET, GetFriendsScoreResponse);
				}
				else
				{
					// A reloaded scene rebuilds its height markers from the cached scores.
					yield return null;
					GetComponent<FBHeightRankManager> ().SetupPlayerBoxes ();
				}
			}
		}
		yield return null;
	}
		
	void onInitComplete() 
	{
		if (FB.IsInitialized)
		{
			StartRanking();
		}
	}
		
	void GetFriendsScoreResponse (IGraphResult result) 
	{
		StartCoroutine (GetFriendsScoreResponseEnumerator (result));
	}

	IEnumerator GetFriendsScoreResponseEnumerator(IGraphResult result)
	{
		// An error is only logged. Parsing is skipped, but the markers are still rebuilt at the
		// end.
		if (!string.IsNullOrEmpty (result.Error)) 
		{
			Debug.LogError (result.Error);
		}

		IDictionary<string, object> response = result.ResultDictionary;
		// The static cache means the friends list is fetched only once per session; an error
		// leaves it unset so that the next ranking asks again.
		if (string.IsNullOrEmpty (result.Error) && response != null && fbScores == null) 
		{
			if (fbScores == null)
			{
				fbScores = new List<FBScore>();
			}
			List<object> friends = response ["data"] as List<object>;
			// At most the first 20 friends in the reply are used.
			int total = Mathf.Min (friends.Count, 20);
			yield return null;

			for (int i = 0; i < total; i++) 
			{
				FBScore friendScore = new FBScore ();
				Dictionary<string, object> fd = (Dictionary<string, object>)friends [i];
				friendScore.fbUserID = (string)fd ["id"];

				friendScore.name = (string)fd ["first_name"];

				//Si fd tiene el valor que buscas, entonces cogelo. si no el valor es cero
				if (fd.ContainsKey ("scores")) 
				{
					// Only the first entry of scores.data is read, and its score is parsed as an
					// integer height.
					Dictionary<string, object> score = ((fd ["scores"] as Dictionary<string, object>) ["data"] as List<object>) [0] as Dictionary<string, object>;
					friendScore.height = System.Int32.Parse (score ["score"].ToString ());
				} 
				else 
				{
					friendScore.height = 0;
				}

				friendScore.rank = i + 1;

				Dictionary<string, object> pictureDict = (Dictionary<string, object>)fd ["picture"];
				Dictionary<string, object> pictureDataDict = (Dictionary<string, object>)pictureDict ["data"];

				//Inserta el score antes que uno con peor score
				for (int k = fbScores.Count; k >= 0; k--)
				{
					// Scanning from the end, the new score goes right after the last entry with a
					// strictly greater height, which keeps the order descending. For example, [50,
					// 30, 10] plus 30 gives [50, 30 new, 30, 10]. If k reaches 0, the score goes
					// first.
					if (k == 0)
					{
						fbScores.Insert(0, friendScore);
						break;
					}
					else if (fbScores[k - 1].height > friendScore.height)
					{
						fbScores.Insert(k, friendScore);
						break;
					}
				}

				// FriendPictureCallback stores the picture later, possibly after this loop has
				// finished.
				StartCoroutine (LoadPictureEnumerator (friendScore, (string)pictureDataDict ["url"], FriendPictureCallback));

				yield return null;
			}

			for (int i = 0; i < fbScores.Count; i++)
			{
				fbScores[i].rank = i + 1;
			}

			// Waits up to LoadPlayerInfo's 10-second limit for the player's score if it was not
			// ready yet.
			if (FbHelper.PlayerScore == null) 
			{
				yield return StartCoroutine (LoadPlayerInfo ());
			}

			if (FbHelper.PlayerScore != null)
			{
				Debug.LogWarning ("GetFriendsScoreResponseEnumerator/ PLAYER");
				// The player's height comes from the saved high score, overwriting any earlier
				// value.
				FbHelper.PlayerScore.height = ApplicationModel.SaveData.HighScore;
				for (int k = fbScores.Count; k >= 0; k--) 
				{
					if (k == 0)
					{
						fbScores.Insert(0, FbHelper.PlayerScore);
						break;
					}
					else if (fbScores[k - 1].height > FbHelper.PlayerScore.height)
					{
						fbScores.Insert(k, FbHelper.PlayerScore);
						break;
					}
				}
				ReorderRanking();
				GetComponent<FBHeightRankManager> ().SetupPlayerBoxes ();
			}

			ReorderRanking();
		}

		GetComponent<FBHeightRankManager> ().SetupPlayerBoxes ();
		yield return null;
	}

	/// <summary>
	/// Sorts the list in place by descending height and renumbers ranks from 1. Each outer pass
	/// leaves the smallest of positions 0..i at i. For example, [10, 30, 20] becomes [20, 30, 10]
	/// and then [30, 20, 10]. Equal heights are not swapped. fbScores must not be null.
	/// </summary>
	public static void ReorderRanking ()
	{
		for (int i = fbScores.Count - 1; i >= 1 ; i--) {
			for (int j = i - 1; j >= 0; j--) {
				if (fbScores [i].height > fbScores [j].height) {
					FBScore temp = fbScores [j];
					fbScores [j] = fbScores [i];
					fbScores [i] = temp;
				}
			}
		}
		for (int i = 0; i < fbScores.Count; i++) 
		{
			fbScores [i].rank = i + 1;
		}
	}

	/// <summary>
	/// Downloads url, then passes the score and a sprite covering the whole texture, pivoted at its
	/// centre, to callback.
	/// </summary>
	public IEnumerator LoadPictureEnumerator(FBScore fbScore, string url, LoadPictureCallback callback)
	{
		WWW www = new WWW(url);
		yield return www;
		callback(fbScore, Sprite.Create(www.texture, new Rect(0, 0, www.texture.width, www.texture.height), Vector2.one *  0.5f));
		www.Dispose();
		yield return null;
	}

	/// <summary>
	/// Resolves the current user's profile picture URL through FbHelper, then downloads it and
	/// passes the sprite to callback.
	/// </summary>
	public IEnumerator LoadPictureEnumerator(string fbId, LoadPlayerPictureCallback callback)
	{
		Debug.Log ("Getting player photo");
		string url = string.Empty;
		// The fbId argument is unused. The current access token's user id is queried, and the loop
		// below waits until the callback has run; a failed query leaves url null and no download.
		FbHelper.GetProfileUrl(AccessToken.CurrentAccessToken.UserId, delegate (IGraphResult result) 
			{
				url = null;
				IDictionary<string, object> response = result.ResultDictionary;
				Dictionary<string, object> pictureDict = (Dictionary<string, object>)response ["picture"];
				Dictionary<string, object> pictureDataDict = (Dictionary<string, object>)pictureDict ["data"];
				url = (string)pictureDataDict ["url"];
			});
		while (url == string.Empty)
		{
			yield return null;
		}
		if (url != null)
		{
			yield return StartCoroutine (DownloadPicture (url, callback));
		}
	}

	IEnumerator DownloadPicture (string url, LoadPlayerPictureCallback callback)
	{
		WWW www = new WWW(url);
		yield return www;
		Debug.Log ("Player photo downloaded");
		callback(Sprite.Create(www.texture, new Rect(0, 0, www.texture.width, www.texture.height), Vector2.one * 0.5f) );
		www.Dispose();
	}

	/// <summary>
	/// Creates FbHelper.PlayerScore from the logged-in player's picture, with the saved high score
	/// as its height. It does nothing when the user is logged out or the score already exists.
	/// </summary>
	public IEnumerator LoadPlayerInfo ()
	{
		if (FB.IsLoggedIn && FbHelper.PlayerScore == null) {
			Debug.Log ("PLayer Info Load Start");
			bool downloading = true;
			// The score is filled only when the picture arrives, so a lookup that yields no URL
			// leaves PlayerScore null.
			StartCoroutine (LoadPictureEnumerator (AccessToken.CurrentAccessToken.UserId, (Sprite sprite) => {
				ResultsScreen.mySprite = sprite;
				if (FbHelper.PlayerScore == null) {
					FbHelper.PlayerScore = new FBScore ();
				}	
				FbHelper.PlayerScore.fbUserID = AccessToken.CurrentAccessToken.UserId;
				FbHelper.PlayerScore.Picture = sprite;
				FbHelper.PlayerScore.height = ApplicationModel.SaveData.HighScore;
				Debug.Log ("PLayer Info loaded");
				downloading = false;
			}));
			//Time out
			float cancelTimer = 10f;
			while (downloading && cancelTimer > 0f) {
				yield return new WaitForSeconds (0.5f);
				cancelTimer -= 0.5f;
			}
		} 
	}

	/// <summary>
	/// A null sprite falls back to the default picture. Setting Picture fires the score's
	/// PictureLoaded.
	/// </summary>
	void FriendPictureCallback (FBScore fbScore, Sprite downloadedSprite)
	{
		if (downloadedSprite == null)
		{
			fbScore.Picture = defaultProfilePic;
		}
		else
		{
			fbScore.Picture = downloadedSprite;
		}
	}
}
