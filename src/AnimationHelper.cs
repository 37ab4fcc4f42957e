/*
 * Coroutine helpers that move or scale a GameObject, fade a sprite's alpha, count a TextMesh
 * number, or flash a renderer or material color, each run through StartCoroutine on a
 * MonoBehaviour. The tweens wait first, then Lerp each frame by currentTime / timer, then call the
 * optional callback.
 */
using UnityEngine;
using System.Collections;
using System;

public static class AnimationHelper
{
    public static IEnumerator PositionAnimation(GameObject go, Vector3 startValue, Vector3 endValue, float timer, float waitSeconds = 0, Action callback = null)
    {
        float currentTime = 0;
        yield return new WaitForSeconds(waitSeconds);

        // A do-while writes at least one frame even when timer is zero; time is added before the
        // Lerp, so the first frame is already past startValue.
        do
        {
            currentTime += Time.deltaTime;
            // Lerp clamps its fraction to 0..1, so the overshooting last frame lands exactly on
            // endValue: timer 1 with 0.3 s frames gives 0.3, 0.6, 0.9, then 1.2 clamped to 1.
            go.transform.position = new Vector3(
                    Mathf.Lerp(startValue.x, endValue.x, currentTime / timer),
                    Mathf.Lerp(startValue.y, endValue.y, currentTime / timer),
                    Mathf.Lerp(startValue.z, endValue.z, currentTime / timer));
            yield return null;
        } while (currentTime < timer);
        if (callback != null)
        {
            callback();
        }
        yield return null;
    }

    public static IEnumerator ScaleAnimation(GameObject go, Vector3 startValue, Vector3 endValue, float timer, float waitSeconds = 0, Action callback = null)
    {
        float currentTime = 0;
        yield return new WaitForSeconds(waitSeconds);

        do
        {
            currentTime += Time.deltaTime;
            go.transform.localScale = new Vector3(
                    Mathf.Lerp(startValue.x, endValue.x, currentTime / timer),
                    Mathf.Lerp(startValue.y, endValue.y, currentTime / timer),
                    Mathf.Lerp(startValue.z, endValue.z, currentTime / timer));
            yield return null;
        } while (currentTime < timer);
        if (callback != null)
        {
            callback();
        }
        yield return null;
    }


    public static IEnumerator AlphaAnimation(SpriteRenderer renderer, float startValue, float endValue, float timer, float waitSeconds = 0, Action callback = null)
    {
        float currentTime = 0;
        yield return new WaitForSeconds(waitSeconds);

        do
        {
            currentTime += Time.deltaTime;

            // Color is a struct, so it is copied, given the new alpha and assigned back with RGB
            // unchanged.
            Color color = renderer.color;
            color.a = Mathf.Lerp(startValue, endValue, currentTime / timer);
            renderer.color = color;

            yield return null;
        } while (currentTime < timer);
        if (callback != null)
        {
            callback();
        }
        yield return null;
    }

    public static IEnumerator AnimateTextValue(TextMesh text, int startValue, int endValue, float timer)
    {
        float currentTime = 0;
        do
        {
            currentTime += Time.deltaTime;
            // The cast truncates: counting 0 to 100 over 2 s shows 25 at 0.5 s, and 100 appears
            // only on the clamped last frame.
            text.text = ((int)Mathf.Lerp(startValue, endValue, currentTime / timer)).ToString();
            yield return null;
        } while (currentTime < timer);
        yield return null;
    }

    public static IEnumerator Blink(this Renderer renderer, float blinkTime, int blinksPerSecond)
    {
        // blinkTime 2 with blinksPerSecond 4 gives a 0.25 s interval: eight cycles, each 0.125 s
        // off then 0.125 s on.
        float blinkInterval = 1f / blinksPerSecond;

        float t = 0;
        // Whole cycles are counted, so blinkTime 0.5 at 3 per second runs 2 cycles, about 0.67 s.
        while (t < blinkTime)
        {
            renderer.enabled = false;
            yield return new WaitForSeconds(blinkInterval / 2f);
            renderer.enabled = true;
            yield return new WaitForSeconds(blinkInterval / 2f);
            t += blinkInterval;
        }
        renderer.enabled = true;
    }

    public static IEnumerator ColorBlink(this Material material, Color blinkColor, Color endColor, float blinkTime, int blinksPerSecond)
    {
        float blinkInterval = 1f / blinksPerSecond;

        // Captured once and restored between flashes, but the material ends on endColor.
        Color mainColor = material.color;

        float t = 0;
        while (t < blinkTime)
        {
            material.color = blinkColor;
            yield return new WaitForSeconds(blinkInterval / 2f);
            material.color = mainColor;
            yield return new WaitForSeconds(blinkInterval / 2f);
            t += blinkInterval;
        }
        material.color = endColor;
    }
}
