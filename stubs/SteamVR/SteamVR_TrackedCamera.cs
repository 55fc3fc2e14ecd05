// Stand-in for the SteamVR plugin (SteamVR_TrackedCamera): the headset's front camera; there is no
// headset, so a source has no camera, no texture and no tracking.
using UnityEngine;
using Valve.VR;

public class SteamVR_TrackedCamera
{
    public class VideoStreamTexture
    {
        private int refCount;

        public VideoStreamTexture(bool undistorted) { this.undistorted = undistorted; }

        public bool undistorted { get; private set; }
        public bool hasCamera { get { return false; } }
        public bool hasTracking { get { return false; } }
        public Texture2D texture { get { return null; } }
        public VRTextureBounds_t frameBounds { get { return new VRTextureBounds_t { uMin = 0f, vMin = 0f, uMax = 1f, vMax = 1f }; } }
        public SteamVR_Utils.RigidTransform transform { get { return new SteamVR_Utils.RigidTransform(Vector3.zero, Quaternion.identity); } }

        public ulong Acquire() { return (ulong)++refCount; }
        public ulong Release() { if (refCount > 0) refCount--; return (ulong)refCount; }
    }

    private static VideoStreamTexture distorted, undistortedSource;

    public static VideoStreamTexture Source(bool undistorted)
    {
        if (undistorted) return undistortedSource ?? (undistortedSource = new VideoStreamTexture(true));
        return distorted ?? (distorted = new VideoStreamTexture(false));
    }
}
