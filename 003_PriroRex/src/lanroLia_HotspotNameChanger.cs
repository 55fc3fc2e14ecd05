/*
 * Button that renames a hotspot through a one-field prompt prefilled with its current name,
 * passing the result to the hotspot attributes menu found four parents up in the hierarchy.
 */
using UnityEngine;

public class lanroLia_HotspotNameChanger : lanroLia_iInputPanelActivator
{

    private lanroLia_PanelControl panelControlOfInputPanel;
    private lanroLia_InputManager inputManager;
    private lanroLia_MenuEditorAttributesForHotspots meAFH;




    public override void activateButton()
    {
        string[] labels = { "Please enter a hotspot name:" };
        string[] contents = { this.meAFH.currentHotspotName() };
        panelControlOfInputPanel.fadeIn();
        inputManager.init(labels, contents, this, UnityEngine.UI.InputField.ContentType.Standard);
    }



    public override void activateButton(string content)
    {
    }

    public override void inFadeOutCase()
    {
    }

    // Use this for initialization
    void Start()
    {
        panelControlOfInputPanel = (FindObjectOfType<lanroLia_InputPanelCustomizer>()).GetComponent<lanroLia_PanelControl>() as lanroLia_PanelControl;
        inputManager = FindObjectOfType<lanroLia_InputManager>();
        // The attributes menu must sit exactly four levels above this button; changing the
        // hierarchy depth breaks this lookup.
        meAFH = this.transform.parent.parent.parent.parent.GetComponent<lanroLia_MenuEditorAttributesForHotspots>() as lanroLia_MenuEditorAttributesForHotspots;


    }

    // Update is called once per frame
    void Update()
    {

    }

    /// <summary>
    /// Any text is accepted and forwarded unchanged.
    /// </summary>
    public override bool receiveChangedInputContentAndCheckIfValid(int index, string content)
    {
        meAFH.changeHotspotName(content);
        return true;
    }
}
