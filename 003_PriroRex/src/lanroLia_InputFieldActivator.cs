using UnityEngine;
using UnityEngine.UI;

public class lanroLia_InputFieldActivator : MonoBehaviour {
	public InputField inputfield;

	// Use this for initialization
	void Start () {
		
	}

	// Update is called once per frame
	void Update () {
		
	}

	public void activateInputfield(){
		// Blocks the game's own key handling while the field has focus; deactivateInputField must
		// be called to restore it.
		Input.allowInput = false;

		inputfield.ActivateInputField ();
		inputfield.Select ();
	}

	public void deactivateInputField () {
		Input.allowInput = true;
	}
}
