/*
 * Base for the per-provider native ad singletons, each holding one NativeBase component in Native
 * that its subclass's InitOnStart creates. The base forwards queries, ad use, settings and pause
 * events to that component. Settings may arrive before or after Start. RegisterSettings stores
 * them and forwards them only once the component exists, and Start replays stored settings after
 * InitOnStart.
 */
using CalbeVio.Singleton;
using N = CalbeVio.Ads.Native.PubNative;
using I = CalbeVio.Ads.Native.InHouseAds;
using CalbeVio.Target;
using L = CalbeVio.Logging;
using CalbeVio.Threading;

namespace CalbeVio.Ads.Native
{
    public abstract class NativeSingletonBase<T> : Singleton<T>, INativeSingleton where T : UnityEngine.MonoBehaviour
    {
        protected NativeBase Native;
        protected NativeSettings Settings;

        protected abstract void InitOnStart();

        protected NativeSingletonBase()
        {
        }

        /// <summary>
        /// Inits the object every time it's active again
        /// </summary>
        void Start()
        {
            InitOnStart();

            // Replays settings registered before Start, now that InitOnStart has had the chance to
            // create Native. A subclass that already forwarded them in InitOnStart gets them
            // registered a second time here.
            if (Settings != null)
            {
                RegisterSettings(Settings);
            }
        }

        public bool HasNative(NativeAdType adType)
        {
            if (L.Logging.IsDebugging)
            {
                L.Logging.Info(this, "HasNative " + adType);
            }

            return Native != null && Native.HasNative(adType);
        }

        virtual public bool IsSupportedPlatformOrEditor()
        {
            return BuildTarget.IsAnyAndroid() || BuildTarget.IsAnyIOS();
        }

        /// <summary>
        /// Native is not null-checked here or in UseNativeAd. Both therefore need Start to have
        /// created it on a supported target.
        /// </summary>
        public void MemorizeAd(NativeAdBase ad)
        {
            Native.MemorizeAd(ad);
        }

        public NativeAdBase UseNativeAd(NativeAdUseMode useMode, NativeAdType adType)
        {
            return Native.UseNativeAd(useMode, adType);
        }

        public void RegisterSettings(NativeSettings settings)
        {
            if (L.Logging.IsDebugging)
            {
                L.Logging.Info(this, "RegisterSettings");
            }

            Settings = settings;

            if (IsSupportedPlatformOrEditor() && Native != null && Settings != null)
            {
                Native.RegisterSettings(settings);
            }
        }

        private void OnApplicationPause(bool pauseStatus)
        {
            if (L.Logging.IsDebugging)
            {
                L.Logging.Info(this, "OnApplicationPause: " + pauseStatus);
            }

            if (Native != null)
            {
                Native.OnApplicationPauseInternal(pauseStatus);
            }
        }
    }
}
