/*
 * Drives a first-person rig through a CharacterController. LateUpdate turns the object from
 * keyboard, mouse-drag and stick input and clamps its pitch. It then moves the object along the
 * forward and right of ForwardDirection, with optional gravity. Start reads speeds and smoothing
 * from lanroLia_XML and recenters the camera. rotationX and rotationY are rebuilt each frame as
 * that frame's yaw and pitch deltas, while distanceX and distanceY carry over to continue the turn
 * after the mouse is released.
 */
using UnityEngine;

public class lanroLia_UserMovement : MonoBehaviour
{
	public bool requireMouseButtonForLooking;
	public bool useLeftMouseButtonForLooking = true;
	public bool useLookSmoothing = true;
	public bool mouselookOnlyAffectsYaw;
	public bool enableGravity;

	public float mouselookSmoothingSpeed = 0.75f;	// sets the amount of smoothing for turns
	public float mouselookSpeed = 80000f;	// adjusts the sensitivity of the turns

	public float GravityModifier = 0.379f;

	public float movementSpeed = 1f;	// adjusts the speed of movement
	public float movementSmoothingFactor = 0.2f;

	public float rotationSpeed = 2f;

	public float sprintMultiplier = 1.5f;

    public bool enableMovement = true;
    public bool enableRotation = true;

	/// <summary>
	/// Sets the movement direction; Start falls back to this object's own transform when nothing is
	/// assigned.
	/// </summary>
	Transform useForwardDirectionFromOtherObject;
	Vector3 clickPosition;
	CharacterController Controller;
	/// <summary>
	/// Downward speed carried between frames while airborne with gravity on.
	/// </summary>
	float FallSpeed;
	float distanceX;
	float distanceY;
	float rotationX;
	float rotationY;
	bool updateRotation;
    lanroLia_SceneManager scene;

    //Mouse Moving Mode
    bool activateMousePositionControl;
    Vector3 firstClickPosition;
    lanroLia_CameraManager camMan;
    
    private float mouseLookIndex=0;
    private float lastDistanceX = 0;
    private float lastDistanceY = 0;



	public Transform ForwardDirection
	{
		get { return useForwardDirectionFromOtherObject; }
		set { useForwardDirectionFromOtherObject = value; }
	}


	private void Start()
	{
        // Called before the fallback is set, and needs a lanroLia_CameraManager on the same object.
        initRotation();
        if (useForwardDirectionFromOtherObject == null)
        {
            useForwardDirectionFromOtherObject = transform;
        }


        Controller = GetComponent<CharacterController>();

        if (Controller == null)
        {
            Debug.LogWarning("FlightCamera: No CharacterController attached.");
        }
        if (scene == null)
        {
            scene = FindObjectOfType<lanroLia_SceneManager>();
        }

        // Mouse-input mode moves looking to the right button and locks the cursor, since mouse
        // motion then drives forward movement.
        if (lanroLia_XML.mouseInputActivate)
        {
            useLeftMouseButtonForLooking = false;
            Screen.lockCursor = true;
        }

        

        mouselookSpeed = lanroLia_XML.mouseLookSpeed;

        // In VR this large divisor ends the release glide on the next frame.
        if (lanroLia_CameraManager.IsVRModeActiv)
            mouselookSmoothingSpeed = 1000;
        else
            mouselookSmoothingSpeed = lanroLia_XML.mouseLookSmoothingSpeed;

        // This mode slows mouselook to 35% and raises the smoothing divisor by 20%.
        if(lanroLia_CameraManager.forceSpecificCardboardMode == lanroLia_CameraManager.cardboardModes.monoNoGyroRot)
        {
            mouselookSpeed = mouselookSpeed * 0.35f;
            mouselookSmoothingSpeed = mouselookSmoothingSpeed * 1.2f;
        }
    }

    public void initRotation()
    {
        rotationX = 0.0f;
        rotationY = 0.0f;
        if (camMan == null)
        {
            camMan = GetComponent<lanroLia_CameraManager>();
        }

        camMan.recenter();
    }



    void Update()
    {
        // Toggles gravity only in realtime locations; this needs the scene manager found in Start.
        if (Input.GetButtonDown("EnableGravity") && scene.getCurrentLocationType()==LocationType.realtime)
        {
            enableGravity = !enableGravity;
        }
    }

    private void LateUpdate()
	{
		// Update rotation
		cameraMovement();
    }

    public void resetRotationValues()
    {
        lastDistanceX = 0;
        lastDistanceY = 0;
        rotationX = 0.0f;
        rotationY = 0.0f;
        distanceX = 0;
        distanceY = 0;
        clickPosition = Vector3.zero;
    }

 	private void cameraMovement()
    {

        if (enableRotation)
        {
            updateRotation = false;
            rotationY = 0;
            rotationX = 0;

            // Combine keyboard and mouse input

            // Keyboard

            float axis = 0.0f;

            // Holding LeftControl suppresses keyboard rotation.
            if (!Input.GetKey(KeyCode.LeftControl))
                axis += Input.GetAxis("Rotate") * rotationSpeed * Time.deltaTime;

            if (axis != 0.0f)
            {
                rotationX += axis;
                updateRotation = true;
            }

            // Mouse
            KeyCode buttonChange = KeyCode.Mouse0;

            if(!useLeftMouseButtonForLooking)
                buttonChange = KeyCode.Mouse1;


            float mouselookSpeed = this.mouselookSpeed;

            if (Input.GetKey(buttonChange) && mouselookSpeed != 0.0f)
            {



                // Mouselook only gets applied when the mouse is down

                if (Input.GetKeyDown(buttonChange))
                {
                    clickPosition = Input.mousePosition;
                }

                // Turn speed grows with the cursor's distance from where the button went down.
                // Example: 200 px to the right gives distanceX 2, so with mouselookSpeed 100 and a
                // 0.02 s frame, yaw grows by 4 degrees that frame.
                distanceX = (Input.mousePosition.x - clickPosition.x) / 100.0f;
                rotationX += distanceX * mouselookSpeed * Time.deltaTime;


                if (!mouselookOnlyAffectsYaw)
                {
                    distanceY = (Input.mousePosition.y - clickPosition.y) / 100.0f;
                    rotationY += distanceY * mouselookSpeed * Time.deltaTime;

                }
                mouseLookIndex = 0;
                lastDistanceX = distanceX;
                lastDistanceY = distanceY;
                updateRotation = true;

            }
            else if (distanceX != 0.0f || distanceY != 0.0f)
            {
                // Mouselook smoothing
                distanceX = distanceX / mouselookSmoothingSpeed;
                distanceY = distanceY / mouselookSmoothingSpeed;

                // After release, the last drag distance is divided by mouselookSmoothingSpeed
                // every frame and snapped to zero at 0.01. Example: with a divisor of 2, the
                // distance goes 2, 1, 0.5 and so on until the snap ends the glide.
                if (Mathf.Abs(distanceX) <= 0.01f)
                {
                    distanceX = 0.0f;
                }

                if (Mathf.Abs(distanceY) <= 0.01f)
                {
                    distanceY = 0.0f;
                }

                rotationX += distanceX * mouselookSpeed * Time.deltaTime;
                rotationY += distanceY * mouselookSpeed * Time.deltaTime;
                updateRotation = true;
            }
            if (!mouselookOnlyAffectsYaw)
            {
                // Stick pitch is added unless only yaw is allowed, and in that case updateRotation
                // is set on every frame.
                float distanceT = Input.GetAxis("Vertical2") * mouselookSpeed * Time.deltaTime;
                rotationY += distanceT;
                updateRotation = true;
            }

            if (updateRotation)
            {
                // Pitch turns around the local X axis and yaw around world Y, so yaw never tilts
                // the horizon.
                transform.Rotate(-rotationY, 0, 0,Space.Self);
                transform.Rotate(0,rotationX,0,Space.World);
                Vector3 temp = transform.rotation.eulerAngles;
                // Euler x runs from 0 to 360, and positive values look down. Pitch is clamped to
                // 80 down and 80 up (280): 250 becomes 280 and 120 becomes 80. Roll is then
                // zeroed.
                if (temp.x < 280f && temp.x > 180f)
                {
                    temp.x = 280f;
                }
                else if (temp.x > 80f && temp.x < 180f)
                {
                    temp.x = 80f;
                }
                temp.z = 0f;
                transform.rotation = Quaternion.Euler(temp);
            }
                
        }


        // speed already includes deltaTime, so all movement terms are per-frame distances.
        float speed = movementSpeed * Time.deltaTime * (Input.GetButton("Sprint") ? sprintMultiplier : 1.0f);


        float currentForward = speed * Input.GetAxisRaw("Vertical");
        float currentRight = speed * Input.GetAxisRaw("Horizontal");

        float currentVert = 0.0f;

        if (lanroLia_XML.mouseInputActivate)
        {
            float xMo = Mathf.Abs( Input.GetAxis("Mouse X"));
            float yMo = Mathf.Abs(Input.GetAxis("Mouse Y"));


            
             float maxSpeed = 0;
            if (xMo >= yMo)
            {
                maxSpeed = xMo;
            }
            else
            {
                maxSpeed = yMo;
            }


            if(maxSpeed<= lanroLia_XML.mouseInputMaxSpeed)
            {
                // Mouse mode replaces keyboard forward input with the larger absolute mouse axis,
                // capped at mouseInputMaxSpeed and scaled by mouseInputAcceleration, with no
                // deltaTime factor.
                currentForward = (maxSpeed * lanroLia_XML.mouseInputAcceleration);
            }
            else
            {
                currentForward = (lanroLia_XML.mouseInputMaxSpeed* lanroLia_XML.mouseInputAcceleration);
            }

            Debug.Log("Mouse Speed: " + maxSpeed +"CURRENTFORWARD: "+currentForward+"MAXSPEED "+lanroLia_XML.mouseInputMaxSpeed + "ACCE "+ lanroLia_XML.mouseInputAcceleration);
        }

        currentVert += Input.GetAxis("FlyVertical")*speed;

        if(Controller == null)
        {
            Controller = GetComponent<CharacterController>();
        }

        if (Controller.isGrounded || !enableGravity)
        {
            // Example: with gravity at -9.81 and GravityModifier at 0.379, the base step is about
            // -0.0074, and the same amount is added each second while airborne.
            FallSpeed = Physics.gravity.y*(GravityModifier*0.002f);
        }
        else
        {
            FallSpeed +=  Physics.gravity.y * (GravityModifier * 0.002f)   * Time.deltaTime;
        }

        if (enableGravity)
        {
            currentVert += FallSpeed * Time.deltaTime;
        }
        // If ForwardDirection is pitched, forward motion also gains a vertical part on top of the
        // fly and gravity term.
        Vector3 motion = currentForward * useForwardDirectionFromOtherObject.forward + currentRight * useForwardDirectionFromOtherObject.right;
        motion.y += currentVert;
        if(enableMovement)
        {
        Controller.Move(motion);
        }
    }
}
