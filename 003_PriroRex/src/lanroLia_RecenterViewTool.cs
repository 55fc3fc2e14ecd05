/*
 * Reloads the current location by passing lanroLia_SceneManager.currentId to LoadNewLocation.
 */
using UnityEngine;

public class lanroLia_RecenterViewTool : MonoBehaviour {

    public lanroLia_PanelControl panel;

    public void ResetVew() {
        FindObjectOfType<lanroLia_SceneManager>().LoadNewLocation(lanroLia_SceneManager.currentId);
    }
}
