/*
 * Picks one camera rig (Oculus, SteamVR, Cardboard, VR One, native XR or a plain mono camera) at
 * startup and routes the HUD and content onto it. Awake reads the device-view setting from one of
 * two XML config classes and starts enableSuitedCamera. That coroutine calls checkForCameraMode
 * once to fix the mode, runs the matching enable method to activate one rig and deactivate the
 * others, and stores its left, right and center transforms. It then reparents the child roots,
 * applies the mirror setting and raises OnCameraModeSet. Until then the camera properties are
 * null, so callers should wait for that event. Later calls toggle panorama layers in camera
 * culling masks, recenter tracking or cycle the Oculus mirror mode.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using System;
using UnityEngine.XR;

public class lanroLia_CameraManager : MonoBehaviour
{

    public GameObject ovrCameraParent;
    public GameObject cardboardCameraParent;
    public GameObject monocamCameraParent;
    public GameObject vroneCameraParent;
    public GameObject viveCameraParent;
    public GameObject nativeVRCameraParent;
    public lanroLia_CustomDeviceView customDeviceView;

    public Transform ChildrenLCam;
    public Transform ChildrenRCam;
    public Transform ChildrenCCam;
    public Transform monoCrosshairParent;
    public Action OnCameraModeSet;


    /// <summary>
    /// Mirror mode as read by SetCustomDeviceViewMode: 0 none, 1 built-in device view, 2 custom
    /// high-quality view. Awake overwrites this initial 2 from the XML config.
    /// </summary>
    private int deviceViewMode = 2;

    private Transform lcam;
    private Transform rcam;
    private Transform ccam;
    /// <summary>
    /// Set once enableSuitedCamera has finished reparenting; a second run of that coroutine then
    /// skips rig selection.
    /// </summary>
    private bool camerasEnabled;

    /// <summary>
    /// Public, so it can hold an inspector value before selection; checkForCameraMode assigns it on
    /// every branch of its first run.
    /// </summary>
    public lanroLia_CameraManager.screenModes mode;
    private lanroLia_UserMovement move;
    /// <summary>
    /// Latches the first checkForCameraMode call, so the mode is chosen once per instance and later
    /// calls such as getCurrentCamera leave it unchanged.
    /// </summary>
    private bool cameraChoosen;
    /// <summary>
    /// Static, so every instance and the static IsVRModeActiv property share the last value written
    /// by any instance.
    /// </summary>
    private static bool isVRmode = false;
    //Vive layermasks
    public LayerMask leftEyeLayerMaskOculus;
    public LayerMask rightEyeLayerMaskOculus;
    public SteamVR_Render viveRender;
    public Transform viveCenterTransform;
    public Camera leftViveCamera;
    public Texture cardboardCloseButtonTexture;
    public Camera rightViveCamera;
    public Texture blackSkybox;
    public bool activateSimpleMouseControlsforMonoCamera = true;

    public Scene usedScene = Scene.MainMenuDefault;

    public enum cardboardModes {
        monoNoGyro,
        monoNoGyroRot,
        mono,
        stereo,
        automatic
    }
    /// <summary>
    /// Static and shared across scenes; Awake sets it to monoNoGyro in the main menu and Cardboard
    /// launcher scenes and otherwise leaves it as it is.
    /// </summary>
    public static cardboardModes forceSpecificCardboardMode = cardboardModes.automatic;

    public enum lanroLia_CameraType
    {
        left,
        center,
        right,
        mono,
        mirror
    }

    public enum screenModes
    {

        oculusMode,
        cardboardMode,
        vrOneMode,
        RegularMode,
        SteamVR,
        nativeVR

    }


    /// <summary>
    /// The setter only stores the value; call SetCustomDeviceViewMode afterwards to apply it.
    /// </summary>
    public int CustomDeviceViewMode {
        get {
            return this.deviceViewMode;
        }
        set {
            this.deviceViewMode = value;
        }
    }

    public bool CamerasEnabled {
        get
        {
            return camerasEnabled;
        }
    }

    /// <summary>
    /// Null until an enable method has run; in SteamVR and mono modes the left, right and center
    /// properties all return the same transform.
    /// </summary>
    public Transform LeftCamera {
        get {
            return lcam;
        }
    }

    public Transform RightCamera {
        get {
            return rcam;
        }
    }

    public Transform CenterCamera {
        get {
            return ccam;
        }
    }

    // Use this for initialization
    void Awake()
    {
        // The Gear VR launcher reads its settings from lanroLia_LauncherXML; every other scene
        // reads them from lanroLia_XML.
        if (usedScene == Scene.GearVRLauncher)
        {
            deviceViewMode = lanroLia_LauncherXML.customDeviceViewMode;
        }
        else
        {
            deviceViewMode = lanroLia_XML.customDeviceViewMode;
        }

        if (usedScene == Scene.MainMenuDefault || usedScene == Scene.CardboardLauncher) {
            forceSpecificCardboardMode = cardboardModes.monoNoGyro;
        }

        Application.runInBackground = true;
        // Runs before a mode is chosen, so it acts on whatever mode holds at this point;
        // enableSuitedCamera applies it again after selection.
        SetCustomDeviceViewMode();

        // Falls back to a scene object named "CameraMono" when the field is not assigned; mono
        // mode dereferences this object, so it must exist there.
        if(monocamCameraParent == null)
        {
            monocamCameraParent = GameObject.Find("CameraMono");
            if(monocamCameraParent == null)
            {
                Debug.LogWarning("CameraManager: No Mono Camera found!");
            }
        }

        // Every enable method writes to move, so this component must sit on the same GameObject.
        move = GetComponent<lanroLia_UserMovement>();
        if (move == null)
        {
            Debug.LogError("CameraManager: No lanroLia_UserMovement Attached!");
        }
        
        // Camera setup runs as a coroutine because mono mode waits for the end of a frame before
        // it finishes.
        StartCoroutine(enableSuitedCamera());
    }

    public void enablePositionalTracking(bool enable)
    {
        // Only has an effect in Oculus mode; other modes ignore the call.
        if (mode == screenModes.oculusMode)
        {
            OVRManager.instance.usePositionTracking = enable;
        }
    }

    public void enableRotationTracking(bool enable)
    {
    }



    /// <summary>
    /// SteamVR mode points all three camera transforms at one center transform, so per-eye masks
    /// are set on the two Vive cameras chosen by right.
    /// </summary>
    public void setViveLayerMask(LayerMask layerMask, bool right)
    {
        if (right)
        {
            rightViveCamera.cullingMask = layerMask;
        } else
        {
            leftViveCamera.cullingMask = layerMask;
        }
    }

    public LayerMask getViveLayerMask(bool right)
    {
        if (right)
        {
            return rightViveCamera.cullingMask;
        } else
        {
            return leftViveCamera.cullingMask;
        }
    }
    /// <summary>
    /// Throws if no lanroLia_UserMovement was found in Awake.
    /// </summary>
    public void enableMovement(bool enable)
    {
        move.enableMovement = enable;
    }

    private void checkForCameraMode()
    {
        string datapath = Application.dataPath;
        // Only warns; mode selection continues whatever the path contains.
        if (!lanroLia_Tools.checkIfASCII(datapath))
        {
            lanroLia_Notification.Warning("Oculus not supported because of non ascii characters in your data path:\n" + datapath);
        }

       

        int oculusType = 0;
        if (!cameraChoosen)
        {
            
            cameraChoosen = true;
            if(usedScene == Scene.GearVRLauncher)
            {
                oculusType = lanroLia_LauncherXML.oculusMode;
            } else
            {
                oculusType = lanroLia_XML.oculusMode;
            }

           
            // Defaults to true; only the regular-mode and automatic-fallback branches clear it, so
            // spectator mode keeps it true while using RegularMode.
            isVRmode = true;
            // Spectator mode is checked before the configured type and wins over it.
            if (lanroLia_XML.spectatorMode) {
                Debug.Log("FORCE NOOCULUS BECAUSE OF spectatorMode");
                isVRmode = true;
                mode = screenModes.RegularMode;
            }
            else if (oculusType == 1)
            {
                isVRmode = false;
                mode = screenModes.RegularMode;
            }
            else if (oculusType == 2)
            {
                mode = screenModes.oculusMode;
            }
            else if (oculusType == 3)
            {
                mode = screenModes.cardboardMode;
            }
            else if (oculusType == 4)
            {
                mode = screenModes.vrOneMode;
            }
            else if (oculusType == 5)
            {
                mode = screenModes.SteamVR;
            } else
            {
                Debug.Log("OCULUS MODE AUTOMATIC SELECTION");
                Debug.Log("OCULUS is present : " + XRDevice.isPresent  + " loaded Device: " + XRSettings.loadedDeviceName + " ovrcameraparent: " + ovrCameraParent);
                // Automatic selection: a forceSteamVR flag wins; otherwise Oculus is chosen only
                // when ovrCameraParent is assigned, an XR device is present and the loaded device
                // is named "Oculus"; anything else falls back to regular mode.
                if(lanroLia_XML.forceSteamVR)
                {
                    mode = screenModes.SteamVR;
                    Debug.Log("SteamVR mode forced");
                } else if (ovrCameraParent && XRDevice.isPresent && XRSettings.loadedDeviceName == "Oculus")
                {
                    mode = screenModes.oculusMode;
                    Debug.Log("Oculus mode detected");
                }
                else
                {
                    
                    isVRmode = false;
                    mode = screenModes.RegularMode;
                }
            }

            Debug.Log("OCULUS MODE: " + mode + " is VR mode: " + IsVRModeActiv);
        }
    }

    IEnumerator enableSuitedCamera()
    {
        // On a repeat run the rig is left as it is and only the mirror setting and the event are
        // applied again.
        if (!camerasEnabled)
        {
            //Äußere Kameras enablen je nach Brille
            checkForCameraMode();

            if (mode == screenModes.oculusMode)
            {
                enableOculusMode();
            }
            else if (mode == screenModes.SteamVR)
            {
                enableViveMode();
            }
            else if (mode == screenModes.cardboardMode)
            {
                enableCardboardMode();
            }
            else if(mode == screenModes.vrOneMode)
            {
                enableVROneMode();
            }
            else if (mode == screenModes.RegularMode)
            {
                // Waits for the whole mono setup, including its end-of-frame wait, so the camera
                // transforms are set before the reparenting below.
                yield return StartCoroutine(enableMonoView());
            }
            else if (mode == screenModes.nativeVR)
            {
                enableNativeVRMode();
            }


            //HUD und Content auf die Kameras schieben
            ChildrenCCam.transform.SetParent(ccam.transform);
            ChildrenLCam.transform.parent = lcam.transform;
            ChildrenRCam.transform.parent = rcam.transform;
            camerasEnabled = true;

            // Waits one frame before applying the mirror setting and notifying listeners.
            yield return null;
        }
        SetCustomDeviceViewMode();
        // Listeners subscribed after this point miss the notification for this run.
        if(OnCameraModeSet != null)
        {
            OnCameraModeSet();
        }
    }

    /// <summary>
    /// Center eye is nested under the right eye in this rig's hierarchy; the Find paths must match
    /// the prefab or the transforms are null and the move assignment throws.
    /// </summary>
    private void enableNativeVRMode()
    {
        Debug.Log("Native VR Mode used");
        if (monocamCameraParent)
            monocamCameraParent.gameObject.SetActive(false);
        if (cardboardCameraParent)
            cardboardCameraParent.SetActive(false);
        if (vroneCameraParent)
            vroneCameraParent.SetActive(false);
        if (ovrCameraParent)
            ovrCameraParent.gameObject.SetActive(false);
        if (viveCameraParent)
            viveCameraParent.gameObject.SetActive(false);
        if (nativeVRCameraParent)
            nativeVRCameraParent.gameObject.SetActive(true);

        lcam = nativeVRCameraParent.transform.Find("Head/LeftEye");
        rcam = nativeVRCameraParent.transform.Find("Head/RightEye");
        ccam = nativeVRCameraParent.transform.Find("Head/RightEye/CenterEye");
        XRSettings.enabled = true;
        move.ForwardDirection = ccam.transform;
        move.mouselookOnlyAffectsYaw = true;
    }

    private void enableOculusMode()
    {

        Debug.Log("Oculus Hardware used");
        if (monocamCameraParent)
            monocamCameraParent.gameObject.SetActive(false);
        if (cardboardCameraParent)
            cardboardCameraParent.SetActive(false);
        if (vroneCameraParent)
            vroneCameraParent.SetActive(false);
        if (ovrCameraParent)
            ovrCameraParent.gameObject.SetActive(true);
        if (viveCameraParent)
            viveCameraParent.gameObject.SetActive(false);
        if (nativeVRCameraParent)
            nativeVRCameraParent.gameObject.SetActive(false);

        // Anchors are looked up by path under TrackingSpace; a missing path yields null and
        // ccam.transform then throws.
        lcam = ovrCameraParent.transform.Find("TrackingSpace/LeftEyeAnchor");
        rcam = ovrCameraParent.transform.Find("TrackingSpace/RightEyeAnchor");
        ccam = ovrCameraParent.transform.Find("TrackingSpace/CenterEyeAnchor");
        XRSettings.LoadDeviceByName("Oculus");
        XRSettings.enabled = true;
        move.ForwardDirection = ccam.transform;
        move.mouselookOnlyAffectsYaw = true;
    }

    /// <summary>
    /// Unlike the other modes this one never looks up child eyes: all three transforms are
    /// viveCenterTransform.
    /// </summary>
    private void enableViveMode()
    {

        
        if (cardboardCameraParent)
            cardboardCameraParent.SetActive(false);
        if (ovrCameraParent)
            ovrCameraParent.gameObject.SetActive(false);
        if (vroneCameraParent)
            vroneCameraParent.SetActive(false);
        if (viveCameraParent)
            viveCameraParent.gameObject.SetActive(true);
        if (monocamCameraParent)
            monocamCameraParent.gameObject.SetActive(false);
        if (nativeVRCameraParent)
            nativeVRCameraParent.gameObject.SetActive(false);



        lcam = viveCenterTransform;
        rcam = viveCenterTransform;
        ccam = viveCenterTransform;
        XRSettings.enabled = true;

        // Replaces all six skybox faces in SteamVR's compositor with the same black texture.
        SteamVR_Skybox.SetOverride(blackSkybox, blackSkybox, blackSkybox, blackSkybox, blackSkybox, blackSkybox);
        move.ForwardDirection = ccam.transform;
        move.mouselookOnlyAffectsYaw = true;
    }

    /// <summary>
    /// Called by name through Invoke from enableCardboardMode; renaming it breaks that call without
    /// a compile error.
    /// </summary>
    void invokeEnableVRMode() {
        XRSettings.enabled = true;
    }

    private void enableCardboardMode()
    {
        Debug.Log("## Cardboard Hardware used");
        if (monocamCameraParent)
            monocamCameraParent.gameObject.SetActive(false);
        if (ovrCameraParent)
            ovrCameraParent.gameObject.SetActive(false);
        if (vroneCameraParent)
            vroneCameraParent.SetActive(false);
        if (viveCameraParent)
            viveCameraParent.gameObject.SetActive(false);
        if (cardboardCameraParent)
            cardboardCameraParent.SetActive(true);
        if (nativeVRCameraParent)
            nativeVRCameraParent.gameObject.SetActive(false);
        
        // Camera transforms come from the lanroLia_iVRCamera component on the Cardboard rig, which
        // must be present.
        lanroLia_iVRCamera iv = cardboardCameraParent.GetComponent<lanroLia_iVRCamera>();
        lcam = iv.CLeft();
        rcam = iv.CRight();
        ccam = iv.Ccenter();

        iv.initSDK();
        move.ForwardDirection = ccam.transform;
        move.mouselookOnlyAffectsYaw = true;
        // Movement rotation is turned off here, whereas the Cardboard mono variant turns it on.
        move.enableRotation = false;
        // XR is switched on 0.1 s later instead of at once, after initSDK has run.
        Invoke("invokeEnableVRMode", 0.1f);
    }

    private void enableVROneMode()
    {
        Debug.Log("VROne Hardware used");
        if (monocamCameraParent)
            monocamCameraParent.gameObject.SetActive(false);
        if (ovrCameraParent)
            ovrCameraParent.gameObject.SetActive(false);
        if (cardboardCameraParent)
            cardboardCameraParent.SetActive(false);
        if (viveCameraParent)
            viveCameraParent.gameObject.SetActive(false);
        if (vroneCameraParent)
            vroneCameraParent.SetActive(true);
        if (nativeVRCameraParent)
            nativeVRCameraParent.gameObject.SetActive(false);
        lcam = vroneCameraParent.transform.Find("VROneSDKHead/VROneSDKEyeLeft");
        rcam = vroneCameraParent.transform.Find("VROneSDKHead/VROneSDKEyeRight");
        ccam = vroneCameraParent.transform.Find("VROneSDKHead/VROneSDKEyeRight/VRONE_Center");
        // VR One runs with Unity XR turned off.
        UnityEngine.XR.XRSettings.enabled = false;
        move.ForwardDirection = ccam.transform;
        move.mouselookOnlyAffectsYaw = true;
    }

    /// <summary>
    /// Same rig as enableCardboardMode but with the SDK in mono mode, movement rotation on,
    /// isVRmode set to true and no delayed XR enable.
    /// </summary>
    private void enableCardboardMonoMode()
    {
        Debug.Log("## Cardboard Hardware used. BUT IN MONO MODE");
        if (monocamCameraParent)
            monocamCameraParent.gameObject.SetActive(false);
        if (ovrCameraParent)
            ovrCameraParent.gameObject.SetActive(false);
        if (vroneCameraParent)
            vroneCameraParent.SetActive(false);
        if (cardboardCameraParent)
            cardboardCameraParent.SetActive(true);
        if (viveCameraParent)
            viveCameraParent.gameObject.SetActive(false);
        if (nativeVRCameraParent)
            nativeVRCameraParent.gameObject.SetActive(false);

        lanroLia_iVRCamera iv = cardboardCameraParent.GetComponent<lanroLia_iVRCamera>();
        lcam = iv.CLeft();
        rcam = iv.CRight();
        ccam = iv.Ccenter();
        iv.initSDK();
        iv.enableMonoMode(true);
        move.ForwardDirection = ccam.transform;
        move.mouselookOnlyAffectsYaw = true;
        move.enableRotation = true;
        isVRmode = true;
    }

    private IEnumerator enableMonoView()
    {
        Debug.Log("## Monoscopic Mode activated.");
        // XR is turned off before the mono camera is activated.
        UnityEngine.XR.XRSettings.enabled = false;

        if (cardboardCameraParent)
            cardboardCameraParent.SetActive(false);
        if (ovrCameraParent)
            ovrCameraParent.gameObject.SetActive(false);
        if (vroneCameraParent)
            vroneCameraParent.SetActive(false);
        if (viveCameraParent)
            viveCameraParent.gameObject.SetActive(false);
        if (nativeVRCameraParent)
            nativeVRCameraParent.gameObject.SetActive(false);
        if (monocamCameraParent)
            monocamCameraParent.gameObject.SetActive(true);

        lcam = monocamCameraParent.transform;
        rcam = monocamCameraParent.transform;
        ccam = monocamCameraParent.transform;

        // The rest runs after the current frame has rendered, so the resolution refresh and
        // rotation reset see the activated camera.
        yield return new WaitForEndOfFrame();


        refreshResolution();
        move.initRotation();
        move.ForwardDirection = monocamCameraParent.transform;
        // The mono rig needs a Camera component on its root; its field of view is reset to 60
        // degrees.
        monocamCameraParent.GetComponent<Camera>().fieldOfView = 60;

        
        // When the flag is false, mouselookOnlyAffectsYaw keeps whatever value it already had.
        if (activateSimpleMouseControlsforMonoCamera)
        {
            move.mouselookOnlyAffectsYaw = false;
        }
    }

    /// <summary>
    /// Only reacts in SteamVR mode: losing focus shows a warning and keeps the app running in the
    /// background; regaining it advances or closes the current notification.
    /// </summary>
    void OnApplicationFocus(bool hasFocus)
    {
        if (mode == screenModes.SteamVR)
        {
            if (!hasFocus)
            {
                lanroLia_Notification.Warning("The VR-Suite has lost focus. Please click the VR-Suite window to reactivate.");
                Debug.Log("SteamVR: App lost focus");
                Application.runInBackground = true;
            }
            else
            {
                if (lanroLia_Notification.notificationInstance != null)
                {
                    lanroLia_Notification.notificationInstance.NextOrExit();
                    Debug.Log("SteamVR: App got focus, canceld Notifcation");
                }


            }
        }
    }

    private void refreshResolution()
    {
        Debug.Log("Refreshing Screen Resolution for Noculus!");
        // Re-applies the current width, height and fullscreen flag unchanged.
        Screen.SetResolution(Screen.width, Screen.height, Screen.fullScreen);
    }

    /**
     * HARDFIX for Noculus update untested
     */

    public void fixNoculusRotation()
    {
        Debug.Log("Fix Rotation: " + monocamCameraParent.name);
        // Resets only the mono rig's local rotation; needs monocamCameraParent to be set.
        monocamCameraParent.transform.localRotation = Quaternion.identity;
    }


    // Update is called once per frame
    void Update()
    {
        // PageDown is handled in every mode, but recenter only acts in Oculus and SteamVR modes.
        if (Input.GetKeyDown(KeyCode.PageDown))
        {
            this.recenter();
        }

        if (mode == screenModes.oculusMode) {
            if (Input.GetKeyDown(KeyCode.D)) {
                // Cycles 0, 1, 2, 0; for example, 2 becomes 3 and 3 % 3 gives 0.
                deviceViewMode = (this.deviceViewMode += 1) % 3;
                this.SetCustomDeviceViewMode();

                if (deviceViewMode == 0) {
                    lanroLia_Notification.Info("Device view mirror: Disabled");
                } else if (deviceViewMode == 1) {
                    lanroLia_Notification.Info("Device view mirror: Default");
                } else {
                    lanroLia_Notification.Info("Device view mirror: High Quality");
                }
            }
        }
    }

    /// <summary>
    /// Requires customDeviceView. In Oculus mode it picks either no mirror, the built-in device
    /// view or the custom view object; in every other mode the custom view is hidden and the device
    /// view is shown.
    /// </summary>
    public void SetCustomDeviceViewMode() {
        
        if ( customDeviceView == null ) {
            Debug.Log("Exiting SetCustomDeviceViewMode early, no GameObject reference found.");
            return;
        }

        if (mode == screenModes.oculusMode) {
            if (this.customDeviceView == null) {
                return;
            }

            if (deviceViewMode == 0) { // No mirror
                XRSettings.showDeviceView = false;
                this.customDeviceView.gameObject.SetActive(false);
            } else if (deviceViewMode == 1) { // OTB mirror
                XRSettings.showDeviceView = true;
                this.customDeviceView.gameObject.SetActive(false);
            } else { // Custom high quality mirror
                XRSettings.showDeviceView = false;
                this.customDeviceView.gameObject.SetActive(true);
            }
        }
        else {
            this.customDeviceView.gameObject.SetActive(false); // Always off for non-oculus modes.
            XRSettings.showDeviceView = true;
        }
    }

    public void recenter()
    {
        if (mode == screenModes.oculusMode)
        {
            InputTracking.Recenter();
        } else if (mode == screenModes.SteamVR) {
            // SteamVR recentering is skipped when no SteamVR instance exists.
            if (SteamVR.instance != null) {
                SteamVR.instance.hmd.ResetSeatedZeroPose();
            }
        }
    }

    /// <summary>
    /// Returns the same static flag as IsVRModeActiv.
    /// </summary>
    public bool isVRModeActiv()
    {
        return isVRmode;
	}

    public static bool IsVRModeActiv {
        get {
            return isVRmode;
        }
    }

    /// <summary>
    /// Triggers mode selection if it has not happened yet, but it does not set up the camera
    /// transforms, so RightCamera must already be assigned. It prefers the right camera's Camera
    /// component and falls back to the center one.
    /// </summary>
    public Camera getCurrentCamera()
    {
        
        checkForCameraMode();
        Camera c = RightCamera.GetComponent<Camera>();
        if (c == null)
        {
            c = CenterCamera.GetComponent<Camera>();
        }

        return c;
    }

    /// <summary>
    /// Maps the camera type to a transform: mirror shares the center camera, mono always uses the
    /// mono rig whatever the mode, and any other value passes null, which the overload ignores.
    /// </summary>
    public void handleCameraLayers(lanroLia_CameraManager.lanroLia_CameraType c, bool pano, bool panoS, bool panoVideo, bool panoVideoS, bool right)
    {
        Camera camera;
        if (c == lanroLia_CameraType.left)
        {
            camera = lcam.GetComponent<Camera>();
        }
        else if (c == lanroLia_CameraType.right)
        {
            camera = rcam.GetComponent<Camera>();
        }
        else if (c == lanroLia_CameraType.center)
        {
            camera = ccam.GetComponent<Camera>();
        }
        else if (c == lanroLia_CameraType.mono)
        {
            camera = monocamCameraParent.GetComponent<Camera>();
        }
        else if (c == lanroLia_CameraType.mirror)
        {
            camera = ccam.GetComponent<Camera>();
        }
        else
        {
            camera = null;
        }
        handleCameraLayers(camera, pano, panoS, panoVideo, panoVideoS, right);
    }

    /// <summary>
    /// Builds a culling mask and sets or clears the four panorama layer bits. For example, if
    /// PanoramaL were layer 8, pano true ORs in 256 and pano false ANDs with ~256. The other bits
    /// are kept.
    /// </summary>
    private void handleCameraLayers(Camera c, bool pano, bool panoS, bool panoVideo, bool panoVideoS, bool right)
    {
        if(c == null)
        {
            return;
        }
        int layerMask = 0;
        if
             (mode == screenModes.SteamVR)
        {
            // In SteamVR mode the starting mask comes from the Vive eye camera chosen by right,
            // not from c.
            layerMask = getViveLayerMask(right);
        }
        else
        {
            
            layerMask = c.cullingMask;
        }

        //Pano left
        if (pano)
        {
            layerMask |= 1 << LayerMask.NameToLayer("PanoramaL");
        }
        else
        {
            layerMask &= ~(1 << LayerMask.NameToLayer("PanoramaL"));
        }

        //Pano Right
        if (panoS)
        {
            layerMask |= 1 << LayerMask.NameToLayer("PanoramaR");
        }
        else
        {
            layerMask &= ~(1 << LayerMask.NameToLayer("PanoramaR"));
        }

        //Pano Video Left
        if (panoVideo)
        {
            layerMask |= 1 << LayerMask.NameToLayer("PanoramaVideoL");
        }
        else
        {
            layerMask &= ~(1 << LayerMask.NameToLayer("PanoramaVideoL"));
        }

        //Pano Video right
        if (panoVideoS)
        {
            layerMask |= 1 << LayerMask.NameToLayer("PanoramaVideoR");
        }
        else
        {
            layerMask &= ~(1 << LayerMask.NameToLayer("PanoramaVideoR"));
        }

        // In SteamVR mode the result goes to the Vive eye camera and c's own mask is not written.
        if(mode == screenModes.SteamVR)
        {
            setViveLayerMask(layerMask, right);
        } else
        {
            Debug.Log("Setting camera layer: " + c.transform.name);
            c.cullingMask = layerMask;
        }

    }
}
