/*
 * Platform-side hooks for initializing mobile ads with an app id and for controlling app volume,
 * muting and iOS pause-on-background.
 */
namespace GoogleMobileAds.Common
{
    /// <summary>
    /// IMobileAdsClient interface.
    /// </summary>
    public interface IMobileAdsClient
    {
        #region Unity specific

        void Initialize(string appId);

        void SetApplicationVolume(float volume);

        void SetApplicationMuted(bool muted);

        void SetiOSAppPauseOnBackground(bool pause);

        #endregion
    }
}
