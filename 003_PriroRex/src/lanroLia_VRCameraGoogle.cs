/*
 * Controls a Google VR camera rig with a left and a right eye camera under a center object.
 * initSDK loads the cardboard XR device in landscape with positional tracking on. In stereo mode
 * XR renders through both cameras. In mono mode XR is off, the right camera is disabled, and
 * Update rotates the left camera by hand from the center-eye head rotation less a yaw offset taken
 * by Recenter.
 */
using UnityEngine;
using UnityEngine.XR;

public class lanroLia_VRCameraGoogle : MonoBehaviour, lanroLia_iVRCamera {

    public GameObject ccenter;
    GvrHeadset gvrHeadset;

    public GameObject leftCamera;
    public GameObject rightCamera;

    
    bool monoModeEnabled = false;
    /// <summary>
    /// Yaw offset for mono mode: with yRot 90 from Recenter, a head yaw of 120 turns the camera to
    /// 30.
    /// </summary>
    float yRot = 0;

    public Camera CamLeft()
    {
        return leftCamera.GetComponent<Camera>();
    }

    public Camera CamRight()
    {
        return rightCamera.GetComponent<Camera>();
    }

    public Transform Ccenter()
    {
        return ccenter.transform;
    }

    public Transform CLeft()
    {
        return leftCamera.transform;
    }

    public Transform CRight()
    {
        return rightCamera.transform;
    }

    public void EnableTracking(bool enable)
    {
        // Only positional tracking is switched; rotation stays tracked.
        InputTracking.disablePositionalTracking = !enable;
    }

    public void Recenter()
    {
       
        // In mono mode the current yaw is stored and subtracted in Update; otherwise XR recenters
        // tracking itself.
        if (monoModeEnabled)
        {
            Quaternion headRot = InputTracking.GetLocalRotation(XRNode.CenterEye);
            yRot = headRot.eulerAngles.y;
        }
        else
        {
		   InputTracking.Recenter();
        }
    }

    public void SetRenderscale(float scale)
    {
        
    }

    
    void Awake()
    {
        gvrHeadset = GetComponentInChildren<GvrHeadset>();
    }



    // Use this for initialization
    void Start () {
		
	}

    public void initSDK()
    {
        Debug.Log("VR SDK init");
        Screen.orientation = ScreenOrientation.LandscapeLeft;
        XRSettings.LoadDeviceByName("cardboard");
        EnableTracking(true);
        
        
    }



    public void enableMonoMode(bool enable)
    {
        
        // Both cameras are reset to the rig origin first, so no pose from hand rotation or
        // tracking is left over when the mode changes.
        leftCamera.transform.localPosition = Vector3.zero;
        leftCamera.transform.localRotation = Quaternion.identity;

        rightCamera.transform.localPosition = Vector3.zero;
        rightCamera.transform.localRotation = Quaternion.identity;


        Screen.orientation = ScreenOrientation.LandscapeLeft;
        if (enable)
        {
            XRSettings.enabled = false;
            monoModeEnabled = true;
            // In mono the left camera renders for both eyes; in stereo it goes back to the left
            // eye only.
            leftCamera.GetComponent<Camera>().stereoTargetEye = StereoTargetEyeMask.Both;
            rightCamera.SetActive(false);
        }
        else
        {
            monoModeEnabled = false;
            leftCamera.GetComponent<Camera>().stereoTargetEye = StereoTargetEyeMask.Left;
            XRSettings.enabled = true;
            rightCamera.SetActive(true);

        }
        // The stored yRot is not cleared here, so a mono offset from an earlier Recenter still
        // applies.
        InputTracking.Recenter();
    }


    bool rotationTrackingActive = true;
    
	// Update is called once per frame
	void Update () {
       

        if (monoModeEnabled && rotationTrackingActive)
        {
            Quaternion headRot = InputTracking.GetLocalRotation(XRNode.CenterEye);
            // Pitch and roll pass through unchanged; only yaw is offset.
            Quaternion newRot = Quaternion.Euler(new Vector3(headRot.eulerAngles.x, headRot.eulerAngles.y - yRot, headRot.eulerAngles.z));
            leftCamera.transform.localRotation =  newRot;
        }
	}



    public void EnableRotationTracking(bool enable)
    {
        Debug.Log("Enable location tracking: " +enable);
        // Turning tracking off also resets both cameras, so the left camera holds the identity
        // rotation until tracking resumes.
        rotationTrackingActive = enable;
        leftCamera.transform.localPosition = Vector3.zero;
        leftCamera.transform.localRotation = Quaternion.identity;

        rightCamera.transform.localPosition = Vector3.zero;
        rightCamera.transform.localRotation = Quaternion.identity;
    }
}
