using UnityEngine;

/// <summary>
/// The easing curves of EaseType. Each In curve runs from 0 at t = 0 to 1 at t = 1; its Out form
/// mirrors it, and its InOut form plays In over the first half and Out over the second.
/// </summary>
public static class Ease
{
	private const float BackOvershoot = 1.70158f;

	private static readonly Easer Linear = t => t;
	private static readonly Easer QuadIn = t => t * t;
	private static readonly Easer CubeIn = t => t * t * t;
	private static readonly Easer BackIn = t => t * t * ((BackOvershoot + 1f) * t - BackOvershoot);
	private static readonly Easer ExpoIn = t => t <= 0f ? 0f : Mathf.Pow(2f, 10f * (t - 1f));
	private static readonly Easer SineIn = t => 1f - Mathf.Cos(t * Mathf.PI / 2f);
	// Period 0.3, so the last swing lands on 1 at t = 1.
	private static readonly Easer ElasticIn = t => t <= 0f || t >= 1f ? t : -Mathf.Pow(2f, 10f * (t - 1f)) * Mathf.Sin((t - 1.075f) * 2f * Mathf.PI / 0.3f);

	public static Easer FromType(EaseType type)
	{
		switch (type)
		{
			case EaseType.QuadIn: return QuadIn;
			case EaseType.QuadOut: return Out(QuadIn);
			case EaseType.QuadInOut: return InOut(QuadIn);
			case EaseType.CubeIn: return CubeIn;
			case EaseType.CubeOut: return Out(CubeIn);
			case EaseType.CubeInOut: return InOut(CubeIn);
			case EaseType.BackIn: return BackIn;
			case EaseType.BackOut: return Out(BackIn);
			case EaseType.BackInOut: return InOut(BackIn);
			case EaseType.ExpoIn: return ExpoIn;
			case EaseType.ExpoOut: return Out(ExpoIn);
			case EaseType.ExpoInOut: return InOut(ExpoIn);
			case EaseType.SineIn: return SineIn;
			case EaseType.SineOut: return Out(SineIn);
			case EaseType.SineInOut: return InOut(SineIn);
			case EaseType.ElasticIn: return ElasticIn;
			case EaseType.ElasticOut: return Out(ElasticIn);
			case EaseType.ElasticInOut: return InOut(ElasticIn);
			default: return Linear;
		}
	}

	private static Easer Out(Easer ease)
	{
		return t => 1f - ease(1f - t);
	}

	private static Easer InOut(Easer ease)
	{
		return t => t < 0.5f ? ease(2f * t) / 2f : 1f - ease(2f - 2f * t) / 2f;
	}
}
