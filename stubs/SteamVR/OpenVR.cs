// Stand-in for the SteamVR plugin's OpenVR binding (Valve.VR): no OpenVR runtime and no headset
// here, so Init fails with HmdNotFound and returns no system.
namespace Valve.VR
{
    public enum EVRInitError
    {
        None = 0,
        Unknown = 1,
        Init_InstallationNotFound = 100,
        Init_InstallationCorrupt = 101,
        Init_VRClientDLLNotFound = 102,
        Init_FileNotFound = 103,
        Init_FactoryNotFound = 104,
        Init_InterfaceNotFound = 105,
        Init_InvalidInterface = 106,
        Init_UserConfigDirectoryInvalid = 107,
        Init_HmdNotFound = 108,
        Init_NotInitialized = 109
    }

    public enum EVRApplicationType
    {
        VRApplication_Other = 0,
        VRApplication_Scene = 1,
        VRApplication_Overlay = 2,
        VRApplication_Background = 3,
        VRApplication_Utility = 4
    }

    public struct VRTextureBounds_t
    {
        public float uMin;
        public float vMin;
        public float uMax;
        public float vMax;
    }

    /// <summary>The headset system; none exists here, as Init never succeeds.</summary>
    public class CVRSystem
    {
        public void ResetSeatedZeroPose() { }
    }

    public class OpenVR
    {
        /// <summary>Starts OpenVR; with no headset it sets Init_HmdNotFound and returns null.</summary>
        public static CVRSystem Init(ref EVRInitError peError, EVRApplicationType eApplicationType = EVRApplicationType.VRApplication_Scene)
        {
            peError = EVRInitError.Init_HmdNotFound;
            UnityEngine.Debug.LogWarning("OpenVR: Init failed: " + peError + " (no headset present).");
            return null;
        }
    }
}
