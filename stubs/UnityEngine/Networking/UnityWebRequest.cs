// Stand-in for UnityEngine.Networking (UnityWebRequest, its handlers) and UnityEngine.WWWForm / WWW: real HTTP
// through the framework's HttpClient. SendWebRequest returns an operation that is done when the response has
// arrived; the PlayerLoop polls it each frame (its completed callback then runs on the loop's thread).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine.Networking
{
    public class DownloadHandler : IDisposable
    {
        internal byte[] bytes;
        public byte[] data { get { return bytes; } }
        public string text { get { return bytes == null ? null : Encoding.UTF8.GetString(bytes); } }
        public bool isDone { get; internal set; }
        /// <summary>
        /// This does nothing here, so data and text stay readable after disposal, whereas Unity's
        /// handler frees its native buffer.
        /// </summary>
        public void Dispose() { }
    }

    public sealed class DownloadHandlerBuffer : DownloadHandler { }

    public class UploadHandler : IDisposable
    {
        internal byte[] payload;
        public byte[] data { get { return payload; } }
        public string contentType { get; set; }
        public void Dispose() { }
    }

    public sealed class UploadHandlerRaw : UploadHandler
    {
        public UploadHandlerRaw(byte[] data) { payload = data; }
    }

    public class UnityWebRequestAsyncOperation : AsyncOperation
    {
        public UnityWebRequest webRequest { get; internal set; }
    }

    public class UnityWebRequest : IDisposable
    {
        public enum Result { InProgress = 0, Success = 1, ConnectionError = 2, ProtocolError = 3, DataProcessingError = 4 }

        public const string kHttpVerbGET = "GET";
        public const string kHttpVerbPOST = "POST";
        public const string kHttpVerbPUT = "PUT";
        public const string kHttpVerbDELETE = "DELETE";
        public const string kHttpVerbHEAD = "HEAD";

        private static readonly HttpClient _client = new HttpClient();
        private readonly Dictionary<string, string> _headers = new Dictionary<string, string>();
        private Dictionary<string, string> _responseHeaders = new Dictionary<string, string>();
        private Task _task;
        private UnityWebRequestAsyncOperation _op;

        public UnityWebRequest() { }
        public UnityWebRequest(string url) { this.url = url; }
        public UnityWebRequest(string url, string method) { this.url = url; this.method = method; }
        public UnityWebRequest(string url, string method, DownloadHandler downloadHandler, UploadHandler uploadHandler)
        {
            this.url = url;
            this.method = method;
            this.downloadHandler = downloadHandler;
            this.uploadHandler = uploadHandler;
        }

        public string url { get; set; }
        public Uri uri { get { return new Uri(url); } set { url = value.ToString(); } }
        public string method { get; set; } = kHttpVerbGET;
        public int timeout { get; set; }
        /// <summary>
        /// Run never reads chunkedTransfer, useHttpContinue or redirectLimit, so setting them
        /// changes nothing here, unlike Unity; redirects follow HttpClient's own handling.
        /// </summary>
        public bool chunkedTransfer { get; set; }
        public bool useHttpContinue { get; set; } = true;
        public int redirectLimit { get; set; } = 32;
        public DownloadHandler downloadHandler { get; set; }
        public UploadHandler uploadHandler { get; set; }
        public bool disposeDownloadHandlerOnDispose { get; set; } = true;
        public bool disposeUploadHandlerOnDispose { get; set; } = true;
        public long responseCode { get; private set; }
        public string error { get; private set; }
        public Result result { get; private set; }
        public bool isDone { get { return _task != null && _task.IsCompleted; } }
        public bool isNetworkError { get { return result == Result.ConnectionError; } }
        public bool isHttpError { get { return result == Result.ProtocolError; } }
        /// <summary>
        /// Both progress values are 0 until the task completes and 1 after it, while Unity reports
        /// the fraction transferred so far.
        /// </summary>
        public float downloadProgress { get { return isDone ? 1f : 0f; } }
        public float uploadProgress { get { return isDone ? 1f : 0f; } }
        public ulong downloadedBytes { get { return (ulong)(downloadHandler?.data?.Length ?? 0); } }

        public static UnityWebRequest Get(string uri) { return new UnityWebRequest(uri, kHttpVerbGET, new DownloadHandlerBuffer(), null); }
        public static UnityWebRequest Delete(string uri) { return new UnityWebRequest(uri, kHttpVerbDELETE); }
        public static UnityWebRequest Head(string uri) { return new UnityWebRequest(uri, kHttpVerbHEAD); }

        public static UnityWebRequest Post(string uri, string postData)
        {
            var r = new UnityWebRequest(uri, kHttpVerbPOST, new DownloadHandlerBuffer(), new UploadHandlerRaw(Encoding.UTF8.GetBytes(postData ?? "")));
            r.uploadHandler.contentType = "application/x-www-form-urlencoded";
            return r;
        }

        public static UnityWebRequest Post(string uri, WWWForm formData)
        {
            var r = new UnityWebRequest(uri, kHttpVerbPOST, new DownloadHandlerBuffer(), new UploadHandlerRaw(formData.data));
            r.uploadHandler.contentType = "application/x-www-form-urlencoded";
            return r;
        }

        public static UnityWebRequest Post(string uri, Dictionary<string, string> formFields)
        {
            var f = new WWWForm();
            foreach (var p in formFields) f.AddField(p.Key, p.Value);
            return Post(uri, f);
        }

        public static UnityWebRequest Put(string uri, byte[] bodyData) { return new UnityWebRequest(uri, kHttpVerbPUT, new DownloadHandlerBuffer(), new UploadHandlerRaw(bodyData)); }
        public static UnityWebRequest Put(string uri, string bodyData) { return Put(uri, Encoding.UTF8.GetBytes(bodyData)); }

        /// <summary>
        /// Uri.EscapeDataString writes a space as %20 and UnescapeDataString leaves a + as it is,
        /// whereas Unity's EscapeURL writes a space as + and UnEscapeURL reads + back as a space.
        /// </summary>
        public static string EscapeURL(string s) { return Uri.EscapeDataString(s); }
        public static string UnEscapeURL(string s) { return Uri.UnescapeDataString(s); }

        public void SetRequestHeader(string name, string value) { _headers[name] = value; }
        public string GetRequestHeader(string name) { return _headers.TryGetValue(name, out string v) ? v : null; }
        public string GetResponseHeader(string name) { return _responseHeaders.TryGetValue(name, out string v) ? v : null; }
        public Dictionary<string, string> GetResponseHeaders() { return new Dictionary<string, string>(_responseHeaders); }

        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            if (_op != null) return _op;
            _op = new UnityWebRequestAsyncOperation { webRequest = this };
            _task = Run();
            _op.poll = () => _task.IsCompleted;
            WebRequests.Track(_op);
            return _op;
        }

        public UnityWebRequestAsyncOperation Send() { return SendWebRequest(); }

        private async Task Run()
        {
            try
            {
                var msg = new HttpRequestMessage(new HttpMethod(method), url);
                if (uploadHandler != null)
                {
                    msg.Content = new ByteArrayContent(uploadHandler.data ?? new byte[0]);
                    string ct = GetRequestHeader("Content-Type") ?? uploadHandler.contentType;
                    if (ct != null) msg.Content.Headers.TryAddWithoutValidation("Content-Type", ct);
                }
                foreach (var h in _headers)
                {
                    if (h.Key.Equals("Content-Type", StringComparison.OrdinalIgnoreCase)) continue;
                    if (!msg.Headers.TryAddWithoutValidation(h.Key, h.Value)) msg.Content?.Headers.TryAddWithoutValidation(h.Key, h.Value);
                }
                using (var cts = new System.Threading.CancellationTokenSource())
                {
                    if (timeout > 0) cts.CancelAfter(TimeSpan.FromSeconds(timeout));
                    using (HttpResponseMessage resp = await _client.SendAsync(msg, cts.Token).ConfigureAwait(false))
                    {
                        responseCode = (long)resp.StatusCode;
                        byte[] body = await resp.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
                        _responseHeaders = resp.Headers.Concat(resp.Content.Headers).ToDictionary(h => h.Key, h => string.Join(", ", h.Value));
                        if (downloadHandler != null) { downloadHandler.bytes = body; downloadHandler.isDone = true; }
                        if (responseCode >= 400) { result = Result.ProtocolError; error = "HTTP/1.1 " + responseCode + " " + resp.ReasonPhrase; }
                        else result = Result.Success;
                    }
                }
            }
            catch (OperationCanceledException) { result = Result.ConnectionError; error = "Request timeout"; }
            catch (Exception e) { result = Result.ConnectionError; error = e.InnerException?.Message ?? e.Message; }
        }

        /// <summary>
        /// This only marks the result and error: the HTTP request keeps running, isDone stays false
        /// until it ends, and Run then sets result again; Unity's Abort stops the transfer.
        /// </summary>
        public void Abort() { if (!isDone) { result = Result.ConnectionError; error = "Request aborted"; } }

        public void Dispose()
        {
            if (disposeDownloadHandlerOnDispose) downloadHandler?.Dispose();
            if (disposeUploadHandlerOnDispose) uploadHandler?.Dispose();
        }
    }

    // polls the web operations in flight at the start of each frame, so their completed callbacks run
    internal static class WebRequests
    {
        private static readonly List<AsyncOperation> _ops = new List<AsyncOperation>();

        static WebRequests() { PlayerLoop.FrameStarting += Poll; }

        internal static void Track(AsyncOperation op) { lock (_ops) _ops.Add(op); }

        private static void Poll()
        {
            AsyncOperation[] ops;
            lock (_ops) ops = _ops.ToArray();
            foreach (var op in ops)
                if (op.isDone) lock (_ops) _ops.Remove(op);
        }
    }
}

namespace UnityEngine
{
    public class WWWForm
    {
        private readonly List<KeyValuePair<string, string>> _fields = new List<KeyValuePair<string, string>>();
        private readonly Dictionary<string, string> _headers = new Dictionary<string, string> { { "Content-Type", "application/x-www-form-urlencoded" } };

        public void AddField(string fieldName, string value) { _fields.Add(new KeyValuePair<string, string>(fieldName, value ?? "")); }
        public void AddField(string fieldName, int i) { AddField(fieldName, i.ToString()); }
        /// <summary>
        /// The bytes go in as a Base64 text field of the URL-encoded body, and any file name or
        /// MIME type is ignored, whereas Unity's WWWForm sends binary data as multipart/form-data.
        /// </summary>
        public void AddBinaryData(string fieldName, byte[] contents) { AddField(fieldName, Convert.ToBase64String(contents)); }
        public void AddBinaryData(string fieldName, byte[] contents, string fileName) { AddBinaryData(fieldName, contents); }
        public void AddBinaryData(string fieldName, byte[] contents, string fileName, string mimeType) { AddBinaryData(fieldName, contents); }
        public Dictionary<string, string> headers { get { return new Dictionary<string, string>(_headers); } }

        public byte[] data
        {
            get { return Encoding.UTF8.GetBytes(string.Join("&", _fields.Select(f => Uri.EscapeDataString(f.Key) + "=" + Uri.EscapeDataString(f.Value)))); }
        }
    }

    public class WWW : CustomYieldInstruction, IDisposable
    {
        private readonly Networking.UnityWebRequest _request;

        public WWW(string url) { _request = Networking.UnityWebRequest.Get(url); _request.SendWebRequest(); }
        public WWW(string url, WWWForm form) { _request = Networking.UnityWebRequest.Post(url, form); _request.SendWebRequest(); }

        public WWW(string url, byte[] postData, Dictionary<string, string> headers)
        {
            _request = new Networking.UnityWebRequest(url, postData == null ? "GET" : "POST", new Networking.DownloadHandlerBuffer(), postData == null ? null : new Networking.UploadHandlerRaw(postData));
            if (headers != null) foreach (var h in headers) _request.SetRequestHeader(h.Key, h.Value);
            _request.SendWebRequest();
        }

        public string url { get { return _request.url; } }
        public bool isDone { get { return _request.isDone; } }
        public override bool keepWaiting { get { return !isDone; } }
        public string text { get { return isDone ? _request.downloadHandler.text ?? "" : ""; } }
        public byte[] bytes { get { return isDone ? _request.downloadHandler.data ?? new byte[0] : new byte[0]; } }
        public string error { get { return isDone ? _request.error : null; } }
        public float progress { get { return isDone ? 1f : 0f; } }
        public Texture2D texture { get { var t = new Texture2D(2, 2); t.LoadImage(bytes); return t; } }
        public Dictionary<string, string> responseHeaders { get { return _request.GetResponseHeaders(); } }
        public static string EscapeURL(string s) { return Uri.EscapeDataString(s); }
        public static string UnEscapeURL(string s) { return Uri.UnescapeDataString(s); }
        public void Dispose() { _request.Dispose(); }
    }
}
