using UnityEngine;
using UnityEngine.UI;

namespace RALBEDOR.Translations
{
    /// <summary>
    /// Basic structure for a Mesh Text that can change on a runtime change of languages. It's not optmized, you shouldn't use it on a Js object that you don't use a lot.
    /// </summary>
    [System.Serializable]
    [ExecuteInEditMode]
	[RequireComponent(typeof(Text))]
	public class TranslatedText : MonoBehaviour
	{
		/// <summary>
		/// One string per language. At least one entry is required, because Awake falls back to the
		/// first.
		/// </summary>
		[SerializeField]
		public string[] texts;
		private Text text;

		void Awake()
		{
			TranslationsLanguages.LanguageChanged += SetValue;
			text = GetComponent<Text>();
			if (texts.Length > TranslationsLanguages.ActiveLanguage)
			{
				text.text = texts[TranslationsLanguages.ActiveLanguage];
			}
			else
			{
				// At startup, a missing language falls back to the first text.
				text.text = texts[0];
			}
		}

		private void OnDestroy()
		{
			TranslationsLanguages.LanguageChanged -= SetValue;
		}

		void Reset()
		{
			text = GetComponent<Text>();
			texts = new string[TranslationsLanguages.LanguagesCount];
			var languageNames = System.Enum.GetNames(typeof(TranslationsLanguages.Languages));
			for (int i = 0; i < languageNames.Length; i++)
			{
				texts[i] = text.text;
			}
		}

		/// <summary>
		/// Unlike Awake, a missing language here keeps the previous text.
		/// </summary>
		void SetValue(int value)
		{
			if (texts.Length > TranslationsLanguages.ActiveLanguage)
			{
				text.text = texts[TranslationsLanguages.ActiveLanguage];
			}
		}

	}
}
