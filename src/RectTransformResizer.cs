/*
 * Scales a RectTransform's size and a position offset by the screen scale. The local position is
 * set to the scaled default minus the anchored position, and this is computed again after
 * sizeDelta changes. A warning with the anchored position is logged on each Resize.
 */
using UnityEngine;

[RequireComponent (typeof (RectTransform))]
[ExecuteInEditMode]
public class RectTransformResizer : UpdateResolution 
{

	[SerializeField]
	Vector3 defaultPosition = Vector3.zero;
	[SerializeField]
	Vector2 defaultSize = new Vector2(0,0);

	public override void Resize (float scale)
	{
		base.Resize (scale);
		RectTransform rT = GetComponent<RectTransform> ();
		Debug.LogWarning ("Anchored Position " + rT.anchoredPosition3D);
		transform.localPosition = -rT.anchoredPosition3D + (defaultPosition * scale);
		rT.sizeDelta = defaultSize * scale;
		transform.localPosition = -rT.anchoredPosition3D + (defaultPosition * scale);
	}
}
