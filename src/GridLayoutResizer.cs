/*
 * Scales a GridLayoutGroup's padding, cell size and spacing from serialized defaults by the screen
 * scale. Padding is truncated to int: a left padding of 15 at scale 1.5 gives 22.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent (typeof (GridLayoutGroup))]
[ExecuteInEditMode]
public class GridLayoutResizer : UpdateResolution {

	[SerializeField]
	RectOffset defaultPadding;
	[SerializeField]
	Vector2 defaultCellSize = new Vector2(100,100), defaultSpacingSize = new Vector2(0,0);

	public override void Resize (float scale)
	{
		base.Resize (scale);
		GridLayoutGroup gridLayout = GetComponent<GridLayoutGroup> ();
		gridLayout.padding.left = (int)(defaultPadding.left * scale);
		gridLayout.padding.right = (int)(defaultPadding.right * scale);
		gridLayout.padding.top = (int)(defaultPadding.top * scale);
		gridLayout.padding.bottom = (int)(defaultPadding.bottom * scale);
		gridLayout.cellSize = defaultCellSize * scale;
		gridLayout.spacing = defaultSpacingSize * scale;
	}

}
