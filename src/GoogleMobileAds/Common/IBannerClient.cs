/*
 * Sets out what a platform banner client must do: create a view for an ad unit, size and position,
 * then load, show, hide or destroy it, raising events as it loads, fails, opens and closes.
 */
namespace GoogleMobileAds.Common
{
    using GoogleMobileAds.Api;
    using System;

    internal interface IBannerClient
    {
        void CreateBannerView(string adUnitId, AdSize adSize, AdPosition position);
        void DestroyBannerView();
        void HideBannerView();
        void LoadAd(AdRequest request);
        void ShowBannerView();

        event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;

        event EventHandler<EventArgs> OnAdLeavingApplication;

        event EventHandler<EventArgs> OnAdLoaded;

        event EventHandler<EventArgs> OnAdOpening;

        event EventHandler<EventArgs> OnAdClosed;
    }
}
