/*
 * Opens and closes a panel in front of the viewer by animating it over frames through its uniform
 * scale, the alpha of the UI graphics and renderer materials under it, both, or by leaving the
 * work to a customizer. fadeOut gates requests and fadeIn places the panel; outside customizer
 * mode both restart the Fade coroutine, which ramps a 0 to 1 value into scale and alpha and runs
 * the customizer hooks at its end. Start records the full scale before hiding the panel instantly,
 * and every fade scales relative to that value. While enabled with lockVertical off, Update
 * re-aims the panel each frame.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using TMPro;

public class lanroLia_PanelControl : MonoBehaviour {

	// Script is used to open a window in the scene and frame it on players view.
	// Use the isEnabled property to check if used
    	// Use distance to adjust window distance.
	// Use customizer to change adjust.Scale in customPositionAdjustment manually

	float scale=0;
	/// <summary>
	/// 1 while fading in, -1 while fading out, 0 when idle.
	/// </summary>
	int status = 0;

	lanroLia_UserMovement fc;
	lanroLia_CameraManager mpc;
	lanroLia_SceneManager pano;

	float scaleSpeed = 2;
	/// <summary>
	/// Full size, read from localScale.y in Start; a y scale of 0.5 at fade value 0.4 gives a
	/// uniform scale of 0.2.
	/// </summary>
	float maxScale = 1;
	public float distance = 1;

	public bool lockVertical = true;
	public bool fadeOutHotspotsWhenActive = true; 

	[Tooltip("This gameobject get's set active or inaktiv based on fade status!")]
	public GameObject managedGameObject;

	bool ManagedGameObjectEnabled{
		get{ 
			if (managedGameObject == null)
				return false;
			return managedGameObject.activeSelf;
		}
		set{
			if (managedGameObject != null)
				managedGameObject.SetActive (value);
		}
	}

	public float Scale{
		get{ return scale;}}

	public float Status{
		get{ return status;}}
	
	public enum mode
	{
		alphaFade,
		scaleFade,
		alphaAndScaleFade,
		customizerHandlesFading
	}
	public mode fadeMode = mode.scaleFade;

	public float alphaFadeInSpeed = 2f;
	public float alphaFadeOutSpeed = 2.5f;
	/// <summary>
	/// Alpha each UI Graphic or Material had when collected; Fade uses it as that element's
	/// ceiling, so half-transparent parts stay half-transparent.
	/// </summary>
	private Dictionary<Object, float> allMaterialsAndFadeValues = new Dictionary<Object, float>();

	public float Distance{ 
		get{ 
			return distance;}
		set{ 
			distance = value;}}

	bool isEnabled = false; 

	public bool IsEnabled{ get { return isEnabled;}}

	float currentY = 0;

	public lanroLia_iPanoControlCustomizer customizer;

	/// <summary>
	/// When a fade-out finishes with this set, it calls fadeIn, so the panel closes and reopens.
	/// </summary>
	bool refade = false;

	bool isFadedIn = false;
	public bool IsFadedIn{ 
		get { 
			return isFadedIn;}}


	/// <summary>
	/// Added to distance on the non-VR paths, so distance 1 puts the panel 1.5 units out.
	/// </summary>
	float nonVRFix = 0.5f;

	public bool keepPosition;
	public bool r3D;
	public bool spawnDirectAtCrosshairPosition;

	public lanroLia_MenuManager menuManager;
	public Transform btnPosition;
	public lanroLia_Crosshair crosshair;


	void Awake () {
		fc = FindObjectOfType<lanroLia_UserMovement> ();
		mpc = FindObjectOfType<lanroLia_CameraManager> ();
		pano = FindObjectOfType<lanroLia_SceneManager> ();
		if (crosshair == null) {
			crosshair = FindObjectOfType<lanroLia_Crosshair> ();
		}
	}

	void Start(){
		if (fadeMode == mode.alphaFade  || fadeMode == mode.alphaAndScaleFade)
			collectAllMaterialsAndFadeValues ();
		if (customizer == null) {
			customizer = GetComponent<lanroLia_iPanoControlCustomizer>();
		}
		// Read before fadeInstant(false) shrinks the panel to zero; read after, maxScale would be
		// 0 and fades would never show the panel.
		maxScale= transform.localScale.y;	
		fadeInstant (false);
		if (customizer != null) {
			customizer.customStart (this);
		}
	}

	void Update(){
		if (isEnabled && customizer != null) {
			customizer.customUpdate ();
		}

		if (isEnabled) {		
			// Only with lockVertical and keepPosition off does the panel follow: in VR it takes
			// the forward rotation with the yaw from fade-in, outside VR it sits along the forward
			// direction measured from the world origin, and in both cases it then faces the
			// origin.
			if (!lockVertical) {
				if (!keepPosition) {
					if (mpc.isVRModeActiv ()) {
						Vector3 r = fc.ForwardDirection.rotation.eulerAngles;
						r.y = currentY;
						Quaternion q = Quaternion.Euler (r);
						transform.rotation = q;
					} else { 
						this.transform.position = fc.ForwardDirection.forward * (distance + nonVRFix);
					}
					transform.LookAt (Vector3.zero);
				}
			}
		}

	}

	bool testDebug = false;

	public void fadeOut(){
		fadeOut (false);
	}

	public void fadeOut (bool refade)
	{
		fadeOut (refade, true);
	}
	/// <summary>
	/// Requests are dropped, not queued, while the customizer refuses, any fade is running, or the
	/// menu scrolls.
	/// </summary>
	public void fadeOut (bool refade, bool fadeInPano)
	{
		this.refade = refade;

		bool allowFadeOut = true;
		if(customizer != null)
			allowFadeOut = customizer.allowFadeOut();

		if (allowFadeOut) {
			if (!isInTransition) {
				if (menuManager == null || !menuManager.IsScrolling) {
					if (fadeMode == mode.customizerHandlesFading) {
						if (fadeInPano) pano.fadePanoIn ();
						isEnabled = false;
						isFadedIn = false;

					} else {

						FadeOut ();
						if (fadeOutHotspotsWhenActive && pano != null && fadeInPano)
							pano.fadePanoIn ();
					}
				}	
			}
		}
	}
	public void resetPosition(){
		if (!keepPosition)
			directUpdateWindowPosition ();
	}

	/// <summary>
	/// In the default branches the panel uses only the forward direction's yaw, so it stands
	/// upright whatever the viewer's pitch; r3D anchors it to btnPosition instead, and
	/// spawnDirectAtCrosshairPosition puts it at the camera (VR) or the current crosshair
	/// (otherwise) with the camera's pitch and yaw.
	/// </summary>
	public void directUpdateWindowPosition(){
		Vector3 r = fc.ForwardDirection.rotation.eulerAngles;

		Vector3 adjust = Vector3.zero;
		if (customizer != null) {
			adjust = customizer.customPositionAdjustment ();
		}
			
		if (mpc.isVRModeActiv() && lockVertical) {
			r.x = 0;
			r.z = 0;
			Quaternion q = Quaternion.Euler (r);
			transform.rotation = q;

			if (r3D) {
				transform.position = btnPosition.position;
				transform.localRotation = btnPosition.localRotation;
				transform.Rotate (new Vector3 (90, 0, 0), Space.Self);
				transform.Rotate (new Vector3 (0, 360, 0), Space.Self);
				transform.Rotate (new Vector3 (0, 0, 180), Space.Self);
				// Net result is 0.2 units down and distance units forward in the panel's rotated
				// frame.
				transform.Translate (new Vector3 (0, -0.2f, distance), Space.Self);

			} else if (spawnDirectAtCrosshairPosition) {
				transform.position = mpc.ChildrenCCam.position;
				transform.rotation = Quaternion.Euler (new Vector3 (mpc.ChildrenCCam.rotation.eulerAngles.x, mpc.ChildrenCCam.rotation.eulerAngles.y, 0));
				transform.Translate (Vector3.forward * distance);
			} else {
				Debug.Log ("Changed Position: " + (fc.ForwardDirection.position + transform.forward * distance + adjust));
				transform.position = fc.ForwardDirection.position + transform.forward * distance + adjust;
			}
		} else {
			r.x = 0;
			r.z = 0;
			Quaternion q = Quaternion.Euler (r);
			if (spawnDirectAtCrosshairPosition) {
				Transform currentcrosshair = crosshair.getCurrentCrosshair ();
				transform.position = currentcrosshair.position;
				transform.rotation = Quaternion.Euler (new Vector3 (mpc.ChildrenCCam.rotation.eulerAngles.x, mpc.ChildrenCCam.rotation.eulerAngles.y, 0));
			} else {
				transform.rotation = q;
				transform.position = fc.ForwardDirection.position + ((transform.forward * (distance + nonVRFix)) + adjust );
			}

		}
		// Half-turn about Y so the panel's forward axis points back toward the viewer, applied
		// after every placement branch.
		transform.Rotate (Vector3.up, 180);
	}

	public Quaternion PlayerRotation{
		get{ 
			return mpc.LeftCamera.transform.rotation;
		}
	}

	bool isInTransition = false;

	/// <summary>
	/// Not gated by isInTransition; Fade always starts at 0, so interrupting a fade-out drops the
	/// panel to empty before it grows.
	/// </summary>
	public void fadeIn(){

		if(customizer != null)
			customizer.customFadeInBeforePanelControl();
		
		if (fadeMode != mode.customizerHandlesFading) {
			FadeIn ();

			if (refade) {
				refade = false;
			}

			if (fadeOutHotspotsWhenActive  && pano != null) {
				pano.fadePanoOut ();
			}
			if (fc != null) {
				currentY = fc.ForwardDirection.rotation.eulerAngles.y;
			}

			if (customizer != null) {
				customizer.customFadeIn ();
			}
			
			// Position resets on each fade-in except with lockVertical off outside VR, where
			// Update moves it instead.
			if (lockVertical) {
				resetPosition ();
			}
			else if (mpc.isVRModeActiv ())
				resetPosition ();

			isEnabled = true;
		} else {
			if (pano == null) {
				pano = FindObjectOfType<lanroLia_SceneManager> ();
			}
			pano.fadePanoOut ();
			if (customizer != null) {
				customizer.customFadeIn ();
			}

		}
	}
	

	public void fadeInstant(bool thisIsAFadeIn){
		isEnabled = thisIsAFadeIn;
		isFadedIn = thisIsAFadeIn;
		status = 0;
		if (!thisIsAFadeIn) {
			applyScale (0.0f);
			if (customizer != null) {
				customizer.customFadeOut ();
			}
			ManagedGameObjectEnabled = false;
		} else {
			ManagedGameObjectEnabled = true;
			if (customizer != null) {
				customizer.customFadeIn ();
			}
			applyScale (1.0f);
			if (customizer != null) {
				customizer.customFadedIn ();
			}
		}
	}

	public void FadeIn(){
		// The string form of StopCoroutine stops only coroutines started by name, so starting by
		// name keeps at most one Fade running.
		StopCoroutine ("Fade");
		StartCoroutine ("Fade", true);
	}
    
	public void FadeOut(){
		StopCoroutine ("Fade");
		StartCoroutine ("Fade", false);
	}

	/// <summary>
	/// At 60 fps a fade-in at speed 2 steps about 0.033 per frame and takes about 30 frames, a
	/// fade-out at 2.5 about 24; the last index overshoots 0..1 slightly and applyScale clamps it.
	/// </summary>
	IEnumerator Fade(bool thisIsAFadeIn){

		if (thisIsAFadeIn) {
			ManagedGameObjectEnabled = true;
			if (fadeMode == mode.alphaFade)
				applyScale (1.0f);
		}

		isInTransition = true;

		float fadeSpeed = thisIsAFadeIn ? alphaFadeInSpeed : alphaFadeOutSpeed;
		float index;
		if (thisIsAFadeIn) {
			index = 0;
		}
		else {
			index = 1;
		}

		status = thisIsAFadeIn ? 1 : -1;
		isEnabled = thisIsAFadeIn;

		if (thisIsAFadeIn && customizer != null) {
			customizer.customFadeIn ();
		}

		while ((thisIsAFadeIn && index <= 1) || (! thisIsAFadeIn && index >= 0)) {
			index += Time.deltaTime * fadeSpeed * (thisIsAFadeIn ? 1 : -1);
			scale = index;

			if (fadeMode == mode.alphaFade  || fadeMode == mode.alphaAndScaleFade) {

				foreach (KeyValuePair<Object, float> entry in allMaterialsAndFadeValues)
				{
					// Fading in, an element stored at 0.6 stops at about 0.6; fading out, it keeps
					// its alpha until index falls to 0.6. Only keys of exactly Image, Text or
					// Material are written.
					if (index <= entry.Value) {
						if (entry.Key.GetType () == typeof(UnityEngine.UI.Image)) {
							UnityEngine.UI.Graphic image1 = (UnityEngine.UI.Graphic)entry.Key;
							Color color = image1.color;
							color.a = index;
							image1.color = color;
						}
						if (entry.Key.GetType () == typeof(UnityEngine.UI.Text)) {
							UnityEngine.UI.Text image1 = (UnityEngine.UI.Text)entry.Key;
							Color color = image1.color;
							color.a = index;
							image1.color = color;
						}
						if (entry.Key.GetType () == typeof(  Material) ) {
							Material image1 = (Material)entry.Key;
							Color color = image1.color;
							color.a = index;
							image1.color = color;
						}
					}
				}
			} 
			if (fadeMode ==  mode.scaleFade  || fadeMode == mode.alphaAndScaleFade) {
				applyScale (index);
			}
			yield return null;
		}
		isFadedIn = thisIsAFadeIn;
		status = 0;

		if (!thisIsAFadeIn) {
			if (customizer != null) {
				customizer.customFadeOut ();
			}
			if (refade) {
				// The chained fadeIn starts a new Fade, so this coroutine ends here and leaves the
				// managed object and the transition flag to the new fade.
				fadeIn ();
				refade = false;
				yield break;
			}
		} else {
			if (customizer != null) {
				customizer.customFadedIn();
			}
		}
			
		// Switched off only after the animation so it stays visible while fading out.
		if (!thisIsAFadeIn) {
			ManagedGameObjectEnabled = false;
		}	

		isInTransition = false;

	}

	void applyScale(float scale){
		if (scale < 0) {
			scale = 0;
		} else if (scale > 1) {
			scale = 1;
		}

		// override local scale in case of transform scale scripts are used:
		Vector3 scaleV = transform.localScale;
		scaleV.x = scale * maxScale;
		scaleV.y = scale * maxScale;
		scaleV.z = scale * maxScale;
		transform.localScale = scaleV;
	}

	/// <summary>
	/// GetComponentsInChildren includes this object, so self is seen twice; the child loops use the
	/// indexer, not Add, so the repeat does not throw. Renderer.material gives a per-renderer
	/// instance, which is what gets faded.
	/// </summary>
	private void collectAllMaterialsAndFadeValues(){
		// Add yourself
		UnityEngine.UI.Graphic panelFadeImage = GetComponent<UnityEngine.UI.Graphic> ();
		if (panelFadeImage != null) {
			allMaterialsAndFadeValues.Add (panelFadeImage, panelFadeImage.color.a);
		}
		
		// Add all of your Children:
		Transform[] allTransforms;
		allTransforms = GetComponentsInChildren<Transform>();
		foreach (Transform child in allTransforms) {
			panelFadeImage = child.GetComponent<UnityEngine.UI.Graphic> ();
			if (panelFadeImage != null) {
				allMaterialsAndFadeValues [panelFadeImage] = panelFadeImage.color.a;
			}
		}

		// Add yourself
		Renderer panelFadeImage2 = GetComponent<Renderer> ();
		if (panelFadeImage2 != null) {
			allMaterialsAndFadeValues.Add (panelFadeImage2.material, panelFadeImage2.material.color.a);
		}

		// Add all of your Children:
		Transform[] allTransformsA;
		allTransformsA = GetComponentsInChildren<Transform>();
		foreach (Transform child in allTransformsA) {
			panelFadeImage2 = child.GetComponent<Renderer> ();
			if (panelFadeImage2 != null) {
				allMaterialsAndFadeValues [panelFadeImage2.material] = panelFadeImage2.material.color.a;
			}
		}
	}

	/// <summary>
	/// Call after changing an alpha from outside so the next fade uses it as the ceiling.
	/// </summary>
	public void updateSingleAlphaValueGraphic(Graphic r){
		allMaterialsAndFadeValues [r] = r.color.a;
	}

	public void updateSingleAlphaValueMaterial(Material r){
		allMaterialsAndFadeValues [r] = r.color.a;
	}
	public void updateSingleAlphaValueObject(Object o, float a){
		allMaterialsAndFadeValues [o] = a;
	}
}
