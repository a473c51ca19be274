// Stand-in for UnityEngine's networking (UnityWebRequest, download handlers, WWW, WWWForm): real HTTP through HttpClient, hosts mapped by UNITY_HOSTS.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine.Networking
{
    public class UnityWebRequest : IDisposable
    {
        static readonly HttpClient client = new HttpClient(new SocketsHttpHandler
        {
            UseProxy = false,
            ConnectTimeout = TimeSpan.FromSeconds(10),
            RequestHeaderEncodingSelector = (name, request) => Encoding.UTF8,
        });

        readonly string url;
        readonly Dictionary<string, string> headers = new Dictionary<string, string>();
        readonly CancellationTokenSource cancel = new CancellationTokenSource();
        WWWForm form;
        bool disposed;
        internal bool isDone;

        public string method { get; set; } = "GET";
        public DownloadHandler downloadHandler { get; set; }
        public string error { get; private set; }
        public bool isNetworkError { get; private set; }
        public bool isHttpError { get; private set; }

        public UnityWebRequest(string url)
        {
            this.url = url;
        }

        public static UnityWebRequest Get(string uri)
        {
            return new UnityWebRequest(uri) { downloadHandler = new DownloadHandlerBuffer() };
        }

        public static UnityWebRequest Post(string uri, WWWForm formData)
        {
            return new UnityWebRequest(uri) { method = "POST", form = formData, downloadHandler = new DownloadHandlerBuffer() };
        }

        public void SetRequestHeader(string name, string value)
        {
            headers[name] = value;
        }

        /// <summary>Starts the request on a worker; its outcome reaches the request and its handler on the player thread.</summary>
        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            var operation = new UnityWebRequestAsyncOperation();
            DownloadHandler handler = downloadHandler;
            // Unity does not check internetReachability before it sends a request, but here a
            // NotReachable value set through SetInternetReachability fails the request as a
            // network error once the player loop runs the posted step, with nothing sent.
            if (Application.internetReachability == NetworkReachability.NotReachable)
            {
                PlayerLoop.Post(() => End(operation, handler, 0, null, null, null, "Cannot resolve destination host"));
                return operation;
            }
            HttpContent content = form?.Content();
            PlayerLoop.RequestStarted();
            int generation = PlayerLoop.Generation;
            Task.Run(() => Run(operation, handler, content, generation));
            return operation;
        }

        async Task Run(UnityWebRequestAsyncOperation operation, DownloadHandler handler, HttpContent content, int generation)
        {
            long code = 0;
            long? length = null;
            string reason = null, failure = null;
            byte[] body = null;
            try
            {
                using var message = new HttpRequestMessage(new HttpMethod(method), Resolve(url)) { Content = content };
                foreach (KeyValuePair<string, string> h in headers)
                {
                    if (message.Headers.TryAddWithoutValidation(h.Key, h.Value) || content == null) continue;
                    content.Headers.Remove(h.Key);
                    content.Headers.TryAddWithoutValidation(h.Key, h.Value);
                }
                using HttpResponseMessage response = await client.SendAsync(message, HttpCompletionOption.ResponseHeadersRead, cancel.Token);
                code = (long)response.StatusCode;
                reason = response.ReasonPhrase;
                length = response.Content.Headers.ContentLength;
                using Stream stream = await response.Content.ReadAsStreamAsync(cancel.Token);
                body = handler == null ? null : await handler.Read(stream, cancel.Token);
            }
            catch (Exception e)
            {
                failure = disposed ? "Request aborted"
                    : e is OperationCanceledException ? "Request timeout"
                    : e.InnerException is System.Net.Sockets.SocketException s && s.SocketErrorCode == System.Net.Sockets.SocketError.HostNotFound ? "Cannot resolve destination host"
                    : "Cannot connect to destination host";
                handler?.Abort();
            }
            PlayerLoop.Post(generation, () => End(operation, handler, code, reason, body, length, failure));
            PlayerLoop.RequestEnded();
        }

        void End(UnityWebRequestAsyncOperation operation, DownloadHandler handler, long code, string reason, byte[] body, long? length, string failure)
        {
            try
            {
                if (failure == null && handler != null && !disposed && !handler.Deliver(body, length))
                    failure = "Request aborted";
            }
            finally
            {
                if (failure != null)
                {
                    isNetworkError = true;
                    error = failure;
                }
                else if (code >= 400)
                {
                    isHttpError = true;
                    error = "HTTP/1.1 " + code + " " + reason;
                }
                isDone = true;
                operation.Finish();
            }
        }

        /// <summary>A host named in UNITY_HOSTS (host=address:port, separated by ';', ',' or spaces) goes to http://address:port.</summary>
        static Uri Resolve(string url)
        {
            var uri = new Uri(url);
            string hosts = Environment.GetEnvironmentVariable("UNITY_HOSTS") ?? "";
            foreach (string entry in hosts.Split(new[] { ';', ',', ' ', '\t', '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries))
            {
                int eq = entry.IndexOf('=');
                if (eq > 0 && string.Equals(entry.Substring(0, eq), uri.Host, StringComparison.OrdinalIgnoreCase))
                    return new Uri("http://" + entry.Substring(eq + 1) + uri.PathAndQuery);
            }
            return uri;
        }

        /// <summary>Aborts a request in flight; the handler goes with the request, as Unity's default is.</summary>
        public void Dispose()
        {
            if (disposed) return;
            disposed = true;
            cancel.Cancel();
            downloadHandler?.Dispose();
        }
    }

    public class UnityWebRequestAsyncOperation : AsyncOperation
    {
    }

    public class DownloadHandler : IDisposable
    {
        internal byte[] bytes;

        internal DownloadHandler()
        {
        }

        public string text => bytes == null ? null : Encoding.UTF8.GetString(bytes);

        /// <summary>Worker thread: reads the body; what it returns is handed to Deliver.</summary>
        internal virtual async Task<byte[]> Read(Stream body, CancellationToken cancel)
        {
            var memory = new MemoryStream();
            await body.CopyToAsync(memory, cancel);
            return memory.ToArray();
        }

        /// <summary>Player thread: takes the finished body; false aborts the request.</summary>
        internal virtual bool Deliver(byte[] body, long? contentLength)
        {
            bytes = body;
            return true;
        }

        /// <summary>Worker thread: the request failed or was aborted while in flight.</summary>
        internal virtual void Abort()
        {
        }

        /// <summary>
        /// An empty body in this stub, unlike Unity, where Dispose frees the handler's native
        /// memory.
        /// </summary>
        public void Dispose()
        {
        }
    }

    public sealed class DownloadHandlerBuffer : DownloadHandler
    {
    }

    public sealed class DownloadHandlerFile : DownloadHandler
    {
        readonly string path;

        public bool removeFileOnAbort { get; set; }

        public DownloadHandlerFile(string path)
        {
            this.path = path;
        }

        internal override async Task<byte[]> Read(Stream body, CancellationToken cancel)
        {
            using FileStream file = File.Create(path);
            await body.CopyToAsync(file, cancel);
            return null;
        }

        internal override void Abort()
        {
            if (removeFileOnAbort && File.Exists(path)) File.Delete(path);
        }
    }

    public sealed class DownloadHandlerTexture : DownloadHandler
    {
        Texture2D decoded;

        /// <summary>
        /// The readable flag is ignored; the texture takes only the image's width and height
        /// through LoadImage and its pixels stay blank, unlike Unity, which decodes the downloaded
        /// image into the texture.
        /// </summary>
        public DownloadHandlerTexture(bool readable)
        {
        }

        public Texture2D texture
        {
            get
            {
                if (decoded == null && bytes != null)
                {
                    decoded = new Texture2D(2, 2);
                    decoded.LoadImage(bytes);
                }
                return decoded;
            }
        }

        public static Texture2D GetContent(UnityWebRequest www)
        {
            return ((DownloadHandlerTexture)www.downloadHandler).texture;
        }
    }

    /// <summary>Base of the app's own handlers: the body comes in through the preallocated buffer, on the player thread.</summary>
    public class DownloadHandlerScript : DownloadHandler
    {
        readonly byte[] buffer;

        public DownloadHandlerScript(byte[] preallocatedBuffer)
        {
            buffer = preallocatedBuffer;
        }

        protected virtual bool ReceiveData(byte[] data, int dataLength)
        {
            return true;
        }

        protected virtual void ReceiveContentLengthHeader(ulong contentLength)
        {
        }

        protected virtual void CompleteContent()
        {
        }

        /// <summary>
        /// The body arrives here only once it has been fully downloaded, on the player thread, and
        /// is then split into buffer-sized calls to ReceiveData, unlike Unity, which calls
        /// ReceiveData as the data comes in. The length hook runs only when the response carried a
        /// Content-Length header.
        /// </summary>
        internal override bool Deliver(byte[] body, long? contentLength)
        {
            if (contentLength.HasValue) ReceiveContentLengthHeader((ulong)contentLength.Value);
            for (int offset = 0; offset < body.Length; offset += buffer.Length)
            {
                int count = Math.Min(buffer.Length, body.Length - offset);
                Buffer.BlockCopy(body, offset, buffer, 0, count);
                if (!ReceiveData(buffer, count)) return false;
            }
            CompleteContent();
            return true;
        }
    }

    public static class UnityWebRequestTexture
    {
        public static UnityWebRequest GetTexture(string uri)
        {
            return new UnityWebRequest(uri) { downloadHandler = new DownloadHandlerTexture(true) };
        }
    }
}

namespace UnityEngine
{
    using UnityEngine.Networking;

    /// <summary>The legacy download: a GET started at once, waited on by yielding it.</summary>
    public class WWW : CustomYieldInstruction, IDisposable
    {
        readonly UnityWebRequest request;

        public WWW(string url)
        {
            request = UnityWebRequest.Get(url);
            request.SendWebRequest();
        }

        public bool isDone => request.isDone;

        /// <summary>Null while the request runs or when it succeeded.</summary>
        public string error => request.error;

        public byte[] bytes => request.downloadHandler.bytes ?? new byte[0];

        public override bool keepWaiting => !request.isDone;

        public void LoadImageIntoTexture(Texture2D texture)
        {
            texture.LoadImage(bytes);
        }

        public void Dispose()
        {
            request.Dispose();
        }
    }

    /// <summary>Fields go url-encoded, or as multipart form data once a file is added.</summary>
    public class WWWForm
    {
        readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();
        readonly List<(string field, byte[] contents, string fileName, string mimeType)> files = new List<(string, byte[], string, string)>();

        public void AddField(string fieldName, string value)
        {
            fields.Add(new KeyValuePair<string, string>(fieldName, value));
        }

        public void AddBinaryData(string fieldName, byte[] contents, string fileName, string mimeType)
        {
            files.Add((fieldName, contents, fileName, mimeType));
        }

        internal HttpContent Content()
        {
            if (files.Count == 0) return new FormUrlEncodedContent(fields);
            var multipart = new MultipartFormDataContent();
            foreach (KeyValuePair<string, string> f in fields) multipart.Add(new StringContent(f.Value), Quote(f.Key));
            foreach (var f in files)
            {
                var part = new ByteArrayContent(f.contents);
                part.Headers.ContentType = new MediaTypeHeaderValue(f.mimeType);
                part.Headers.ContentDisposition = new ContentDispositionHeaderValue("form-data") { Name = Quote(f.field), FileName = Quote(f.fileName) };
                multipart.Add(part);
            }
            return multipart;
        }

        static string Quote(string name) => "\"" + name + "\"";
    }
}
