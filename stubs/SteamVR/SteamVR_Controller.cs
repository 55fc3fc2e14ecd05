// Stand-in for the SteamVR plugin (SteamVR_TrackedObject, SteamVR_Controller): tracked devices and
// their controller input with no headset and no controllers, so nothing is touched or pressed and
// every velocity is zero.
using UnityEngine;

public class SteamVR_TrackedObject : MonoBehaviour
{
    public enum EIndex
    {
        None = -1,
        Hmd = 0,
        Device1 = 1,
        Device2 = 2,
        Device3 = 3,
        Device4 = 4,
        Device5 = 5,
        Device6 = 6,
        Device7 = 7,
        Device8 = 8
    }

    public EIndex index;
    /// <summary>The tracking space's origin; null means the parent.</summary>
    public Transform origin;
}

public class SteamVR_Controller
{
    public class ButtonMask
    {
        public const ulong Trigger = 1ul << 33;
    }

    public class Device
    {
        public Device(uint i) { index = i; }

        public uint index { get; private set; }
        public Vector3 velocity { get { return Vector3.zero; } }
        public Vector3 angularVelocity { get { return Vector3.zero; } }

        public bool GetTouchDown(ulong buttonMask) { return false; }
        public bool GetTouchUp(ulong buttonMask) { return false; }
    }

    private static readonly Device[] devices = new Device[16];

    public static Device Input(int deviceIndex)
    {
        if (deviceIndex < 0 || deviceIndex >= devices.Length) deviceIndex = 0;
        if (devices[deviceIndex] == null) devices[deviceIndex] = new Device((uint)deviceIndex);
        return devices[deviceIndex];
    }
}
