/// <summary>
/// Serializable record pairing a power-up ID with its upgrade level, written to XML as two
/// attributes.
/// </summary>
[System.Serializable]
public class PowerUpLevel {
    /// <summary>
    /// XmlSerializer requires this parameterless constructor.
    /// </summary>
    public PowerUpLevel() {}
    public PowerUpLevel(int powerUpID, int upgradeLevel) {
        this.powerUpID = powerUpID;
        this.upgradeLevel = upgradeLevel;
    }
    [System.Xml.Serialization.XmlAttribute("powerUpID")]
    [UnityEngine.SerializeField]
    public int powerUpID;
    [System.Xml.Serialization.XmlAttribute("upgradeLevel")]
    public int upgradeLevel;
}
