/*
 * Toggle button for a location's headline. Turning it off deletes the location info at once;
 * turning it on opens a two-field prompt prefilled with the last headline and subheadline, and
 * both are stored through the location attributes menu once the second field arrives.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class lanroLia_HeadlineButton : lanroLia_iInputPanelActivator
{
    private lanroLia_PanelControl panelControlOfInputPanel;
    private lanroLia_InputManager inputManager;
    public lanroLia_MenuEditorAttributesForLocation meafl;
    private string currentName;
    private string currentSubheadline;
    public lanroLia_ImageChanger imageChanger;

    private bool currentActive;
   
    

    // Use this for initialization
    void Start()
    {
        // Finds the shared input panel and input manager in the scene; activateButton relies on
        // both being found here.
        panelControlOfInputPanel = (FindObjectOfType<lanroLia_InputPanelCustomizer>()).GetComponent<lanroLia_PanelControl>() as lanroLia_PanelControl;
        inputManager = FindObjectOfType<lanroLia_InputManager>();
    }

    public void init(bool active, string name, string subheadline)
    {
        
        imageChanger.turnOnImage(active);
        this.currentName = name;
        this.currentSubheadline = subheadline;
        this.currentActive = active;

        }

    public bool isHeadlineActive(){
        return this.currentActive;
		}

    public override void activateButton()
    {
        if (currentActive)
        {
            currentActive = false;
            this.imageChanger.turnOnImage(currentActive);
            this.meafl.createOrDeleteLocationInfo(currentActive, string.Empty, string.Empty);
        }
        else
        {
            string[] labels = { "Please enter a headline:", "(Optional) Please enter a subheadline:"};
            // Null text is replaced by empty strings so the prompt can be prefilled.
            if (this.currentName == null) { this.currentName = string.Empty; }
            if (this.currentSubheadline == null) { this.currentSubheadline = string.Empty; };
            string[] contents = { this.currentName, this.currentSubheadline };
            inputManager.init(labels, contents, this, UnityEngine.UI.InputField.ContentType.Standard);
            panelControlOfInputPanel.fadeIn();
        }
    }
    /// <summary>
    /// Field 0 only stores the headline; any other index stores the subheadline and commits both.
    /// For example, entering "Hall" then "" saves headline "Hall" with an empty subheadline and
    /// turns the image on.
    /// </summary>
    public override bool receiveChangedInputContentAndCheckIfValid(int index, string content)
    {
        if (index == 0)
        {
            this.currentName = content;
        }
        else
        {
            this.currentSubheadline = content;
            this.currentActive = true;
            this.imageChanger.turnOnImage(currentActive);
            this.meafl.createOrDeleteLocationInfo(currentActive, this.currentName, this.currentSubheadline);
        }
        return true;

    }

    public override void activateButton(string content)
    {
    }

    public override void inFadeOutCase()
    {
    }
}
