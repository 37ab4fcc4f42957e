/// <summary>
/// Asset listing every shop item by category. When the asset is enabled, each power-up item is
/// linked to its definition. The link is made by searching the PowerUpListing array for the item's
/// kind for an entry whose ID equals the item's powerUpID.
/// </summary>
[System.Serializable]
public class ShopItemListing : UnityEngine.ScriptableObject {
    public ShopItemListing() {}
    void OnEnable() {
        this.ConfigurePowerUps();
    }
    /// <summary>
    /// Requires PowerupItens and powerUpListing to be assigned. An item with no matching ID gets
    /// the default value from Array.Find, and a kind outside these four keeps whatever powerUp it
    /// already had.
    /// </summary>
    private void ConfigurePowerUps() {
        for (int i = 0; i < this.PowerupItens.Length;
        i++) {
            if (this.PowerupItens[i].powerUpKind == PowerUpKinds.Umbrella) {
                // The lambda reads i, but Array.Find runs synchronously, so it always sees the
                // current index.
                this.PowerupItens[i].powerUp = System.Array.Find(this.powerUpListing.umbrellaTypes,
                element => element.ID == this.PowerupItens[i].powerUpID);
            }
            else if (this.PowerupItens[i].powerUpKind == PowerUpKinds.Shield) {
                this.PowerupItens[i].powerUp = System.Array.Find(this.powerUpListing.shieldTypes,
                element => element.ID == this.PowerupItens[i].powerUpID);
            }
            else if (this.PowerupItens[i].powerUpKind == PowerUpKinds.Magnet) {
                this.PowerupItens[i].powerUp = System.Array.Find(this.powerUpListing.magnetTypes,
                element => element.ID == this.PowerupItens[i].powerUpID);
            }
            else if (this.PowerupItens[i].powerUpKind == PowerUpKinds.Turbo) {
                this.PowerupItens[i].powerUp = System.Array.Find(this.powerUpListing.turboTypes,
                element => element.ID == this.PowerupItens[i].powerUpID);
            }
        }
    }
    [UnityEngine.SerializeField]
    public PowerUpShopItem[] PowerupItens;
    [UnityEngine.SerializeField]
    private PowerUpListing powerUpListing;
    [UnityEngine.SerializeField]
    public CharacterShopItem[] CharacterItens;
    [UnityEngine.SerializeField]
    public SpecialShopItem[] SpecialItens;
    [UnityEngine.SerializeField]
    public CoinBundleShopItem[] CoinBundleItens;
    [UnityEngine.SerializeField]
    public ScenarioShopItem[] ScenarioItems;
}
