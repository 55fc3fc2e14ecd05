/*
 * Fades a scroll-bar menu in when the crosshair enters it, and gates its own collider on the
 * parent panel's fade state. Update keeps this object's collider enabled only while panelControl
 * reports IsFadedIn. OnCrosshairIncoming activates the menu and calls fadeIn, which enables every
 * button collider and runs the FadeIn coroutine.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Collections.Generic;

public class LANROLIA_VideoScrollbarMenu : lanroLia_OnCrosshairIncoming {
				public GameObject ScrollbarMenu;
	public GameObject[] buttons;
	bool alreadyFadedIn;
	/// <summary>
	/// Per-element alpha caps, index-aligned with allGraphicElements. It must be at least as long
	/// as that array, or the fade loops throw.
	/// </summary>
	public float[] allFadeValues;
	public Graphic[] allGraphicElements;
	public lanroLia_PanelControl panelControl;

				void Start () {
	}

				void Update () {

		if (GetComponent<Collider> ().enabled) {
			if (!panelControl.IsFadedIn) {
				GetComponent<Collider> ().enabled = false;
			}
		} else {
			if (panelControl.IsFadedIn) {
				GetComponent<Collider> ().enabled = true;
			}
		}
				}


				public void fadeIn() {
		foreach (GameObject button in buttons) {

			button.GetComponent<Collider> ().enabled = true;

		}
			StartCoroutine (FadeIn (2.5f));
	}

				public void fadeOut() {
		StartCoroutine (FadeOut (2.5f));
				}


	public bool getScrollbarIsActive() {
		return ScrollbarMenu.activeSelf;

	}
	public void setScrollbarActive(bool active) {
		ScrollbarMenu.SetActive (active);
					
	}

	IEnumerator FadeIn(float time) {
		float i = 0.0f;
		// At speed 2.5 and 60 fps, i grows by about 0.042 per frame, so the fade ends after
		// roughly 24 frames. An element stops changing once i passes its cap, so it keeps the last
		// alpha at or below that cap.
		while (i <= 1f) {

			i += Time.deltaTime*time;

			for (int j = 0; j < allGraphicElements.Length; j++) {
				if (i <= allFadeValues [j]) {
					Color color = allGraphicElements [j].color;
					color.a = i;
					allGraphicElements [j].color = color;
				}
			}

			setScrollbarActive(true);
			yield return null;
		}


	}

		IEnumerator FadeOut(float time) {
			float i = 1.0f;
			while (i >= 0.0f) {

				i -= Time.deltaTime*time;
				for (int j = 0; j < allGraphicElements.Length; j++) {
					if (i <= allFadeValues [j]) {
						Color color = allGraphicElements [j].color;
						color.a = i;
						allGraphicElements [j].color = color;
					}
				}
				setScrollbarActive(false);




				yield return null;
			}




		}




		// called if the mouse or crosshair is over it.
		public override void OnCrosshairIncoming () {
			if (!getScrollbarIsActive()) {
	
				setScrollbarActive(true);
				fadeIn();
				
			
			}
		}

		public override void OnCrosshairLeaving () {
			
		}
}
