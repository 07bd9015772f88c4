/*
 * Adds the in-house ad component to this singleton's game object at start on supported targets. It
 * then hands over any settings registered before Start, so those settings are not lost.
 */
using UnityEngine;
using N = CalbeVio.Ads.Native;
using L = CalbeVio.Logging.Logging;

namespace CalbeVio.Ads.Native.InHouseAds
{
    public class InHouseAdsSingleton : NativeSingletonBase<InHouseAdsSingleton>
    {
        protected override void InitOnStart()
        {
            if (L.IsDebugging)
            {
                L.Info(this, "InitOnStart");
            }

            if (IsSupportedPlatformOrEditor())
            {
                Native = gameObject.AddComponent<InHouseAds>();

                if (IsSupportedPlatformOrEditor() && Native != null && Settings != null)
                {
                    Native.RegisterSettings(Settings);
                }
            }
        }
    }
}
