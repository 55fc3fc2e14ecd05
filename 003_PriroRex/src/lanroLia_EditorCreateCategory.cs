/*
 * Creates a category from the entries currently selected in the location drag list. The button
 * opens a one-field name prompt and hides the drag panel while keeping its list; the entered name
 * then wraps each selected entry, and drop mode ends.
 */
using UnityEngine;

public class lanroLia_EditorCreateCategory : lanroLia_iInputPanelActivator
{
    public lanroLia_InputManager inputManager;
    public lanroLia_PanelControl panelConrtolOfInputPanel;
    private string headline;
    private string subheadline;
    public lanroLia_EditorAttributeSaver editorAttributeSaver;
    public lanroLia_LocationSwitchPositionDrag locationSwitchPositionDrag;
    public lanroLia_MenuManager menuManager;


    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }
    public override void activateButton()
    {
        string[] labels = { "Please enter a category name:" };
        string[] contents = { string.Empty };
        inputManager.init(labels, contents, this, UnityEngine.UI.InputField.ContentType.Standard);
        panelConrtolOfInputPanel.fadeIn();
        locationSwitchPositionDrag.deactivateButKeepList();
    }

    /// <summary>
    /// Walks the selected entries from last to first: categories are nested under the new name at
    /// the current category path, locations go into the path joined directly with the name. Any
    /// name is accepted, since true is always returned.
    /// </summary>
    public override bool receiveChangedInputContentAndCheckIfValid(int index, string content)
    {
        Debug.Log("CreateCategory: " + menuManager.GetCurrentCategoryPathAsOneString() + content);
        System.Collections.Generic.List<lanroLia_SwitchEntryStruct> allEntries = menuManager.LocationSwitchPositionDrag1.allListEntries;
        int forNum = allEntries.Count - 1;
        for (int i = forNum; i >= 0; i--)
        {
            Debug.Log("EntryNSA: " + allEntries[i].locationName);
            if (allEntries[i].isCategory)
            {
                editorAttributeSaver.createCategoryWithCategory(menuManager.GetCurrentCategoryPathAsOneString(), content, allEntries[i].locationName);
            }
            else
            {
                editorAttributeSaver.createCategoryWithLocation(menuManager.GetCurrentCategoryPathAsOneString() + content, allEntries[i].locationID);
            }
        }
        menuManager.stopDropLocMode();
        return true;
    }

    public void deactivateLocationSwitch()
    {
        locationSwitchPositionDrag.deactivate();
    }

    public override void inFadeOutCase()
    {
    }

    public override void activateButton(string content)
    {
    }
}
