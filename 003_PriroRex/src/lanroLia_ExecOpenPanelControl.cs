/*
 * A command that fades in the assigned panel when executed.
 */
using UnityEngine;

public class lanroLia_ExecOpenPanelControl : lanroLia_Execute {
	public lanroLia_PanelControl panelControl;

	public override void Command() {
		panelControl.fadeIn ();
	}
}
