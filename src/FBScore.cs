/*
 * Holds one ranking entry. Assigning Picture invokes PictureLoaded, if it is set, so displays can
 * refresh.
 */
using UnityEngine;

public class FBScore {

	public string fbUserID;

	public string name;

	public int rank;
	public int height;

	Sprite picture;
	public Sprite Picture
	{
	get
		{
			return picture;
		}
	set
		{
			picture = value;
			if (PictureLoaded != null)
			{
				PictureLoaded();
			}
		}
	}
	public System.Action PictureLoaded;
}
