/*
 * Lets an editor place, scale and push a universal spot in or out with the camera, then store the
 * result in the tour XML. enterEditMode shows the icon changer and makes hidden or hover-only
 * spots visible at alpha 0.3. editUpdate runs each frame while editing and returns false once a
 * submit input is released and saveChanges has written the position. exitEditMode turns those
 * spots' renderers off again, and Update forces the renderer on every frame while the editor is in
 * edit mode.
 */
using UnityEngine;

/*
Script enabling the use of the spots while in edit mode for position and scale
*/
public class lanroLia_UniversalSpotEdit : lanroLia_EditFunction
{
    LANROLIA_Editor editor;
	bool disableRendererOnEnd;
	lanroLia_UniversalSpot spot;
    float startRotZ;
	public float scaleFactor;
    public Vector3 oScale;
    lanroLia_XML xml;
    lanroLia_SceneManager scene;
	lanroLia_HotspotFactory hotspotFactory;
	public GameObject iconChanger;
	private Renderer iconRenderer;
	
    // Use this for initialization
    void Start()
    {
        editor = FindObjectOfType<LANROLIA_Editor>();
        spot = GetComponent<lanroLia_UniversalSpot>();
        xml = FindObjectOfType<lanroLia_XML>();
        scene = FindObjectOfType<lanroLia_SceneManager>();
        hotspotFactory = FindObjectOfType<lanroLia_HotspotFactory>();
		iconRenderer = GetComponentInChildren<Renderer>();
    }

    public override bool editUpdate()
	{
		Vector3 angles = editor.CameraRotation;
		
		
		Vector3 target;
		// The spot follows the camera: buttonDistance and the camera's y and x angles become a
		// point, which is assigned to the parent if there is one, otherwise to this object.
		lanroLia_Tools.SphericalToCartesian(spot.buttonDistance, angles.y, angles.x, out target);

		if(transform.parent != null){
        	transform.parent.position = target;
		}else{
			transform.position = target;
		}

		// Plus and minus change scaleFactor by 0.01 per frame, clamped to 0.1 through 50, and the
		// result is applied as a multiple of oScale.
		if (Input.GetKey(KeyCode.KeypadPlus) || Input.GetKey(KeyCode.Plus))
		{
			scaleFactor += 0.01f;
			if (scaleFactor > 50) scaleFactor = 50;
		}

		if (Input.GetKey(KeyCode.KeypadMinus) || Input.GetKey(KeyCode.Minus))
		{
			scaleFactor -= 0.01f;
			if (scaleFactor < 0.1f) scaleFactor = 0.1f;

		}
		transform.localScale = oScale * scaleFactor;

		//---------------------
		float zOffRot = 0;

		if (Input.GetKey(KeyCode.P))
		{
			zOffRot = -25;
		}

		if (Input.GetKey(KeyCode.O))
		{
			zOffRot = 25;
		}

		// Ctrl replaces the key values with the camera's current z angle, so tilting the head sets
		// the push.
		if (Input.GetKey(KeyCode.LeftControl) || Input.GetKey(KeyCode.RightControl))
		{
			zOffRot = angles.z;
			Debug.Log("Z: Position: " + angles.z);
		}

		Debug.Log("Distance " + spot.buttonDistance + " ; SCALE " + scaleFactor + " zOFFROT" + zOffRot);

		float multiplier = 0.001f;
		float extraMultiplier = 0.00005f;

		// Outside a dead zone of 10 the push moves the spot. With O held, zOffRot 25 takes
		// (25-10)*0.001 = 0.015 off buttonDistance and 0.00075 off scaleFactor each frame; P adds
		// the same amounts. The limits are checked before each step, so the distance can end up to
		// one step past 0.3 or 21. Scale changed here reaches localScale on the next frame.
		if (zOffRot >= 10 && spot.buttonDistance >= 0.3f)
		{
			spot.buttonDistance -= (zOffRot - 10) * multiplier;
			if (scaleFactor >= 0.1)
			{
				scaleFactor -= (zOffRot - 10) * extraMultiplier;
			}
		}
		else if (zOffRot <= -10 && spot.buttonDistance <= 21f)
		{
			spot.buttonDistance -= (zOffRot + 10) * multiplier;
			if (scaleFactor <= 50f)
			{
				scaleFactor -= (zOffRot + 10) * extraMultiplier;
			}
		}

		//---------------------

		//check for submit or the first button on the controller, user can save changes
		if (Input.GetButtonUp("Submit") || OVRInput.GetUp(OVRInput.Button.One) || Input.GetAxisUp("TriggerSubmit") )
		{

			saveChanges();
			// false tells the caller that editing is finished; true keeps it going.
			return false;
		}
		return true;
	}

	public override void saveChanges()
	{
		lanroLia_XML xml = FindObjectOfType<lanroLia_XML>();
		lanroLia_SceneManager sceneM = FindObjectOfType<lanroLia_SceneManager>();

		Vector3 cam = editor.CameraRotation;
		// Stores the negated y angle, the x angle, the scale and the distance divided by 1.3 for
		// this hotspot in the current location.
		xml.changeHotspotPosition(sceneM.getCurrentLocationId(), hotspotIndex, -cam.y, cam.x, scaleFactor, spot.buttonDistance/1.3f);
	}

	public override void enterEditMode()
    {
        if (spot == null)
        {
            spot = GetComponent<lanroLia_UniversalSpot>();
        }

		xml = FindObjectOfType<lanroLia_XML>();
		if (xml.getAllIcons().Count != 0)
		{
			// iconChanger is assigned by lanroLia_UniversalSpot.init, so init must have run with
			// an icon-changer prefab before editing starts.
			iconChanger.SetActive(true);
		}

		Renderer rend = GetComponentInChildren<Renderer>();

		// Lets the spot's crosshair handlers show the icon changer.
		spot.isInEditMode = true;

		//set hover and hidden unitys buttons visble

		if (spot.visibility == IconVisiblity.Hidden || spot.visibility == IconVisiblity.OnHover)
        {
			Color cPl = rend.material.color;

			cPl.a = 0.3f; 
			rend.material.color = cPl;
        }


        //Enable renderer for Editmode
		if (!rend.enabled)
		{
			rend.enabled = true;
			disableRendererOnEnd = true;
		}

		if (editor == null)
        {
            editor = FindObjectOfType<LANROLIA_Editor>();
        }
        startRotZ = editor.CameraRotation.z;
    }

    public override void exitEditMode()
    {
        if (spot == null)
        {
            spot = GetComponent<lanroLia_UniversalSpot>();
        }

        spot.isInEditMode = false;

        //re-disabling renderer to reset
		if (spot.visibility == IconVisiblity.Hidden || spot.visibility == IconVisiblity.OnHover)
        {
            disableHotspotsRendererTemporaryFix();
        }
    }
    void disableHotspotsRendererTemporaryFix()
    {
		Renderer rend = GetComponentInChildren<Renderer>();
		rend.enabled = false;
    }

    public override void switchIcon()
    {
       // Relies on xml and scene cached in Start, whereas saveChanges looks them up each time.
       xml.switchThroughIconDicHotspot(hotspotIndex, scene.getCurrentLocationId());
        scene.respawnHotspots();
		scene.resetCurrentLocationEditorDependendAttributes();
    }

	private void Update()
	{
		if (LANROLIA_Editor.EditorMode)
		{
			customUpdateLoop();
		}
	}

	/// <summary>
	/// GetComponentInChildren checks this object first, so iconRenderer is the spot's own renderer
	/// when it has one, and hidden spots stay drawn for as long as the editor is in edit mode.
	/// </summary>
	public void customUpdateLoop(){
		//keep iconchange enabled for proper changed states
		if (!iconRenderer.enabled)
		{
			iconRenderer.enabled = true;
		}
	}
}
