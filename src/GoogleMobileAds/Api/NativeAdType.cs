namespace GoogleMobileAds.Api
{
    // The type of Native Ad.
    public enum NativeAdType
    {
        /// <summary>
        /// The only value, so it is also the default.
        /// </summary>
        CustomTemplate,
    }
}
