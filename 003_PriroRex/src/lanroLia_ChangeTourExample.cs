/*
 * Debug key handler for switching tours through the scene's lanroLia_XML. F7 fetches and lists the
 * available tours, F8 steps a wrapping index through them, and F9 or F10 passes the selected tour
 * to ChangeTour. F9 and F10 differ only in the second argument. F8 to F10 need an F7 scan first.
 */
using UnityEngine;
using System.Collections.Generic;

public class lanroLia_ChangeTourExample : MonoBehaviour
{

    private lanroLia_XML xml;
    private List<string> tours;
    /// <summary>
    /// Kept across F7 rescans; it is not reset when the list is fetched again.
    /// </summary>
    private int index;

	// Use this for initialization
	void Start () {
        // Needs a lanroLia_XML in the scene. Without one, every key handler below throws.
        xml = FindObjectOfType<lanroLia_XML>();
	
	}
	
	// Update is called once per frame
	void Update () {

        if (Input.GetKeyDown(KeyCode.F7))
        {
            tours = xml.GetAviableTours();
            foreach (string tour in tours)
            {
                lanroLia_Notification.Info("Tour found: " + tour);
            }
        }

        if(Input.GetKeyDown(KeyCode.F8))
        {
            if(tours == null)
            {
                lanroLia_Notification.Info("Press F7 to scan for tours first");
            } else
            {
                // Wraps around: with 3 tours, index 2 becomes 0.
                index = (index + 1) % tours.Count;
                lanroLia_Notification.Info("Load Tour: " + tours[index]);
            }
            
        }

        if (Input.GetKeyDown(KeyCode.F9) && tours != null)
        {
            lanroLia_Notification.Info("Upadting XML..");
            // F9 and F10 act on the tour at the current index without F8 having to be pressed
            // first.
            xml.ChangeTour(tours[index], false);
        }

        if (Input.GetKeyDown(KeyCode.F10) && tours != null)
        {
            xml.ChangeTour(tours[index], true);
        }

    }
}
