/*
 * While this object exists the app runs without XR in portrait orientation. The menu is shown 0.1
 * s after start, Escape quits the app, and landscape is restored when the object is destroyed.
 */
using UnityEngine;

public class lanroLia_DataDownloaderLauncher : MonoBehaviour {
	public GameObject menu;

	private void Start(){
		UnityEngine.XR.XRSettings.enabled = false;
		Screen.orientation = ScreenOrientation.Portrait;

		Invoke("enableMenu", 0.1f);

	}

	void enableMenu(){
		menu.SetActive(true);
	}

	private void OnDestroy(){
		Screen.orientation = ScreenOrientation.LandscapeLeft;
	}


	// Update is called once per frame
	void Update () {
		if (Input.GetKeyDown(KeyCode.Escape)) {
			Application.Quit();
		}
	}
}
