using UnityEngine;
using UnityEngine.UI;

namespace RALBEDOR.Translations
{
    /// <summary>
    /// UI text resource. Definee the id of the text in the resources file and the script will change the text depending of the actual language. It's also possible to put it in a mask to change the variables around with scripts.
    /// </summary>
    [RequireComponent(typeof(Text))]
    [ExecuteInEditMode]
    public class ResourceText : Resource
	{
		Text text;
		/// <summary>
		/// Serialized, so it holds the last loaded translation. It may contain {0}-style
		/// placeholders for string.Format.
		/// </summary>
		[SerializeField]
		string originalText;
		object[] textVariables;
		
		protected override void Awake()
		{
			text = GetComponent<Text>();
		}

		void OnValidate()
		{
			if (text == null)
			{
				text = GetComponent<Text>();
			}
			// -1 forces a reload on every inspector change.
			Load(-1);
		}

		protected override void Load(int language)
		{
			// -1 forces a reload. Otherwise it reloads only when the text is empty or the language
			// changed since the last load.
			if (language == -1 || string.IsNullOrEmpty(originalText) || lastLanguage != TranslationsLanguages.ActiveLanguage)
			{
				originalText = ResourcesManager.GetString(id).ToString();
				lastLanguage = TranslationsLanguages.ActiveLanguage;
				UpdateText();
			}
		}

        /// <summary>
        /// The Text Scripts use Mask strings to make rich Interface Text.
        /// Initiate Variables feed the text mask with object variables.
        /// The Variables Object array must be the same size as the mask string variables count.
        /// </summary>
        /// <param name="args"></param>
		void InitiateVariables(params object[] args)
		{
			textVariables = args;
			UpdateText();
		}

        /// <summary>
        /// Updates the variable that is going to be feed to the text mask
        /// </summary>
        /// <param name="index"></param>
        /// <param name="variable"></param>
		void UpdateVariable(int index, object variable)
		{
			// This does not refresh the label. The new value appears on the next UpdateText, from
			// InitiateVariables or a language change.
			if (textVariables == null)
			{
				Debug.LogError("Initiate the variables with InitiateVariables()");
				return;
			}

			if (index >= textVariables.Length)
			{
				Debug.LogError("The text mask don't have sufficient lenght");
				return;
			}

			textVariables[index] = variable;
		}

		void UpdateText()
		{
			if ((textVariables == null || textVariables.Length == 0))
			{
				text.text = originalText;
			}
			else
			{
				// For example, "Coins: {0}" with 50 becomes "Coins: 50". Fewer arguments than
				// placeholders throws a FormatException.
				text.text = string.Format(originalText, textVariables);
			}
		}
	}
}
