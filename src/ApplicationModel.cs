/// <summary>
/// Holds game-wide constants, shared flags and two lazily loaded persisted data objects. SaveData
/// and RalbedorData each load through SaveGame on first read. If the loaded data needs list
/// initialization, it is written straight back once, and the cached instance is then returned on
/// every read. SaveRalbedorData writes the cached RALBEDORData under the same key that
/// LoadRalbedorData reads.
/// </summary>
public static class ApplicationModel {
    public const int CoinDivider = 1;
    public const float levelUpMultiplier = 1;
    public const string SAVE_FILE_NAME = "MonicaJumpSave.xml";
    public const int VIDEO_REWARD = 200;
    public const string UnityAdsIdAndroid = "YOUR_UNITY_ADS_ANDROID_GAME_ID";
    public const string UnityAdsIdIphone = "YOUR_UNITY_ADS_IOS_GAME_ID";
    /// <summary>
    /// Tab indices 0 to 4, one per shop category.
    /// </summary>
    public const int powerupTab = 0;
    public const int characterTab = 1;
    public const int specialTab = 2;
    public const int coinBundleTab = 3;
    public const int scenariosTab = 4;
    public static SaveData SaveData {
        get {
            // Loads only once per process. Later reads return the same object, so edits made
            // through it are shared by every caller.
            if (ApplicationModel.saveData == null) {
                SaveGame<SaveData> save = new SaveGame<SaveData>(saveData);
                ApplicationModel.saveData = save.Load();
                // When InitializeLists returns true, the prepared data is saved immediately so the
                // file matches what was returned.
                if (ApplicationModel.saveData.InitializeLists()) {
                    save.Save();
                }
            }
            return ApplicationModel.saveData;
        }
    }
    public static RALBEDORData RalbedorData {
        get {
            if (ApplicationModel.ralbedorData == null) {
                LoadRalbedorData();
            }
            return ApplicationModel.ralbedorData;
        }
    }
    public static bool pricesRetrieved, internetEstablished, retrying;
    public static PartnerAdData[] PartnersAds { get; internal set; }
    public static bool TryToLoadPartnerAd;
    public static UnityEngine.Texture2D PartnerAdPictureData;
    public static bool showMiniShop;
    public static int miniShopShown;
    public static bool initSaveGame = true;
    private static SaveData saveData;
    private static RALBEDORData ralbedorData;
    public static bool rateSeen = false;
    /// <summary>
    /// Starts at -1, which is below any array index.
    /// </summary>
    public static int LastPartnerAdShown = -1;
    public static void SaveRalbedorData() {
        var save = new SaveGame<RALBEDORData>(ralbedorData, "RalbedorData");
        save.Save();
    }
    public static void LoadRalbedorData() {
        SaveGame<RALBEDORData> save = new SaveGame<RALBEDORData>(ralbedorData, "RalbedorData");
        ApplicationModel.ralbedorData = save.Load();
        // A missing or empty in-app list triggers initialization and an immediate save. A list
        // with at least one entry is kept as loaded.
        if (ApplicationModel.ralbedorData.InAppDataList == null || ApplicationModel.ralbedorData.InAppDataList.Count < 1) {
            ApplicationModel.ralbedorData.InitializeLists();
            save.Save();
        }
    }
}
