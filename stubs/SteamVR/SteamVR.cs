// Stand-in for the SteamVR plugin (SteamVR, SteamVR_Render, SteamVR_Skybox, SteamVR_Utils): no
// headset here, so there is no SteamVR instance; the render and skybox components keep their state.
using UnityEngine;
using Valve.VR;

public class SteamVR
{
    /// <summary>The running SteamVR session; null, as no headset is present.</summary>
    public static SteamVR instance { get { return null; } }

    public CVRSystem hmd { get; private set; }
}

public class SteamVR_Render : MonoBehaviour
{
}

public class SteamVR_Skybox : MonoBehaviour
{
    /// <summary>The six faces that the compositor shows instead of the scene, set by SetOverride.</summary>
    public static Texture[] overrideFaces { get; private set; }

    public static void SetOverride(Texture front = null, Texture back = null, Texture left = null, Texture right = null, Texture top = null, Texture bottom = null)
    {
        overrideFaces = new[] { front, back, left, right, top, bottom };
    }
}

public static class SteamVR_Utils
{
    public struct RigidTransform
    {
        public Vector3 pos;
        public Quaternion rot;

        public RigidTransform(Vector3 pos, Quaternion rot)
        {
            this.pos = pos;
            this.rot = rot;
        }
    }
}
