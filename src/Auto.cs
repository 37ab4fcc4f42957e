using System.Collections;
using UnityEngine;

/// <summary>
/// Tweens of a transform's local position and scale, run by the caller with StartCoroutine. Each
/// frame adds Time.deltaTime, so a tween stands still while Time.timeScale is 0; it ends exactly on
/// the target.
/// </summary>
public static class Auto
{
	public static IEnumerator MoveTo(Transform transform, Vector3 target, float duration, EaseType ease)
	{
		return Tween(transform.localPosition, target, duration, ease, v => transform.localPosition = v);
	}

	/// <summary>
	/// Jumps to from at once, then moves back to where the transform was.
	/// </summary>
	public static IEnumerator MoveFrom(Transform transform, Vector3 from, float duration, EaseType ease)
	{
		Vector3 target = transform.localPosition;
		transform.localPosition = from;
		return MoveTo(transform, target, duration, ease);
	}

	public static IEnumerator ScaleTo(Transform transform, Vector3 target, float duration, EaseType ease)
	{
		return Tween(transform.localScale, target, duration, ease, v => transform.localScale = v);
	}

	static IEnumerator Tween(Vector3 start, Vector3 target, float duration, EaseType ease, System.Action<Vector3> apply)
	{
		Easer easer = Ease.FromType(ease);
		float elapsed = 0f;
		while (elapsed < duration)
		{
			apply(start + (target - start) * easer(elapsed / duration));
			yield return null;
			elapsed += Time.deltaTime;
		}
		apply(target);
	}
}
