/*
 * Button command that fades out the assigned panel; Start only logs an error when no panel is
 * assigned.
 */
using UnityEngine;

public class lanroLia_btnSlideShowClose : lanroLia_Execute {

	public lanroLia_PanelControl panelCrtl;

    void Start()
    {
        if (panelCrtl == null)
        {
            Debug.LogError("BtnSlideShowClose has no panelCrtl assigned");
        }
    }

	public override void Command(){
		panelCrtl.fadeOut ();
	}
}
