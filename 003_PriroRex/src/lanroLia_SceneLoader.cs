using UnityEngine;

/// <summary>
/// This scripts automatically enables the hotspot factory and the Start Location is being set on Start. It will be removed in a future release.
/// </summary>
public class lanroLia_SceneLoader : MonoBehaviour {
	public bool enableHotspots = false;
	// Use this for initialization
	void Start () {
		if (enableHotspots) 
		{
			// Both components must be in the scene when enableHotspots is set.
			GameObject.FindObjectOfType<lanroLia_HotspotFactory> ().enabled = true;
			GameObject.FindObjectOfType<lanroLia_MenuGesture> ().enabled = true;
		}
		
	    lanroLia_SceneManager sm = GameObject.FindObjectOfType<lanroLia_SceneManager>();
        // The start location is read from the singleton instance but loaded through the found
        // scene manager.
        sm.LoadNewLocation(lanroLia_SceneManager.Instance.startLocation);
    }
	
	// Update is called once per frame
	void Update () {
		
	}
}
