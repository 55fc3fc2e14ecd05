// Stand-in for BestHTTP (HTTPResponse): the status, headers and body of a real response; with
// streaming, the body's fragments as they arrive (GetStreamedFragments hands out and forgets the
// ones so far).
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using UnityEngine;

namespace BestHTTP
{
    public class HTTPResponse : IDisposable
    {
        private readonly object gate = new object();
        private List<byte[]> fragments = new List<byte[]>();
        private volatile bool streamingFinished;
        private string dataAsText;

        internal HTTPResponse(HTTPRequest request, HttpWebResponse response)
        {
            baseRequest = request;
            StatusCode = (int)response.StatusCode;
            Message = response.StatusDescription;
            VersionMajor = response.ProtocolVersion.Major;
            VersionMinor = response.ProtocolVersion.Minor;
            Headers = new Dictionary<string, List<string>>(StringComparer.OrdinalIgnoreCase);
            foreach (string key in response.Headers.AllKeys)
                Headers[key] = new List<string>(response.Headers.GetValues(key) ?? new string[0]);
            IsStreamed = request.UseStreaming;
        }

        private HTTPResponse(HTTPRequest request, int statusCode, string message)
        {
            baseRequest = request;
            StatusCode = statusCode;
            Message = message;
            VersionMajor = 1;
            VersionMinor = 1;
            Headers = new Dictionary<string, List<string>>(StringComparer.OrdinalIgnoreCase);
        }

        internal static HTTPResponse Synthetic(HTTPRequest request, int statusCode, string message)
        {
            return new HTTPResponse(request, statusCode, message) { Data = new byte[0] };
        }

        private readonly HTTPRequest baseRequest;

        public int VersionMajor { get; private set; }
        public int VersionMinor { get; private set; }
        public int StatusCode { get; private set; }
        public string Message { get; private set; }
        public bool IsSuccess { get { return (StatusCode >= 200 && StatusCode < 300) || StatusCode == 304; } }
        public bool IsFromCache { get { return false; } }
        public bool IsStreamed { get; private set; }
        public bool IsStreamingFinished { get { return streamingFinished; } }
        public Dictionary<string, List<string>> Headers { get; private set; }
        /// <summary>The whole body; null for a streamed response.</summary>
        public byte[] Data { get; private set; }

        public string DataAsText
        {
            get
            {
                if (Data == null) return string.Empty;
                return dataAsText ?? (dataAsText = Encoding.UTF8.GetString(Data, 0, Data.Length));
            }
        }

        public Texture2D DataAsTexture2D
        {
            get
            {
                if (Data == null) return null;
                var texture = new Texture2D(0, 0);
                texture.LoadImage(Data);
                return texture;
            }
        }

        public List<string> GetHeaderValues(string name)
        {
            List<string> values;
            return Headers.TryGetValue(name, out values) && values.Count > 0 ? values : null;
        }

        public string GetFirstHeaderValue(string name)
        {
            var values = GetHeaderValues(name);
            return values == null ? null : values[0];
        }

        public bool HasHeader(string headerName) { return GetHeaderValues(headerName) != null; }

        public bool HasHeaderWithValue(string headerName, string value)
        {
            var values = GetHeaderValues(headerName);
            return values != null && values.Exists(v => string.Equals(v, value, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>The fragments that arrived since the last call (an empty list when none did).</summary>
        public List<byte[]> GetStreamedFragments()
        {
            lock (gate)
            {
                var result = fragments;
                fragments = new List<byte[]>();
                return result;
            }
        }

        internal bool HasPendingFragments { get { lock (gate) return fragments.Count > 0; } }

        internal void AddFragment(byte[] buffer, int length)
        {
            if (length < buffer.Length)
            {
                var exact = new byte[length];
                Buffer.BlockCopy(buffer, 0, exact, 0, length);
                buffer = exact;
            }
            lock (gate) if (!streamingFinished) fragments.Add(buffer);
        }

        internal void EndStreaming() { streamingFinished = true; }

        internal void FinishStreaming()
        {
            lock (gate)
            {
                fragments.Clear();
                streamingFinished = true;
            }
        }

        internal void ReadAll(Stream body, Action<long> progress)
        {
            var ms = new MemoryStream();
            var buffer = new byte[64 * 1024];
            int n;
            while ((n = body.Read(buffer, 0, buffer.Length)) > 0)
            {
                ms.Write(buffer, 0, n);
                if (progress != null) progress(ms.Length);
            }
            Data = ms.ToArray();
        }

        public void Dispose()
        {
            lock (gate) fragments.Clear();
        }
    }
}
