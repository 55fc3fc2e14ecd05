using UnityEngine;

/// <summary>
/// A VR camera rig whose eyes lanroLia_CameraManager takes over (lanroLia_VRCameraGoogle).
/// </summary>
public interface lanroLia_iVRCamera
{
    Transform CLeft();
    Transform CRight();
    Transform Ccenter();
    void initSDK();
    void enableMonoMode(bool enable);
}
