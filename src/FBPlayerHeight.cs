/*
 * Shows one score as a marker placed at that score's height, with a rank label and a profile
 * picture. Assigning FbScore fills all three and listens to the score's PictureLoaded, so a
 * picture that arrives later replaces the shown one once.
 */
using UnityEngine;

public class FBPlayerHeight : MonoBehaviour
{
	[SerializeField]
	Transform box;
	[SerializeField]
	SpriteRenderer playerImage;
	[SerializeField]
	TextMesh rankText;

	FBScore fbScore;
	public FBScore FbScore 
	{
	get
		{
			return fbScore;
		}
	set
		{
			fbScore = value;
			// Setting Rank and Height updates the label and the position immediately, and a
			// picture already loaded is shown at once.
			Rank = value.rank;
			Height = value.height;
			if (value.Picture)
			{
				FBPic = value.Picture;
			}

			// Removing the handler before adding it stops a second assignment of the same score
			// from registering it twice.
			fbScore.PictureLoaded -= UpdatePicture;
			fbScore.PictureLoaded += UpdatePicture;
		}
	}

	void UpdatePicture()
	{
		FBPic = FbScore.Picture;
		FbScore.PictureLoaded -= UpdatePicture;
	}

	public Sprite FBPic
	{
	get
		{
			return playerImage.sprite;
		}
	set
		{
			if (playerImage)
			{
				playerImage.sprite = value;
			}
		}
	}

	int rank;
	public int Rank
	{
	get
		{
			return rank;	
		}
	set
		{
			rank = value;
			rankText.text = rank.ToString() + "°";
		}
	}

	int height;
	public int Height
	{
	get
		{
			return height;
		}
	set
		{
			height = value;
			// A height of 0, which friends without a score get, puts the marker at y = -30.
			if (height > 0)
			{
				transform.position = new Vector3(0, value, 0);
			}
			else
			{
				transform.position = new Vector3(0, -30, 0);
			}
		}
	}

	void LateUpdate ()
	{
		// Runs each frame after Update, pinning the box's x at 83.5% of the screen width, for
		// example 835 on a 1000-pixel screen.
		Vector3 viewPortPos = Camera.main.ScreenToViewportPoint(new Vector3(Screen.width - Screen.width * 0.165f, 0, 0));
		Vector3 screenPosition = Camera.main.ViewportToWorldPoint(viewPortPos);
		box.position = new Vector3 (screenPosition.x, box.position.y, box.position.z);
	}

	public void ResetPicture (Sprite newPic)
	{
		FBPic = newPic;
	}
}
