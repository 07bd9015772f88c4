/*
 * Opens store pages for other apps and checks whether an app is installed. Each opening method
 * builds a platform-specific URL from a prefix and the given id, then hands it to
 * Application.OpenURL. When no build target matches, a default URL is opened instead. The install
 * check is delegated to native code.
 */
using UnityEngine;
using CalbeVio.Network;
using T = CalbeVio.Target;
using CalbeVio.Singleton;
using L = CalbeVio.Logging.Logging;
using CalbeVio.Infrastructure;

namespace CalbeVio.ForeignApp
{
    public static class ForeignAppHelper
    {
        private const string URL_DEFAULT = "http://www.studio.example";

        private const string URL_APP_IOS = "itms-apps://itunes.apple.com/WebObjects/MZStore.woa/wa/viewSoftware?id=";
        private const string URL_APP_GOOGLEPLAY = "market://details?id=";
        private const string URL_APP_AMAZON = "amzn://apps/android?p=";

        private const string URL_RATING_IOS = "itms-apps://itunes.apple.com/WebObjects/MZStore.woa/wa/viewContentsUserReviews?type=Purple+Software&id=";
        private const string URL_RATING_GOOGLEPLAY = "market://details?id=";
        private const string URL_RATING_AMAZON = "amzn://apps/android?p=";

        public static void ShowRatingDialogForApp(string appIdOrRatingLink)
        {
            string url = URL_DEFAULT;

            // The first match wins. tvOS uses the argument as a complete link. On Google Play and
            // Amazon the rating prefix equals the install prefix, so both methods open the same
            // store page.
            if (T.BuildTarget.IsAndroidGooglePlay(false))
            {
                url = URL_RATING_GOOGLEPLAY + appIdOrRatingLink;
            }
            else if (T.BuildTarget.IsAndroidAmazon(false))
            {
                url = URL_RATING_AMAZON + appIdOrRatingLink;
            }
            else if (T.BuildTarget.IsIOS(false))
            {
                url = URL_RATING_IOS + appIdOrRatingLink;
            }
            else if (T.BuildTarget.IsTVOS(false))
            {
                url = appIdOrRatingLink;
            }

            if (L.IsDebugging)
            {
                L.Log("ForeignAppHelper", "ShowRatingDialogForApp: " +  url);
            }

            Application.OpenURL(url);
        }

        public static void ShowAppInstallDialogForApp(string appId)
        {
            string url = URL_DEFAULT;

            // Unlike the rating method, there is no tvOS branch here, and iOS is tested with
            // IsAnyIOS instead of IsIOS.
            if (T.BuildTarget.IsAndroidGooglePlay(false))
            {
                url = URL_APP_GOOGLEPLAY + appId;
            }
            else if (T.BuildTarget.IsAndroidAmazon(false))
            {
                url = URL_APP_AMAZON + appId;
            }
            else if (T.BuildTarget.IsAnyIOS(false))
            {
                url = URL_APP_IOS + appId;
            }

            if (L.IsDebugging)
            {
                L.Log("ForeignAppHelper", "ShowAppInstallDialogForApp: " + url);
            }

            Application.OpenURL(url);
        }

        public static bool IsAppInstalled(string appIdForAndroidAndUrlSchemeForIOS)
        {
            if (L.IsDebugging)
            {
                L.Log("ForeignAppHelper", "IsAppInstalled: " + appIdForAndroidAndUrlSchemeForIOS);
            }

            // The argument is an Android package id or an iOS URL scheme, passed as the caller
            // gave it. The result comes straight from NativeCodeHelper.
            return NativeCodeHelper.IsAppInstalled(appIdForAndroidAndUrlSchemeForIOS);
        }
    }
}
