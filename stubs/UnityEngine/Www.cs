// Part of the stand-in for the Unity engine: WWW (real HTTP through HttpClient, file:// reads) and WWWForm.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWWForm
    {
        internal readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();
        public void AddField(string fieldName, string value) => fields.Add(new KeyValuePair<string, string>(fieldName, value));
    }

    public class WWW
    {
        // Host names ending in ".localhost" connect to 127.0.0.1 (the Host header keeps the name); no proxy.
        static readonly HttpClient client = new HttpClient(new SocketsHttpHandler { UseProxy = false, ConnectCallback = Connect });

        readonly Task task;
        byte[] data = new byte[0];
        string err;

        public string url { get; }

        public WWW(string url) : this(url, null) { }

        public WWW(string url, WWWForm form)
        {
            this.url = url;
            Engine.Print((form == null ? "GET " : "POST ") + url);
            task = Fetch(form);
        }

        // Frames here take no real time: asking about a request still on its way lets up to one frame of real time pass,
        // as the frame of a running engine would (so code polling isDone each frame gets the answer a local server gives at once).
        public bool isDone => task.IsCompleted || task.Wait(TimeSpan.FromSeconds(Engine.FrameTime));
        public string error => isDone ? err : null;
        public byte[] bytes => isDone ? data : new byte[0];
        public string text => Encoding.UTF8.GetString(bytes);

        public Texture2D texture
        {
            get
            {
                var tex = new Texture2D(2, 2);
                tex.LoadImage(bytes);
                return tex;
            }
        }

        async Task Fetch(WWWForm form)
        {
            try
            {
                if (url.StartsWith("file://", StringComparison.OrdinalIgnoreCase))
                {
                    data = await File.ReadAllBytesAsync(url.Substring("file://".Length)).ConfigureAwait(false);
                    return;
                }
                using var request = new HttpRequestMessage(form == null ? HttpMethod.Get : HttpMethod.Post, url);
                if (form != null) request.Content = new FormUrlEncodedContent(form.fields);
                using var response = await client.SendAsync(request).ConfigureAwait(false);
                data = await response.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
                if (!response.IsSuccessStatusCode) err = (int)response.StatusCode + " " + response.ReasonPhrase;
            }
            catch (Exception e)
            {
                err = e.Message;
            }
        }

        static async ValueTask<Stream> Connect(SocketsHttpConnectionContext context, CancellationToken token)
        {
            var endPoint = context.DnsEndPoint;
            var socket = new Socket(SocketType.Stream, ProtocolType.Tcp) { NoDelay = true };
            try
            {
                if (endPoint.Host.EndsWith(".localhost", StringComparison.OrdinalIgnoreCase))
                    await socket.ConnectAsync(IPAddress.Loopback, endPoint.Port, token).ConfigureAwait(false);
                else
                    await socket.ConnectAsync(endPoint, token).ConfigureAwait(false);
                return new NetworkStream(socket, true);
            }
            catch
            {
                socket.Dispose();
                throw;
            }
        }
    }
}
