using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The VR Buttons are within the Canvas_Main_Navigation_Buttons Canvas, but should be deactivatable (if on)
/// </summary>
public class lanroLia_DisableVRButtonsOniOS : MonoBehaviour {

    // Use this for initialization
    void Start () {
	}

	// Update is called once per frame
	void Update () {
		
	}
}
