/*
 * At startup, applies the configured VR render scale to the XR eye textures and logs the resulting
 * texture size, and sets a 72 Hz display rate on Oculus Go. A render scale of 0 leaves the XR
 * default untouched. In SteamVR mode, scales above 1.5 are replaced by 1.6.
 */
using UnityEngine;

public class lanroLia_ChangeOVRCamerManagerSettings : MonoBehaviour {
	private int AA;
	private lanroLia_CameraManager cameraManager;
	private float rs = 1;
	private void Start() {
		if (lanroLia_OVRHelper.IsOculusGo) {
			OVRManager.display.displayFrequency = 72;
		}

		rs = lanroLia_XML.VRRenderScale;
		AA = lanroLia_XML.OVREyeAA;

		// May be null when no camera manager is in the scene; then the non-SteamVR branch below is
		// taken.
		cameraManager = GameObject.FindObjectOfType(typeof(lanroLia_CameraManager)) as lanroLia_CameraManager;

		if (rs != 0) {
			if (cameraManager != null && cameraManager.mode == lanroLia_CameraManager.screenModes.SteamVR) {
				// Example: 1.55 and 2.0 both end up as 1.6, while 1.5 is kept as it is.
				if (rs > 1.5f) {
					rs = 1.6f;
				}
				Debug.Log("Render scale VIVE changed: " + rs);
				UnityEngine.XR.XRSettings.eyeTextureResolutionScale = rs;
				Debug.Log("Eye Tex Size: " + UnityEngine.XR.XRSettings.eyeTextureWidth.ToString() + ":" + UnityEngine.XR.XRSettings.eyeTextureHeight.ToString());
			}
			else {
				UnityEngine.XR.XRSettings.eyeTextureResolutionScale = rs;
				Debug.Log("Render scale changed: " + rs);
				Debug.Log("Eye Tex Size: " + UnityEngine.XR.XRSettings.eyeTextureWidth.ToString() + ":" + UnityEngine.XR.XRSettings.eyeTextureHeight.ToString());
			}
		}
	}

	private void Update() {
	}

	private void assignAA() {
		if (UnityEngine.XR.XRSettings.eyeTextureResolutionScale != rs) {
			Invoke("assignScale", 0.5f);
		}
	}

	private void assignScale() {
		UnityEngine.XR.XRSettings.eyeTextureResolutionScale = rs;
	}
}
