// Stand-in for the engine (UnityEngine.Networking): UnityWebRequest with its download and upload
// handlers. Transfers are real: http and https through System.Net (HttpWebRequest) and file:// from
// the disk, on a background thread; DownloadHandlerScript's ReceiveContentLength, ReceiveData and
// CompleteContent are called from that thread as data arrives, as the engine calls them from its
// transfer; completion is seen by coroutines through isDone and the async operation.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;

namespace UnityEngine.Networking
{
    public class UnityWebRequestAsyncOperation : AsyncOperation
    {
        public UnityWebRequest webRequest { get; internal set; }

        public override bool isDone { get { return webRequest == null || webRequest.isDone; } }
        public override float progress { get { return webRequest == null ? 1f : webRequest.downloadProgress; } }
    }

    public class UnityWebRequest : IDisposable
    {
        public const string kHttpVerbGET = "GET";
        public const string kHttpVerbHEAD = "HEAD";
        public const string kHttpVerbPOST = "POST";
        public const string kHttpVerbPUT = "PUT";
        public const string kHttpVerbCREATE = "CREATE";
        public const string kHttpVerbDELETE = "DELETE";

        private readonly Dictionary<string, string> requestHeaders = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        private Dictionary<string, string> responseHeaders;
        private readonly object gate = new object();
        private volatile bool done;
        private volatile bool sent;
        private volatile bool aborted;
        private volatile bool networkError;
        private volatile bool timedOut;
        private string errorText;
        private long code;
        private long contentLength = -1;
        private long received;
        private long uploadLength;
        private long uploaded;
        private HttpWebRequest http;
        private Stream responseStream;
        private UnityWebRequestAsyncOperation operation;

        public UnityWebRequest() : this(null, kHttpVerbGET) { }
        public UnityWebRequest(string url) : this(url, kHttpVerbGET) { }
        public UnityWebRequest(Uri uri) : this(uri.AbsoluteUri, kHttpVerbGET) { }
        public UnityWebRequest(string url, string method) : this(url, method, null, null) { }

        public UnityWebRequest(string url, string method, DownloadHandler downloadHandler, UploadHandler uploadHandler)
        {
            this.url = url;
            this.method = method;
            this.downloadHandler = downloadHandler;
            this.uploadHandler = uploadHandler;
            redirectLimit = 32;
            disposeDownloadHandlerOnDispose = true;
            disposeUploadHandlerOnDispose = true;
        }

        public string url { get; set; }
        public Uri uri { get { return new Uri(url); } set { url = value.AbsoluteUri; } }
        public string method { get; set; }
        public DownloadHandler downloadHandler { get; set; }
        public UploadHandler uploadHandler { get; set; }
        public bool disposeDownloadHandlerOnDispose { get; set; }
        public bool disposeUploadHandlerOnDispose { get; set; }
        /// <summary>Seconds after which the whole request is aborted (error "Request timeout"); 0: no timeout.</summary>
        public int timeout { get; set; }
        public int redirectLimit { get; set; }
        public bool chunkedTransfer { get; set; }
        public bool useHttpContinue { get; set; }

        public bool isDone { get { return done; } }
        public bool isModifiable { get { return !sent; } }
        public bool isNetworkError { get { return done && networkError; } }
        public bool isHttpError { get { return done && !networkError && code >= 400; } }
        public long responseCode { get { return code; } }
        public ulong downloadedBytes { get { return (ulong)Interlocked.Read(ref received); } }
        public ulong uploadedBytes { get { return (ulong)Interlocked.Read(ref uploaded); } }

        public string error
        {
            get
            {
                if (!done) return null;
                if (networkError) return errorText;
                if (code >= 400) return "HTTP/1.1 " + code + " " + ReasonPhrase(code);
                return null;
            }
        }

        public float downloadProgress
        {
            get
            {
                if (!sent) return -1f;
                if (done) return 1f;
                if (downloadHandler != null)
                {
                    float p = downloadHandler.GetProgressInternal();
                    if (p >= 0f) return p;
                }
                return ComputedDownloadProgress;
            }
        }

        internal float ComputedDownloadProgress
        {
            get
            {
                long len = Interlocked.Read(ref contentLength);
                return len > 0 ? Mathf.Clamp01((float)Interlocked.Read(ref received) / len) : 0f;
            }
        }

        public float uploadProgress
        {
            get
            {
                if (!sent) return -1f;
                if (done) return 1f;
                long len = Interlocked.Read(ref uploadLength);
                return len > 0 ? Mathf.Clamp01((float)Interlocked.Read(ref uploaded) / len) : 0f;
            }
        }

        public static UnityWebRequest Get(string uri)
        {
            return new UnityWebRequest(uri, kHttpVerbGET, new DownloadHandlerBuffer(), null);
        }

        public static UnityWebRequest Delete(string uri) { return new UnityWebRequest(uri, kHttpVerbDELETE); }
        public static UnityWebRequest Head(string uri) { return new UnityWebRequest(uri, kHttpVerbHEAD); }

        public static UnityWebRequest Put(string uri, byte[] bodyData)
        {
            return new UnityWebRequest(uri, kHttpVerbPUT, new DownloadHandlerBuffer(), new UploadHandlerRaw(bodyData));
        }

        public static UnityWebRequest Put(string uri, string bodyData)
        {
            return Put(uri, Encoding.UTF8.GetBytes(bodyData ?? ""));
        }

        /// <summary>The string is the form body (name=value pairs joined by &amp;), sent as UTF-8.</summary>
        public static UnityWebRequest Post(string uri, string postData)
        {
            byte[] data = string.IsNullOrEmpty(postData) ? null : Encoding.UTF8.GetBytes(postData);
            var upload = new UploadHandlerRaw(data) { contentType = "application/x-www-form-urlencoded" };
            return new UnityWebRequest(uri, kHttpVerbPOST, new DownloadHandlerBuffer(), upload);
        }

        public static UnityWebRequest Post(string uri, WWWForm formData)
        {
            var request = new UnityWebRequest(uri, kHttpVerbPOST, new DownloadHandlerBuffer(), null);
            if (formData != null)
            {
                byte[] data = formData.data;
                request.uploadHandler = new UploadHandlerRaw(data.Length == 0 ? null : data);
                foreach (var header in formData.headers) request.SetRequestHeader(header.Key, header.Value);
            }
            return request;
        }

        public static UnityWebRequest Post(string uri, Dictionary<string, string> formFields)
        {
            var form = new WWWForm();
            if (formFields != null) foreach (var field in formFields) form.AddField(field.Key, field.Value);
            return Post(uri, form);
        }

        public static string EscapeURL(string s) { return WWW.EscapeURL(s); }
        public static string EscapeURL(string s, Encoding e) { return WWW.EscapeURL(s, e); }
        public static string UnEscapeURL(string s) { return WWW.UnEscapeURL(s); }
        public static string UnEscapeURL(string s, Encoding e) { return WWW.UnEscapeURL(s, e); }

        public void SetRequestHeader(string name, string value)
        {
            if (sent) throw new InvalidOperationException("UnityWebRequest has already been sent; cannot modify headers");
            if (string.IsNullOrEmpty(name)) throw new ArgumentException("Cannot set a Request Header with a null or empty name");
            requestHeaders[name] = value;
        }

        public string GetRequestHeader(string name)
        {
            string v;
            return requestHeaders.TryGetValue(name, out v) ? v : null;
        }

        public string GetResponseHeader(string name)
        {
            lock (gate)
            {
                string v;
                return responseHeaders != null && responseHeaders.TryGetValue(name, out v) ? v : null;
            }
        }

        public Dictionary<string, string> GetResponseHeaders()
        {
            lock (gate) return responseHeaders == null ? null : new Dictionary<string, string>(responseHeaders, StringComparer.OrdinalIgnoreCase);
        }

        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            if (sent) throw new InvalidOperationException("UnityWebRequest has already been sent and its request cannot be sent again");
            sent = true;
            operation = new UnityWebRequestAsyncOperation { webRequest = this };
            var worker = new Thread(Transfer) { IsBackground = true, Name = "UnityWebRequest " + url };
            worker.Start();
            return operation;
        }

        [Obsolete("Use SendWebRequest.")]
        public UnityWebRequestAsyncOperation Send() { return SendWebRequest(); }

        /// <summary>Runs the transfer on the calling thread (WWW uses it for file:// addresses).</summary>
        internal void SendNow()
        {
            sent = true;
            operation = new UnityWebRequestAsyncOperation { webRequest = this };
            Transfer();
        }

        public void Abort()
        {
            if (done) return;
            aborted = true;
            HttpWebRequest h = http;
            if (h != null)
            {
                try { h.Abort(); } catch (Exception) { }
            }
            Stream s = responseStream;
            if (s != null)
            {
                try { s.Dispose(); } catch (Exception) { }
            }
        }

        public void Dispose()
        {
            if (sent && !done) Abort();
            if (disposeDownloadHandlerOnDispose && downloadHandler != null) downloadHandler.Dispose();
            if (disposeUploadHandlerOnDispose && uploadHandler != null) uploadHandler.Dispose();
        }

        private void Transfer()
        {
            Timer watchdog = timeout > 0 ? new Timer(_ => { timedOut = true; Abort(); }, null, timeout * 1000, System.Threading.Timeout.Infinite) : null;
            try
            {
                if (string.IsNullOrEmpty(url)) throw new TransferError("URL is not set");
                if (url.StartsWith("file:", StringComparison.OrdinalIgnoreCase)) TransferFile(FilePathOf(url));
                else if (url.StartsWith("http://", StringComparison.OrdinalIgnoreCase) || url.StartsWith("https://", StringComparison.OrdinalIgnoreCase)) TransferHttp();
                else if (url.Contains("://")) throw new TransferError("Unsupported Protocol");
                else throw new TransferError("Malformed URL");
                if (aborted) Fail("Request aborted");
            }
            catch (TransferError e)
            {
                Fail(e.Message);
            }
            catch (WebException e)
            {
                Fail(aborted ? "Request aborted" : NetworkErrorText(e));
            }
            catch (Exception e)
            {
                Fail(aborted ? "Request aborted" : e.Message);
            }
            finally
            {
                if (watchdog != null) watchdog.Dispose();
                if (timedOut && networkError) errorText = "Request timeout";
                Stream s = responseStream;
                if (s != null) try { s.Dispose(); } catch (Exception) { }
                if (downloadHandler != null) downloadHandler.MarkDone();
                done = true;
                var op = operation;
                if (op != null) MainThread.Post(op.Complete);
            }
        }

        private void Fail(string message)
        {
            networkError = true;
            errorText = message;
        }

        private class TransferError : Exception
        {
            public TransferError(string message) : base(message) { }
        }

        /// <summary>The local path of a file: address (file:///path, file://path; %-escapes undone when the raw path doesn't exist).</summary>
        internal static string FilePathOf(string fileUrl)
        {
            string path = fileUrl.Substring(5);
            if (path.StartsWith("//")) path = path.Substring(2);
            if (path.StartsWith("localhost/", StringComparison.OrdinalIgnoreCase)) path = path.Substring(9);
            if (path.Length > 2 && path[0] == '/' && path[2] == ':') path = path.Substring(1);
            if (!File.Exists(path) && path.Contains("%"))
            {
                string unescaped = Uri.UnescapeDataString(path);
                if (File.Exists(unescaped)) path = unescaped;
            }
            return path;
        }

        private void TransferFile(string path)
        {
            if (!File.Exists(path)) throw new TransferError("Cannot connect to destination host");
            byte[] body = uploadHandler != null ? uploadHandler.data : null;
            if (body != null && (method == kHttpVerbPUT || method == kHttpVerbPOST))
            {
                Interlocked.Exchange(ref uploadLength, body.Length);
                File.WriteAllBytes(path, body);
                Interlocked.Exchange(ref uploaded, body.Length);
            }
            code = 0;
            lock (gate) responseHeaders = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            using (var file = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            {
                Interlocked.Exchange(ref contentLength, file.Length);
                if (method == kHttpVerbHEAD) return;
                if (downloadHandler != null) downloadHandler.OnContentLength((ulong)file.Length);
                Pump(file);
            }
        }

        private void TransferHttp()
        {
            Uri target;
            if (!Uri.TryCreate(url, UriKind.Absolute, out target)) throw new TransferError("Malformed URL");
            var request = (HttpWebRequest)WebRequest.Create(target);
            http = request;
            request.Method = method ?? kHttpVerbGET;
            request.AllowAutoRedirect = redirectLimit > 0;
            if (redirectLimit > 0) request.MaximumAutomaticRedirections = redirectLimit;
            request.Timeout = System.Threading.Timeout.Infinite;
            request.ReadWriteTimeout = System.Threading.Timeout.Infinite;
            request.AutomaticDecompression = DecompressionMethods.GZip | DecompressionMethods.Deflate;
            request.UserAgent = "UnityPlayer/" + Application.unityVersion + " (UnityWebRequest/1.0, libcurl/7.52.0-DEV)";
            foreach (var header in requestHeaders) HttpHeaders.Set(request, header.Key, header.Value);

            byte[] body = uploadHandler != null ? uploadHandler.data : null;
            if (body != null && body.Length > 0)
            {
                if (uploadHandler.contentType != null && string.IsNullOrEmpty(request.ContentType)) request.ContentType = uploadHandler.contentType;
                if (string.IsNullOrEmpty(request.ContentType)) request.ContentType = "application/octet-stream";
                request.ContentLength = body.Length;
                request.SendChunked = false;
                Interlocked.Exchange(ref uploadLength, body.Length);
                using (Stream upload = request.GetRequestStream())
                {
                    for (int offset = 0; offset < body.Length && !aborted; offset += 65536)
                    {
                        int n = Math.Min(65536, body.Length - offset);
                        upload.Write(body, offset, n);
                        Interlocked.Add(ref uploaded, n);
                    }
                }
            }
            else if (method == kHttpVerbPOST || method == kHttpVerbPUT)
            {
                request.ContentLength = 0;
            }
            if (aborted) return;

            HttpWebResponse response;
            try
            {
                response = (HttpWebResponse)request.GetResponse();
            }
            catch (WebException e)
            {
                response = e.Response as HttpWebResponse;
                if (response == null || aborted) throw;
            }
            using (response)
            {
                code = (long)response.StatusCode;
                var headers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
                foreach (string key in response.Headers.AllKeys) headers[key] = response.Headers[key];
                lock (gate) responseHeaders = headers;
                long length = response.ContentLength;
                Interlocked.Exchange(ref contentLength, length);
                if (length >= 0 && downloadHandler != null) downloadHandler.OnContentLength((ulong)length);
                if (aborted || method == kHttpVerbHEAD) return;
                responseStream = response.GetResponseStream();
                if (aborted) return;
                Pump(responseStream);
            }
        }

        private void Pump(Stream source)
        {
            var buffer = new byte[65536];
            while (!aborted)
            {
                int n = source.Read(buffer, 0, buffer.Length);
                if (n <= 0) break;
                Interlocked.Add(ref received, n);
                if (downloadHandler != null && !downloadHandler.OnData(buffer, n))
                {
                    Abort();
                    break;
                }
            }
            if (!aborted && downloadHandler != null) downloadHandler.OnComplete();
        }

        private static string NetworkErrorText(WebException e)
        {
            switch (e.Status)
            {
                case WebExceptionStatus.NameResolutionFailure:
                case WebExceptionStatus.ProxyNameResolutionFailure: return "Cannot resolve destination host";
                case WebExceptionStatus.Timeout: return "Request timeout";
                case WebExceptionStatus.RequestCanceled: return "Request aborted";
                case WebExceptionStatus.TrustFailure:
                case WebExceptionStatus.SecureChannelFailure: return "Unable to complete SSL connection";
                case WebExceptionStatus.ConnectFailure: return "Cannot connect to destination host";
                default: return "Unknown Error";
            }
        }

        internal static string ReasonPhrase(long status)
        {
            switch (status)
            {
                case 400: return "Bad Request";
                case 401: return "Unauthorized";
                case 403: return "Forbidden";
                case 404: return "Not Found";
                case 405: return "Method Not Allowed";
                case 407: return "Proxy Authentication Required";
                case 408: return "Request Timeout";
                case 409: return "Conflict";
                case 410: return "Gone";
                case 413: return "Payload Too Large";
                case 500: return "Internal Server Error";
                case 501: return "Not Implemented";
                case 502: return "Bad Gateway";
                case 503: return "Service Unavailable";
                case 504: return "Gateway Timeout";
                default: return ((HttpStatusCode)status).ToString();
            }
        }
    }

    /// <summary>Sets a header on an HttpWebRequest, through its property where the header is a restricted one.</summary>
    internal static class HttpHeaders
    {
        internal static void Set(HttpWebRequest request, string name, string value)
        {
            switch (name.ToLowerInvariant())
            {
                case "content-type": request.ContentType = value; break;
                case "user-agent": request.UserAgent = value; break;
                case "accept": request.Accept = value; break;
                case "referer": request.Referer = value; break;
                case "connection":
                    if (string.Equals(value, "close", StringComparison.OrdinalIgnoreCase)) request.KeepAlive = false;
                    else if (!string.Equals(value, "keep-alive", StringComparison.OrdinalIgnoreCase)) request.Connection = value;
                    break;
                case "expect": if (!value.StartsWith("100", StringComparison.Ordinal)) request.Expect = value; break;
                case "content-length": request.ContentLength = long.Parse(value); break;
                case "host": request.Host = value; break;
                case "date": request.Date = DateTime.Parse(value); break;
                case "if-modified-since": request.IfModifiedSince = DateTime.Parse(value); break;
                case "transfer-encoding": request.SendChunked = true; break;
                case "range":
                    string spec = value.Trim();
                    if (spec.StartsWith("bytes=", StringComparison.OrdinalIgnoreCase))
                    {
                        string[] parts = spec.Substring(6).Split('-');
                        long from;
                        long to;
                        if (parts.Length == 2 && long.TryParse(parts[0], out from))
                        {
                            if (long.TryParse(parts[1], out to)) request.AddRange(from, to);
                            else request.AddRange(from);
                        }
                    }
                    break;
                default: request.Headers[name] = value; break;
            }
        }
    }

    public class DownloadHandler : IDisposable
    {
        internal UnityWebRequest owner;
        private volatile bool finished;

        public bool isDone { get { return finished; } }
        public byte[] data { get { return GetData(); } }
        public string text { get { return GetText(); } }

        protected virtual byte[] GetData() { return null; }

        protected virtual string GetText()
        {
            byte[] bytes = GetData();
            return bytes == null ? null : Encoding.UTF8.GetString(bytes);
        }

        /// <summary>Called from the transfer for each block of data; false stops the transfer.</summary>
        protected virtual bool ReceiveData(byte[] data, int dataLength) { return true; }

        /// <summary>Called from the transfer with the Content-Length header; hands on to ReceiveContentLength.</summary>
        protected virtual void ReceiveContentLengthHeader(ulong contentLength) { ReceiveContentLength((int)Math.Min(contentLength, int.MaxValue)); }

        [Obsolete("Use ReceiveContentLengthHeader")]
        protected virtual void ReceiveContentLength(int contentLength) { }

        /// <summary>Called from the transfer once all data has arrived.</summary>
        protected virtual void CompleteContent() { }

        /// <summary>The progress that UnityWebRequest.downloadProgress reports; negative: work it out from the bytes received.</summary>
        protected virtual float GetProgress() { return -1f; }

        internal float GetProgressInternal() { return GetProgress(); }
        internal virtual bool OnData(byte[] buffer, int length) { return ReceiveData(buffer, length); }
        internal void OnContentLength(ulong length) { ReceiveContentLengthHeader(length); }
        internal void OnComplete() { CompleteContent(); }
        internal void MarkDone() { finished = true; }

        public virtual void Dispose() { }
    }

    public sealed class DownloadHandlerBuffer : DownloadHandler
    {
        private MemoryStream buffer = new MemoryStream();
        private readonly object gate = new object();

        public DownloadHandlerBuffer() { }

        public static string GetContent(UnityWebRequest www) { return www.downloadHandler == null ? null : www.downloadHandler.text; }

        protected override bool ReceiveData(byte[] data, int dataLength)
        {
            lock (gate) if (buffer != null) buffer.Write(data, 0, dataLength);
            return true;
        }

        protected override void ReceiveContentLengthHeader(ulong contentLength)
        {
            lock (gate) if (buffer != null && contentLength < int.MaxValue && buffer.Length == 0) buffer.Capacity = (int)contentLength;
        }

        protected override byte[] GetData()
        {
            lock (gate) return buffer == null ? null : buffer.ToArray();
        }

        public override void Dispose()
        {
            lock (gate) buffer = null;
        }
    }

    /// <summary>
    /// Base for the script's own handlers: the transfer calls ReceiveData with each block of data
    /// (in the preallocated buffer when one was given, else in a new array of the block's size),
    /// ReceiveContentLength with the Content-Length header and CompleteContent at the end.
    /// </summary>
    public class DownloadHandlerScript : DownloadHandler
    {
        private readonly byte[] preallocated;

        public DownloadHandlerScript() { }

        public DownloadHandlerScript(byte[] preallocatedBuffer)
        {
            if (preallocatedBuffer == null || preallocatedBuffer.Length < 1) throw new ArgumentException("Cannot create a preallocated-buffer DownloadHandlerScript backed by a null or zero-length array");
            preallocated = preallocatedBuffer;
        }

        internal override bool OnData(byte[] buffer, int length)
        {
            if (preallocated == null)
            {
                var block = new byte[length];
                Buffer.BlockCopy(buffer, 0, block, 0, length);
                return ReceiveData(block, length);
            }
            for (int offset = 0; offset < length; offset += preallocated.Length)
            {
                int n = Math.Min(preallocated.Length, length - offset);
                Buffer.BlockCopy(buffer, offset, preallocated, 0, n);
                if (!ReceiveData(preallocated, n)) return false;
            }
            return true;
        }
    }

    /// <summary>Keeps the bytes; the texture is decoded (Texture2D.LoadImage) on first access, on the main thread.</summary>
    public sealed class DownloadHandlerTexture : DownloadHandler
    {
        private readonly MemoryStream buffer = new MemoryStream();
        private readonly bool readable;
        private Texture2D decoded;

        public DownloadHandlerTexture() : this(true) { }
        public DownloadHandlerTexture(bool readable) { this.readable = readable; }

        public Texture2D texture
        {
            get
            {
                if (decoded == null && isDone)
                {
                    decoded = new Texture2D(2, 2);
                    decoded.LoadImage(GetData(), !readable);
                }
                return decoded;
            }
        }

        public static Texture2D GetContent(UnityWebRequest www)
        {
            var handler = www.downloadHandler as DownloadHandlerTexture;
            return handler == null ? null : handler.texture;
        }

        protected override bool ReceiveData(byte[] data, int dataLength)
        {
            lock (buffer) buffer.Write(data, 0, dataLength);
            return true;
        }

        protected override byte[] GetData()
        {
            lock (buffer) return buffer.ToArray();
        }
    }

    public class UploadHandler : IDisposable
    {
        public byte[] data { get { return GetData(); } }
        public string contentType { get; set; }
        public float progress { get; internal set; }

        internal virtual byte[] GetData() { return null; }
        public virtual void Dispose() { }
    }

    public sealed class UploadHandlerRaw : UploadHandler
    {
        private readonly byte[] body;

        public UploadHandlerRaw(byte[] data)
        {
            body = data;
        }

        internal override byte[] GetData() { return body; }
    }

    public static class UnityWebRequestTexture
    {
        public static UnityWebRequest GetTexture(string uri) { return GetTexture(uri, false); }

        public static UnityWebRequest GetTexture(string uri, bool nonReadable)
        {
            return new UnityWebRequest(uri, UnityWebRequest.kHttpVerbGET, new DownloadHandlerTexture(!nonReadable), null);
        }
    }
}
