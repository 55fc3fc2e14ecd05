/*
 * Casts one ray per frame against detectionLayers, up to 300 units, to find what the user is
 * pointing at. In VR the ray follows the forward transform; otherwise it goes through the mouse
 * position. It places and scales the matching crosshair at the hit distance and tracks one current
 * lanroLia_iSelectable for hover stay and leave calls. It also drives the hover progress indicator
 * from the hit panel button's loading value, calls Execute on mouse listeners, toggles the menu
 * gesture fade, and hands hit UI Selectables to VRInputModule. On a miss it clears the selection,
 * the hover percent and the VR target, and nothing runs while the camera manager reports the
 * cameras as disabled.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class lanroLia_HotspotExecuter : MonoBehaviour {

	// reference to main scripts to check VR and controll play logic (play, pause) 
	
	lanroLia_UserMovement pMove;

	lanroLia_CameraManager mpc;

	/// <summary>
	/// Together with maxDistance, this is the range the offset hit distance must fall in, 0.1 to
	/// 30, for the crosshair to be moved.
	/// </summary>
	float minDistance = 0.1f;

	float maxDistance = 30f;

	public Transform crosshair;

	public Transform crosshairCollider;

	public Transform noculusCrosshair;

	LANROLIA_LoadOnElementHover hover;

	lanroLia_MenuGesture menuGesture;

	public bool AllowExecution = true;

	/// <summary>
	/// Overwritten in Start from lanroLia_XML; only the VR crosshair uses it, while the non-VR
	/// crosshair uses the fixed 0.0375.
	/// </summary>
	public float crosshairSize = 0.0375f;

	lanroLia_SceneManager sceneManager;

	/// <summary>
	/// Object that receives hover callbacks across frames; null when nothing selectable is under
	/// the ray.
	/// </summary>
	lanroLia_iSelectable currentSelectableObject;

    public LayerMask detectionLayers;

    /// <summary>
    /// Subtracted from the hit distance so the crosshair sits short of the surface it hit; it can
    /// only be set from outside.
    /// </summary>
    float distanceOffset;

    public float DistanceOffset
    {
        set
        {
            this.distanceOffset = value;
        }
    }

    public Transform noculusColliderParent;
    // Use this for initialization
    void Awake () {

		this.pMove = this.GetComponent<lanroLia_UserMovement>();     // get movement script
		this.mpc = FindObjectOfType<lanroLia_CameraManager>();       // get vr script
		// Requires crosshair to be assigned before Awake runs.
		this.hover = this.crosshair.GetComponent<LANROLIA_LoadOnElementHover>();
        this.menuGesture = FindObjectOfType<lanroLia_MenuGesture>();
    }

	void Start()
	{
        this.crosshairSize = lanroLia_XML.crosshairSize;
    }
	// Update is called once per frame
	void Update ()
    {
        checkExecution ();
	}

    void checkExecution()
    {
        RaycastHit hit;

        bool raySuccess = false;
        // Returning here leaves the previous hover state and selection as they were.
        if (!mpc.CamerasEnabled)
        {
            return;
        }

        if (mpc.isVRModeActiv())
        {
            raySuccess = Physics.Raycast(pMove.ForwardDirection.transform.position, pMove.ForwardDirection.transform.forward, out hit,300, detectionLayers);
            if (raySuccess)
            {
                Debug.DrawLine(pMove.ForwardDirection.transform.position, hit.transform.position, Color.green);
            }
            else
            {
                Debug.DrawLine(pMove.ForwardDirection.transform.position, pMove.ForwardDirection.transform.position + pMove.ForwardDirection.transform.forward * 300, Color.blue);
            }

            // adjust crosshair distance
            if (crosshair != null)
            {
                // On a miss the hit distance is 0, so after the offset it falls below minDistance
                // and the crosshair keeps its last pose. For a hit at 10 with offset 0.5, the
                // distance is 9.5 and the scale is 9.5 × crosshairSize, which keeps the on-screen
                // size steady.
                float distance = hit.distance;

                distance -= this.distanceOffset;

                if (distance <= maxDistance && distance >= minDistance)
                {
                    var vec = new Vector3(0, 0, distance);
                    crosshair.localPosition = vec;

                    // calculate scaling factor
                    float factor = distance * crosshairSize;

                    var size = new Vector3(factor, factor, factor);

                    crosshair.localScale = size;

                }
            }
        }
        else
        {
            // set Noculus crosshair

            // create ray
            Ray forwardRay = pMove.ForwardDirection.GetComponent<Camera>().ScreenPointToRay(Input.mousePosition);
            // get interacting objects
            raySuccess = Physics.Raycast(forwardRay, out hit,300, detectionLayers);

            // set parent rotation to player facing
            Vector3 target = forwardRay.direction;
            // Looks along the mouse ray with this transform's forward as up, then drops the roll,
            // so the collider parent follows only pitch and yaw.
            Quaternion targetRotation = Quaternion.LookRotation(target, transform.forward);
            targetRotation = Quaternion.Euler(new Vector3(targetRotation.eulerAngles.x, targetRotation.eulerAngles.y, 0));

            noculusColliderParent.rotation = targetRotation;

            Debug.DrawLine(pMove.ForwardDirection.transform.position, pMove.ForwardDirection.transform.position + pMove.ForwardDirection.transform.position + pMove.ForwardDirection.GetComponent<Camera>().ScreenPointToRay(Input.mousePosition).GetPoint(1f) * 300f, Color.red);

            if (noculusCrosshair != null)
            {
                float distance = hit.distance;

                distance -= this.distanceOffset;

                if (distance <= maxDistance && distance >= minDistance)
                {
                    var vec = new Vector3(0, 0, distance);

                    noculusCrosshair.localPosition = vec;

                    // calculate scaling factor
                    float factor = distance * 0.0375f;

                    var size = new Vector3(factor, factor, factor);

                    noculusCrosshair.localScale = size;
                    noculusCrosshair.rotation = Quaternion.Euler(new Vector3(mpc.ChildrenCCam.rotation.eulerAngles.x, mpc.ChildrenCCam.rotation.eulerAngles.y, 0));
                }
            }

        }

        // The first hit sets the current object and gets OnHoverStay that same frame. Moving to
        // another selectable sends OnHoverLeave to the old one and makes the new one current, and
        // it gets OnHoverStay from the next frame on.
        if (raySuccess)
        {
            lanroLia_iSelectable selectedObject = hit.transform.gameObject.GetComponent<lanroLia_iSelectable>();

            if (selectedObject != null)
            {
                if (currentSelectableObject == null)
                {
                    currentSelectableObject = selectedObject;
                }

                if (currentSelectableObject.gameObject == selectedObject.gameObject)
                {
                    currentSelectableObject.OnHoverStay();
                    currentSelectableObject = selectedObject;
                }
                else
                {
                    currentSelectableObject.OnHoverLeave();
                    currentSelectableObject = selectedObject;
                }

            }
            else
            {
                if (currentSelectableObject != null)
                {
                    currentSelectableObject.OnHoverLeave();
                    currentSelectableObject = null;
                }
            }

            // Looking at the menu panel resets hover progress and keeps the menu from fading out.
            if (menuGesture != null)
            {
                if (hit.transform.tag == "MUMenuPanel")
                {
                    this.hover.setPercent(0);
                    menuGesture.FadeOutIMenu = false;
                }
                else
                {
                    menuGesture.FadeOutIMenu = true;
                }
            }

            // These resets can be overridden in the same frame by the listener branch below, which
            // sets the percent again from the panel button.
            if (hit.transform.tag == "IgnoreHover")
            {
                this.hover.setPercent(0);
            }

            if (hit.transform.gameObject.layer == 14)
            {
                this.hover.setPercent(0);
            }

            // Execute runs on every frame the ray rests on a listener, except for the two named
            // buttons outside VR, which need a left click in that frame.
            if (hit.collider.transform.gameObject.GetComponent<lanroLia_MouseListener>() != null)
            {
                lanroLia_PanelButton pb = hit.transform.GetComponent<lanroLia_PanelButton>();
                if(pb != null && pb.enabled)
                {
                    this.hover.setPercent(pb.loading);
                }
                else
                {
                    this.hover.setPercent(0f);
                }


                lanroLia_MouseListener pl = hit.collider.transform.gameObject.GetComponent<lanroLia_MouseListener>();
                if (hit.transform.name == "btnPlay" || hit.transform.name == "btnNextCategory")
                {
                    if (!mpc.isVRModeActiv())
                    {
                        if (Input.GetMouseButtonDown(0))
                        {
                            pl.Execute();
                        }
                    }
                    else
                    {
                        pl.Execute();

                    }
                }
                else if (pb != null)
                {

                    // Realtime 3D buttons only execute within their activation distance; for
                    // example, with r3DActivationDistance 5, a distance of 4 executes and 6 does
                    // not.
                    if (pb.realtime3D)
                    {
                        float dist = Vector3.Distance(pb.transform.position, this.transform.position);
                        if (pb.r3DActivationDistance >= dist)
                        {
                            pl.Execute();
                        }
                    }
                    else
                    {
                        pl.Execute();
                    }
                }
                else
                {
                    pl.Execute();
                }
                // For listener hits this check runs after the panel check above, so its result
                // decides the menu fade for that frame.
                if (menuGesture != null)
                {
                    if (hit.transform.tag == "MUMenu")
                    {

                        menuGesture.FadeOutIMenu = false;

                    }
                    else
                    {
                        menuGesture.FadeOutIMenu = true;
                    }
                }
            }

            // Interactable UI Selectables become the VR input target with their own activation
            // speed, or with 1 when no speed extension is attached.
            if (hit.collider.transform.gameObject.GetComponent<Selectable>() != null)
            {
                Selectable selectable = hit.collider.transform.gameObject.GetComponent<Selectable>();
                if (selectable.enabled && selectable.interactable)
                {
                    lanroLia_ActivationSpeed46Extansion activationSpeedObj = hit.collider.transform.GetComponent<lanroLia_ActivationSpeed46Extansion>();
                    if (activationSpeedObj != null)
                    {
                        VRInputModule.SetTargetObject(hit.collider.gameObject, activationSpeedObj.activationSpeed2);
                    }
                    else
                    {
                        VRInputModule.SetTargetObject(hit.collider.gameObject, 1f);
                    }
                }
                else
                {
                    this.hover.setPercent(0f);
                }
            }
            else
            {
                VRInputModule.SetTargetObject(null, 1f);
            }
        }
        else
        {
            // A miss clears the VR target, ends hover on the current selectable, zeroes the
            // progress and lets the menu fade.
            VRInputModule.SetTargetObject(null, 1f);
            if (currentSelectableObject != null)
            {
                currentSelectableObject.OnHoverLeave();
                currentSelectableObject = null;
            }
            if (this.hover != null)
            {
                this.hover.setPercent(0f);
            }

            if (menuGesture != null)
            {
                menuGesture.FadeOutIMenu = true;
            }
        }
    }
}
