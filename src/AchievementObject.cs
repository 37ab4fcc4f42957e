using System.Collections;
using GameCenter.Facebook;
using Facebook.Unity;
using UnityEngine;
using UnityEngine.UI;


/// <summary>
/// Controls the UI of an achievement in the <c>FbAchievementList</c>.
/// </summary>
public class AchievementObject : MonoBehaviour
{
	[SerializeField]
	private Text	txtName;
	[SerializeField]
	private Text	txtDescription;
	[SerializeField]
	private Image	profileImage;
	[SerializeField]
	private Image	bg;
	
	[SerializeField]
	private Color onColor;
	[SerializeField]
	private Color offColor;
	
	private string imageUrl;
	
	/// <summary>
	/// Gets or sets the name.
	/// </summary>
	/// <value>The name.</value>
	public string Name
	{
		get { return txtName.text; }
		set { txtName.text = value; }
	}
	
	/// <summary>
	/// Gets or sets the description.
	/// </summary>
	/// <value>The description.</value>
	public string Description
	{
		get { return txtDescription.text; }
		set { txtDescription.text = value; }
	}
	
	/// <summary>
	/// Gets or sets the identifier.
	/// </summary>
	/// <value>The identifier.</value>
	public string Id { get; set; }
	
	/// <summary>
	/// Gets or sets the image.
	/// </summary>
	/// <value>The image.</value>
	public Sprite Image
	{
		get { return profileImage.sprite; }
		set {
			profileImage.sprite = value;
			profileImage.enabled = true;
		}
	}
	
	/// <summary>
	/// Gets or sets a value indicating whether this <see cref="AchievementObject"/> has got.
	/// </summary>
	/// <value><c>true</c> if has got; otherwise, <c>false</c>.</value>
	public bool HasGot
	{
		// True only when the background colour exactly equals onColor, so this reads back what the
		// setter wrote.
		get { return bg.color == onColor; }
		set { bg.color = value ? onColor : offColor; }
	}
	
	public string ImageUrl
	{
		get {
			return imageUrl;
		}
		set {
			// Only a changed URL starts a download; the image stays hidden until the new sprite
			// arrives and the Image setter re-enables it.
			if (imageUrl != value) {
				profileImage.enabled = false;
				StartCoroutine(LoadPictureEnumerator(value, FriendPictureCallback));
			}
			imageUrl = value;
		}

	}

	public void FriendPictureCallback (Sprite sprite) 
	{
		// show the picture
		Image = sprite;
	}
	
	delegate void LoadPictureCallback(Sprite sprite);

	private IEnumerator LoadPictureEnumerator(string url, LoadPictureCallback callback)
	{
		WWW www = new WWW(url);
		yield return www;
		// The sprite pivot is the centre (0.5, 0.5) and covers the whole downloaded texture, e.g.
		// a 128x128 image gives a 128x128 rect.
		callback(Sprite.Create(www.texture, new Rect(0, 0, www.texture.width, www.texture.height), Vector2.one * 0.5f));
		www.Dispose();
	}
	
	private void LoadPictureAPI(string url, LoadPictureCallback callback)
	{
		FB.API(url, HttpMethod.GET, result =>
		       {
			if (result.Error != null)
			{
				Debug.LogError(result.Error);
				return;
			}
			
			// The Graph response holds a picture description, not image bytes; the URL from it is
			// then downloaded separately.
			StartCoroutine(LoadPictureEnumerator(FbHelper.DeserializePictureURLString(result.RawResult), callback));
		});
	}
	
	private void LoadPictureURL(string url, LoadPictureCallback callback)
	{
		StartCoroutine(LoadPictureEnumerator(url, callback));
	}
}
