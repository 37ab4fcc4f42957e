/*
 * Swaps a SpriteRenderer's sprite by language, using an inspector array indexed by language
 * number. Awake subscribes SetValue to language changes and applies the current entry, and
 * OnDestroy unsubscribes. Reset sizes the array to the language count and fills each slot with the
 * renderer's current sprite. OnValidate renames each assigned sprite after its language and
 * texture.
 */
using UnityEngine;

namespace RALBEDOR.Translations
{
    /// <summary>
    /// Basic structure for a Sprite that can change on a runtime change of languages.
    /// </summary>
    [ExecuteInEditMode]
    [RequireComponent(typeof(SpriteRenderer))]
    public class TranslatedSpriteManager : MonoBehaviour
    {
        public Sprite[] sprites;
        SpriteRenderer spriteRenderer;

        private void Awake()
        {
            TranslationsLanguages.LanguageChanged += SetValue;
            spriteRenderer = GetComponent<SpriteRenderer>();
            // When the array has no slot for the active language, the renderer keeps its current
            // sprite.
            if (sprites.Length > TranslationsLanguages.ActiveLanguage)
            {
                spriteRenderer.sprite = sprites[TranslationsLanguages.ActiveLanguage];
            }
        }

        private void OnDestroy()
        {
            TranslationsLanguages.LanguageChanged -= SetValue;
        }

        void Reset()
        {
            spriteRenderer = GetComponent<SpriteRenderer>();
            sprites = new Sprite[TranslationsLanguages.LanguagesCount];
            var languageNames = System.Enum.GetNames(typeof(TranslationsLanguages.Languages));
            if (spriteRenderer.sprite)
            {
                for (int i = 0; i < languageNames.Length; i++)
                {
                    sprites[i] = spriteRenderer.sprite;
                    // Every slot references the same sprite, so each pass renames that one object
                    // and the last language's name is what remains.
                    sprites[i].name = languageNames[i] + " " + sprites[i].texture.name;
                }
            }
        }


        /// <summary>
        /// Relabels each sprite by its language; empty and missing slots are skipped.
        /// </summary>
        private void OnValidate()
        {
            var languageNames = System.Enum.GetNames(typeof(TranslationsLanguages.Languages));
            for (int i = 0; i < languageNames.Length && i < sprites.Length; i++)
            {
                if (sprites[i])
                    sprites[i].name = languageNames[i] + " " + sprites[i].texture.name;
            }
        }

        void SetValue(int value)
        {
            // Ignores the event argument and reads the active language directly.
            if (sprites.Length > TranslationsLanguages.ActiveLanguage)
            {
                spriteRenderer.sprite = sprites[TranslationsLanguages.ActiveLanguage];
            }
        }
    }
}
