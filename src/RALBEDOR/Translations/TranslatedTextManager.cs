/*
 * Shows a TextMesh string chosen by the active language from an inspector array and refreshes it
 * whenever LanguageChanged fires. Reset fills every slot with the mesh's current text.
 */
using UnityEngine;

namespace RALBEDOR.Translations
{
    /// <summary>
    /// Basic structure for a Mesh Text that can change on a runtime change of languages.
    /// </summary>
    [System.Serializable]
    [RequireComponent(typeof(TextMesh))]
    [ExecuteInEditMode]
    public class TranslatedTextManager : MonoBehaviour
    {
        [SerializeField]
        public string[] texts;
        private TextMesh textMesh;

        void Awake()
        {
            TranslationsLanguages.LanguageChanged += SetValue;
            textMesh = GetComponent<TextMesh>();
            // Falls back to the first entry when there is no slot for the active language; for
            // example, two texts with language 2 show texts[0].
            if (texts.Length > TranslationsLanguages.ActiveLanguage)
            {
                textMesh.text = texts[TranslationsLanguages.ActiveLanguage];
            }
            else
            {
                textMesh.text = texts[0];
            }
        }

        private void OnDestroy()
        {
            TranslationsLanguages.LanguageChanged -= SetValue;
        }

        void Reset()
        {
            textMesh = GetComponent<TextMesh>();
            texts = new string[TranslationsLanguages.LanguagesCount];
            var languageNames = System.Enum.GetNames(typeof(TranslationsLanguages.Languages));
            for (int i = 0; i < languageNames.Length; i++)
            {
                texts[i] = textMesh.text;
            }
        }

        void SetValue(int value)
        {
            // Unlike Awake, there is no fallback here: a missing slot leaves the previous text
            // showing.
            if (texts.Length > TranslationsLanguages.ActiveLanguage)
            {
                textMesh.text = texts[TranslationsLanguages.ActiveLanguage];
            }
        }
    }
}
