// Stand-in for the engine (UnityEngine): rendering objects without a renderer. Mesh, Material and
// Shader hold their data; Texture2D keeps real pixels (LoadImage, EncodeToPNG and EncodeToJPG through
// System.Drawing); GL and Graphics draw nothing; AssetBundle reads a plain bundle file (see the class).
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public enum TextureFormat
    {
        Alpha8 = 1, ARGB4444 = 2, RGB24 = 3, RGBA32 = 4, ARGB32 = 5, RGB565 = 7, R16 = 9, DXT1 = 10, DXT5 = 12,
        RGBA4444 = 13, BGRA32 = 14, RHalf = 15, RGHalf = 16, RGBAHalf = 17, RFloat = 18, RGFloat = 19, RGBAFloat = 20,
        YUY2 = 21, ETC_RGB4 = 34, ETC2_RGBA8 = 47, R8 = 63
    }

    public enum TextureWrapMode
    {
        Repeat = 0,
        Clamp = 1,
        Mirror = 2,
        MirrorOnce = 3
    }

    public enum FilterMode
    {
        Point = 0,
        Bilinear = 1,
        Trilinear = 2
    }

    public enum MeshTopology
    {
        Triangles = 0,
        Quads = 2,
        Lines = 3,
        LineStrip = 4,
        Points = 5
    }

    public class Shader : Object
    {
        public static Shader Find(string name) { return new Shader { name = name }; }
        public static int PropertyToID(string name) { return name.GetHashCode(); }
        public bool isSupported { get { return true; } }
        public int maximumLOD { get; set; }
        public static void SetGlobalFloat(string name, float value) { }
        public static void SetGlobalVector(string name, Vector4 value) { }
        public static void SetGlobalTexture(string name, Texture value) { }
        public static void SetGlobalMatrix(string name, Matrix4x4 value) { }
        public static void SetGlobalColor(string name, Color value) { }
    }

    public class Material : Object
    {
        private readonly Dictionary<string, object> properties = new Dictionary<string, object>();
        private readonly HashSet<string> keywords = new HashSet<string>();

        public Shader shader { get; set; }
        public int renderQueue { get; set; }
        public string[] shaderKeywords { get { return keywords.ToArray(); } set { keywords.Clear(); foreach (var k in value) keywords.Add(k); } }
        public int passCount { get { return 1; } }

        public Material(Shader shader)
        {
            this.shader = shader;
            name = shader != null ? shader.name : "";
        }

        public Material(Material source)
        {
            shader = source.shader;
            name = source.name;
            renderQueue = source.renderQueue;
            foreach (var p in source.properties) properties[p.Key] = p.Value;
            foreach (var k in source.keywords) keywords.Add(k);
        }

        public Material(string contents)
        {
            shader = new Shader { name = contents };
        }

        private T Get<T>(string key, T fallback)
        {
            object v;
            return properties.TryGetValue(key, out v) && v is T ? (T)v : fallback;
        }

        public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }
        public Vector2 mainTextureScale { get { return GetTextureScale("_MainTex"); } set { SetTextureScale("_MainTex", value); } }
        public Vector2 mainTextureOffset { get { return GetTextureOffset("_MainTex"); } set { SetTextureOffset("_MainTex", value); } }
        public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }

        public bool HasProperty(string name) { return true; }
        public bool HasProperty(int nameID) { return true; }
        public void SetTexture(string name, Texture value) { properties[name] = value; }
        public void SetTexture(int nameID, Texture value) { properties["#" + nameID] = value; }
        public Texture GetTexture(string name) { return Get<Texture>(name, null); }
        public Texture GetTexture(int nameID) { return Get<Texture>("#" + nameID, null); }
        public void SetTextureScale(string name, Vector2 value) { properties[name + "_ST_scale"] = value; }
        public Vector2 GetTextureScale(string name) { return Get(name + "_ST_scale", Vector2.one); }
        public void SetTextureOffset(string name, Vector2 value) { properties[name + "_ST_offset"] = value; }
        public Vector2 GetTextureOffset(string name) { return Get(name + "_ST_offset", Vector2.zero); }
        public void SetFloat(string name, float value) { properties[name] = value; }
        public void SetFloat(int nameID, float value) { properties["#" + nameID] = value; }
        public float GetFloat(string name) { return Get(name, 0f); }
        public float GetFloat(int nameID) { return Get("#" + nameID, 0f); }
        public void SetInt(string name, int value) { properties[name] = (float)value; }
        public int GetInt(string name) { return (int)Get(name, 0f); }
        public void SetColor(string name, Color value) { properties[name] = value; }
        public void SetColor(int nameID, Color value) { properties["#" + nameID] = value; }
        public Color GetColor(string name) { return Get(name, Color.white); }
        public Color GetColor(int nameID) { return Get("#" + nameID, Color.white); }
        public void SetVector(string name, Vector4 value) { properties[name] = value; }
        public void SetVector(int nameID, Vector4 value) { properties["#" + nameID] = value; }
        public Vector4 GetVector(string name) { return Get(name, Vector4.zero); }
        public void SetMatrix(string name, Matrix4x4 value) { properties[name] = value; }
        public void SetMatrix(int nameID, Matrix4x4 value) { properties["#" + nameID] = value; }
        public Matrix4x4 GetMatrix(string name) { return Get(name, Matrix4x4.identity); }
        public void SetFloatArray(string name, float[] values) { properties[name] = values; }
        public void SetVectorArray(string name, Vector4[] values) { properties[name] = values; }
        public void EnableKeyword(string keyword) { keywords.Add(keyword); }
        public void DisableKeyword(string keyword) { keywords.Remove(keyword); }
        public bool IsKeywordEnabled(string keyword) { return keywords.Contains(keyword); }
        public void CopyPropertiesFromMaterial(Material mat) { foreach (var p in mat.properties) properties[p.Key] = p.Value; }
        public bool SetPass(int pass) { return true; }
    }

    public class Mesh : Object
    {
        private Vector3[] verticesValue = new Vector3[0];
        private int[][] subMeshes = { new int[0] };

        public Vector3[] vertices { get { return (Vector3[])verticesValue.Clone(); } set { verticesValue = value ?? new Vector3[0]; } }
        public Vector3[] normals { get; set; } = new Vector3[0];
        public Vector4[] tangents { get; set; } = new Vector4[0];
        public Vector2[] uv { get; set; } = new Vector2[0];
        public Vector2[] uv2 { get; set; } = new Vector2[0];
        public Vector2[] uv3 { get; set; } = new Vector2[0];
        public Color[] colors { get; set; } = new Color[0];
        public Color32[] colors32 { get { return colors.Select(c => (Color32)c).ToArray(); } set { colors = value.Select(c => (Color)c).ToArray(); } }
        public int vertexCount { get { return verticesValue.Length; } }
        public Bounds bounds { get; set; }
        public Rendering.IndexFormat indexFormat { get; set; }

        public int subMeshCount
        {
            get { return subMeshes.Length; }
            set { Array.Resize(ref subMeshes, Math.Max(1, value)); for (int i = 0; i < subMeshes.Length; i++) if (subMeshes[i] == null) subMeshes[i] = new int[0]; }
        }

        public int[] triangles { get { return subMeshes.SelectMany(s => s).ToArray(); } set { subMeshes = new[] { value ?? new int[0] }; } }

        public int[] GetTriangles(int submesh) { return (int[])subMeshes[submesh].Clone(); }
        public int[] GetIndices(int submesh) { return GetTriangles(submesh); }
        public void SetTriangles(int[] triangles, int submesh) { subMeshes[submesh] = triangles; }
        public void SetIndices(int[] indices, MeshTopology topology, int submesh) { subMeshes[submesh] = indices; }
        public void SetVertices(List<Vector3> inVertices) { vertices = inVertices.ToArray(); }
        public void SetUVs(int channel, List<Vector2> uvs) { if (channel == 0) uv = uvs.ToArray(); else if (channel == 1) uv2 = uvs.ToArray(); else uv3 = uvs.ToArray(); }
        public void SetColors(List<Color> inColors) { colors = inColors.ToArray(); }

        public void Clear() { Clear(true); }

        public void Clear(bool keepVertexLayout)
        {
            verticesValue = new Vector3[0];
            normals = new Vector3[0];
            uv = new Vector2[0];
            uv2 = new Vector2[0];
            colors = new Color[0];
            subMeshes = new[] { new int[0] };
        }

        public void RecalculateBounds()
        {
            if (verticesValue.Length == 0) { bounds = new Bounds(); return; }
            var b = new Bounds(verticesValue[0], Vector3.zero);
            foreach (var v in verticesValue) b.Encapsulate(v);
            bounds = b;
        }

        public void RecalculateNormals()
        {
            var n = new Vector3[verticesValue.Length];
            int[] t = triangles;
            for (int i = 0; i + 2 < t.Length; i += 3)
            {
                Vector3 face = Vector3.Cross(verticesValue[t[i + 1]] - verticesValue[t[i]], verticesValue[t[i + 2]] - verticesValue[t[i]]);
                n[t[i]] += face; n[t[i + 1]] += face; n[t[i + 2]] += face;
            }
            for (int i = 0; i < n.Length; i++) n[i] = n[i].normalized;
            normals = n;
        }

        public void RecalculateTangents() { }
        public void Optimize() { }
        public void MarkDynamic() { }
        public void UploadMeshData(bool markNoLongerReadable) { }
    }

    public class Texture : Object
    {
        protected int widthValue;
        protected int heightValue;

        public virtual int width { get { return widthValue; } set { widthValue = value; } }
        public virtual int height { get { return heightValue; } set { heightValue = value; } }
        public TextureWrapMode wrapMode { get; set; }
        public TextureWrapMode wrapModeU { get { return wrapMode; } set { wrapMode = value; } }
        public TextureWrapMode wrapModeV { get { return wrapMode; } set { wrapMode = value; } }
        public FilterMode filterMode { get; set; } = FilterMode.Bilinear;
        public int anisoLevel { get; set; } = 1;
        public float mipMapBias { get; set; }
        public Vector2 texelSize { get { return new Vector2(1f / Math.Max(1, width), 1f / Math.Max(1, height)); } }
        public int GetNativeTextureID() { return GetInstanceID(); }
        public IntPtr GetNativeTexturePtr() { lock (nativeTextures) nativeTextures[GetInstanceID()] = new WeakReference(this); return new IntPtr(GetInstanceID()); }

        /// <summary>Textures whose native pointer was handed out, for the native plugin stand-ins.</summary>
        private static readonly Dictionary<int, WeakReference> nativeTextures = new Dictionary<int, WeakReference>();

        /// <summary>The texture behind a pointer from GetNativeTexturePtr, or null once destroyed.</summary>
        internal static Texture FromNativeTexturePtr(IntPtr ptr)
        {
            WeakReference r;
            lock (nativeTextures)
                if (!nativeTextures.TryGetValue(ptr.ToInt32(), out r)) return null;
            var t = r.Target as Texture;
            return t != null ? t : null;
        }
    }

    public class Texture2D : Texture
    {
        private Color32[] pixels;

        public TextureFormat format { get; private set; }
        public int mipmapCount { get; private set; }

        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }
        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain) : this(width, height, textureFormat, mipChain, false) { }

        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain, bool linear)
        {
            widthValue = width;
            heightValue = height;
            format = textureFormat;
            mipmapCount = mipChain ? 1 + (int)Math.Floor(Math.Log(Math.Max(1, Math.Max(width, height)), 2)) : 1;
            pixels = Enumerable.Repeat(new Color32(205, 205, 205, 255), width * height).ToArray();
        }

        public static Texture2D whiteTexture { get { var t = new Texture2D(4, 4); t.SetPixels32(Enumerable.Repeat(new Color32(255, 255, 255, 255), 16).ToArray()); return t; } }
        public static Texture2D blackTexture { get { var t = new Texture2D(4, 4); t.SetPixels32(Enumerable.Repeat(new Color32(0, 0, 0, 255), 16).ToArray()); return t; } }

        public Color GetPixel(int x, int y)
        {
            x = Wrap(x, widthValue);
            y = Wrap(y, heightValue);
            return pixels[y * widthValue + x];
        }

        private int Wrap(int v, int size)
        {
            if (size == 0) return 0;
            if (wrapMode == TextureWrapMode.Repeat) { v %= size; return v < 0 ? v + size : v; }
            return Mathf.Clamp(v, 0, size - 1);
        }

        public Color GetPixelBilinear(float u, float v)
        {
            float x = u * widthValue - 0.5f, y = v * heightValue - 0.5f;
            int x0 = Mathf.FloorToInt(x), y0 = Mathf.FloorToInt(y);
            float fx = x - x0, fy = y - y0;
            Color a = Color.Lerp(GetPixel(x0, y0), GetPixel(x0 + 1, y0), fx);
            Color b = Color.Lerp(GetPixel(x0, y0 + 1), GetPixel(x0 + 1, y0 + 1), fx);
            return Color.Lerp(a, b, fy);
        }

        public void SetPixel(int x, int y, Color color)
        {
            if (x < 0 || y < 0 || x >= widthValue || y >= heightValue) return;
            pixels[y * widthValue + x] = color;
        }

        public Color[] GetPixels() { return pixels.Select(c => (Color)c).ToArray(); }
        public Color[] GetPixels(int miplevel) { return GetPixels(); }

        public Color[] GetPixels(int x, int y, int blockWidth, int blockHeight)
        {
            var r = new Color[blockWidth * blockHeight];
            for (int j = 0; j < blockHeight; j++)
                for (int i = 0; i < blockWidth; i++)
                    r[j * blockWidth + i] = pixels[(y + j) * widthValue + x + i];
            return r;
        }

        public Color32[] GetPixels32() { return (Color32[])pixels.Clone(); }
        public Color32[] GetPixels32(int miplevel) { return GetPixels32(); }

        public void SetPixels(Color[] colors) { SetPixels(0, 0, widthValue, heightValue, colors); }
        public void SetPixels(Color[] colors, int miplevel) { SetPixels(colors); }

        public void SetPixels(int x, int y, int blockWidth, int blockHeight, Color[] colors)
        {
            if (colors.Length < blockWidth * blockHeight) throw new ArgumentException("Array size must be at least width*height");
            for (int j = 0; j < blockHeight; j++)
                for (int i = 0; i < blockWidth; i++)
                    pixels[(y + j) * widthValue + x + i] = colors[j * blockWidth + i];
        }

        public void SetPixels32(Color32[] colors)
        {
            if (colors.Length < pixels.Length) throw new ArgumentException("Array size must be at least width*height");
            Array.Copy(colors, pixels, pixels.Length);
        }

        public void SetPixels32(Color32[] colors, int miplevel) { SetPixels32(colors); }

        public void Apply() { }
        public void Apply(bool updateMipmaps) { }
        public void Apply(bool updateMipmaps, bool makeNoLongerReadable) { }
        public void Compress(bool highQuality) { }

        public bool Resize(int width, int height)
        {
            widthValue = width;
            heightValue = height;
            pixels = new Color32[width * height];
            return true;
        }

        public bool Resize(int width, int height, TextureFormat textureFormat, bool hasMipMap)
        {
            format = textureFormat;
            return Resize(width, height);
        }

        public void ReadPixels(Rect source, int destX, int destY) { }
        public void ReadPixels(Rect source, int destX, int destY, bool recalculateMipMaps) { }

        /// <summary>Raw bytes as RGBA32 (or RGB24, BGRA32, ARGB32), rows from the bottom.</summary>
        public void LoadRawTextureData(byte[] data)
        {
            int bpp = format == TextureFormat.RGB24 ? 3 : 4;
            int n = Math.Min(pixels.Length, data.Length / bpp);
            for (int i = 0; i < n; i++)
            {
                int o = i * bpp;
                switch (format)
                {
                    case TextureFormat.RGB24: pixels[i] = new Color32(data[o], data[o + 1], data[o + 2], 255); break;
                    case TextureFormat.BGRA32: pixels[i] = new Color32(data[o + 2], data[o + 1], data[o], data[o + 3]); break;
                    case TextureFormat.ARGB32: pixels[i] = new Color32(data[o + 1], data[o + 2], data[o + 3], data[o]); break;
                    default: pixels[i] = new Color32(data[o], data[o + 1], data[o + 2], data[o + 3]); break;
                }
            }
        }

        public void LoadRawTextureData(IntPtr data, int size)
        {
            var bytes = new byte[size];
            System.Runtime.InteropServices.Marshal.Copy(data, bytes, 0, size);
            LoadRawTextureData(bytes);
        }

        public byte[] GetRawTextureData()
        {
            var r = new byte[pixels.Length * 4];
            for (int i = 0; i < pixels.Length; i++)
            {
                r[i * 4] = pixels[i].r; r[i * 4 + 1] = pixels[i].g; r[i * 4 + 2] = pixels[i].b; r[i * 4 + 3] = pixels[i].a;
            }
            return r;
        }

        public bool LoadImage(byte[] data) { return LoadImage(data, false); }

        /// <summary>Decodes PNG or JPEG (or any format System.Drawing reads); the texture takes its size.</summary>
        public bool LoadImage(byte[] data, bool markNonReadable)
        {
            try
            {
                using (var ms = new MemoryStream(data))
                using (var bmp = new Bitmap(ms))
                {
                    FromBitmap(bmp);
                    format = Image.IsAlphaPixelFormat(bmp.PixelFormat) ? TextureFormat.RGBA32 : TextureFormat.RGB24;
                }
                return true;
            }
            catch (Exception)
            {
                // The engine leaves a red and white question-mark image of 8x8 on failure.
                widthValue = heightValue = 8;
                pixels = Enumerable.Repeat(new Color32(255, 0, 0, 255), 64).ToArray();
                return false;
            }
        }

        private void FromBitmap(Bitmap bmp)
        {
            widthValue = bmp.Width;
            heightValue = bmp.Height;
            pixels = new Color32[widthValue * heightValue];
            var rect = new System.Drawing.Rectangle(0, 0, widthValue, heightValue);
            var bd = bmp.LockBits(rect, ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb);
            try
            {
                var row = new byte[widthValue * 4];
                for (int y = 0; y < heightValue; y++)
                {
                    System.Runtime.InteropServices.Marshal.Copy(bd.Scan0 + y * bd.Stride, row, 0, row.Length);
                    int target = (heightValue - 1 - y) * widthValue;
                    for (int x = 0; x < widthValue; x++)
                        pixels[target + x] = new Color32(row[x * 4 + 2], row[x * 4 + 1], row[x * 4], row[x * 4 + 3]);
                }
            }
            finally
            {
                bmp.UnlockBits(bd);
            }
        }

        /// <summary>The pixels as a System.Drawing bitmap (top row first).</summary>
        public Bitmap ToBitmap()
        {
            var bmp = new Bitmap(Math.Max(1, widthValue), Math.Max(1, heightValue), PixelFormat.Format32bppArgb);
            var bd = bmp.LockBits(new System.Drawing.Rectangle(0, 0, bmp.Width, bmp.Height), ImageLockMode.WriteOnly, PixelFormat.Format32bppArgb);
            try
            {
                var row = new byte[widthValue * 4];
                for (int y = 0; y < heightValue; y++)
                {
                    int source = (heightValue - 1 - y) * widthValue;
                    for (int x = 0; x < widthValue; x++)
                    {
                        Color32 c = pixels[source + x];
                        row[x * 4] = c.b; row[x * 4 + 1] = c.g; row[x * 4 + 2] = c.r; row[x * 4 + 3] = c.a;
                    }
                    System.Runtime.InteropServices.Marshal.Copy(row, 0, bd.Scan0 + y * bd.Stride, row.Length);
                }
            }
            finally
            {
                bmp.UnlockBits(bd);
            }
            return bmp;
        }

        public byte[] EncodeToPNG()
        {
            using (var bmp = ToBitmap())
            using (var ms = new MemoryStream())
            {
                bmp.Save(ms, ImageFormat.Png);
                return ms.ToArray();
            }
        }

        public byte[] EncodeToJPG() { return EncodeToJPG(75); }

        public byte[] EncodeToJPG(int quality)
        {
            using (var bmp = ToBitmap())
            using (var rgb = new Bitmap(bmp.Width, bmp.Height, PixelFormat.Format24bppRgb))
            using (var ms = new MemoryStream())
            {
                using (var g = System.Drawing.Graphics.FromImage(rgb)) g.DrawImage(bmp, 0, 0, bmp.Width, bmp.Height);
                var codec = ImageCodecInfo.GetImageEncoders().First(c => c.FormatID == ImageFormat.Jpeg.Guid);
                var ps = new EncoderParameters(1);
                ps.Param[0] = new EncoderParameter(System.Drawing.Imaging.Encoder.Quality, (long)Mathf.Clamp(quality, 1, 100));
                rgb.Save(ms, codec, ps);
                return ms.ToArray();
            }
        }
    }

    public class TextAsset : Object
    {
        private readonly byte[] data;

        public TextAsset() : this("") { }
        public TextAsset(string text) { data = System.Text.Encoding.UTF8.GetBytes(text); }
        public TextAsset(byte[] bytes) { data = bytes; }

        public string text { get { return System.Text.Encoding.UTF8.GetString(data); } }
        public byte[] bytes { get { return data; } }
        public override string ToString() { return text; }
    }

    /// <summary>
    /// Bundles are the engine's own file format, which no engine writes here; the stand-in reads a plain
    /// one instead: a text file whose first line is "AssetBundle", then one entry a line, "scene NAME"
    /// (a scene that loads by NAME while the bundle is open) or "asset NAME [TEXT]" (a TextAsset). Any
    /// other file fails as a corrupt bundle does. Open bundles are listed until they are unloaded.
    /// </summary>
    public class AssetBundle : Object
    {
        private static readonly List<AssetBundle> open = new List<AssetBundle>();
        private Object[] assets = new Object[0];
        private string[] scenePaths = new string[0];

        public bool isStreamedSceneAssetBundle { get { return scenePaths.Length > 0; } }

        private static AssetBundle Read(string name, string[] lines)
        {
            if (lines.Length == 0 || lines[0].Trim() != "AssetBundle") return null;
            var assets = new List<Object>();
            var scenes = new List<string>();
            foreach (string line in lines.Skip(1).Select(l => l.Trim()).Where(l => l.Length > 0))
            {
                string[] parts = line.Split(new[] { ' ' }, 3);
                if (parts.Length < 2) return null;
                if (parts[0] == "scene") scenes.Add("Assets/" + parts[1] + ".unity");
                else if (parts[0] == "asset") assets.Add(new TextAsset(parts.Length > 2 ? parts[2] : "") { name = parts[1] });
                else return null;
            }
            var bundle = new AssetBundle { name = name, assets = assets.ToArray(), scenePaths = scenes.ToArray() };
            open.Add(bundle);
            return bundle;
        }

        public static AssetBundle LoadFromFile(string path)
        {
            if (!File.Exists(path))
            {
                Debug.LogError("Unable to open archive file: " + path);
                return null;
            }
            AssetBundle bundle = Read(Path.GetFileName(path), File.ReadAllLines(path));
            if (bundle == null) Debug.LogError("Unable to read header from archive file: " + path);
            return bundle;
        }

        public static AssetBundleCreateRequest LoadFromFileAsync(string path)
        {
            return new AssetBundleCreateRequest(LoadFromFile(path));
        }

        public static AssetBundle LoadFromMemory(byte[] binary)
        {
            AssetBundle bundle = Read("Memory", System.Text.Encoding.UTF8.GetString(binary).Split('\n'));
            if (bundle == null) Debug.LogError("Failed to decompress data for the AssetBundle 'Memory'.");
            return bundle;
        }

        public static AssetBundleCreateRequest LoadFromMemoryAsync(byte[] binary) { return new AssetBundleCreateRequest(LoadFromMemory(binary)); }

        public static IEnumerable<AssetBundle> GetAllLoadedAssetBundles() { return open.ToArray(); }

        public Object[] LoadAllAssets() { return (Object[])assets.Clone(); }
        public T[] LoadAllAssets<T>() where T : Object { return assets.OfType<T>().ToArray(); }
        public Object LoadAsset(string name) { return assets.FirstOrDefault(a => a.name == name || a.name == Path.GetFileNameWithoutExtension(name)); }
        public T LoadAsset<T>(string name) where T : Object { return LoadAsset(name, typeof(T)) as T; }
        public Object LoadAsset(string name, Type type) { return assets.FirstOrDefault(a => type.IsInstanceOfType(a) && (a.name == name || a.name == Path.GetFileNameWithoutExtension(name))); }
        public AssetBundleRequest LoadAssetAsync(string name, Type type) { return new AssetBundleRequest(LoadAsset(name, type)); }
        public AssetBundleRequest LoadAssetAsync<T>(string name) { return new AssetBundleRequest(LoadAsset(name, typeof(T))); }
        public string[] GetAllAssetNames() { return assets.Select(a => a.name).ToArray(); }
        public string[] GetAllScenePaths() { return (string[])scenePaths.Clone(); }
        public bool Contains(string name) { return LoadAsset(name) != null; }

        /// <summary>Closes the bundle (it then equals null); the assets already loaded stay.</summary>
        public void Unload(bool unloadAllLoadedObjects)
        {
            open.Remove(this);
            destroyed = true;
        }

        public static void UnloadAllAssetBundles(bool unloadAllObjects)
        {
            foreach (AssetBundle bundle in open.ToArray()) bundle.Unload(unloadAllObjects);
        }
    }

    public class AssetBundleCreateRequest : AsyncOperation
    {
        public AssetBundle assetBundle { get; private set; }
        internal AssetBundleCreateRequest(AssetBundle bundle) { assetBundle = bundle; Complete(); }
    }

    public class AssetBundleRequest : AsyncOperation
    {
        public Object asset { get; private set; }
        public Object[] allAssets { get { return asset == null ? new Object[0] : new[] { asset }; } }
        internal AssetBundleRequest(Object asset) { this.asset = asset; Complete(); }
    }

    public static class GL
    {
        public const int TRIANGLES = 4;
        public const int TRIANGLE_STRIP = 5;
        public const int QUADS = 7;
        public const int LINES = 1;
        public const int LINE_STRIP = 2;

        /// <summary>Render-plugin events that were issued, for the native plugin stand-ins.</summary>
        public static event Action<IntPtr, int> pluginEventIssued;

        public static bool invertCulling { get; set; }
        public static bool sRGBWrite { get; set; }
        public static void IssuePluginEvent(IntPtr callback, int eventID) { if (pluginEventIssued != null) pluginEventIssued(callback, eventID); }
        public static void IssuePluginEvent(int eventID) { IssuePluginEvent(IntPtr.Zero, eventID); }
        public static void Begin(int mode) { }
        public static void End() { }
        public static void Vertex(Vector3 v) { }
        public static void Vertex3(float x, float y, float z) { }
        public static void TexCoord(Vector3 v) { }
        public static void TexCoord2(float x, float y) { }
        public static void Color(Color c) { }
        public static void PushMatrix() { }
        public static void PopMatrix() { }
        public static void LoadOrtho() { }
        public static void LoadIdentity() { }
        public static void LoadProjectionMatrix(Matrix4x4 mat) { }
        public static void MultMatrix(Matrix4x4 m) { }
        public static void Clear(bool clearDepth, bool clearColor, Color backgroundColor) { }
        public static void Viewport(Rect pixelRect) { }
        public static void Flush() { }
        public static Matrix4x4 GetGPUProjectionMatrix(Matrix4x4 proj, bool renderIntoTexture) { return proj; }
    }

    public static class Graphics
    {
        public static void DrawMeshNow(Mesh mesh, Vector3 position, Quaternion rotation) { }
        public static void DrawMeshNow(Mesh mesh, Vector3 position, Quaternion rotation, int materialIndex) { }
        public static void DrawMeshNow(Mesh mesh, Matrix4x4 matrix) { }
        public static void DrawMesh(Mesh mesh, Matrix4x4 matrix, Material material, int layer) { }
        public static void DrawTexture(Rect screenRect, Texture texture) { }
        public static void DrawTexture(Rect screenRect, Texture texture, Material mat) { }
    }
}

namespace UnityEngine
{
    public static class ImageConversion
    {
        public static bool LoadImage(this Texture2D tex, byte[] data) { return tex.LoadImage(data); }
        public static bool LoadImage(this Texture2D tex, byte[] data, bool markNonReadable) { return tex.LoadImage(data, markNonReadable); }
        public static byte[] EncodeToPNG(this Texture2D tex) { return tex.EncodeToPNG(); }
        public static byte[] EncodeToJPG(this Texture2D tex) { return tex.EncodeToJPG(); }
        public static byte[] EncodeToJPG(this Texture2D tex, int quality) { return tex.EncodeToJPG(quality); }
    }
}
