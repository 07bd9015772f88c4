/*
 * Holds the provider's app tokens along with the intervals and counts that the native ad fetcher
 * reads. GetAppToken chooses the token by build target, and an empty result stops fetching.
 */
using UnityEngine;
using N = CalbeVio.Ads.Native;
using T = CalbeVio.Target;

namespace CalbeVio.Ads.Native.PubNative
{
    public class PubNativeSettings
    {
        protected string AppTokenAndroidGP;
        protected string AppTokenIOS;

        public PubNativeSettings(
            string appTokenAndroidGP,
            string appTokenIOS,
            int adCount,
            int imageReloadInSeconds,
            int imageReloadTries,
            int recacheAdsInSeconds,
            int invalidateAdsInSeconds,
            int adReloadWhenErrorInSeconds,
            int impressionRetryInSeconds,
            int impressionRetryTries
        )
        {
            AppTokenAndroidGP = appTokenAndroidGP;
            AppTokenIOS = appTokenIOS;
            // Values are stored as given, with no range checks. AdCount goes straight into the
            // ad_count request parameter. RecacheAdsInSeconds and AdReloadWhenErrorInSeconds are
            // the delays PubNative uses to schedule its next fetch after a success and after an
            // error.
            AdCount = adCount;

            ImageReloadInSeconds = imageReloadInSeconds;
            ImageReloadTries = imageReloadTries;
            RecacheAdsInSeconds = recacheAdsInSeconds;
            InvalidateAdsInSeconds = invalidateAdsInSeconds;
            AdReloadWhenErrorInSeconds = adReloadWhenErrorInSeconds;
            ImpressionRetryInSeconds = impressionRetryInSeconds;
            ImpressionRetryTries = impressionRetryTries;
        }

        public int AdCount { get; protected set; }
        public int ImageReloadInSeconds { get; protected set; }
        public int ImageReloadTries { get; protected set; }
        public int RecacheAdsInSeconds { get; protected set; }
        public int InvalidateAdsInSeconds { get; protected set; }
        public int AdReloadWhenErrorInSeconds { get; protected set; }
        public int ImpressionRetryInSeconds { get; protected set; }
        public int ImpressionRetryTries { get; protected set; }

        public string GetAppToken()
        {
            // The checks run in this order and the first match wins. The editor therefore uses the
            // Android token, an Amazon build gets an empty token, and any unmatched target also
            // gets an empty token.
            if (T.BuildTarget.IsAndroidGooglePlay())
            {
                return AppTokenAndroidGP;
            }

            if (T.BuildTarget.IsEditor())
            {
                return AppTokenAndroidGP;
            }

            if (T.BuildTarget.IsAndroidAmazon())
            {
                return string.Empty;
            }

            if (T.BuildTarget.IsAnyIOS())
            {
                return AppTokenIOS;
            }

            return string.Empty;
        }
    }
}
