/*
 * Adds the PubNative component at start and passes it any settings registered earlier. Support is
 * narrowed to Google Play Android and iOS builds, which also limits when RegisterSettings forwards
 * settings.
 */
using UnityEngine;
using N = CalbeVio.Ads.Native;
using T = CalbeVio.Target;
using CalbeVio.Singleton;
using L = CalbeVio.Logging.Logging;
using CalbeVio.Threading;

namespace CalbeVio.Ads.Native.PubNative
{
    public class PubNativeSingleton : NativeSingletonBase<PubNativeSingleton>
    {
        protected override void InitOnStart()
        {
            if (L.IsDebugging)
            {
                L.Info(this, "InitOnStart");
            }

            if (IsSupportedPlatformOrEditor())
            {
                Native = gameObject.AddComponent<PubNative>();

                if (IsSupportedPlatformOrEditor() && Native != null && Settings != null)
                {
                    Native.RegisterSettings(Settings);
                }
            }
        }

        public override bool IsSupportedPlatformOrEditor()
        {
            return T.BuildTarget.IsAndroidGooglePlay() || T.BuildTarget.IsAnyIOS();
        }

        /// <summary>
        /// Casts Native to PubNative, so it needs InitOnStart to have created the component;
        /// otherwise Native is null and the call throws.
        /// </summary>
        public void ForgetAd(NativeAdBase ad)
        {
            ((PubNative)Native).ForgetAd(ad);
        }
    }
}
