namespace RALBEDOR.Translations
{
    /// <summary>
    /// The languages of the translations file, in the order of its LANGUAGES lists, and the one in
    /// use, which starts from the saved SaveData.Language.
    /// </summary>
    public static class TranslationsLanguages
    {
        public enum Languages
        {
            English,
            Portuguese,
            Spanish,
        }

        public static readonly int LanguagesCount = System.Enum.GetNames(typeof(Languages)).Length;

        /// <summary>
        /// Raised with the new language on every set of ActiveLanguage.
        /// </summary>
        public static event System.Action<int> LanguageChanged;

        /// <summary>
        /// -1 until first read, when the saved language is taken.
        /// </summary>
        private static int activeLanguage = -1;

        public static int ActiveLanguage
        {
            get
            {
                if (activeLanguage < 0)
                    activeLanguage = ApplicationModel.SaveData.Language;
                return activeLanguage;
            }
            set
            {
                activeLanguage = value;
                if (LanguageChanged != null)
                    LanguageChanged(value);
            }
        }
    }
}
