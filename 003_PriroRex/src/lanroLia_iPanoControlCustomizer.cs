using UnityEngine;

/// <summary>
/// Base for customizers that hook into the fading and positioning of a panel control
/// </summary>
public abstract class lanroLia_iPanoControlCustomizer : MonoBehaviour {

	/// <summary>
	/// Hooks that lanroLia_PanelControl calls around its own fading, positioning and update.
	/// </summary>
	public abstract void customFadeIn();

	public abstract void customFadedIn();

	public abstract void customFadeOut();

	public abstract Vector3 customPositionAdjustment();

	public abstract void customStart(lanroLia_PanelControl pc);

	public abstract void customUpdate();

	public abstract void customFadeInBeforePanelControl();

	public abstract bool allowFadeOut();
}
