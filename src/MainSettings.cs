/*
 * Sound and ranking settings whose toggles mirror the saved music and effects volumes as on (1) or
 * off (0). Each switch applies the volume to its manager, logs the change and saves. The ranking
 * button is disabled when no internet connection was established.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Main settings.
/// </summary>
public class MainSettings : MonoBehaviour 
{
  #region Properties
  [SerializeField] private Toggle musicTgl;
  [SerializeField] private Toggle sfxTgl;
  [SerializeField] private Button rankBtn;
  [SerializeField] private Button fbconnectBtn;
  #endregion

  #region Methods
  private void OnEnable()
  {
    // Only an exact volume of 1 counts as on, so a saved 0.5 would show the toggle off.
    musicTgl.isOn = ApplicationModel.SaveData.MusicVolume == 1f ? true : false;
    sfxTgl.isOn = ApplicationModel.SaveData.SfxVolume == 1f ? true : false;
    if (!ApplicationModel.internetEstablished)
    {
      // Nothing in this class sets interactable back to true, so the button stays disabled while
      // this object lives.
      rankBtn.interactable = false;
    }
  }
    
  /// <summary>
  /// Switchs the music state.
  /// </summary>
  public void SwitchMusicState()
  {
    ApplicationModel.SaveData.MusicVolume = musicTgl.isOn ? 1 : 0;
    Singleton<MusicManager>.Instance.Volume = ApplicationModel.SaveData.MusicVolume;
    GoogleAnalyticsV3.instance.LogEvent("SETTINGS", 
                                        "Turn Music",
                                        musicTgl.isOn ? "On" : "Off", 1);
    SaveGame<SaveData> save = new SaveGame<SaveData>(ApplicationModel.SaveData);
    save.Save();
  }
    
  /// <summary>
  /// Switchs the SFX state.
  /// </summary>
  public void SwitchSFXState()
  {
    ApplicationModel.SaveData.SfxVolume = sfxTgl.isOn ? 1 : 0;
    Singleton<SfxManager>.Instance.Volume = ApplicationModel.SaveData.SfxVolume;
    // Sound 3 is played after the new volume has been applied.
    Singleton<SfxManager>.Instance.Play(3);
    GoogleAnalyticsV3.instance.LogEvent("SETTINGS", 
                                        "Turn Sound",
                                        sfxTgl.isOn ? "On" : "Off", 1);
    SaveGame<SaveData> save = new SaveGame<SaveData>(ApplicationModel.SaveData);
    save.Save();
  }
    
  /// <summary>
  /// Shows the leaderboard.
  /// </summary>
  private void ShowLeaderboard()
  {
    // Only starts authentication when signed out; when already signed in it does nothing.
    if (!GameCenterManager.SignedIn)
    {
      GameCenterManager.Authenticate();
    }
  }
  #endregion
}
