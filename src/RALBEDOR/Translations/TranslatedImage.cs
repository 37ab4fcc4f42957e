using UnityEngine;
using UnityEngine.UI;

namespace RALBEDOR.Translations
{
    /// <summary>
    /// Basic structure for a Image that can change on a runtime change of languages. It's not optmized, you shouldn't use it on a object that you don't use a lot.
    /// </summary>
    [ExecuteInEditMode]
    [RequireComponent(typeof(Image))]
    public class TranslatedImage : MonoBehaviour
    {
        /// <summary>
        /// One sprite per language, indexed by the language number.
        /// </summary>
        public Sprite[] sprites;
        Image image;

        private void Awake()
        {
            TranslationsLanguages.LanguageChanged += SetValue;
            image = GetComponent<Image>();
            // With no sprite for the active language, the current sprite is left unchanged.
            if (sprites.Length > TranslationsLanguages.ActiveLanguage)
            {
                image.sprite = sprites[TranslationsLanguages.ActiveLanguage];
            }
        }

        private void OnDestroy()
        {
            TranslationsLanguages.LanguageChanged -= SetValue;
        }

        /// <summary>
        /// Runs in the editor. It sizes the array to LanguagesCount and puts the current sprite in
        /// every slot, so all slots hold the same Sprite object.
        /// </summary>
        void Reset()
        {
            image = GetComponent<Image>();
            sprites = new Sprite[TranslationsLanguages.LanguagesCount];
            var languageNames = System.Enum.GetNames(typeof(TranslationsLanguages.Languages));
            if (image.sprite)
            {
                for (int i = 0; i < languageNames.Length; i++)
                {
                    sprites[i] = image.sprite;
                    sprites[i].name = languageNames[i] + " " + sprites[i].texture.name;
                }
            }
        }

        /// <summary>
        /// Labels each sprite as "&lt;language&gt; &lt;texture&gt;"; empty and missing slots are
        /// skipped.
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

        /// <summary>
        /// The argument is ignored. The active language is read directly.
        /// </summary>
        void SetValue(int value)
        {
            if (sprites.Length > TranslationsLanguages.ActiveLanguage)
            {
                image.sprite = sprites[TranslationsLanguages.ActiveLanguage];
            }
        }

    }
}
