/*
 * Declares the Easer delegate, which maps a float progress t to an eased value, and names the
 * available curves.
 */
using UnityEngine;

public delegate float Easer(float t);

/// <summary>
/// Easing types.
/// </summary>
public enum EaseType
{
	Linear,
	QuadIn,
	QuadOut,
	QuadInOut,
	CubeIn,
	CubeOut,
	CubeInOut,
	BackIn,
	BackOut,
	BackInOut,
	ExpoIn,
	ExpoOut,
	ExpoInOut,
	SineIn,
	SineOut,
	SineInOut,
	ElasticIn,
	ElasticOut,
	ElasticInOut,
}
