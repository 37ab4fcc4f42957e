/*
 * Sets the Text font size to the default times the screen scale, truncated: 20 at scale 1.33 gives
 * 26.
 */
using UnityEngine;
using UnityEngine.UI;

[ExecuteInEditMode]
[RequireComponent (typeof (Text))]
public class TextFontResizer : UpdateResolution
{
	[SerializeField]
	int defaultSize = 20;

	public override void Resize (float scale)
	{
		base.Resize (scale);
		GetComponent<Text> ().fontSize = (int)(defaultSize * scale);
	}
}
