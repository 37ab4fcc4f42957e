/*
 * Opens the configured url in the platform's handler when this object is tapped.
 */
using System;

using UnityEngine;
using TouchScript.Gestures;

[RequireComponent(typeof(TapGesture))]
public class OpenUrlOnClick : MonoBehaviour {

    [SerializeField]
    private string url = string.Empty;

    /// <summary>
    /// The handler is attached only while enabled, so a disabled component opens nothing.
    /// </summary>
    private void OnEnable() {
        GetComponent<TapGesture>().Tapped += OpenUrl;
    }
    private void OnDisable() {
        GetComponent<TapGesture>().Tapped -= OpenUrl;
    }

    private void OpenUrl(object sender, EventArgs e) {
        Application.OpenURL(url);
    }
}
