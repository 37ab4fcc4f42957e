/*
 * Public methods that each start analytics coroutines from CydenexAnalytics or
 * GameSpecificAnalytics, using the inspector fields or fixed sample values. The three connect
 * senders first store the matching user ID in RalbedorData and save it. These senders, plus the
 * ad-feedback and item-purchase senders, also report a button click with IDs 101 to 105. All
 * coroutines run on this component, so Unity stops them if its GameObject is deactivated or
 * destroyed.
 */
using UnityEngine;
using UnityEngine.UI;

public class CydenexAnalyticsDebugger : MonoBehaviour {
	public string facebookId;
	public string googleId;
	public string appleId;
	public int itemID;
	public int score;
	public Text item;
	public Text inapp;
	public Text ads;
	public int rankingPage = 1;

	public void SendDummyFBData() {
		// The Facebook ID is written and saved before the connect request starts; the name, email,
		// age and gender passed to it are fixed samples.
		ApplicationModel.RalbedorData.facebookUserId = facebookId;
		ApplicationModel.SaveRalbedorData ();
		StartCoroutine (CydenexAnalytics.SendFacebookConnect ("Usuário do Facebook", "contato@example.com", "27", "F"));
		StartCoroutine (CydenexAnalytics.SendButtonClick (101));
	}

	public void SendDummyGoogleData() {
		// Same pattern as the Facebook sender, using googleId and button ID 102.
		ApplicationModel.RalbedorData.googleUserId = googleId;
		ApplicationModel.SaveRalbedorData ();
		StartCoroutine (CydenexAnalytics.SendGoogleConnect ());
		StartCoroutine (CydenexAnalytics.SendButtonClick (102));
	}

	public void SendDummyAppleData() {
		// Same pattern again, using appleId and button ID 103.
		ApplicationModel.RalbedorData.appleUserId = appleId;
		ApplicationModel.SaveRalbedorData ();
		StartCoroutine (CydenexAnalytics.SendAppleConnect ());
		StartCoroutine (CydenexAnalytics.SendButtonClick (103));
	}

	public void SendDummyAdFeedback() {
		// Sends a fixed sample ad feedback with the value 3 and the label "Skipped".
		StartCoroutine(CydenexAnalytics.SendAdFeedback(3, "Skipped"));
		StartCoroutine (CydenexAnalytics.SendButtonClick (104));
	}

	public void SendDummyItemPurchase() {
		StartCoroutine(CydenexAnalytics.SendItemPurchase(itemID, 1));
		StartCoroutine (CydenexAnalytics.SendButtonClick (105));
	}

	public void SendDummyItemUse() {
		// Uses the same itemID field as the purchase sender, but reports no button click.
		StartCoroutine(CydenexAnalytics.SendItemUse(itemID));
	}

	public void SendDummyInAppPurchase() {
		// The transaction string and price text are fixed sample values.
		StartCoroutine(CydenexAnalytics.SendInAppPurchase(itemID, 1, "1283918329", "R$ 12,00"));
	}

	public void SendDummyGameplay() {
		StartCoroutine(CydenexAnalytics.SendGameplay());
	}

	public void SendDummyScore() {
		StartCoroutine(CydenexAnalytics.SendScore(score));
	}

	public void RetrieveRanking() {
		// rankingPage starts at 1 and can be changed in the inspector.
		StartCoroutine (CydenexAnalytics.GetRanking (rankingPage));
	}

	public void ShowAd() {
	}



	//Game Specific Analytics

	public void SendDummyGameplayStart() {
		// The four game-specific senders pass fixed sample numbers.
		StartCoroutine (GameSpecificAnalytics.SendGameplayStart (1, 0, 2, 2, 13));
	}

	public void SendDummyGameplayResult() {
		StartCoroutine (GameSpecificAnalytics.SendGameplayResult (2000, 130, 10));
	}

	public void SendDummyGameplayPowerup() {
		StartCoroutine (GameSpecificAnalytics.SendGameplayPowerup (4, true, 2000));
	}

	public void SendDummyGameplayEnemy() {
		StartCoroutine (GameSpecificAnalytics.SendGameplayEnemy (1, false, 2000));
	}

	public void Start() {
		Resources.Load("RALBEDOR/config");
	}
}
