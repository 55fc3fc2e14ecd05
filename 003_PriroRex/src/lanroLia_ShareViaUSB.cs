/*
 * Packs the current tour into a temporary folder for one client and pushes it to a connected
 * device over USB, showing progress on the working icon. startTransfer picks a target identifier
 * by share type and refuses iOS when the compatibility scan returns warnings. It then runs
 * copyFiles as a threaded coroutine. copyFiles switches between the Unity main thread, for
 * messages, texture loading and JPEG encoding, and a background thread, for file work. It then
 * waits on sendToUsb, which polls the chosen transfer component every frame. The temporary folder
 * is wiped before packing and again after the transfer coroutine returns.
 */
using System.Collections;
using CielaSpike;
using UnityEngine;

public class lanroLia_ShareViaUSB : MonoBehaviour {
    private lanroLia_ShareTour shareTour = null;
    private UnityEngine.Events.UnityEvent iosNotCompatibleRequest;

    /// <summary>
    /// Currrent shareType
    /// </summary>
    private lanroLia_ShareTour.shareType currentShareType = lanroLia_ShareTour.shareType.usbIOS;

    // Use this for initialization
    void Start () {
        // isIOSCompatible and copyFiles both use shareTour, so a lanroLia_ShareTour must be in the
        // scene before a transfer starts.
        shareTour = FindObjectOfType<lanroLia_ShareTour>();
    }

    /// <summary>
    /// Starts a new transfer.
    /// </summary>
    /// <param name="tourName">Tour name.</param>
    /// <param name="clientID">Client I.</param>
    public void startTransfer(string tourName, string clientID, lanroLia_ShareTour.shareType shareType)
    {
        // Stored on the component so that sendToUsb, which runs later, picks the matching transfer
        // component. A second call during a transfer overwrites it.
        currentShareType = shareType;
        string bundleIdentifier = string.Empty;

        // A share type other than these three leaves bundleIdentifier empty and still starts the
        // copy.
        if (currentShareType == lanroLia_ShareTour.shareType.usbIOS)
        {
            // Any warning from the compatibility scan stops the transfer before anything is
            // copied.
            if (!isIOSCompatible())
            {
                lanroLia_Notification.Request("This tour is not supported on iOS. The maximum picture resolution for iOS is 4096x4096 and the maximum video resolution is 3840x3840.", new string[] { "Ok" }, new UnityEngine.Events.UnityEvent[] { iosNotCompatibleRequest });
                return;
            }
            bundleIdentifier = "de.miteTra.VRSuiteCardboard";
        }
        else if (currentShareType == lanroLia_ShareTour.shareType.usbAndroidCardboard)
        {
            bundleIdentifier = "de.MiteTra.VRSuiteCardboard";
        }
        else if (currentShareType == lanroLia_ShareTour.shareType.usbAndroidGearVR)
        {
            bundleIdentifier = "de.miteTra.VRSuiteGearVR";
        }

        // StartCoroutineAsync runs copyFiles on a background thread, so each Unity call inside it
        // must first switch to the main thread.
        this.StartCoroutineAsync(copyFiles(tourName, clientID, bundleIdentifier));
    }


    /// <summary>
    /// Copies the files to temp and starts the transfer
    /// </summary>
    /// <returns></returns>
    IEnumerator copyFiles(string tourName, string clientID, string bundleIdentifier)
    {
        // Updating the working icon is a Unity call, so each status message is wrapped in
        // JumpToUnity and JumpBack.
        yield return Ninja.JumpToUnity;
        //Create new Tourfolder with clientID as name.
        sendOutputMessage("Creating Tour folder");
        yield return Ninja.JumpBack;

        // Layout: temp_copy_files/<clientID>/ holds settings.xml, logo.png, lanrolia.slf,
        // ImageCache/_<tourName>.jpg and data_<tourName>/. For example, tour "Demo" gives
        // data_Demo.
        string rootPath = lanroLia_SceneManager.DataFilePath;
        string dataPath = rootPath + "/" + lanroLia_SceneManager.DataTourPath;
        // Everything for one transfer lives under tempPath, and the whole folder is sent as the
        // tour root.
        string tempPath = rootPath + "/temp_copy_files/";
        string clientIDPath = tempPath + clientID;
        string newImageCachePath = clientIDPath + "/ImageCache/";
        string newTourPath = clientIDPath + "/data_" + tourName;
        string previewPath = dataPath + "/preview.jpg";
       
        yield return Ninja.JumpToUnity;

        // This replaces the default preview.jpg path. A null result skips resizing and leaves
        // previewPath null, so the later File.Exists check fails and no cache image is copied.
        previewPath = shareTour.findLocationForPreviewImage();

        if (previewPath != null)
        {
            WWW wwwTexture = new WWW("file://" + previewPath);
            // Yielding the WWW waits for the file load to finish before its texture is read.
            yield return wwwTexture;

            yield return Ninja.JumpToUnity;
            Texture2D tex = wwwTexture.texture;
            // The texture is resized in place to 1280x720, then encoded at quality 75 to
            // <tourName>.jpg in the data root, which becomes the new previewPath.
            TextureScale.Bilinear(tex, 1280, 720);

            JPGEncoder jpg = new JPGEncoder(tex, 75, lanroLia_SceneManager.DataFilePath + "/" + tourName + ".jpg", false);
            // The encoder finishes over later frames, so polling isDone keeps the copy below from
            // reading a half-written file.
            while (!jpg.isDone)
            {
                yield return null;
            }

            previewPath = lanroLia_SceneManager.DataFilePath + "/" + tourName + ".jpg";
        }
        yield return Ninja.JumpBack;

        // Leftovers from an earlier run are removed first, so only this client's folder is sent.
        if (System.IO.Directory.Exists(tempPath))
        {
            System.IO.Directory.Delete(tempPath, true);
        }

        System.IO.Directory.CreateDirectory(newTourPath);

        // data_<tourName> receives the whole tour tree. settings.xml is required, since File.Copy
        // throws when the source is missing, while the logo, the slf file and the preview are
        // copied only if present.
        copyFolder(dataPath, newTourPath);
        System.IO.File.Copy(rootPath + "/settings.xml", clientIDPath + "/settings.xml", true);
        string logoPath = dataPath + "/logo.png";
        if (System.IO.File.Exists(logoPath))
        {
            System.IO.File.Copy(logoPath, clientIDPath + "/logo.png", true);
        }
        string slfPath = rootPath + "/lanrolia.slf";
        if (System.IO.File.Exists(slfPath))
        {
            System.IO.File.Copy(slfPath, clientIDPath + "/lanrolia.slf", true);
        }
        if (!System.IO.Directory.Exists(newImageCachePath))
        {
            System.IO.Directory.CreateDirectory(newImageCachePath);
        }
        if (System.IO.File.Exists(previewPath))
        {
            System.IO.File.Copy(previewPath, newImageCachePath + "_" + tourName + ".jpg", true);
        }

        yield return Ninja.JumpToUnity;
        sendOutputMessage("Finished creating Tour folder");

        // This waits until sendToUsb has finished polling, so the temporary folder is deleted only
        // after the transfer stops.
        yield return StartCoroutine(sendToUsb(tempPath, tourName, clientID, bundleIdentifier));
        yield return Ninja.JumpBack;
        if (System.IO.Directory.Exists(tempPath))
        {
            System.IO.Directory.Delete(tempPath, true);
        }
    }

    /// <summary>
    /// Mirrors SourcePath into DestinationPath: it first recreates every subdirectory, then copies
    /// each file and overwrites any with the same name. Target paths are made by replacing the
    /// SourcePath text in each found path.
    /// </summary>
    public void copyFolder(string SourcePath, string DestinationPath)
    {
        //Now Create all of the directories
        foreach (string dirPath in System.IO.Directory.GetDirectories(SourcePath, "*",
            System.IO.SearchOption.AllDirectories))
            System.IO.Directory.CreateDirectory(dirPath.Replace(SourcePath, DestinationPath));

        //Copy all the files & Replaces any files with the same name
        foreach (string newPath in System.IO.Directory.GetFiles(SourcePath, "*.*",
            System.IO.SearchOption.AllDirectories))
            System.IO.File.Copy(newPath, newPath.Replace(SourcePath, DestinationPath), true);
    }

    /// <summary>
    /// Sends to usb.
    /// </summary>
    /// <param name="localTourPath">Local tour path.</param>
    /// <param name="tourName">Tour name.</param>
    /// <param name="clientID">Client I.</param>
    IEnumerator sendToUsb(string localTourPath, string tourName, string clientID, string bundleIdentifier)
    {
        
        sendOutputMessage("Start Transfer.");

        lanroLia_iUSBFileTransfer currentTransferSystem;
        if (currentShareType == lanroLia_ShareTour.shareType.usbIOS)
        {
            // Only iOS uses the iOS component; both Android types share the Android one. The
            // component for the current type must be on this GameObject.
            currentTransferSystem = GetComponent<lanroLia_iOSUSBTransfer>();
        }
        else
        {
            currentTransferSystem = GetComponent<lanroLia_AndroidUSBTransfer>();
        }

        currentTransferSystem.sendTourViaUSB(localTourPath, tourName, clientID, bundleIdentifier);
       
        // Polls once per frame until processing stops, showing the percentage with one decimal,
        // for example "42.5% " followed by the status message.
        while (currentTransferSystem.getProcessInfo().isProcessing)
        {
            sendOutputMessage(currentTransferSystem.getProcessInfo().percantage.ToString("0.0") + "% " + currentTransferSystem.getProcessInfo().message);
            yield return new WaitForEndOfFrame();
        }

        // Once processing stops, isFinished tells success from failure. In both cases the working
        // icon is cleared three seconds later through Invoke.
        if (currentTransferSystem.getProcessInfo().isFinished)
        {
            sendOutputMessage(currentTransferSystem.getProcessInfo().message);
            Invoke("closeOutputMessage", 3.0f);
        }
        else
        {
            lanroLia_Notification.Warning("Transfer failed: " + currentTransferSystem.getProcessInfo().message + " Please make sure that you have accepted the USB Connection on the device. Oculus Go users may need to restart.");
            sendOutputMessage("Transfer failed.");
            Invoke("closeOutputMessage", 3.0f);
        }
    }

    private bool isIOSCompatible()
    {
        bool isCompatible = false;
        // Scans the tour data folder. A null or empty warning array counts as compatible.
        string[] warnings = shareTour.isTourIOSCompatible(lanroLia_SceneManager.DataFilePath + "/" + lanroLia_SceneManager.DataTourPath, true);

        if (warnings != null && warnings.Length > 0)
        {
            isCompatible = false;
        }
        else
        {
            isCompatible = true;
        }
        return isCompatible;
    }


    private void sendOutputMessage(string message)
    {
        // Each status line goes both to the log and to the working icon, which stays up until
        // closeOutputMessage calls WorkIsDone.
        Debug.Log("USB File Transfer: " + message);
        lanroLia_Working.ShowWorkingIcon(message, false, false);
    }

    private void closeOutputMessage()
    {
        lanroLia_Working.WorkIsDone();
    }
}
