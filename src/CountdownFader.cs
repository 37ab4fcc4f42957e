/*
 * Fades the sprite in each time the object is enabled, keeping the renderer hidden for the first
 * 0.1 seconds after the alpha animation starts.
 */
using System.Collections;
using UnityEngine;

public class CountdownFader : MonoBehaviour
{
    SpriteRenderer spriteRenderer;

    void Awake()
    {
        spriteRenderer = GetComponent<SpriteRenderer>();    
    }

    void OnEnable()
    {
        spriteRenderer.enabled = false;

        StartCoroutine(FadeAnim());
    }

    IEnumerator FadeAnim()
    {
        StartCoroutine(AnimationHelper.AlphaAnimation(spriteRenderer, 0, 1, 0.6f, 0, null));
        yield return new WaitForSeconds(0.1f);
        
        spriteRenderer.enabled = true;
        
        yield return null;
    }
}
