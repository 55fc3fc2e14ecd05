using UnityEngine;
using System.Collections;

public class lanroLia_BackButtonToHomeGearVR : MonoBehaviour {

    // Use this for initialization
    void Start () {
	
	}
	
    
	// Update is called once per frame
	void Update () {
	    
    }

    /// <summary>
    /// After 0.2 s, the quit-confirm dialog opens only if Escape is no longer held, so a long press
    /// does not trigger it.
    /// </summary>
    IEnumerator waitForClick() {
        yield return new WaitForSeconds(0.2f);
        if (!Input.GetKey(KeyCode.Escape)) {
            OVRPlugin.ShowUI(OVRPlugin.PlatformUI.ConfirmQuit);
        }
    }



}
