/*
 * Picks the sprite, texture or size rectangle of a native ad that matches an ad type. Banner and
 * Interstitial select their own assets, and every other type falls back to the icon assets.
 */
using UnityEngine;
using N = CalbeVio.Ads.Native;

namespace CalbeVio.Ads.Native
{
    public static class NativeAdTypeExtensions
    {
        public static Sprite GetSprite(this NativeAdType adType, NativeAdBase nativeAd)
        {
            switch (adType)
            {
                case NativeAdType.Banner:
                    return nativeAd.BannerSprite;
                case NativeAdType.Interstitial:
                    return nativeAd.InterstitialSprite;
            }

            // Reached for any type other than Banner or Interstitial, so a new ad type defaults to
            // the icon. A null nativeAd throws here or in the switch cases.
            return nativeAd.IconSprite;
        }

        public static Texture GetTexture(this NativeAdType adType, NativeAdBase nativeAd)
        {
            switch (adType)
            {
                case NativeAdType.Banner:
                    return nativeAd.BannerTexture;
                case NativeAdType.Interstitial:
                    return nativeAd.InterstitialTexture;
            }

            return nativeAd.IconTexture;
        }

        public static Rect GetSize(this NativeAdType adType, NativeAdBase nativeAd)
        {
            switch (adType)
            {
                case NativeAdType.Banner:
                    return nativeAd.BannerSize;
                case NativeAdType.Interstitial:
                    return nativeAd.InterstitialSize;
            }

            return nativeAd.IconSize;
        }
    }
}
