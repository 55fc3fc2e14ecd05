/*
 * Edits one setting value through the shared input panel: init sets the shown value and the
 * prompt, a click opens the panel prefilled with that value, and the accepted entry is written to
 * the label and to the settings attributes three parents up.
 */
using UnityEngine;
using UnityEngine.UI;

public class lanroLia_ChangeSettingName : lanroLia_iInputPanelActivator
{
    private lanroLia_PanelControl panelControlOfInputPanel;
    private lanroLia_InputManager inputManager;

    public Text settingText;
    private lanroLia_MenuEditorAttributesForSettings meafs;
    private string currentHeadline;

    // Start is called before the first frame update
    private void Start()
    {
        panelControlOfInputPanel = FindObjectOfType<lanroLia_InputPanelCustomizer>().GetComponent<lanroLia_PanelControl>();
        inputManager = FindObjectOfType<lanroLia_InputManager>();
        meafs = transform.parent.parent.parent.GetComponent<lanroLia_MenuEditorAttributesForSettings>();
    }

    /// <summary>
    /// Must run before activateButton, otherwise the panel headline is null.
    /// </summary>
    public void init(string headline, string content)
    {
        settingText.text = content;
        currentHeadline = "Please enter: " + headline;
    }

    public override void activateButton()
    {
        string[] headlines = { currentHeadline };
        string[] contents = { settingText.text };

        inputManager.init(headlines, contents, this, InputField.ContentType.Standard);
        panelControlOfInputPanel.fadeIn();
    }

    public override bool receiveChangedInputContentAndCheckIfValid(int index, string content)
    {
        setSettingsText(content);
        return true;
    }

    /// <summary>
    /// Every entry is accepted, so an empty string also reaches the label and the attributes
    /// object.
    /// </summary>
    public void setSettingsText(string content)
    {
        settingText.text = content;
        meafs.changeInputfieldText(content);
    }

    public override void inFadeOutCase()
    {
    }

    public override void activateButton(string content)
    {
    }
}
