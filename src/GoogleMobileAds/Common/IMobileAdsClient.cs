namespace GoogleMobileAds.Common
{
    public interface IMobileAdsClient
    {
        /// <summary>
        /// Starts the SDK for the given app id; call it before loading any ads.
        /// </summary>
        void Initialize(string appId);

        // Sets the ratio of app volume and app muting to mobile ads. Use 1.0f for full volume and
        // 0.0f for full mute. The default is 1.0f.
        void SetApplicationVolume(float volume);

        // Sets whether the app is muted. If muted, the publisher is indicating the sound on their
        // application has been turned off or muted.
        void SetApplicationMuted(bool muted);

        // Sets whether video pauses on background for iOS.
        void SetiOSAppPauseOnBackground(bool pause);
    }
}
