using UnityEngine;

/// <summary>
/// Base for components that receive a volume value
/// </summary>
public abstract class lanroLia_iVolumeControllerReceiver : MonoBehaviour {

	/// <summary>
	/// Receives a volume value and applies it to the implementer.
	/// </summary>
	public abstract void setVolume(float volume);
}
