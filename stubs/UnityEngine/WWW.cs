// Stand-in for the Unity engine's WWW: a real HTTP GET through HttpClient. The environment
// variable WWW_BASE_URL, when set (e.g. http://127.0.0.1:5000), replaces the scheme, host and port
// of every request, so that a service on this machine answers.
using System;
using System.Collections;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }

        public object Current
        {
            get { return null; }
        }

        public bool MoveNext()
        {
            return keepWaiting;
        }

        public void Reset()
        {
        }
    }

    public class WWW : CustomYieldInstruction, IDisposable
    {
        private static readonly HttpClient Client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
        internal readonly Task request;

        public WWW(string url)
        {
            string baseUrl = Environment.GetEnvironmentVariable("WWW_BASE_URL");
            if (!string.IsNullOrEmpty(baseUrl))
            {
                Uri uri = new Uri(url);
                url = baseUrl.TrimEnd('/') + uri.PathAndQuery;
            }
            this.url = url;
            request = Load();
            Host.Requests.Add(this);
        }

        private async Task Load()
        {
            try
            {
                using (HttpResponseMessage response = await Client.GetAsync(url))
                {
                    bytes = await response.Content.ReadAsByteArrayAsync();
                    if (!response.IsSuccessStatusCode)
                    {
                        error = (int)response.StatusCode + " " + response.ReasonPhrase;
                    }
                }
            }
            catch (Exception exception)
            {
                error = exception.Message;
            }
        }

        public string url { get; private set; }
        public string error { get; private set; }
        public byte[] bytes { get; private set; }

        public bool isDone
        {
            get { return request.IsCompleted; }
        }

        public override bool keepWaiting
        {
            get { return !isDone; }
        }

        public string text
        {
            get { return bytes == null ? string.Empty : Encoding.UTF8.GetString(bytes); }
        }

        /// <summary>
        /// A texture of the image's size, read from the PNG header; other data gives the 8 by 8
        /// texture that marks an unreadable image.
        /// </summary>
        public Texture2D texture
        {
            get
            {
                if (bytes != null && bytes.Length >= 24 && bytes[1] == 'P' && bytes[2] == 'N' && bytes[3] == 'G')
                {
                    return new Texture2D(ReadInt(16), ReadInt(20));
                }
                return new Texture2D(8, 8);
            }
        }

        private int ReadInt(int offset)
        {
            return (bytes[offset] << 24) | (bytes[offset + 1] << 16) | (bytes[offset + 2] << 8) | bytes[offset + 3];
        }

        public void Dispose()
        {
        }
    }
}
