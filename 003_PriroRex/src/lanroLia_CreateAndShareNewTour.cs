/*
 * Starts tour creation for the selected share type after fading out the location menu. Non-USB
 * types create the tour at once, named after the data folder. The three USB types first ask for a
 * name in the input panel. A device choice then overwrites shareType and creates the tour with the
 * entered name, and one answer opens a second choice between two further USB types.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class lanroLia_CreateAndShareNewTour : lanroLia_iInputPanelActivator
{
    public lanroLia_InputManager inputManager;
    public lanroLia_PanelControl panelConrtolOfInputPanel;
    private lanroLia_PanelControlLocationMenuCustomizer locationMenuCustomizer;
    private string headline;
    private string subheadline;
    public lanroLia_EditorAttributeSaver editorAttributeSaver;
    private UnityEvent gearVRTransferEvent;
    private UnityEvent cardboardTransferEvent;
    private UnityEvent cardboardAndroidTransferEvent;
    private UnityEvent cardboardIOSTransferEvent;
    private UnityEvent helpEvent;

    public lanroLia_ShareTour.shareType shareType;
    private string currentUsbTourName;

    // Start is called before the first frame update
    private void Start()
    {
        // The notification buttons take UnityEvents, and these events stay null until Start has
        // run.
        gearVRTransferEvent = new UnityEvent();
        gearVRTransferEvent.AddListener(gearVRTransferEventFunction);
        cardboardTransferEvent = new UnityEvent();
        cardboardTransferEvent.AddListener(cardboardTransferEventFunction);
        locationMenuCustomizer = FindObjectOfType<lanroLia_PanelControlLocationMenuCustomizer>();
        helpEvent = new UnityEvent();
        helpEvent.AddListener(helpEventFunction);
        cardboardAndroidTransferEvent = new UnityEvent();
        cardboardAndroidTransferEvent.AddListener(cardboardAndroidTransferEventFunction);
        cardboardIOSTransferEvent = new UnityEvent();
        cardboardIOSTransferEvent.AddListener(cardboardIOSTransferEventFunction);
    }

    /// <summary>
    /// Bound to the Help answer of the device choice; it opens a help page in the system browser.
    /// </summary>
    public void helpEventFunction()
    {
        Application.OpenURL("http://www.vr-tour-docs.example/wiki/en/cloud-and-mobile-vr.html#daten-per-kabel-auf-smartphone-ubertragen");
    }

    public override void inFadeOutCase()
    {
    }

    // Update is called once per frame
    private void Update()
    {
    }

    public override void activateButton()
    {
        locationMenuCustomizer.gameObject.GetComponent<lanroLia_PanelControl>().fadeOut();

        // Every device answer stores a USB type in shareType, so later clicks keep taking this
        // branch.
        if (shareType == lanroLia_ShareTour.shareType.usbAndroidCardboard || shareType == lanroLia_ShareTour.shareType.usbAndroidGearVR || shareType == lanroLia_ShareTour.shareType.usbIOS)
        {
            openInputModul();
        }
        else
        {
            editorAttributeSaver.createNewTour(lanroLia_HelperMethods.GetTourNameFromDataFolder(lanroLia_SceneManager.DataTourPath), shareType);
        }
    }

    public void WhichDeviceUSBWindow()
    {
        // Answer order matches event order: the first button creates a usbAndroidGearVR tour, the
        // second opens the follow-up choice, and the third opens help.
        lanroLia_Notification.Request("Please select your \ntarget device:", new string[] { "Oculus Go/GearVR", "Smartphone/Tablet", "Help" }, new UnityEvent[] { gearVRTransferEvent, cardboardTransferEvent, helpEvent });
    }

    private void gearVRTransferEventFunction()
    {
        shareType = lanroLia_ShareTour.shareType.usbAndroidGearVR;
        // Uses the name stored by receiveChangedInputContentAndCheckIfValid, so this path expects
        // the input panel to have been confirmed first.
        editorAttributeSaver.createNewTour(currentUsbTourName, shareType);
    }

    private void cardboardTransferEventFunction()
    {
        lanroLia_Notification.Request("Please select the \ntarget device type. \nFor iOS transfer please contact us.", new string[] { "Android", "iOS Beta" }, new UnityEvent[] { cardboardAndroidTransferEvent, cardboardIOSTransferEvent });
    }

    private void cardboardAndroidTransferEventFunction()
    {
        shareType = lanroLia_ShareTour.shareType.usbAndroidCardboard;
        editorAttributeSaver.createNewTour(currentUsbTourName, shareType);
    }

    private void cardboardIOSTransferEventFunction()
    {
        shareType = lanroLia_ShareTour.shareType.usbIOS;
        editorAttributeSaver.createNewTour(currentUsbTourName, shareType);
    }

    private void openInputModul()
    {
        string[] headlines = { "Enter Presentation name:" };
        // The field is prefilled with the name derived from the data tour path, so accepting it
        // unchanged keeps that name.
        string[] contents = { lanroLia_HelperMethods.GetTourNameFromDataFolder(lanroLia_SceneManager.DataTourPath) };

        inputManager.init(headlines, contents, this, InputField.ContentType.Standard);
        panelConrtolOfInputPanel.fadeIn();
    }

    public override bool receiveChangedInputContentAndCheckIfValid(int index, string content)
    {
        // Any entry is accepted, including an empty name, and the device choice opens right after.
        currentUsbTourName = content;
        WhichDeviceUSBWindow();
        return true;
    }

    public override void activateButton(string content)
    {
    }
}
