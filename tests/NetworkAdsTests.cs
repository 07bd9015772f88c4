/*
 * Starts a local ad service, points every WWW request at it through WWW_BASE_URL, and plays the
 * network backend outside the editor on frames of one second. The tests check the query built from
 * device facts, the wait for an advertising id and its reread after a resume, image loading with
 * retries, the retry after an error answer, ad expiry, and an installer for which no request is
 * made. Each test's service, environment variable and temp folder are cleaned up when the test is
 * disposed.
 */
using System;
using System.IO;
using AdServiceStandIn;
using CalbeVio.Ads.Native;
using CalbeVio.Ads.Native.InHouseAds;
using CalbeVio.Ads.Native.PubNative;
using CalbeVio.Infrastructure;
using UnityEngine;
using Xunit;

namespace Tests
{
    public sealed class NetworkAdsTests : HostTest, IDisposable
    {
        private const string AdId = "38400000-8cf0-11bd-b23e-10b96e40000d";
        private AdService service;
        private string folder;

        /// <summary>
        /// This explicit implementation is what IDisposable callers reach. It stops the service and
        /// clears the variable, so later WWW requests keep their own hosts. It deletes the temp
        /// folder and then calls HostTest's Dispose to reset the host.
        /// </summary>
        void IDisposable.Dispose()
        {
            service?.Dispose();
            Environment.SetEnvironmentVariable("WWW_BASE_URL", null);
            if (folder != null)
            {
                Directory.Delete(folder, true);
            }
            Dispose();
        }

        // Starts the service and a game on the device; the tests then run frames of one second.
        private PubNativeSingleton Play(RuntimePlatform platform, string adId, string dataFile = null, string token = "example-android-token", int recache = 600, int invalidate = 600, string installer = "")
        {
            // The service is started and its address published before the backend is obtained, so
            // its first WWW request already goes to the service.
            service = new AdService(dataFile);
            service.Start();
            Environment.SetEnvironmentVariable("WWW_BASE_URL", service.BaseUrl);
            Application.isEditor = false;
            Application.platform = platform;
            Application.installerName = installer;
            NativeCodeHelper.DeviceAdId = adId;
            // Only the Android token, the recache and invalidate values are varied by these tests;
            // the other numbers are the same for all of them.
            NativeSettings settings = new NativeSettings(new PubNativeSettings(token, "example-ios-token", 2, 5, 2, recache, invalidate, 10, 5, 2), new InHouseAdsSettings(null, false));
            return (PubNativeSingleton)settings.GetNative(NativeTypes.PubNative);
        }

        private string WriteData(string ads)
        {
            // One temp folder per test is created on the first call and reused by later calls. The
            // listed ads are accepted only under the Android token.
            folder ??= Directory.CreateTempSubdirectory().FullName;
            File.Copy(Path.Combine(AppContext.BaseDirectory, "AdService", "icon.png"), Path.Combine(folder, "icon.png"), true);
            File.WriteAllText(Path.Combine(folder, "ads.json"), "{\"app_tokens\": [\"example-android-token\"], \"ads\": [" + ads + "]}");
            return Path.Combine(folder, "ads.json");
        }

        [Fact]
        public void FetchesAdsWithTheDeviceFactsAndHandsThemOut()
        {
            PubNativeSingleton native = Play(RuntimePlatform.Android, AdId);
            Host.Run(5, 1f);

            // Five seconds give exactly one request, whose query carries the token, sizes, OS,
            // device, ad count, id with its hashes, locale, resolution and type.
            Assert.Equal(new[] { "?app_token=example-android-token&bundle_id=com.studio.example.aquarium&icon_size=80x80&banner_size=1200x627&os=android&os_version=14&device_model=Stand-in%20Phone&ad_count=2"
                + "&android_advertiser_id=" + AdId + "&android_advertiser_id_sha1=4dfaa92388699ac6539885aef1719293879985bf&android_advertiser_id_md5=5756ae9022b2ea1e47d84fead75220c8"
                + "&locale=en_US&device_resolution=1080x1920&device_type=phone" }, service.Requests);
            // The banner request gets Reef Builder and the icon request gets Tide Pool Match,
            // after which the cache is empty.
            NativeAdBase ad = native.UseNativeAd(NativeAdUseMode.RemoveFromCache, NativeAdType.Banner);
            Assert.Equal("Reef Builder", ad.Title);
            Assert.Equal("Tide Pool Match", native.UseNativeAd(NativeAdUseMode.RemoveFromCache, NativeAdType.Icon).Title);
            Assert.False(native.HasNative(NativeAdType.Icon));

            // Two impressions lead to a single beacon hit, and the click opens the ad's store URL.
            ad.InvokeOnImpression();
            ad.InvokeOnImpression();
            ad.InvokeOnClick();
            Host.Run(10, 1f);
            Assert.Equal(1, service.BeaconHits);
            Assert.Equal("https://store.example/app/reef-builder", Application.lastOpenedURL);
        }

        [Fact]
        public void WithoutAdIdWaitsThenSendsNoUserIdAndAResumeReadsTheNewId()
        {
            // With an empty id, no request is made in the first 4 s and one is made by 6 s. That
            // request carries no_user_id=1 in place of the id fields.
            Play(RuntimePlatform.IPhonePlayer, string.Empty, recache: 20);
            Host.Run(4, 1f);
            Assert.Empty(service.Requests);
            Host.Run(2, 1f);
            Assert.Single(service.Requests);
            Assert.StartsWith("?app_token=example-ios-token&", service.Requests[0]);
            Assert.EndsWith("&os=ios&os_version=14&device_model=Stand-in%20Phone&ad_count=2&no_user_id=1&locale=en_US&device_resolution=1080x1920&device_type=phone", service.Requests[0]);

            // A new id set while paused is read on resume, so the request within the next 22 s,
            // past the recache of 20, carries it.
            Host.Pause(true);
            NativeCodeHelper.DeviceAdId = AdId;
            Host.Pause(false);
            Host.Run(22, 1f);
            Assert.Equal(2, service.Requests.Count);
            Assert.Contains("&ad_count=2&apple_idfa=" + AdId + "&apple_idfa_sha1=4dfaa923", service.Requests[1]);
        }

        [Fact]
        public void AnAdIsHandedOutOnlyOnceItsImagesLoadWithinTheRetries()
        {
            // Late's banner is missing at first and Never's banner is never written, so neither
            // can be handed out yet.
            PubNativeSingleton native = Play(RuntimePlatform.Android, AdId, WriteData(
                "{\"title\": \"Late\", \"icon\": \"icon.png\", \"banner\": \"late.png\"}, {\"title\": \"Never\", \"icon\": \"icon.png\", \"banner\": \"never.png\"}"));
            Host.Run(5, 1f);
            Assert.False(native.HasNative(NativeAdType.Icon));

            // Once the banner file appears, a retry within 30 s loads it, so Late alone is handed
            // out, and only once.
            File.Copy(Path.Combine(folder, "icon.png"), Path.Combine(folder, "late.png"));
            Host.Run(30, 1f);
            Assert.Equal("Late", native.UseNativeAd(NativeAdUseMode.RemoveFromCache, NativeAdType.Icon).Title);
            Assert.False(native.HasNative(NativeAdType.Icon));
        }

        [Fact]
        public void AnErrorAnswerIsRetriedAfterTheErrorDelay()
        {
            // The service does not list this token and answers with an error. No second request
            // comes within 12 s, but one does by 14 s.
            Play(RuntimePlatform.Android, AdId, token: "unknown-token");
            Host.Run(12, 1f);
            Assert.Single(service.Requests);
            Host.Run(2, 1f);
            Assert.Equal(2, service.Requests.Count);
        }

        [Fact]
        public void AnExpiredAdIsRemovedOnTheNextAnswer()
        {
            // The data is emptied after the first answer, so the answer at about 25 s removes
            // nothing because Old is still under 30 s old. The answer at about 46 s drops it.
            PubNativeSingleton native = Play(RuntimePlatform.Android, AdId, WriteData("{\"title\": \"Old\", \"icon\": \"icon.png\", \"banner\": \"icon.png\"}"), recache: 20, invalidate: 30);
            Host.Run(5, 1f);
            WriteData(string.Empty);
            Host.Run(20, 1f);
            Assert.Equal(2, service.Requests.Count);
            Assert.True(native.HasNative(NativeAdType.Icon));
            Host.Run(21, 1f);
            Assert.Equal(3, service.Requests.Count);
            Assert.False(native.HasNative(NativeAdType.Icon));
        }

        [Fact]
        public void AnAmazonBuildMakesNoRequest()
        {
            // With this installer name, no request is made in 10 s and no ad is ready.
            PubNativeSingleton native = Play(RuntimePlatform.Android, AdId, installer: "com.amazon.venezia");
            Host.Run(10, 1f);
            Assert.Empty(service.Requests);
            Assert.False(native.HasNative(NativeAdType.Icon));
        }
    }
}
