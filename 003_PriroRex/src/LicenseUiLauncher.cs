/*
 * Same locked/unlocked license flow as LicenseUi, but the cpymngrLauncher comes from the public
 * field instead of being looked up. clearName, switchModeButtonText and licensePhotos may be left
 * unset and are null-checked. States are read from its stt value through cpymngr.Get, and once
 * through cpymngrLauncher.Get, with MTS members. The switch label tracks the mode: "Deactivate
 * Editor" when unlocked in Editor mode, and "Switch To Editor" after lockd or after switching to
 * Viewer.
 */
using UnityEngine;
using UnityEngine.UI;


public class LicenseUiLauncher : IResponseHandler
{
    // This objects points to the LANROLIA-Launcher prefab object
    public cpymngrLauncher cpymngrinstance;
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


    public Text clearName;
    public Text licenseText;
    public Text deviceStatus;
    public Text logoSplashStatus;

    public Button licensePhotos;




	// Use this for initialization
	void Awake () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    public void closeGUI()
    {
        panelcontrol.fadeOut(false);
    }

    /// <summary>
    /// Disables the button and its Collider while the request runs. The serial is read from the
    /// object named serialInput, with this panel passed as handler.
    /// </summary>
    public void submit()
    {
        Debug.Log("Submit serial key.");
        submitButton.enabled = false;
        submitButton.GetComponent<Collider>().enabled = false;
        InputField serialInput = GameObject.Find("serialInput").GetComponent<InputField>();
        cpymngrinstance.AL(serialInput.text, this);
    }

    public void disableLicense()
    {
        cpymngrinstance.RL();
        lockd();
    }


    /// <summary>
    /// -1 restores serial entry and shows the error, set after lockd because lockd clears the
    /// message. Every other type logs the reply and unlocks.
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
            Debug.Log("Handling Response from Server in CPYUI!");
            Debug.Log("response: " + response.ResponseMessage);
            Debug.Log("response.XML: " + response.XML);
            unlockd();
        }
    }

    /// <summary>
    /// Unlike LicenseUi, this does not check that logo.png and splash.png exist before asking the
    /// manager to update.
    /// </summary>
    public void UpdateHashSplashLogo()
    {
        cpymngrinstance.UpdateLogoAndSplash(refresh);
    }
    /// <summary>
    /// Not Locked shows details. Locked shows serial entry and asks the manager to refresh with
    /// this panel as handler.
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
    /// Does nothing but log when no manager is assigned. Within the branch, only clearName,
    /// switchModeButtonText and licensePhotos are checked for null.
    /// </summary>
    public void unlockd()
    {
        if (cpymngrinstance != null)
        {
            Debug.Log("unlockd");
            unlocker.SetActive(false);
            locker.SetActive(true);

            if (clearName != null)
            {
                clearName.text = cpymngrinstance.ClearName;
            }
            licenseText.text = cpymngrinstance.clrnm;
            deviceStatus.text = cpymngr.Get(cpymngrinstance.stt, (int)MTS.Editor) ? "Editor" : "Viewer";

            // The label changes only in Editor mode. In Viewer mode it keeps "Switch To Editor"
            // from lockd or the last switch.
            if (switchModeButtonText != null && cpymngrLauncher.Get(cpymngrinstance.stt, (int)MTS.Editor))
            {
                switchModeButtonText.text = "Deactivate Editor";
            }
            // Example: an outdated logo and a current splash give "Invalid/Valid", which turns the
            // text red and enables licensePhotos.
            logoSplashStatus.text = (cpymngr.Get(cpymngrinstance.stt, (int)MTS.HasUpToDateLogo) ? "Valid" : "Invalid") + "/" + (cpymngr.Get(cpymngrinstance.stt, (int)MTS.HasUpToDateSplash) ? "Valid" : "Invalid");

            if (licensePhotos != null)
            {
                licensePhotos.interactable = logoSplashStatus.text.Contains("Invalid");
            }
            if (logoSplashStatus.text.Contains("Invalid"))
                logoSplashStatus.color = Color.red;
            else
                logoSplashStatus.color = Color.white;
            if (deviceStatus.text.Contains("Locked"))
                activateDeviceButton.enabled = true;
            else
                activateDeviceButton.enabled = false;
        }
        else
        {
            Debug.Log("Could not find cpymngrLauncher in scene!!!");
        }
    }

    /// <summary>
    /// In Viewer mode this shows serial entry. In Editor mode it switches the manager to Viewer,
    /// resets the label, and fades the panel out.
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

            if (switchModeButtonText != null)
            {
                switchModeButtonText.text = "Switch To Editor";
            }
            closeGUI();
        }
    }
    /// <summary>
    /// Shows serial entry, clears the message and re-enables submit. It prefills the serial only
    /// from a trimmed 32-character clipboard and resets the switch label.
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
        if (switchModeButtonText != null)
        {
            switchModeButtonText.text = "Switch To Editor";
        }
    }
}
