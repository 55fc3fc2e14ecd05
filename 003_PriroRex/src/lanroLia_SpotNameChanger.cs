using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// use for: Sets input from editor-popup to website display and location setting
/// </summary>
public class lanroLia_SpotNameChanger : lanroLia_iInputPanelActivator {

	/// <summary>
	/// The panel control of input panel (for popping up input popup)
	/// </summary>
	private lanroLia_PanelControl panelControlOfInputPanel;

	/// <summary>
	/// The input manager (for popping up input popup)
	/// </summary>
	private lanroLia_InputManager inputManager;

	/// <summary>
	/// The text component of the slideshow (need the connect these so that the display on the website gets updated, too if set locally)
	/// </summary>
	private Text slideshowText;

	/// <summary>
	/// The menu editor attributes for slideshow script (needed to pass the updated values)
	/// </summary>
	private lanroLia_MenuEditorAttributesForSlideshow meafs;

	/// <summary>
	/// The type of the spot (slideshow or hotspot)
	/// </summary>
	private lanroLia_SpotsAttributesStruct.TypeOfSpot currentType;

	/// <summary>
	/// The name of the current spot (used to pre-fill the input popup).
	/// </summary>
	private string currentName;

	/// <summary>
	/// The subheadline of the current spot (used to pre-fill the input popup).
	/// </summary>
	private string currentSubheadline;

	/// <summary>
	/// Sets the reference to the panel control of the input popup and reference to slideshowText in parent
	/// </summary>
	void Start () {
		// Both lookups must find an instance, or Start throws; the input popup is shared by every
		// spot in the scene.
		panelControlOfInputPanel = FindObjectOfType<lanroLia_InputPanelCustomizer>().GetComponent<lanroLia_PanelControl>();
		inputManager = FindObjectOfType<lanroLia_InputManager>();
		// Fixed hierarchy depth: the Text sits five levels up and the attributes script four
		// levels up, so moving this button in the prefab breaks both references.
		slideshowText = transform.parent.parent.parent.parent.parent.GetComponent<Text>();
		meafs = transform.parent.parent.parent.parent.GetComponent<lanroLia_MenuEditorAttributesForSlideshow>();
	}

	/// <summary>
	/// Inits the values of the spot in editor menu
	/// </summary>
	/// <param name="type">Type of spot</param>
	/// <param name="name">Headline/Name of spot</param>
	/// <param name="subheadline">Subheadline of spot</param>
	public void init(lanroLia_SpotsAttributesStruct.TypeOfSpot type, string name, string subheadline) {
		// Must be called before activateButton; until then the type is the enum default and the
		// popup content is empty.
		currentType = type;
		currentName = name;
		currentSubheadline = subheadline;
	}

	/// <summary>
	/// Activates button: pops up the suiting input popup
	/// </summary>
	public override void activateButton() {
		// Types other than slideshow and infoSpot open no popup.
		if (currentType == lanroLia_SpotsAttributesStruct.TypeOfSpot.slideshow) {
			string[] labels = {"Please enter a slideshow name:"};
			string[] contents = {currentName};
			
			inputManager.init (labels, contents, this);
			panelControlOfInputPanel.fadeIn ();
		} else if (currentType == lanroLia_SpotsAttributesStruct.TypeOfSpot.infoSpot) {
			string[] labels = {"Please enter a headline:", "(Optional) Please enter a subheadline:"};
			string[] contents = {currentName, currentSubheadline};
			
			// Info spots get a second, optional field; "Empty headline" is passed for the case
			// where the headline is left blank.
			inputManager.init (labels, contents, this, lanroLia_InputManager.typeOfContent.normal, "Empty headline");
			panelControlOfInputPanel.fadeIn ();	
		}
	}

	/// <summary>
	/// Activates button with content
	/// </summary>
	/// <param name="content">Content.</param>
	public override void activateButton(string content) {
	}

	/// <summary>
	/// Receives changed input content (popped up) and checks if it is valid (e.g. content.length > 0)
	/// </summary>
	/// <returns><c>true</c>, if input content is valid, <c>false</c> otherwise.</returns>
	/// <param name="index">Index (usually 0, at hp infospots 1)</param>
	/// <param name="content">Content</param>
	public override bool receiveChangedInputContentAndCheckIfValid(int index, string content) {
		// Slideshow names are accepted even when empty.
		if (currentType == lanroLia_SpotsAttributesStruct.TypeOfSpot.slideshow) {
			currentName = content;
			setSlideshowText(content);
			return true;
		}

		if (currentType == lanroLia_SpotsAttributesStruct.TypeOfSpot.infoSpot) {
			// Index 0 is the headline and must be non-empty; returning false rejects the input.
			if (index == 0) {	// title
				if (content.Length > 0) {
					// The headline only updates the local text here; it is passed on with the
					// subheadline when index 1 arrives, so the subheadline must come after the
					// headline.
					slideshowText.text = content;
					currentName = content;
					return true;
				} else {
					return false;
				}
			} else {			// content
				currentSubheadline = content;
				setHeadlineAndSubheadlineOfPOI(currentName, currentSubheadline);
				return true;
			}
		}
		// Unknown spot types accept any input without storing it.
		return true;
	}

	/// <summary>
	/// Sets the text of the slideshow (and sets the change in MenuEditorAttributesForSlideshow)/(and calls the method to send the new value to the website)
	/// </summary>
	/// <param name="content">Content</param>
	public void setSlideshowText(string content) {
		slideshowText.text = content;
		// Passes the name on so the website display is updated too, not just the local label.
		meafs.setSlideshowName(content);
	}

	/// <summary>
	/// Sets the headline and subheadline of POI
	/// </summary>
	/// <param name="headline">Headline</param>
	/// <param name="subheadline">Subheadline</param>
	public void setHeadlineAndSubheadlineOfPOI(string headline, string subheadline) {
		meafs.setHeadlineAndSubheadlineOfPOI(headline, subheadline);
	}

	/// <summary>
	/// Unused. Called when input popup is fading out
	/// </summary>
	public override void inFadeOutCase() {
	}
}
