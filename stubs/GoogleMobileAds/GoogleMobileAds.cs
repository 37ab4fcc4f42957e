// Stand-in for the Google Mobile Ads plugin types that src/GoogleMobileAds names (AdSize,
// AdRequest, AdFailedToLoadEventArgs); nothing uses their members.
using System;

namespace GoogleMobileAds.Api
{
    /// <summary>
    /// Named only.
    /// </summary>
    public class AdSize
    {
    }

    /// <summary>
    /// Named only.
    /// </summary>
    public class AdRequest
    {
    }

    /// <summary>
    /// Named only.
    /// </summary>
    public class AdFailedToLoadEventArgs : EventArgs
    {
    }
}
