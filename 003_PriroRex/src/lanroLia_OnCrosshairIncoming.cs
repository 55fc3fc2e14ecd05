using UnityEngine;

/// <summary>
/// Base for components that react when the crosshair enters or leaves them
/// </summary>
public abstract class lanroLia_OnCrosshairIncoming : MonoBehaviour {

	/// <summary>
	/// Called when the crosshair enters or leaves this object.
	/// </summary>
	public abstract void OnCrosshairIncoming();

	public abstract void OnCrosshairLeaving();
}
