/*
 * Sets the Button clickable from ApplicationModel.internetEstablished on each enable.
 */
using UnityEngine;
using UnityEngine.UI;

public class ButtonHider : MonoBehaviour {

	void OnEnable () 
	{
		gameObject.GetComponent<Button>().interactable = ApplicationModel.internetEstablished;
	}
}
