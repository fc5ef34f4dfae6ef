/*
 * Loader contract: LoadAd starts a request, and results arrive through either the failure event or
 * the custom native template loaded event.
 */
using GoogleMobileAds.Api;

namespace GoogleMobileAds.Common
{
    using System;

    /// <summary>
    /// IAdLoaderClient interface.
    /// </summary>
    public interface IAdLoaderClient
    {
        event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;

        event EventHandler<CustomNativeEventArgs> OnCustomNativeTemplateAdLoaded;

        void  LoadAd(AdRequest request);
    }
}
