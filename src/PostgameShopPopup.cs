/*
 * Hides every listed object while this popup is enabled and reactivates them all when it is
 * disabled.
 */
using UnityEngine;
using UnityEngine.UI;
using RALBEDOR;
using RALBEDOR.Translations;

public class PostgameShopPopup : MonoBehaviour {
	[SerializeField]
	private GameObject[] elementsToClose;

	private void OnEnable()
	{
		foreach(GameObject go in elementsToClose)
		{
			go.SetActive(false);
		}
	}

	private void OnDisable()
	{
		foreach(GameObject go in elementsToClose)
		{
			go.SetActive(true);
		}
	}
}
