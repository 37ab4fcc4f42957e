/*
 * Language picker whose buttons are paired by index with the languages array. A click saves the
 * chosen language, makes it active, highlights the LanguageButton whose thisIdiom matches, and
 * relabels the title.
 */
using RALBEDOR.Translations;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Language screen.
/// </summary>
public class LanguageScreen : MonoBehaviour
{
  [SerializeField]
  private Button[] languageButtons;
  [SerializeField]
  private int[] languages;
  [SerializeField]
  private Text titleText;
 
  #region Methods
  private void OnEnable()
  {
    ResetButtonGraphics(ApplicationModel.SaveData.Language);

    for (int i = 0; i < languageButtons.Length; i++)
    {
      // The index is copied so each lambda captures its own value; capturing i directly would make
      // every listener read the final loop value.
      var k = i;
      languageButtons[i].onClick.RemoveAllListeners();
      // A language id of -1 or below hides its button, and languages must be at least as long as
      // languageButtons.
      if (languages[k] > -1)
      {
        languageButtons[i].onClick.AddListener(() =>
          {
            ChangeLanguage(languages[k]);
          });
      }
      else
      {
        languageButtons[i].gameObject.SetActive(false);
      }
    }
  }
  
  /// <summary>
  /// Changes the language.
  /// </summary>
  /// <param name="langID">Lang I.</param>
  private void ChangeLanguage(int langID)
  {
    ApplicationModel.SaveData.Language = langID;
    string analytics = "Language Changed";

    // Analytics language changed
    GoogleAnalyticsV3.instance.LogEvent("LANGUAGES",
                                        analytics, "" + (TranslationsLanguages.Languages)TranslationsLanguages.ActiveLanguage +
                                         "_to_" + (TranslationsLanguages.Languages)langID, 1);
    
    // The analytics label above is built while ActiveLanguage still holds the old language, giving
    // "Old_to_New".
    TranslationsLanguages.ActiveLanguage = ApplicationModel.SaveData.Language;
    ResetButtonGraphics(langID);
    SaveGame<SaveData> save = new SaveGame<SaveData>(ApplicationModel.SaveData);
    save.Save();
    // The title is re-fetched after ActiveLanguage changes, so it appears in the new language.
    titleText.text = ResourcesManager.GetString((int)RALBEDORTermsMapping.Languages);
  }
  
  /// <summary>
  /// Resets the button graphics.
  /// </summary>
  /// <param name="langID">The selected language index.</param>
  private void ResetButtonGraphics(int langID)
  {
    for (int i = 0; i < languageButtons.Length; i++)
    {
      if (languageButtons[i].GetComponent<LanguageButton>().thisIdiom != langID)
      {
        languageButtons[i].GetComponent<LanguageButton>().Selected = false;
      }
      else
      {
        languageButtons[i].GetComponent<LanguageButton>().Selected = true;
      }
    }
  }
  #endregion
}
