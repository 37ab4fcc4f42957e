/// <summary>
/// Shop product contract: store ID, name and server IDs, and standard and discounted prices.
/// </summary>
internal interface IInAppProduct
{
	string InAppId { get; set; }
	float DiscountItemPrice { get; set; }

	int ItemNameID { get; set; }

	int ServerID { get; set; }

	float StandardItemPrice { get; set; }
}
