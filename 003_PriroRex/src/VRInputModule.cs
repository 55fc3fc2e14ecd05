/*
 * Gaze-driven input module: it submits the object under the crosshair once a dwell timer fills, or
 * at once on a mouse click outside VR mode or on a VR tap. Other code calls SetTargetObject
 * statically to swap the shared targetObject, which sends pointer exit and enter events and resets
 * the timer. Process, run by the EventSystem, advances the timer and fires submit. The module
 * switches itself on and off to follow the camera manager's VR mode.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using System;
using System.Collections;

using UnityEngine.UI;

/**
 * Main input module.
 */
public class VRInputModule : BaseInputModule {

    // 85f is a good value with Crosshair
    private static float globalActivateTime = 85f;
    /// <summary>
    /// Dwell speed multiplier for the current target, taken from SetTargetObject's activateSpeed.
    /// </summary>
    private static float objectSpecificTimeFactor = 1.0f;
    	private lanroLia_CameraManager camMan;
    public GameObject corssahair;
    private static LANROLIA_LoadOnElementHover crossHover;
	private lanroLia_VRTap vrTap;

    public static GameObject targetObject;

    /// <summary>
    /// Dwell progress from 0 to 100, shared statically. It is reset to 0 on submit, on a target
    /// change and whenever no target exists.
    /// </summary>
    private static float loading;
    private static VRInputModule _singleton;
    

    void Awake(){
        _singleton = this;
        crossHover = corssahair.GetComponent<LANROLIA_LoadOnElementHover>();
		this.camMan = GameObject.FindObjectOfType<lanroLia_CameraManager>();
		this.vrTap = GameObject.FindObjectOfType<lanroLia_VRTap> () as lanroLia_VRTap;
		this.mpc = GameObject.FindObjectOfType<lanroLia_CameraManager>() as lanroLia_CameraManager;
		this.hse = GameObject.FindObjectOfType<lanroLia_HotspotExecuter>() as lanroLia_HotspotExecuter;
    }
	private lanroLia_CameraManager mpc;
	private lanroLia_HotspotExecuter hse;
    private bool loadingIsActive = true;



	// This is done by the eventsystem after ervery frame
	public override void Process() {
		SendUpdateEventToSelectedObject();

        if(targetObject == null)
        {
            VRInputModule.loading = 0f;
			return;


        }
		bool ph = false;
		if (vrTap != null) {
			// The tap is consumed here through taken, so it submits only once.
			if (vrTap.Tapped) {
				ph = true;
				vrTap.taken();
			}
		}
		// Gaze submits only when hotspot execution is allowed, the timer is full and VR mode is
		// on. Outside VR mode, a left click submits instead.
		if(( hse.AllowExecution && loading >= 100f && camMan.isVRModeActiv()) ||
			(!camMan.isVRModeActiv() && Input.GetMouseButtonDown (0)) || ph
			) {
				
            BaseEventData tempData =  GetBaseEventData();
            tempData.selectedObject = targetObject;
            ExecuteEvents.Execute<ISubmitHandler>(targetObject, tempData ,
                                                  ExecuteEvents.submitHandler);
			VRInputModule.loading = 0f;

            return;
        }
        else
        {
			// Dwell only accumulates while loading is active, the target's Selectable is enabled
			// and interactable, and any InputField on it is not focused. The Selectable is read
			// without a null check, so targets need one.
			UnityEngine.UI.InputField possibleInputField =  targetObject.GetComponent<UnityEngine.UI.InputField>();
            // if possiblenInputField is set then it must not be focused.
            if (loadingIsActive && targetObject.GetComponent<Selectable>().enabled == true && targetObject.GetComponent<Selectable>().interactable
                && (possibleInputField == null || (possibleInputField != null && !possibleInputField.isFocused)))
            {
                // With factor 1 the timer fills in 100 / 85 ≈ 1.18 s, and an activateSpeed of 2
                // halves that time. The value is then clamped to 100.
                VRInputModule.loading += VRInputModule.globalActivateTime * objectSpecificTimeFactor * Time.deltaTime;
                if (VRInputModule.loading > 100f)
                {
                    VRInputModule.loading = 100f;
                }
                crossHover.setPercent(VRInputModule.loading);
            }
            else
            {
                crossHover.setPercent(0f);
                
            }
        }
    }

    private bool SendUpdateEventToSelectedObject()
    {
        if (eventSystem.currentSelectedGameObject == null)
            return false;
        var data = GetBaseEventData();
        ExecuteEvents.Execute<IUpdateSelectedHandler>(eventSystem.currentSelectedGameObject, data, ExecuteEvents.updateSelectedHandler);
        return data.used;
    }


    public bool IsPointerOverEventSystemObject(int pointerId)
    {
        if (targetObject != null)
            return true;
        return false;
    }
	public bool LoadingIsActive {
		get {
			return loadingIsActive;}
		set {
			loadingIsActive = value;
		}
	}

    /**
     * Used to Set the current Object
     */
    public static void SetTargetObject(GameObject obj, float activateSpeed = 1f)
    {
        // Cleaning up
        if (targetObject != null && targetObject != obj )
        {
            // Uses _singleton's event system, so Awake must have run before any call.
            var pointerEvent = new PointerEventData(_singleton.eventSystem);
            ExecuteEvents.Execute<IPointerExitHandler>(
                targetObject, pointerEvent, ExecuteEvents.pointerExitHandler);
        }

        if (obj != null)
        {
            
            // Re-targeting the same object returns early, so its dwell progress keeps growing.
            if(obj == targetObject)
            {
                return;
            }
            
            objectSpecificTimeFactor = activateSpeed;
            VRInputModule.loading = 0f;

            var pointerEvent = new PointerEventData(_singleton.eventSystem);
            pointerEvent.pointerEnter = obj;
            ExecuteEvents.Execute<IPointerEnterHandler>(
                obj, pointerEvent, ExecuteEvents.pointerEnterHandler);
            
        }
        // Passing null sends exit to the old target and clears it, which makes Process reset the
        // timer.
        targetObject = obj;
    }

	public void LateUpdate () {
		checkIFVRInputIsNeeded ();

	}

	private bool vrCheckRunning;

	protected override void OnEnable () {
		base.OnEnable ();
		if (!vrCheckRunning) {
			vrCheckRunning = true;
			StartCoroutine (watchVRMode ());
		}
	}

	protected override void OnDisable () {
		base.OnDisable ();
		// Unity stops coroutines when the GameObject goes inactive, but not when only the
		// component is disabled. The flag is cleared only in that case, so OnEnable can restart
		// watchVRMode.
		if (!gameObject.activeInHierarchy) {
			vrCheckRunning = false;
		}
	}

	// Coroutines keep running while the component is disabled, so VR mode is still checked.
	private IEnumerator watchVRMode () {
		while (true) {
			yield return null;
			checkIFVRInputIsNeeded ();
		}
	}
	public void checkIFVRInputIsNeeded () {
		if (this.mpc.isVRModeActiv()) {
			if(!base.enabled) {
				base.enabled = true;
			}
		} else {
			if(base.enabled) {
				base.enabled = false;
                    }
                }
	}
}
