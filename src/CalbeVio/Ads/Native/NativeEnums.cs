namespace CalbeVio.Ads.Native
{
    /// <summary>
    /// The ad backends, in the order they are asked for ads.
    /// </summary>
    public enum NativeTypes
    {
        PubNative,
        InHouseAds
    }

    public enum NativeAdType
    {
        Icon,
        Banner,
        Interstitial
    }

    /// <summary>
    /// Any lets the settings pick the first backend with an ad of the type.
    /// </summary>
    public enum NativeAdSource
    {
        Any,
        PubNative,
        InHouse
    }

    /// <summary>
    /// Whether an ad stays cached for later use or leaves the cache once used.
    /// </summary>
    public enum NativeAdUseMode
    {
        KeepCached,
        RemoveFromCache
    }
}
