/*
 * Sets the CanvasScaler reference resolution to the default size times the scale, in EarlyResize,
 * which runs from Awake before any Resize call made from Start.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent (typeof (CanvasScaler))]
[ExecuteInEditMode]
public class CanvasResizer : UpdateResolution
{
	[SerializeField]
	Vector2 defaultSize = new Vector2 (1024, 768);

	public override void EarlyResize (float scale)
	{
		base.EarlyResize (scale);
		GetComponent<CanvasScaler> ().referenceResolution = defaultSize * scale;
	}
}
