/*
 * In VR, fades the crosshair image in while its trigger touches an interactive collider that a
 * raycast from the crosshair's parent reaches directly, and fades it out otherwise. It also swaps
 * sprites for the normal, editor and help modes, and fades panels out when the trigger leaves
 * them. status drives the fade and recognizedUiColliders tracks the touched interactive colliders,
 * which are pruned every frame. Outside VR the crosshair is reparented once and Update returns at
 * once.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class lanroLia_Crosshair : MonoBehaviour {
	private float alpha;
	public Image crosshair;
	public Sprite crosshairEditor, normalCrosshair, crossHairHelperMode;
	private lanroLia_ToolTip toolTip;
	private lanroLia_btnActivateHelperMode btnHelperMode;
	public crosshairType currentCrosshairType;
	public float minDistance = 3f;

	public enum crosshairType {
		normal,
		editor,
		help,
	}

	/// <summary>
	/// -1 means fading out, 1 means fading in and 0 means at rest. Update clamps alpha to 0 or 1
	/// before returning to 0.
	/// </summary>
	private int status = -1;
	public float alphaSpeed = 16f;

	/// <summary>
	/// Set by any hit or fade-in this frame to stop Update from starting a fade-out, then cleared
	/// on the next frame that does not set it.
	/// </summary>
	private bool dontFadeOut;

	public Collider fadeOutOnLeaveSlideShow1, fadeOutOnLeaveSlideShow2, fadeOutOnLeaveSlideShow3, fadeOutOnLeaveSlideShow4;

    public bool enableRandomCrosshairfix;
    public Transform noculusCrosshairParent, vrCrosshairParent, noculusCrosshair;
    private bool isVRMode;
    private LANROLIA_LoadOnElementHover loadOnElementHover;

    /// <summary>
    /// The sprite, size and hover flag change only in VR, while the helper button and tooltip
    /// update in every mode. Help mode uses a 3x3 size instead of 0.9.
    /// </summary>
    public void switchCrosshairMode(crosshairType currentType) {
        if (currentType == crosshairType.editor) {
            if (lanroLia_CameraManager.IsVRModeActiv) {
                crosshair.GetComponent<RectTransform>().sizeDelta = new Vector2(0.9f, 0.9f);
                crosshair.sprite = crosshairEditor;
                loadOnElementHover.isEditor = true;
            }

            btnHelperMode.changeButtonOfToogle(false);
            currentCrosshairType = crosshairType.editor;
            toolTip.activateHelperMode(false);
        }
        else if (currentType == crosshairType.normal) {
            if (lanroLia_CameraManager.IsVRModeActiv) {
                crosshair.GetComponent<RectTransform>().sizeDelta = new Vector2(0.9f, 0.9f);
                crosshair.sprite = normalCrosshair;
                loadOnElementHover.isEditor = false;
            }

            btnHelperMode.changeButtonOfToogle(false);
            currentCrosshairType = crosshairType.normal;
            toolTip.activateHelperMode(false);
        }
        else if (currentType == crosshairType.help) {
            if (lanroLia_CameraManager.IsVRModeActiv) {
                crosshair.GetComponent<RectTransform>().sizeDelta = new Vector2(3, 3);
                crosshair.sprite = crossHairHelperMode;
                loadOnElementHover.isEditor = true;
            }

            btnHelperMode.changeButtonOfToogle(true);

            currentCrosshairType = crosshairType.help;
            Debug.Log("Should be activated");
            toolTip.activateHelperMode(true);
        }
    }



	private void Start() {
        toolTip = FindObjectOfType<lanroLia_ToolTip>();
        loadOnElementHover = FindObjectOfType<LANROLIA_LoadOnElementHover>();
        btnHelperMode = FindObjectOfType<lanroLia_btnActivateHelperMode>();

        if (!lanroLia_CameraManager.IsVRModeActiv) {
            transform.parent = noculusCrosshairParent;
        }

        isVRMode = lanroLia_CameraManager.IsVRModeActiv;
	}

    List<Collider> recognizedUiColliders = new List<Collider>();


	/// <summary>
	/// At alphaSpeed 16 a full fade takes about 1/16 s, which is about four frames at 60 fps.
	/// </summary>
	private void Update() {
        if (!isVRMode) {
            return;
        }

        if (this.status < 0) {
			if (alpha > 0) {
				alpha -= alphaSpeed * Time.deltaTime;
			}
			else {
				alpha = 0;
				this.status = 0;
			}
		}
		else if (this.status > 0) {
			if (alpha < 1) {
				alpha += alphaSpeed * Time.deltaTime;
				this.dontFadeOut = true;
			}
			else {
				alpha = 1;
				this.status = 0;
			}
		}

		//Clear Collider List

		for (int i = 0; i < recognizedUiColliders.Count; i++) {
			if (recognizedUiColliders[i] == null || !recognizedUiColliders[i].enabled || !recognizedUiColliders[i].gameObject.activeInHierarchy) {
				Debug.Log("Clearing deleted Collider at Index: " + i);
				// Removing at i shifts the list, so i is decremented to recheck the same index.
				recognizedUiColliders.RemoveAt(i);
				i--;
			}
		}

		if (crosshair != null) {
			crosshair.color = new Color(1f, 1f, 1f, alpha);
		}

		// A fade-out starts only when nothing kept the crosshair visible this frame, it is still
		// visible and no tracked collider remains.
		if (!this.dontFadeOut && alpha > 0 && this.recognizedUiColliders.Count <= 0) {
			this.status = -1;
		}
		else {
			dontFadeOut = false;
		}

		// When enabled, the local position is pinned to fix every frame.
		if (enableRandomCrosshairfix && transform.localPosition != fix) {
			transform.localPosition = fix;
		}

	}

	Vector3 fix = new Vector3(0, 0, 1.585732f);

	public Transform getCurrentCrosshair() {
		if (lanroLia_CameraManager.IsVRModeActiv) {
			return vrCrosshairParent;
		}
		else {
			return noculusCrosshair;
		}
	}

    /// <summary>
    /// Unknown colliders are classified. OnCrosshairIncoming runs on every matching component,
    /// whether or not the collider was already tracked.
    /// </summary>
    private void OnTriggerEnter(Collider c) {
		//fading stuff

		if (!this.recognizedUiColliders.Contains(c)) {
			this.CheckColliderForUiElements(c, false);
		}
		else {

        }
			
        foreach (lanroLia_OnCrosshairIncoming oCI in c.transform.GetComponents<lanroLia_OnCrosshairIncoming>()) {
            if (oCI != null) {
                oCI.OnCrosshairIncoming();
            }

        }
        
    }

	/// <summary>
	/// The transparency filter applies only when checkAlpha is true and the renderer's material has
	/// _Color; in that case a material with zero alpha is ignored.
	/// </summary>
	private void CheckColliderForUiElements(Collider c, bool checkAlpha) {

		if (checkAlpha && c.GetComponent<Renderer>() != null) {
			checkAlpha = c.GetComponent<Renderer>().material.HasProperty("_Color");
		}
		else {
			checkAlpha = false;
		}

		if (!checkAlpha || c.GetComponent<Renderer>().material.color.a > 0) {
			// && binds tighter than ||, so the first case is a mouse listener without an edit
			// function. Edit functions count only in editor mode.
			if (c.GetComponent<lanroLia_MouseListener>() != null && c.GetComponent<lanroLia_EditFunction>() == null || (c.GetComponent<lanroLia_EditFunction>() != null && LANROLIA_Editor.EditorMode) || c.GetComponent<lanroLia_Hotspot_behavior>() != null || c.GetComponent<lanroLia_Hotspot>() != null || c.GetComponent<Button>() != null || c.GetComponent<lanroLia_iSelectable>() != null) {
				if (!this.recognizedUiColliders.Contains(c)) {
					this.recognizedUiColliders.Add(c);
				}
				RuntimeUiHitCheck(c);
			}
		}
	}

	void RuntimeUiHitCheck(Collider c) {

		RaycastHit hit;

		// The ray goes from the crosshair's parent toward the collider's centre and counts only if
		// this object is the first thing it hits.
		if (c.enabled && c.gameObject.activeInHierarchy && Physics.Raycast(transform.parent.position, c.transform.position - transform.parent.position, out hit) && hit.collider.gameObject == c.gameObject) {
			lanroLia_PanelButton pba = c.GetComponent<lanroLia_PanelButton>();

			if (pba != null) {
				// Non-interactive panel buttons never fade the crosshair in, and realtime 3D ones
				// must also lie within their activation distance.
				if (pba.isInteractive) {
					if (pba.realtime3D) {
						if (pba.r3DActivationDistance >= Vector3.Distance(transform.parent.transform.position, pba.transform.position)) {
							this.status = 1;
							this.dontFadeOut = true;
						}
					}
					else {
						this.status = 1;
						this.dontFadeOut = true;
					}
				}
				else {
					//NOTHIN, I AM A BUTTON BUT CURRENTLY INTERACTION IS DISABLED
				}
			}
			else {
				this.status = 1;
				this.dontFadeOut = true;
			}
		}
	}

	/// <summary>
	/// Rechecks tracked colliders on every physics step, so a change in occlusion can start or stop
	/// the fade-in.
	/// </summary>
	void OnTriggerStay(Collider c) {
		if (this.recognizedUiColliders.Contains(c)) {
			this.RuntimeUiHitCheck(c);
		}
	}

	void OnTriggerExit(Collider c) {

		// In VR, named or listed colliders fade out their panel, found one, two or three parents
		// up depending on the case. Slideshow panels are skipped when slideshows were forced.
		if (c.name.Equals("BackgroundAndButtons")) {
            lanroLia_PanelControl pc = c.transform.parent.parent.GetComponent<lanroLia_PanelControl>();
            if (lanroLia_CameraManager.IsVRModeActiv) {
				pc.fadeOut();
			}
		}

		if (c == fadeOutOnLeaveSlideShow1
			|| c == fadeOutOnLeaveSlideShow2
			|| c == fadeOutOnLeaveSlideShow3
			|| c == fadeOutOnLeaveSlideShow4) {
			if (!lanroLia_SlideshowManager.SlideShowsWasForced) {
				lanroLia_PanelControl pc = c.transform.parent.transform.parent.transform.parent.GetComponent<lanroLia_PanelControl>();
				if (lanroLia_CameraManager.IsVRModeActiv) {
					pc.fadeOut();
				}
			}

		}

		if (c.GetComponent<lanroLia_OnCrosshairIncoming>() != null) {
			c.GetComponent<lanroLia_OnCrosshairIncoming>().OnCrosshairLeaving();
        }

		if (c.name.Equals("InputModulBackground")) {
            if (lanroLia_CameraManager.IsVRModeActiv) {
                c.transform.parent.GetComponent<lanroLia_PanelControl>().fadeOut();
            }
		}

		// Untracking happens last, so the next Update can start the fade-out.
		if(this.recognizedUiColliders.Contains(c)) {
			this.recognizedUiColliders.Remove(c);
		}
	}
}
