/*
 * Lets a UI InputField be edited through a shared input panel in VR mode. Start finds the input
 * manager and the panel control on its root, then adds a PointerDown trigger that calls Execute.
 */
using UnityEngine;
using UnityEngine.UI;

using UnityEngine.EventSystems;
using UnityEngine.Events;
public class lanroLia_VRInputField : lanroLia_iInputPanelActivator{

	private lanroLia_InputManager inputManager;
	private lanroLia_PanelControl panelConrtolOfInputPanel;

	[Tooltip ("Leave Empty for using one on this GameObject")]
	public InputField inputField;
	public string label = string.Empty;

	void Start () {
		this.inputManager = FindObjectOfType<lanroLia_InputManager> ();
		this.panelConrtolOfInputPanel = this.inputManager.transform.root.GetComponent<lanroLia_PanelControl> ();
		if (this.inputField == null) {
			this.inputField = this.GetComponent<InputField> ();
		}
		EventTrigger trigger = GetComponent<EventTrigger>();
		if(trigger == null){
			// Added when missing, so the press entry can always be registered.
			trigger = this.gameObject.AddComponent<EventTrigger>();
		}
		
		
		
		EventTrigger.Entry pressEntry = new EventTrigger.Entry();
		pressEntry.eventID = EventTriggerType.PointerDown;
		pressEntry.callback.AddListener((eventData) =>{ Execute(); } );
		trigger.triggers.Add(pressEntry);
	}
	public void Execute() {

		// Outside VR mode a press does nothing here. The panel receives one label and the current
		// text, with this object as the receiver of the edited value.
		if (GameObject.FindObjectOfType<lanroLia_CameraManager>().isVRModeActiv()) {
			string[] labels = new string[]{ label };
			string[] containedValues = new string[]{ this.inputField.text };
			this.inputManager.init ( labels, containedValues, this,inputField.contentType );
			this.panelConrtolOfInputPanel.fadeIn(); }

		
	}

	public override bool receiveChangedInputContentAndCheckIfValid(int index, string content) {
		// Any content is written back and accepted; index is ignored because only one field is
		// sent.
		this.inputField.text = content;
		return true;
	}

	public override void inFadeOutCase() {

	}
	public override void activateButton() {

	}
	public override void activateButton(string content) {

	}

}
