/*
 * Base for components that reload content by resource id: Start subscribes Load to language
 * changes and then loads once for the active language. OnDestroy removes that subscription again.
 */
using UnityEngine;
using System.Xml.XPath;
using System.Xml.Serialization;

namespace RALBEDOR.Translations
{
    /// <summary>
    /// Basic structure for a translated script
    /// </summary>
    public abstract class Resource : MonoBehaviour
    {
        /// <summary>
        /// Starts at -1 so the first Load sees a language mismatch and loads.
        /// </summary>
        protected int lastLanguage = -1;

		[Header("Resource file Id")]
		[SerializeField]
		protected int id;

		protected abstract void Awake();

		void Start()
		{
			TranslationsLanguages.LanguageChanged += Load;
			Load(TranslationsLanguages.ActiveLanguage);
		}

		private void OnDestroy()
		{
			TranslationsLanguages.LanguageChanged -= Load;
		}

		protected abstract void Load(int language);
	}
}
