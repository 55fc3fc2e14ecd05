/*
 * Shows an image on hover, but only while the menu lists editor hotspots or editor locations. Any
 * other list type, or leaving, hides it.
 */
using UnityEngine;

public class lanroLia_EditorMenuGlobalUI : MonoBehaviour {

	public GameObject image;
	// Use this for initialization
	public void init () {
		image.SetActive (false);
	}

	public void onHoverEntry() {
		if (lanroLia_MenuManager.CurrentTypeOfList == lanroLia_MenuManager.TypeOfList.editorHotSpotList || lanroLia_MenuManager.CurrentTypeOfList == lanroLia_MenuManager.TypeOfList.editorLocationlist) {
			if (image.activeSelf == false) {
				image.SetActive (true);
			}
		} else {
			onHoverLeave ();
		}
	}

	public void onHoverLeave() {
		image.SetActive (false);
	}
}
