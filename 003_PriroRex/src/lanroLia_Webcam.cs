/*
 * Starts a webcam feed on webcamMaterial. The device is chosen either directly by cameraId at
 * 1280x720, or through lanroLia_XML's id table and resolution. If no usable device starts, the
 * component can destroy its own object. Disabling stops a playing feed, and re-enabling restarts
 * it.
 */
using UnityEngine;

public class LANROLIA_Webcam : MonoBehaviour {

	public Material webcamMaterial;		
	private WebCamTexture webCamTexture;
	public int cameraId = 0;
	public bool useWebcamSettingsFromXML;
	public bool destroyIfNotFound = false;
	private bool wasEnabled;

	void Start () {
		// && binds tighter than ||, so this reads as (XML settings used and webcam disabled) or
		// webcamIds[cameraId] is -1; the -1 check applies even when XML settings are off.
		if (useWebcamSettingsFromXML && !lanroLia_XML.webcamEnabled || lanroLia_XML.webcamIds[cameraId]== -1) {
			if(destroyIfNotFound){
				Destroy (gameObject);
			}
			return;
		}

		var devices = WebCamTexture.devices;

		for (int iii = 0; iii<devices.Length; iii++) {
			Debug.Log ("Webcam found: "+iii + ": "  + devices[iii].name);
		}

		if (devices != null) {
			
			if ((useWebcamSettingsFromXML && devices.Length > lanroLia_XML.webcamIds[cameraId]) 
				|| (!useWebcamSettingsFromXML && devices.Length > cameraId)) {

				string deviceName;

				if (useWebcamSettingsFromXML) {
					deviceName = WebCamTexture.devices [lanroLia_XML.webcamIds[cameraId]].name;
				} else {
					deviceName = WebCamTexture.devices [cameraId].name;
				}

				if (deviceName != null) {
					if (useWebcamSettingsFromXML) {
						// Width is the 16:9 match for the XML height: 720 gives (720/9)*16 = 1280.
						webCamTexture = new WebCamTexture (deviceName, (int)((lanroLia_XML.webcamResolution/9f)*16f), lanroLia_XML.webcamResolution, 30);
					} else {
						webCamTexture = new WebCamTexture (deviceName, 1280, 720, 30);
					}

					webCamTexture.Play ();
			
					if (webCamTexture.isPlaying) {
						webcamMaterial.mainTexture = webCamTexture;
					} else {
						if(destroyIfNotFound){
							Destroy (gameObject);
						}
					}
				}

			} else {
				if(destroyIfNotFound){
					Destroy (gameObject); 
				}
			}

		} else {
			if(destroyIfNotFound){
				Destroy (gameObject);
			}
		}
	}

	void OnDestroy () {
		if (webCamTexture != null) {
			webCamTexture.Stop();
		}
	}
	
	void OnEnable () {
		if (webCamTexture != null && !webCamTexture.isPlaying && wasEnabled) {
			webCamTexture.Play();
		}
	}
	
	void OnDisable () {
		if (webCamTexture != null && webCamTexture.isPlaying) {
			webCamTexture.Stop();
			// Records that a feed was playing when disabled, which OnEnable requires before
			// restarting it.
			wasEnabled = true;
		}
	}
}
