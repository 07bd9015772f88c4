using UnityEngine;
using CalbeVio.Singleton;
using CalbeVio.Target;
using CalbeVio.Ads.General;
using CalbeVio.Utils;
using N = CalbeVio.Ads.Native;
using E = CalbeVio.Ads.Extended;
using CalbeVio.Logging;
using CalbeVio.Extensions;
using CalbeVio.Input;
using CalbeVio.Threading;

namespace CalbeVio.Ads.Native
{
    /// <summary>
    /// An explicit source picks that backend; any other value lets the settings choose the next one
    /// with ads of this type.
    /// </summary>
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
