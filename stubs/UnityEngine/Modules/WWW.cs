// Stand-in for the Unity engine's WWW download class: a real HTTP request (HttpClient) in the background; hosts named in WWW_HOST_MAP go to local addresses.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine;

namespace UnityEngine
{
    public sealed class WWW : CustomYieldInstruction, IDisposable
    {
        private static readonly HttpClient Client = new HttpClient();

        private readonly ManualResetEventSlim finished = new ManualResetEventSlim(false);
        private readonly CancellationTokenSource cancel = new CancellationTokenSource();
        private byte[] result = new byte[0];
        private string failure;

        public WWW(string url) : this(url, null, null)
        {
        }

        // With post data the request is a POST carrying it and the headers; otherwise a GET.
        public WWW(string url, byte[] postData, Dictionary<string, string> headers)
        {
            Uri target;
            try
            {
                target = Route(new Uri(url));
            }
            catch (Exception e)
            {
                Finish(null, e.Message);
                return;
            }
            if (target == null)
            {
                Finish(null, "Could not resolve host: " + new Uri(url).Host);
                return;
            }
            HttpRequestMessage request = new HttpRequestMessage(postData == null ? HttpMethod.Get : HttpMethod.Post, target);
            if (postData != null)
            {
                request.Content = new ByteArrayContent(postData);
                request.Content.Headers.ContentType = new MediaTypeHeaderValue("application/x-www-form-urlencoded");
            }
            if (headers != null)
            {
                foreach (KeyValuePair<string, string> header in headers)
                {
                    if (request.Content != null && string.Equals(header.Key, "Content-Type", StringComparison.OrdinalIgnoreCase))
                    {
                        request.Content.Headers.ContentType = MediaTypeHeaderValue.Parse(header.Value);
                    }
                    else if (!request.Headers.TryAddWithoutValidation(header.Key, header.Value) && request.Content != null)
                    {
                        request.Content.Headers.TryAddWithoutValidation(header.Key, header.Value);
                    }
                }
            }
            Task.Run(() => Send(request));
        }

        public bool isDone
        {
            get { return finished.IsSet; }
        }

        public string error
        {
            get { return isDone ? failure : null; }
        }

        public byte[] bytes
        {
            get { return isDone ? result : new byte[0]; }
        }

        public string text
        {
            get
            {
                string s = Encoding.UTF8.GetString(bytes);
                return s.Length > 0 && s[0] == '\uFEFF' ? s.Substring(1) : s;
            }
        }

        // A texture of the downloaded image; null while loading or after a failure.
        public Texture2D texture
        {
            get
            {
                if (!isDone || failure != null)
                {
                    return null;
                }
                Texture2D tex = new Texture2D(2, 2);
                tex.LoadImage(result);
                return tex;
            }
        }

        // Frames are simulated without sleeping, so while a request is pending each frame waits up to its
        // own length (1/60 s) of real time for the answer: simulated time then runs no faster than the network.
        public override bool keepWaiting
        {
            get { return !finished.Wait(16); }
        }

        public void Dispose()
        {
            cancel.Cancel();
        }

        // The address to contact: hosts named in WWW_HOST_MAP ("host=127.0.0.1:port,...") go to that address over
        // plain http with the same path and query; this machine's own addresses are contacted as they are; any
        // other host cannot be reached (the network here is closed), so null.
        private static Uri Route(Uri uri)
        {
            string map = Environment.GetEnvironmentVariable("WWW_HOST_MAP");
            if (!string.IsNullOrEmpty(map))
            {
                foreach (string entry in map.Split(','))
                {
                    int eq = entry.IndexOf('=');
                    if (eq > 0 && string.Equals(entry.Substring(0, eq).Trim(), uri.Host, StringComparison.OrdinalIgnoreCase))
                    {
                        return new Uri("http://" + entry.Substring(eq + 1).Trim() + uri.PathAndQuery);
                    }
                }
            }
            return uri.IsLoopback ? uri : null;
        }

        private async Task Send(HttpRequestMessage request)
        {
            try
            {
                using (HttpResponseMessage response = await Client.SendAsync(request, cancel.Token))
                {
                    byte[] body = await response.Content.ReadAsByteArrayAsync();
                    int status = (int)response.StatusCode;
                    Finish(body, status >= 200 && status < 300 ? null : status + " " + response.ReasonPhrase);
                }
            }
            catch (HttpRequestException)
            {
                Finish(null, "Cannot connect to destination host");
            }
            catch (Exception e)
            {
                Finish(null, e.Message);
            }
        }

        private void Finish(byte[] body, string message)
        {
            result = body ?? new byte[0];
            failure = message;
            finished.Set();
        }
    }
}
