/*
 * Shows a series of sprite pages one at a time, fading the current page in and the others out.
 * Next advances, and on the last page it closes the screen through the controller, as Close does.
 * Enabling the screen resets every page to transparent and returns to page 0.
 */
using System.Collections;
using System.Collections.Generic;

using System;

using UnityEngine;
using TouchScript.Gestures;

public class PagesMenuScreen : MonoBehaviour {

    [SerializeField]
    protected FadeUpperSceneController controller;

    [SerializeField]
    protected TapGesture btnNextPage;
    [SerializeField]
    protected TapGesture btnClose;

    protected int page;
    /// <summary>
    /// Each set starts one fade coroutine per page: a fade in for the selected index and a fade out
    /// for all others.
    /// </summary>
    protected int Page {
        get {
            return page;
        }
        set {
            page = value;
            for (int i = 0; i < Pages.Length; ++i) {
                SetVisible(Pages[i], i == value);
            }
        }
    }

    [SerializeField]
    protected SpriteRenderer[] Pages;
    [SerializeField]
    protected float PageFadeTime = 0.25f;

    /// <summary>
    /// Hooked once in Awake rather than OnEnable, so the handlers stay attached when the screen is
    /// disabled and enabled again.
    /// </summary>
    private void Awake() {
        if (btnNextPage) {
            btnNextPage.Tapped += btnNextPage_Click;
        }
        if (btnClose) {
            btnClose.Tapped += btnClose_Click;
        }
    }

    void OnEnable () {
        foreach (SpriteRenderer sp in Pages) {
            Color c = sp.color;
            c.a = 0;
            sp.color = c;
        }
        Page = 0;
    }

    protected virtual void btnNextPage_Click(object sender, EventArgs e) {
        // With three pages, a tap on page 2 closes the screen instead of moving to page 3.
        if (Page >= Pages.Length - 1) {
            controller.IsActive = false;
        } else {
            ++Page;
        }
    }

    protected virtual void btnClose_Click(object sender, EventArgs e) {
        controller.IsActive = false;
    }

    protected void SetVisible(SpriteRenderer spriteRenderer, bool visible) {
        if (visible) {
            StartCoroutine(BecomeVisible(spriteRenderer));
        } else {
            StartCoroutine(BecomeInvisible(spriteRenderer));
        }
    }

    protected IEnumerator BecomeVisible(SpriteRenderer renderer) {
        renderer.gameObject.SetActive(true);
        float fadeAlpha = renderer.color.a;
        while (fadeAlpha != 1) {
            // Alpha changes by 1/PageFadeTime per second, so the default 0.25 takes a full fade in
            // 0.25 seconds. MoveTowards lands exactly on the target, which lets the != test end
            // the loop.
            fadeAlpha = Mathf.MoveTowards(fadeAlpha, 1, Time.deltaTime * (1 / PageFadeTime));
            Color c = renderer.color;
            c.a = fadeAlpha;
            renderer.color = c;
            yield return null;
        }
        yield return null;
    }
    
    protected IEnumerator BecomeInvisible(SpriteRenderer renderer) {
        float fadeAlpha = renderer.color.a;
        while (fadeAlpha != 0) {
            fadeAlpha = Mathf.MoveTowards(fadeAlpha, 0, Time.deltaTime * (1 / PageFadeTime));
            Color c = renderer.color;
            c.a = fadeAlpha;
            renderer.color = c;
            yield return null;
        }
        // A page already at alpha 0 skips the loop and is deactivated at once.
        renderer.gameObject.SetActive(false);
        yield return null;
    }


}
