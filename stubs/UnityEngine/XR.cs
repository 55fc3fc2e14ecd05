// Stand-in for the engine (UnityEngine.XR): XR settings, device and tracking with no headset
// present. No device loads, so XR stays disabled, the loaded device name stays empty and tracking
// reports the identity pose.
namespace UnityEngine.XR
{
    public enum XRNode
    {
        LeftEye = 0,
        RightEye = 1,
        CenterEye = 2,
        Head = 3,
        LeftHand = 4,
        RightHand = 5,
        GameController = 6,
        TrackingReference = 7,
        HardwareTracker = 8
    }

    public static class XRSettings
    {
        private static bool enabledValue;

        /// <summary>XR rendering; it can't be switched on while no device is loaded.</summary>
        public static bool enabled
        {
            get { return enabledValue; }
            set { enabledValue = value && loadedDeviceName != ""; }
        }

        public static string loadedDeviceName { get; private set; } = "";
        public static bool isDeviceActive { get { return enabledValue && XRDevice.isPresent; } }
        public static bool showDeviceView { get; set; } = true;
        public static float eyeTextureResolutionScale { get; set; } = 1f;
        public static int eyeTextureWidth { get { return 0; } }
        public static int eyeTextureHeight { get { return 0; } }
        /// <summary>The device names that LoadDeviceByName was asked for, in order.</summary>
        public static readonly System.Collections.Generic.List<string> requestedDevices = new System.Collections.Generic.List<string>();

        /// <summary>No headset here: the device fails to load and the loaded device stays none.</summary>
        public static void LoadDeviceByName(string deviceName)
        {
            requestedDevices.Add(deviceName);
            if (!string.IsNullOrEmpty(deviceName) && deviceName.ToLowerInvariant() != "none")
                Debug.LogWarning("VR: Failed to load device '" + deviceName + "': no headset present.");
            loadedDeviceName = "";
            enabledValue = false;
        }
    }

    public static class XRDevice
    {
        public static bool isPresent { get { return false; } }
        public static string model { get { return ""; } }
    }

    public static class InputTracking
    {
        public static bool disablePositionalTracking { get; set; }

        public static Quaternion GetLocalRotation(XRNode node) { return Quaternion.identity; }
        public static void Recenter() { }
    }
}
