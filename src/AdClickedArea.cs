/// <summary>
/// Where a rewarded video was watched, sent as the ad id of CydenexAnalytics.SendAdFeedback.
/// </summary>
public enum AdClickedArea
{
    // The shop's reward popup sends 5 for its video too.
    ShopAds = 5,
}
