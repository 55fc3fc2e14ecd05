/*
 * Caches the object's renderer and lets other code swap its material or tint it to a uniform grey
 * level with alpha unchanged.
 */
using UnityEngine;

public class lanroLia_DomeMaterialController : MonoBehaviour {
	private Renderer myRenderer;
	private float lastBightness = 1.0f;

	void Awake(){
		myRenderer = GetComponent<Renderer>();
	}

	public void adjustBightness (float brightness) {
		if (myRenderer.material.HasProperty("_Color")) {
			Color myColor = myRenderer.material.color;
			// Example: brightness 0.5 gives RGB (0.5, 0.5, 0.5).
			myColor.r = 1.0f * brightness;
			myColor.g = 1.0f * brightness;
			myColor.b = 1.0f * brightness;
			myRenderer.material.color = myColor;
			lastBightness = brightness;
		}
	}

	public void SwitchMaterial (Material newMaterial) {
		myRenderer.material = newMaterial;
	}
}
