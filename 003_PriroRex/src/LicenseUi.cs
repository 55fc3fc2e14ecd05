/*
 * Drives a license panel. Submitting a serial hands it to the scene's cpymngr with this panel as
 * response handler, and HandleResponse then switches between the locked view for serial entry and
 * the unlocked view that shows license details. The unlocked view reads states through cpymngr.Get
 * on cpymngr's stt value with MTS members: Editor or Viewer mode, and whether the logo and splash
 * are up to date. Start must run before any button that calls cpymngr, because the reference is
 * looked up there.
 */
using UnityEngine;
using UnityEngine.UI;


public class LicenseUi : IResponseHandler
{
    /// <summary>
    /// Looked up once in Start, and null if no cpymngr exists in the scene.
    /// </summary>
    private cpymngr cpymngrinstance;
    
    // The input field
    public InputField serial;

    // The information text
    public Text message;

    //Submit Info
    public Button submitButton;
    public Button activateDeviceButton;

    public Text switchModeButtonText;
    public lanroLia_PanelControl panelcontrol;

    public GameObject unlocker;
    public GameObject locker;
    public GameObject enterLicenseButton;
    public GameObject switchModeButton;


    public Text clearName;
    public Text licenseText;
    public Text deviceStatus;
    public Text logoSplashStatus;

    public Button licensePhotos;




	// Use this for initialization
	void Start () {
        cpymngrinstance = FindObjectOfType<cpymngr>();
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    public void closeGUI()
    {
        panelcontrol.fadeOut(false);
    }

    /// <summary>
    /// Disabling the button and its Collider keeps a second submit from starting while a request is
    /// pending. lockd or the error branch of HandleResponse turns them back on. The text is read
    /// from a scene object named serialInput, not from the serial field.
    /// </summary>
    public void submit()
    {
        submitButton.enabled = false;
        submitButton.GetComponent<Collider>().enabled = false;
        InputField serialInput = GameObject.Find("serialInput").GetComponent<InputField>();
        cpymngrinstance.AL(serialInput.text, this);
    }

    /// <summary>
    /// Calls RL on the manager and then shows the serial entry view.
    /// </summary>
    public void disableLicense()
    {
        cpymngrinstance.RL();
        lockd();
    }


    /// <summary>
    /// A type of -1 marks failure: the entry view is restored, and the server's text is set after
    /// lockd because lockd clears the message. Any other value unlocks, including the 0 that
    /// ServerResponse assigns to an unreadable reply.
    /// </summary>
    public override void HandleResponse(ServerResponse response)
    {
        if (response.ResponseType == -1)
        {
            lockd();
            message.text = "Error: " + response.ResponseMessage;
            submitButton.enabled = true;
            submitButton.GetComponent<Collider>().enabled = true;
        }
        else
        {
            unlockd();
        }
    }

    /// <summary>
    /// Both splash.png and logo.png must exist in the tour data folder. If either is missing, only
    /// a warning is shown. Otherwise refresh is passed to the manager as the completion callback.
    /// </summary>
    public void UpdateHashSplashLogo()
    {
        string dataStartPath = lanroLia_SceneManager.DataFilePath + "/" + lanroLia_SceneManager.DataTourPath;
        if (!System.IO.File.Exists(dataStartPath + "/splash.png") || !System.IO.File.Exists(dataStartPath + "/logo.png"))
        {
            lanroLia_Notification.Warning("No splash or logo found. Please copy your logo.png and splash.png inside the data folder.");
        }
        else
        {
            cpymngrinstance.UpdateLogoAndSplash(refresh);
        }
    }
    /// <summary>
    /// When not Locked, shows the details. When Locked, shows serial entry and asks the manager to
    /// refresh the license, with this panel as handler.
    /// </summary>
    private void refresh()
    {
        
        if (!cpymngr.Get(cpymngrinstance.stt, (int)MTS.Locked))
        {
            unlockd();
        }
        else
        {
            lockd();
            cpymngrinstance.RefreshLicenseNow(this);
        }
    }
    /// <summary>
    /// unlocker is hidden and locker shown, the reverse of lockd. The mode and license-entry
    /// buttons are optional and null-checked.
    /// </summary>
    public void unlockd()
    {
        
        unlocker.SetActive(false);
        locker.SetActive(true);
        if (switchModeButton != null)
            switchModeButton.SetActive(false);
        if (enterLicenseButton != null)
            enterLicenseButton.SetActive(false);
      
        clearName.text = cpymngrinstance.ClearName;
        licenseText.text = cpymngrinstance.clrnm;
        deviceStatus.text = cpymngr.Get(cpymngrinstance.stt, (int)MTS.Editor) ? "Editor" : "Viewer";

        
        
           
        // The parent of the switch-mode label, presumably the button, is shown only in Editor
        // mode, where it offers to drop the editor license.
        if (cpymngr.Get(cpymngrinstance.stt, (int)MTS.Editor))
        {
            switchModeButtonText.text = "Deactivate Editor License";
            switchModeButtonText.transform.parent.gameObject.SetActive(true);
        }
        else
        {
            switchModeButtonText.transform.parent.gameObject.SetActive(false);
        }
        // Example: a current logo and an outdated splash give "Valid/Invalid". That text turns red
        // and makes licensePhotos clickable.
        logoSplashStatus.text = (cpymngr.Get(cpymngrinstance.stt, (int)MTS.HasUpToDateLogo) ? "Valid" : "Invalid") + "/" + (cpymngr.Get(cpymngrinstance.stt, (int)MTS.HasUpToDateSplash) ? "Valid" : "Invalid");

        licensePhotos.interactable = logoSplashStatus.text.Contains("Invalid");
        if (logoSplashStatus.text.Contains("Invalid"))
            logoSplashStatus.color = Color.red;
        else
            logoSplashStatus.color = Color.white;
        if (deviceStatus.text.Contains("Locked"))
            activateDeviceButton.enabled = true;
        else
            activateDeviceButton.enabled = false;
    }

    /// <summary>
    /// In Viewer mode this shows serial entry so an editor license can be entered. In Editor mode
    /// it switches the manager to Viewer and fades the panel out.
    /// </summary>
    public void SwitchBetweenViewerAndEditor()
    {
        if (!cpymngr.Get(cpymngrinstance.stt, (int)MTS.Editor))
        {
            lockd();
        }
        else
        {
            cpymngrinstance.SwitchToViewer();
            closeGUI();
        }
    }
    /// <summary>
    /// Restores the entry view and re-enables submit. The serial field is prefilled only when the
    /// trimmed clipboard is exactly 32 characters, so a 32-character key copied with a trailing
    /// newline still fills.
    /// </summary>
    public void lockd()
    {
        locker.SetActive(false);
        unlocker.SetActive(true);
        message.text = string.Empty;
        submitButton.enabled = true;
        submitButton.GetComponent<Collider>().enabled = true;

      
        string clipboardContent = lanroLia_HelperMethods.Clipboard.Trim();
        if (clipboardContent.Length == 32)
        {
            serial.text = clipboardContent;
        }
        else
        {
            Debug.Log("Clibboard Content is not our serial: \"" + clipboardContent + "\"");
        }
    }
}
