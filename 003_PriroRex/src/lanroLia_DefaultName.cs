using UnityEngine;

public class LANROLIA_DefaultName : MonoBehaviour {

	public lanroLia_CustomTextbox customTextBox;

	// Use this for initialization
	void Start () {
		// Keeps the textbox's own text when no name is configured.
		if (lanroLia_XML.defaultName != string.Empty) {

			customTextBox.setText(lanroLia_XML.defaultName);
		}
	}

	// Update is called once per frame
	void Update () {

	}
}
