using CalbeVio.Ads.Native.InHouseAds;
using CalbeVio.Ads.Native.PubNative;

namespace CalbeVio.Ads.Native
{
    /// <summary>
    /// The settings of every ad backend. A backend's singleton gets them when they first create
    /// it.
    /// </summary>
    public class NativeSettings
    {
        public NativeSettings(PubNativeSettings pubNativeSettings, InHouseAdsSettings inHouseAdsSettings)
        {
            PubNativeSettings = pubNativeSettings;
            InHouseAdsSettings = inHouseAdsSettings;
        }

        public PubNativeSettings PubNativeSettings { get; protected set; }
        public InHouseAdsSettings InHouseAdsSettings { get; protected set; }

        public INativeSingleton GetNative(NativeTypes nativeType)
        {
            bool isNew = !nativeType.IsInstantiated();
            INativeSingleton native = nativeType.GetNative();

            if (isNew && native != null)
            {
                native.RegisterSettings(this);
            }

            return native;
        }

        /// <summary>
        /// The first backend, in the order of NativeTypes, that has an ad of that type; null when
        /// none has.
        /// </summary>
        public INativeSingleton GetNextAvailableNative(NativeAdType adType)
        {
            foreach (NativeTypes nativeType in BBHelper.GetValues<NativeTypes>())
            {
                INativeSingleton native = GetNative(nativeType);

                if (native != null && native.HasNative(adType))
                {
                    return native;
                }
            }

            return null;
        }
    }
}
