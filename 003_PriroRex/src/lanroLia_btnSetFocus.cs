/*
 * Gives focus to a custom textbox. In VR, or in mono mode without gyro rotation, the command goes
 * to the input panel activator instead. Otherwise the textbox is activated, and a focus request is
 * flagged for the next OnGUI call. lastFocus is shared by every instance, so only the button of
 * the most recently focused textbox stays pinned at loading 99 with dontUnload.
 */
using UnityEngine;

public class lanroLia_btnSetFocus : lanroLia_Execute {

    /// <summary>
    /// Shared by all instances; empty until an OnGUI call applies focus.
    /// </summary>
    public static string lastFocus = string.Empty;

    public lanroLia_CustomTextbox customTextbox;
    public bool autofocus;
    bool set;


    public bool theOnlyTextBoxInMenu; //is the only visible textbox, so we can safely manage the activation by math
    public bool deleteIfNewFocus;


    // Use this for initialization
    void Start() {

    }

    public override void Command() {
        if (lanroLia_CameraManager.IsVRModeActiv || lanroLia_CameraManager.forceSpecificCardboardMode == lanroLia_CameraManager.cardboardModes.monoNoGyroRot) {
            GetComponent<lanroLia_iInputPanelActivator>().activateButton();
        } else {
            Debug.Log("Set focus to:" + customTextbox.guiId);
            customTextbox.Activate();
            set = true;
        }
        
    }

    void OnGUI() {
        if (theOnlyTextBoxInMenu) {
            // A pending request or autofocus is used once. Both flags are cleared, and the text is
            // erased if deleteIfNewFocus is set.
            if (set || (autofocus)) {
                GUI.FocusControl(customTextbox.guiId);
                lastFocus = customTextbox.guiId;
                set = false;
                autofocus = false;

                if (deleteIfNewFocus)
                    customTextbox.clear();
            }
        }
        else {
            if (set || (autofocus)) {
                GUI.FocusControl(customTextbox.guiId);
                lastFocus = customTextbox.guiId;
                set = false;
                autofocus = false;

                if (deleteIfNewFocus)
                    customTextbox.clear();
            }
        }
        
       
    }

    void LateUpdate() {
        // Reapplied every frame while this textbox holds focus, so the button's loading value
        // stays at 99.
        if (lastFocus.Equals(customTextbox.guiId)) {
            GetComponent<lanroLia_PanelButton>().loading = 99.0f;
            GetComponent<lanroLia_PanelButton>().dontUnload = true;
        }
    }
}
