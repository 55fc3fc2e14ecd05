/*
 * Turns a scene object into a clickable hotspot that, when executed, can play a sound and then
 * asks the scene manager to load another location. That location is either a realtime 3D location
 * or a panorama chosen by material id. init wraps the object in a new parent that faces the
 * Player-tagged object and configures the sibling panel button's visibility, alpha and mode. It
 * may also spawn a scaled text label and an edit-mode icon changer. Update keeps the label turned
 * toward the user and shows or hides temporary hotspots inside a movie time window. Custom events
 * are raised through OnBtnEvents on load and on click, and crosshair enter and leave fade the
 * label of hover-only spots.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public class lanroLia_Hotspot : lanroLia_Execute, lanroLia_ObservableCustomEvent, lanroLia_iSpot, lanroLia_Observable {
	
    // load new pano
	public bool loadsNewPano = false;
	public string panoMaterialIdToLoad;
	public string panoRealtimeLocation;
	/// <summary>
	/// Set in Start to true exactly when panoRealtimeLocation is non-empty; it picks which load
	/// branch Command takes.
	/// </summary>
	bool isRealtime3D = false;
	/// <summary>
	/// Only used for realtime 3D loads, where Command always sets overwriteStartPosition to true.
	/// </summary>
	public Vector3 startPosition;
	public Vector3 startRotation;
	/// <summary>
	/// When false, calculateCustomRotation returns identity and the load info carries
	/// overwriteStartRotation false.
	/// </summary>
	public bool useCustomStartRotation = false;

    // visibility
	public IconVisiblity visibility;

    // sound
	public bool playsSound;
	public AudioClip soundToPlay;

    // text
	public GameObject textPrefab;
	public bool tourHotspot;
	/// <summary>
	/// Parent object created by init; Start treats a non-null value as proof that init already ran,
	/// so init is not repeated and no second parent or event subscription is made.
	/// </summary>
	GameObject tmp;
	/// <summary>
	/// Found in init; Update turns the label toward its position, so init must have run before the
	/// first Update.
	/// </summary>
	lanroLia_UserMovement fc;

    // meta
	public float startTime;
	/// <summary>
	/// Together with startTime, this is the movie time window for a temporary hotspot, compared
	/// against MovieComponent.GetTime() each frame.
	/// </summary>
	public float endTime;
	public bool temporaryHotspot;
	
    /// <summary>
    /// Temporary hotspot phase: 0 is before the window and hidden, 1 is shown inside the window, 2
    /// is hidden after endTime. The Hidden setter is only called on a transition.
    /// </summary>
    int state = 0;
	lanroLia_SceneManager scene;
	private Renderer hotSpotIcon;
	private TextMesh textMesh;

	 
    public Material customMaterial;
    public lanroLia_HotSpotInfo.IconType iconType = lanroLia_HotSpotInfo.IconType.rotation;
    public float buttonDistance;

    
    /// <summary>
    /// Instantiated label object, parented to tmp; updateTextRatio rescales it and FadeText looks
    /// up its text and pane through it.
    /// </summary>
    GameObject k;

    /// <summary>
    /// localScale.x at which the label gets ratio 1. For example, a scale of 0.355868 gives ratio
    /// 2, so the label sits 2 units below and is scaled by 2.
    /// </summary>
    public float defaultScale = 0.177934f;

    lanroLia_SceneManager pm;
    lanroLia_CameraManager mpc;

    public int realtime3DChapter;

    public string hotSpotID;

    #region Hotspot editor
    public bool isInEditMode;
    Transform iconChange;
    public GameObject iconChangerPrefab;
    #endregion

    // New disabling of hotspots

    bool execute = true;

    // CustomEvents

    public List<lanroLia_CustomEvent> allCustomEvents;

    // GlobalIDHandling

    int id;
    #region MVVM-Patten


    /// <summary>
    /// Command invokes this directly, so it relies on init having subscribed the global handler
    /// first.
    /// </summary>
    public event OnBtnEvents OnBtnEvents;


    /// <summary>
    /// Setting Hidden toggles collider, icon renderer and label together, so a hidden spot cannot
    /// be hit by the ray either; it requires hotSpotIcon to be set, and the label is toggled only
    /// when a textMesh exists, which init creates only when a textPrefab exists.
    /// </summary>
    private bool Hidden
    {
        get
        {
            return !this.hotSpotIcon.enabled;
        }
        set
        {
            GetComponent<Collider>().enabled = !value;
            this.hotSpotIcon.enabled = !value;
            if (this.textMesh != null)
                this.textMesh.gameObject.SetActive(!value);
        }
    }

	#endregion

    public int GlobalSpotID
    {
        get
        {
            return this.id;
        }

        set
        {
            this.id = value;
        }
    }


	// Use this for initialization
	void Start () {
		if (tmp == null) {
			init();
        }
        this.pm = (lanroLia_SceneManager)GameObject.FindObjectOfType(typeof(lanroLia_SceneManager));
        mpc = FindObjectOfType<lanroLia_CameraManager>();
        
        if(panoRealtimeLocation != null && panoRealtimeLocation.Length > 0) {
            this.isRealtime3D = true;
        }
        else {
            this.isRealtime3D = false;
        }

    }

	// Update is called once per frame
	void Update () {
        
        // Only spots that have both a custom material and a label turn the label toward the user
        // each frame.
        if(this.customMaterial != null && this.textMesh != null) {
            this.textMesh.transform.LookAt(fc.transform.position);
        }
        if (this.temporaryHotspot == false) {
			return;
        }
		else
		{
			float time = this.scene.MovieComponent.GetTime();
			// Trace with startTime 5 and endTime 10: at t=5 state goes 0→1 and the spot shows. At
			// t=10 it stays shown; at t=10.5 state goes 1→2 and it hides. Seeking back to t=8 goes
			// 2→1 and shows it again. Seeking to t=3 resets to 0 and hides it, so the window can
			// replay.
			if (time >= startTime) {
				if (this.state == 0) {
					this.Hidden = false;
					state += 1;
				} else if (this.state == 1 && time > endTime) {
					this.Hidden = true;
					state += 1;
				} else if (this.state == 2 && time <= endTime) {
					this.state = 1;
					this.Hidden = false;
				}
			} else {
				if (state > 0) {
					state = 0;
					Hidden  = true;

				}
			}
		}
	}

	/// <summary>
	/// The handler is subscribed before onLoad is raised, so load-bound custom events reach the
	/// global handler; this also makes init a precondition for Command.
	/// </summary>
	public void init()
	{
        // subsribe to the global custom event ehandler
        this.OnBtnEvents += new OnBtnEvents(lanroLia_GlobalCustomEventScript.Instance.OnBtnEventReceived);

        // Activate any custom events registered to the load event of the hotspot.
        this.OnBtnEvents(this, lanroLia_CustomEvent.EventType.onLoad);

		// Get needed components
		this.scene = (lanroLia_SceneManager)GameObject.FindObjectOfType (typeof(lanroLia_SceneManager));
		this.fc = (lanroLia_UserMovement)GameObject.FindObjectOfType (typeof(lanroLia_UserMovement));

		// Creating Parents
		tmp = new GameObject ();
        // Hidden reads and writes this renderer, so nothing may toggle Hidden before this
        // assignment.
        this.hotSpotIcon = this.GetComponentInChildren<Renderer> ();
		tmp.name = "Hotspot " + this.hotSpotID;
		tmp.transform.position = transform.position;
		// From here the hotspot is a child of tmp, so the LookAt on tmp below orients both the
		// icon and the label.
		transform.parent = tmp.transform;

		// creating hot spot editing stuff

		if (this.iconChangerPrefab != null) {
			this.iconChange = (GameObject.Instantiate(this.iconChangerPrefab) as GameObject).transform;
			this.iconChange.parent = this.transform;
			// The changer starts offset, scaled to zero and inactive. It is handed to
			// lanroLia_HotspotEdit, and in edit mode the crosshair handlers scale it to 0.75 or
			// back to 0.
			this.iconChange.localPosition = new Vector3(-7, 1, -7);
			this.iconChange.localScale = new Vector3(0, 0, 0);
            this.iconChange.localRotation = Quaternion.identity;
            this.GetComponent<lanroLia_HotspotEdit>().iconChanger = this.iconChange.gameObject;
            this.iconChange.gameObject.SetActive(false);
        }

        // End creating from hotspot editing stuff

        // Directing towards player
        tmp.transform.LookAt (GameObject.FindGameObjectWithTag ("Player").transform.position);

		// Implementing lanroLia_ButtonEffect to hotspot
		this.GetComponent<lanroLia_PanelButton>().Visiblity = this.visibility;
        this.GetComponent<lanroLia_PanelButton>().MaxAlpha = lanroLia_XML.maxAlphaOfHotspots;

        // Add text to UI element
		if (textPrefab != null) {
			
			k = (GameObject.Instantiate(textPrefab) as GameObject);
			k.transform.parent = tmp.transform;
			
            // Same formula as updateTextRatio; the scale of -ratio, ratio, -ratio is equal to
            // scaling by ratio and turning the label 180 degrees about Y.
            float ratio = this.transform.localScale.x / this.defaultScale;
            k.transform.localPosition = new Vector3(0, -1 * ratio , 0);
			k.transform.localRotation = Quaternion.identity;
			k.transform.localScale = new Vector3(-1 * ratio, 1 * ratio, -1 * ratio);
			textMesh = k.GetComponent<TextMesh>();
			// The TextMesh may sit on the prefab root or on a child.
			if(textMesh == null) {
				textMesh = k.GetComponentInChildren<TextMesh> ();
			}
            textMesh.text = this.hotSpotID;

            // Hidden and hover-only spots start with a transparent label background; FadeText
            // raises its alpha on hover.
            if(this.visibility == IconVisiblity.Hidden || this.visibility == IconVisiblity.OnHover) {
               textMesh.GetComponent<lanroLia_TextBG>().setTransparency(0);
            }
        }
        
        // The icon type chooses the button mode; the custom-material check is reached only when
        // iconType is none of the three listed types.
        if(this.iconType == lanroLia_HotSpotInfo.IconType.rotation) {
            GetComponent<lanroLia_PanelButton>().buttonMode = lanroLia_PanelButton.buttonModes.rotate;
        }
        else if (this.iconType == lanroLia_HotSpotInfo.IconType.fade) {
            GetComponent<lanroLia_PanelButton>().buttonMode = lanroLia_PanelButton.buttonModes.alphaFade;
        }
        else if (this.iconType == lanroLia_HotSpotInfo.IconType.solid) {
            GetComponent<lanroLia_PanelButton>().buttonMode = lanroLia_PanelButton.buttonModes.solid;
        }
        else if (this.customMaterial != null) {
            GetComponent<lanroLia_PanelButton>().buttonMode = lanroLia_PanelButton.buttonModes.alphaFade;
        }
        else {
            GetComponent<lanroLia_PanelButton>().buttonMode = lanroLia_PanelButton.buttonModes.rotate;
        }

        
        
		// Show and hide hotspot:
		if (this.customMaterial != null) {
			this.GetComponentInChildren<Renderer>().material = this.customMaterial;
		}

		// Temporary Hotspot
		if (this.temporaryHotspot) {
            // A temporary spot starts hidden and unclickable until Update sees the movie time
            // reach startTime.
            this.hotSpotIcon = this.GetComponentInChildren<Renderer>();
            this.Hidden = true;
		}
    }

    /// <summary>
    /// Method gets called to adjust the text to the scale of the size of the hotspot sphere.
    /// </summary>
    public void updateTextRatio() {
        // Call after changing the hotspot's localScale; does nothing when no label was created.
        float ratio = this.transform.localScale.x / this.defaultScale;
        if (k != null) {
            k.transform.localScale = new Vector3(-1 * ratio, 1 * ratio, -1 * ratio);
            k.transform.localPosition = new Vector3(0, -1 * ratio, 0);
        }
        
    }

    /// <summary>
    /// onClick is raised even when execution is disabled; only the sound and location load depend
    /// on execute.
    /// </summary>
    public override void Command()
	{
        // Bascially an extansion to the current button commands.
        // Named Commands to push custom events for alignment and other functionalities, not least load event
        this.OnBtnEvents(this, lanroLia_CustomEvent.EventType.onClick);

        // execute hotspot
        Debug.Log("Hotspot execution");
        // In VR, loading is switched off on the panel button here and switched back on in
        // OnTriggerEnter.
        if (mpc.isVRModeActiv())
        {
            this.GetComponent<lanroLia_PanelButton>().allowLoading(false);
        }
        if (this.execute) {
            if (this.playsSound && this.soundToPlay != null) {
                if (this.GetComponent<AudioSource>() == null)
                    this.gameObject.AddComponent<AudioSource>();
                this.GetComponent<AudioSource>().GetComponent<AudioSource>().clip = soundToPlay;
                this.GetComponent<AudioSource>().Play();
            }
            if (this.isRealtime3D) {
                lanroLia_SceneManager.LocationChangeInfo info = new lanroLia_SceneManager.LocationChangeInfo(this.panoRealtimeLocation);
                info.overwriteStartPosition = true;
                info.customStartPosition = startPosition;

                info.overwriteStartRotation = this.useCustomStartRotation;
                info.customStartRotation = this.calculateCustomRotation();
                info.realtime3DChapter = realtime3DChapter;
                // The collider is turned off before the load so the ray cannot trigger the spot
                // again; isInteractive can turn it back on.
                this.GetComponent<Collider>().enabled = false;
                scene.LoadNewLocation(info);
            }
            else {
                lanroLia_SceneManager.LocationChangeInfo info = new lanroLia_SceneManager.LocationChangeInfo(this.panoMaterialIdToLoad);
                info.overwriteStartRotation = this.useCustomStartRotation;
                info.customStartRotation = this.calculateCustomRotation();
                info.realtime3DChapter = realtime3DChapter;
                this.GetComponent<Collider>().enabled = false;
                scene.LoadNewLocation(info);
            }
                
        }

    }

	public override void AttentionGained()
	{
		// This method is called on hover
	}

    /// <summary>
    /// In VR the X angle is zeroed in the startRotation field itself, so it stays zero for later
    /// calls. For example, (20, 90, 0) becomes (0, 90, 0), giving a yaw-only start rotation.
    /// </summary>
    private Quaternion calculateCustomRotation()
    {
        if (this.useCustomStartRotation)
        {
            if (mpc.isVRModeActiv())
            {
                this.startRotation.x = 0;
            }
                
            return Quaternion.Euler(this.startRotation);
        }
        else
        {
            return Quaternion.identity;
        }
    }

    public override void OnCrosshairIncoming()
    {
        if (!isInEditMode)
        {
            if (visibility == IconVisiblity.OnHover)
            {
                this.hotSpotIcon.enabled = true;
                // Stopping by name cancels a running fade before the opposite one starts, so two
                // fades never change the colors at once.
                StopCoroutine("FadeText");
                StartCoroutine("FadeText", true);
            }
        }
        else if (iconChange != null)
        {
            iconChange.localScale = new Vector3(.75f, 0.75f, .75f);
        }
    }
    
    public override void OnCrosshairLeaving()
    {
        if (!isInEditMode)
        {
            if (visibility == IconVisiblity.OnHover)
            {
                StopCoroutine("FadeText");
                StartCoroutine("FadeText",false);
            }
		}
		else if (iconChange != null)
		{
			iconChange.localScale = new Vector3(0, 0, 0);
		}
	}

	/// <summary>
	/// Steps alpha from 0 to 1, or from 1 to 0, over about 0.25 seconds, with the pane capped at
	/// 0.6 times the text alpha. At 60 fps, i grows by about 0.067 per frame, so the fade takes
	/// roughly 15 frames.
	/// </summary>
	IEnumerator FadeText(bool fadeIn)
	{
		if (textMesh != null) {
            TextMesh tm = k.GetComponentInChildren<lanroLia_TextBG>().TextMesh;
            Transform plane = k.GetComponentInChildren<lanroLia_TextBG>().pane;
            
            Renderer planeRen = plane.gameObject.GetComponent<Renderer>();

            Debug.Log("planeRen: " + plane.name + " renderer " + planeRen.material.name);

            // Transparent

			var cTM = tm.color;
			var cPl = planeRen.material.color;
            float initA = 0.6f;
            for (float i = 0; i <= 1; i += Time.deltaTime / 0.25f)
            {
				float progress = i;
				if (!fadeIn)
					progress = 1 - i;

                cTM.a = progress;
                cPl.a = progress * initA;
                
                tm.color = cTM;
                planeRen.material.color = cPl;
                yield return null;
            }
			// The last loop step can leave alpha slightly above zero, so a fade-out ends by
			// setting both alphas to exactly 0.
			if (!fadeIn) {
				cTM.a = 0;
				cPl.a = 0;
				tm.color = cTM;
				planeRen.material.color = cPl;
			}

		}
    }

    /// <summary>
    /// Entering a trigger re-allows loading in VR after Command switched it off.
    /// </summary>
    private void OnTriggerEnter()
    {
        if (mpc.isVRModeActiv())
        {
            this.GetComponent<lanroLia_PanelButton>().allowLoading(true);
        }
    }

    #region Interfaces_CustomEvents

    public List<lanroLia_CustomEvent> getAllCustomEvents()
    {
        return this.allCustomEvents;
    }
    #endregion
    #region Interfaces_CustomizableAndExecutionable



    /// <summary>
    /// This gates only the sound and the location load in Command; the onClick custom event still
    /// fires.
    /// </summary>
    public void enableExecution(bool enable)
    {
        this.execute = enable;
    }

	public void isInteractive (bool enable)
	{
		this.GetComponent<Collider>().enabled = enable;
    }

    /// <summary>
    /// Only Hidden turns the icon off; the collider is left unchanged, so a hidden spot set this
    /// way can still be hit.
    /// </summary>
    public void changeVisibility(IconVisiblity visibility)
    {
        this.visibility = visibility;
        this.hotSpotIcon.enabled = visibility != IconVisiblity.Hidden;
        this.GetComponent<lanroLia_PanelButton>().Visiblity = visibility;
    }

    public void setText(string text, string addInfo = "")
    {
        if (this.textMesh != null)
            this.textMesh.text = text;
    }

    public void executeSpot()
    {
        Command();
    }

    public void ExecuteSpot()
    {
    }

    public void changeIcon(string iconName)
    {
        // An empty name leaves the current material unchanged.
        if (iconName != string.Empty)
        {
            this.customMaterial = lanroLia_SceneManager.Instance.getIcon(iconName);
            this.GetComponentInChildren<Renderer>().material = this.customMaterial;
        }
    }
    #endregion
}
