/*
 * Checks store-link building, installed-app lookup and delayed main-thread queueing. Each test
 * sets state on Application or NativeCodeHelper, calls ForeignAppHelper or ThreadingHandler, then
 * checks the last opened URL, the lookup result or a run counter.
 */
using CalbeVio.ForeignApp;
using CalbeVio.Infrastructure;
using CalbeVio.Singleton;
using CalbeVio.Threading;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class StoreLinkTests : HostTest
    {
        /// <summary>
        /// Prefix shared by the expected iOS and tvOS store URLs.
        /// </summary>
        private const string IOS = "itms-apps://itunes.apple.com/WebObjects/MZStore.woa/wa/";

        /// <summary>
        /// The tvOS row expects the bare id "42" for rating but the full store URL for install. The
        /// editor row expects the same fixed page for both.
        /// </summary>
        [Theory]
        [InlineData(RuntimePlatform.Android, "com.android.vending", "com.a.reef", "market://details?id=com.a.reef", "market://details?id=com.a.reef")]
        [InlineData(RuntimePlatform.Android, "com.amazon.venezia", "com.a.reef", "amzn://apps/android?p=com.a.reef", "amzn://apps/android?p=com.a.reef")]
        [InlineData(RuntimePlatform.IPhonePlayer, "", "42", IOS + "viewContentsUserReviews?type=Purple+Software&id=42", IOS + "viewSoftware?id=42")]
        [InlineData(RuntimePlatform.tvOS, "", "42", "42", IOS + "viewSoftware?id=42")]
        [InlineData(RuntimePlatform.LinuxEditor, "", "42", "http://www.studio.example", "http://www.studio.example")]
        public void RatingAndInstallOpenTheStoreUrl(RuntimePlatform platform, string installer, string app, string rating, string install)
        {
            Application.platform = platform;
            // Only the LinuxEditor row runs as the editor, so every other row takes its platform
            // branch.
            Application.isEditor = platform == RuntimePlatform.LinuxEditor;
            Application.installerName = installer;

            ForeignAppHelper.ShowRatingDialogForApp(app);
            Assert.Equal(rating, Application.lastOpenedURL);
            ForeignAppHelper.ShowAppInstallDialogForApp(app);
            Assert.Equal(install, Application.lastOpenedURL);
        }

        [Fact]
        public void InstalledCheckAsksTheDevice()
        {
            // Only "com.a.reef" is registered, so the second lookup shows an unlisted id gives
            // false.
            NativeCodeHelper.InstalledApps.Add("com.a.reef");

            Assert.True(ForeignAppHelper.IsAppInstalled("com.a.reef"));
            Assert.False(ForeignAppHelper.IsAppInstalled("com.a.wreck"));
        }

        [Fact]
        public void QueuedActionRunsOnceItsDelayHasPassed()
        {
            int runs = 0;
            Host.Frame(1f);
            Singleton<ThreadingHandler>.Instance.QueueOnMainThread(() => runs++, 1f);

            // Half the 1-second delay has passed, so the action must not have run yet.
            Host.Frame(0.5f);
            Assert.Equal(0, runs);
            // These frames carry time past the delay, and a count of 1 shows the action ran
            // exactly once.
            Host.Run(2, 0.5f);
            Assert.Equal(1, runs);
        }
    }
}
