/*
 * Decides in Awake whether this object's sequence gestures run. Unless XR is enabled with an
 * Oculus device present and loaded, and the camera manager is in oculus mode, it destroys every
 * lanroLia_ComplexGesture on the object and then itself. Otherwise each enabled one is
 * reinitialised and driven by its checkForGesture coroutine.
 */
using UnityEngine;

public class lanroLia_Gestures : MonoBehaviour {
	


	private lanroLia_ComplexGesture[] allGestures;

	void Awake()
	{
		if (UnityEngine.XR.XRSettings.enabled &&
			UnityEngine.XR.XRDevice.isPresent &&
			UnityEngine.XR.XRSettings.loadedDeviceName == "oculus" &&
			FindObjectOfType<lanroLia_CameraManager>().mode == lanroLia_CameraManager.screenModes.oculusMode)
		{
			// proceed
		}
		else
		{

			// destroy all gestures
			allGestures = GetComponents<lanroLia_ComplexGesture>();
			foreach(lanroLia_ComplexGesture current in allGestures)
				Destroy(current);
			Debug.Log("Destroyed all Gestures!");
			// destroy myself
			Destroy (this);
			return;

		}

		// if not destroyed itself

		allGestures = GetComponents<lanroLia_ComplexGesture>();
		foreach(lanroLia_ComplexGesture current in allGestures)
		{
			if (current.enabled) {
				current.OnInit ();
				StartCoroutine (current.checkForGesture ());
			}
		}
	}


	void Update ()
	{
	}

	public static float treshold = 1f;
	/// <summary>
	/// Seconds a sequence may wait for its next step before starting over from the first.
	/// </summary>
	public static float timerTreshold = 0.25f;
}
