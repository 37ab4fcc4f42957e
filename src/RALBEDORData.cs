/*
 * Holds a player's saved state as an XmlSerializer document rooted at RALBEDORData: counters,
 * flags and account IDs as XML attributes, four lists as nested arrays, and item-of-the-day
 * fields. The constructor sets the scalar defaults, but the lists stay null until InitializeLists
 * fills them with the default catalog, so code building fresh data rather than deserializing it
 * must call InitializeLists before using the lists.
 */
using System.Collections.Generic;
using System.Xml;
using System.Xml.Serialization;

#region RALBEDORData
[System.Serializable]
[XmlRoot("RALBEDORData")]
public class RALBEDORData
{
	[XmlAttribute("LoginCount")]
	public int LoginCount;

	[XmlAttribute("GameRated")]
	public bool GameRated;

	[XmlAttribute("userPublicIP")]
	public string userPublicIP;

	[XmlAttribute("facebookUserId")]
	public string facebookUserId;

	[XmlAttribute("googleUserId")]
	public string googleUserId;
	
	[XmlAttribute("appleUserId")]
	public string appleUserId;
	
	[XmlArray("ItemDataList")]
	[XmlArrayItem("ItemData")]
	public List<ItemData> ItemDataList;
	
	[XmlArray("InAppDataList")]
	[XmlArrayItem("InAppData")]
	public List<InAppData> InAppDataList;
	
	[XmlArray("AdDataList")]
	[XmlArrayItem("AdData")]
	public List<AdData> AdDataList;
	
	[XmlArray("RankDataList")]
	[XmlArrayItem("RankData")]
	public List<RankData> RankDataList;
    
    [XmlAttribute("PricesReceived")]
    public bool PricesReceived;

    [XmlAttribute("IOTD_ID")]
    public int IOTD_ID;

    [XmlAttribute("IOTD_isInApp")]
    public bool IOTD_isInApp;

    [XmlAttribute("IOTD_DiscPrice")]
    public int IOTD_DiscPrice;

    [XmlAttribute("IOTD_DiscTier")]
    public int IOTD_DiscTier;

    [XmlAttribute("IOTD_MoneyDiscPrice")]
    public float IOTD_MoneyDiscPrice;

	/// <summary>
	/// XmlSerializer needs a parameterless constructor, and this one chains to the init path, so a
	/// deserialized object starts from the same defaults before the XML overrides them.
	/// </summary>
	public RALBEDORData()
		: this(true)
	{
	}

	/// <summary>
	/// Passing false leaves every field at its language default, so the ID strings stay null rather
	/// than empty.
	/// </summary>
	public RALBEDORData(bool init)
	{
		if(init)
		{
			this.userPublicIP = string.Empty;
			this.facebookUserId = string.Empty;
			this.googleUserId = string.Empty;
            this.appleUserId = string.Empty;
            // The item-of-the-day defaults point at item 2, whose entry in InitializeLists also
            // ends with 2450; tier and money price start at -1.
            this.IOTD_ID = 2;
            this.IOTD_isInApp = false;
            this.IOTD_DiscPrice = 2450;
            this.IOTD_DiscTier = -1;
            this.IOTD_MoneyDiscPrice = -1f;
            this.PricesReceived = false;
            this.LoginCount = 0;
            this.GameRated = false;
		}
	}

	/// <summary>
	/// Replaces all four lists outright and drops any entries they held. The item list gets 17
	/// entries whose first arguments run 0 to 8 and 10 to 17, with no 9; the in-app list gets 12
	/// entries numbered 1 to 12; the ad and rank lists start empty.
	/// </summary>
	public void InitializeLists()
	{
		// Initialize Item List 
		this.ItemDataList = new List<ItemData>()
		{
			new ItemData(0, -1, -1, 0, 0, 10, 2500, -1, -1),
			new ItemData(1, -1, -1, 0, 0, 10, 2500, -1, -1),
			new ItemData(2, -1, -1, 2, 0, 10, 2500, 8, 2450),
			new ItemData(3, -1, -1, 0, 0, 10, 2500, -1, -1),
			new ItemData(4, -1, -1, 0, 0, 10, 2500, -1, -1),
			new ItemData(5, -1, -1, 0, 0, 1, 100, -1, -1),
			new ItemData(6, -1, -1, 0, 0, 9, 10000, -1, -1),
			new ItemData(7, -1, -1, 0, 0, 9, 10000, -1, -1),
			new ItemData(8, -1, -1, 0, 0, 5, 500, -1, -1),
			
			new ItemData(10, -1, -1, 0, 0, 9, 10000, -1, -1),
			new ItemData(11, -1, -1, 0, 0, 9, 10000, -1, -1),
			new ItemData(12, -1, -1, 0, 0, 9, 10000, -1, -1),
			new ItemData(13, -1, -1, 0, 0, 9, 10000, -1, -1),
			new ItemData(14, -1, -1, 0, 0, 9, 10000, -1, -1),
			new ItemData(15, -1, -1, 0, 0, 9, 10000, -1, -1),
			new ItemData(16, -1, -1, 0, 0, 9, 10000, -1, -1),
			new ItemData(17, -1, -1, 0, 0, 9, 10000, -1, -1)
		};
		
		// Initialize Purchase List
		this.InAppDataList = new List<InAppData>()
		{
			new InAppData(1, -1, -1, 0, 1, 0.99f, 1, -1, -1f, -1),
			new InAppData(2, -1, -1, 0, 2, 2.99f, 3, -1, -1f, -1),
			new InAppData(3, -1, -1, 0, 3, 9.99f, 10, -1, -1f, -1),
			new InAppData(4, -1, -1, 0, 4, 19.99f, 20, -1, -1f, -1),
			new InAppData(5, -1, -1, 0, 5, 39.99f, 40, -1, -1f, -1),
			new InAppData(6, -1, -1, 0, 6, 94.99f, 59, -1, -1f, -1),
			new InAppData(7, -1, -1, 0, 7, 4.99f, 5, -1, -1f, -1),
			new InAppData(8, -1, -1, 0, 1, 0.99f, 1, -1, -1f, -1),
			new InAppData(9, -1, -1, 0, 1, 0.99f, 1, -1, -1f, -1),
			new InAppData(10, -1, -1, 0, 1, 0.99f, 1, -1, -1f, -1),
            new InAppData(11, -1, -1, 0, 1, 0.99f, 1, -1, -1f, -1),
            new InAppData(12, -1, -1, 0, 2, 2.99f, 3, -1, -1f, -1)
		};
		
		// Initialize AD List
		this.AdDataList = new List<AdData>()
		{
		};
		
		// Initialize RANK List
		this.RankDataList = new List<RankData>()
		{
		};
	}
}
#endregion
