/*
 * Drives a gaze- or click-activated hotspot button. Each Execute call raises a loading value
 * toward 100 and fires OnExecute.Command on a full load in VR, on a mouse click or press outside
 * VR, or on a VR tap. Update lets loading decay and fades or spins the icon to match. The two
 * methods meet through dontUnload, which Execute sets and the end of Update clears, and through
 * autoLoad, which the crosshair callbacks set for hover-only icons. Alpha is built from minimum,
 * internalAlpha and loading, and is saved to lanroLia_HotspotFactory whenever it changes.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class lanroLia_PanelButton : lanroLia_Hotspot_behavior {
    public enum buttonTypes {
        click, press
    };

    public enum buttonModes {
        alphaFade, rotate, solid
    };

    public lanroLia_Execute OnExecute;

    public float loadingSpeed = 1;

    public bool realtime3D = false;
    public float r3DActivationDistance = 0f;

    public bool dontUnload;
    private lanroLia_CameraManager mpc;
    private lanroLia_HotspotExecuter hse;

    public bool rotateToCamera = false;

    /// <summary>
    /// Alpha floor. Start first copies its inspector value into autoLoadMaximum, then overwrites it
    /// with 1, maxAlpha or 0 depending on mode and visibility.
    /// </summary>
    public float minimum = 0.8f;
    private float maxAlpha = 0.7f;
    private float initAlpha = 1f;
    public bool startRotFix = true;
    //Rotate:
    public float rotateSpeed = 1;

    public float maxRotateSpeed = 6;

    private lanroLia_EditFunction editFunction;
    public Renderer useThisRenderer;

    private Color lastSavedColor;

    private IconVisiblity visiblity;

    private lanroLia_HotspotFactory fadeController;

    public Transform rotateOther;

    public buttonModes buttonMode;
    public buttonTypes buttonType;

    public bool isInteractive = true;
    public bool allowFading = true;

    private lanroLia_VRTap vrTap;


    /// <summary>
    /// Set in edit mode by a submit input in Execute. While it is true, Update passes each frame to
    /// editFunction.editUpdate, whose return value decides whether editing continues.
    /// </summary>
    private bool editThis;

    /// <summary>
    /// Extra alpha in hundredths: it grows during the hover fade-in and shrinks on leave, so a
    /// value of 50 adds 0.5 above minimum.
    /// </summary>
    public float internalAlpha;
    public float OnlyShowOnHoverFactor = 4;
    /// <summary>
    /// autoLoad runs the hover fade-in in Update. autoLoadWasTrue remembers it when Execute pauses
    /// it for a frame, and Update's last step restores it.
    /// </summary>
    private bool autoLoad;
    private bool autoLoadWasTrue;
    public float autoLoadMaximum = 0.75f;

    private lanroLia_Hotspot hotspotComponent;
    private lanroLia_btnSlideshow btnSlideshowComponent;

    /// <summary>
    /// Copied before Start applies the OnHover speed-up, so allowLoading(true) restores the
    /// unmultiplied value.
    /// </summary>
    private float originalLoadingSpeed;


    /// <summary>
    /// Private and only ever set to true, so AttentionGained is raised at most once per component.
    /// </summary>
    private bool attentionNotified;

    // Use this for initialization
    private void Start() {
        if (GetComponent<Renderer>() != null) {
            useThisRenderer = GetComponent<Renderer>();
        } else {
            useThisRenderer = GetComponentInChildren<Renderer>();
        }

        originalLoadingSpeed = loadingSpeed;
        editFunction = GetComponent<lanroLia_EditFunction>();

        mpc = FindObjectOfType<lanroLia_CameraManager>();
        hse = mpc.GetComponent<lanroLia_HotspotExecuter>();

        vrTap = FindObjectOfType<lanroLia_VRTap>();

        lastSavedColor = useThisRenderer.material.color;

        if (rotateOther == null) {
            rotateOther = transform;
        }

        if (startRotFix) {
            transform.localRotation = Quaternion.Euler(90, 0, 0);
        }

        // Captured before minimum changes below, so the hover fade-in cap keeps the inspector
        // value, 0.8 unless changed.
        autoLoadMaximum = minimum;

        if (buttonMode == buttonModes.solid) {
            // Without _Color the mode stays solid, and none of the fading or rotation branches in
            // Execute and Update apply.
            if (useThisRenderer.material.HasProperty("_Color")) {
                minimum = 1;
                buttonMode = buttonModes.alphaFade;
            }
        } else {
            minimum = maxAlpha;
        }

        if (Visiblity == IconVisiblity.OnHover) {
            minimum = 0;
            if (!mpc.isVRModeActiv()) {
                // Outside VR, loading and hover fading on hover-only icons both run seven times as
                // fast.
                loadingSpeed *= 7;
            }
            if (buttonMode == buttonModes.rotate) {
                initAlpha = useThisRenderer.material.color.a;
                // Hover-only rotating icons start hidden until FaceIcon shows them on crosshair
                // entry.
                useThisRenderer.enabled = false;
            }
        }

        hotspotComponent = GetComponent<lanroLia_Hotspot>();
        btnSlideshowComponent = GetComponent<lanroLia_btnSlideshow>();

        fadeController = FindObjectOfType<lanroLia_HotspotFactory>();
    }

    /// <summary>
    /// Start reads this once, so setting OnHover after Start skips the minimum, speed and hiding
    /// setup.
    /// </summary>
    public IconVisiblity Visiblity {
        get {
            return visiblity;
        }
        set {
            visiblity = value;
        }
    }

    /// <summary>
    /// Start copies maxAlpha into minimum only once; changing it later does not move the floor.
    /// </summary>
    public float MaxAlpha {
        get {
            return maxAlpha;
        }
        set {
            maxAlpha = value;
        }
    }

    /// <summary>
    /// loading grows by loadingSpeed × Time.deltaTime per call, so at loadingSpeed 50 with one call
    /// per frame and no decay, a VR gaze fills to 100 in about 2 s.
    /// </summary>
    public override void Execute() {
        //EDIT MODE
        if (LANROLIA_Editor.EditorMode && editFunction != null) {
            Debug.Log("Executing: " + transform.name + " EditThis: " + editThis + "Mous " + Input.GetMouseButtonDown(0));
            if (!editThis) {
                // Only a submit input arms editing; in edit mode the button's normal behavior is
                // skipped either way.
                if (Input.GetButtonDown("Submit") || OVRInput.GetDown(OVRInput.Button.One, OVRInput.Controller.Active) || lanroLia_CardboardAndPCTriggerBoolean.IsTriggered || Input.GetAxisDown("TriggerSubmit")) {
                    editThis = true;
                }
            }
            return;
        }

        if (!isInteractive)
            return;


        //VR TAP
        bool VRtapCondition = false;
        if (vrTap != null) {
            if (vrTap.Tapped) {
                VRtapCondition = true;
                vrTap.taken();
            }
        }


        if (buttonType == buttonTypes.click) {
            if (mpc != null) {
                if (!attentionNotified && loading >= 40 && mpc.isVRModeActiv()) {
                    OnExecute.AttentionGained();
                    attentionNotified = true;
                }

                if (hse.AllowExecution) {
                    // In VR only a full load fires. Outside VR only the mouse-down frame fires,
                    // because loading alone never triggers there. A VR tap fires in either case.
                    if ((loading >= 100 && mpc.isVRModeActiv()) || (!mpc.isVRModeActiv() && Input.GetMouseButtonDown(0)) || VRtapCondition) {
                        if (OnExecute != null) {
                            OnExecute.Command();
                        }
                        // Resetting both values restarts the load and drops the icon back to
                        // minimum alpha.
                        loading = 0;
                        internalAlpha = 0;
                    } else {
                        loading += loadingSpeed * Time.deltaTime;
                        if (loading > 100) {
                            loading = 100;
                        }

                        // Pauses the hover fade-in for this frame so that Execute's alpha takes
                        // effect; Update restores autoLoad at its end.
                        if (Visiblity == IconVisiblity.OnHover) {
                            if (autoLoad) {
                                autoLoad = false;
                                autoLoadWasTrue = true;
                            }
                        }
                    }
                } else {
                    loading += loadingSpeed * Time.deltaTime;
                    if (loading > 100) {
                        loading = 100;
                    }

                    if (Visiblity == IconVisiblity.OnHover) {
                        if (autoLoad) {
                            autoLoad = false;
                            autoLoadWasTrue = true;
                        }
                    }
                }
            }
        } else {
            if (mpc != null) {
                // && binds tighter than ||, so this reads: full VR load, or mouse held outside VR,
                // or a tap.
                if ((loading >= 100 && mpc.isVRModeActiv()) || (!mpc.isVRModeActiv() && Input.GetMouseButton(0) || VRtapCondition)) {
                    if (OnExecute != null) {
                        OnExecute.Command();
                    }
                    loading = 100;
                } else {
                    loading += loadingSpeed * Time.deltaTime;
                    if (loading > 100) {
                        loading = 100;
                    }
                }
            }
        }

        if (buttonMode == buttonModes.alphaFade && useThisRenderer != null) {
            Color transparent = useThisRenderer.material.color;
            // Example: minimum 0.7, internalAlpha 0 and loading 40 give 0.7 + 0.2 = 0.9; loading
            // 100 gives 1.2, which is clamped to 1.
            float alphaValue = minimum + (internalAlpha + loading * 0.5f) * 0.01f;
            if (alphaValue > 1) {
                alphaValue = 1;
            }
            transparent.a = alphaValue;
            useThisRenderer.material.color = transparent;

            if (lastSavedColor != transparent) {
                fadeController.SaveMaterial(useThisRenderer.material);
                lastSavedColor = transparent;
            }
        }

        // Keeps the next Update from decaying loading or rewriting alpha.
        dontUnload = true;
    }

    /// <summary>
    /// A speed of 0 freezes loading growth, loading decay and hover fading, since all three scale
    /// with loadingSpeed.
    /// </summary>
    public void allowLoading(bool enable) {
        if (enable) {
            loadingSpeed = originalLoadingSpeed;
        } else {
            loadingSpeed = 0;
        }
    }

    // Update is called once per frame
    private void Update() {
        if (editThis) {
            editThis = editFunction.editUpdate();
        }

        if (buttonMode == buttonModes.alphaFade && allowFading) {
            //Always facing Camera
            if (rotateToCamera && mpc != null && useThisRenderer.enabled) {
                // Buttons with a hotspot or slideshow component turn their parent; other buttons
                // turn themselves and add a 90° X tilt.
                if (hotspotComponent != null || btnSlideshowComponent != null) {
                    transform.parent.LookAt(mpc.transform.position);
                } else {
                    transform.LookAt(mpc.transform.position);
                    transform.Rotate(90, 0, 0);
                }
            }

            if (Visiblity == IconVisiblity.OnHover && autoLoad) {
                float oldinternalAlpha = internalAlpha;
                internalAlpha += loadingSpeed * OnlyShowOnHoverFactor * Time.deltaTime;
                Color transparent = useThisRenderer.material.color;
                float alphaValue = minimum + (internalAlpha + loading * 0.5f) * 0.01f;

                // Example: minimum 0, loading 0 and autoLoadMaximum 0.8 stop internalAlpha near
                // 80; restoring the old value keeps it from climbing past the cap.
                if (alphaValue > autoLoadMaximum) {
                    alphaValue = autoLoadMaximum;
                    internalAlpha = oldinternalAlpha;
                }

                // While Execute is active it owns the alpha, so the hover fade-in writes nothing.
                if (!dontUnload) {
                    transparent.a = alphaValue;
                    useThisRenderer.material.color = transparent;
                    if (lastSavedColor != transparent) {
                        fadeController.SaveMaterial(useThisRenderer.material);
                        lastSavedColor = transparent;
                    }
                }
            }


            if (!dontUnload) {
                float alphaValue = 0;

                // The decrement can leave loading slightly below 0; the else branch clamps it to 0
                // on the next frame.
                if (loading > 0) {
                    //Fade out because loading should be faded out
                    loading -= loadingSpeed * Time.deltaTime;
                    if (Visiblity != IconVisiblity.OnHover) {
                        alphaValue = minimum + loading * 0.5f * 0.01f;
                    }
                } else {
                    loading = 0;
                    if (Visiblity != IconVisiblity.OnHover) {
                        alphaValue = minimum;
                    }
                }

                // Alpha is not written while autoLoad is on or in editor mode, although loading
                // keeps decaying.
                if (!autoLoad && !LANROLIA_Editor.EditorMode) {
                    if (Visiblity == IconVisiblity.OnHover) {
                        if (internalAlpha > 0) {
                            internalAlpha -= loadingSpeed * OnlyShowOnHoverFactor * Time.deltaTime;
                            alphaValue = minimum + (internalAlpha + loading * 0.5f) * 0.01f;
                        } else {
                            internalAlpha = 0;
                            alphaValue = 0;
                        }
                    }
                    Color transparent = useThisRenderer.material.color;
                    if (alphaValue < 0) {
                        alphaValue = 0;
                    }
                    transparent.a = alphaValue;

                    // For non-hover icons alpha never drops below minimum; a hover icon, whose
                    // minimum is 0, can fade to 0.
                    if (alphaValue >= minimum) {
                        useThisRenderer.material.color = transparent;
                        if (lastSavedColor != transparent) {
                            fadeController.SaveMaterial(useThisRenderer.material);
                            lastSavedColor = transparent;
                        }
                    }
                }
            }
        } else if (buttonMode == buttonModes.rotate) {
            // When rotateToCamera is on, this reads the Renderer on rotateOther, so that object
            // must have one.
            if (rotateToCamera && mpc != null && rotateOther.GetComponent<Renderer>().enabled && transform.parent != null) {
                transform.parent.LookAt(mpc.transform.position);
            }

            float rotSpeed = rotateSpeed;

            if (!dontUnload) {
                if (loading >= 0) {
                    loading -= loadingSpeed * Time.deltaTime;
                    if (loading < 0) {
                        loading = 0;
                    }
                }
            }

            if (loading >= 0) {
                // Spin speed scales with loading but never drops below rotateSpeed. With
                // maxRotateSpeed 6, loading 50 gives 3 degrees per second, while loading 10 gives
                // 0.6, which is raised to 1.
                rotSpeed = maxRotateSpeed * (loading * 0.01f);
                if (rotSpeed < rotateSpeed) {
                    rotSpeed = rotateSpeed;
                }
            }

            rotateOther.Rotate(new Vector3(0, rotSpeed * Time.deltaTime, 0));
        }
        // Clearing the flag here lets decay resume on any frame where Execute did not run before
        // this Update.
        dontUnload = false;
        if (autoLoadWasTrue) {
            autoLoad = true;
            autoLoadWasTrue = false;
        }
    }

    public override void OnCrosshairIncoming() {
        // OnExecute must be assigned, because both crosshair callbacks call it without a null
        // check.
        OnExecute.OnCrosshairIncoming();

        if (Visiblity == IconVisiblity.OnHover) {
            if (buttonMode == buttonModes.alphaFade) {
                if (!LANROLIA_Editor.EditorMode) {
                    autoLoad = true;
                }
            } else {
                if (!LANROLIA_Editor.EditorMode) {
                    // Stopping by name first keeps a fade-in and a fade-out from running at the
                    // same time.
                    StopCoroutine("FaceIcon");
                    StartCoroutine("FaceIcon", true);
                }
            }
        }
    }

    public override void OnCrosshairLeaving() {
        OnExecute.OnCrosshairLeaving();
        if (Visiblity == IconVisiblity.OnHover) {
            if (buttonMode == buttonModes.alphaFade) {
                if (!LANROLIA_Editor.EditorMode) {
                    autoLoad = false;
                    autoLoadWasTrue = false;
                }
            } else {
                if (!LANROLIA_Editor.EditorMode) {
                    StopCoroutine("FaceIcon");
                    StartCoroutine("FaceIcon", false);
                }
            }
        }
    }

    public void ForceQuitAutoLoad() {
        autoLoad = false;
        autoLoadWasTrue = false;
    }

    private IEnumerator FaceIcon(bool fadeIn) {
        if (fadeIn) {
            useThisRenderer.enabled = true;
        }

        Color cIco = useThisRenderer.material.color;
        // Alpha runs over 0.4 s, from 0 to 1 for a fade-in or from 1 to 0 for a fade-out,
        // replacing whatever alpha the material had.
        for (float i = 0; i <= 1; i += Time.deltaTime / 0.4f) {
            float progress = i;
            if (!fadeIn) {
                progress = 1 - i;
            }
            cIco.a = progress;
            useThisRenderer.material.color = cIco;
            yield return null;
        }

        if (!fadeIn) {
            useThisRenderer.enabled = false;
        }
    }
}
