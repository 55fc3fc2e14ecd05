/*
 * Renames a category through the shared input panel: a click opens the panel prefilled with the
 * current name, and the accepted entry goes to the location attributes object along with the old
 * name.
 */
using UnityEngine;
using UnityEngine.UI;

public class lanroLia_CategoryNameChanger : lanroLia_iInputPanelActivator
{
    private lanroLia_PanelControl panelControlOfInputPanel;
    private lanroLia_InputManager inputManager;

    private Text locationText;

    private lanroLia_MenuEditorAttributesForLocation meAFL;

    // Start is called before the first frame update
    private void Start()
    {
        // The lookups below expect this exact hierarchy depth: the Text sits six parents up and
        // the attributes component five up, so moving this object breaks them.
        panelControlOfInputPanel = FindObjectOfType<lanroLia_InputPanelCustomizer>().GetComponent<lanroLia_PanelControl>();
        inputManager = FindObjectOfType<lanroLia_InputManager>();
        //THIS METHOD does not work if the difference in transform.parent is missing!!
        locationText = transform.parent.parent.parent.parent.parent.parent.GetComponent<Text>();
        meAFL = transform.parent.parent.parent.parent.parent.GetComponent<lanroLia_MenuEditorAttributesForLocation>();
    }

    public override void activateButton()
    {
        string[] headlines = { "Please enter a category name:" };
        string[] contents = { locationText.text };

        panelControlOfInputPanel.fadeIn();
        inputManager.init(headlines, contents, this, InputField.ContentType.Standard);
    }

    public override bool receiveChangedInputContentAndCheckIfValid(int index, string content)
    {
        setLocationText(content);
        return true;
    }

    public void setLocationText(string content)
    {
        // The displayed text is not changed here, so it still holds the old name that is passed as
        // the first argument.
        meAFL.setCategoryName(locationText.text, content);
    }

    public override void inFadeOutCase()
    {
    }

    public override void activateButton(string content)
    {
    }
}
