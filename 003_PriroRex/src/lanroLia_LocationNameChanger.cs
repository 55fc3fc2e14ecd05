/*
 * Button that renames a location through a one-field prompt prefilled with the text on the
 * location label. The label is found six parents up and the location attributes menu five parents
 * up, so both lookups depend on the exact hierarchy depth.
 */
using UnityEngine;
using UnityEngine.UI;


public class lanroLia_LocationNameChanger : lanroLia_iInputPanelActivator
{

    private lanroLia_PanelControl panelControlOfInputPanel;
    private lanroLia_InputManager inputManager;
    private Text locationText;
    private lanroLia_MenuEditorAttributesForLocation meAFL;

    // Use this for initialization
    void Start()
    {
        panelControlOfInputPanel = (FindObjectOfType<lanroLia_InputPanelCustomizer>()).GetComponent<lanroLia_PanelControl>() as lanroLia_PanelControl;
        inputManager = FindObjectOfType<lanroLia_InputManager>();
        locationText = this.transform.parent.parent.parent.parent.parent.parent.GetComponent<Text>();
        meAFL = this.transform.parent.parent.parent.parent.parent.GetComponent<lanroLia_MenuEditorAttributesForLocation>() as lanroLia_MenuEditorAttributesForLocation;

    }

    public override void activateButton()
    {
        string[] labels = { "Please enter a location name:" };
        string[] contents = { locationText.text };
        panelControlOfInputPanel.fadeIn();
        inputManager.init(labels, contents, this, UnityEngine.UI.InputField.ContentType.Standard);
    }

    public override bool receiveChangedInputContentAndCheckIfValid(int index, string content)
    {
        setLocationText(content);
        return true;
    }


    /// <summary>
    /// Updates the visible label first, then stores the name through the location attributes menu;
    /// it also works when called directly without the prompt.
    /// </summary>
    public void setLocationText(string content) {
        locationText.text = content;
        meAFL.setLocationName(content);
    }

    public override void activateButton(string content)
    {
    }

    public override void inFadeOutCase()
    {
    }
}
