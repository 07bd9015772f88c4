/*
 * Fetches native ads from a remote promotions API and keeps them cached. Awake requeries the
 * advertising id, and Start calls CacheNative, which waits once for that id. CacheNativeInternal
 * then gathers device data, builds the request URL and runs a coroutine whose result goes to
 * HandleNativeResponse. Each response parses ads into the in-progress list, drops time-expired
 * cached ads and schedules the next fetch on every path. Parsed ads enter the usable Ads list only
 * when MemorizeAd is called for them, and ForgetAd discards ones that are never memorized.
 */
using CalbeVio.Infrastructure;
using CalbeVio.Network;
using CalbeVio.Target;
using UnityEngine;
using System.Collections.Generic;
using MiniJSON;
using System.Collections;
using L = CalbeVio.Logging.Logging;
using T = CalbeVio.Target;
using CalbeVio.Singleton;
using CalbeVio.Threading;

namespace CalbeVio.Ads.Native.PubNative
{
    public class PubNative : NativeBase
    {
        /// <summary>
        /// With no advertising id yet, the fetch is retried once after 3 seconds. That retry skips
        /// the id check and requests without an id if it is still missing.
        /// </summary>
        private const int DELAY_WAITFOR_ADID_IN_SECONDS = 3;

        /// <summary>
        /// Placeholders {0} to {6} take encoded values and {7} takes the ad count. {8} takes the
        /// pre-built tail of extra parameters, each of which already starts with the separator.
        /// </summary>
        private const string REQUEST_TEMPLATE =
            "https://api.pubnative.net/api/partner/v2/promotions/native?app_token={0}&bundle_id={1}&icon_size={2}&banner_size={3}&os={4}&os_version={5}&device_model={6}&ad_count={7}{8}";

        private const string SEPERATOR = "&";

        private const string ICON_SIZE = "80x80";
        private const string FULLSCREEN_SIZE = "1200x627";

        private const string OS_ANDROID = "android";
        private const string OS_IOS = "ios";

        private const string IOS_ADID = "apple_idfa";
        private const string IOS_ADID_SHA1 = "apple_idfa_sha1";
        private const string IOS_ADID_MD5 = "apple_idfa_md5";

        private const string ANDROID_ADID = "android_advertiser_id";
        private const string ANDROID_ADID_SHA1 = "android_advertiser_id_sha1";
        private const string ANDROID_ADID_MD5 = "android_advertiser_id_md5";

        private const string ADID_TEMPLATE = "{0}={1}";
        private const string ADID_UNKNOWN = "no_user_id=1";

        private const string DEVICE_TABLET = "tablet";
        private const string DEVICE_PHONE = "phone";
        private const string DEVICE_TEMPLATE = "device_type={0}";

        private const string RESOLUTION_TEMPLATE = "device_resolution={0}x{1}";
        private const string LOCALE_TEMPLATE = "locale={0}";

        private const string RESPONSE_STATUS = "status";
        private const string RESPONSE_STATUS_OK = "ok";
        /// <summary>
        /// Holds ads parsed from a response but not yet memorized. UseNativeAd reads from Ads, so
        /// these stay unused until MemorizeAd moves them over.
        /// </summary>
        private List<NativeAdBase> AdsInProgress = new List<NativeAdBase>();
        private const string RESPONSE_ADS = "ads";

        private delegate void LoadRequestCallback(string error, string response);

        public override NativeAdBase UseNativeAd(NativeAdUseMode useMode, NativeAdType adType)
        {
            if (!HasNative(adType))
            {
                return null;
            }

            // The ad is read from Ads before UseNativeAdInternal receives its index. A negative
            // index means no matching ad was found, even though HasNative passed.
            int index = GetIndexOfFirstAd(adType);

            if (index >= 0)
            {
                NativeAdBase ad = Ads[index];
                UseNativeAdInternal(useMode, index);
                return ad;
            }

            return null;
        }

        public override void MemorizeAd(NativeAdBase ad)
        {
            // Moves rather than copies: the ad leaves the in-progress list and joins Ads only if
            // not already present, so memorizing twice is harmless.
            AdsInProgress.Remove(ad);

            if (!Ads.Contains(ad))
            {
                Ads.Add(ad);
            }
        }

        protected void MemorizeAdInProgress(NativeAdBase ad)
        {
            if (!AdsInProgress.Contains(ad))
            {
                AdsInProgress.Add(ad);
            }
        }

        public void ForgetAd(NativeAdBase ad)
        {
            AdsInProgress.Remove(ad);
        }

        private string GetRequestUrl(string deviceModel, string advertisingIdentifier, string advertisingIdentifierSHA1, string advertisingIdentifierMD5, string operatingSystemVersion, string locale, int screenWidth, int screenHeight, bool isTablet)
        {
            // An empty token yields an empty URL, and CacheNativeInternal then returns without
            // scheduling another fetch.
            string appToken = Settings.PubNativeSettings.GetAppToken();

            if (string.IsNullOrEmpty(appToken))
            {
                return string.Empty;
            }

            string bundleId = NativeCodeHelper.GetBundleIdentifier();
            string os = BuildTarget.IsAnyIOS() ? OS_IOS : OS_ANDROID;
            string adId = string.Empty;

            // Hashed ids are sent only alongside a raw id, and with no raw id the request carries
            // no_user_id=1 instead. Take an Android 1080x1920 phone with id abc, no hashes and
            // locale en: the tail is
            // &android_advertiser_id=abc&locale=en&device_resolution=1080x1920&device_type=phone.
            if (!string.IsNullOrEmpty(advertisingIdentifier))
            {
                adId += SEPERATOR + string.Format(ADID_TEMPLATE, NetworkingHelper.EncodeUrl(BuildTarget.IsAnyIOS() ? IOS_ADID : ANDROID_ADID), NetworkingHelper.EncodeUrl(advertisingIdentifier));

                if (!string.IsNullOrEmpty(advertisingIdentifierSHA1))
                {
                    adId += SEPERATOR + string.Format(ADID_TEMPLATE, NetworkingHelper.EncodeUrl(BuildTarget.IsAnyIOS() ? IOS_ADID_SHA1 : ANDROID_ADID_SHA1), NetworkingHelper.EncodeUrl(advertisingIdentifierSHA1));
                }

                if (!string.IsNullOrEmpty(advertisingIdentifierMD5))
                {
                    adId += SEPERATOR + string.Format(ADID_TEMPLATE, NetworkingHelper.EncodeUrl(BuildTarget.IsAnyIOS() ? IOS_ADID_MD5 : ANDROID_ADID_MD5), NetworkingHelper.EncodeUrl(advertisingIdentifierMD5));
                }
            }
            else
            {
                adId += SEPERATOR + ADID_UNKNOWN;
            }

            if (!string.IsNullOrEmpty(locale))
            {
                adId += SEPERATOR + string.Format(LOCALE_TEMPLATE, NetworkingHelper.EncodeUrl(locale));
            }

            // Both sides must exceed 1, so a reported 0 or 1 leaves out the resolution entirely.
            if (screenWidth > 1 && screenHeight > 1)
            {
                adId += SEPERATOR + string.Format(RESOLUTION_TEMPLATE, screenWidth, screenHeight);
            }

            adId += SEPERATOR + string.Format(DEVICE_TEMPLATE, NetworkingHelper.EncodeUrl(isTablet ? DEVICE_TABLET : DEVICE_PHONE));

            return string.Format(
                REQUEST_TEMPLATE,
                NetworkingHelper.EncodeUrl(appToken),
                NetworkingHelper.EncodeUrl(bundleId),
                NetworkingHelper.EncodeUrl(ICON_SIZE),
                NetworkingHelper.EncodeUrl(FULLSCREEN_SIZE),
                NetworkingHelper.EncodeUrl(os),
                NetworkingHelper.EncodeUrl(operatingSystemVersion),
                NetworkingHelper.EncodeUrl(deviceModel),
                Settings.PubNativeSettings.AdCount,
                adId
            );
        }

        private void RemoveInvalidAds()
        {
            List<NativeAdBase> removedAds = new List<NativeAdBase>();

            // Each cached ad is cast to PubNativeAd to check its age. Removal happens in a second
            // pass because Ads cannot change while it is being enumerated.
            foreach (PubNativeAd ad in Ads)
            {
                if (ad.IsInvalidatedDueToTime())
                {
                    removedAds.Add(ad);
                }
            }

            if (L.IsDebugging)
            {
                L.Info(this, "RemoveInvalidAds: " + removedAds.Count);
            }

            foreach (NativeAdBase ad in removedAds)
            {
                Ads.Remove(ad);
            }
        }

        private void HandleNativeResponse(string error, string response)
        {
            try
            {
                // A transport error skips parsing and retries after AdReloadWhenErrorInSeconds
                // instead of the normal recache interval.
                if (!string.IsNullOrEmpty(error))
                {
                    if (L.IsDebugging)
                    {
                        L.Log(this, "HandleNativeResponse error: " + error);
                    }

                    Singleton<ThreadingHandler>.Instance.QueueOnMainThread(CacheNativeInternal, Settings.PubNativeSettings.AdReloadWhenErrorInSeconds);
                }
                else
                {
                    Dictionary<string, object> dictionary = Json.Deserialize(response) as Dictionary<string, object>;

                    // A missing status or ads key throws from the dictionary indexer and lands in
                    // the catch block, which retries like a transport error.
                    string status = dictionary[RESPONSE_STATUS] as string;
                    List<object> ads = dictionary[RESPONSE_ADS] as List<object>;

                    if (L.IsDebugging)
                    {
                        L.Info(this, "HandleNativeResponse status: " + status + "/" + ads.Count + "(" + Ads.Count + ";" + AdsInProgress.Count + ")");
                    }

                    foreach (Dictionary<string, object> ad in ads)
                    {
                        // New ads wait in the in-progress list until MemorizeAd is called; only
                        // Ads is pruned for age here.
                        NativeAdBase adBase = PubNativeAd.Create(Settings, ad);
                        MemorizeAdInProgress(adBase);
                    }

                    RemoveInvalidAds();

                    if (L.IsDebugging)
                    {
                        L.Info(this, "HandleNativeResponse: (" + Ads.Count + ";" + AdsInProgress.Count + ")");
                    }

                    // Success schedules the next full fetch after RecacheAdsInSeconds, which keeps
                    // the cache refreshing.
                    Singleton<ThreadingHandler>.Instance.QueueOnMainThread(CacheNativeInternal, Settings.PubNativeSettings.RecacheAdsInSeconds);
                }
            }
            catch (System.Exception exception)
            {
                if (L.IsDebugging)
                {
                    L.Log(this, "HandleNativeResponse: " + exception.Message);
                }

                // Every failure path, including unparsable JSON, reschedules a fetch so the
                // refresh cycle does not end on one bad response.
                Debug.LogException(exception);
                Singleton<ThreadingHandler>.Instance.QueueOnMainThread(CacheNativeInternal, Settings.PubNativeSettings.AdReloadWhenErrorInSeconds);
            }
        }

        private void CacheNative()
        {
            string adId = NativeCodeHelper.GetAdId();

            if (string.IsNullOrEmpty(adId))
            {
                if (L.IsDebugging)
                {
                    L.Log(this, "CacheNative: waiting for adid");
                }

                // Schedules CacheNativeInternal rather than CacheNative, which is why the wait for
                // the id is not repeated.
                Singleton<ThreadingHandler>.Instance.QueueOnMainThread(CacheNativeInternal, DELAY_WAITFOR_ADID_IN_SECONDS);
                return;
            }

            CacheNativeInternal();
        }

        private void CacheNativeInternal()
        {
            // Device data is re-read on every fetch, so after a resume has requeried the id, the
            // next request sends the new one.
            string deviceModel = NativeCodeHelper.GetDeviceModel();
            string advertisingIdentifier = NativeCodeHelper.GetAdId();
            string advertisingIdentifierSHA1 = NativeCodeHelper.GetAdIdSHA1();
            string advertisingIdentifierMD5 = NativeCodeHelper.GetAdIdMD5();
            string operatingSystemVersion = NativeCodeHelper.GetOSVersion();
            bool isTablet = NativeCodeHelper.IsTablet();
            int screenWidth = NativeCodeHelper.GetScreenWidth();
            int screenHeight = NativeCodeHelper.GetScreenHeight();
            string locale = NativeCodeHelper.GetLocale();

            string url = GetRequestUrl(deviceModel, advertisingIdentifier, advertisingIdentifierSHA1, advertisingIdentifierMD5, operatingSystemVersion, locale, screenWidth, screenHeight, isTablet);

            if (L.IsDebugging)
            {
                L.Log(this, "CacheNative: " + url);
            }

            if (string.IsNullOrEmpty(url))
            {
                return;
            }

            StartCoroutine(
                LoadRequestEnumerator(url,
                (error, response) =>
                {
                    HandleNativeResponse(error, response);
                }
                )
            );
        }

        private static IEnumerator LoadRequestEnumerator(string url, LoadRequestCallback callback)
        {
            using (WWW www = new WWW(url))
            {
                // The callback gets the error text and an empty body on failure, or an empty error
                // and the body on success. The handler decides by the error alone.
                yield return www;
                callback(!string.IsNullOrEmpty(www.error) ? www.error : string.Empty, !string.IsNullOrEmpty(www.error) ? string.Empty : www.text);
            }
        }

        protected override void InitOnStart()
        {
            if (L.IsDebugging)
            {
                L.Info(this, "InitOnStart");
            }

            // Only Google Play Android and iOS builds start fetching. On other targets no request
            // is ever made.
            if (IsSupportedPlatform())
            {
                CacheNative();
            }
        }

        protected override void InitOnAwake()
        {
            if (L.IsDebugging)
            {
                L.Info(this, "InitOnAwake");
            }

            // Requested at Awake so the id may be available by Start, when CacheNative first
            // checks it.
            NativeCodeHelper.RequeryAdId();
        }

        protected override bool IsSupportedPlatform()
        {
            return BuildTarget.IsAndroidGooglePlay() || BuildTarget.IsAnyIOS();
        }

        public override void OnApplicationPauseInternal(bool pauseStatus)
        {
            base.OnApplicationPauseInternal(pauseStatus);

            // On resume (pauseStatus false) the advertising id is requeried, and later fetches
            // pick up any change.
            if (!pauseStatus)
            {
                NativeCodeHelper.RequeryAdId();
            }
        }
    }
}
