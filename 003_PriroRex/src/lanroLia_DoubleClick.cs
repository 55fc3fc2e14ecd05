using UnityEngine;

public class lanroLia_DoubleClick : MonoBehaviour {
    /// <summary>
    /// describes whether the mouse is clicked one time or not
    /// </summary>
    private bool one_click = false;

    /// <summary>
    /// deleay for a double click in seconds
    /// </summary>
    private float delay = 0.2f;

    /// <summary>
    /// used as timer
    /// </summary>
    private float timerForDoubleClick;

    public lanroLia_PanelControl pcFadeIn;

    void Start()
    {
        if(lanroLia_XML.DoubleClickOpensMenu == false)
        {
            // Removes itself when the config disables opening the menu by double click.
            Destroy(this);
            return;
        }

        if (pcFadeIn == null)
        {
            // A lookup by object name, used only when nothing is assigned in the inspector.
            pcFadeIn = GameObject.Find("lanroLia_LocationMenu46").GetComponent<lanroLia_PanelControl>();
        }
        
    }

    void Update()
    {
        // A left mouse click or a thumbstick press both count as a click.
        if (Input.GetMouseButtonDown(0) || OVRInput.GetDown(OVRInput.Button.PrimaryThumbstickDown))
        {
            // A second click within 0.2 s toggles the menu; a later click starts a new pair.
            if (!one_click) // first click no previous clicks
            {
                one_click = true;
                // save the current time
                timerForDoubleClick = Time.time;
            }
            else // found a double click, now reset
            {
                one_click = false;
                // do double click stuff here

                if (pcFadeIn.IsFadedIn)
                {
                    pcFadeIn.fadeOut();
                }
                else
                {
                    pcFadeIn.fadeIn();
                    
                }

                
            }
        }
        // A first click older than 0.2 s is forgotten.
        if (one_click)
        {
            // compare the current time with the time the first click occured
            if ((Time.time - timerForDoubleClick) > delay) // if the delay is over (double click not made) then reset
                one_click = false;
        }
    }
}
