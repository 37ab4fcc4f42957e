/*
 * Shows the app's Facebook achievements in a pooled list and marks the ones the player has earned.
 * Each enable hides all rows and requests the app achievements. A named coroutine then fills one
 * row per frame from the reply and afterwards requests the player's own achievements to set each
 * row's earned look. Paging also hides every row before requesting a neighbouring page, so the
 * fill can reuse inactive rows.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Facebook.Unity;
using GameCenter.Facebook;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Loads achievements from facebook
/// </summary>
public class FbAchievementList : MonoBehaviour
{
	[SerializeField]
	private Button				closeButton;
	
	[SerializeField]
	private Transform       	achievementsConteiner;
	[SerializeField]
	private AchievementObject	achievementPrefab;
	/// <summary>
	/// Pool of rows: active ones show the current page, inactive ones are free for reuse, and the
	/// list only grows.
	/// </summary>
	private List<AchievementObject> achievementList;
	
	[SerializeField]
	private Button				btnPrevAchievementPage;
	[SerializeField]
	private Button				btnNextAchievementPage;
	
	/// <summary>
	/// Paging cursors from the last reply; empty or null means there is no such page, which the
	/// page methods check before requesting.
	/// </summary>
	private string nextAchievementPageURL = string.Empty;
	private string prevAchievementPageURL = string.Empty;

	private void Awake()
	{
		achievementList = new List<AchievementObject>();
		
		// Passing true also finds rows already inactive in the scene, so each pre-placed row joins
		// the pool.
		var achievements = achievementsConteiner.GetComponentsInChildren<AchievementObject>(true);
		
		for (int i = 0; i < achievements.Length; i++)
		{
			achievementList.Add(achievements[i]);
			achievements[i].gameObject.SetActive(false);
		}
	}
	
	private void OnEnable()
	{
		// Listeners are added on each enable and all removed in OnDisable, so re-enabling never
		// stacks duplicate handlers.
		closeButton.onClick.AddListener(CloseWindow);
		btnNextAchievementPage.onClick.AddListener(NextAchievementsPage);
		btnPrevAchievementPage.onClick.AddListener(PrevAchievementsPage);
		
		LoadAchievement();
	}
	
	private void OnDisable()
	{
		closeButton.onClick.RemoveAllListeners();
		btnNextAchievementPage.onClick.RemoveAllListeners();
		btnPrevAchievementPage.onClick.RemoveAllListeners();
	}
	
	private void CloseWindow()
	{
		gameObject.SetActive(false);
	}
	
	public void LoadAchievement()
	{
		for (int i = 0; i < achievementList.Count; i++)
		{
			achievementList[i].gameObject.SetActive(false);
		}
		
		GetAchievements();
	}
	
	public void GetAchievements()
	{
		// Stopping by name only affects coroutines started by that same name, so the fill
		// coroutines are started by name.
		StopCoroutine("UpdateAchievementListEnumerator");
		FB.API(FB.AppId + "/achievements", HttpMethod.GET, UpdateAchievementList);
	}
	
	public void GetMyAchievements()
	{
		StopCoroutine("UpdateMyAchievementListEnumerator");
		FB.API("me/achievements", HttpMethod.GET, UpdateMyAchievementList);
	}
	
	public void PrevAchievementsPage()
	{
		if (!string.IsNullOrEmpty(prevAchievementPageURL))
		{
			// Stopping a running fill first keeps an earlier page from writing rows after this
			// request is made.
			StopCoroutine("UpdateAchievementListEnumerator");
			for (int i = 0; i < achievementList.Count; i++)
			{
				achievementList[i].gameObject.SetActive(false);
			}
			
			FB.API(FB.AppId + "/achievements?before=" + prevAchievementPageURL, HttpMethod.GET, UpdateAchievementList);
		}
	}
	
	public void NextAchievementsPage()
	{
		if (!string.IsNullOrEmpty(nextAchievementPageURL))
		{
			StopCoroutine("UpdateAchievementListEnumerator");
			for (int i = 0; i < achievementList.Count; i++)
			{
				achievementList[i].gameObject.SetActive(false);
			}
			
			FB.API(FB.AppId + "/achievements?after=" + nextAchievementPageURL, HttpMethod.GET, UpdateAchievementList);
		}
	}
	
	#region Get Access and friends
	private void UpdateAchievementList(IGraphResult result)
	{
		StartCoroutine("UpdateAchievementListEnumerator", result);
	}
	
	private IEnumerator UpdateAchievementListEnumerator(IGraphResult result)
	{
		//  Get response
		var response = result.RawResult;
		// Get the achievements
		var achievements = FbHelper.DeserializeJSONFriends(response);
		// Get the paging data
		var paging = FbHelper.DeserializeJSONPaging(response);
		// TryGetValue writes null into the field when the key is absent, so a missing cursor both
		// hides its button and blocks that page method.
		btnPrevAchievementPage.gameObject.SetActive(paging.TryGetValue("Prev", out prevAchievementPageURL));
		btnNextAchievementPage.gameObject.SetActive(paging.TryGetValue("Next", out nextAchievementPageURL));
		yield return null;

		for (int i = 0; i < achievements.Count; i++)	
		{
			// Get the achievement data from JSON
			var ac = (Dictionary<string, object>) achievements[i];

			// Reuse an inactive object or create a new one
			AchievementObject achievement = achievementList.FirstOrDefault(f=>!f.gameObject.activeSelf);
			// FirstOrDefault picked the first inactive row, and null means the pool is used up.
			// With three pooled rows and a five-entry page, two rows are instantiated and the pool
			// becomes five.
			if (achievement == null)
			{
				achievement = Instantiate(achievementPrefab);
				achievementList.Add(achievement);
				achievement.transform.SetParent(achievementsConteiner);
				achievement.transform.localScale = Vector3.one;
			}
			achievement.Id = (string)ac["id"];
			achievement.Name = (string)ac["title"];
			achievement.Description = (string)ac["description"];
			achievement.gameObject.SetActive(true);

			// The image is read as a list whose first entry holds a url; a missing or differently
			// shaped field throws, gets logged, and the row stays without a picture.
			try
			{
				var pictureDict = (Dictionary<string, object>)((List<object>)ac["image"])[0];
				achievement.ImageUrl = (string)pictureDict["url"];
			}
			catch(System.Exception exception)
			{
				Debug.LogException(exception);
			}
			
			yield return null;
			
		}
		
		// Earned state is requested only after every row on the page exists, so the ids can be
		// matched against them.
		GetMyAchievements();
	}
	
	private void UpdateMyAchievementList(IGraphResult result)
	{
		StartCoroutine("UpdateMyAchievementListEnumerator", result);
	}

	private IEnumerator UpdateMyAchievementListEnumerator(IGraphResult result)
	{
		//  Get response
		var response = result.RawResult;
		// Get the ids of my achievements
		var achievements = FbHelper.DeserializeJSONMyAchievementsIds(response);

		for (int i = 0; i < achievementList.Count; i++)	
		{
			// Every pooled row is checked, hidden ones included, and any id not in the player's
			// list gets the off colour.
			if (achievements.Contains(achievementList[i].Id))
			{
				achievementList[i].HasGot = true;
			}
			else
			{
				achievementList[i].HasGot = false;
			}
			yield return null;
		}
	}
	#endregion
}
