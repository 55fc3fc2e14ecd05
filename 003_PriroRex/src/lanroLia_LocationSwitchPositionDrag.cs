/*
 * Keeps the entries picked up for moving in the location menu and shows their names on a panel
 * attached to the crosshair. Entries are added by activate, removed one at a time by
 * deleteMeOutOfDrag and cleared by deactivate; removing the last one ends drop mode through the
 * menu manager.
 */
using UnityEngine;
using UnityEngine.UI;

public class lanroLia_LocationSwitchPositionDrag : MonoBehaviour {

    public GameObject panel;
    public Text locationText;
    public System.Collections.Generic.List<lanroLia_SwitchEntryStruct> allListEntries;
    private lanroLia_MenuManager menuMan;

    private void Awake()
    {
        // Reparenting under the current crosshair makes the panel follow the view. deactivate runs
        // before the list is created here, which is why it checks for null.
        this.transform.parent = FindObjectOfType<lanroLia_Crosshair>().getCurrentCrosshair();
        deactivate();
        allListEntries = new System.Collections.Generic.List<lanroLia_SwitchEntryStruct>();
        menuMan = FindObjectOfType<lanroLia_MenuManager>();
    }

    // Use this for initialization
    void Start () {
    }
	

    public bool containsCategory(string name) {
        bool isInList = false;
        foreach (lanroLia_SwitchEntryStruct item in allListEntries)
        {
            if (item.locationName == name) {
                isInList = true;
            }
        }
        return isInList;
    }

    public bool containsLocationId(string id) {
        bool isInList = false;
        foreach (lanroLia_SwitchEntryStruct item in allListEntries)
        {
            if (item.locationID == id)
            {
                isInList = true;
            }
        }
        return isInList;
    }

    /// <summary>
    /// Appends without checking for duplicates, then refreshes the label and shows the panel.
    /// </summary>
    public void activate(string locationName, string locationID, bool isCategory, string categoryPath)
    {
        allListEntries.Add(new lanroLia_SwitchEntryStruct(locationName,locationID,isCategory,categoryPath));
        updateText();
        panel.SetActive(true);
    }

    public void activateWithLastParams() {
    }

    public void deactivate() {

        if (this.allListEntries != null) {
            
            this.allListEntries.Clear();
        }
        panel.SetActive(false);
    }

    /// <summary>
    /// Hides the panel but keeps the selection, so a following action can still read
    /// allListEntries.
    /// </summary>
    public void deactivateButKeepList()
    {
        panel.SetActive(false);
    }

    /// <summary>
    /// Removes only the first entry matching by name for categories or by id for locations. The
    /// break is required: changing the list inside foreach would make the next iteration throw.
    /// </summary>
    public void deleteMeOutOfDrag(bool isCategory, string entryNameOrID) {
        if (isCategory)
        {
            int i = 0;
            foreach (lanroLia_SwitchEntryStruct item in allListEntries)
            {

                if (item.locationName == entryNameOrID)
                {
                    allListEntries.Remove(item);
                    break;
                }
                i++;
            }

        }
        else {
            int i = 0;
            foreach (lanroLia_SwitchEntryStruct item in allListEntries)
            {

                if (item.locationID == entryNameOrID)
                {
                    allListEntries.Remove(item);
                    break;
                }
                i++;
            }
        }
        //Last one removed, turn off
        if (allListEntries.Count > 0)
        {
            updateText();
            menuMan.updateMenu(true);
        }
        else {
            menuMan.stopDropLocMode();
        }



    }

    /// <summary>
    /// Joins names with a trailing separator, e.g. entries Hall and Roof give "Hall, Roof, ".
    /// </summary>
    private void updateText()
    {
        string newText = string.Empty;
        foreach (lanroLia_SwitchEntryStruct item in allListEntries)
        {
            newText = newText + item.locationName + ", ";
        }
        locationText.text = newText;
    }

    // Update is called once per frame
    void Update () {
		
	}
}
