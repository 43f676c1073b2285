using System;

using GoogleMobileAds.Api;

namespace GoogleMobileAds.Common
{
    /// <summary>
    /// Platform loader; subscribe to both events before LoadAd so no result is missed.
    /// </summary>
    public interface IAdLoaderClient
    {
        // Fires when an attempt to load an ad fails
        event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;

        // Fires when a custom native template ad is loaded
        event EventHandler<CustomNativeEventArgs> OnCustomNativeTemplateAdLoaded;

        // Load an ad from the web.
        void LoadAd(AdRequest request);
    }
}
