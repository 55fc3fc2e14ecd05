/*
 * Lets the editor move a sound hotspot. A submit press in Execute sets editing, and Update then
 * calls editUpdate every frame until it returns false. editUpdate places the parent object at the
 * camera direction on a sphere of radius 7 and, on submit release, saves yaw and pitch to the XML.
 * Update also keeps the object facing the origin and, in editor mode, replaces the placeholder
 * label "Sound" with the name of the parent's audio clip.
 */
using UnityEngine;

/// <summary>
/// Script which gets added to the HotspotControllerEdit when the keyword "Soundedit" is added to the hotspot
/// </summary>
public class lanroLia_SoundEdit : lanroLia_EditFunction
{
	private LANROLIA_Editor editor;
	
	private TextMesh text;
	
	void Start()
	{
		this.editor = GameObject.FindObjectOfType<LANROLIA_Editor>();
	}

	public override bool editUpdate()
	{
		Debug.Log("updating: " + text.text);
		Vector3 rotation = editor.CameraRotation;
		Vector3 position;
		
		//position is calced cylindrical realative (x is up down so we left constant)
		lanroLia_Tools.SphericalToCartesian(7f, rotation.y, rotation.x, out position);
		
		
		
		// The parent is moved, so the parent object carrying the AudioSource must exist.
		transform.parent.position = position;
		
		if(Input.GetButtonUp("Submit") || OVRInput.GetUp(OVRInput.Button.One, OVRInput.Controller.Active) || Input.GetAxisUp("TriggerSubmit"))
		{
			Debug.Log("LEAVING: " + text.text);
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
		
		// Only yaw, negated, and pitch are saved; scale and distance stay as they are.
		xml.changeHotspotPosition(scene.getCurrentLocationId(), hotspotIndex, -rotation.y, rotation.x);
	}

	public override void Execute()
	{
		// Any one of these inputs starts editing; Update then drives it.
		if(Input.GetButtonDown("Submit") || OVRInput.GetDown(OVRInput.Button.One, OVRInput.Controller.Active) || lanroLia_CardboardAndPCTriggerBoolean.IsTriggered || Input.GetAxisDown("TriggerSubmit"))
		{
			this.editing = true;
		}
	}

	//Dirty fix!
	void Update()
	{	
		// Aims the object at the origin and then tips it 90 degrees on X, so that it faces the
		// viewer at the centre.
		gameObject.transform.LookAt(Vector3.zero);
		gameObject.transform.Rotate(90, 0, 0);
		
		if(LANROLIA_Editor.EditorMode)
		{
			if(text == null)
			{
				text = (TextMesh)gameObject.GetComponentInChildren<TextMesh>();
			}
		
			// The label changes only while it still reads "Sound" and a clip is assigned, so this
			// runs once per object.
			if(text.text == "Sound" && this.transform.parent.GetComponent<AudioSource>().clip != null)
			{
				text.text = this.transform.parent.GetComponent<AudioSource>().clip.name;
				Debug.Log ("Clip name set:" + this.transform.parent.GetComponent<AudioSource>().clip.name);
				
			}
		}
		// editUpdate returns false once the change is saved, which ends the loop.
		if(editing)
		{
			editing = editUpdate();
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
