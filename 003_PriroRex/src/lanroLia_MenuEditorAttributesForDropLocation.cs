/*
 * Drop-mode controls on one location or category row of the menu. initAttributes resets all
 * buttons, then shows either the stop-dragging control, if the row is already in the drag list, or
 * the drop button. Hover toggles the row's button group and, for rows not being dragged, the
 * add-to-drag control. Dropping on a row moves every selected entry after that row through the
 * attribute saver, then ends drop mode.
 */
using UnityEngine;
using UnityEngine.UI;

public class lanroLia_MenuEditorAttributesForDropLocation : lanroLia_iHoverableAttrbute{
    private lanroLia_EditorAttributeSaver eas;
    private lanroLia_DropLocationAttributesStruct dropLocAtts;
    public GameObject dropButton;
    public GameObject dropButtonCategory;
    private lanroLia_MenuManager menuMan;
    public GameObject buttondropLocParent;
    public GameObject buttondropLocCatParent;
    public GameObject drageMeTooParent;
    public GameObject stopDraggingMe;

    private bool isDragging;

    // Use this for initialization
    void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}

    /// <summary>
    /// Must run before any hover or button callback, since those read dropLocAtts and menuMan.
    /// Everything is hidden first, then only the group matching category or location is turned on.
    /// </summary>
    public void initAttributes(lanroLia_DropLocationAttributesStruct dropLocAtt, lanroLia_EditorAttributeSaver eas, lanroLia_MenuManager menuManager) {
        this.eas = eas;
        this.dropLocAtts = dropLocAtt;
        this.menuMan = menuManager;

        this.drageMeTooParent.SetActive(false);
        this.stopDraggingMe.SetActive(false);
        this.isDragging = false;

        this.dropButton.SetActive(false);
        this.dropButtonCategory.SetActive(false);
        this.buttondropLocCatParent.SetActive(false);
        this.buttondropLocParent.SetActive(false);

        if (dropLocAtts.isCategory)
        {
            buttondropLocCatParent.SetActive(true);
            // A category already in the drag list is marked as dragging and its parent's hover
            // controls are hidden.
            if (menuMan.LocationSwitchPositionDrag1.containsCategory(dropLocAtts.categoryName))
            {
                this.transform.parent.GetComponent<lanroLia_LocationHover>().showControls(false);
                isDragging = true;
                stopDraggingMe.SetActive(true);
            }
            else
            {
                dropButtonCategory.SetActive(true);
            }

        }
        else
        {
            buttondropLocParent.SetActive(true);
            if (menuMan.LocationSwitchPositionDrag1.containsLocationId(dropLocAtts.id))
            {
                isDragging = true;
                stopDraggingMe.SetActive(true);
            }
            else
            {
                dropButton.SetActive(true);
            }
                
        }
    }

    public override void onHoverEntry()
    {
        if (dropLocAtts.isCategory)
        {
            buttondropLocCatParent.SetActive(true);
        }
        else
        {
            buttondropLocParent.SetActive(true);
        }
        // A row being dragged never shows the add-to-drag control.
        if (!isDragging)
        {
            drageMeTooParent.SetActive(true);
        }
    }

    public override void onHoverLeave()
    {
        if (dropLocAtts.isCategory)
        {
            
            buttondropLocCatParent.SetActive(false);
        }
        else
        {
            buttondropLocParent.SetActive(false);
        }
        if (!isDragging)
        {
            drageMeTooParent.SetActive(false);
        }
    }

    /// <summary>
    /// Categories leave the drag list by name, locations by id, matching how deleteMeOutOfDrag on
    /// the list compares them.
    /// </summary>
    public void deleteMeOutOfDrag() {
        if (dropLocAtts.isCategory)
        {
            menuMan.LocationSwitchPositionDrag1.deleteMeOutOfDrag(dropLocAtts.isCategory, dropLocAtts.locOrCatName);
        }
        else {
            menuMan.LocationSwitchPositionDrag1.deleteMeOutOfDrag(dropLocAtts.isCategory, dropLocAtts.id);
        }
        
    }

    public void cancelDropMode() {
        menuMan.stopDropLocMode();
    }

    public void startDropLocMode() {
        menuMan.startDropLocMode(dropLocAtts.id, dropLocAtts.locOrCatName, dropLocAtts.isCategory, dropLocAtts.categoryPath);
    }

    /// <summary>
    /// This row is the drop target. Each selected entry, walked from last to first, is placed after
    /// it with the call that fits the pair: category or location moved, after a category or a
    /// location. For example a dragged location dropped on a category row calls
    /// putLocationAfterAnotherCategory with the row's category path.
    /// </summary>
    public void stopDropMode() {
        System.Collections.Generic.List<lanroLia_SwitchEntryStruct> allEntries = menuMan.LocationSwitchPositionDrag1.allListEntries;
        int forNum = allEntries.Count - 1;
        for (int i = forNum; i >= 0; i--)
        {
            if (allEntries[i].isCategory)
            {
                if (dropLocAtts.isCategory)
                {
                    eas.putCategoryAfterAnotherCategory(allEntries[i].categoryPath, dropLocAtts.categoryPath, allEntries[i].locationName);
                }
                else {
                    eas.putCategoryAfterAnotherLocation(allEntries[i].categoryPath, dropLocAtts.id, allEntries[i].locationName);
                }
            }
            else
            {
                if (dropLocAtts.isCategory)
                {
                    eas.putLocationAfterAnotherCategory(allEntries[i].locationID, dropLocAtts.categoryPath);
                }
                else {
                    eas.putLocationAfterAnother(allEntries[i].locationID, dropLocAtts.id);
                }
            }
        }
        menuMan.stopDropLocMode();
    }
}
