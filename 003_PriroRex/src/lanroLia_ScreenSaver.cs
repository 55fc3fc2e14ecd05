/*
 * Plays the first file of the tour's screensaver folder as a movie while the headset is taken off,
 * and restores the normal view when it is put back on. Awake keeps the component only when such a
 * file exists and the camera is in regular mode or spectator mode is on; otherwise it destroys its
 * GameObject. When kept, it subscribes activate and deactivate to the OVRManager unmount and mount
 * events. The activated flag makes a repeated call to either method do nothing.
 */
using UnityEngine;
using UnityEngine.XR;

public class lanroLia_ScreenSaver : MonoBehaviour {

	public GameObject objectToRender;
	public GameObject activationParent;

	private lanroLia_MovieManager movieManager;
	public lanroLia_CameraManager cameraManager;

	public static lanroLia_ScreenSaver Instance { get; private set; }

	private int lastCustomDeviceViewMode;

	private string path;
	private bool screensaverFilesFound;

	private bool activated;

	private void Awake()
	{
		Debug.Log("Initiating Screen Saver!");

		Instance = this;

		path = lanroLia_SceneManager.DataFilePath +  "/" + lanroLia_SceneManager.DataTourPath +  "/screensaver/";
        if ( System.IO.Directory.Exists(path))
        {
            Debug.Log("Directory exist");
            string[] files = System.IO.Directory.GetFiles(path);
            if (files.Length > 0)
            {
                screensaverFilesFound = true;
                // From here on path holds the full path of the first file, which is the one
                // activate plays.
                path = files[0];
            }
        }

		//only activate screensaver in mono view or spectator mode
		if (screensaverFilesFound && (cameraManager.mode == lanroLia_CameraManager.screenModes.RegularMode || lanroLia_XML.spectatorMode))
		{
			activationParent.SetActive(true);
			// Captured now so the deactivate call below restores the view mode that is current at
			// startup.
			lastCustomDeviceViewMode = cameraManager.CustomDeviceViewMode;

			movieManager = GetComponentInChildren<lanroLia_MovieManager>();
			movieManager.AddObjToRenderer(objectToRender);

						// activated is set first so deactivate runs its full reset and the scene
						// starts in its non-screensaver state. movieManager must already be found
						// here because deactivate stops it.
						activated = true;
						deactivate();

			OVRManager.HMDUnmounted += activate;
			OVRManager.HMDMounted += deactivate;
		}
		else
		{
			Destroy(this.gameObject);
		}
	}

	private void Update()
	{
	}

	/// <summary>
	/// Also runs when Awake destroyed the object; removing handlers that were never added has no
	/// effect.
	/// </summary>
	private void OnDestroy()
	{
		OVRManager.HMDUnmounted -= activate;
		OVRManager.HMDMounted -= deactivate;
	}

	public void activate()
	{
		Debug.Log("Activate Screensaver: " + screensaverFilesFound);
		if (!activated)
		{
			if (cameraManager.mode == lanroLia_CameraManager.screenModes.RegularMode)
			{
				lastCustomDeviceViewMode = cameraManager.CustomDeviceViewMode;

				// In regular mode the device view switches to mode 0 while the movie plays; the
				// previous mode is kept for deactivate.
				cameraManager.CustomDeviceViewMode = 0;
				cameraManager.SetCustomDeviceViewMode();
			}

			lanroLia_SceneManager.Instance.fadePanoOut();
			foreach (lanroLia_Sound sound in FindObjectsOfType<lanroLia_Sound>())
			{
				sound.GetComponent<AudioSource>().mute = true;
			}

			activated = true;

			if (screensaverFilesFound)
			{
				XRSettings.showDeviceView = false;
				activationParent.SetActive(true);
				Debug.Log("Load movie: " + path);
				movieManager.Play(path);
			}
		}
	}
	public void deactivate()
	{
		Debug.Log("Deactivate Screensaver");
		if (activated)
		{

			foreach (lanroLia_Sound sound in FindObjectsOfType<lanroLia_Sound>())
			{
				sound.GetComponent<AudioSource>().mute = false;
			}

			activated = false;
			
			movieManager.Stop();
			
			activationParent.SetActive(false);
			
			if(lanroLia_SceneManager.Instance != null){
				lanroLia_SceneManager.Instance.fadePanoIn();
			}

			if (cameraManager.mode == lanroLia_CameraManager.screenModes.RegularMode)
			{
				cameraManager.CustomDeviceViewMode = lastCustomDeviceViewMode;
				cameraManager.SetCustomDeviceViewMode();
			}
		}
	}
}
