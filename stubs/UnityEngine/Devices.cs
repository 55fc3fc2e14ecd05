// Stand-in for the engine (UnityEngine): the machine and its devices. SystemInfo reports this
// machine (System.Environment, /etc/machine-id, /proc/meminfo); no webcam is attached
// (WebCamTexture.devices is empty), no on-screen keyboard, no gyroscope; Cursor and Gizmos keep
// state or draw nothing.
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace UnityEngine
{
    public static class SystemInfo
    {
        private static string uniqueId;

        /// <summary>A stable id of this machine: a hash of its machine id, else of its name.</summary>
        public static string deviceUniqueIdentifier
        {
            get
            {
                if (uniqueId != null) return uniqueId;
                string source = null;
                foreach (string path in new[] { "/etc/machine-id", "/var/lib/dbus/machine-id" })
                {
                    try
                    {
                        if (File.Exists(path)) source = File.ReadAllText(path).Trim();
                    }
                    catch (Exception)
                    {
                        source = null;
                    }
                    if (!string.IsNullOrEmpty(source)) break;
                }
                if (string.IsNullOrEmpty(source)) source = Environment.MachineName;
                using (var sha = SHA1.Create())
                {
                    var sb = new StringBuilder();
                    foreach (byte b in sha.ComputeHash(Encoding.UTF8.GetBytes(source))) sb.Append(b.ToString("x2"));
                    uniqueId = sb.ToString();
                }
                return uniqueId;
            }
        }

        public static string deviceName { get { return Environment.MachineName; } }

        public static string operatingSystem
        {
            get { return Environment.OSVersion.VersionString + (Environment.Is64BitOperatingSystem ? " 64bit" : ""); }
        }

        public static int processorCount { get { return Environment.ProcessorCount; } }

        /// <summary>The machine's memory in megabytes (MemTotal of /proc/meminfo), 0 where it can't be read.</summary>
        public static int systemMemorySize
        {
            get
            {
                try
                {
                    foreach (string line in File.ReadAllLines("/proc/meminfo"))
                        if (line.StartsWith("MemTotal:"))
                            return (int)(long.Parse(line.Substring(9).Trim().Split(' ')[0]) / 1024);
                }
                catch (Exception)
                {
                }
                return 0;
            }
        }

        public static bool supportsGyroscope { get { return false; } }
    }

    public struct WebCamDevice
    {
        public string name { get; internal set; }
    }

    /// <summary>A webcam texture; no webcam is attached here, so none starts.</summary>
    public class WebCamTexture : Texture
    {
        public static WebCamDevice[] devices { get { return new WebCamDevice[0]; } }

        public string deviceName { get; set; }
        public bool isPlaying { get; private set; }

        public WebCamTexture(string deviceName, int requestedWidth, int requestedHeight, int requestedFPS)
        {
            this.deviceName = deviceName;
            // Until a camera starts, the engine reports a 16 x 16 texture.
            widthValue = 16;
            heightValue = 16;
        }

        public void Play()
        {
            Debug.LogError("Couldn't find a webcam named '" + deviceName + "'; no webcam is attached.");
            isPlaying = false;
        }

        public void Stop() { isPlaying = false; }
    }

    /// <summary>The on-screen keyboard; there is none here, so none opens.</summary>
    public class TouchScreenKeyboard
    {
        public string text { get; set; } = "";
        public bool done { get; private set; }
    }

    public static class Cursor
    {
        public static bool visible { get; set; } = true;
    }

    /// <summary>Editor gizmos; nothing is drawn.</summary>
    public static class Gizmos
    {
        public static void DrawWireSphere(Vector3 center, float radius) { }
    }

    public static class QualitySettings
    {
        private static int level = 3;

        public static int antiAliasing { get; set; }

        /// <summary>Picks one of the six quality levels of a default project (0 Very Low to 5 Ultra).</summary>
        public static void SetQualityLevel(int index) { level = Mathf.Clamp(index, 0, 5); }
        public static int GetQualityLevel() { return level; }
    }

    public static class RenderSettings
    {
        public static bool fog { get; set; }
        public static Color fogColor { get; set; } = new Color(0.5f, 0.5f, 0.5f, 1f);
        public static float fogDensity { get; set; } = 0.01f;
        public static Color ambientLight { get; set; } = new Color(0.2f, 0.2f, 0.2f, 1f);
        public static float haloStrength { get; set; } = 0.5f;
        public static float flareStrength { get; set; } = 1f;
        public static Material skybox { get; set; }
    }
}

namespace UnityEngine.Video
{
    /// <summary>The engine's video player component; the project plays video through its own backends and calls nothing of it.</summary>
    public class VideoPlayer : Behaviour
    {
    }
}

namespace UnityEngine.Serialization
{
    /// <summary>Names a field's former name for the serializer; it changes nothing here.</summary>
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public class FormerlySerializedAsAttribute : Attribute
    {
        public FormerlySerializedAsAttribute(string oldName) { this.oldName = oldName; }
        public string oldName { get; }
    }
}

namespace AOT
{
    /// <summary>Marks a static method that native code calls back (ahead-of-time compilation); it changes nothing here.</summary>
    [AttributeUsage(AttributeTargets.Method)]
    public class MonoPInvokeCallbackAttribute : Attribute
    {
        public MonoPInvokeCallbackAttribute(Type type) { }
    }
}
