// Stand-in for the device's native side (the Android and iOS plug-in): a device is not rebuilt,
// so its facts are plain settable values; the advertising id's hashes are computed for real.
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;

namespace CalbeVio.Infrastructure
{
    public static class NativeCodeHelper
    {
        public static string BundleIdentifier = "com.studio.example.aquarium";
        public static string DeviceModel = "Stand-in Phone";
        public static string OSVersion = "14";
        public static string Locale = "en_US";
        public static int ScreenWidth = 1080;
        public static int ScreenHeight = 1920;
        public static bool Tablet;
        /// <summary>
        /// The advertising id as the device would give it now; empty when tracking is limited.
        /// RequeryAdId reads it into what GetAdId returns.
        /// </summary>
        public static string DeviceAdId = string.Empty;
        public static readonly HashSet<string> InstalledApps = new HashSet<string>();
        private static string _adId = string.Empty;

        public static string GetBundleIdentifier() { return BundleIdentifier; }
        public static string GetDeviceModel() { return DeviceModel; }
        public static string GetOSVersion() { return OSVersion; }
        public static string GetLocale() { return Locale; }
        public static int GetScreenWidth() { return ScreenWidth; }
        public static int GetScreenHeight() { return ScreenHeight; }
        public static bool IsTablet() { return Tablet; }
        public static string GetAdId() { return _adId; }

        public static void RequeryAdId()
        {
            _adId = DeviceAdId;
        }

        public static string GetAdIdSHA1()
        {
            return Hash(SHA1.HashData(Encoding.UTF8.GetBytes(_adId)));
        }

        public static string GetAdIdMD5()
        {
            return Hash(MD5.HashData(Encoding.UTF8.GetBytes(_adId)));
        }

        /// <summary>
        /// Android asks by package id, iOS by URL scheme; both are looked up in InstalledApps.
        /// </summary>
        public static bool IsAppInstalled(string appIdForAndroidAndUrlSchemeForIOS)
        {
            return InstalledApps.Contains(appIdForAndroidAndUrlSchemeForIOS);
        }

        private static string Hash(byte[] hash)
        {
            return string.IsNullOrEmpty(_adId) ? string.Empty : Convert.ToHexString(hash).ToLowerInvariant();
        }
    }
}
