/*
 * Opens its assigned panel, then turns off its own collider and fades out the gesture menu.
 */
using UnityEngine;

public class lanroLia_btnPanoMenu : lanroLia_Execute {

    public lanroLia_PanelControl panelCrtl;
    lanroLia_MenuGesture menuGesture;


    // Use this for initialization
    void Start() {
        menuGesture = FindObjectOfType<lanroLia_MenuGesture>();
        if (panelCrtl == null) {
            Debug.LogError("Panel Button has no lanroLia_PanelControl assigned!");
        }
    }



    public override void Command() {
        // A partly transparent button, one still fading in, ignores the command completely.
        if (GetComponent<Renderer>().material.color.a >= 1.0f) {
            panelCrtl.fadeIn();
            GetComponent<Collider>().enabled = false;
            menuGesture.FadeOutIMenu = true;
        }
    }
}
