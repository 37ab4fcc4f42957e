using UnityEngine;
using Facebook.Unity;
using UnityEngine.UI;

/// <summary>
/// Switches the sprite between the Facebook logo and the FB Leaderboard logo.
/// </summary>
public class FbButtonSwitcher : MonoBehaviour {
	
	[SerializeField]
	private Sprite loginSprite;
	[SerializeField]
	private Sprite leaderboardSprite;
	
	private Image image;

	// Use this for initialization
	void Start () 
	{
		// Needs an Image on the same object; FbHelper calls ReloadState again after login and
		// logout.
		image = GetComponent<Image>();
		ReloadState();
	}
	
	public void ReloadState()
	{
		if (FB.IsLoggedIn)
		{
			image.sprite = leaderboardSprite;	
		}
		else
		{
			image.sprite = loginSprite;
		}
	}
}
