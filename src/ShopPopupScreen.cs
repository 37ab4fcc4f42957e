/*
 * Closes a popup by deactivating its object when the close gesture is released.
 */
using UnityEngine;
using TouchScript.Gestures;

public class ShopPopupScreen : MonoBehaviour {
	#region GLOBALS

	[SerializeField] protected ReleaseGesture btnClose = null;
	#endregion

	#region UNITY_CALLS

	protected virtual void OnEnable() {
		// The handler is added on enable and removed on disable, so a hidden popup keeps no
		// subscription.
		btnClose.Released += ClosePopup;
	}

	protected virtual void OnDisable() {
		btnClose.Released -= ClosePopup;
	}
	#endregion

	#region POP_METHODS

	protected virtual void ClosePopup(object sender, System.EventArgs e) {
		gameObject.SetActive(false);
	}
	#endregion
}
