/*
 * Calls GameCenterManager.AwakeManager, loads the RALBEDOR/config resource and initializes
 * Facebook; once init calls back, calls GameCenterManager.Authenticate and loads MainMenu two
 * seconds later.
 */
using UnityEngine;
using System.Collections;

public class RALBEDORInitializer : MonoBehaviour
{

	[SerializeField]
	private string	UnityAdsAndroidID;

	[SerializeField]
	private string	UnityAdsIosID;

	private void Awake()
	{
		GameCenterManager.AwakeManager();
		
		Resources.Load("RALBEDOR/config");
		
		Facebook.Unity.FB.Init(FBEnd);
	}

	void FBEnd()
	{
		StartCoroutine(ChangeScene(2));
	}

	IEnumerator ChangeScene(int seconds)
	{
		GameCenterManager.Authenticate();
		
		yield return new WaitForSeconds(seconds);
		
		Application.LoadLevel("MainMenu");
	}
}
