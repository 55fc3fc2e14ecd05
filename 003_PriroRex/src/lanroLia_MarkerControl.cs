/*
 * Moves a highlight marker to the menu entry being pointed at, so that one entry at a time is
 * highlighted. setMarker remembers the last Text, hoverable attribute and runtime location ID it
 * highlighted. On a new target it restores the previous entry's normal colour, sends hover-leave
 * and hover-entry, colours the new entry, moves the marker, and chooses between the play and
 * next-category buttons. activateMarke shows or hides the marker images and, when hiding, restores
 * the remembered entry's colour. resetMarker forgets the remembered entry without recolouring it.
 */
using UnityEngine.UI;
using UnityEngine;

/**
 * Control Scrollwheel and Moving circle that that moves with the selection of the menu enrties
 */

public class lanroLia_MarkerControl : MonoBehaviour {

    public lanroLia_MenuManager menuMan;

    /// <summary>
    /// Category name or location ID of the last highlighted entry, returned by getLastId; it is
    /// empty until the first successful setMarker.
    /// </summary>
    private string id;
	
	public GameObject btnPlay;
	public GameObject btnNextCategory;

    public Image[] allimageComponentsofMarker;
	/// <summary>
	/// Text of the highlighted entry; setMarker compares against it to ignore repeated calls for
	/// the same entry.
	/// </summary>
	private Text oldMesh;

    private lanroLia_iHoverableAttrbute oldHoverableAttribute;

    private lanroLia_RuntimeLocationID oldRuntimeLocationID;

    public lanroLia_PanelControl panelControlOfLocationMenu;

    public lanroLia_CustomColorChanger normalCustomColor;
    public lanroLia_CustomColorChanger highlightedCustomColor;

	// Use this for initialization
	void Start () {
        id = string.Empty;
    }

    // Update is called once per frame
    void Update () {
	}

    /// <summary>
    /// When hiding, the remembered entry goes back to the normal colour (the custom colour if
    /// lanroLia_XML.useCustomColors, else black) but stays remembered, so a later setMarker with
    /// the same Text returns early. oldRuntimeLocationID is used whenever oldMesh is set, so
    /// setMarker assigns both together.
    /// </summary>
    public void activateMarke(bool active) {

        if(!active && oldMesh != null)
        {
            if (lanroLia_XML.useCustomColors)
            {
                oldMesh.color = normalCustomColor.colorLoaded;
                oldRuntimeLocationID.changeColor(normalCustomColor.colorLoaded, false);
            }
            else
            {
                oldMesh.color = new Color(0, 0, 0);
                oldRuntimeLocationID.changeColor(new Color(0, 0, 0), false);
            }

        }

        foreach(Image i in allimageComponentsofMarker) {
            i.enabled = active;
        }
    }

    /// <summary>
    /// Clears the remembered entry and hover target without recolouring or sending hover-leave, so
    /// the next setMarker treats any entry as new; oldRuntimeLocationID and id are kept.
    /// </summary>
    public void resetMarker()
    {
        oldMesh = null;
        oldHoverableAttribute = null;
    }

    /// <summary>
    /// Acts only when position.y lies strictly between -150 and 150 and the location menu panel is
    /// faded in; otherwise the call does nothing. The marker is moved to pos, not to position.
    /// </summary>
    public void setMarker(Vector3 position, string title, bool isCategory, string categoryNameOrID, bool active, bool noControl, Text textMesh, lanroLia_iHoverableAttrbute hoverableAttribute, lanroLia_RuntimeLocationID runtimeLocationID, Vector3 pos)
    {
        if (position.y < 150.0f && position.y > -150.0f)
        {
            if (panelControlOfLocationMenu.IsFadedIn)
            {
                if (oldMesh != null)
                {
                    // A different Text means the highlight moved, so the old entry gets its normal
                    // colour back first; the same Text ends the call with nothing changed.
                    if (oldMesh != textMesh)
                    {
                        if (lanroLia_XML.useCustomColors)
                        {
                            oldMesh.color = normalCustomColor.colorLoaded;
                            oldRuntimeLocationID.changeColor(normalCustomColor.colorLoaded, false);
                        }
                        else
                        {
                            oldMesh.color = new Color(0, 0, 0);
                            oldRuntimeLocationID.changeColor(new Color(0, 0, 0), false);
                        }
                        oldMesh = null;
                        oldRuntimeLocationID = null;
                    }
                    else
                    {
                        return;
                    }
                }

                if (oldHoverableAttribute != null)
                {
                    // Hover leave is sent to both the attribute and its lanroLia_EditorMenuGlobalUI, so
                    // that component must be on the same object.
                    if (oldHoverableAttribute != hoverableAttribute)
                    {
                        oldHoverableAttribute.onHoverLeave();
                        oldHoverableAttribute.GetComponent<lanroLia_EditorMenuGlobalUI>().onHoverLeave();
                        oldHoverableAttribute = null;
                    }
                    else
                    {
                        // An unchanged hoverable attribute ends the call here, so hover-entry is
                        // not sent twice.
                        Debug.Log("Same!!!!");
                        return;
                    }
                }

                // A null hoverableAttribute is allowed; hover-entry is then skipped and no hover
                // target is remembered.
                if (hoverableAttribute != null)
                {
                    hoverableAttribute.onHoverEntry();
                    hoverableAttribute.GetComponent<lanroLia_EditorMenuGlobalUI>().onHoverEntry();
                    oldHoverableAttribute = hoverableAttribute;
                }

                oldMesh = textMesh;

                oldRuntimeLocationID = runtimeLocationID;

                // The highlight colour is the custom highlighted colour or white; changeColor gets
                // true here and false wherever the normal colour is restored.
                if (lanroLia_XML.useCustomColors)
                {
                    textMesh.color = highlightedCustomColor.colorLoaded;
                    runtimeLocationID.changeColor(highlightedCustomColor.colorLoaded, true);
                }
                else
                {
                    textMesh.color = new Color(1, 1, 1);
                    runtimeLocationID.changeColor(new Color(1, 1, 1), true);
                }
                id = categoryNameOrID;
                // Subtracting -0.04 raises the marker, so a pos.y of 1.00 becomes 1.04.
                pos.y -= -0.04f;
                transform.position = pos;

                // noControl hides both buttons. Otherwise a category shows only the next-category
                // button, which is given the category name, and a location shows only the play
                // button.
                if (noControl == true) {
                    btnPlay.SetActive(false);
                    btnNextCategory.SetActive(false);
                } else if (isCategory == true) {
                    btnPlay.SetActive(false);
                    btnNextCategory.SetActive(true);
                    btnNextCategory.GetComponent<LANROLIA_ButtonNextCategory>().setCategoryName(categoryNameOrID);

                }
                else {
                    btnPlay.SetActive(true);
                    btnNextCategory.SetActive(false);
                }


                // oldMesh already holds the new Text here, so showing the marker restores no
                // colour.
                activateMarke(true);
            }
        }
    }

    public string getLastId()
    {
        return id;
    }

}
