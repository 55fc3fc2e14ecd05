/*
 * Copies camera settings from source to target, either once or on every Update, FixedUpdate or
 * LateUpdate, depending on mode. Nothing runs until cameraManager raises OnCameraModeSet, which
 * fills in missing cameras and sets initd. After every location change reported by the scene
 * manager, the target snaps back onto the source pose.
 */
using UnityEngine;

public class lanroLia_CameraCopy:MonoBehaviour, lanroLia_OnLocationChangeListener
{
	public enum CameraCopyMode
	{
		OnceAtStart,
		ContinousUpdate,
		ContinousFixedUpdate,
		ContinousLateUpdate
	}
    public CameraCopyMode mode;
	public Camera target, source;
    public bool overwriteFov;
    public float overwriteFovValue;
	public bool overwriteTargetEye;
    public StereoTargetEyeMask overwriteTargetEyeValue;
    public bool overwriteTransform;
    public float overwriteTransformSmoothingValue;

    public lanroLia_CameraManager cameraManager;
    /// <summary>
    /// Blocks the per-frame copies and InitPosition until InitCameraCopy has run.
    /// </summary>
    bool initd = false;
    Vector3 lastPosition = Vector3.zero;
    Quaternion lastRotation = Quaternion.identity;

	public void CopyCamera()
	{
        // Camera.CopyFrom also copies the transform, so the previous pose is saved here and used
        // below as the start of the smoothing lerp.
        if (overwriteTransform)
        {
            lastPosition = target.transform.position;
            lastRotation = target.transform.rotation;
        }

        target.CopyFrom(source);

		if (overwriteTargetEye)
		{
			target.stereoTargetEye = overwriteTargetEyeValue;
		}

        if (overwriteFov)
        {
            target.fieldOfView = overwriteFovValue;
        }

        if (overwriteTransform)
        {
            // The lerp factor is clamped to 1: smoothing 10 at deltaTime 0.02 moves the target 20%
            // toward the source each call.
            target.transform.position = Vector3.Lerp(lastPosition, source.transform.position, overwriteTransformSmoothingValue * Time.deltaTime);
            target.transform.rotation = Quaternion.Lerp(lastRotation, source.transform.rotation, overwriteTransformSmoothingValue * Time.deltaTime);
        }
	}

    private void Awake()
    {
        // cameraManager must be assigned before Awake; initialization waits for its event.
        cameraManager.OnCameraModeSet += InitCameraCopy;
    }

    void InitCameraCopy()
    {
        Debug.Log("Init camera copy");
        if (source == null)
        {
            source = cameraManager.CenterCamera.GetComponent<Camera>();
        }
        if (target == null)
        {
            target = GetComponent<Camera>();
        }
        InitPosition();
        if (mode == CameraCopyMode.OnceAtStart)
        {
            // In one-shot mode smoothing is turned off, so the single copy takes the source pose
            // exactly.
            overwriteTransform = false;
            CopyCamera();
        }
        if (lanroLia_SceneManager.Instance != null)
        {
            lanroLia_SceneManager.Instance.AddOnLocationChangeListener(this);
        }
        initd = true;
    }

    public void InitPosition()
    {
        if(!initd)
        {
            return;
        }
        Debug.Log("Recenter Custom Camera!!");
        target.transform.position = source.transform.position;
        target.transform.rotation = source.transform.rotation;
        // Resetting the saved pose makes the next smoothed copy start from the snapped position.
        lastPosition = target.transform.position;
        lastRotation = target.transform.rotation;
    }

    void Update()
    {
        if (!initd)
        {
            return;
        }
        if (mode == CameraCopyMode.ContinousUpdate)
		{
			CopyCamera();
		}
	}

	void LateUpdate()
	{
        if (!initd)
        {
            return;
        }
		if (mode == CameraCopyMode.ContinousLateUpdate)
		{
			CopyCamera();
		}
	}

	void FixedUpdate()
	{
        if (!initd)
        {
            return;
        }
        if (mode == CameraCopyMode.ContinousFixedUpdate)
		{
			CopyCamera();
		}
	}

    public void OnBeforeLocationChange()
    {
    }


    public void OnLocationChanged()
    {
        // The call is made by method name after 0.1 seconds, so renaming InitPosition breaks it.
        Invoke("InitPosition", 0.1f);
    }

    private void OnDestroy()
    {
        if (lanroLia_SceneManager.Instance != null)
        {
            lanroLia_SceneManager.Instance.RemoveOnLocationChangeListener(this);
        }
    }

    private void OnEnable()
    {
    }
}
