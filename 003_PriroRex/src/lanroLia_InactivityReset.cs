/*
 * On Oculus, loads a configured location when the headset is put back on after being off longer
 * than a configured idle time. It waits for the camera manager on the same object to announce its
 * mode, then reads the threshold and location from lanroLia_XML and subscribes to the headset
 * mount events. In any other mode the component removes itself, and a negative threshold leaves
 * the feature off.
 */
using UnityEngine;

public class lanroLia_InactivityReset : MonoBehaviour {

	bool myLock;
	lanroLia_CameraManager camMan;
	float lastTime = -1.0f;
	float timeThrehsoldSeconds = -1.0f;
	string inactivityLocation = "1_1";

	// Use this for initialization
	void Start () {
		camMan = GetComponent<lanroLia_CameraManager>();
		camMan.OnCameraModeSet += OnCameraWasSet;
	}

	void OnCameraWasSet() {
		if (camMan.mode == lanroLia_CameraManager.screenModes.oculusMode) {
			timeThrehsoldSeconds = (float)lanroLia_XML.inactivityResetTime;
			inactivityLocation = lanroLia_XML.inactivityResetLocation;
			if (timeThrehsoldSeconds >= 0) {
				OVRManager.HMDMounted += HMDMounted;
				OVRManager.HMDUnmounted += HMDUnmounted;
				Debug.Log("Inactivity Reset is now active. Idle Threshold: " + timeThrehsoldSeconds + " Seconds - Location: " + inactivityLocation);
			}
		} else {
			//This script is only used for oculus headsets
			Destroy(this);
		}
	}

	/// <summary>
	/// Removing handlers that were never added raises no error, so this works the same for both
	/// modes.
	/// </summary>
	void OnDestroy() {
		camMan.OnCameraModeSet -= OnCameraWasSet;
		OVRManager.HMDMounted -= HMDMounted;
		OVRManager.HMDUnmounted -= HMDUnmounted;
	}

	// Update is called once per frame
	void Update () {
	}

	void HMDMounted() {
		// lastTime stays -1 until the headset is first taken off, so a mount at startup never
		// resets; myLock blocks a second reset until it is taken off again. Example: threshold 60,
		// taken off at 100 s, put on at 170 s, and 170 > 160 triggers the reset.
		if (!myLock && lastTime > 0) {
			if (Time.time > lastTime + timeThrehsoldSeconds) {
				Debug.Log("RESETING LOCATION TO " + inactivityLocation + ", BECAUSE IDLE TIME WAS OVER DEFINED THRESHOLD OF " + timeThrehsoldSeconds + " SECONDS");
				lanroLia_SceneManager.Instance.LoadNewLocation(inactivityLocation);
				myLock = true;
			}
		}
	}

	void HMDUnmounted() {
		lastTime = Time.time;
		myLock = false;
	}
}
