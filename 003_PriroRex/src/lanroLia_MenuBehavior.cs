/*
 * Drives a scrolling wheel of location names taken from lanroLia_XML.getLocationList. TextMesh
 * children are laid out in a column 0.475 units apart. up and down only change the target index.
 * Update then animates the wheel toward that target one entry at a time: it slides every mesh by
 * one slot, then rebuilds positions and texts from internalIndex. The mesh at slot markedMesh
 * shows entry internalIndex, its neighbours show the entries around it, and slots beyond the list
 * are blank.
 */
using System.Collections.Generic;
using UnityEngine;

public class lanroLia_MenuBehavior : MonoBehaviour { 

    public List<string> menuEntries;

    /// <summary>
    /// Target entry, changed by up and down and read by getCurrentTitle.
    /// </summary>
    int index = 0;

    TextMesh[] menuMeshes;

    /// <summary>
    /// Entry the wheel currently shows; Update moves it one step toward index after each finished
    /// slide.
    /// </summary>
    int internalIndex = 0;

    /// <summary>
    /// Slot whose mesh shows the entry at internalIndex.
    /// </summary>
    public int markedMesh = 4;

    /// <summary>
    /// Progress of the current one-slot slide, from 0 to 1.
    /// </summary>
    float currentState = 0;

    float moveSpeed = 2;

    public bool connectLastToFirstAndViceVersa = false;

    public GameObject textMeshPrefab;

    /// <summary>
    /// Set after the first Update has reloaded the entries and rebuilt meshes and texts.
    /// </summary>
    bool updateOnceAtRuntime = false;
        
    // Use this for initialization
    void Start () {
        initMeshes(8);
    }
	// method is called when the text of the menu entries has to be updated
    public void initMeshes(int count)
    {
        // count only sizes the array the first time. Later calls, such as reinitMeshes passing 0,
        // keep the existing meshes, reload the entries and put each mesh back at y = 1.72 - 0.475
        // * i, so slot 2 rests at 0.77.
        if (menuMeshes == null)
            menuMeshes = new TextMesh[count];

        menuEntries.Clear();
        menuEntries.AddRange( FindObjectOfType<lanroLia_XML>().getLocationList());

        for (int i = 0; i < menuMeshes.Length; i++)
        {
            GameObject go = null;

            if (menuMeshes[i] == null)
            {
                go = Instantiate(textMeshPrefab, Vector3.zero, Quaternion.identity);
                menuMeshes[i] = go.GetComponent<TextMesh>();
                go.transform.parent = transform;
            }
            else
            {
                go = menuMeshes[i].gameObject;
            }

            go.transform.localPosition = new Vector3(-0.2f, 1.72f + 0 - 0.475f * i, 0.02f);
            go.transform.localScale = new Vector3(0.125f, 0.125f, 0.125f);
            go.transform.localRotation = Quaternion.Euler(new Vector3(0, 180, 0));
            go.GetComponent<Renderer>().enabled = true;

        }
        // With fewer entries than meshes, toRemove meshes counted back from markedMesh are
        // blanked, wrapping to the array end. Example: 8 meshes, 5 entries, index 0 and markedMesh
        // 4 give toRemove 3 and blank slots 3, 2 and 1.
        if (menuEntries.Count < menuMeshes.Length)
        {
            int toRemove = menuMeshes.Length - menuEntries.Count;
            for (int i = 1 + index; i <= (toRemove + index); i++)
            {
                if (markedMesh - i >= 0)
                    menuMeshes[(markedMesh - i)].text = string.Empty;
                else
                    menuMeshes[menuMeshes.Length - i + markedMesh].text = string.Empty;
            }
        }
    }

    public void reinitMeshes()
    {
        initMeshes(0);
    }

	// Update is called once per frame
	void Update () {
        // Runs once, on the first frame, to reload the entries and rebuild meshes and texts.
        if (!updateOnceAtRuntime)
        {
            menuEntries.Clear();
            menuEntries.AddRange(FindObjectOfType<lanroLia_XML>().getLocationList());
            reinitMeshes();
            updateTexts();

            Debug.Log("UPDATED ONCE");
            updateOnceAtRuntime = true;
        }
            // for animation of the wheel, increase state, if animation is over, 
            if (internalIndex != index)
        {
            // Speed scales with the remaining gap. With moveSpeed 2 and a 3-entry gap, progress
            // grows by 6 per second, so one slot takes about a sixth of a second.
            currentState += moveSpeed * Time.deltaTime * Mathf.Abs(internalIndex - index);
            Debug.Log("State: " + currentState);
            if (currentState < 1)
            {
                for (int i = 0; i < menuMeshes.Length; i++)
                {
                    GameObject go = menuMeshes[i].gameObject;
                    float lerpedVal = 0;
                    // Heading to a smaller index slides every mesh down one slot (offset i to
                    // i+1); heading to a larger index slides them up.
                    if (internalIndex > index)
                    {
                        lerpedVal = Mathf.Lerp(0.475f * i, (0.475f * (i + 1)), currentState);
                    }
                    else
                    {
                        lerpedVal = Mathf.Lerp(0.475f * i, (0.475f * (i - 1)), currentState);
                    }
                    go.transform.localPosition = new Vector3(-0.2f, 1.72f + 0 - lerpedVal, 0.02f);
                    // Meshes whose offset leaves the 0 to 0.475*7 band, the span of eight slots,
                    // are hidden while sliding.
                    if (lerpedVal > (0.475f*7) || lerpedVal < 0)
                    {
                        menuMeshes[i].GetComponent<Renderer>().enabled = false;

                    }
                    else
                    {
                        menuMeshes[i].GetComponent<Renderer>().enabled = true;
                    }

                }
            }
            else
            {
                // The slide is finished, so internalIndex moves one closer to index. The meshes
                // snap back to their resting slots with texts shifted by one entry, which matches
                // where they slid.
                if (internalIndex > index)
                    internalIndex--;
                else
                    internalIndex++;
                currentState = 0;
                reinitMeshes();
                updateTexts();
            }
        }
        else
        {
            // Nothing is moving, so progress stays at zero.
            currentState = 0;
        }

    }
    /// <summary>
    /// Past the end, index wraps to 0 when connectLastToFirstAndViceVersa is set and otherwise
    /// stays on the last entry.
    /// </summary>
    public void up()
    {
        index++;
        if ((index) >= menuEntries.Count)
        {
            if (connectLastToFirstAndViceVersa)
                index = index % menuEntries.Count;
            else
                index = menuEntries.Count - 1;
        }

        Debug.Log("up:" + index);
    }
    /// <summary>
    /// Below 0, index wraps to the last entry when connecting is enabled and otherwise stays at 0.
    /// </summary>
    public void down()
    {
        index--;
        if (index < 0)
        {
            if (connectLastToFirstAndViceVersa)
                index = menuEntries.Count - 1;
            else
                index = 0;
        }

        Debug.Log("down:" + index);
    }

    /// <summary>
    /// Slot i shows entry internalIndex - markedMesh + i, or a blank when that is out of range.
    /// Example: internalIndex 2 and markedMesh 4 leave slots 0 and 1 blank and put entries 0 to 5
    /// in slots 2 to 7, given enough entries.
    /// </summary>
    public void updateTexts()
    {
        if (menuMeshes == null)
            initMeshes(8);

        for (int i = 0; i < menuMeshes.Length; i++)
        {


            int currentItemNumber = internalIndex - markedMesh + i ;

            if(currentItemNumber >= 0 && currentItemNumber < menuEntries.Count)
            {
                menuMeshes[i].text = menuEntries[currentItemNumber];
            }
            else
            {
                menuMeshes[i].text = string.Empty;
            }
        }

    }

    /// <summary>
    /// Appends a location and refreshes the texts; initMeshes and the first Update replace the list
    /// with lanroLia_XML's.
    /// </summary>
    public void addPlace(string s)
    {
        Debug.Log("Added Location: " + s);
        menuEntries.Add(s);
        updateTexts();
    }
    /// <summary>
    /// Returns the target entry, which can differ from the one shown while the wheel is still
    /// sliding.
    /// </summary>
    public string getCurrentTitle()
    {
        return menuEntries[index];
    }

}
