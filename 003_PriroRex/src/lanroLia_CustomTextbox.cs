/*
 * Takes typed text through an off-screen IMGUI text field and mirrors it into a TextMesh while the
 * box is activated. When inactive the mesh is drawn at 0.6 alpha with defaultText, and when active
 * it is drawn fully opaque with the typed text. getText returns defaultText when nothing has been
 * typed.
 */
using UnityEngine;

public class lanroLia_CustomTextbox : MonoBehaviour {

	private bool activate = false;

	private string text = string.Empty;

	public string defaultText = string.Empty;

	public string guiId;

	public TextMesh mesh;


	// Use this for initialization
	void Start () {
		mesh.GetComponent<Renderer>().material.color = new Color(1,1,1,0.6f);
	}
	
	// Update is called once per frame
	void Update () {
		if (activate) {
			mesh.GetComponent<Renderer>().material.color = new Color(1,1,1,1);
			mesh.text = text;
		}
	}

	void OnGUI()
	{
		// Naming the control lets focus calls target this field by guiId; its rect lies off
		// screen, so the text shows only through the TextMesh.
		GUI.SetNextControlName(guiId);
		text = GUI.TextField (new Rect (-200, -200, 100, 20), text);
	}

	public void clear(){
		text = string.Empty;

	}

	public void Activate(){
		activate = true;
	}

	public void DeActivate(){
		activate = false;
		mesh.GetComponent<Renderer>().material.color = new Color(1,1,1,0.6f);
		mesh.text = defaultText;
		text = string.Empty;
	}

	public void leaveFocus(){
		// Unlike DeActivate, this keeps the typed text and leaves the mesh as it is.
		activate = false;
	}

	public void setText(string text){
		this.text = text;
		mesh.text = text;

	}

	public string getText(){
		if (text.Length < 1) {
			return defaultText;
		} else {
			return text;
		}
	}
}
