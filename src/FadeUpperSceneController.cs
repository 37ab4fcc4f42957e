/*
 * Fades a menu screen in or out by setting the alpha of its child SpriteRenderers and TextMeshes,
 * driven by IsActive. Setting IsActive cancels any running fade and starts the other, which begins
 * from fully transparent or fully opaque. Unscaled time keeps fades running when Time.timeScale is
 * zero. Child Collider2Ds are off while hidden or fading out.
 */
using System.Collections;
using UnityEngine;

public class FadeUpperSceneController : MonoBehaviour {

    [SerializeField]
    private GameObject menuScreen;
    private bool isActive;
    [SerializeField]
    private float seconds = 1f;

    public bool IsActive
    {
        get { return isActive; }
        set
        {
            isActive = value;
            SetVisible(value);
        }
    }

    private void SetVisible(bool visible)
    {
        // Only one fade writes alpha at a time; reversing mid-fade restarts from the far end, e.g.
        // hiding at alpha 0.4 starts again from 1.
        StopAllCoroutines();
        if (visible)
        {
            StartCoroutine(BecomeVisible());
        }
        else
        {
            StartCoroutine(BecomeInvisible());
        }
    }

    private IEnumerator BecomeVisible()
    {
        // Activated before the lookups because GetComponentsInChildren skips inactive objects by
        // default.
        menuScreen.SetActive(true);
        var renderers = menuScreen.GetComponentsInChildren<SpriteRenderer>();
        var textRenderers = menuScreen.GetComponentsInChildren<TextMesh>();
        float fadeAlpha = 0;
        // animate the visibility
        while (fadeAlpha != 1f)
        {
            // Each step is unscaledDeltaTime / seconds, and MoveTowards never passes its target,
            // so alpha reaches exactly 1 and the loop stops.
            fadeAlpha = Mathf.MoveTowards(fadeAlpha, 1f, Time.unscaledDeltaTime * (1 / seconds));

            foreach (var renderer in renderers)
            {
                var color = renderer.color;
                color.a = fadeAlpha;
                renderer.color = color;
            }
            foreach (var renderer in textRenderers)
            {
                var color = renderer.color;
                color.a = fadeAlpha;
                renderer.color = color;
            }
            yield return null;
        }
        // Enabled only once fully opaque, so the menu can't be tapped while fading in.
        var colliders = menuScreen.GetComponentsInChildren<Collider2D>();
        foreach (var item in colliders)
        {
            item.enabled = true;
        }
        yield return null;
    }

    private IEnumerator BecomeInvisible()
    {
        var renderers = menuScreen.GetComponentsInChildren<SpriteRenderer>();
        var textRenderers = menuScreen.GetComponentsInChildren<TextMesh>();

        float fadeAlpha = 1;
        // Switched off before fading so a disappearing menu takes no input.
        var colliders = menuScreen.GetComponentsInChildren<Collider2D>();
        foreach (var item in colliders)
        {
            item.enabled = false;
        }
        while (fadeAlpha != 0f)
        {
            fadeAlpha = Mathf.MoveTowards(fadeAlpha, 0f, Time.unscaledDeltaTime * (1 / seconds));
            foreach (var renderer in renderers)
            {
                var color = renderer.color;
                color.a = fadeAlpha;
                renderer.color = color;
            }
            foreach (var renderer in textRenderers)
            {
                var color = renderer.color;
                color.a = fadeAlpha;
                renderer.color = color;
            }
            yield return null;
        }
        // Deactivated only after alpha reaches 0.
        menuScreen.SetActive(false);
        yield return null;
    }
}
