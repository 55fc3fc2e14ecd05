using UnityEngine;

public class lanroLia_DefaultConferenceName : MonoBehaviour {

    public lanroLia_CustomTextbox customTextBox;

	// Use this for initialization
	void Start () {
		// Keeps the textbox's own text when no name is configured.
		if(lanroLia_XML.conferenceName != string.Empty) {
            customTextBox.setText(lanroLia_XML.conferenceName);

		}
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
