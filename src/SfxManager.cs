using UnityEngine;

/// <summary>
/// Plays the sound effects of soundBase by index through its AudioSource, at the saved volume.
/// </summary>
[RequireComponent(typeof(AudioSource))]
public class SfxManager : Singleton<SfxManager>
{
    public AudioClip[] soundBase;

    public float Volume
    {
        get { return GetComponent<AudioSource>().volume; }
        // Every change is also written to the save data.
        set
        {
            GetComponent<AudioSource>().volume = value;
            ApplicationModel.SaveData.SfxVolume = value;
        }
    }

    void Awake()
    {
        // Set on the source directly, so loading writes nothing back.
        GetComponent<AudioSource>().volume = ApplicationModel.SaveData.SfxVolume;
    }

    public void Play(SfxSound sound)
    {
        Play((int)sound);
    }

    public void Play(int index)
    {
        GetComponent<AudioSource>().PlayOneShot(soundBase[index]);
    }
}
