/*
 * Opens the Facebook invite flow from a button click. A logged-out user is sent through the
 * connect popup, and a logged-in one gets the invite window.
 */
using System;
using System.Collections.Generic;
using Facebook.Unity ;  
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;


[RequireComponent(typeof(Button))]
public class FbInviteButton : MonoBehaviour, IPointerClickHandler
{
    [SerializeField]
    private FBConnectPopup facebookWindow ; 
    #region Button

    void Start()
    {
        // With no login and no connect popup to log in through, the button has nothing to offer,
        // so it hides itself.
        if (!FB.IsLoggedIn && !facebookWindow)
        {
            gameObject.SetActive(false);
            return;
        }
    }
    public void OnPointerClick(PointerEventData eventData)
    {
        if(GetComponent<Selectable>().interactable == false) return;

        if (!FB.IsLoggedIn)// Login through the Connect popup.
        {
            facebookWindow.EnabledFromInvite(this) ; 
        }
        // Else, straight show the invite popup.
        else
        {
            FbInviteWindow.Show();
        }
    }
    #endregion
    #region Other
    public void Invite()
    {
        string message = "Venha jogar também!" ;

        // This filter limits the request's recipients to friends who don't use the app yet.
        var filters = new List<object> { "app_non_users" };

        FB.AppRequest(message, null, filters, null, null, string.Empty, string.Empty, LogCallback);
    }

    private void LogCallback(IAppRequestResult result)
    {
        if(result != null && !String.IsNullOrEmpty(result.Error))
        {
            Debug.LogWarning(result.Error);
        }

        Debug.Log(result.RawResult);
    }
    #endregion
}
