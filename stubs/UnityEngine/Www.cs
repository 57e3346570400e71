// Stand-in for Unity's engine: WWW. The request is made synchronously when the WWW is created
// (http:// GET or form POST, file:// URLs and plain file paths); a network reply is then held back
// for a tenth of a simulated second, as a real network takes longer than a local file.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Net.Http.Headers;

namespace UnityEngine
{
    public class WWW
    {
        private static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
        private byte[] data = new byte[0];
        private string failure;
        private AssetBundle bundle;
        private float readyAt;

        public WWW(string url)
        {
            Fetch(url, null, null);
        }

        public WWW(string url, byte[] postData, Dictionary<string, string> headers)
        {
            Fetch(url, postData, headers);
        }

        public static WWW LoadFromCacheOrDownload(string url, int version)
        {
            // The version is ignored and nothing is cached, so this is a plain new WWW; Unity's
            // call keeps downloaded bundles in a cache keyed by URL and version.
            return new WWW(url);
        }

        private void Fetch(string url, byte[] postData, Dictionary<string, string> headers)
        {
            try
            {
                if (url.StartsWith("http://", StringComparison.OrdinalIgnoreCase) || url.StartsWith("https://", StringComparison.OrdinalIgnoreCase))
                {
                    readyAt = Player.Time + 0.1f;
                    using (HttpRequestMessage request = new HttpRequestMessage(postData == null ? HttpMethod.Get : HttpMethod.Post, url))
                    {
                        if (postData != null)
                        {
                            request.Content = new ByteArrayContent(postData);
                            request.Content.Headers.ContentType = new MediaTypeHeaderValue("application/x-www-form-urlencoded");
                        }
                        if (headers != null)
                        {
                            foreach (KeyValuePair<string, string> h in headers)
                            {
                                if (request.Content != null && h.Key.Equals("Content-Type", StringComparison.OrdinalIgnoreCase))
                                    request.Content.Headers.ContentType = MediaTypeHeaderValue.Parse(h.Value);
                                else
                                    request.Headers.TryAddWithoutValidation(h.Key, h.Value);
                            }
                        }
                        using (HttpResponseMessage response = client.Send(request))
                        using (Stream body = response.Content.ReadAsStream())
                        {
                            MemoryStream m = new MemoryStream();
                            body.CopyTo(m);
                            data = m.ToArray();
                            if ((int)response.StatusCode >= 400)
                                failure = (int)response.StatusCode + " " + response.ReasonPhrase;
                        }
                    }
                }
                else
                {
                    string path = url.StartsWith("file://", StringComparison.OrdinalIgnoreCase) ? Uri.UnescapeDataString(url.Substring(7)) : url;
                    data = File.ReadAllBytes(path);
                }
            }
            catch (Exception e)
            {
                data = new byte[0];
                failure = e.Message;
            }
        }

        public byte[] bytes
        {
            get { return data; }
        }

        public string text
        {
            get { return AssetLoader.Text(data); }
        }

        // null on success.
        public string error
        {
            get { return failure; }
        }

        public bool isDone
        {
            get { return Player.Time >= readyAt; }
        }

        public float progress
        {
            // Progress here is only 0 or 1, while Unity reports the fraction downloaded so far.
            get { return isDone ? 1f : 0f; }
        }

        // The downloaded bytes read as a zip archive; null when the download failed or isn't one.
        public AssetBundle assetBundle
        {
            get
            {
                if (bundle == null && failure == null)
                {
                    try
                    {
                        bundle = new AssetBundle(data);
                    }
                    catch (InvalidDataException)
                    {
                        Debug.LogError("The asset bundle can't be read: " + failure);
                    }
                }
                return bundle;
            }
        }
    }
}
