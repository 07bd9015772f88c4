/*
 * Resolves which native ad singleton serves a request. An explicit PubNative or InHouse source
 * maps to that fixed provider, while any other source lets the settings pick the next available
 * provider for the ad type.
 */
using UnityEngine;
using CalbeVio.Singleton;
using CalbeVio.Target;
using N = CalbeVio.Ads.Native;
using CalbeVio.Logging;
using CalbeVio.Threading;

namespace CalbeVio.Ads.Native
{
    public static class NativeAdSourceExtensions
    {
        public static INativeSingleton GetNative(this NativeAdSource nativeAdSource, NativeSettings nativeSettings, NativeAdType adType)
        {
            switch (nativeAdSource)
            {
                case NativeAdSource.PubNative:
                    return nativeSettings.GetNative(NativeTypes.PubNative);
                case NativeAdSource.InHouse:
                    return nativeSettings.GetNative(NativeTypes.InHouseAds);
                default:
                    return nativeSettings.GetNextAvailableNative(adType);
            }
        }
    }
}
