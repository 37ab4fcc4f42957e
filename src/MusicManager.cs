/*
 * Plays music on the required AudioSource and keeps its volume in step with SaveData, restoring it
 * in Awake. The Play overloads funnel into Play(clip, looping), defaulting to looping and
 * CurrentMusic.
 */
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class MusicManager : Singleton<MusicManager>
{
    public float Volume
    {
        get { return GetComponent<AudioSource>().volume; }
        set
        {
            // Each set mirrors the value into SaveData, the field Awake reads.
            GetComponent<AudioSource>().volume = value;
            ApplicationModel.SaveData.MusicVolume = value;
        }
    }
    public bool mainThemePlaying;

    public AudioClip CurrentMusic;
    public AudioClip bgMusic;

    void Awake()
    {
        GetComponent<AudioSource>().volume = ApplicationModel.SaveData.MusicVolume;
        mainThemePlaying = false;
    }

    public void Play()
    {
        Play(CurrentMusic);
    }
    public void Play(AudioClip clip)
    {
        Play(clip, true);
    }

    public void Play(AudioClip clip, bool looping)
    {
        // Recorded even when null, while playback starts only for a non-null clip.
        CurrentMusic = clip;
        GetComponent<AudioSource>().clip = clip;
        GetComponent<AudioSource>().loop = looping;
        if (GetComponent<AudioSource>().clip)
            GetComponent<AudioSource>().Play();
    }
}
