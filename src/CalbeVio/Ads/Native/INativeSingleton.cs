namespace CalbeVio.Ads.Native
{
    /// <summary>
    /// An ad backend's singleton, as the settings and the game use it.
    /// </summary>
    public interface INativeSingleton
    {
        bool HasNative(NativeAdType adType);
        void MemorizeAd(NativeAdBase ad);
        NativeAdBase UseNativeAd(NativeAdUseMode useMode, NativeAdType adType);
        void RegisterSettings(NativeSettings settings);
    }
}
