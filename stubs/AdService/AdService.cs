// Stand-in for the ad network's HTTP service (the ad service itself is not rebuilt here):
// serves the v2 native ads API, the ad images and the beacons on 127.0.0.1 from a small data file.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Json;
using System.Threading;

namespace AdServiceStandIn
{
    public class AdService : IDisposable
    {
        private const string NativePath = "/api/partner/v2/promotions/native";

        private readonly string _dataFile;
        private readonly string _imageFolder;
        private HttpListener _listener;
        private Thread _thread;
        private int _beaconHits;

        public AdService(string dataFile = null)
        {
            _dataFile = dataFile ?? Path.Combine(AppContext.BaseDirectory, "AdService", "ads.json");
            _imageFolder = Path.GetDirectoryName(Path.GetFullPath(_dataFile));
        }

        /// <summary>e.g. "http://127.0.0.1:43121", without a trailing slash; null before Start.</summary>
        public string BaseUrl { get; private set; }

        /// <summary>The raw query string (with '?') of every native ad request, in order.</summary>
        public List<string> Requests { get; } = new List<string>();

        public int BeaconHits => Volatile.Read(ref _beaconHits);

        public void Start()
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();

            BaseUrl = "http://127.0.0.1:" + port;
            _listener = new HttpListener();
            _listener.Prefixes.Add(BaseUrl + "/");
            _listener.Start();
            _thread = new Thread(Serve) { IsBackground = true, Name = "AdService" };
            _thread.Start();
        }

        public void Dispose()
        {
            if (_listener == null)
            {
                return;
            }
            _listener.Close();
            _listener = null;
            _thread?.Join(1000);
            _thread = null;
        }

        private void Serve()
        {
            HttpListener listener = _listener;
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = listener.GetContext();
                }
                catch (Exception)
                {
                    return;
                }
                try
                {
                    Handle(context);
                }
                catch (Exception e)
                {
                    TryRespond(context.Response, 500, "text/plain", Encoding.UTF8.GetBytes(e.Message));
                }
            }
        }

        private void Handle(HttpListenerContext context)
        {
            HttpListenerRequest request = context.Request;
            HttpListenerResponse response = context.Response;
            string path = request.Url.AbsolutePath;

            if (request.HttpMethod != "GET")
            {
                Respond(response, 404, null, null);
            }
            else if (path == NativePath)
            {
                lock (Requests)
                {
                    Requests.Add(request.Url.Query);
                }
                AnswerNative(request, response);
            }
            else if (path.StartsWith("/images/", StringComparison.Ordinal))
            {
                string name = Uri.UnescapeDataString(path.Substring("/images/".Length));
                string file = Path.Combine(_imageFolder, name);
                bool plain = name.Length > 0 && name != "." && name != ".."
                    && name.IndexOfAny(new[] { '/', '\\' }) < 0 && Path.GetFileName(name) == name;
                if (plain && File.Exists(file))
                {
                    Respond(response, 200, "image/png", File.ReadAllBytes(file));
                }
                else
                {
                    Respond(response, 404, null, null);
                }
            }
            else if (path.StartsWith("/beacon/", StringComparison.Ordinal))
            {
                Interlocked.Increment(ref _beaconHits);
                Respond(response, 200, null, null);
            }
            else
            {
                Respond(response, 404, null, null);
            }
        }

        private void AnswerNative(HttpListenerRequest request, HttpListenerResponse response)
        {
            using (JsonDocument data = JsonDocument.Parse(File.ReadAllText(_dataFile)))
            {
                JsonElement root = data.RootElement;
                string token = request.QueryString["app_token"];
                bool known = false;
                if (token != null && root.TryGetProperty("app_tokens", out JsonElement tokens))
                {
                    foreach (JsonElement t in tokens.EnumerateArray())
                    {
                        known |= t.ValueKind == JsonValueKind.String && t.GetString() == token;
                    }
                }

                var stream = new MemoryStream();
                using (var writer = new Utf8JsonWriter(stream))
                {
                    writer.WriteStartObject();
                    if (!known)
                    {
                        writer.WriteString("status", "error");
                        writer.WriteString("error_message", "invalid app_token");
                    }
                    else
                    {
                        if (!int.TryParse(request.QueryString["ad_count"], out int count) || count < 1)
                        {
                            count = 1;
                        }
                        var ads = new List<JsonElement>();
                        if (root.TryGetProperty("ads", out JsonElement adsElement))
                        {
                            ads.AddRange(adsElement.EnumerateArray());
                        }

                        writer.WriteString("status", "ok");
                        writer.WriteStartArray("ads");
                        for (int i = 0; i < count && ads.Count > 0; i++)
                        {
                            WriteAd(writer, ads[i % ads.Count], i % ads.Count);
                        }
                        writer.WriteEndArray();
                    }
                    writer.WriteEndObject();
                }
                Respond(response, known ? 200 : 401, "application/json", stream.ToArray());
            }
        }

        private void WriteAd(Utf8JsonWriter writer, JsonElement ad, int index)
        {
            writer.WriteStartObject();
            writer.WriteString("title", Field(ad, "title"));
            writer.WriteString("description", Field(ad, "description"));
            writer.WriteString("cta_text", Field(ad, "cta_text"));
            writer.WriteString("click_url", Field(ad, "click_url"));
            writer.WriteString("icon_url", BaseUrl + "/images/" + Field(ad, "icon"));
            writer.WriteString("banner_url", BaseUrl + "/images/" + Field(ad, "banner"));
            writer.WriteStartArray("beacons");
            writer.WriteStartObject();
            writer.WriteString("type", "impression");
            writer.WriteString("url", BaseUrl + "/beacon/impression?ad=" + index);
            writer.WriteEndObject();
            writer.WriteEndArray();
            writer.WriteEndObject();
        }

        private static string Field(JsonElement ad, string name)
        {
            return ad.TryGetProperty(name, out JsonElement value) && value.ValueKind == JsonValueKind.String
                ? value.GetString()
                : null;
        }

        private static void Respond(HttpListenerResponse response, int status, string contentType, byte[] body)
        {
            response.StatusCode = status;
            if (contentType != null)
            {
                response.ContentType = contentType;
            }
            response.ContentLength64 = body?.Length ?? 0;
            if (body != null && body.Length > 0)
            {
                response.OutputStream.Write(body, 0, body.Length);
            }
            response.Close();
        }

        private static void TryRespond(HttpListenerResponse response, int status, string contentType, byte[] body)
        {
            try
            {
                Respond(response, status, contentType, body);
            }
            catch (Exception)
            {
                // The response may already be sent or the client gone.
            }
        }
    }
}
