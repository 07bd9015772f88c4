using System;

namespace CalbeVio.Network
{
    public static class NetworkingHelper
    {
        /// <summary>
        /// Escapes a value for a URL's query, e.g. "a b&c" gives "a%20b%26c".
        /// </summary>
        public static string EncodeUrl(string value)
        {
            return Uri.EscapeDataString(value);
        }
    }
}
