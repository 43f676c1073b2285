namespace GoogleMobileAds.Api
{
    /// <summary>
    /// A list of supported native ad types.
    /// </summary>
    public enum NativeAdType
    {
        /// <summary>
        /// The only supported type, so loaders always request custom templates.
        /// </summary>
        CustomTemplate
    }
}
