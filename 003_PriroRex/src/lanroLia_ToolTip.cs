using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Single tooltip that follows the crosshair and scales in and out; buttons register here to
/// receive helper-mode changes.
/// </summary>
public class lanroLia_ToolTip : MonoBehaviour {

	public GameObject Base;						// Tooltip object
	public Image background;
	public Text content;						// Text object
	public Text headline;

	private bool isActive = false;				// Tool Tipp visibility status
	private bool isHelperModeOn = false;
	private lanroLia_Crosshair crossHair;
	private lanroLia_PanelControlLocationMenuCustomizer locMenuCust;
	private lanroLia_CameraManager cameraManager;	// CameraManager checks if vr is activ

	public Transform crosshair;					// for referance of position
	public Transform noculusCrosshair;				// for referance of position
	 
	private bool vrActive;

	private List<lanroLia_ToolTippDependendButton> allToolTipDependendButtons = new List<lanroLia_ToolTippDependendButton> ();

	private void Awake() {

		crossHair = FindObjectOfType<lanroLia_Crosshair>();
		locMenuCust = FindObjectOfType<lanroLia_PanelControlLocationMenuCustomizer>();
		cameraManager = FindObjectOfType<lanroLia_CameraManager> ();

		// Parent choice is made once in Awake; switching VR mode later does not move the tooltip.
		if (cameraManager.mode == lanroLia_CameraManager.screenModes.RegularMode && lanroLia_CameraManager.IsVRModeActiv == false) {
			this.transform.SetParent (noculusCrosshair);
		} else {
			this.transform.SetParent (crosshair);
		}
	}

	/// <summary>
	/// Destroyed buttons compare equal to null in Unity, so they are collected first and removed
	/// afterwards, since the list cannot change while it is being iterated.
	/// </summary>
	private void deleteUnnecesaryToolTipps() {
		List<lanroLia_ToolTippDependendButton> toDelete = new List<lanroLia_ToolTippDependendButton> ();
		foreach (lanroLia_ToolTippDependendButton button in allToolTipDependendButtons) {
			if (button == null) {
				toDelete.Add (button);
			}
		}
		foreach (lanroLia_ToolTippDependendButton button in toDelete) {
			allToolTipDependendButtons.Remove (button);
		}
	}

	public void addToolTipButton(lanroLia_ToolTippDependendButton newButton) {
		if (!allToolTipDependendButtons.Contains (newButton)) {
			allToolTipDependendButtons.Add (newButton);
		}
		// A button registered while helper mode is on is switched on at once, which re-sends the
		// mode to every button.
		if (isHelperModeOn) {
			activateHelperMode(true);
		}
	}

	// Use this for initialization
	void Start () {
		// Starts hidden at zero scale, so the first FadeIn grows from 0.
		fadeOutInstant();
	}

	private void init() {
	}
	
	// Update is called once per frame
	void Update () {
	}

	public void activateHelperMode (bool active)
	{
		this.deleteUnnecesaryToolTipps ();
		isHelperModeOn = active;

		foreach (lanroLia_ToolTippDependendButton button in allToolTipDependendButtons) {
			button.activeHelperMode (active);
		}
	}


	///tool tipp methods
	public void activateToolTipp(string headline, string content){

		// The same headline while already shown is ignored, so a repeated hover does not restart
		// the fade.
		if (isActive && this.headline.text == headline)
			return;

		Debug.Log("Activated Tool Tipp");
		isActive = true;
		this.headline.text = headline;
		this.content.text = content;
		fadeIn();
	}
	
	/// <summary>
	/// Deactivates the tooltipp
	/// </summary>
	public void deactivateToolTipp(){
		Debug.Log("Deactivated Tool Tipp");
		isActive = false;
		fadeOut();
	}
	
	/// <summary>
	/// start the fade in coroutine
	/// </summary>
	private void fadeIn(){
		// Coroutines started by name can only be stopped by name; the opposite fade is stopped so
		// the two do not fight over the scale.
		StopCoroutine ("FadeOut");
		// 3.0 is the scale rate per second: from 0 it reaches 1 in about 0.33 s.
		StartCoroutine ("FadeIn", 3.0f);
	}


	/// <summary>
	/// start the fade out coroutine
	/// </summary>
	private void fadeOut(){
		StopCoroutine ("FadeIn");
		// The fade out waits about 0.8 s first (1 / 1.25) and then shrinks at 3 per second.
		StartCoroutine ("FadeOut", 3.0f);
	}

	private void fadeOutInstant (){
		Base.transform.localScale = new Vector3 (0, 0, 0);
		Base.gameObject.SetActive (false);
	}
	
	/// <summary>
	/// fades the layer into (usually gui) to visualize the change
	/// </summary>
	/// <param name="time">Time speed of fading.</param>
	private IEnumerator FadeIn(float time) {
		Base.gameObject.SetActive (true);
		float scale = Base.transform.localScale.y;
		// The loop stops just above 1, so the final scale overshoots slightly, by one frame's
		// step.
		while (scale <= 1) {
			scale += Time.deltaTime * time;
			Base.transform.localScale = new Vector3 (scale, scale, scale);
			yield return null;
		}
	}
	
	/// <summary>
	/// Fades the layer (usually gui) out.
	/// </summary>
	/// <param name="time">Time speed of fading.</param>
	private IEnumerator FadeOut(float time) {
		float waitIndex = 0;
		
		while (waitIndex <= 1) {					// wait until layer is invisible
			waitIndex += Time.deltaTime * 1.25f;			// so gui wont jump after disabling layer and letting camera empty from raycast hits
			yield return null;
		}

		float scale = Base.transform.localScale.y;
		// Scale can end slightly below zero before the object is deactivated.
		while (scale >= 0) {
			scale -= Time.deltaTime * time;
			Base.transform.localScale = new Vector3 (scale, scale, scale);
			yield return null;
		}
		Base.gameObject.SetActive (false);
	}
	
	/// <summary>
	/// Sets the transparency of complete pop up (background + headline + content)
	/// </summary>
	/// <param name="alpha">Alpha.</param>
	private void setTransparencyOfToolTip(float alpha) {
		Color c = background.color;
		c.a = alpha;
		background.color = c;
		
		c = headline.color;
		c.a = alpha;
		headline.color = c;
		
		c = content.color;
		c.a = alpha;
		content.color = c;
	}
}
