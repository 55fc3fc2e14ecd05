/*
 * Loads the location whose id the marker last recorded. Outside editor mode it then fades out the
 * panel found five parents above the marker.
 */
using UnityEngine;

public class lanroLia_HoverLoadLocation : MonoBehaviour {

    private lanroLia_MarkerControl marker;
    private lanroLia_SceneManager pano;
	private lanroLia_MenuManager menuManager;
	// Use this for initialization
	void Start () {
		marker = FindObjectOfType<lanroLia_MarkerControl>();
		pano = FindObjectOfType<lanroLia_SceneManager>();
        menuManager = FindObjectOfType<lanroLia_MenuManager>();
    }
	// Update is called once per frame
	void Update () {
		
	}
    public void Execute() {
        string id = marker.getLastId();
        // The flag is raised before LoadNewLocation runs, so it is already set during the load.
        pano.dontStartVideoUntilLocationChange = true;
        pano.LoadNewLocation(id);

		if (menuManager.isEditorMode == false) {
	        marker.transform.parent.parent.parent.parent.parent.GetComponent<lanroLia_PanelControl>().fadeOut();
		}
    }
}
