/*
 * Shows a sign-in button only when Google Play services are in use, setting its sprite; otherwise
 * the object deactivates itself. A click starts authentication when signed out, or opens the popup
 * when signed in.
 */
using UnityEngine;

public class GameCenterButton : MonoBehaviour {

    [SerializeField]
    Sprite googleBtn;
    [SerializeField]
    Sprite appleBtn;
    [SerializeField]
    GameObject gpgPopup;

    void OnEnable()
    {
        if (GameCenterManager.UsingGooglePlayServices)
        {
            GetComponent<UnityEngine.UI.Image>().sprite = googleBtn;
        }
        else
            gameObject.SetActive(false);
    }

    public void ButtonClicked()
    {
        if (GameCenterManager.SignedIn == false)
        {
            GameCenterManager.Authenticate();
        }
        else
        {
            gpgPopup.SetActive(true);
        }
    }
}
