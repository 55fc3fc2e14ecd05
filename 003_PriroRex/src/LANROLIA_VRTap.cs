using UnityEngine;
using UnityEngine.XR;

/// <summary>
/// Class that is responsible to detect any user taps for VR devices
/// </summary>
public class lanroLia_VRTap : MonoBehaviour
{
    /// <summary>
    /// Contains if the taps was detected
    /// </summary>
    bool tap;

    /// <summary>
    /// \brief Is used for open and close menu in VR
    /// 
    /// The lanroLia_PanelControl instance is used to show or hide the panel menu of the player
    /// </summary>
    private lanroLia_PanelControl pmc;

    /// <summary>
    /// The lanroLia_MenuGesture script of the panel
    /// </summary>
    private lanroLia_MenuGesture gesture;

    /// <summary>
    /// Is the tapped event.
    /// 
    /// Returns true if the device was tapped, false if not
    /// </summary>
    public bool Tapped
    {
        /**
        * Get who detect the user tap
        */
        get
        {
            // Holds the result of the last frame's accelerometer check, so a tap seen in one
            // Update is acted on in the next.
            return this.tap;
        }
    }

    /// <summary>
    /// The tap taken event
    /// </summary>
    public void taken()
    {
        this.tap = false;
    }

    /// <summary>
    /// Instantiates the script
    /// </summary>
    void Start()
    {
        //Get the PanelControl
        this.pmc = Object.FindObjectOfType<lanroLia_PanelControl>();

        //Get the menu gesture script
        this.gesture = this.GetComponent<lanroLia_MenuGesture>();

        //Check if the device has a VR Support
        if (XRDevice.isPresent == false)
        {
            //Destroy the script if it not
            Destroy(this);
        }
    }

    /// <summary>
    /// Updates the script
    /// </summary>
    void Update()
    {

        // The tap stays set until taken() clears it; without a gesture script it is never consumed
        // here and is simply overwritten below.
        if (this.Tapped)
        {
            //Check if gesture is assigned
            if(this.gesture != null)
            {
                //If menu gestures are enabled
                if (this.gesture.enabled)
                {
                    //Fade in the panel menu
                    pmc.fadeIn();
                }
                
                //Remove the tap
                this.taken();
            }
            
        }

        //Get the devices accelerometer
        Vector3 acceleration = OVRManager.display.acceleration;

        //Calculate the the taps
        tap = acceleration.sqrMagnitude > lanroLia_XML.vrTapSensitivity;
    }

}
