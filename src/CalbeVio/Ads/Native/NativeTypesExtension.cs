/*
 * Maps a NativeTypes value to its provider singleton. GetNative returns the PubNative or in-house
 * singleton instance, and null for any other value. IsInstantiated uses HasInstance to report
 * whether that singleton exists, and returns false for any other value.
 */
using CalbeVio.Singleton;
using N = CalbeVio.Ads.Native;
using PN = CalbeVio.Ads.Native.PubNative;
using IH = CalbeVio.Ads.Native.InHouseAds;

namespace CalbeVio.Ads.Native
{
    internal static class NativeTypesExtension
    {
        public static INativeSingleton GetNative(this NativeTypes nativeType)
        {
            switch (nativeType)
            {
                case NativeTypes.PubNative:
                    return Singleton<PN.PubNativeSingleton>.Instance;
                case NativeTypes.InHouseAds:
                    return Singleton<IH.InHouseAdsSingleton>.Instance;
            }

            return null;
        }

        public static bool IsInstantiated(this NativeTypes nativeType)
        {
            switch (nativeType)
            {
                case NativeTypes.PubNative:
                    return Singleton<PN.PubNativeSingleton>.HasInstance;
                case NativeTypes.InHouseAds:
                    return Singleton<IH.InHouseAdsSingleton>.HasInstance;
            }

            return false;
        }
    }
}
