/*
 * Fades a menu icon in when the player looks down and out again when they look away, placing it
 * relative to the view rotation captured when it appeared. LateUpdate picks one of two modes by
 * lanroLia_XML.lockedButtonPanoMenu: the locked mode waits for a deliberate glance through a
 * narrow pitch band and eases the icon in with SmoothStep, while the other shows it across a wider
 * band and slides it by alpha. Both share count, currentAlpha, first and rot, and fade the icon
 * once count reaches maxTime seconds.
 */
using UnityEngine;
using System.Collections;

public class lanroLia_MenuGesture : MonoBehaviour {

	private lanroLia_UserMovement fc;
	private lanroLia_CameraManager mpc;
	public Transform parentIcon,icon;
	private lanroLia_PanelButton panelButton;
	private float blendSpeed = 2f;
	private float currentAlpha,currentPosition;
	
	private float rotationVR = 30f;
	private float ratationNonVR = 50f;
	public float distance = 5f;
	private bool first = true;
	private Quaternion rot = Quaternion.identity;
	private bool fadeOutIMenu = true;
	private float nonVRFix = 0;
	public lanroLia_PanelControl locationMenuControl;
	private float count = 0;
	private float maxTime = 4;
	private LANROLIA_MUMenu MUMenu;
	private bool gestureCompleted;
	private float ey;
	private float gestureOffsetXML;
	public Transform crosshair;
	private bool calculateEy = true;
	private float oldGestureOffsetXML;

	private float yAmountIfVideoIsActive = 15; 
	private float lastDistance = 100000f;

	// Use this for initialization
	System.Collections.IEnumerator Start () {

		fc = GetComponent<lanroLia_UserMovement>();
		mpc = FindObjectOfType<lanroLia_CameraManager>();
		panelButton = icon.GetComponent<lanroLia_PanelButton>();
		MUMenu = icon.GetComponent<LANROLIA_MUMenu>();
		// Stays disabled until another component enables it; OnEnable then reactivates the icon,
		// which is hidden one frame after start.
		this.enabled = false;

		oldGestureOffsetXML = lanroLia_XML.gestureOffset;
		Debug.Log("Gesture offset in menuGesture: "+oldGestureOffsetXML);
		
		yield return null;
		
		icon.gameObject.SetActive (false);
		
	}

	public float YAmountIfVideoIsActive
	{
		get{
			return yAmountIfVideoIsActive;
		}
		set{
			yAmountIfVideoIsActive = value;
		}
	}

	public bool FadeOutIMenu
	{
		get{
			return fadeOutIMenu;
		}
		set{
			fadeOutIMenu = value;
		}
	}
	
	void LateUpdate () {
		
		// Editor mode overrides the configured yaw tolerance with 16 degrees.
		if (LANROLIA_Editor.EditorMode) {
			gestureOffsetXML = 16f;
		} else {
			gestureOffsetXML = oldGestureOffsetXML;
		}
		
		if(lanroLia_XML.lockedButtonPanoMenu)
		{

		// Pitch from 10 to 63 degrees, with the default video allowance of 15, counts as looking
		// down; count accumulates time there unless the panel button is held by dontUnload.
		if(fc.ForwardDirection.rotation.eulerAngles.x > 10 && fc.ForwardDirection.rotation.eulerAngles.x < 48+yAmountIfVideoIsActive)
		{
				if(!panelButton.dontUnload)
			count += Time.deltaTime;
		}
		else
		{
			count = 0;
			calculateEy = true;
		}

		// Once count reaches maxTime (4 s), the menu fades even while the player is still looking
		// down; in this mode only a crosshair that keeps closing in on the icon resets count.
		if(fc.ForwardDirection.rotation.eulerAngles.x > 10 && fc.ForwardDirection.rotation.eulerAngles.x < 48+yAmountIfVideoIsActive &&  this.locationMenuControl.IsEnabled == false && count < maxTime)
		{ 	
				if(calculateEy)
				{
				ey = fc.ForwardDirection.rotation.eulerAngles.y;

					calculateEy = false;
				}

			// Completes only when pitch passes through 25 to 26 degrees with yaw still within
			// gestureOffsetXML of the yaw captured on entering the band; gestureCompleted then
			// stays set until the fade-out branch clears it.
			if(Mathf.Abs(Mathf.DeltaAngle(ey, fc.ForwardDirection.rotation.eulerAngles.y)) < gestureOffsetXML && fc.ForwardDirection.rotation.eulerAngles.x > 25 	 && fc.ForwardDirection.rotation.eulerAngles.x < 26  	 )
			{
				gestureCompleted = true;
			}

			if(gestureCompleted)
			{






				if(crosshair != null && Vector3.Distance(icon.position,crosshair.position) <= lastDistance)
				{

					count = 0;
					lastDistance = Vector3.Distance(icon.position,crosshair.position);
				}

				
				if(first)
				{
					rot = fc.ForwardDirection.rotation;
					first = false;
				}
				// currentPosition grows from 0 to 0.5 at blendSpeed/2 per second, so SmoothStep's
				// input runs from 0.5 to 1 and the yaw offset eases from 0 to 16 degrees over
				// about half a second.
				position(Mathf.SmoothStep(-16f,16f,currentPosition+0.5f),-30f);
				
				if(currentPosition < 0.5f)
					currentPosition += (blendSpeed/2f) * Time.deltaTime;
				else
					currentPosition = 0.5f;
				
				if(currentAlpha < 1f)
					currentAlpha += blendSpeed*Time.deltaTime;
				
				// At blendSpeed 2, alpha reaches 1 after about 0.5 s; the collider is enabled only
				// once alpha overshoots and is clamped, so the icon becomes selectable when it is
				// fully visible.
				if(currentAlpha > 1f)
				{
					currentAlpha = 1f;
					
					if(!icon.GetComponent<Collider>().enabled)
						icon.GetComponent<Collider>().enabled = true;
					
				}
			}
			else if(fadeOutIMenu)
			{
			}
		}
		else if(fadeOutIMenu)
		{
			fadeOut();
			ey = 1000f;
			gestureCompleted = false;
			calculateEy = true;

				lastDistance = 100000f;
		}
				
		icon.GetComponent<Renderer>().material.color = new Color(1, 1, 1, currentAlpha);
		}
		else
		{
		
		// Without the lock, any pitch between 25 and 50 degrees shows the menu.
		if(fc.ForwardDirection.rotation.eulerAngles.x > 25 && fc.ForwardDirection.rotation.eulerAngles.x < 50)
		{
				if(!panelButton.dontUnload)
			count += Time.deltaTime;
		}
		else
		{
			count = 0;
		}

			if(fc.ForwardDirection.rotation.eulerAngles.x > 25 && fc.ForwardDirection.rotation.eulerAngles.x < 50 &&  this.locationMenuControl.IsEnabled == false && count < maxTime)
		{   
		
			if(first)
			{
				 rot = fc.ForwardDirection.rotation;
				first = false;
			}
			
			float distanceOffset = ratationNonVR;
			if(mpc.isVRModeActiv())
				distanceOffset = rotationVR;
			
			// The icon swings sideways as it fades in: at alpha 0.5 the yaw offset is 15 of 30
			// degrees in VR, or 25 of 50 outside VR.
			position(Mathf.Lerp(0,distanceOffset,currentAlpha),270f);
			
			if(currentAlpha < 1f)
				currentAlpha += blendSpeed*Time.deltaTime;
			
			if(currentAlpha > 1f)
			{
				currentAlpha = 1f;
				
				if(!icon.GetComponent<Collider>().enabled)
					icon.GetComponent<Collider>().enabled = true;
				
			}
		}
		else if(fadeOutIMenu)
		{
				fadeOut();
		}
				
		icon.GetComponent<Renderer>().material.color = new Color(1, 1, 1, currentAlpha);
		}
	}
	
	public void fadeOut()
	{
		first = true;
		currentPosition=0f;
		
		if(currentAlpha > 0f)
			currentAlpha -= blendSpeed*Time.deltaTime;
		
		// Turning the collider off at 0.95 alpha also keeps MUMenu.fadeOut from being called again
		// on later frames.
		if(currentAlpha <= 0.95 && icon.GetComponent<Collider>().enabled)
		{
			icon.GetComponent<Collider>().enabled = false;	
			MUMenu.fadeOut();
		}

		if(currentAlpha < 0f)
			currentAlpha = 0f;
	}
	
	public void position(float yoffset , float height)
	{
		// Example: a captured yaw of 90 with yoffset 16 and height -30 gives the Euler angles
		// (240, 286, 180).
		Vector3 rotNew = rot.eulerAngles;
		rotNew.x = 270 + height;
		rotNew.z = 180;	
		rotNew.y += yoffset + 180;
		
		Quaternion newRotation = Quaternion.Euler(rotNew);
		icon.rotation = newRotation;
		// The position is absolute: distance units from the world origin along the rotated down
		// axis, after which the icon is turned to face the player.
		Vector3 newPosition = (-icon.up) * (distance+nonVRFix);
		icon.position = newPosition;
		icon.LookAt(fc.transform.position);
		icon.Rotate(Vector3.left,90);
		icon.Rotate(Vector3.up,180);
		icon.Rotate(Vector3.forward,180);
		// When a network game name is set, the icon's yaw is shifted a further 12 degrees.
		if(	lanroLia_NetworkMenu.gameName!=string.Empty)
		{
			Quaternion basic = icon.rotation;
			basic.eulerAngles = new Vector3(basic.eulerAngles.x, basic.eulerAngles.y -12, basic.eulerAngles.z );
			icon.localRotation = basic;
		}
	}

	private void OnEnable()
	{
		icon.gameObject.SetActive (true);
	}
}
