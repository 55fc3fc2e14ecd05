/*
 * Lets the user spin one of several 3D models inside a rotation ring by turning the head or the
 * view away from where they looked when rotation began. activate picks the model, places and fades
 * in the ring, and records the starting view. Update then turns the model at a speed that grows
 * with how far the view has left a dead zone. In VR mode, looking too far away closes the tool
 * through the parent button. While the tool is active the model's local rotation is passed to the
 * network sync component, and in networked leading mode only the leader's Update runs this logic.
 */
using UnityEngine;
using System.Collections;

public class lanroLia_RotatableR3DModel : lanroLia_Execute
{
    public Transform[] allModels3D;
    Transform model3D;
    public GameObject rotationRing;
    public GameObject button;
    private bool allowYRot = true;
    private bool allowXRot = true;
    private bool allowZRot = true;


    lanroLia_CameraManager cameraManager;
    public lanroLia_PanelControl panelControl;
    private LANROLIA_LoadOnElementHover crosshairLoading;
    private Transform oculusCameraTransform;
    /// <summary>
    /// This is the camera forward at the moment rotation started. All yaw offsets are measured
    /// against it.
    /// </summary>
    private Vector3 startForward;
    public bool activateRotationControl;
    
    /// <summary>
    /// These are the roll and pitch at start, in -180..180 degrees, used as zero points for the
    /// tilt offsets.
    /// </summary>
    float zStartTilt;
    float yStartTilt;
    /// <summary>
    /// lookRadius and tiltRadius are dead zones in degrees, and closeRadius is the yaw or roll
    /// offset that closes the tool in VR.
    /// </summary>
    float lookRadius;
    float tiltRadius;
    float rotationSpeed;
    float closeRadius;
    int modell3DIndex = 0;

    public GameObject noculusCollider;

    lanroLia_NetToolRotatableObjectSync netToolSync;

    public lanroLia_UserMovement userMovement;
    bool isActivated;

    void Awake()
    {

    }

    // Use this for initialization
    void Start()
    {
        cameraManager = FindObjectOfType<lanroLia_CameraManager>();
        crosshairLoading = FindObjectOfType<LANROLIA_LoadOnElementHover>();
        userMovement = FindObjectOfType<lanroLia_UserMovement>();
        netToolSync = FindObjectOfType<lanroLia_NetToolRotatableObjectSync>();

        // The non-VR collider is active only outside VR mode.
        if (cameraManager.isVRModeActiv())
        {
            noculusCollider.SetActive(false);
        }
        else
        {
            noculusCollider.SetActive(true);
        }
    }

    // Update is called once per frame
    void Update()
    {
        //If network mode is enabled only the leader can activate movement. Other clients have to follow their actions
        if (!(!lanroLia_NetworkMenu.isSingle && lanroLia_XML.LeadingMode && !netToolSync.PlayerMan.IsLeader))
        {

            // The view transform is picked lazily on the first Update that passes the leader
            // check: the left eye camera in VR, otherwise the mono crosshair parent.
            // SetStartForward does nothing before this happens.
            if (oculusCameraTransform == null)
            {
                if (cameraManager.isVRModeActiv())
                {
                    oculusCameraTransform = cameraManager.LeftCamera.transform;
                }
                else
                {
                    oculusCameraTransform = cameraManager.monoCrosshairParent;
            }
            }
           
            if (activateRotationControl)
            {
                // Euler angles come back in 0..360, so they are shifted to -180..180 so that a
                // small turn left reads as negative rather than near 360.
                Quaternion ori = Quaternion.FromToRotation(startForward, oculusCameraTransform.forward);
                float zTilt = zStartTilt - getRotationFloatBetween180(oculusCameraTransform.eulerAngles.z);
                Vector3 rotateToEuler = getRotationVectorBetween180(ori.eulerAngles);
                float yTilt = yStartTilt - getRotationFloatBetween180(oculusCameraTransform.eulerAngles.x);
                if (allowYRot)
                {
                    // Speed grows with the excess beyond the dead zone. With lookRadius 10, a yaw
                    // of 25, rotationSpeed 0.5 and deltaTime 0.02, the model turns 0.02*100*15*0.5
                    // = 15 degrees this frame. Yaw turns the model about the ring's forward axis.
                    if (rotateToEuler.y >= lookRadius)
                    {
                        model3D.RotateAround(model3D.transform.position, rotationRing.transform.forward, Time.deltaTime * 100 * (rotateToEuler.y - lookRadius) * rotationSpeed);
                    }
                    if (rotateToEuler.y <= -lookRadius)
                    {
                        model3D.RotateAround(model3D.transform.position, rotationRing.transform.forward, Time.deltaTime * 100 * (rotateToEuler.y + lookRadius) * rotationSpeed);
                    }              }
                // Pitch turns the model about the ring's right axis, and the sign is negated so
                // that looking up and looking down turn the model opposite ways.
                if (allowXRot)
                {
                    if (yTilt >= lookRadius)
                    {
                        model3D.RotateAround(model3D.transform.position, rotationRing.transform.right, Time.deltaTime * 100 * -(yTilt - lookRadius) * rotationSpeed);
                    }
                    if (yTilt <= -lookRadius)
                    {
                        model3D.RotateAround(model3D.transform.position, rotationRing.transform.right, Time.deltaTime * 100 * -(yTilt + lookRadius) * rotationSpeed);
                    }
                }
                // Head roll spins the model about its own local z axis.
                if (allowZRot)
                {
                    if (zTilt >= tiltRadius)
                    {
                        model3D.Rotate(new Vector3(0, 0, Time.deltaTime * 100 * (zTilt - tiltRadius) * rotationSpeed));
                    }
                    if (zTilt <= -tiltRadius)
                    {
                        model3D.Rotate(new Vector3(0, 0, Time.deltaTime * 100 * (zTilt + tiltRadius) * rotationSpeed));
                    }
                }
                // Only in VR does a yaw or z offset beyond closeRadius in either direction close
                // the tool.
                if (cameraManager.isVRModeActiv() && (rotateToEuler.z >= closeRadius || rotateToEuler.z <= -closeRadius || rotateToEuler.y >= closeRadius || rotateToEuler.y <= -closeRadius))
                {
                    transform.parent.GetComponent<lanroLia_btnActivateRotatableR3D>().deactivate();
                }
            }

            // Each frame while the tool is active, the model's local rotation is copied to the
            // sync component as the target that other clients follow.
            if (isActivated && netToolSync != null && model3D != null)
            {
                Debug.Log("Rotating: Calculating target rotation: " + model3D.transform.localRotation);
                netToolSync.targetRotation = model3D.transform.localRotation;
            }



        }

    }

    public void activate(float distance, float lookRadius, float tiltRadius, float rotationSpeed, float closeRadius, int modelIndex, bool realtime3D, bool allowRotX, bool allowRotY, bool allowRotZ)
    {
        Debug.Log("dis: " + distance + " . " + lookRadius + " . " + tiltRadius + " . " + rotationSpeed + " . " + closeRadius);
        Debug.Log("Enable Rotation");

        // The ring takes the button's orientation, and the button is hidden and made unclickable
        // until FadeOut restores it.
        rotationRing.transform.rotation = button.transform.rotation;
        button.GetComponent<Renderer>().enabled = false;
        button.GetComponent<Collider>().enabled = false;

        rotationRing.SetActive(true);

        this.allowXRot = allowRotX;
        this.allowYRot = allowRotY;
        this.allowZRot = allowRotZ;
        // Both branches store the same settings. They differ only in placement: realtime models
        // sit distance units up from the ring's local origin, while other models sit distance
        // units down from the world origin, both along the ring's own y axis.
        if (realtime3D)
        {
            modell3DIndex = modelIndex;
            this.lookRadius = lookRadius;
            this.tiltRadius = tiltRadius;
            this.rotationSpeed = rotationSpeed;
            this.closeRadius = closeRadius;
            rotationRing.transform.localPosition = new Vector3(0, 0f, 0f);
            rotationRing.transform.Translate(new Vector3(0f, distance, 0f), Space.Self);


        }
        else
        {
            modell3DIndex = modelIndex;
            this.lookRadius = lookRadius;
            this.tiltRadius = tiltRadius;
            this.rotationSpeed = rotationSpeed;
            this.closeRadius = closeRadius;
            rotationRing.transform.position = new Vector3(0, 0f, 0f);
            rotationRing.transform.Translate(new Vector3(0f, -distance, 0f), Space.Self);
        }
        // The chosen model is shown and reset to a fixed starting orientation, so each activation
        // begins from the same pose. An index outside allModels3D throws.
        model3D = allModels3D[modell3DIndex];
        model3D.gameObject.SetActive(true);
        model3D.localEulerAngles = new Vector3(270, 0, 0);
        // In VR the current view becomes the reference. Outside VR the speed is halved and the
        // dead zone removed, and this method leaves activateRotationControl unchanged.
        if (cameraManager.isVRModeActiv())
        {
            SetStartForward();
        }
        else
        {
            this.rotationSpeed = rotationSpeed * 0.5f;
            this.lookRadius = 0;
            Debug.Log("Look radius: " + lookRadius);
        }
        // Any FadeIn still running is stopped, so a repeated activate does not run two fades on
        // the ring scale.
        StopCoroutine("FadeIn");
        StartCoroutine("FadeIn", 0.3f);

        if (netToolSync != null)
        {
            netToolSync.currentRotationTransform = this.model3D;
            Debug.Log("Start Model3d: " + model3D.name);
            netToolSync.StartSyncRotation();
        }
        if (crosshairLoading != null)
        {
            crosshairLoading.setPercent(0);
        }

        isActivated = true;
    }

    /// <summary>
    /// Captures the current view as the zero point and turns rotation control on, but only once
    /// Update has set oculusCameraTransform.
    /// </summary>
    public void SetStartForward()
    {

        if (oculusCameraTransform != null){
            startForward = oculusCameraTransform.forward;
            activateRotationControl = true;
            zStartTilt = getRotationFloatBetween180(oculusCameraTransform.eulerAngles.z);
            yStartTilt = getRotationFloatBetween180(oculusCameraTransform.eulerAngles.x);
        }
    }

    /// <summary>
    /// This stops the rotation and detaches the model from the sync component, then shrinks the
    /// ring; the button comes back only when FadeOut finishes.
    /// </summary>
    public void close()
    {
        isActivated = false;
        if (netToolSync != null)
            netToolSync.currentRotationTransform = null;
        userMovement.enableRotation = true;
        activateRotationControl = false;
        StopCoroutine("FadeOut");
        StartCoroutine("FadeOut", 0.3f);
        panelControl.fadeOut();

        if (netToolSync != null)
        {
            netToolSync.StopSyncRotation();
        }
    }

    /// <summary>
    /// The scale grows by speed per second until it passes 0.2. With speed 0.3 this takes about
    /// 0.67 seconds.
    /// </summary>
    private IEnumerator FadeIn(float speed)
    {
        float ifloat = 0;
        while (ifloat <= 0.2f)
        {
            ifloat += Time.deltaTime * speed;
            rotationRing.transform.localScale = new Vector3(ifloat, ifloat, ifloat);
            yield return null;
        }
    }

    /// <summary>
    /// The scale shrinks from 0.2 until it drops below zero, and only then is the ring turned off
    /// and the button restored.
    /// </summary>
    private IEnumerator FadeOut(float speed)
    {
        float ifloat = 0.2f;
        while (ifloat >= 0.0f)
        {
            ifloat -= Time.deltaTime * speed;
            rotationRing.transform.localScale = new Vector3(ifloat, ifloat, ifloat);
            yield return null;
        }
        rotationRing.SetActive(false);
        button.GetComponent<Renderer>().enabled = true;
        button.GetComponent<Collider>().enabled = true;
    }

    /// <summary>
    /// Maps an angle in 0..360 to -180..180. For example, 350 becomes -10 and 170 stays 170.
    /// </summary>
    float getRotationFloatBetween180(float rotation)
    {
        float rotater = ((rotation < 180f) ? rotation : rotation - 360f);

        return rotater;
    }

    Vector3 getRotationVectorBetween180(Vector3 rotation)
    {
        float rotaterX = ((rotation.x < 180f) ? rotation.x : rotation.x - 360f);
        float rotaterY = ((rotation.y < 180f) ? rotation.y : rotation.y - 360f);
        float rotaterZ = ((rotation.z < 180f) ? rotation.z : rotation.z - 360f);
        return new Vector3(rotaterX, rotaterY, rotaterZ);
    }

    /// <summary>
    /// Closing through this command goes through the parent button, the same path that Update uses
    /// in VR.
    /// </summary>
    public override void Command()
    {
        transform.parent.GetComponent<lanroLia_btnActivateRotatableR3D>().deactivate();
    }

}
