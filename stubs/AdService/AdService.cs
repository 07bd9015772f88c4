// Stand-in for the ad network's HTTP service (the ad service itself is not rebuilt here): serves
// the v2 native ads API, the ad images and the beacons on 127.0.0.1 from a small data file.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text.Json;
using System.Threading;

namespace AdServiceStandIn
{
    public class AdService : IDisposable
    {
        private readonly string _dataFile;
        private readonly HttpListener _listener = new HttpListener();
        private int _beaconHits;

        /// <summary>
        /// The data file lists the known app tokens and the ads; the images lie beside it.
        /// </summary>
        public AdService(string dataFile = null)
        {
            _dataFile = dataFile ?? Path.Combine(AppContext.BaseDirectory, "AdService", "ads.json");
        }

        /// <summary>
        /// Such as "http://127.0.0.1:43121"; set by Start.
        /// </summary>
        public string BaseUrl { get; private set; }

        /// <summary>
        /// The query string of every native ad request, in order.
        /// </summary>
        public List<string> Requests { get; } = new List<string>();

        public int BeaconHits
        {
            get { return Volatile.Read(ref _beaconHits); }
        }

        public void Start()
        {
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            BaseUrl = "http://127.0.0.1:" + ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            _listener.Prefixes.Add(BaseUrl + "/");
            _listener.Start();
            new Thread(Serve) { IsBackground = true }.Start();
        }

        public void Dispose()
        {
            _listener.Close();
        }

        private void Serve()
        {
            while (_listener.IsListening)
            {
                try
                {
                    Handle(_listener.GetContext());
                }
                catch (Exception)
                {
                    // Closed while waiting, or the client went away.
                }
            }
        }

        private void Handle(HttpListenerContext context)
        {
            string path = context.Request.Url.AbsolutePath;
            HttpListenerResponse response = context.Response;
            byte[] body = new byte[0];

            if (path == "/api/partner/v2/promotions/native")
            {
                lock (Requests)
                {
                    Requests.Add(context.Request.Url.Query);
                }
                response.ContentType = "application/json";
                body = AnswerNative(context.Request, response);
            }
            else if (path.StartsWith("/images/") && File.Exists(Image(path)))
            {
                response.ContentType = "image/png";
                body = File.ReadAllBytes(Image(path));
            }
            else if (path.StartsWith("/beacon/"))
            {
                Interlocked.Increment(ref _beaconHits);
            }
            else
            {
                response.StatusCode = 404;
            }
            response.OutputStream.Write(body, 0, body.Length);
            response.Close();
        }

        private string Image(string path)
        {
            return Path.Combine(Path.GetDirectoryName(Path.GetFullPath(_dataFile)), Path.GetFileName(path));
        }

        /// <summary>
        /// ad_count ads from the data file, in order and from the start again when it asks for
        /// more; an unknown app_token is refused.
        /// </summary>
        private byte[] AnswerNative(HttpListenerRequest request, HttpListenerResponse response)
        {
            using (JsonDocument data = JsonDocument.Parse(File.ReadAllText(_dataFile)))
            {
                JsonElement root = data.RootElement;
                if (!root.GetProperty("app_tokens").EnumerateArray().Any(token => token.GetString() == request.QueryString["app_token"]))
                {
                    response.StatusCode = 401;
                    return JsonSerializer.SerializeToUtf8Bytes(new Dictionary<string, object> { { "status", "error" }, { "error_message", "invalid app_token" } });
                }

                JsonElement[] ads = root.GetProperty("ads").EnumerateArray().ToArray();
                int count;
                int.TryParse(request.QueryString["ad_count"], out count);
                List<object> answer = new List<object>();
                for (int i = 0; i < count && ads.Length > 0; i++)
                {
                    JsonElement ad = ads[i % ads.Length];
                    answer.Add(new Dictionary<string, object>
                    {
                        { "title", Field(ad, "title") },
                        { "description", Field(ad, "description") },
                        { "cta_text", Field(ad, "cta_text") },
                        { "click_url", Field(ad, "click_url") },
                        { "icon_url", BaseUrl + "/images/" + Field(ad, "icon") },
                        { "banner_url", BaseUrl + "/images/" + Field(ad, "banner") },
                        { "beacons", new[] { new Dictionary<string, string> { { "type", "impression" }, { "url", BaseUrl + "/beacon/impression?ad=" + i % ads.Length } } } },
                    });
                }
                return JsonSerializer.SerializeToUtf8Bytes(new Dictionary<string, object> { { "status", "ok" }, { "ads", answer } });
            }
        }

        private static string Field(JsonElement ad, string name)
        {
            JsonElement value;
            return ad.TryGetProperty(name, out value) ? value.GetString() : null;
        }
    }
}
