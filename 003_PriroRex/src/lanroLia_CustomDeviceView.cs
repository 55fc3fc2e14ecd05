/*
 * At Start, copies the camera copy's smoothing flag and value from the launcher settings in the
 * GearVR launcher scene, and from the main XML settings otherwise. Recenter re-initialises the
 * copied position.
 */
using UnityEngine;

public class lanroLia_CustomDeviceView : MonoBehaviour {

	public lanroLia_CameraCopy cameraCopy;
    public Scene usedScene = Scene.MainMenuDefault;

    // Use this for initialization
    void Start () {
        if (usedScene == Scene.GearVRLauncher) {
            cameraCopy.overwriteTransform = lanroLia_LauncherXML.customDeviceViewDoSmooth;
            cameraCopy.overwriteTransformSmoothingValue = lanroLia_LauncherXML.customDeviceViewSmoothingValue;
        }
        else {
            cameraCopy.overwriteTransform = lanroLia_XML.customDeviceViewDoSmooth;
            cameraCopy.overwriteTransformSmoothingValue = lanroLia_XML.customDeviceViewSmoothingValue; 
        }
	}

	/// <summary>
	/// Recenter this instance.
	/// </summary>
	public void Recenter() {
		cameraCopy.InitPosition();
	}


}
