using UnityEngine;

namespace CalbeVio.Logging
{
    /// <summary>
    /// The library's log; callers check IsDebugging first. The context is an object or a name.
    /// </summary>
    public static class Logging
    {
        public static bool IsDebugging { get; set; }

        public static void Info(object context, string message)
        {
            Debug.Log("[Info] " + Name(context) + ": " + message);
        }

        public static void Log(object context, string message)
        {
            Debug.Log("[Log] " + Name(context) + ": " + message);
        }

        private static string Name(object context)
        {
            return context as string ?? context.GetType().Name;
        }
    }
}
