/*
 * Drives a reward banner. Tapping it fires the animator's "tapped" trigger, LaunchCoinParticle
 * shows the particle object and plays a burst of coin sounds, and StopBanner hides both the
 * particles and the banner.
 */
using UnityEngine;
using System.Collections;
using TouchScript.Gestures;
using System;

public class RewardEvents : MonoBehaviour 
{
	#region INSPECTOR VARIABLES
	[SerializeField] private TextMesh earnedCoinsTxt;
	[SerializeField] private GameObject part;
	#endregion

	#region PRIVATE VARIABLES
	private TapGesture bannerBtn;
	private Animator anim;	
	#endregion

	#region MONO BEHAVIOUR
	void Start () 
	{

		bannerBtn = GetComponent<TapGesture>();
		anim = GetComponent<Animator>();
		bannerBtn.Tapped += bannerTapped;
		
		// The text mesh's own content serves as the format mask, so its {0} placeholder becomes
		// 200.
		earnedCoinsTxt.text = string.Format(earnedCoinsTxt.text ,200.ToString());
	}

	#endregion

	private void bannerTapped (object sender, EventArgs e)
	{    
		anim.SetTrigger("tapped");
	}

	public void LaunchCoinParticle()
	{
		part.SetActive(true);
		StartCoroutine(CoinSounds());
		
	}

	IEnumerator CoinSounds()
	{
		// Plays sound 0 twenty-five times, 0.02 s apart, which takes at least about 0.5 s because
		// each wait ends on a frame.
		for (int i = 0; i < 25; i++)
		{
			Singleton<SfxManager>.Instance.Play(0);
			yield return new WaitForSeconds(0.02f);
		}
	}
	
	public void StopBanner()
	{
		part.SetActive(false);
		gameObject.SetActive(false);
	}
}
