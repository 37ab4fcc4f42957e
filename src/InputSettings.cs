/*
 * Settings panel for touch controls, vibration and Everyplay recording. On enable it loads each
 * toggle from ApplicationModel.SaveData. Each toggle handler then writes the new state back,
 * updates the label or logs the change, and saves the whole record.
 */
using UnityEngine;
using UnityEngine.UI;
using RALBEDOR.Translations;

/// <summary>
/// Input mode.
/// </summary>
public class InputSettings : MonoBehaviour
{
  #region Fields
  [SerializeField] private Toggle controlsTgl;
  [SerializeField] private Toggle vibrateTgl;
  [SerializeField] private Toggle everyplayTgl;
  #endregion
  #region Methods
  private void OnEnable()
  {
    controlsTgl.isOn = ApplicationModel.SaveData.UsingTouchInput;
    vibrateTgl.isOn = ApplicationModel.SaveData.UsingVibrate;
    // Where recording is unsupported, the toggle is hidden and the preference is forced off and
    // saved, so an earlier saved "on" cannot persist.
    if (Everyplay.IsRecordingSupported())
    {
      everyplayTgl.isOn = ApplicationModel.SaveData.UsingEveryplay;
    }
    else
    {
      everyplayTgl.gameObject.SetActive(false);
      ApplicationModel.SaveData.UsingEveryplay = false;
      SaveGame<SaveData> save = new SaveGame<SaveData>(ApplicationModel.SaveData);
      save.Save();
    }
    // Run after loading so the toggle labels match the loaded state; each call also saves again.
    // SwitchVibrate does not pulse here because the saved flag already equals the toggle.
    SwitchInputMethods();
    SwitchVibrate();
  }

  /// <summary>
  /// Switchs the input methods.
  /// </summary>
  public void SwitchInputMethods()
  {
    ApplicationModel.SaveData.UsingTouchInput = controlsTgl.isOn;
    controlsTgl.GetComponentInChildren<Text>().text = controlsTgl.isOn ? ResourcesManager.GetString((int)RALBEDORTermsMapping.TouchVisibleActive) : ResourcesManager.GetString((int)RALBEDORTermsMapping.TouchVisibleInactive);
    SaveGame<SaveData> save = new SaveGame<SaveData>(ApplicationModel.SaveData);
    save.Save();
  }

  /// <summary>
  /// Switchs the vibration.
  /// </summary>
  public void SwitchVibrate()
  {
    // Vibrates only on an off-to-on change, because the check runs before the saved flag is
    // updated: turning it on gives one pulse, and re-saving an already-on state gives none.
    if (vibrateTgl.isOn && !ApplicationModel.SaveData.UsingVibrate)
    {
      Handheld.Vibrate();
    }
    ApplicationModel.SaveData.UsingVibrate = vibrateTgl.isOn;
    vibrateTgl.GetComponentInChildren<Text>().text = vibrateTgl.isOn ? ResourcesManager.GetString((int)RALBEDORTermsMapping.VibrateActive) : ResourcesManager.GetString((int)RALBEDORTermsMapping.VibrateInactive);
    GoogleAnalyticsV3.instance.LogEvent("CONTROLS",
                                        "Vibration",
                                        vibrateTgl.isOn ? "ON" : "OFF", 1);
    SaveGame<SaveData> save = new SaveGame<SaveData>(ApplicationModel.SaveData);
    save.Save();
  }

  /// <summary>
  /// Switchs the everyplay recording.
  /// </summary>
  public void SwitchEverplay()
  {
    ApplicationModel.SaveData.UsingEveryplay = everyplayTgl.isOn;
    GoogleAnalyticsV3.instance.LogEvent("CONTROLS",
                                        "Everyplay",
                                        everyplayTgl.isOn ? "ON" : "OFF", 1);
    SaveGame<SaveData> save = new SaveGame<SaveData>(ApplicationModel.SaveData);
    save.Save();
  }
  #endregion
}
