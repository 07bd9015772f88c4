/*
 * Checks the in-house native ad backend and source selection using ads built from generated
 * sprites. Ads become ready only after one host frame. The tests then look at how ads are handed
 * out with each use mode, filtered by installed apps or missing assets, and clicked through to a
 * store URL or a purchase callback.
 */
using System;
using System.Linq;
using CalbeVio.Ads.Native;
using CalbeVio.Ads.Native.InHouseAds;
using CalbeVio.Ads.Native.PubNative;
using CalbeVio.Infrastructure;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class NativeAdTests : HostTest
    {
        private static Sprite Image(int w, int h)
        {
            // A size of 0 gives a null sprite, which stands for an ad without that asset. Any
            // other size gives a sprite covering the whole texture, pivoted at its centre.
            return w == 0 ? null : Sprite.Create(new Texture2D(w, h), new Rect(0, 0, w, h), new Vector2(0.5f, 0.5f));
        }

        private static InHouseAdsAdSpecification Ad(string title, int icon = 80, int banner = 1200, Action purchase = null)
        {
            // The icon is square, the interstitial is 640 by 960 and the banner is the given width
            // by 627. The bundle id is "com.a." plus the title and the URL scheme is the title
            // plus "://". The purchase flag is true only when a callback is given.
            return new InHouseAdsAdSpecification(title, "", "Get", Image(icon, icon), Image(640, 960), Image(banner, 627), "com.a." + title, title + "://", purchase != null, purchase);
        }

        private static NativeSettings Settings(bool removeInstalled, params InHouseAdsAdSpecification[] ads)
        {
            // The network settings have empty tokens and zero for every number, so only the
            // in-house list, kept in the given order, matters here.
            return new NativeSettings(new PubNativeSettings("", "", 0, 0, 0, 0, 0, 0, 0, 0), new InHouseAdsSettings(ads.ToList(), removeInstalled));
        }

        private static INativeSingleton HouseAds(bool removeInstalled, params InHouseAdsAdSpecification[] ads)
        {
            INativeSingleton native = NativeAdSource.InHouse.GetNative(Settings(removeInstalled, ads), NativeAdType.Icon);
            // One frame of 0.1 s is enough to make the ads ready, as the first test shows.
            Host.Frame(0.1f);
            return native;
        }

        [Fact]
        public void HouseAdsAreReadyAfterStart()
        {
            INativeSingleton native = NativeAdSource.InHouse.GetNative(Settings(false, Ad("reef")), NativeAdType.Icon);
            Assert.False(native.HasNative(NativeAdType.Icon));

            Host.Frame(0.1f);
            Assert.Equal("reef", native.UseNativeAd(NativeAdUseMode.KeepCached, NativeAdType.Icon).Title);
        }

        [Theory]
        [InlineData(true, "wreck")]
        [InlineData(false, "reef")]
        public void InstalledAppIsDroppedWhileOthersRemain(bool othersRemain, string first)
        {
            // Matching the scheme marks reef as installed. With removeInstalled set, reef is
            // skipped while wreck remains, but as the only ad it is still handed out. In both
            // cases taking it with RemoveFromCache leaves nothing.
            NativeCodeHelper.InstalledApps.Add("reef://");
            INativeSingleton native = othersRemain ? HouseAds(true, Ad("reef"), Ad("wreck")) : HouseAds(true, Ad("reef"));

            Assert.Equal(first, native.UseNativeAd(NativeAdUseMode.RemoveFromCache, NativeAdType.Icon).Title);
            Assert.False(native.HasNative(NativeAdType.Icon));
        }

        [Theory]
        [InlineData(NativeAdUseMode.KeepCached, "reef")]
        [InlineData(NativeAdUseMode.RemoveFromCache, "wreck")]
        public void UseModeKeepsOrRemovesTheAd(NativeAdUseMode mode, string second)
        {
            INativeSingleton native = HouseAds(false, Ad("reef"), Ad("wreck"));

            // With KeepCached, the first ad stays at the front and comes back again. With
            // RemoveFromCache, the next call gets wreck.
            native.UseNativeAd(mode, NativeAdType.Icon);
            Assert.Equal(second, native.UseNativeAd(mode, NativeAdType.Icon).Title);
        }

        [Fact]
        public void ClickOpensTheStoreOrRunsThePurchase()
        {
            Application.platform = RuntimePlatform.Android;
            Application.isEditor = false;
            int bought = 0;
            INativeSingleton native = HouseAds(false, Ad("reef"), Ad("pearls", purchase: () => bought++));

            native.UseNativeAd(NativeAdUseMode.RemoveFromCache, NativeAdType.Icon).InvokeOnClick();
            Assert.Equal("market://details?id=com.a.reef", Application.lastOpenedURL);
            native.UseNativeAd(NativeAdUseMode.RemoveFromCache, NativeAdType.Icon).InvokeOnClick();
            Assert.Equal(1, bought);
            Assert.Equal("market://details?id=com.a.reef", Application.lastOpenedURL);
        }

        [Theory]
        [InlineData(NativeAdSource.PubNative, NativeAdType.Banner, typeof(PubNativeSingleton))]
        [InlineData(NativeAdSource.InHouse, NativeAdType.Icon, typeof(InHouseAdsSingleton))]
        [InlineData(NativeAdSource.Any, NativeAdType.Icon, typeof(PubNativeSingleton))]
        [InlineData(NativeAdSource.Any, NativeAdType.Banner, typeof(InHouseAdsSingleton))]
        public void SourcePicksTheBackendOrTheNextWithThatType(NativeAdSource source, NativeAdType adType, Type expected)
        {
            NativeSettings settings = Settings(false, Ad("reef"));
            // The first call sets up both backends and the frame readies the in-house ads. Next, a
            // network ad with no banner is stored, so the network backend can give an Icon but not
            // a Banner.
            NativeAdSource.Any.GetNative(settings, NativeAdType.Icon);
            Host.Frame(0.1f);
            settings.GetNative(NativeTypes.PubNative).MemorizeAd(Ad("net", banner: 0).Create(settings));

            // A named source always returns its own backend, even for a type it cannot fill. Any
            // takes the network backend when it has that type and otherwise falls back to the
            // in-house one.
            Assert.IsType(expected, source.GetNative(settings, adType));
        }

        [Theory]
        [InlineData(NativeAdType.Icon, 80, 80)]
        [InlineData(NativeAdType.Banner, 1200, 627)]
        [InlineData(NativeAdType.Interstitial, 640, 960)]
        public void TypePicksItsAsset(NativeAdType adType, int width, int height)
        {
            NativeAdBase ad = HouseAds(false, Ad("reef")).UseNativeAd(NativeAdUseMode.KeepCached, adType);

            // The texture is the sprite's own texture, and the size is the whole texture
            // rectangle.
            Assert.Same(adType.GetSprite(ad).texture, adType.GetTexture(ad));
            Assert.Equal(width, adType.GetTexture(ad).width);
            Assert.Equal(new Rect(0, 0, width, height), adType.GetSize(ad));
        }

        [Fact]
        public void AdWithoutTheAssetIsNotHandedOutForThatType()
        {
            // Reef lacks a banner and wreck lacks an icon. With KeepCached, each type skips the ad
            // missing its asset and finds the other one.
            INativeSingleton native = HouseAds(false, Ad("reef", banner: 0), Ad("wreck", icon: 0));

            Assert.Equal("wreck", native.UseNativeAd(NativeAdUseMode.KeepCached, NativeAdType.Banner).Title);
            Assert.Equal("reef", native.UseNativeAd(NativeAdUseMode.KeepCached, NativeAdType.Icon).Title);
        }
    }
}
