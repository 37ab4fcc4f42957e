/*
 * Shows a partner ad: ShowPopup builds a sprite from ApplicationModel.PartnerAdPictureData and
 * activates popChild. Yes opens the store link of the ad at LastPartnerAdShown; no or Escape hides
 * popChild. Only the child is toggled, so this component stays enabled and keeps its listeners.
 */
using UnityEngine;
using UnityEngine.UI;
using RALBEDOR;
using RALBEDOR.Translations;

public class PartnerAdPopup : MonoBehaviour {
	[SerializeField]
	private GameObject popChild;
	[SerializeField]
	private Button yesBtn;
	[SerializeField]
	private Button noBtn;
	[SerializeField]
	private Image adImage;

	private void OnEnable()
	{
		GetComponent<Canvas>().worldCamera = Camera.main;

		yesBtn.onClick.AddListener(() => OpenStoreURL());
		noBtn.onClick.AddListener(() => DismissPopup());
	}

	private void OnDisable()
	{
		yesBtn.onClick.RemoveAllListeners();
		noBtn.onClick.RemoveAllListeners();
	}

	public void ShowPopup()
	{
		// The sprite spans the whole texture with its pivot at the centre.
		adImage.sprite = Sprite.Create(ApplicationModel.PartnerAdPictureData, new Rect(Vector2.zero, new Vector2(ApplicationModel.PartnerAdPictureData.width, ApplicationModel.PartnerAdPictureData.height)), Vector2.one * .5f);
		
		popChild.SetActive(true);
	}

	private void DismissPopup()
	{
		popChild.SetActive(false);
	}

	private void OpenStoreURL()
	{
		StartCoroutine(CydenexAnalytics.SendItemPurchase(9, 1));

		//Attempting setting true
		ApplicationModel.RalbedorData.GameRated = true;
		// GameRated is set and saved before the store URL is opened.
		ApplicationModel.SaveRalbedorData();

		CydenexAnalytics.SendItemPurchase(9,1);

		Application.OpenURL(ApplicationModel.PartnersAds[ApplicationModel.LastPartnerAdShown].AndroidStoreURI);

		DismissPopup();
	}

	private void LateUpdate()
	{
		if (Input.GetKeyDown(KeyCode.Escape))
		{
			Debug.Log("Back Button pressed");
			DismissPopup();
		}
	}
}
