/*
 * Mouse target that does nothing when the crosshair enters or leaves.
 */
using UnityEngine;

public abstract class lanroLia_MouseListener : lanroLia_OnCrosshairIncoming {
	
	public abstract void Execute ();

	public override void OnCrosshairIncoming(){
	}

	public override void OnCrosshairLeaving(){
	}
}
