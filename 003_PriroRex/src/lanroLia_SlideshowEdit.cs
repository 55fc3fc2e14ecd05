/*
 * Moves, scales and saves a slideshow hotspot while the editor is editing it. Each editUpdate
 * frame places the hotspot at the camera's yaw and pitch on a sphere of radius
 * btnSlideshow.buttonDistance, adjusts scaleFactor from keyboard input, and ends editing by
 * writing position, scale and distance to the XML through saveChanges. enterEditMode and
 * exitEditMode show hidden hotspots half-transparent while editing and hide them again afterwards.
 * switchIcon changes the icon stored in XML and rebuilds the scene's hotspots. References are
 * looked up in Start, and enterEditMode and exitEditMode fetch them again if they are still null.
 */
using UnityEngine;

/// <summary>
/// Script which gets added to the HotspotControllerEdit when the keyword "Slideshowedit" is added to the btnSlideshow
/// </summary>
public class lanroLia_SlideshowEdit : lanroLia_EditFunction
{
	private LANROLIA_Editor editor;

	private bool disableRendererOnEnd;

	public float scaleFactor;

	public Vector3 oScale;

	private lanroLia_btnSlideshow btnSlideshow;

	private float startRotZ;

	public GameObject iconChanger;


	private lanroLia_SceneManager scene;

	private lanroLia_XML xml;

	private lanroLia_HotspotFactory hotspotFactory;

	void Start()
	{
		this.editor = GameObject.FindObjectOfType<LANROLIA_Editor>();
		this.btnSlideshow = GetComponent<lanroLia_btnSlideshow>();
		scene = GameObject.FindObjectOfType<lanroLia_SceneManager>();
		hotspotFactory = GameObject.FindObjectOfType<lanroLia_HotspotFactory>();
		xml = GameObject.FindObjectOfType<lanroLia_XML>();
	}

	/// <summary>
	/// Returns true while editing continues and false after saving, for the frame in which the
	/// submit input is released.
	/// </summary>
	public override bool editUpdate()
	{
		Vector3 rotation = editor.CameraRotation;
		Vector3 position;

		//position is calced cylindrical realative (x is up down so we left constant)
		lanroLia_Tools.SphericalToCartesian(btnSlideshow.buttonDistance, rotation.y, rotation.x, out position);

		// When there is a parent, the parent is moved so that its children follow the hotspot.
		if(transform.parent != null)
		{
			transform.parent.position = position;
		} else
		{
			transform.position = position;
		}


		//increase scale
		if(Input.GetKey(KeyCode.KeypadPlus)||Input.GetKey(KeyCode.Plus))
		{
			// Changes by 0.01 for each frame a key is held and is kept within 0.1 to 50.
			scaleFactor+= 0.01f;
		if(scaleFactor>50)
		{
			scaleFactor = 50f;
		}
		}

		//decrease scale
		if(Input.GetKey(KeyCode.KeypadMinus)||Input.GetKey(KeyCode.Minus))
		{
			scaleFactor -= 0.01f;
		if(scaleFactor<0.1f)
		{
			scaleFactor = 0.1f;
		}
		}

		btnSlideshow.updateTextRatio();

		// Zero means no push; the O key overrides P when both are held, and Control overrides
		// both.
		float distanceZ=0;
		if(Input.GetKey(KeyCode.P))
		{
			distanceZ = -25f;
		}
		if(Input.GetKey(KeyCode.O))
		{

		      distanceZ = 25f;
		}
	   
		// With Control held, camera roll drives the distance, so tilting the head pushes or pulls
		// the hotspot.
		if(Input.GetKey(KeyCode.LeftControl) || Input.GetKey(KeyCode.RightControl))
		{
			
			distanceZ = rotation.z;

			Debug.Log("Z: Position: " + rotation.z);

		}

		float steepness = 0.001f;

		float steepness2 = 0.00025f;

		// Values between -10 and 10 are a dead zone. Example: distanceZ 25 lowers buttonDistance
		// by (25-10)*0.001 = 0.015 and scaleFactor by 15*0.00025 = 0.00375 each frame, moving the
		// hotspot closer and shrinking it.
		if(distanceZ >= 10 && btnSlideshow.buttonDistance >= 0.3f)
		{
			btnSlideshow.buttonDistance = btnSlideshow.buttonDistance - ((distanceZ-10) * steepness);

			if(scaleFactor >= 0.1)
			{
				scaleFactor = scaleFactor - ((distanceZ-10) * steepness2);
			}
		}
		else if(distanceZ <= -10 && btnSlideshow.buttonDistance <= 21f)
		{
			// Here distanceZ is negative, so for -25 the same amounts are added: the hotspot moves
			// farther out and grows, as long as buttonDistance is at most 21.
			btnSlideshow.buttonDistance = btnSlideshow.buttonDistance - ((distanceZ + 10) * steepness);

			if(scaleFactor <= 50)
			{
				scaleFactor = scaleFactor - ((distanceZ + 10) * steepness2);				
			}
		}
		
		// Scale is always applied from the stored base scale oScale, so adjustments do not
		// compound from frame to frame.
		this.gameObject.transform.localScale = oScale * scaleFactor;
	
		// Each of the three checks fires on release, so one press does not also restart editing.
		if(Input.GetButtonUp("Submit") || OVRInput.GetUp(OVRInput.Button.One, OVRInput.Controller.Active) || Input.GetAxisUp("TriggerSubmit"))
		{
			saveChanges();
			return false;
		} 
		
		return true;
	}

	public override void saveChanges()
	{
		lanroLia_XML xml = GameObject.FindObjectOfType<lanroLia_XML>();
		lanroLia_SceneManager scene = GameObject.FindObjectOfType<lanroLia_SceneManager>();
		
		Vector3 rotation = editor.CameraRotation;
		
		// Yaw is negated before saving; pitch, scale and distance are stored as they are, for this
		// hotspot's index in the current location.
		xml.changeHotspotPosition(scene.getCurrentLocationId(), hotspotIndex, -rotation.y, rotation.x, scaleFactor, btnSlideshow.buttonDistance);

	}

	public override void enterEditMode()
	{
		if(btnSlideshow == null)
		{
			btnSlideshow = GetComponent<lanroLia_btnSlideshow>();	
		}
		
		xml = GameObject.FindObjectOfType<lanroLia_XML>();
		// The icon switcher is offered only when the XML lists at least one icon.
		if(xml.getAllIcons().Count != 0)
		{
			iconChanger.SetActive(true);
		}
		
		// Hotspots that are normally hidden, or shown only on hover, get a visible renderer at 30%
		// alpha and visible text, so they can be seen while being moved.
		if(btnSlideshow.visibility==IconVisiblity.OnHover || btnSlideshow.visibility==IconVisiblity.Hidden)
		{			
			Renderer renderer = GetComponent<Renderer>();
			renderer.enabled = true;						
			Color color = renderer.material.color;
			color.a = 0.3f;
			renderer.material.color = color;
			this.disableRendererOnEnd = true;			
			btnSlideshow.HiddenText = false;
		}
		
		// Start may not have run yet, so the editor is fetched here if it is missing.
		if(editor!=null)	
		{		
			startRotZ = editor.CameraRotation.z;			
		}
		else
		{			
			editor = GameObject.FindObjectOfType<LANROLIA_Editor>();					
			startRotZ = editor.CameraRotation.z;			
		}
	}
	
	public override void exitEditMode()
	{
		if(btnSlideshow == null)
		{
			btnSlideshow = GetComponent<lanroLia_btnSlideshow>();
			
		}

		iconChanger.SetActive(false);	
		
		// Reverses enterEditMode: both kinds go back to alpha 0 with their text hidden.
		if(btnSlideshow.visibility==IconVisiblity.OnHover || btnSlideshow.visibility==IconVisiblity.Hidden)
		{
			
			Renderer renderer = GetComponent<Renderer>();			
			// Hidden turns the renderer off, while OnHover keeps it enabled but fully transparent.
			if(btnSlideshow.visibility==IconVisiblity.Hidden)
			{				
				renderer.enabled = false;			
			}
			else
			{					
				renderer.enabled = true;					
			}					
			Color color = renderer.material.color;
			color.a = 0f;
			renderer.material.color = color;			
			btnSlideshow.HiddenText = true;
		}
	}
	
	public override void switchIcon()
	{	
		// The XML is changed first, so that respawning the hotspots reads the new icon.
		xml.switchThroughIconDicHotspot(hotspotIndex, scene.getCurrentLocationId());	

		scene.respawnHotspots();
		scene.resetCurrentLocationEditorDependendAttributes();
	}
}
