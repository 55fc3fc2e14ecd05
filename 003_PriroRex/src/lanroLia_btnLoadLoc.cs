/*
 * Load-location button. activateButton sets its label and shows or hides it. goToNextLocation asks
 * the scene manager to load locID, then fades out the owning panel.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(lanroLia_PanelButton))]
public class lanroLia_btnLoadLoc : MonoBehaviour {

    public lanroLia_SceneManager sceneManger;
    public lanroLia_PanelControl panelControl;
    public Button loadLocButton;
    public Text loadLocButtonText;

    public string locID;

    // Use this for initialization
    void Start () {
	    
	}
	
	// Update is called once per frame
	void Update () {
        
    }

    public void activateButton(bool active, string text) {
        loadLocButtonText.text = text;
        loadLocButton.gameObject.SetActive(active);
    }

    /// <summary>
    /// Reports the button object's own active flag, not whether it is active in the hierarchy.
    /// </summary>
    public bool getActiveSelf() {
        return loadLocButton.gameObject.activeSelf;
    }

    public void goToNextLocation() {
        sceneManger.LoadNewLocation(locID);
        panelControl.fadeOut();
    }
}
