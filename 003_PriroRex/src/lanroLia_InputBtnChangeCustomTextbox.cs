/*
 * Opens the shared on-screen input panel to edit one lanroLia_CustomTextbox and writes the
 * submitted text back into it.
 */
using UnityEngine;

public class lanroLia_InputBtnChangeCustomTextbox : lanroLia_iInputPanelActivator {
	public string header;
	public lanroLia_CustomTextbox customTextBox;

	private lanroLia_InputManager inputManager;
	private lanroLia_PanelControl panelConrtolOfInputPanel;

	public override void inFadeOutCase(){
	}

	public override bool receiveChangedInputContentAndCheckIfValid(int index, string content){
		customTextBox.setText (content);

		// Always valid, and with one entry index 0 is the last, so the input manager closes the
		// panel on the first submit.
		return true;
	}

	public override void activateButton (string defaultContent) {
	}

	public override void activateButton(){
		string[] headersArray = new string[1]{header};
		string[] contentsArray = new string[1]{customTextBox.getText()};

		// inputManager and the panel control are looked up in Start, so Start must have run before
		// this.
		inputManager.init(headersArray,contentsArray,this);
		panelConrtolOfInputPanel.fadeIn();
	}

	// Use this for initialization
	void Start () {
		// Requires exactly one lanroLia_InputPanelCustomizer in the scene carrying a
		// lanroLia_PanelControl.
		panelConrtolOfInputPanel = FindObjectOfType<lanroLia_InputPanelCustomizer> ().GetComponent<lanroLia_PanelControl> ();

		inputManager = FindObjectOfType<lanroLia_InputManager>();
	}

	// Update is called once per frame
	void Update () {
	}
}
