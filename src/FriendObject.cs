/*
 * A Unity UI entry that shows a friend's name and profile picture. Name and Image read and write
 * the serialized Text and Image components directly. Assigning ImageUrl hides the picture and
 * starts a coroutine that downloads the URL, builds a sprite from the texture and passes it to
 * FriendPictureCallback, which sets Image and shows it again. LoadPictureAPI first asks the
 * Facebook Graph API for a picture URL, then loads that URL the same way.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using GameCenter.Facebook;

public class FriendObject : MonoBehaviour {
    [SerializeField] Text txtName;
    [SerializeField] Image profileImage;
    public string Name
    {
        get
        {
            return txtName.text;
        }
        set
        {
            txtName.text = value;
        }
    }
    public string Id
    {
        get;
        set;
    }
    public Sprite Image
    {
        get
        {
            return profileImage.sprite;
        }
        set
        {
            profileImage.sprite = value;
            // Setting a sprite always shows the image again, which ends the hidden state that
            // ImageUrl sets while loading.
            profileImage.enabled = true;
        }
    }

    string imageUrl;
    public string ImageUrl
    {
        get
        {
            return imageUrl;
        }
        set
        {
            // Setting the same URL again starts no new load while the picture is shown, so a
            // repeated assignment neither hides the picture nor downloads it twice; a load cut off
            // by hiding the entry starts again.
            if (imageUrl != value || !profileImage.enabled)
            {
                // Disable until loaded
                profileImage.enabled = false;

                // Iniciar la carga
                StartCoroutine(LoadPictureEnumerator(value, FriendPictureCallback));
            }
            // The URL is stored only after the check, so the comparison sees the previous URL.
            imageUrl = value;
        }
    }
    public void FriendPictureCallback(Sprite sprite)
    {
        Image = sprite;
    }


    #region Private

    private delegate void LoadPictureCallback(Sprite sprite);

    private IEnumerator LoadPictureEnumerator(string url, LoadPictureCallback callback)
    {
        WWW www = new WWW(url);
        yield return www;
        // The rect covers the whole texture, so a 200x200 download gives Rect(0,0,200,200), and
        // the pivot (0.5,0.5) centres the sprite.
        callback(Sprite.Create(www.texture, new Rect(0, 0, www.texture.width, www.texture.height), Vector2.one * 0.5f));
        www.Dispose();
    }
    private void LoadPictureAPI(string url, LoadPictureCallback callback)
    {
        Facebook.Unity.FacebookDelegate<Facebook.Unity.IGraphResult> apiResponse =
        (Facebook.Unity.IGraphResult result) =>
        {
            // On error the callback is never called, so a picture hidden by ImageUrl stays hidden.
            if (result.Error != null)
            {
                Debug.LogError(result.Error);
                return;
            }

            // This local imageUrl hides the field of the same name and leaves the field unchanged.
            string imageUrl = FbHelper.DeserializePictureURLString(result.RawResult);
            StartCoroutine(LoadPictureEnumerator(imageUrl, callback));
        };

        Facebook.Unity.FB.API(url, Facebook.Unity.HttpMethod.GET, apiResponse);
    }
    private void LoadPictureURL(string url, LoadPictureCallback callback)
    {
        StartCoroutine(LoadPictureEnumerator(url, callback));
    }

    #endregion
}
