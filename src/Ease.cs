using UnityEngine;

/// <summary>
/// The easing curves of EaseType that the game's tweens use. Each In curve runs from 0 at t = 0 to
/// 1 at t = 1 and its Out form mirrors it; any other type is linear.
/// </summary>
public static class Ease
{
	private const float BackOvershoot = 1.70158f;

	private static readonly Easer CubeIn = t => t * t * t;
	private static readonly Easer BackIn = t => t * t * ((BackOvershoot + 1f) * t - BackOvershoot);
	// Period 0.3, so the last swing lands on 1 at t = 1.
	private static readonly Easer ElasticIn = t => t <= 0f || t >= 1f ? t : -Mathf.Pow(2f, 10f * (t - 1f)) * Mathf.Sin((t - 1.075f) * 2f * Mathf.PI / 0.3f);

	public static Easer FromType(EaseType type)
	{
		switch (type)
		{
			case EaseType.CubeIn: return CubeIn;
			case EaseType.CubeOut: return Out(CubeIn);
			case EaseType.BackIn: return BackIn;
			case EaseType.BackOut: return Out(BackIn);
			case EaseType.ElasticOut: return Out(ElasticIn);
			default: return t => t;
		}
	}

	private static Easer Out(Easer ease)
	{
		return t => 1f - ease(1f - t);
	}
}
