/*
 * Plain data records for server-supplied XML, where each public field maps to an XML attribute of
 * the same name and starts at -1 or an empty string. InAppData and ItemData extend ServerItem,
 * which holds the shared Id, name, description and discount-type fields. Their parameterless
 * constructors keep the field defaults for XmlSerializer, which needs one, while the
 * optional-argument constructors fill the fields in one call.
 */
using UnityEngine;
using System;
using System.Xml;
using System.Xml.Serialization;


[Serializable]
public class AdData
{
	[XmlAttribute("SceneId")]
	public int SceneId = -1;
	
	[XmlAttribute("AdId")]
	public int AdId = -1;
}

[Serializable]
public class InAppData : ServerItem
{
	[XmlAttribute("MoneyTierId")]
	public int MoneyTierId = -1;
	
	/// <summary>
	/// Money prices are float here, while ItemData's coin prices are int.
	/// </summary>
	[XmlAttribute("MoneyPrice")]
	public float MoneyPrice = -1;
	
	[XmlAttribute("Tier")]
	public int Tier = -1;
	
	[XmlAttribute("DiscTierId")]
	public int DiscTierId = -1;
	
	[XmlAttribute("MoneyDiscPrice")]
	public float MoneyDiscPrice = -1;
	
	[XmlAttribute("DiscTier")]
	public int DiscTier = -1;

	public InAppData(){}

	/// <summary>
	/// Every parameter defaults to -1, so omitted arguments match the field defaults. Parameter
	/// names equal field names, hence the this. prefixes.
	/// </summary>
	public InAppData(
		int Id = -1,
		int NameID = -1,
		int DescriptionID = -1,
		int DiscType = -1,
		int MoneyTierId = -1,
		float MoneyPrice = -1,
		int Tier = -1,
		int DiscTierId = -1,
		float MoneyDiscPrice = -1,
		int DiscTier = -1)
	{
		this.Id = Id;
		this.NameID = NameID;
		this.DescriptionID = DescriptionID;
		this.DiscType = DiscType;
		this.MoneyTierId = MoneyTierId;
		this.MoneyPrice = MoneyPrice;
		this.Tier = Tier;
		this.DiscTierId = DiscTierId;
		this.MoneyDiscPrice = MoneyDiscPrice;
		this.DiscTier = DiscTier;
	}
}

[Serializable]
public class ItemData : ServerItem
{
	[XmlAttribute("ItemTypeId")]
	public int ItemTypeId = -1;
	
	[XmlAttribute("ItemLevelRef")]
	public int ItemLevelRef = -1;
	
	[XmlAttribute("CoinPriceId")]
	public int CoinPriceId = -1;
	
	[XmlAttribute("CoinPrice")]
	public int CoinPrice = -1;
	
	[XmlAttribute("DiscPriceId")]
	public int DiscPriceId = -1;
	
	[XmlAttribute("DiscPrice")]
	public int DiscPrice = -1;

	public ItemData(){}
	
	/// <summary>
	/// ItemTypeId has no parameter here, so it keeps its -1 default when this constructor is used.
	/// </summary>
	public ItemData(
		int Id = -1,
		int NameID = -1,
		int DescriptionID = -1,
		int DiscType = -1,
		int ItemLevelRef = -1,
		int CoinPriceId = -1,
		int CoinPrice = -1,
		int DiscPriceId = -1,
		int DiscPrice = -1)
	{
		this.Id = Id;
		this.NameID = NameID;
		this.DescriptionID = DescriptionID;
		this.DiscType = DiscType;
		this.ItemLevelRef = ItemLevelRef;
		this.CoinPriceId = CoinPriceId;
		this.CoinPrice = CoinPrice;
		this.DiscPriceId = DiscPriceId;
		this.DiscPrice = DiscPrice;
	}
}

[Serializable]
public class PartnerAdData
{
	[XmlAttribute("AdURI")]
	public string AdURI = string.Empty;

	[XmlAttribute("AndroidStoreURI")]
	public string AndroidStoreURI = string.Empty;

	[XmlAttribute("AppleStoreURI")]
	public string AppleStoreURI = string.Empty;

	[XmlAttribute("WP8StoreURI")]
	public string WP8StoreURI = string.Empty;
}

[Serializable]
public class RankData
{
	[XmlAttribute("Rank")]
	public int Rank = -1;
	
	[XmlAttribute("Username")]
	public string Username = string.Empty;
	
	/// <summary>
	/// Score has no initializer, so it defaults to 0 rather than -1.
	/// </summary>
	[XmlAttribute("Score")]
	public int Score;
}

[Serializable]
public class ServerItem
{
	[XmlAttribute("Id")]
	public int Id = -1;
	
	[XmlAttribute("NameID")]
	public int NameID = -1;
	
	[XmlAttribute("DescriptionID")]
	public int DescriptionID = -1;
	
	[XmlAttribute("DiscType")]
	public int DiscType = -1;
}
