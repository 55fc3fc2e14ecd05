using UnityEngine;

public class LANROLIA_DefaultPassword : MonoBehaviour {

	public lanroLia_CustomTextbox customTextBox;

	// Use this for initialization
	void Start () {
		// Keeps the textbox's own text when no password is configured.
		if (lanroLia_XML.defaultPassword != string.Empty) {

			customTextBox.setText(lanroLia_XML.defaultPassword);
		}
	}

	// Update is called once per frame
	void Update () {

	}
}
