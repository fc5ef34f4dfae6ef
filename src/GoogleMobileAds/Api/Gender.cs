namespace GoogleMobileAds.Api
{
    // Indicates the "Gender" specified for Demographic Targeting.
    public enum Gender
    {
        /// <summary>
        /// Unknown is 0, the default when no gender is set.
        /// </summary>
        Unknown,
        Male,
        Female,
    }
}
