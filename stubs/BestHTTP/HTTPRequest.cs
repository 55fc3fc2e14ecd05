// Stand-in for BestHTTP (HTTPRequest): a real HTTP request through System.Net (HttpWebRequest) on a
// background thread, through HTTPManager.Proxy when one is set (with its credentials). Form fields
// are sent URL-encoded; an UploadStream is sent as the raw body. With UseStreaming the body arrives
// in fragments of StreamFragmentSize bytes. Callback, OnProgress and OnUploadProgress run on the
// engine's main thread (queued, run at the start of a frame); State, Response and Exception are set
// from the transfer thread, so a thread that polls State sees the end too. The request is an
// IEnumerator: a coroutine that yields it resumes once it has finished and its Callback has run.
// Certificates are not checked, as BestHTTP doesn't check them unless told to. Timeout limits the
// wait for the response and then for each read of its body; ConnectTimeout adds to the first.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;
using BestHTTP.Authentication;

namespace BestHTTP
{
    public sealed class HTTPRequest : IEnumerator, IDisposable
    {
        private readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();
        private readonly Dictionary<string, List<string>> headers = new Dictionary<string, List<string>>(StringComparer.OrdinalIgnoreCase);
        private volatile HTTPRequestStates state = HTTPRequestStates.Initial;
        private volatile bool completed;
        private volatile bool aborted;
        private volatile bool sent;
        private HttpWebRequest http;
        private Stream body;
        private long downloaded;
        private long downloadLength;
        private long uploaded;
        private long uploadLength;
        private int progressPosted;
        private int uploadProgressPosted;
        private int fragmentsPosted;

        public HTTPRequest(Uri uri) : this(uri, HTTPMethods.Get, null) { }
        public HTTPRequest(Uri uri, OnRequestFinishedDelegate callback) : this(uri, HTTPMethods.Get, callback) { }
        public HTTPRequest(Uri uri, bool isKeepAlive, OnRequestFinishedDelegate callback) : this(uri, HTTPMethods.Get, isKeepAlive, callback) { }
        public HTTPRequest(Uri uri, HTTPMethods methodType) : this(uri, methodType, null) { }
        public HTTPRequest(Uri uri, HTTPMethods methodType, OnRequestFinishedDelegate callback) : this(uri, methodType, HTTPManager.KeepAliveDefaultValue, callback) { }

        public HTTPRequest(Uri uri, HTTPMethods methodType, bool isKeepAlive, OnRequestFinishedDelegate callback)
        {
            Uri = uri;
            MethodType = methodType;
            IsKeepAlive = isKeepAlive;
            Callback = callback;
            ConnectTimeout = HTTPManager.ConnectTimeout;
            Timeout = HTTPManager.RequestTimeout;
            StreamFragmentSize = 4 * 1024;
            MaxRedirects = HTTPManager.MaxRedirects;
            UseUploadStreamLength = true;
            DisposeUploadStream = true;
            Proxy = HTTPManager.Proxy;
        }

        public Uri Uri { get; set; }
        public HTTPMethods MethodType { get; set; }
        public bool IsKeepAlive { get; set; }
        public bool DisableCache { get; set; }
        public int MaxRedirects { get; set; }
        public TimeSpan ConnectTimeout { get; set; }
        public TimeSpan Timeout { get; set; }
        public bool UseStreaming { get; set; }
        public int StreamFragmentSize { get; set; }
        public Stream UploadStream { get; set; }
        public bool UseUploadStreamLength { get; set; }
        public bool DisposeUploadStream { get; set; }
        public byte[] RawData { get; set; }
        public object Tag { get; set; }
        public HTTPProxy Proxy { get; set; }
        public bool HasProxy { get { return Proxy != null; } }

        public OnRequestFinishedDelegate Callback { get; set; }
        public OnDownloadProgressDelegate OnProgress;
        public OnUploadProgressDelegate OnUploadProgress;

        public HTTPRequestStates State { get { return state; } internal set { state = value; } }
        public HTTPResponse Response { get; internal set; }
        /// <summary>The proxy's own answer when it refused the connection (for https: its answer to CONNECT).</summary>
        public HTTPResponse ProxyResponse { get; internal set; }
        public HTTPResponse LastProxyResponse { get; internal set; }
        public Exception Exception { get; internal set; }
        public long Downloaded { get { return Interlocked.Read(ref downloaded); } }
        public long DownloadLength { get { return Interlocked.Read(ref downloadLength); } }
        public long Uploaded { get { return Interlocked.Read(ref uploaded); } }
        public long UploadLength { get { return Interlocked.Read(ref uploadLength); } }

        public void AddField(string fieldName, string value)
        {
            fields.Add(new KeyValuePair<string, string>(fieldName, value ?? ""));
        }

        public void SetHeader(string name, string value)
        {
            headers[name] = new List<string> { value };
        }

        public void AddHeader(string name, string value)
        {
            List<string> values;
            if (!headers.TryGetValue(name, out values)) headers[name] = values = new List<string>();
            values.Add(value);
        }

        public HTTPRequest Send()
        {
            if (sent) return this;
            sent = true;
            HTTPManager.Setup();
            state = HTTPRequestStates.Queued;
            var worker = new Thread(Run) { IsBackground = true, Name = "HTTPRequest " + Uri };
            worker.Start();
            return this;
        }

        public void Abort()
        {
            if (state >= HTTPRequestStates.Finished) return;
            aborted = true;
            HttpWebRequest h = http;
            if (h != null)
            {
                try { h.Abort(); } catch (Exception) { }
            }
            Stream b = body;
            if (b != null)
            {
                try { b.Dispose(); } catch (Exception) { }
            }
            if (!sent)
            {
                state = HTTPRequestStates.Aborted;
                completed = true;
            }
        }

        /// <summary>Ends the streaming: fragments not yet handed out are dropped and no more are delivered.</summary>
        public void FinishStreaming()
        {
            var response = Response;
            if (response != null) response.FinishStreaming();
        }

        public void Dispose()
        {
            if (UploadStream != null && DisposeUploadStream)
            {
                UploadStream.Dispose();
                UploadStream = null;
            }
            if (Response != null) Response.Dispose();
        }

        public object Current { get { return null; } }
        public bool MoveNext() { return !completed; }
        public void Reset() { throw new NotImplementedException(); }

        private void Run()
        {
            HttpWebResponse webResponse = null;
            try
            {
                state = HTTPRequestStates.Processing;
                var request = (HttpWebRequest)WebRequest.Create(Uri);
                http = request;
                if (aborted) throw new WebException("Aborted", WebExceptionStatus.RequestCanceled);
                Configure(request);
                WriteBody(request);
                if (aborted) throw new WebException("Aborted", WebExceptionStatus.RequestCanceled);
                try
                {
                    webResponse = (HttpWebResponse)request.GetResponse();
                }
                catch (WebException e)
                {
                    webResponse = e.Response as HttpWebResponse;
                    if (webResponse == null || aborted) throw;
                }
                var response = new HTTPResponse(this, webResponse);
                if (HasProxy && (int)webResponse.StatusCode == 407 && Uri.Scheme == Uri.UriSchemeHttps)
                {
                    response.ReadAll(webResponse.GetResponseStream(), null);
                    ProxyResponse = LastProxyResponse = response;
                    throw new WebException("The proxy refused the connection: 407 " + response.Message, WebExceptionStatus.ProtocolError);
                }
                Interlocked.Exchange(ref downloadLength, webResponse.ContentLength);
                Response = response;
                if (MethodType != HTTPMethods.Head)
                {
                    body = webResponse.GetResponseStream();
                    using (body)
                    {
                        if (aborted) throw new WebException("Aborted", WebExceptionStatus.RequestCanceled);
                        if (UseStreaming && response.IsSuccess) ReadStreamed(body, response);
                        else response.ReadAll(body, ReportDownload);
                    }
                }
                if (aborted) throw new WebException("Aborted", WebExceptionStatus.RequestCanceled);
                if (UseStreaming) response.EndStreaming();
                state = HTTPRequestStates.Finished;
            }
            catch (Exception e)
            {
                Fail(e);
            }
            finally
            {
                if (webResponse != null) webResponse.Close();
                if (UploadStream != null && DisposeUploadStream)
                {
                    try { UploadStream.Dispose(); } catch (Exception) { }
                }
                UnityEngine.MainThread.Post(Finish);
            }
        }

        private void Fail(Exception e)
        {
            var web = e as WebException;
            if (aborted)
            {
                state = HTTPRequestStates.Aborted;
                return;
            }
            if (web != null && web.Status == WebExceptionStatus.Timeout)
            {
                state = Response == null && Downloaded == 0 && Uploaded == 0 ? HTTPRequestStates.ConnectionTimedOut : HTTPRequestStates.TimedOut;
                return;
            }
            if (web != null && HasProxy && ProxyResponse == null && e.Message.Contains("407"))
            {
                ProxyResponse = LastProxyResponse = HTTPResponse.Synthetic(this, 407, "Proxy Authentication Required");
            }
            Exception = e;
            state = HTTPRequestStates.Error;
            HTTPManager.Logger.Exception("HTTPRequest", "Request to " + Uri + " failed", e);
        }

        /// <summary>On the main thread: the last callback, then the request counts as finished for coroutines.</summary>
        private void Finish()
        {
            try
            {
                if (OnProgress != null && Response != null && state == HTTPRequestStates.Finished) OnProgress(this, Downloaded, DownloadLength > 0 ? DownloadLength : Downloaded);
                var callback = Callback;
                if (callback != null) callback(this, state == HTTPRequestStates.Finished ? Response : null);
            }
            catch (Exception e)
            {
                HTTPManager.Logger.Exception("HTTPRequest", "Callback of " + Uri + " threw", e);
            }
            finally
            {
                completed = true;
            }
        }

        private void Configure(HttpWebRequest request)
        {
            request.Method = MethodType.ToString().ToUpperInvariant();
            request.KeepAlive = IsKeepAlive;
            request.AllowAutoRedirect = MaxRedirects > 0;
            if (MaxRedirects > 0) request.MaximumAutomaticRedirections = MaxRedirects;
            request.Timeout = (int)Math.Min(int.MaxValue, (ConnectTimeout + Timeout).TotalMilliseconds);
            request.ReadWriteTimeout = (int)Math.Min(int.MaxValue, Timeout.TotalMilliseconds);
            request.ServerCertificateValidationCallback = (sender, certificate, chain, errors) => true;
            request.ServicePoint.ConnectionLimit = Math.Max(request.ServicePoint.ConnectionLimit, (int)HTTPManager.MaxConnectionPerServer);
            request.AutomaticDecompression = DecompressionMethods.GZip | DecompressionMethods.Deflate;
            request.UserAgent = "BestHTTP";
            if (Proxy != null)
            {
                var proxy = new ProxyForAll(Proxy.Address);
                if (Proxy.Credentials != null) proxy.Credentials = new NetworkCredential(Proxy.Credentials.UserName, Proxy.Credentials.Password);
                request.Proxy = proxy;
            }
            else
            {
                request.Proxy = null;
            }
            if (DisableCache)
            {
                request.Headers["Cache-Control"] = "no-cache";
                request.Headers["Pragma"] = "no-cache";
            }
            foreach (var header in headers)
                foreach (string value in header.Value)
                    UnityEngine.Networking.HttpHeaders.Set(request, header.Key, value);
        }

        /// <summary>A proxy for every address, loopback included (System.Net's WebProxy skips loopback; BestHTTP's proxy doesn't).</summary>
        private sealed class ProxyForAll : IWebProxy
        {
            private readonly Uri address;
            public ProxyForAll(Uri address) { this.address = address; }
            public ICredentials Credentials { get; set; }
            public Uri GetProxy(Uri destination) { return address; }
            public bool IsBypassed(Uri host) { return false; }
        }

        private void WriteBody(HttpWebRequest request)
        {
            Stream source = null;
            long length = -1;
            if (UploadStream != null)
            {
                source = UploadStream;
                if (UseUploadStreamLength && source.CanSeek) length = source.Length - source.Position;
                if (string.IsNullOrEmpty(request.ContentType)) request.ContentType = "application/octet-stream";
            }
            else if (fields.Count > 0)
            {
                byte[] form = Encoding.UTF8.GetBytes(FormBody());
                source = new MemoryStream(form);
                length = form.Length;
                if (string.IsNullOrEmpty(request.ContentType)) request.ContentType = "application/x-www-form-urlencoded";
            }
            else if (RawData != null)
            {
                source = new MemoryStream(RawData);
                length = RawData.Length;
            }
            if (source == null)
            {
                if (MethodType == HTTPMethods.Post || MethodType == HTTPMethods.Put || MethodType == HTTPMethods.Patch) request.ContentLength = 0;
                return;
            }
            if (length >= 0) request.ContentLength = length;
            else request.SendChunked = true;
            // Through a proxy that asks for credentials the body goes again after its 407, so it is kept.
            request.AllowWriteStreamBuffering = Proxy != null && Proxy.Credentials != null;
            Interlocked.Exchange(ref uploadLength, length);
            using (Stream target = request.GetRequestStream())
            {
                var buffer = new byte[64 * 1024];
                int n;
                while (!aborted && (n = source.Read(buffer, 0, buffer.Length)) > 0)
                {
                    target.Write(buffer, 0, n);
                    Interlocked.Add(ref uploaded, n);
                    if (OnUploadProgress != null && Interlocked.Exchange(ref uploadProgressPosted, 1) == 0) UnityEngine.MainThread.Post(ReportUploadProgress);
                }
            }
        }

        private void ReportUploadProgress()
        {
            Interlocked.Exchange(ref uploadProgressPosted, 0);
            var handler = OnUploadProgress;
            if (handler != null) handler(this, Uploaded, UploadLength);
        }

        private string FormBody()
        {
            var sb = new StringBuilder();
            foreach (var field in fields)
            {
                if (sb.Length > 0) sb.Append('&');
                sb.Append(Escape(field.Key)).Append('=').Append(Escape(field.Value));
            }
            return sb.ToString();
        }

        private static string Escape(string s)
        {
            var sb = new StringBuilder(s.Length);
            foreach (byte b in Encoding.UTF8.GetBytes(s))
            {
                char c = (char)b;
                if ((c >= 'a' && c <= 'z') || (c >= 'A' && c <= 'Z') || (c >= '0' && c <= '9') || c == '-' || c == '_' || c == '.' || c == '~') sb.Append(c);
                else sb.Append('%').Append(b.ToString("X2"));
            }
            return sb.ToString();
        }

        internal void ReportDownload(long total)
        {
            Interlocked.Exchange(ref downloaded, total);
            if (OnProgress != null && Interlocked.Exchange(ref progressPosted, 1) == 0) UnityEngine.MainThread.Post(ReportDownloadProgress);
        }

        private void ReportDownloadProgress()
        {
            Interlocked.Exchange(ref progressPosted, 0);
            var handler = OnProgress;
            if (handler != null && !completed) handler(this, Downloaded, DownloadLength);
        }

        private void ReadStreamed(Stream body, HTTPResponse response)
        {
            int size = Math.Max(1, StreamFragmentSize);
            var fragment = new byte[size];
            int filled = 0;
            long total = 0;
            var buffer = new byte[Math.Min(size, 64 * 1024)];
            while (!aborted)
            {
                int n = body.Read(buffer, 0, Math.Min(buffer.Length, size - filled));
                if (n <= 0) break;
                Buffer.BlockCopy(buffer, 0, fragment, filled, n);
                filled += n;
                total += n;
                ReportDownload(total);
                if (filled == size)
                {
                    response.AddFragment(fragment, filled);
                    fragment = new byte[size];
                    filled = 0;
                    if (Interlocked.Exchange(ref fragmentsPosted, 1) == 0) UnityEngine.MainThread.Post(DeliverFragments);
                }
            }
            if (filled > 0 && !aborted) response.AddFragment(fragment, filled);
        }

        /// <summary>On the main thread: the callback gets the fragments that have arrived so far.</summary>
        private void DeliverFragments()
        {
            Interlocked.Exchange(ref fragmentsPosted, 0);
            var response = Response;
            var callback = Callback;
            if (completed || aborted || response == null || callback == null || !response.HasPendingFragments) return;
            try
            {
                callback(this, response);
            }
            catch (Exception e)
            {
                HTTPManager.Logger.Exception("HTTPRequest", "Callback of " + Uri + " threw", e);
            }
        }
    }
}
