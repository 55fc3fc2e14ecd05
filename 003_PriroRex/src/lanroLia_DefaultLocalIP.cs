using UnityEngine;
using UnityEngine.UI;

public class lanroLia_DefaultLocalIP : MonoBehaviour {

	public lanroLia_CustomTextbox customTextBox;
	// Use this for initialization
	void Start () {
		// The textbox keeps its existing text when no default host IP is configured.
		if (lanroLia_XML.defaultHostIp != null) {
			Debug.Log ("HOSTIP Gefunden");
			customTextBox.setText (lanroLia_XML.defaultHostIp);
		}
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
