using System.Linq;

namespace CalbeVio.Ads.Native.InHouseAds
{
    /// <summary>
    /// The house-ad backend: its ads are built from the settings' specifications.
    /// </summary>
    public class InHouseAds : NativeBase
    {
        /// <summary>
        /// Builds the ads anew; with RemoveInstalledIfAnyRemaining, apps already installed are
        /// dropped as long as other ads remain.
        /// </summary>
        public override void RegisterSettings(NativeSettings settings)
        {
            base.RegisterSettings(settings);

            Ads = settings.InHouseAdsSettings.Ads.Select(spec => (NativeAdBase)spec.Create(settings)).ToList();

            if (settings.InHouseAdsSettings.RemoveInstalledIfAnyRemaining)
            {
                var notInstalled = Ads.Where(ad => !((InHouseAdsAd)ad).IsInstalled()).ToList();

                if (notInstalled.Count > 0)
                {
                    Ads = notInstalled;
                }
            }
        }
    }
}
