// Stand-in for the engine (UnityEngine): WWW, WWWForm and Caching. WWW is a yield instruction over
// a UnityWebRequest, as in the engine: http and https run on a background thread through System.Net;
// file:// addresses are read at once in the constructor, so a script that reads the result without
// waiting gets the file's data. Textures are decoded (Texture2D.LoadImage) on each access, on the
// main thread. WWW.GetAudioClip is left out: AudioClip is the audio stand-in's type.
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using UnityEngine.Networking;

namespace UnityEngine
{
    public class WWW : CustomYieldInstruction, IDisposable
    {
        private readonly UnityWebRequest request;
        private readonly string cachePath;
        private readonly bool fromCache;

        public WWW(string url) : this(url, null, null, null) { }

        public WWW(string url, WWWForm form) : this(url, form == null ? null : form.data, form == null ? null : form.headers, null) { }

        public WWW(string url, byte[] postData) : this(url, postData, null, null) { }

        public WWW(string url, byte[] postData, Dictionary<string, string> headers) : this(url, postData, headers, null) { }

        private WWW(string url, byte[] postData, Dictionary<string, string> headers, string cachePath)
        {
            this.url = url;
            this.cachePath = cachePath;
            threadPriority = ThreadPriority.Normal;
            string verb = postData == null ? UnityWebRequest.kHttpVerbGET : UnityWebRequest.kHttpVerbPOST;
            request = new UnityWebRequest(url, verb, new DownloadHandlerBuffer(), postData == null ? null : new UploadHandlerRaw(postData));
            if (postData != null) request.uploadHandler.contentType = "application/x-www-form-urlencoded";
            if (headers != null) foreach (var header in headers) request.SetRequestHeader(header.Key, header.Value);
            if (cachePath != null && File.Exists(cachePath))
            {
                fromCache = true;
                request.url = "file://" + cachePath;
                request.SendNow();
            }
            else if (IsFileUrl(url))
            {
                request.SendNow();
            }
            else
            {
                request.SendWebRequest();
            }
        }

        /// <summary>Loads the bundle from the cache when this version of it is there, else downloads it and keeps it there.</summary>
        public static WWW LoadFromCacheOrDownload(string url, int version) { return LoadFromCacheOrDownload(url, version, 0); }

        public static WWW LoadFromCacheOrDownload(string url, int version, uint crc)
        {
            return new WWW(url, null, null, IsFileUrl(url) ? null : Caching.PathFor(url, version));
        }

        private static bool IsFileUrl(string url)
        {
            return url != null && url.StartsWith("file:", StringComparison.OrdinalIgnoreCase);
        }

        public string url { get; private set; }
        public ThreadPriority threadPriority { get; set; }
        public bool isDone { get { return request.isDone; } }
        public override bool keepWaiting { get { return !request.isDone; } }
        public float progress { get { float p = request.downloadProgress; return p < 0f ? 0f : p; } }
        public float uploadProgress { get { float p = request.uploadProgress; return p < 0f ? 0f : p; } }
        public int bytesDownloaded { get { return (int)request.downloadedBytes; } }

        public string error
        {
            get
            {
                if (!request.isDone) return null;
                if (request.isNetworkError) return request.error;
                if (request.responseCode >= 400) return request.responseCode + " " + UnityWebRequest.ReasonPhrase(request.responseCode);
                return null;
            }
        }

        public Dictionary<string, string> responseHeaders
        {
            get
            {
                var result = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
                if (!request.isDone) return result;
                var headers = request.GetResponseHeaders();
                if (headers != null) foreach (var pair in headers) result[pair.Key] = pair.Value;
                if (request.responseCode > 0) result["STATUS"] = "HTTP/1.1 " + request.responseCode + " " + UnityWebRequest.ReasonPhrase(request.responseCode);
                return result;
            }
        }

        public byte[] bytes
        {
            get
            {
                if (!WaitUntilDoneIfPossible()) return new byte[0];
                if (request.isNetworkError) return new byte[0];
                SaveToCache();
                return request.downloadHandler.data ?? new byte[0];
            }
        }

        public int size { get { return bytes.Length; } }

        public AudioClip GetAudioClip() { return GetAudioClip(true); }
        public AudioClip GetAudioClip(bool threeD) { return GetAudioClip(threeD, false); }

        public AudioClip GetAudioClip(bool threeD, bool stream)
        {
            return AudioClip.FromFileData(System.IO.Path.GetFileNameWithoutExtension(url.Split('?')[0]), bytes, AudioClip.TypeFromPath(url));
        }

        public string text
        {
            get
            {
                if (!WaitUntilDoneIfPossible()) return "";
                if (request.isNetworkError) return "";
                return TextEncoding().GetString(bytes);
            }
        }

        public Texture2D texture { get { return CreateTexture(false); } }
        public Texture2D textureNonReadable { get { return CreateTexture(true); } }

        public AssetBundle assetBundle
        {
            get
            {
                if (!WaitUntilDoneIfPossible() || request.isNetworkError) return null;
                if (fromCache) return AssetBundle.LoadFromFile(cachePath);
                if (cachePath != null)
                {
                    SaveToCache();
                    return AssetBundle.LoadFromFile(cachePath);
                }
                if (IsFileUrl(url)) return AssetBundle.LoadFromFile(UnityWebRequest.FilePathOf(url));
                return AssetBundle.LoadFromMemory(bytes);
            }
        }

        public void LoadImageIntoTexture(Texture2D tex)
        {
            if (!WaitUntilDoneIfPossible()) return;
            if (tex == null) throw new NullReferenceException("Texture is null");
            tex.LoadImage(bytes);
        }

        public void Dispose()
        {
            request.Dispose();
        }

        private Texture2D CreateTexture(bool markNonReadable)
        {
            if (!WaitUntilDoneIfPossible()) return new Texture2D(2, 2);
            var tex = new Texture2D(2, 2);
            tex.LoadImage(bytes, markNonReadable);
            return tex;
        }

        private bool WaitUntilDoneIfPossible()
        {
            if (request.isDone) return true;
            if (IsFileUrl(url))
            {
                while (!request.isDone) System.Threading.Thread.Sleep(1);
                return true;
            }
            Debug.LogError("You are trying to load data from a www stream which has not completed the download yet.\nYou need to yield the download or wait until isDone returns true.");
            return false;
        }

        private void SaveToCache()
        {
            if (cachePath == null || fromCache || !request.isDone || request.isNetworkError || request.responseCode >= 400 || File.Exists(cachePath)) return;
            byte[] data = request.downloadHandler.data;
            if (data == null) return;
            Directory.CreateDirectory(Path.GetDirectoryName(cachePath));
            File.WriteAllBytes(cachePath, data);
        }

        private Encoding TextEncoding()
        {
            string type = request.GetResponseHeader("Content-Type");
            if (type != null)
            {
                int at = type.IndexOf("charset=", StringComparison.OrdinalIgnoreCase);
                if (at >= 0)
                {
                    string name = type.Substring(at + 8).Split(';')[0].Trim().Trim('"');
                    try
                    {
                        return Encoding.GetEncoding(name);
                    }
                    catch (ArgumentException)
                    {
                    }
                }
            }
            return Encoding.UTF8;
        }

        private const string Unreserved = "-_.!~*'()";

        /// <summary>Escapes as a form value: spaces as '+', other reserved characters as %xx (lowercase hex) of their UTF-8 bytes.</summary>
        public static string EscapeURL(string s) { return EscapeURL(s, Encoding.UTF8); }

        public static string EscapeURL(string s, Encoding e)
        {
            if (s == null) return null;
            if (s == "") return "";
            var sb = new StringBuilder();
            foreach (byte b in e.GetBytes(s))
            {
                char c = (char)b;
                if ((c >= 'a' && c <= 'z') || (c >= 'A' && c <= 'Z') || (c >= '0' && c <= '9') || Unreserved.IndexOf(c) >= 0) sb.Append(c);
                else if (c == ' ') sb.Append('+');
                else sb.Append('%').Append(b.ToString("x2"));
            }
            return sb.ToString();
        }

        public static string UnEscapeURL(string s) { return UnEscapeURL(s, Encoding.UTF8); }

        public static string UnEscapeURL(string s, Encoding e)
        {
            if (s == null) return null;
            if (s.IndexOf('%') < 0 && s.IndexOf('+') < 0) return s;
            var bytes = new List<byte>();
            for (int i = 0; i < s.Length; i++)
            {
                char c = s[i];
                if (c == '+') bytes.Add((byte)' ');
                else if (c == '%' && i + 2 < s.Length && IsHex(s[i + 1]) && IsHex(s[i + 2]))
                {
                    bytes.Add(Convert.ToByte(s.Substring(i + 1, 2), 16));
                    i += 2;
                }
                else bytes.AddRange(e.GetBytes(c.ToString()));
            }
            return e.GetString(bytes.ToArray());
        }

        private static bool IsHex(char c)
        {
            return (c >= '0' && c <= '9') || (c >= 'a' && c <= 'f') || (c >= 'A' && c <= 'F');
        }
    }

    /// <summary>Form fields for WWW and UnityWebRequest.Post: URL-encoded, or multipart/form-data once binary data is added.</summary>
    public class WWWForm
    {
        private readonly List<string> names = new List<string>();
        private readonly List<byte[]> values = new List<byte[]>();
        private readonly List<string> fileNames = new List<string>();
        private readonly List<string> types = new List<string>();
        private readonly byte[] boundary;
        private bool containsFiles;

        public WWWForm()
        {
            boundary = Encoding.ASCII.GetBytes("----UnityFormBoundary" + Guid.NewGuid().ToString("N").Substring(0, 24));
        }

        public void AddField(string fieldName, string value) { AddField(fieldName, value, Encoding.UTF8); }

        public void AddField(string fieldName, string value, Encoding e)
        {
            names.Add(fieldName);
            values.Add(e.GetBytes(value ?? ""));
            fileNames.Add(null);
            types.Add("text/plain; charset=\"" + e.WebName + "\"");
        }

        public void AddField(string fieldName, int i) { AddField(fieldName, i.ToString()); }

        public void AddBinaryData(string fieldName, byte[] contents) { AddBinaryData(fieldName, contents, null, null); }
        public void AddBinaryData(string fieldName, byte[] contents, string fileName) { AddBinaryData(fieldName, contents, fileName, null); }

        public void AddBinaryData(string fieldName, byte[] contents, string fileName, string mimeType)
        {
            containsFiles = true;
            names.Add(fieldName);
            values.Add(contents);
            fileNames.Add(fileName ?? fieldName + ".dat");
            types.Add(mimeType ?? "application/octet-stream");
        }

        public Dictionary<string, string> headers
        {
            get
            {
                var result = new Dictionary<string, string>();
                result["Content-Type"] = containsFiles
                    ? "multipart/form-data; boundary=\"" + Encoding.ASCII.GetString(boundary) + "\""
                    : "application/x-www-form-urlencoded";
                return result;
            }
        }

        public byte[] data
        {
            get
            {
                var ms = new MemoryStream();
                if (containsFiles)
                {
                    for (int i = 0; i < names.Count; i++)
                    {
                        Write(ms, "--");
                        ms.Write(boundary, 0, boundary.Length);
                        Write(ms, "\r\nContent-Type: " + types[i] + "\r\nContent-disposition: form-data; name=\"" + names[i] + "\"");
                        if (fileNames[i] != null) Write(ms, "; filename=\"" + fileNames[i] + "\"");
                        Write(ms, "\r\n\r\n");
                        ms.Write(values[i], 0, values[i].Length);
                        Write(ms, "\r\n");
                    }
                    Write(ms, "--");
                    ms.Write(boundary, 0, boundary.Length);
                    Write(ms, "--");
                }
                else
                {
                    for (int i = 0; i < names.Count; i++)
                    {
                        if (i > 0) Write(ms, "&");
                        Write(ms, WWW.EscapeURL(names[i]) + "=" + EscapeBytes(values[i]));
                    }
                }
                return ms.ToArray();
            }
        }

        private static string EscapeBytes(byte[] value)
        {
            var sb = new StringBuilder();
            foreach (byte b in value)
            {
                char c = (char)b;
                if ((c >= 'a' && c <= 'z') || (c >= 'A' && c <= 'Z') || (c >= '0' && c <= '9') || "-_.!~*'()".IndexOf(c) >= 0) sb.Append(c);
                else if (c == ' ') sb.Append('+');
                else sb.Append('%').Append(b.ToString("x2"));
            }
            return sb.ToString();
        }

        private static void Write(Stream s, string text)
        {
            byte[] b = Encoding.ASCII.GetBytes(text);
            s.Write(b, 0, b.Length);
        }
    }

    /// <summary>The download cache of WWW.LoadFromCacheOrDownload: a folder below Application.temporaryCachePath.</summary>
    public static class Caching
    {
        public static string cachePath { get { return Path.Combine(Application.temporaryCachePath, "UnityCache"); } }
        public static bool ready { get { return true; } }

        internal static string PathFor(string url, int version)
        {
            using (var md5 = MD5.Create())
            {
                string name = BitConverter.ToString(md5.ComputeHash(Encoding.UTF8.GetBytes(url))).Replace("-", "").ToLowerInvariant();
                return Path.Combine(cachePath, name, version.ToString());
            }
        }

        public static bool IsVersionCached(string url, int version) { return File.Exists(PathFor(url, version)); }

        /// <summary>Deletes everything cached; false when a file could not be deleted.</summary>
        public static bool ClearCache()
        {
            try
            {
                if (Directory.Exists(cachePath)) Directory.Delete(cachePath, true);
                return true;
            }
            catch (IOException)
            {
                return false;
            }
            catch (UnauthorizedAccessException)
            {
                return false;
            }
        }

        [Obsolete("Use ClearCache.")]
        public static bool CleanCache() { return ClearCache(); }
    }
}
