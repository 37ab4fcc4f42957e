/// <summary>
/// Named sound effects; each value is the sound's index in SfxManager.soundBase.
/// </summary>
public enum SfxSound
{
	Transition = 2,
}
