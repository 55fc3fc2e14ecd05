/*
 * Moves a marker image onto the menu text entry that matches the scene's current location, or
 * hides the marker when no entry matches. Plain entries match when their id equals the current
 * location id. Category entries match when the menu's current category path plus the entry's text
 * is a prefix of the location's slash-separated category. The marker is placed relative to the
 * matched entry and then moved under that entry's parent.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class lanroLia_CurrentLocationMarker : MonoBehaviour
{

    public Transform textParent;

    private lanroLia_MenuManager menu;

    public GameObject currentLocationParent;

    private lanroLia_SceneManager scene;

    private lanroLia_XML xml;

    bool foundEntry = false;

    /// <summary>
    /// Vertical offset in the matched entry's local space at which the marker is placed.
    /// </summary>
    float markerOffset = 3.9f;

    void Start()
    {
        scene = FindObjectOfType<lanroLia_SceneManager>();

        menu = FindObjectOfType<lanroLia_MenuManager>();
    }

    public void deactivateCurrentLocationMarker()
    {
        GetComponent<Image>().enabled = false;

    }

	/// <summary>
	/// Needs Start to have run, because menu is used here before the other overload looks it up
	/// again.
	/// </summary>
	public void setToCurrentLocation(){
		setToCurrentLocation (menu.getCurrentTextEntries ());
	}

    public void setToCurrentLocation(Text[] currentEntries)
    {
        // Reset first, so a match from an earlier call cannot leave the marker showing.
        foundEntry = false;
        GetComponent<Image>().enabled = true;

        // The lookups are repeated in case this is called before Start has run.
        if (scene == null)
        {
            scene = FindObjectOfType<lanroLia_SceneManager>();
        }

        if (menu == null)
        {
            menu = FindObjectOfType<lanroLia_MenuManager>();

        }

        string catInfo = scene.CurrentLocationInfo.category;

        // The search stops at the first active match; an inactive entry with a matching id or path
        // is skipped and the search continues.
        foreach (Text text in currentEntries)
        {
            lanroLia_LocationHover loc = text.GetComponent<lanroLia_LocationHover>();
            // Every entry must carry lanroLia_LocationHover.
            if (!loc.isCategory)
            {
                string id = loc.id;
                if (id != null)
                {
                    if (id.Equals(scene.getCurrentLocationId()))
                    {
                        if (text.gameObject.activeSelf == true)
                        {
                            foundEntry = true;

                            markThisEntry(text);
                            break;
                        }
                    }
                }

            }
            else
            {
                // Example: the menu path is ["Museum"] and the entry text is "Hall", so
                // ["Museum","Hall"] is tested against a category such as "Museum/Hall/Room".
                List<string> path = new List<string>();
                path.AddRange(menu.GetCurrentCategoryPath());
                path.Add(text.text);
                if (compareCategoryPathWithCategory(path, catInfo))
                {
                    if (text.gameObject.activeSelf == true)
                    {

                        Debug.Log("Gefunden: " + text.text);
                        foundEntry = true;
                        markThisEntry(text);
                        break;
                    }
                }
            }
        }

        if (!foundEntry)
        {
            GetComponent<Image>().enabled = false;
        }
    }

    private void markThisEntry(Text t)
    {
        // Parenting to the entry first means the offset, rotation and scale are set in its local
        // space. SetParent keeps the world placement when the marker then moves to the entry's
        // parent, and SetAsFirstSibling puts it before its new siblings.
        transform.SetParent(t.transform);
        transform.localPosition = new Vector3(0, markerOffset, 0);
        transform.localRotation = Quaternion.identity;
        transform.localScale = Vector3.one;
        transform.SetParent(t.transform.parent);
        transform.SetAsFirstSibling();
    }

    /// <summary>
    /// Compares element by element after trimming, e.g. ["A","B"] against "A / B/C" gives true and
    /// against "A/X" gives false. A null testPath, or a CurrentPath with more elements than the
    /// split, gives false. An empty CurrentPath gives true for any non-null testPath.
    /// </summary>
    private bool compareCategoryPathWithCategory(List<string> CurrentPath, string testPath)
    {
        if (testPath != null)
        {
            string[] path = testPath.Split('/');
            if (CurrentPath.Count <= path.Length)
            {
                for (int i = 0; i < CurrentPath.Count; i++)
                {
                    if (!CurrentPath[i].Trim().Equals(path[i].Trim()))
                    {
                        return false;
                    }
                }
                return true;
            }
        }

        return false;
    }
}
