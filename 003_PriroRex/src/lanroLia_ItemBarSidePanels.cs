/*
 * Passes crosshair enter and leave events on a side panel on to the shared item bar.
 */
using UnityEngine;

public class lanroLia_ItemBarSidePanels : lanroLia_OnCrosshairIncoming {
	public lanroLia_ItemBar itemBar;

	public override void OnCrosshairIncoming() {
		itemBar.onCrosshairEnter ();
	}

	public override void OnCrosshairLeaving() {
		itemBar.onCrosshairLeave ();
	}
}
