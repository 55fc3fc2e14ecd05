/*
 * Runs an editor mode for the tour. Turning it on switches live networking off, backs up the tour
 * and places marker objects for the start view and for each hotspot that leads to the current
 * location. Turning it off destroys those markers and restores the previous network state. The
 * mode can be toggled with Ctrl+E, with a repeated-press combo counted in Update, or with
 * ToggleEditorMode. In quintuple-click mode the first activation opens a password panel instead,
 * and the password callback unlocks and enables the mode. The flag is static, so other components
 * read it through EditorMode, and Start must have filled the helper references before the setter
 * is used.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class LANROLIA_Editor : lanroLia_iInputPanelActivator {

	#region HotspotPositioning

	private bool one_click;

	private float timerForDoubleClick;

	#endregion 

	public GameObject EditorMarker;

	/// <summary>
	/// Static, so the crosshair and other classes can read the mode through EditorMode without
	/// holding a reference to this component.
	/// </summary>
	private static bool editorMode;

	public UnityEvent OnEditModeChanged;

	private lanroLia_HotspotFactory hotspotFactory;

    private lanroLia_XML xml;

    public static bool EditorMode {
		get {
			return editorMode;
		}
	}

	private static LANROLIA_Editor instance;

	/// <summary>
	/// Awake assigns the instance; the scene search only runs while it is still null, for example
	/// when accessed before Awake.
	/// </summary>
	public static LANROLIA_Editor Instance {
		get {
			if (instance == null) {
				instance = FindObjectOfType<LANROLIA_Editor>();
			}

			return instance;
		}
	}

	/// <summary>
	/// if false there is no need to check for editormode activiation keycombo which speeds up the programm a little bit if used in another systems context
	/// </summary>
	public bool AllowedToCheckForEditorCombo {
		get;
		set;
	}
	#region EditorMode

	/// <summary>
	/// Static and never reset, so after one correct password, later combo toggles skip the panel.
	/// </summary>
	private static bool unlockedByPassword;

	public UnityEvent eventForOneTimeClickGearVRButton;

	public bool CurrentEditorMode {
		get {
			return editorMode;
		}
		set {
			// While not unlocked in quintuple-click mode, the setter only opens the password panel
			// and leaves the mode unchanged.
			if(lanroLia_XML.currentActivateEditorMode == lanroLia_XML.activateEditorMode.quintupleClick) {
				if(!unlockedByPassword) {
					activateButton();
					return;
				}
				else {

					maxTimesActivateCount = 2;
				}
			}

			editorMode = value;
			if (EditorMarker != null) {
                EditorMarker.SetActive(editorMode);
            }

			if (!editorMode)
            {
                registrationProcess.resetAllTimerDependendValues();
            }
			else
            {
                lanroLia_RegistrationProcess.brandingTime = 2.0f;
                branding.manuallyStartFadingOutAfterTime();
            }

			// Saves isLife on entry so that exit can restore it. Example: with isLife true,
			// entering sets lastIsLife true and isLife false, and leaving sets isLife back to
			// true.
			if (editorMode) {
				lastIsLife = lanroLia_NetworkManager.isLife;
			}
			lanroLia_NetworkManager.isLife = editorMode ? false : lastIsLife;
			// disableNotificationOnce suppresses exactly one notification and is cleared on the
			// next line, whether or not it was used.
			if (!disableNotificationOnce) {
				lanroLia_Notification.Info("Editor Mode: " + (editorMode ? "On" : "Off"));
			}
            disableNotificationOnce = false;

            if (editorMode) { //the xml is empty if in editor mode, so save it because we might create Hotspots
				FindObjectOfType<lanroLia_XML>().BackupTour();
                spawnHelperObjects();
                lanroLia_NetToolReddot.Instance.destroyLocal();
			}
			else {
				destroyHelperObjects();
			}







            // Fires after the helpers are spawned or destroyed, so listeners see the final state.
            OnEditModeChanged.Invoke();

		}

	}
    /// <summary>
    /// Rebuilds the helpers and branding state without changing editorMode.
    /// </summary>
    public void resetEditorObjects()
    {
        destroyHelperObjects();
        registrationProcess.resetAllTimerDependendValues();
        lanroLia_RegistrationProcess.brandingTime = 2.0f;
        branding.manuallyStartFadingOutAfterTime();
        // isLife is only saved while it is still true, so the false forced by editor mode never
        // overwrites the remembered value.
        if (editorMode && lanroLia_NetworkManager.isLife) {
            lastIsLife = lanroLia_NetworkManager.isLife;
        }
        lanroLia_NetworkManager.isLife = editorMode ? false : lastIsLife;
        if (editorMode) {
            spawnHelperObjects();
        }
    }

    public void respawnHelperObjects() {
        destroyHelperObjects();
        spawnHelperObjects();
    }

    /// <summary>
    /// Number of presses the combo needs. Start sets it to 2 for double click and 10 for quintuple
    /// click, and it drops to 2 once the password is accepted.
    /// </summary>
    public static int maxTimesActivateCount = 2;

	private float delay = 0.2f;

	/// <summary>
	/// Every edit function leaves edit mode before the markers are destroyed. The list must already
	/// exist, which Start guarantees.
	/// </summary>
	private void destroyHelperObjects() {
		foreach (lanroLia_EditFunction editFunction in FindObjectsOfType<lanroLia_EditFunction>()) {
			editFunction.exitEditMode();
		}

		foreach (GameObject go in editorObjects) {
			Destroy(go);
		}

		editorObjects.Clear();
    }

	/// <summary>
	/// spawns the helper objects, i.e. marker for the hot spots and the start position. This should only happen if editor mode is enabeled.
	/// </summary>
	private void spawnHelperObjects() {
        if (editorObjects == null) {
            editorObjects = new List<GameObject>();
        }

        // The start-view marker joins the hotspot factory's fade list and is tracked for later
        // destruction.
        GameObject g = Instantiate(startRotationView);
        hotspotFactory.addCustomSpotAfterwardsToFadeList(g);

        editorObjects.Add(g);

        // One rotation marker is spawned for each hotspot whose target is the current location.
        var dict = 


        FindObjectOfType<lanroLia_XML>().getAllHotspotTargetInfoThatLeadTo(FindObjectOfType<lanroLia_SceneManager>().getCurrentLocationId());

        foreach (var hinfo in dict) {

            GameObject gh = Instantiate(hotspotTargetRotation);

            float pan = hinfo.targetPan;
            float tilt = -hinfo.targetTilt;

            Vector3 position;

            // Tilt is negated before the marker is placed on a sphere of radius 19.75 around the
            // origin.
            lanroLia_Tools.SphericalToCartesian(19.75f, pan, tilt, out position);

            gh.transform.position = position;

            lanroLia_HotspotTargetRotationEdit st = gh.GetComponent<lanroLia_HotspotTargetRotationEdit>();
            st.sourceId = hinfo.sourceLocationId;
            st.locationName = xml.getTitleByID(hinfo.sourceLocationId);
            st.hotspotIndex = hinfo.hotspotIndex;
            editorObjects.Add(gh);
        }



        // Edit functions are told to enter edit mode only after all markers exist.
        foreach (lanroLia_EditFunction editFunction in FindObjectsOfType<lanroLia_EditFunction>()) {
			editFunction.enterEditMode();
		}
	}


	#endregion
	/// <summary>
	/// Chooses the help panel and the camera transform used for CameraRotation: the centre camera
	/// in VR, the crosshair parent otherwise. Activation modes other than the two handled here keep
	/// the current press count.
	/// </summary>
	private void Start() {
        panelControlOfInputPanel = FindObjectOfType<lanroLia_InputPanelCustomizer>().GetComponent <lanroLia_PanelControl>();
        inputManager = FindObjectOfType<lanroLia_InputManager>();

		if (FindObjectOfType<lanroLia_CameraManager>().isVRModeActiv()) {
			currentEditorHelp = oculusEditorHelp;
		}
		else {
			currentEditorHelp = noculusEditorHelp;
		}

        xml = FindObjectOfType<lanroLia_XML>();

        registrationProcess = FindObjectOfType<lanroLia_RegistrationProcess>();
		currentEditorHelp.SetActive(false);
		if (lanroLia_CameraManager.IsVRModeActiv) {
			t_camera = FindObjectOfType<lanroLia_CameraManager>().CenterCamera.transform;
		}
		else {
			t_camera = FindObjectOfType<lanroLia_CameraManager>().monoCrosshairParent; // mono
		}

		editorObjects = new List<GameObject>();
		if(lanroLia_XML.currentActivateEditorMode == lanroLia_XML.activateEditorMode.doubleClick) {
			maxTimesActivateCount = 2;
		}
		else if (lanroLia_XML.currentActivateEditorMode == lanroLia_XML.activateEditorMode.quintupleClick) {
			maxTimesActivateCount = 10;
		}
	}

	/// <summary>
	/// Checks the editor mode key combo: repeated presses of space, the controller button or the submit trigger
	/// </summary>
	private void checkForEditorModeKeyCombo() {

		if (timesPressed > 0) {
			// The window grows at three times real time, so it expires about a third of a second
			// after the last press. At 60 fps that is about 20 frames, and each press restarts it.
			editorStartTimer += Time.deltaTime * 3.0f;
			if (editorStartTimer >= 1.0f) {
				timesPressed = 0;
			}
		}

		if (Input.GetKeyDown(KeyCode.Space) || OVRInput.GetDown(OVRInput.Button.One) || Input.GetAxisDown("TriggerSubmit")) {
			Debug.Log("Press Counter: " + timesPressed);
			timesPressed++;
			editorStartTimer = 0.0f;
		}

		// Spectator mode blocks the combo. In quintuple-click mode without the password, ten
		// presses open the password panel through the setter.
		if (timesPressed >= maxTimesActivateCount && !lanroLia_XML.spectatorMode) {
			CurrentEditorMode = !editorMode;
			editorStartTimer = 0.0f; 
			timesPressed = 0;
		}

	}








	public bool disableNotificationOnce = false;

	public GameObject noculusEditorHelp, oculusEditorHelp;

	public GameObject northCorrection;
	public GameObject startRotationView;
	public GameObject hotspotTargetRotation;

	private GameObject currentEditorHelp;

	#region calculateCamRotation

	private Transform t_camera;

	private List<GameObject> editorObjects;

	private bool lastIsLife;

	private lanroLia_RegistrationProcess registrationProcess;
	public lanroLia_Branding branding;
	private float editorStartTimer;
	private bool spacePressedOneTime;
	private lanroLia_PanelControl panelControlOfInputPanel;
	private lanroLia_InputManager inputManager;

	public Vector3 CameraRotation {
		get {
			return new Vector3(CalculateTilt(), CalculatePan(), CalculateZ());
		}
	}

	private float CalculatePan() {
		float normalYAngle = t_camera.transform.eulerAngles.y;
		// Works out to 90 minus the euler y angle: y=0 gives 90, y=90 gives 0 and y=180 gives -90.
		normalYAngle = ((normalYAngle - 360) * -1f) - 270;
		return normalYAngle;
	}

	private float CalculateTilt() {
		float normalXAngle = t_camera.transform.eulerAngles.x;
		// Turns euler x in [0,360) into a signed angle, positive when looking up: x=350 gives 10
		// and x=30 gives -30.
		if (normalXAngle >= 90) {
			normalXAngle = (normalXAngle - 360) * -1f;
		}
		else {
			normalXAngle = normalXAngle * -1f;
		}
		return normalXAngle;
	}

	private float CalculateZ() {
		float normalZAngle = t_camera.transform.eulerAngles.z;
		// Uses the same signed mapping as tilt, applied to roll.
		if (normalZAngle >= 90) {
			normalZAngle = (normalZAngle - 360) * -1f;
		}
		else {
			normalZAngle = normalZAngle * -1f;
		}
		return normalZAngle;
    }
	#endregion

	int timesPressed = 0;

	/// <summary>
	/// H toggles help only in editor mode. Ctrl+E always toggles, subject to the setter's password
	/// gate.
	/// </summary>
	private void Update() {
		if (editorMode) {
			if (Input.GetKeyDown(KeyCode.H)) {
				if (currentEditorHelp.activeSelf) {
					currentEditorHelp.SetActive(false);
				}
				else {
					currentEditorHelp.SetActive(true);
				}
			}
		}

			if (Input.GetKey(KeyCode.LeftControl) && Input.GetKeyDown(KeyCode.E)) {
			CurrentEditorMode = !editorMode;
		}

		if (AllowedToCheckForEditorCombo) {
			checkForEditorModeKeyCombo();
		} //If not allowed there is not need to call this method which speeds up the whole system if used within another system
	}

    private void Awake() {
		instance = this;


		hotspotFactory = FindObjectOfType<lanroLia_HotspotFactory>();
    }


    #region Callbacks

    /// <summary>
    /// Checks the trimmed input. unlockedByPassword must be set before CurrentEditorMode, or the
    /// setter would reopen the panel.
    /// </summary>
    public override bool receiveChangedInputContentAndCheckIfValid(int index, string content) {
		Debug.Log("Content received.");

		if (lanroLia_SceneManager.VerifyEditorPassword(content.Trim())) {

			if(lanroLia_XML.currentActivateEditorMode == lanroLia_XML.activateEditorMode.quintupleClick) {
				maxTimesActivateCount = 2;
			}

			unlockedByPassword = true;
			CurrentEditorMode = true;
			return true;
		}
		return false;
	}

	public override void inFadeOutCase() {

	}

	/// <summary>
	/// Opens the input panel with one empty field and registers this object to receive the entered
	/// content.
	/// </summary>
	public override void activateButton() {
		string[] labels = new string[] { "Please enter Editor password:" };
		string[] contents = new string[] { string.Empty };
		panelControlOfInputPanel.fadeIn();
		inputManager.init(labels, contents, this, lanroLia_InputManager.typeOfContent.normal, "Wrong Password");
	}

	public override void activateButton(string content) {

	}

	public void ToggleEditorMode() {
		CurrentEditorMode = !CurrentEditorMode;
	}

#endregion

}
