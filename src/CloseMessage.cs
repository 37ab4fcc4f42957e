/*
 * Closes a message panel when its close button is tapped, through the fading controller if one is
 * assigned, otherwise by deactivating this GameObject at once.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using TouchScript.Gestures;

public class CloseMessage : MonoBehaviour
{
    [SerializeField]
    TapGesture btnClose;

    [SerializeField]
    FadeUpperSceneController controller;

    private void OnEnable()
    {
        btnClose.Tapped += btnClose_Tapped;
    }

    private void OnDisable()
    {
        btnClose.Tapped -= btnClose_Tapped;
    }

    private void btnClose_Tapped(object sender, EventArgs e)
    {
        if (controller != null)
        {
            controller.IsActive = false;
        }
        else
        {
            gameObject.SetActive(false);
        }
    }
}
