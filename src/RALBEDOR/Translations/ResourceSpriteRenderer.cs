using UnityEngine;
using UnityEngine.UI;

namespace RALBEDOR.Translations
{
    /// <summary>
    /// Sprite Renderer resource. Definee the id of the image in the resources file and the script will change the image depending of the actual language.
    /// </summary>
    [ExecuteInEditMode]
    [RequireComponent(typeof(SpriteRenderer))]
    public class ResourceSpriteRenderer : ResourceSprite
    {
        private SpriteRenderer spriteRenderer;
        
        protected override void Awake()
        {
            // Starting equal to id keeps OnValidate from reloading until the id is edited in the
            // inspector.
            lastId = id;
            spriteRenderer = GetComponent<SpriteRenderer>();
        }

        void OnValidate()
        {
            if (spriteRenderer == null)
            {
                spriteRenderer = GetComponent<SpriteRenderer>();
            }
            // Only outside play mode. -2 forces a reload even when the active language is the
            // same.
            if (!Application.isPlaying && lastId != id)
            {
                Load(-2);
            }
        }

        protected override void UpdateResource()
        {
            // A null sprite means nothing was found at the translated path. The renderer is then
            // cleared and an error is logged.
            if (originalSprite != null)
            {
                spriteRenderer.sprite = originalSprite;
            }
            else
            {
                Debug.LogError("Image does not exist. Insert the correct image path in the resources file." + "\n\n", this);
                spriteRenderer.sprite = null;
            }
        }
    }
}
