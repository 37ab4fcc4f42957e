using UnityEngine;

public class UpdateResolution : MonoBehaviour 
{
	/// <summary>
	/// The screen's height-to-width ratio against that of the 1024×768 default: 1 on a 768×1024
	/// screen, more on a taller one.
	/// </summary>
	static float ScreenScale
	{
		get { return (Screen.height * 768f) / (Screen.width * 1024f); }
	}

	/// <summary>
	/// Awake calls EarlyResize and Start calls Resize, so every EarlyResize in the scene runs
	/// before any Resize.
	/// </summary>
	void Awake ()
	{
		EarlyResize (ScreenScale);
	}

	void Start ()
	{
		Resize (ScreenScale);
	}

	public virtual void EarlyResize (float scale)
	{

	}

	public virtual void Resize (float scale) 
	{

	}
}
