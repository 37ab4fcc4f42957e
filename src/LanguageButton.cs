/*
 * Marks one language option; setting Selected shows or hides its yellow background, and thisIdiom
 * holds the language id compared against the active one.
 */
using UnityEngine;

public class LanguageButton : MonoBehaviour
{
  #region Fields
  public GameObject yellowBG;
  public int thisIdiom;
  private bool selected = false;
  #endregion

  #region Methods
  public bool Selected
  {
    get { return selected; }
    set { selected = value;
      if (selected)
      {
        yellowBG.SetActive(true);
      }
      else
      {
        yellowBG.SetActive(false);
      }
    }
  }
  #endregion
}
