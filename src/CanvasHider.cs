/*
 * Hides the listed canvas groups while this component is enabled by setting their alpha to zero,
 * and shows them at full alpha when it is disabled.
 */
using UnityEngine;

public class CanvasHider : MonoBehaviour {

    [SerializeField]
    private CanvasGroup[] canvases;

    void OnEnable()
    {
        for (int i = 0; i < canvases.Length; i++)
        {
            canvases[i].alpha = 0;
        }
    }

    void OnDisable()
    {
        for (int i = 0; i < canvases.Length; i++)
        {
            canvases[i].alpha = 1;
        }
    }
}
