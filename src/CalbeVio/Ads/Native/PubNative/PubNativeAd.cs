/*
 * Builds one ad from one entry of the network's answer, then loads its icon and banner in a
 * coroutine run on the PubNative singleton's component, which it reaches through
 * Settings.GetNative. IsReady stays false until both images have loaded; then the sprites are set
 * and the ad is added to the backend with MemorizeAd. Failed loads and failed impression beacons
 * are retried through ThreadingHandler's delayed queue. Each retry starts a fresh coroutine with
 * new requests, and the ad keeps its own try counters across retries.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using CalbeVio.Singleton;
using CalbeVio.Threading;
using L = CalbeVio.Logging.Logging;

namespace CalbeVio.Ads.Native.PubNative
{
    /// <summary>
    /// One ad of the network's answer. Its icon and banner load first; then it is memorized by the
    /// backend, or forgotten when the images cannot be had. The banner image, asked for in the
    /// fullscreen size, serves interstitials too.
    /// </summary>
    public class PubNativeAd : NativeAdBase
    {
        private const string BEACON_IMPRESSION = "impression";

        NativeSettings Settings;
        string IconUrl;
        string BannerUrl;
        string ClickUrl;
        string ImpressionUrl;
        float CreatedAt;
        int ImageTries;
        int ImpressionTries;
        bool ImpressionStarted;

        /// <summary>
        /// Every key read here must be present, or the indexer throws KeyNotFoundException; a value
        /// that is not a string becomes null, and "beacons" must be a list of dictionaries. If
        /// several impression beacons are listed, the last one wins.
        /// </summary>
        protected PubNativeAd(NativeSettings settings, Dictionary<string, object> ad)
        {
            Settings = settings;
            Title = ad["title"] as string;
            Description = ad["description"] as string;
            CallToActionText = ad["cta_text"] as string;
            IconUrl = ad["icon_url"] as string;
            BannerUrl = ad["banner_url"] as string;
            ClickUrl = ad["click_url"] as string;
            // Age counts from when the answer was parsed, not from when the images arrived.
            CreatedAt = Time.time;

            foreach (Dictionary<string, object> beacon in ad["beacons"] as List<object>)
            {
                if (beacon["type"] as string == BEACON_IMPRESSION)
                {
                    ImpressionUrl = beacon["url"] as string;
                }
            }
        }

        public static PubNativeAd Create(NativeSettings settings, Dictionary<string, object> ad)
        {
            PubNativeAd pubNativeAd = new PubNativeAd(settings, ad);
            pubNativeAd.LoadImages();
            return pubNativeAd;
        }

        private PubNativeSingleton GetPubNative()
        {
            return (PubNativeSingleton)Settings.GetNative(NativeTypes.PubNative);
        }

        private void LoadImages()
        {
            GetPubNative().StartCoroutine(LoadImagesEnumerator());
        }

        /// <summary>
        /// A failed try is repeated after ImageReloadInSeconds, up to ImageReloadTries times;
        /// then the ad is forgotten.
        /// </summary>
        private IEnumerator LoadImagesEnumerator()
        {
            using (WWW icon = new WWW(IconUrl))
            using (WWW banner = new WWW(BannerUrl))
            {
                // Both requests were started before the first yield, so they download together;
                // the second wait often ends at once.
                yield return icon;
                yield return banner;

                if (string.IsNullOrEmpty(icon.error) && string.IsNullOrEmpty(banner.error))
                {
                    IconSprite = ToSprite(icon.texture);
                    BannerSprite = ToSprite(banner.texture);
                    // The interstitial shares the banner sprite, so InterstitialSize always equals
                    // BannerSize.
                    InterstitialSprite = BannerSprite;
                    GetPubNative().MemorizeAd(this);
                }
                else if (ImageTries++ < Settings.PubNativeSettings.ImageReloadTries)
                {
                    Singleton<ThreadingHandler>.Instance.QueueOnMainThread(LoadImages, Settings.PubNativeSettings.ImageReloadInSeconds);
                }
                else
                {
                    if (L.IsDebugging)
                    {
                        L.Log(this, "LoadImages failed: " + icon.error + banner.error);
                    }

                    GetPubNative().ForgetAd(this);
                }
            }
        }

        private static Sprite ToSprite(Texture2D texture)
        {
            return Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));
        }

        public bool IsInvalidatedDueToTime()
        {
            // Strictly greater: with CreatedAt 10 and InvalidateAdsInSeconds 300, the ad is
            // invalid only once Time.time is past 310.
            return Time.time - CreatedAt > Settings.PubNativeSettings.InvalidateAdsInSeconds;
        }

        override public bool IsReady()
        {
            // Only the icon is checked, but the icon and banner are set together in one step, so a
            // set icon means the banner is set too.
            return IconSprite != null;
        }

        override public void InvokeOnClick()
        {
            Application.OpenURL(ClickUrl);
        }

        /// <summary>
        /// The impression beacon is requested once; a failed request is repeated after
        /// ImpressionRetryInSeconds, up to ImpressionRetryTries times.
        /// </summary>
        override public void InvokeOnImpression()
        {
            // The flag is set before sending, so calls made while a send is pending or being
            // retried send nothing new; an ad without an impression beacon never sends.
            if (!ImpressionStarted && !string.IsNullOrEmpty(ImpressionUrl))
            {
                ImpressionStarted = true;
                SendImpression();
            }
        }

        private void SendImpression()
        {
            GetPubNative().StartCoroutine(SendImpressionEnumerator());
        }

        private IEnumerator SendImpressionEnumerator()
        {
            using (WWW www = new WWW(ImpressionUrl))
            {
                yield return www;

                // Only a failed request is repeated. The count works as it does for images: with
                // ImpressionRetryTries 2 there are at most 3 requests.
                if (!string.IsNullOrEmpty(www.error) && ImpressionTries++ < Settings.PubNativeSettings.ImpressionRetryTries)
                {
                    Singleton<ThreadingHandler>.Instance.QueueOnMainThread(SendImpression, Settings.PubNativeSettings.ImpressionRetryInSeconds);
                }
            }
        }
    }
}
