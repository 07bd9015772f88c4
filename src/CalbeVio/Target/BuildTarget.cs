/*
 * Answers what the app runs on from Application's fields. By default the editor counts as every
 * target. Android is split by installer name: only the Amazon installer counts as Amazon, and any
 * other name counts as Google Play. IsAnyIOS covers iOS and tvOS, and the editor counts there only
 * through IsIOS.
 */
using UnityEngine;

namespace CalbeVio.Target
{
    /// <summary>
    /// What the app runs on, read from the engine. Each check takes whether the editor counts as
    /// that target, which it does unless told otherwise.
    /// </summary>
    public static class BuildTarget
    {
        private const string INSTALLER_AMAZON = "com.amazon.venezia";

        public static bool IsEditor()
        {
            return Application.isEditor;
        }

        public static bool IsAnyAndroid(bool includeEditor = true)
        {
            return (includeEditor && IsEditor()) || Application.platform == RuntimePlatform.Android;
        }

        public static bool IsAndroidGooglePlay(bool includeEditor = true)
        {
            // Any Android installer name other than the Amazon one gives true here,
            // "com.android.vending" for example, so exactly one of the two store checks holds on
            // an Android device.
            return (includeEditor && IsEditor()) || (IsAnyAndroid(false) && Application.installerName != INSTALLER_AMAZON);
        }

        public static bool IsAndroidAmazon(bool includeEditor = true)
        {
            return (includeEditor && IsEditor()) || (IsAnyAndroid(false) && Application.installerName == INSTALLER_AMAZON);
        }

        public static bool IsAnyIOS(bool includeEditor = true)
        {
            // tvOS is checked with includeEditor false, since IsIOS already counts the editor when
            // asked to.
            return IsIOS(includeEditor) || IsTVOS(false);
        }

        public static bool IsIOS(bool includeEditor = true)
        {
            return (includeEditor && IsEditor()) || Application.platform == RuntimePlatform.IPhonePlayer;
        }

        public static bool IsTVOS(bool includeEditor = true)
        {
            return (includeEditor && IsEditor()) || Application.platform == RuntimePlatform.tvOS;
        }
    }
}
