/*
 * Scales the camera's orthographic size with the screen scale: at scale 2, the 5.12 default
 * becomes 10.24, also in edit mode.
 */
using UnityEngine;

[ExecuteInEditMode]
[RequireComponent (typeof (Camera))]
public class CameraResizer : UpdateResolution 
{
	[SerializeField]
	float defaultSize = 5.12f;

	public override void Resize (float scale)
	{
		base.Resize (scale);
		GetComponent<Camera> ().orthographicSize = defaultSize * scale;
	}
}
