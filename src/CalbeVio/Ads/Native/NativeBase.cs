/*
 * Base component of an ad backend. Its Ads list is the cache: MemorizeAd appends to it, and
 * HasNative and UseNativeAd search it in insertion order for the first ready ad that has the
 * wanted image. Awake and Start only forward to the virtual hooks, and RegisterSettings keeps the
 * settings for subclasses. After a use, RemoveFromCache drops the ad from the list, while
 * KeepCached leaves it in place, so later calls return the same ad again.
 */
using System.Collections.Generic;
using UnityEngine;
using CalbeVio.Target;

namespace CalbeVio.Ads.Native
{
    /// <summary>
    /// An ad backend: the component that a backend's singleton adds, holding the ads ready for
    /// use.
    /// </summary>
    public abstract class NativeBase : MonoBehaviour
    {
        protected List<NativeAdBase> Ads = new List<NativeAdBase>();
        protected NativeSettings Settings;

        void Awake()
        {
            InitOnAwake();
        }

        void Start()
        {
            InitOnStart();
        }

        protected virtual void InitOnAwake()
        {
        }

        protected virtual void InitOnStart()
        {
        }

        /// <summary>
        /// The editor counts as both Android and iOS here, so in the editor every backend that asks
        /// this sees a supported platform.
        /// </summary>
        protected virtual bool IsSupportedPlatform()
        {
            return BuildTarget.IsAnyAndroid() || BuildTarget.IsAnyIOS();
        }

        public virtual void RegisterSettings(NativeSettings settings)
        {
            Settings = settings;
        }

        public bool HasNative(NativeAdType adType)
        {
            return GetIndexOfFirstAd(adType) >= 0;
        }

        public virtual NativeAdBase UseNativeAd(NativeAdUseMode useMode, NativeAdType adType)
        {
            // The index is taken before any removal, so the ad returned is the one that
            // RemoveFromCache drops; a search that finds nothing returns null and leaves the list
            // untouched.
            int index = GetIndexOfFirstAd(adType);
            if (index < 0)
            {
                return null;
            }
            NativeAdBase ad = Ads[index];
            UseNativeAdInternal(useMode, index);
            return ad;
        }

        public virtual void MemorizeAd(NativeAdBase ad)
        {
            Ads.Add(ad);
        }

        /// <summary>
        /// The first ready ad that has the image of that type, or -1.
        /// </summary>
        protected int GetIndexOfFirstAd(NativeAdType adType)
        {
            // FindIndex gives -1 when no ad matches, which HasNative turns into false and
            // UseNativeAd into null.
            return Ads.FindIndex(ad => ad.IsReady() && adType.GetSprite(ad) != null);
        }

        protected void UseNativeAdInternal(NativeAdUseMode useMode, int index)
        {
            if (useMode == NativeAdUseMode.RemoveFromCache)
            {
                Ads.RemoveAt(index);
            }
        }

        public virtual void OnApplicationPauseInternal(bool pauseStatus)
        {
        }
    }
}
