/*
 * Holds game-wide settings as a Unity ScriptableObject asset: identifiers, keys, a URL and index,
 * ad IDs and in-app options, all serialized but hidden from the default inspector. Its one helper,
 * InAppString, builds an in-app product key from IAPPrefix and a tier number.
 */
using UnityEngine;

[System.Serializable]
public class RALBEDORConfig : ScriptableObject 
{
    [SerializeField, HideInInspector]
    public string IAPPrefix;

    [SerializeField, HideInInspector]
    public string gameIdentifier;

    [SerializeField, HideInInspector]
    public string secret;

    [SerializeField, HideInInspector]
    public string URL;

    [SerializeField, HideInInspector]
    public int urlIndex;

    [SerializeField, HideInInspector]
    public string heyZapPublisherID;

    [SerializeField, HideInInspector]
    public bool heyZapDebug;

    [SerializeField, HideInInspector]
    public bool zeroFillIAP = true;

    [SerializeField, HideInInspector]
    public bool reignTesting = true;

    [SerializeField, HideInInspector]
    public string iOSSharedKey = string.Empty;

    [SerializeField, HideInInspector]
    public string googleBase64Key = string.Empty;

    //ad service IDs/KEYs
    [SerializeField, HideInInspector]
    public string[] bannerIDs = new string[]{ string.Empty, string.Empty, string.Empty};

    [SerializeField, HideInInspector]
    public string[] interstitialIDs = new string[]{ string.Empty , string.Empty , string.Empty };

    [SerializeField, HideInInspector]
    public int[] adTypeIDs = new int[] { 1, 2, 3, 4, 5, 6 };

    #region Helpers
    //reign uses IAP keys that are the format "prefix" + tier
    [SerializeField, HideInInspector]
    public string InAppString(int tier)
    {
        // Tiers below 10 get a leading zero when zeroFillIAP is set, so prefix "gem" with tier 3
        // gives "gem03" and tier 12 gives "gem12"; with zeroFillIAP off, tier 3 gives "gem3".
        if (tier < 10 && this.zeroFillIAP)
            return this.IAPPrefix + "0" + tier;
        return this.IAPPrefix + tier;
    }
    #endregion
}
