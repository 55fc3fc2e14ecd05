/*
 * Maps keyboard buttons and Oculus controller input to panorama navigation on the scene manager:
 * next and previous location, date up and down, a reset to the start location, and direct jumps
 * typed as digit sequences. Start finds the manager and schedules repeating timers, and Update
 * polls every input each frame. Thumbstick moves are throttled by a one-second pause between
 * switches, while button presses act immediately. Typed digits are buffered; once the countdown
 * lapses without a new digit, they are combined as "1_" plus the digits and loaded if the manager
 * knows that location.
 */
using UnityEngine;

public class lanroLia_LocationSelector : MonoBehaviour {

	lanroLia_SceneManager pano;

    /// <summary>
    /// Countdown for digit entry, lowered by 1 every 0.5 s by deacreasePressedTime; it keeps
    /// falling below zero between entries.
    /// </summary>
    float pressedTime = 0;

    /// <summary>
    /// Digits typed so far in the current entry; empty when no entry is pending.
    /// </summary>
    string keyPressed = string.Empty;

    /// <summary>
    /// The value pressedTime is reset to on each digit; with steps of 1 every 0.5 s, it reaches
    /// zero 0.5 to 1 s after the last digit, depending on where the timer tick falls.
    /// </summary>
    float timeToPressKeys = 2;

    int numberOfPanos;


    private float mousePressTime = 2;

    private int mouseSteps = 0;

    public lanroLia_PanelControl panelControlOfLocationMenu;
	// Use this for initialization
	void Start () {
        pano = FindObjectOfType<lanroLia_SceneManager>();
        // Both repeating timers start at once and run for the object's lifetime.
        InvokeRepeating("deacreasePressedTime", 0, 0.5f);
        numberOfPanos = FindObjectOfType<lanroLia_XML>().getLocationList().Length - 1;
        InvokeRepeating("decreaseMouseClickTime", 0, 0.2f);
    }

    void decreaseMouseClickTime()
    {
        mousePressTime -= 1;
    }

	float timeSinceLastSwitch = 0;
	/// <summary>
	/// Minimum seconds between thumbstick-driven switches, so holding a stick past 0.8 steps once
	/// per second.
	/// </summary>
	private float panoSwitchPause = 1f;
	// Update is called once per frame
	void Update () {
		// Counts up every frame and is reset by Next and Last from any input, so a button press
		// also delays the next thumbstick switch.
		timeSinceLastSwitch += Time.deltaTime;

		OVRInput.Controller curInputPrio = OVRInput.Controller.None;

        OVRInput.Controller bothRemotes = OVRInput.Controller.LTrackedRemote | OVRInput.Controller.RTrackedRemote;
        OVRInput.Controller bothTouch = OVRInput.Controller.Touch;

        // Any of these conditions fires Next. The touchpad counts only on release with x beyond
        // 0.8, and the thumbsticks count while held past 0.8, but only once timeSinceLastSwitch
        // reaches the pause.
        if (
            Input.GetButtonDown("NextPano") 
            || OVRInput.GetUp(OVRInput.Button.Two, OVRInput.Controller.Touch) //der leicht nach egal welcher Seite obere Schalter des Touch RIGHT
			|| OVRInput.GetUp(OVRInput.Button.DpadRight, OVRInput.Controller.Active)
			|| (OVRInput.GetUp(OVRInput.Button.PrimaryTouchpad, bothRemotes) && OVRInput.Get(OVRInput.Axis2D.PrimaryTouchpad, bothRemotes).x > 0.8f)
			|| (OVRInput.Get(OVRInput.Axis2D.PrimaryThumbstick, bothTouch).x > 0.8f && timeSinceLastSwitch >= panoSwitchPause)
			|| (OVRInput.Get(OVRInput.Axis2D.SecondaryThumbstick, bothTouch).x > 0.8f && timeSinceLastSwitch >= panoSwitchPause)
            )
        {
            pano.Next();
			timeSinceLastSwitch = 0;
        }
			
		// Mirrors the Next conditions with negative x to go to the previous location.
		if (
			Input.GetButtonDown("LastPano")
			|| OVRInput.GetUp(OVRInput.Button.Four, OVRInput.Controller.Touch) //der leicht nach EGAL WELCHER SEITE OBERE LINKE Schalter des Touch LEFT (Y)
			|| OVRInput.GetUp(OVRInput.Button.DpadLeft, OVRInput.Controller.Active)
			|| (OVRInput.GetUp(OVRInput.Button.PrimaryTouchpad, bothRemotes) && OVRInput.Get(OVRInput.Axis2D.PrimaryTouchpad, bothRemotes).x < -0.8f)
			|| (OVRInput.Get(OVRInput.Axis2D.PrimaryThumbstick, bothTouch).x < -0.8f && timeSinceLastSwitch >= panoSwitchPause)
			|| (OVRInput.Get(OVRInput.Axis2D.SecondaryThumbstick, bothTouch).x < -0.8f && timeSinceLastSwitch >= panoSwitchPause)
		)
        {
            pano.Last();
			timeSinceLastSwitch = 0;
        }
        // Date changes have no throttle and no thumbstick binding; they use the named buttons, the
        // up and down D-pad, or touchpad releases with y beyond 0.8.
        if (Input.GetButtonDown("DateUpPano")
            || OVRInput.GetUp(OVRInput.Button.DpadUp, OVRInput.Controller.Active)
			|| (OVRInput.GetUp(OVRInput.Button.PrimaryTouchpad, bothRemotes) && OVRInput.Get(OVRInput.Axis2D.PrimaryTouchpad, bothRemotes).y > 0.8f)
            )
        {
            pano.DateUp();
        }
        if (Input.GetButtonDown("DateDownPano")
            || OVRInput.GetUp(OVRInput.Button.DpadDown, OVRInput.Controller.Active)
			|| (OVRInput.GetUp(OVRInput.Button.PrimaryTouchpad, bothRemotes) && OVRInput.Get(OVRInput.Axis2D.PrimaryTouchpad, bothRemotes).y < -0.8f)
            )
        {
            pano.DateDown();
        }

        // X clears the list of auto-opened slideshows before loading the manager's start location.
        if (Input.GetKeyDown(KeyCode.X))
        {
            lanroLia_btnSlideshow.autoOpendSlideshows.Clear();
            pano.LoadNewLocation(lanroLia_SceneManager.Instance.startLocation);
        }

        // Commits a pending entry once the countdown has run out. Example: pressing 4 then 2
        // within the window gives "42", and a load is tried for "1_42". The buffer is cleared
        // first, so an unknown ID is dropped silently.
        if (pressedTime <= 0 && keyPressed != string.Empty)
        {
            string pressed = "1_" + keyPressed;
            keyPressed = string.Empty;
            if (pano.LocationExists(pressed))
            {
                loadPano(pressed);
            }
        }

        // Each digit key starts a new entry when the countdown has expired and otherwise appends
        // to the buffer; in both cases it restarts the countdown. The ten blocks differ only in
        // the digit.
        if (Input.GetKeyDown(KeyCode.Alpha1))
        {
            if (pressedTime <= 0)
            {
                keyPressed = "1";
                pressedTime = timeToPressKeys;
            }
            else
            {
                keyPressed += "1"; 
                pressedTime = timeToPressKeys;
            }
        }
        if (Input.GetKeyDown(KeyCode.Alpha2))
        {
            if (pressedTime <= 0)
            {
                keyPressed = "2";
                pressedTime = timeToPressKeys;
            }
            else
            {
                keyPressed += "2"; 
                pressedTime = timeToPressKeys;
            }
        }
        if (Input.GetKeyDown(KeyCode.Alpha3))
        {
            if (pressedTime <= 0)
            {
                keyPressed = "3";
                pressedTime = timeToPressKeys;
            }
            else
            {
                keyPressed += "3"; 
                pressedTime = timeToPressKeys;
            }
        }
        if (Input.GetKeyDown(KeyCode.Alpha4))
        {
            if (pressedTime <= 0)
            {
                keyPressed = "4";
                pressedTime = timeToPressKeys;
            }
            else
            {
                keyPressed += "4"; 
                pressedTime = timeToPressKeys;
            }
        }
        if (Input.GetKeyDown(KeyCode.Alpha5))
        {
            if (pressedTime <= 0)
            {
                keyPressed = "5";
                pressedTime = timeToPressKeys;
            }
            else
            {
                keyPressed += "5"; 
                pressedTime = timeToPressKeys;
            }
        }
        if (Input.GetKeyDown(KeyCode.Alpha6))
        {
            if (pressedTime <= 0)
            {
                keyPressed = "6";
                pressedTime = timeToPressKeys;
            }
            else
            {
                keyPressed += "6"; 
                pressedTime = timeToPressKeys;
            }
        }
        if (Input.GetKeyDown(KeyCode.Alpha7))
        {
            if (pressedTime <= 0)
            {
                keyPressed = "7";
                pressedTime = timeToPressKeys;
            }
            else
            {
                keyPressed += "7"; 
                pressedTime = timeToPressKeys;
            }
        }
        if (Input.GetKeyDown(KeyCode.Alpha8))
        {
            if (pressedTime <= 0)
            {
                keyPressed = "8";
                pressedTime = timeToPressKeys;
            }
            else
            {
                keyPressed += "8"; 
                pressedTime = timeToPressKeys;
            }
        }
        if (Input.GetKeyDown(KeyCode.Alpha9))
        {
            if (pressedTime <= 0)
            {
                keyPressed = "9";
                pressedTime = timeToPressKeys;
            }
            else
            {
                keyPressed += "9";
                pressedTime = timeToPressKeys;
            }
        }
        if (Input.GetKeyDown(KeyCode.Alpha0))
        {
            if (pressedTime <= 0)
            {
                keyPressed = "0";
                pressedTime = timeToPressKeys;
            }
            else
            {
                keyPressed += "0";
                pressedTime = timeToPressKeys;
            }
        }
    }

    
    void loadPano(string id)
    {
        pano.LoadNewLocation(id);
    }

    void deacreasePressedTime()
    {
        pressedTime--;
    }
}
