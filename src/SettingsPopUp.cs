using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using RALBEDOR.Translations;

/// <summary>
/// Setting pop up.
/// </summary>
public class SettingsPopUp : MonoBehaviour 
{
  #region Properties
  /// <summary>
  /// The parent canvas.
  /// </summary>
  [SerializeField] private GameObject parentCanvas;
  /// <summary>
  /// The close button.
  /// </summary>
  [SerializeField] private Button closeBtn;
  /// <summary>
  /// The menu panels.
  /// </summary>
  [SerializeField] private GameObject[] menuPanels;
  /// <summary>
  /// The title.
  /// </summary>
  [SerializeField] private Text title;
  /// <summary>
  /// The menu names ID.
  /// </summary>
  [SerializeField] private int[] menuNamesID;
  /// <summary>
  /// The just opened flag.
  /// </summary>
  private bool justOpened;
  /// <summary>
  /// The exit menu.
  /// </summary>
  private bool exitMenu = true;
  /// <summary>
  /// The screen before.
  /// </summary>
  private string screenBefore = string.Empty;
  /// <summary>
  /// The new screen.
  /// </summary>
  private string newScreen = string.Empty;

  #endregion
  #region Methods
  private void OnEnable()
  {
    // Paired with RemoveAllListeners in OnDisable so re-opening does not stack close handlers.
    closeBtn.onClick.AddListener(() =>
      { 
        CloseClicked();
      });      
    screenBefore = string.Empty;
    newScreen = string.Empty;
    // Makes the first ChangeScreens log the caller (main menu or pause) as the previous screen.
    justOpened = true;
    ChangeScreens(0);
  }

  private void OnDisable()
  {
    closeBtn.onClick.RemoveAllListeners();
  }

  /// <summary>
  /// Changes to a different screen.
  /// </summary>
  /// <param name="screen">The index of the panel to show.</param>
  public void ChangeScreens(int screen)
  {
    for (int i = 0; i < menuPanels.Length; i++)
    {
      // Remembers the open panel's name before everything is hidden, for the analytics transition
      // event.
      if (menuPanels[i].activeSelf)
      {
        screenBefore = ResourcesManager.GetTerm(menuNamesID[i]);
      }
      menuPanels[i].SetActive(false);
    }
    if (justOpened)
    {
      // On open, a zero timeScale means the game is paused, so settings was opened from pause.
      screenBefore = Time.timeScale > 0f ? "MAIN MENU" : "PAUSE";
      justOpened = false;
    }
    if (screen != 0)
    {
      // A close on a subpanel goes back to panel 0 instead of closing settings.
      exitMenu = false; // Not Main Page of the Settings scene.
    }
    else
    {
      exitMenu = true;
    }
    // screen must be a valid index for both menuPanels and menuNamesID; the arrays are paired by
    // index.
    menuPanels[screen].SetActive(true);
    title.text = ResourcesManager.GetString(menuNamesID[screen]);
    newScreen = ResourcesManager.GetTerm(menuNamesID[screen]);


    GoogleAnalyticsV3.instance.LogScreen(newScreen);
    // The transition event is skipped when either screen name is empty.
    if (screenBefore != string.Empty && newScreen != string.Empty)
    {
      GoogleAnalyticsV3.instance.LogEvent(screenBefore, "Button", newScreen, 1);
    }
  }

  /// <summary>
  /// Closed the screen.
  /// </summary>
  public void CloseClicked()
  {
    if (exitMenu)
    {
      StartCoroutine(DismissScreen());
    }
    else
    {
      ChangeScreens(0);
    }
  }

  /// <summary>
  /// Dismisses the screen.
  /// </summary>
  /// <returns>The screen.</returns>
  public IEnumerator DismissScreen()
  {
    Vector3 targetPos = Vector3.zero;
    // The computed target is not used below; the popup just closes.
    targetPos.x = (parentCanvas.transform.position.x + (Vector3.right.x * 550.0f));
    // Analytics
    string lastScreen = Time.timeScale > 0f ? "MAIN MENU" : "PAUSE";
    GoogleAnalyticsV3.instance.LogScreen(lastScreen);
    GoogleAnalyticsV3.instance.LogEvent("SETTINGS", 
                                        "Button", 
                                        lastScreen, 1);
    // Removes the close listeners now; Unity then calls OnDisable again when the parent is
    // deactivated, which is harmless.
    OnDisable();
    transform.parent.gameObject.SetActive(false);
    yield return null;
  }

  void Update()
  {
    if (Input.GetKeyDown(KeyCode.Escape)) //Check if the Back key/Escape keyboard key was pressed
    {
      Debug.Log("Back Button pressed");
      closeBtn.onClick.Invoke(); //Do the same action of the Back button has being pressed
    }
  }
  #endregion
}
