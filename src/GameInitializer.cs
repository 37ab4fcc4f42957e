/*
 * On Awake, passes the inspector-assigned music and sound effect clips to the shared music and
 * sound managers, then starts the background music looping.
 */
using UnityEngine;

public class GameInitializer : MonoBehaviour 
{
	#region INSPECTOR VARIABLES
	[SerializeField] private AudioClip bgMusic; // music back ground
	[SerializeField] private AudioClip[] soundBaseSFXs;
	#endregion	
	
	#region PRIVATE FUNCTIONS
	void Awake()
	{
		Singleton<MusicManager>.Instance.bgMusic = bgMusic;
		Singleton<SfxManager>.Instance.soundBase = soundBaseSFXs;
		Singleton<MusicManager>.Instance.Play(Singleton<MusicManager>.Instance.bgMusic, true );
	}
	#endregion

}
