using UnityEngine;

public class UpdateResolution : MonoBehaviour 
{
	public virtual void EarlyResize (float scale)
	{

	}

	public virtual void Resize (float scale) 
	{

	}
}
