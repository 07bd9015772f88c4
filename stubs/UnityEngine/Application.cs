// Stand-in for the Unity engine's application, time and log services: only the members the
// scripts call. What a device or the editor would decide is plain settable state here.
using System;

namespace UnityEngine
{
    public enum RuntimePlatform { LinuxEditor = 16, IPhonePlayer = 8, Android = 11, tvOS = 31 }

    public static class Application
    {
        public static RuntimePlatform platform = RuntimePlatform.LinuxEditor;
        public static bool isEditor = true;
        /// <summary>
        /// The store that installed the app, such as "com.android.vending" or
        /// "com.amazon.venezia"; empty when not known.
        /// </summary>
        public static string installerName = string.Empty;
        /// <summary>
        /// The last URL a device was asked to open.
        /// </summary>
        public static string lastOpenedURL;

        public static void OpenURL(string url)
        {
            lastOpenedURL = url;
            Console.WriteLine("OpenURL: " + url);
        }
    }

    public static class Time
    {
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
        public static int frameCount { get; internal set; }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(message);
        }

        public static void LogException(Exception exception)
        {
            Console.Error.WriteLine(exception);
        }
    }

    /// <summary>
    /// Named by the scripts' aliases only.
    /// </summary>
    public static class Random
    {
    }

    public class Mesh : Object
    {
    }
}
