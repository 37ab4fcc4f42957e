/// <summary>
/// Asset holding the turbo, magnet, shield and umbrella definitions, one array per kind, which
/// ShopItemListing searches by ID.
/// </summary>
[System.Serializable]
public class PowerUpListing : UnityEngine.ScriptableObject {
    public PowerUpListing() {}
    [UnityEngine.SerializeField]
    public TurboType[] turboTypes;
    [UnityEngine.SerializeField]
    public MagnetType[] magnetTypes;
    [UnityEngine.SerializeField]
    public ShieldType[] shieldTypes;
    [UnityEngine.SerializeField]
    public UmbrellaType[] umbrellaTypes;
}
