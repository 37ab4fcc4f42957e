/*
 * Toggles a panel (toScale) and a row of child items between hidden at zero scale and shown at
 * full scale each time this object's tap gesture is recognized, and swaps in overSprite while the
 * object is pressed. The retractVisible flag records which way the next toggle goes and flips only
 * once an animation finishes. When opening, a partner that is already open is told to close at the
 * same time.
 */
using System;
using System.Collections;

using UnityEngine;

using TouchScript.Gestures;

[RequireComponent(typeof(TapGesture))]
[RequireComponent(typeof(ReleaseGesture))]
[RequireComponent(typeof(PressGesture))]
public class OnReleaseScale : MonoBehaviour {

    [SerializeField]
    private Transform toScale;

    MetaGesture gesture;
    [SerializeField]
    ReleaseGesture[] childrenReleases;
    [SerializeField]
    OnReleaseScale checkPartner;

    Sprite originalSprite;
    [SerializeField]
    Sprite overSprite;

    [SerializeField]
    float totalAnimTime = 0.15f;

    bool retractVisible;

    void Start () {
        // Kept so a release can restore the sprite that was showing before a press.
        originalSprite = (GetComponent<Renderer>() as SpriteRenderer).sprite;
        // Everything starts hidden, and child gestures start disabled so invisible items cannot be
        // released.
        toScale.localScale = Vector3.zero;
        foreach (ReleaseGesture gesture in childrenReleases) {
            gesture.transform.parent.localScale = Vector3.zero;
        }
        EnableGesturesOnChildren(false);
        GetComponent<PressGesture> ().Pressed += HandlePressed;
        GetComponent<ReleaseGesture> ().Released += HandleReleased;

        GetComponent<TapGesture> ().StateChanged += TapHandleStateChanged;
    }

    void HandleReleased(object sender, EventArgs e) {
        if (overSprite != null) {
            (GetComponent<Renderer>() as SpriteRenderer).sprite = originalSprite;
        }
    }

    void HandlePressed(object sender, EventArgs e) {
        if (overSprite != null) {
            (GetComponent<Renderer>() as SpriteRenderer).sprite = overSprite;
        }
    }

    void TapHandleStateChanged(object sender, GestureStateChangeEventArgs e) {
        if (e.State == Gesture.GestureState.Recognized) {
            StartCoroutine(Scale());
        }
    }

    void OnMouseEnter() {
    }

    void OnMouseExit() {
    }

    private void EnableGesturesOnChildren(bool enable) {
        for (int i = 0; i < childrenReleases.Length; ++i) {
            if (childrenReleases[i]) {
                childrenReleases[i].enabled = enable;
            }
        }
    }

    void HandleStateChanged(object sender, GestureStateChangeEventArgs e) {
        if (e.State == Gesture.GestureState.Began && overSprite != null) {
            (GetComponent<Renderer>() as SpriteRenderer).sprite = overSprite;
        }

        if (e.State == Gesture.GestureState.Ended && overSprite != null) {
            (GetComponent<Renderer>() as SpriteRenderer).sprite = originalSprite;
        }
    }

    IEnumerator Scale() {
        // Turning the collider off for the whole animation keeps further taps from starting an
        // overlapping Scale run.
        GetComponent<Collider2D>().enabled = false;
        if (!retractVisible) {
            if (checkPartner && checkPartner.retractVisible) {
                // Not yielded, so the partner closes while this panel opens.
                StartCoroutine(checkPartner.Scale());
            }
            yield return StartCoroutine(Auto.ScaleTo(toScale, Vector3.one, totalAnimTime * 2f, EaseType.BackOut));
            for (int i = 0; i < childrenReleases.Length; ++i) {
                // With the default 0.15 and three children, animTime is 0.05 and the waits of 0,
                // 0.05 and 0.1 add up, so the children start at 0, 0.05 and 0.15 seconds. With no
                // children the loop never runs.
                float animTime = totalAnimTime / childrenReleases.Length;
                yield return new WaitForSeconds(i * animTime);
                StartCoroutine(Auto.ScaleTo(childrenReleases[i].transform.parent, Vector3.one, animTime, EaseType.CubeOut));
            }
            // Only the last child's growth is still running here, so child gestures turn on as it
            // starts.
            EnableGesturesOnChildren(true);
        } else {
            // Children stop taking input before they shrink, then the panel shrinks after them.
            EnableGesturesOnChildren(false);
            for (int i = 0; i < childrenReleases.Length; ++i) {
                float animTime = totalAnimTime / childrenReleases.Length;
                yield return new WaitForSeconds(i * animTime);
                StartCoroutine(Auto.ScaleTo(childrenReleases[i].transform.parent, Vector3.zero, animTime, EaseType.CubeIn));
            }
            yield return StartCoroutine(Auto.ScaleTo(toScale, Vector3.zero, totalAnimTime * 2f, EaseType.BackIn));
        }
        // One extra frame passes before the collider takes taps again.
        yield return null;
        GetComponent<Collider2D>().enabled = true;
        retractVisible = !retractVisible;

    }

    /// <summary>
    /// Removes the handlers that Start added.
    /// </summary>
    private void OnDestroy() {
        GetComponent<PressGesture>().Pressed -= HandlePressed;
        GetComponent<ReleaseGesture>().Released -= HandleReleased;
        GetComponent<TapGesture>().StateChanged -= TapHandleStateChanged;
    }

}
