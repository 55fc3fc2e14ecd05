/*
 * Drives an on-screen keyboard panel that walks a caller through one or more entries. init stores
 * the headline and content arrays and the lanroLia_iInputPanelActivator that opened the panel. Key
 * buttons edit a working string that is copied into inputField, and submit hands that string to
 * the activator to accept or reject. An accepted entry moves on to the next index or, on the last
 * one, fades the panel out; a rejected one shows the fail message. fadeOut stops the refocusing
 * and sets Input.allowInput back to true.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine.EventSystems;
using UnityEngine;
using UnityEngine.UI;

public class lanroLia_InputManager : MonoBehaviour {

	/// <summary>
	/// customerIDForGearVR makes addKeyToContent insert a hyphen after the third character.
	/// </summary>
	public enum typeOfContent {
		normal,
		customerIDForGearVR
	}

	public  Text headline;
	/// <summary>
	/// Mode indicators indexed 0 capslock, 1 non-capslock, 2 special. activateMode needs at least
	/// three entries.
	/// </summary>
	public GameObject[] state;
	public lanroLia_PanelControl panelConrtol;
	private lanroLia_iInputPanelActivator inputPanelActivator;

	public GameObject switchButton;
	public GameObject specialButtons;
	public GameObject allKeyButtons;
	public GameObject numberEtcButtons;

	public string[] currentHeadlines;
	public string[] currentContents; 
	/// <summary>
	/// Working copy of the entry being edited. inputField.text is overwritten from it after every
	/// key, so text typed on a physical keyboard must be copied in by saveKeyboardInput before
	/// submit sees it.
	/// </summary>
	private string currentContentInput;
	private int currentIndex = 0;
	public InputField inputField;
	public GameObject closeButton;

	public enum inputMode{
		capslock,
		nonCapsloch,
		specialButton
	}

	private inputMode currentInputMode = inputMode.capslock;
	public bool reactivateFix;
	public typeOfContent currentTypeOfContent = typeOfContent.normal;
	public Text failedMessage;
	string currentFailMessage;
	private lanroLia_CameraManager cameraManager;
	private AndroidJavaObject activity;

	public void init(string[] headlines, string[] contents, lanroLia_iInputPanelActivator inputPanelActivator, InputField.ContentType unityContentType = InputField.ContentType.Standard) {
		// The fail message is cleared here, so a rejected submit after this overload shows an
		// empty message.
		currentFailMessage = string.Empty;
		failedMessage.text = string.Empty;
		currentIndex = 0;
		currentContents = contents;
		currentHeadlines = headlines;
		this.inputPanelActivator = inputPanelActivator;
		reactivateFix = true;
		Input.allowInput = false;
		currentTypeOfContent = typeOfContent.normal;
		inputField.contentType = unityContentType;
		initAtIndex (0); 
		// This check runs after initAtIndex, which always switches to non-capslock, so email,
		// decimal and IP fields end up on the number layout.
		if (inputField.contentType == InputField.ContentType.EmailAddress || inputField.contentType == InputField.ContentType.DecimalNumber || inputField.contentType == InputField.ContentType.IPAddress) {
			activateMode (inputMode.specialButton);
		}
	}

	/// <summary>
	/// Only used for temporarially inputfields. (Needed for Recovery Password in ActionCenterEntry.
	/// </summary>
	/// <param name="headlines">Headlines.</param>
	/// <param name="contents">Contents.</param>
	/// <param name="inputPanelActivator">Input panel activator.</param>
	/// <param name="newTypeOfContent">New type of content.</param>
	public void init(string[] headlines, string[] contents, lanroLia_iInputPanelActivator inputPanelActivator, typeOfContent newTypeOfContent) {
		currentFailMessage = string.Empty;
		failedMessage.text = string.Empty;
		currentIndex = 0;
		currentContents = contents;
		currentHeadlines = headlines;
		this.inputPanelActivator = inputPanelActivator;
		reactivateFix = true;
		Input.allowInput = false;
		// This overload keeps whatever inputField.contentType the previous init set.
		currentTypeOfContent = newTypeOfContent;
		initAtIndex (0);
	}

	public void init(string[] headlines, string[] contents, lanroLia_iInputPanelActivator inputPanelActivator, typeOfContent newTypeOfContent, string failMessage) {
		Debug.Log ("lanroLia_InputManager.init(...)");
		currentFailMessage = failMessage;
		failedMessage.text = string.Empty;
		currentIndex = 0;
		currentContents = contents;
		currentHeadlines = headlines;
		this.inputPanelActivator = inputPanelActivator;
		reactivateFix = true;
		Input.allowInput = false;
		currentTypeOfContent = newTypeOfContent;
		initAtIndex (0);
	}

	private void initAtIndex(int index) {
		// Both arrays need an entry at index. The layout returns to non-capslock for every new
		// entry.
		headline.text = currentHeadlines [index];
		failedMessage.text = string.Empty;
		inputField.text = currentContents [index];
		activateMode (inputMode.nonCapsloch);
		currentContentInput = currentContents [index];
	}

	public void saveKeyboardInput() {
		currentContentInput = inputField.text;
	}

	public void reactivateInputField() {
		Debug.Log ("Reactivating input field");
		// Focus is taken at once and the caret moved to the end. At frame end the coroutine moves
		// to the end again without selecting text, if the field is still selected.
		inputField.ActivateInputField ();
		setCursorInputField (inputField);
		setCarotPositionFix ();
    }

	public void setCarotPositionFix() {
		Debug.Log ("Should Work");
		inputField.caretPosition = inputField.text.Length;
	}

	public void cardBoardFix() {
		// cameraManager is assigned in Start, so Start must have run before this.
		if (cameraManager.mode == lanroLia_CameraManager.screenModes.cardboardMode) {
			submit ();
		}
	}

	void setCursorInputField(InputField inputField) {
		if(inputField != null)
		{
			StartCoroutine(ActivateInputFieldWithoutSelection( inputField ));
		}
	}

	IEnumerator ActivateInputFieldWithoutSelection(InputField inputField) {
		inputField.ActivateInputField();
		yield return new WaitForEndOfFrame();
		if(EventSystem.current.currentSelectedGameObject == inputField.gameObject)
		{
			inputField.MoveTextEnd( false );
		}
	}

	public void activateMode (inputMode mode) {
		currentInputMode = mode;

		if (mode == inputMode.capslock) {
			// Every indicator is hidden first, so only the one for the new mode stays visible.
			foreach (var item in state) {
				item.SetActive (false);
			}

			switchButton.SetActive (true);
			specialButtons.SetActive(true);
			allKeyButtons.SetActive(true);
			numberEtcButtons.SetActive (false);

			state [0].SetActive (true);
		} else if (mode == inputMode.nonCapsloch) {
			foreach (var item in state) {
				item.SetActive (false);
			}

			switchButton.SetActive (true);
			specialButtons.SetActive(true);		
			allKeyButtons.SetActive(true);
			numberEtcButtons.SetActive (false);

			state [1].SetActive (true);

		} else if (mode == inputMode.specialButton) {
			foreach (var item in state) {
				item.SetActive (false);
			}

			switchButton.SetActive (true);
			specialButtons.SetActive(false);
			allKeyButtons.SetActive(false);
			numberEtcButtons.SetActive (true);

			state [2].SetActive (true);
		} 
	}

	public void addKeyToContent (string key) {
		if (currentInputMode == inputMode.capslock) {
			// Capslock applies to one key only: that key is upper-cased and the layout drops back
			// to non-capslock.
			key = key.ToUpper ();
			activateMode (inputMode.nonCapsloch);
		}

		Debug.Log ("Add: " + key + " to: " + currentContentInput);
		currentContentInput = currentContentInput + key;
		// Only length 3 passes, so just one hyphen is added. Typing A, B, C gives "ABC-", then D
		// and E give "ABC-DE" with length 6, which fails the < 6 test.
		if (currentTypeOfContent == typeOfContent.customerIDForGearVR && currentContentInput.Length % 3 == 0 && currentContentInput.Length < 6) {
			currentContentInput = currentContentInput + "-";
		}
		inputField.text = currentContentInput;
	}

	public void toggleCapslockNonCapslock () {
		// Any mode other than capslock, including the special layout, switches to capslock.
		if (currentInputMode == inputMode.capslock) {
			activateMode (inputMode.nonCapsloch);
		} else {
			activateMode (inputMode.capslock);
		}
	}

	public void Update () {
		// While reactivateFix is set, the field is refocused on every frame it has lost focus.
		if (reactivateFix == true && inputField.isFocused == false) {
			reactivateInputField ();
		}

		if (panelConrtol.IsFadedIn == true) {
            if (Input.GetKeyDown(KeyCode.Return))
            {
                Debug.Log("Return pressed");
                submit();
            }
        }
	}

	public void toggleNonCapslockAndSpecialState() {
		if (currentInputMode == inputMode.nonCapsloch || currentInputMode == inputMode.capslock) {
			activateMode (inputMode.specialButton);
		} else {
			activateMode (inputMode.nonCapsloch);
		}
	}

	public void removeKey() {
		// An empty string stays as it is. A hyphen inserted for customer IDs is removed like any
		// typed character.
		if(currentContentInput != string.Empty) {
			currentContentInput = currentContentInput.Remove (currentContentInput.Length - 1);
			inputField.text = currentContentInput;
		}
	}

	public void submit() {
		Debug.Log ("Submitting: " + currentContentInput);

		// Example with two headlines: submitting index 0 advances to 1 if accepted. Index 1 is the
		// last, so an accepted entry there fades the panel out. The activator always gets the
		// index being submitted.
		if (currentIndex >= currentHeadlines.Length - 1) {
			if (inputPanelActivator.receiveChangedInputContentAndCheckIfValid (currentIndex, currentContentInput)) {
				panelConrtol.fadeOut ();
			} else {
				failedMessage.text = currentFailMessage;
			}
		} else {
			if (inputPanelActivator.receiveChangedInputContentAndCheckIfValid (currentIndex, currentContentInput)) {
				currentIndex++;
				initAtIndex (currentIndex);
			} else {
				failedMessage.text = currentFailMessage;
			}
		}
	}

	public void fadeOut() {
		// Ends the refocusing in Update. inputPanelActivator stays null until the first init,
		// hence the check.
		reactivateFix = false;
		Input.allowInput = true;

		if (inputPanelActivator != null) {
			inputPanelActivator.inFadeOutCase ();
		}
	}

	// Use this for initialization
	void Start () {
		if (closeButton != null) {
			if (lanroLia_CameraManager.IsVRModeActiv == true) {
				closeButton.SetActive (false);
			} else {
				closeButton.SetActive (true);
			}
		}

		cameraManager = FindObjectOfType<lanroLia_CameraManager> ();
		// In cardboard mode the field cannot be used directly, so the on-screen keys are the way
		// to edit it.
		if (cameraManager.mode == lanroLia_CameraManager.screenModes.cardboardMode) {
			inputField.interactable = false;
		} else {
			inputField.interactable = true;
		}
	}
}
