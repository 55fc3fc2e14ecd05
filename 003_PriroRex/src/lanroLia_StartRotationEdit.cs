/*
 * Lets the editor set a location's start rotation by moving an icon on a sphere of radius 19.5.
 * Awake places the icon from the stored start rotation, Execute starts editing on submit, and
 * Update, in editor mode only, turns the icon toward the origin and drives editUpdate until a
 * submit release saves the camera's yaw and pitch as the new start rotation.
 */
using UnityEngine;

public class lanroLia_StartRotationEdit : lanroLia_EditFunction
{
	private LANROLIA_Editor editor;

	private lanroLia_SceneManager scene;

	void Awake()
	{
		this.editor = GameObject.FindObjectOfType<LANROLIA_Editor>();

		this.scene = GameObject.FindObjectOfType<lanroLia_SceneManager>();
		// Refreshed first, so CurrentLocationInfo below refers to the current location.
		this.scene.updateLocationInfo();

		Vector3 editorIconPosition = scene.CurrentLocationInfo.startRotation;
		// Converts the stored angles into icon placement: for a start rotation of (10, 30, 0), y
		// becomes -30 + 90 = 60 and x becomes -10.
		editorIconPosition.y *= -1;
		editorIconPosition.y += 90;
		editorIconPosition.x *= -1;
		
		Vector3 position;

		//position is calced cylindrical realative (x is up down so we left constant)
		lanroLia_Tools.SphericalToCartesian(19.5f, editorIconPosition.y, editorIconPosition.x, out position);
		
		transform.position = position;
	}

	public override bool editUpdate()
	{	
		Vector3 rotation = editor.CameraRotation;
		Vector3 position;

		//position is calced cylindrical realative (x is up down so we left constant)
		lanroLia_Tools.SphericalToCartesian(19.5f, rotation.y, rotation.x, out position);
		
		transform.position = position;
		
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
		Vector3 rotation = editor.CameraRotation;
		// Yaw is negated when saving, as the hotspot editors do.
		xml.changeStartRotation(scene.getCurrentLocationId(), -rotation.y, rotation.x);
	}

	public override void Execute()
	{
		if(Input.GetButtonDown("Submit")|| OVRInput.GetDown(OVRInput.Button.One, OVRInput.Controller.Active) || lanroLia_CardboardAndPCTriggerBoolean.IsTriggered || Input.GetAxisDown("TriggerSubmit"))
		{
			this.editing = true;
		}
	}

	void Update()
	{

		// Outside editor mode the icon is neither turned nor edited, even if editing is set.
		if(LANROLIA_Editor.EditorMode)
		{

			this.transform.LookAt(Vector3.zero);
			this.transform.Rotate(90, 0, 0);

			if(editing)
			{
				editing = editUpdate();
			} 

		}

	}

	public override void enterEditMode()
	{
		return;
	}

	public override void exitEditMode()
	{
		return;
	}

	public override void switchIcon()
	{
	}
}
