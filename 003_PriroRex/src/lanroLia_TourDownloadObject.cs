/*
 * Drives one tour entry in a download menu. It shows the tour's title, size, preview image and
 * install state, and it downloads, unpacks, checks and deletes the tour's data folder under
 * DataFilePath + "/data" + Title. Initialize must run first: it stores TourInfo, builds Title,
 * resumes or deletes an interrupted install and sets DownloadLink, whose setter derives the size
 * and the media.xml and files.xml addresses. A download streams the zip into the tour folder
 * behind a DownloadInProgress.lock file. Update then hands the finish back to the main thread,
 * FadeOutAndZip unzips the zip, files.xml is fetched to compare file sizes, and success writes
 * tour.version and removes the lock. The static lanroLia_TourDownloadMenu.isDownloading flag is
 * shared by every entry, so only one download starts at a time.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections;
using System.IO;
using System.Xml.Linq;
using System.Linq;
using BestHTTP;
using UnityEngine.SceneManagement;
using System.Net.Cache;
using System.Text;
using CielaSpike;

/// <summary>
/// Expects to sit under a parent that carries a lanroLia_TourDownloadMenu. Several paths call
/// transform.parent.GetComponent for that menu, and the download, abort and install paths destroy
/// this object when it has no parent.
/// </summary>
public class lanroLia_TourDownloadObject : MonoBehaviour
{

    #region Variables

    public GameObject optionsButton;
    /// <summary>
    /// Colors of DownloadArea as captured in Awake and again before each red or gray tint, so the
    /// tint can be undone when the warning no longer applies.
    /// </summary>
    ColorBlock originalColorBlock;

    // this is really roundabout to be able to update the status text in the main thread
    private bool toggleUpdateStatusInMainThread;
    private string updateStatusInMainThread = string.Empty;

    /// <summary>
    /// The large zip download's request, kept so AbortDownload can detach its callbacks, abort it
    /// and dispose it. The file-size HEAD request uses a local variable of the same name instead.
    /// </summary>
    private HTTPRequest downloadRequest;
    private AndroidNativeDownload androidNativeDownload;
    private bool downloadAbortedFlag;
    /// <summary>
    /// Set from Initialize's argument and read by CheckForIOSSupport.
    /// </summary>
    public bool iOSCompatible { get; private set; }
    public bool IsDownloading { get; private set; }
    private bool downloadInProgress = false;
    public GameObject updateAvailableIcon;

    public GameObject[] presentationSafeModeElementsToHide;

    #region ProgressText

    /// <summary>
    /// Tour size in whole megabytes, written through FileSizeMB and used by the free-space checks.
    /// </summary>
    private long filesize = 0;
    public lanroLia_ProgressText progressText;

    #endregion

    private bool isInstalled = false;
    private string currentStatus = string.Empty;

    /// <summary>
    /// Address of the tour zip. Its last path segment names the zip inside the tour folder, and its
    /// parent is the base for media.xml and files.xml.
    /// </summary>
    private Uri downloadLink;
    private Uri mediaXMLUri = null;
    private Uri fileInfoXMLUri = null;

    private string fileTitle = string.Empty;
    public Text titleText;
    public string tourID = string.Empty;
    public Image previewImage;
    public Button DownloadArea;
    public Text DownloadSize;
    public Button DownloadStatusArea;
    public Text DownloadingStatus;
    public Transform InstalledArea;
    public GameObject newVersionWarning;
    public GameObject offlineOnlyNotification;
    private string imageurl;
    public GameObject RotateDeviceImage;

    /// <summary>
    /// Local-only tours get no download link and no image download, and they are destroyed rather
    /// than reset when deleted.
    /// </summary>
    private bool isLocalOnly;
    private bool fileSizePending;

    public GameObject[] mobileElementsToHide;

    /// <summary>
    /// Handle of the StartDownloadLarge coroutine, stopped by AbortDownload.
    /// </summary>
    private Coroutine downloadCorutine;

    #endregion

    #region ManageGeneral

    /// <summary>
    /// Stored with the leading underscore that Initialize adds ("_" + tour), and used in every data
    /// path as "data" + Title. The label shows the name with spaces: "_My_Tour" is displayed as "My
    /// Tour".
    /// </summary>
    public string Title
    {
        get
        {
            return fileTitle;
        }
        set
        {
            fileTitle = value;
            this.titleText.text = value.Replace("_", " ").Trim();
        }
    }

    /// <summary>
    /// Values under 1000 show in MB, so 999 gives "999MB". From 1000 up the value shows in GB with
    /// one decimal, so 1234 gives "1.2GB". Every assignment also rechecks free space.
    /// </summary>
    public long FileSizeMB
    {
        get
        {
            return filesize;
        }
        set
        {
            filesize = value;
            if (filesize < 1000)
            {
                DownloadSize.text = filesize + "MB";
            }
            else
            {
                DownloadSize.text = convertMBtoGB(filesize) + "GB";
            }
            CheckForFilespace();
        }
    }
    private float convertMBtoGB(long mb)
    {
        // Uses decimal units (1000 MB per GB). Rounds to one decimal by scaling: 1234 becomes
        // 1.234, then 12.34, then 12, then 1.2.
        float a = mb / 1000f;
        a = Mathf.Round(a * 10) / 10;
        return a;
    }

    private void Awake()
    {
        // Snapshot taken before any red or gray tint is applied, so the tints can be reverted
        // later.
        originalColorBlock = DownloadArea.colors;
        // Hidden until IsInstalled runs CheckIfUpdateAvailable.
        this.updateAvailableIcon.SetActive(false);
    }

    private void Update()
    {
        // Runs each frame on the main thread. It applies status text queued by updateInMainThread
        // and runs the finish action queued by StartDownloadLarge. Each flag is cleared after use,
        // so each request is acted on once.
        if (this.toggleUpdateStatusInMainThread)
        {
            this.DownloadStatus = this.updateStatusInMainThread;
            this.toggleUpdateStatusInMainThread = false;
        }
        if (executeAction)
        {
            dataActionAfterFinish();
            executeAction = false;
        }
    }

    private void CheckForFilespace()
    {
        // Requires free space of at least 2.2 times the tour size. For example, a 500 MB tour
        // needs 1100 MB free, or the size label and button turn red. The button stays
        // interactable; downloadTour is what refuses to start.
        if (lanroLia_DiskUtils.GetFreeSpaceInMB() < filesize * 2.2f)
        {
            DownloadSize.color = Color.red;
            originalColorBlock = DownloadArea.colors;
            ColorBlock cb = DownloadArea.colors;
            cb.disabledColor = Color.red;
            cb.normalColor = Color.red;
            cb.pressedColor = Color.red;
            DownloadArea.colors = cb;
        }
        else
        {
            DownloadSize.color = Color.white;
            DownloadArea.colors = originalColorBlock;
        }
    }

    private bool CheckForIOSSupport()
    {
        // When the tour is not iOS compatible, this grays out and disables the download button and
        // returns false. Otherwise it restores the saved colors and interactivity and returns
        // true.
        if (iOSCompatible == false)
        {
            DownloadSize.color = Color.gray;
            originalColorBlock = DownloadArea.colors;
            ColorBlock cb = DownloadArea.colors;
            cb.disabledColor = Color.gray;
            cb.normalColor = Color.gray;
            cb.pressedColor = Color.gray;
            DownloadArea.colors = cb;
            DownloadArea.interactable = false;
            return false;
        }
        else
        {
            DownloadSize.color = Color.white;
            DownloadArea.colors = originalColorBlock;
            DownloadArea.interactable = true;
        }

        return true;
    }

    public bool IsInstalled
    {
        get
        {
            return isInstalled;
        }
        set
        {
            // Swaps the download area and the installed area, and hides the status area in both
            // cases. An uninstalled tour then gets the space warning refreshed. An installed tour
            // gets its media.xml version warning and update icon refreshed.
            Debug.Log("Set is installed: " + value);
            isInstalled = value;
            DownloadArea.gameObject.SetActive(!isInstalled);
            DownloadSize.gameObject.SetActive(!isInstalled);
            InstalledArea.gameObject.SetActive(isInstalled);
            DownloadStatusArea.gameObject.SetActive(false);
            CheckForIfDelteIsAllowed();

            if (!isInstalled)
            {
                CheckForFilespace();
            }
            if (isInstalled)
            {
                checkVRSVersionNumber();
                CheckIfUpdateAvailable();
            }
        }
    }

    private void CheckIfUpdateAvailable()
    {
        // The icon is shown only when the tour folder exists and the server's TourVersion is 0 or
        // more. Otherwise it stays hidden.
        updateAvailableIcon.SetActive(false);
        if (Directory.Exists(lanroLia_SceneManager.DataFilePath + "/data" + Title + "/") && this.TourInfo.TourVersion >= 0)
        {
            int lokalVersion = -1;
            // The local tour.version file holds a plain integer. With server version 5 and local
            // version 3, the icon is shown.
            if (File.Exists(lanroLia_SceneManager.DataFilePath + "/data" + Title + "/tour.version") && int.TryParse(File.ReadAllText(lanroLia_SceneManager.DataFilePath + "/data" + Title + "/tour.version"), out lokalVersion))
            {
                string lt = File.ReadAllText(lanroLia_SceneManager.DataFilePath + "/data" + Title + "/tour.version");

                if (this.TourInfo.TourVersion > lokalVersion)
                {
                    Debug.Log("Tour is OUT OF DATE: " + TourInfo.Name);
                    updateAvailableIcon.SetActive(true);

                }
            }
            else
            {
                // A missing or unparsable tour.version also counts as possibly out of date. The
                // icon later makes StartTour offer an update.
                Debug.Log("Tour might be OUT OF DATE - NO INFO AVAILABLE (Update from older version?): " + TourInfo.Name);
                updateAvailableIcon.SetActive(true);
            }
        }
    }

    public void checkVRSVersionNumber()
    {
        string path = lanroLia_SceneManager.DataFilePath + "/data" + Title + "/media.xml";
        if (File.Exists(path))
        {
            // Reads config/tourSettings/vrsVersion from the local media.xml. An absent vrsVersion
            // element is treated as "-1". If there is no media.xml, the warning is left as it was.
            XDocument doc = XDocument.Load(path);
            string vrsVersion = "-1";
            if (doc.Element("config").Element("tourSettings").Element("vrsVersion") != null)
            {
                vrsVersion = doc.Element("config").Element("tourSettings").Element("vrsVersion").Value;
            }

            // The warning appears when compareVersion returns a positive result for the fixed
            // version "1.6.0-1780" against the tour's value.
            if ((lanroLia_Version.compareVersion("1.6.0-1780", vrsVersion)) > 0)
            {
                newVersionWarning.SetActive(true);
            }
            else
            {
                newVersionWarning.SetActive(false);

            }
        }
    }

    public void CheckForIfDelteIsAllowed()
    {
        if (this.InstalledArea.gameObject.activeSelf && !lanroLia_TourDownloadMenu.presentationSafeMode)
        {
        }
    }

    public void ToggleDownload(bool enableStatusArea = true)
    {
        // Hides both the download and installed areas. The status area is shown or hidden by the
        // argument: downloads and deletes show it, and starting a tour hides it.
        Debug.Log("Toggeling Download area!");
        DownloadArea.gameObject.SetActive(false);
        InstalledArea.gameObject.SetActive(false);
        DownloadStatusArea.gameObject.SetActive(enableStatusArea);
    }

    public string DownloadStatus
    {
        get
        {
            return this.currentStatus;
        }
        set
        {
            // Any text containing "Installing" disables the status area's Button component rather
            // than its object. The text itself is shown in every case.
            this.currentStatus = value;
            if (this.currentStatus.Contains("Installing"))
            {
                this.DownloadStatusArea.enabled = false;
            }
            else
            {
                this.DownloadStatusArea.enabled = true;
            }
            this.DownloadingStatus.text = this.currentStatus;
        }
    }

    public Sprite PreviewImage
    {
        get
        {
            return this.previewImage.sprite;
        }
        set
        {
            this.previewImage.sprite = value;
        }
    }

    public lanroLia_ShareTour.CloudTourInfo TourInfo { get; set; }

    public string DownloadLink
    {
        get
        {
            // Throws if no link has been set yet, because downloadLink is still null.
            return downloadLink.AbsoluteUri;
        }
        set
        {
            // An invalid string throws UriFormatException here, before the guarded size logic
            // runs.
            downloadLink = new Uri(value);
            Debug.Log("TourObjekt: " + downloadLink.Host + " - " + downloadLink.LocalPath);

            if (downloadInProgress != true)
            {
                // Refreshes the install state from disk unless a download is flagged as running.
                CheckIfTourExist();
            }

            try
            {
                // TourInfo.FileSize is in bytes. For example, 524288000 / 1048576 = 500 MB. Values
                // other than positive numbers and -2 leave the shown size unchanged.
                if (TourInfo.FileSize > 0)
                {
                    FileSizeMB = Mathf.RoundToInt(TourInfo.FileSize / 1048576f);
                }
                else if (TourInfo.FileSize == -2) //-2 is Local, -1 is Cloud
                {
                    // For -2 the size comes from an asynchronous HEAD request, so FileSizeMB is
                    // set later, in SetFileSizeForTour.
                    GetFileSizeForTour(downloadLink.Host, downloadLink.LocalPath);
                }
            }
            catch (Exception e)
            {

                Debug.LogError("Error during Get FileSize:");
                Debug.LogException(e);
                // Any failure, including a null TourInfo, shows the size as 0MB.
                FileSizeMB = 0;
            }

            mediaXMLUri = new Uri(GetParentUriString(downloadLink) + "media.xml");
            fileInfoXMLUri = new Uri(GetParentUriString(downloadLink) + "files.xml");
        }
    }

    private string GetParentUriString(Uri uri)
    {
        // Cuts the last path segment off the absolute URI, keeping the trailing slash of the
        // folder before it.
        return uri.AbsoluteUri.Remove(uri.AbsoluteUri.Length - uri.Segments.Last().Length);
    }

    private void GetFileSizeByteAsync(string host, string uri, lanroLia_GetFileSizeDownloadHandler.GotFileSize fileSizeReport)
    {
        // Rebuilds the address as https from the host and path, and replaces spaces with %20.
        string url = "https://" + host + "/" + uri;
        url = url.Replace(" ", "%20");
        var downloadRequest = new HTTPRequest(new Uri(url), HTTPMethods.Head, (req, resp) =>
        {
            // The callback receives the byte count from the first content-length header. If that
            // header is missing, only an error is logged and the size is left alone.
            if (resp.HasHeader("content-length"))
            {
                var t = resp.GetHeaderValues("content-length")[0];
                long result = Int64.Parse(t);
                fileSizeReport(result);
            }
            else
            {
                Debug.LogError("File Header for content-length was not found! url: " + url);
            }
        });
        downloadRequest.Send();
    }


    private void GetFileSizeForTour(string host, string uri)
    {
        GetFileSizeByteAsync(host, uri, SetFileSizeForTour);
    }

    private void SetFileSizeForTour(long contentLength)
    {
        // Converts the reported byte count to whole megabytes; for example, 10485760 bytes becomes
        // 10 MB.
        FileSizeMB = Mathf.RoundToInt(contentLength / 1048576f);
    }

    public void Initialize(string tour, string downloadPath, string tourImageDownloadPath, bool iOSCompatible, bool isLocalOnly, lanroLia_ShareTour.CloudTourInfo tourInfo)
    {
        // TourInfo must be assigned before DownloadLink below, because that setter reads
        // TourInfo.FileSize.
        this.iOSCompatible = iOSCompatible;
        this.TourInfo = tourInfo;
        this.isLocalOnly = isLocalOnly;
        if (this.isLocalOnly && !lanroLia_TourDownloadMenu.presentationSafeMode)
        {
            offlineOnlyNotification.SetActive(true);
        }
        else
        {
            offlineOnlyNotification.SetActive(false);
        }

        // Title has to be set before any path check, because every tour path is built from it.
        Title = "_" + tour;

        tourID = tour;
        // A lock file inside an existing tour folder means the last download or install did not
        // finish.
        if(Directory.Exists(lanroLia_SceneManager.DataFilePath + "/data" + Title + "/") && File.Exists(lanroLia_SceneManager.DataFilePath + "/data" + Title + "/" + "DownloadInProgress.lock"))
        {
            // An unfinished install is only resumed with an internet connection and with both
            // data.zip and media.xml present. Otherwise the whole folder is deleted, so the tour
            // shows as not installed.
            if (lanroLia_InternetConnectionCheck.HasInternetConnection() && File.Exists(lanroLia_SceneManager.DataFilePath + "/data" + Title + "/data.zip") && File.Exists(lanroLia_SceneManager.DataFilePath + "/data" + Title + "/media.xml"))
            {
                Uri dataUri = new Uri(downloadPath);
                // Compares the local data.zip byte count with the server size from TourInfo.
                CompareOnlienFileSzizeWithLocalZip(this.TourInfo.FileSize);
            } else
            {
                Debug.LogWarning(tour + " is missing data.zip, media.zip or no internet connection");
                DeleteUnfinishedTour();             
            }
        }

		bool offlineMode = false;

		// Setting DownloadLink also runs CheckIfTourExist. Local-only tours and empty links call
		// it directly instead.
		if (downloadPath != string.Empty && isLocalOnly == false) {
						DownloadLink = downloadPath;
		} else if (downloadInProgress != true) {
						CheckIfTourExist ();
		}

		if (tourImageDownloadPath != null && isLocalOnly == false) {
						// Spaces are percent-encoded so the image address parses as a Uri in
						// LoadImage.
						imageurl = tourImageDownloadPath.Replace (" ", "%20");
		}

        // Runs for local tours too; they generate a preview from their own media when no cached
        // image exists.
        StartCoroutine(LoadImage());

        Debug.Log("Init: " + tour + " downloadPath: " + downloadPath + " tourImageDownloadPath: " + tourImageDownloadPath + " IosComp: " + iOSCompatible + " isLocalOnly " + isLocalOnly);

        // In presentation safe mode the options button, the download button and every listed
        // element are hidden. Null entries in the list are skipped.
        if (lanroLia_TourDownloadMenu.presentationSafeMode)
        {
            Debug.Log("TourdownloadObject:: Presentation Safe Mode active -> disable tour download options.");
            if (optionsButton != null)
            {
                optionsButton.SetActive(false);
            }
            DownloadArea.gameObject.SetActive(false);
            foreach (var item in presentationSafeModeElementsToHide)
            {
                if (item != null)
                {
                    item.SetActive(false);
                }
                
            }
        }

        //Specific App
        if (lanroLia_TourDownloadMenu.isMobile)
        {
            DeactivateElementsIfMobile();
        }
    }


    #endregion

    #region Mobile Launcher App

    private void DeactivateElementsIfMobile()
    {
        Debug.Log("TourDownloadObject:: Mobile launcher. Deactivate some elements:");
        // Null slots in mobileElementsToHide are skipped instead of throwing.
        foreach (var item in mobileElementsToHide)
        {
            if (item != null)
            {
                Debug.Log("TourDownloadObject:: Deactivate: " + item.name);
                item.SetActive(false);
            }

        }
    }



    #endregion

    #region Action

    public void CompareOnlienFileSzizeWithLocalZip(long size)
    {
        // The byte sizes must match exactly. A mismatch deletes the whole tour folder, and a match
        // goes straight to unzipping through FadeOutAndZip. FadeOutAndZip does nothing while
        // cancelDownload is set.
        var dataZipInfo = new FileInfo(lanroLia_SceneManager.DataFilePath + "/data" + Title + "/" + "data.zip");
        if (dataZipInfo.Length != size)
        {
            Debug.LogWarning(Title + "data.zip Size Mismatch: " + dataZipInfo.Length + " vs " + size);
            DeleteUnfinishedTour();
        }
        else
        {
            FadeOutAndZip();
        }
    }

    private void DeleteUnfinishedTour()
    {
        Debug.LogWarning("Deleting unfinished Download: " + lanroLia_SceneManager.DataFilePath + "/data" + Title + "/");
        // Recursive delete, so the lock file, the zip and any partly unpacked files all go.
        Directory.Delete(lanroLia_SceneManager.DataFilePath + "/data" + Title + "/", true);
    }

    private void CheckIfTourExist()
    {
        string lookupDir = lanroLia_SceneManager.DataFilePath + "/data" + Title + "/";
        // A tour counts as installed when its folder exists without a lock file. Assigning
        // IsInstalled also refreshes the buttons and warnings.
        IsInstalled = Directory.Exists(lookupDir) && !File.Exists(lookupDir + "DownloadInProgress.lock");

        Debug.Log(" Is installed: " + isInstalled + " path: " + lookupDir);
    }

    public string findLocationForPreviewImage()
    {
        lanroLia_SceneManager dt = lanroLia_SceneManager.Instance;
        // A non-empty DataTourPath overrides the default folder "data_" + tourID. That default is
        // the same folder as "data" + Title, because Title is "_" + tourID.
        string dataFolderPath = lanroLia_SceneManager.DataTourPath;

        if (dataFolderPath == string.Empty)
        {
            dataFolderPath = "data_" + tourID;
        }
        string realDataFolderPath = lanroLia_SceneManager.DataFilePath + "/" + dataFolderPath;
        Debug.Log("Checking Data Folder: " + lanroLia_SceneManager.DataFilePath + "/" + dataFolderPath + "/preview.jpg");
        // The search order is: preview.jpg, then Preview.jpg, then the start location's folder,
        // then every id from lanroLia_XML, then any top-level subfolder whose name contains an
        // underscore. It returns null when all of them fail.
        if (File.Exists(realDataFolderPath + "/preview.jpg"))
        {
            return realDataFolderPath + "/preview.jpg";
        }
        if (File.Exists(realDataFolderPath + "/Preview.jpg"))
        {
            return realDataFolderPath + "/Preview.jpg";
        }

        //Since there is no preview image -> look into Startlocation and other location folders:

        if (dt != null)
        {
            Debug.Log("Checking Startlocation: " + lanroLia_SceneManager.Instance.startLocation);
            string locationFoundPreview = checkLocationForPreviewImage(dt.startLocation);
            if (locationFoundPreview != null)
            {
                return locationFoundPreview;
            }
        }

        if (lanroLia_XML.Instance != null)
        {
            var locations = lanroLia_XML.Instance.getIdList();
            foreach (var item in locations)
            {
                string locationFoundPreview2 = checkLocationForPreviewImage(item);
                if (locationFoundPreview2 != null)
                {
                    return locationFoundPreview2;
                }
            }
        }
        //Still nothing, check for locations folders : 
        string[] locationNames = Directory.GetDirectories(realDataFolderPath, "*_*", SearchOption.TopDirectoryOnly);
        foreach (var item in locationNames)
        {
            // Strips the folder path down to its last segment, for either separator:
            // "/root/data_T/loc_1" becomes "loc_1".
            Debug.Log("Found directory: " + item.Remove(0, item.LastIndexOfAny(new[] { '\\', '/' }) + 1));
            string locationFoundPreviewX = checkLocationForPreviewImage(item.Remove(0, item.LastIndexOfAny(new[] { '\\', '/' }) + 1));
            if (locationFoundPreviewX != null)
            {
                return locationFoundPreviewX;
            }
        }
        return null;
    }

    private string checkLocationForPreviewImage(string id)
    {
        Debug.Log("Checking id: " + id);
        string dataFolderPath = lanroLia_SceneManager.DataTourPath;
        if (dataFolderPath == string.Empty)
        {
            dataFolderPath = "data" + Title;
        }
        // Returns the first .jpg in the location folder, then the first .png, and skips names
        // starting with a dot. Directory.GetFiles throws DirectoryNotFoundException if the folder
        // does not exist.
        string[] filePreviewJpegList = Directory.GetFiles(lanroLia_SceneManager.DataFilePath + "/" + dataFolderPath + "/" + id + "/", "*.jpg");
        foreach (var item in filePreviewJpegList)
        {
            Debug.Log("Checking id (jpg)" + item);
            string filename = Path.GetFileName(item);
            if (!filename.StartsWith(".") && !filename.EndsWith(".meta"))
            {
                return item;
            }
        }
        filePreviewJpegList = Directory.GetFiles(lanroLia_SceneManager.DataFilePath + "/" + dataFolderPath + "/" + id + "/", "*.png");
        foreach (var item in filePreviewJpegList)
        {
            Debug.Log("Cheking id (png)" + item);
            string filename = Path.GetFileName(item);
            if (!filename.StartsWith(".") && !filename.EndsWith(".meta"))
            {
                return item;
            }
        }

        return null;
    }

    private IEnumerator GeneratePreviewImage(string tourName)
    {
        // Callers pass Title, so the cached file name matches the one LoadImage looks up.
        Debug.Log("GeneratePreviewImage for: " + tourName);
        string previewIamge = findLocationForPreviewImage();
        if (previewIamge != null)
        {
            WWW wwwTexture = new WWW("file://" + previewIamge);
            yield return wwwTexture;
            // Texture and encoder work must run on Unity's main thread.
            yield return Ninja.JumpToUnity;
            Texture2D tex = wwwTexture.texture;
            // Scales the found image to 1280x720 before it is saved as a JPG with quality 75 into
            // ImageCache.
            TextureScale.Bilinear(tex, 1280, 720);
            string previewImagePath = lanroLia_SceneManager.DataFilePath + "/ImageCache/" + tourName + ".jpg";
            Debug.Log("Save preview image to: " + previewImagePath);
            JPGEncoder jpg = new JPGEncoder(tex, 75, previewImagePath, false);
            // The encoder finishes asynchronously, so the coroutine waits each frame until isDone
            // before reloading.
            while (!jpg.isDone)
            {
                yield return null;
            }
            previewIamge = lanroLia_SceneManager.DataFilePath + "/" + tourName + ".jpg";
            // Restarting LoadImage now finds the cached file and shows it.
            loadImageAgain();
        }
        else
        {
            Debug.LogError("previewImage = null");
        }
    }

    private void loadImageAgain()
    {
        StartCoroutine(LoadImage());
    }

    private IEnumerator LoadImage()
    {
        // Every tour's preview is cached as ImageCache/<Title>.jpg, and the folder is created when
        // missing.
        string localImage = lanroLia_SceneManager.DataFilePath + "/ImageCache/" + Title + ".jpg";

        if (!Directory.Exists(lanroLia_SceneManager.DataFilePath + "/ImageCache/"))
        {
            Directory.CreateDirectory(lanroLia_SceneManager.DataFilePath + "/ImageCache/");
        }

        //offline mode
        if (File.Exists(localImage) == false)
        {
            Debug.Log("Image does not exist!");
            // Online tours fetch the missing image from the server, then call loadImageAgain,
            // which restarts this coroutine to display it.
            if (isLocalOnly == false)
            {
                if (imageurl != string.Empty)
                {
                    Uri image_uri = new Uri(imageurl);
                    StartCoroutine(SilentDownloaderData(image_uri.Authority, image_uri.LocalPath, localImage, loadImageAgain));
                }
            }
            else
            {
                Debug.Log("## Local tour \"" + tourID + "\" without preview image -> Generate!");
                StartCoroutine(GeneratePreviewImage(Title));
            }

        }
        else
        {
            Debug.Log("## Local image for \"" + tourID + "\" exists -> Load!");

            Uri image_uri = null;
            if (isLocalOnly == false)
            {
                image_uri = new Uri(imageurl);
            }

            long contentLength = -1;
            // For online tours a HEAD request gets the server's image size, so a changed image can
            // be detected by its byte count.
            if (isLocalOnly == false && imageurl.Length > 0)
            {
                imageurl = imageurl.Replace(" ", "%20");
                var request = new HTTPRequest(new Uri(imageurl), HTTPMethods.Head);
                request.Send();
                yield return request;
                if (request.Response != null && request.Response.HasHeader("content-length"))
                {
                    var t = request.Response.GetHeaderValues("content-length")[0];
                    contentLength = Int64.Parse(t);
                }
                else
                {
                    Debug.LogError("File Header for content-length was not found! url: " + imageurl);
                }
            }

            // A contentLength of -1 (local tour, no header or no response) skips the comparison
            // and loads the cached file. A size mismatch deletes the cached file first, because
            // SilentDownloaderData appends to the file.
            if (contentLength != -1 && contentLength != new FileInfo(localImage).Length)
            {
                if (isLocalOnly == false && imageurl.Length > 0)
                {
                    Debug.Log("REDOWNLOAD: " + localImage);
                    File.Delete(localImage);
                    StartCoroutine(SilentDownloaderData(image_uri.Authority, image_uri.LocalPath, localImage, loadImageAgain));
                }
            }
            else
            {
                Debug.Log("file://" + localImage);

                // The 1x1 texture is only a placeholder; LoadImageIntoTexture resizes it to the
                // loaded image.
                Texture2D texture = new Texture2D(1, 1);

                WWW www = new WWW("file://" + localImage);
                yield return www;

                if (!String.IsNullOrEmpty(www.error))
                {
                    Debug.LogError("WWW Error: " + www.error);
                }
                www.LoadImageIntoTexture(texture);
                // The sprite covers the whole texture, with its pivot at the center.
                Sprite image = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));
                PreviewImage = image;
                previewImage.type = Image.Type.Simple;
            }
        }
    }

    public void DuplicateTour()
    {
        Debug.Log("Duplicate tour.");
    }

    public void DownloadTour()
    {
        // Button entry point. It uses the full 2.2 space factor of a fresh download.
        downloadTour();
    }

    private void downloadTour(bool probablyUpdate = false)
    {
        // Only one tour may download at a time across every entry, through the static menu flag.
        if (lanroLia_TourDownloadMenu.isDownloading)
        {
            Debug.Log("A tour is already downloading.");
            return;
        }
        // An update needs 1.1 times the size free, and a fresh download 2.2 times. For a 500 MB
        // tour that is 550 MB or 1100 MB.
        if (lanroLia_DiskUtils.GetFreeSpaceInMB() < filesize * (probablyUpdate ? 1.1f : 2.2f))
        {
            // The warning is given the 2.2 figure even when the update factor was used.
            transform.parent.GetComponent<lanroLia_TourDownloadMenu>().NotEnoughSpaceWarning(filesize * 2.2f);
            return;
        }

        transform.parent.GetComponent<lanroLia_TourDownloadMenu>().HideDownloadError();

        // Marks this object as the active download in the menu and renames it, before any folder
        // checks run.
        lanroLia_TourDownloadMenu.downloadingTourDownloadObject = this.gameObject;
        lanroLia_TourDownloadMenu.downloadingTourDownloadObject.name = "downloading TourObject";
        lanroLia_TourDownloadMenu.isDownloading = true;
        Debug.Log("lanroLia_TourDownloadMenu.downloadingTourDownloadObject: " + gameObject.name);

        Debug.Log("START DOWNLOAD TOUR");

        bool updateTour = false;

        // Cleared so that FadeOutAndZip proceeds after this new download.
        cancelDownload = false;

        if (Directory.Exists(lanroLia_SceneManager.DataFilePath + "/data" + Title + "/"))
        {
            int lokalVersion = -1;

            // Triggers when tour.version is missing, or when it parses and is lower than the
            // server's TourVersion. An unparsable file falls to the up-to-date branch.
            if (!File.Exists(lanroLia_SceneManager.DataFilePath + "/data" + Title + "/tour.version") || (File.Exists(lanroLia_SceneManager.DataFilePath + "/data" + Title + "/tour.version") && int.TryParse(File.ReadAllText(lanroLia_SceneManager.DataFilePath + "/data" + Title + "/tour.version"), out lokalVersion) && this.TourInfo.TourVersion > lokalVersion))
            {
                Debug.Log("TOUR UPDATE-----Tour out of date!");
                // True only when the server's files.xml matches the local file sizes. In that case
                // only media.xml is fetched and DownloadDone finishes; otherwise the full zip is
                // downloaded again.
                updateTour = IsDataEqualToServer();
            }
            else
            {
                Debug.Log("Everything is Upto date...");
                lanroLia_TourDownloadMenu.isDownloading = false;
                return;
            }
        }
        else
        {
            Directory.CreateDirectory(lanroLia_SceneManager.DataFilePath + "/data" + Title + "/");
        }

        DownloadStatus = "Download Tour Info...";


        Action actionAfterFinish = null;
        if (updateTour)
        {
            actionAfterFinish = DownloadDone;
        }
        else if (Directory.Exists(lanroLia_SceneManager.DataFilePath + "/data" + Title + "/"))
        {
            // Empties the folder but keeps it, so the lock file and the zip can be written
            // straight into it.
            DeleteContentKeepDirectory(lanroLia_SceneManager.DataFilePath + "/data" + Title + "/");

        }

        // DownloadXMLAsync first moves to the main thread. For an update, DownloadDone runs after
        // media.xml arrives; otherwise nothing runs after it.
        this.StartCoroutineAsync(DownloadXMLAsync(mediaXMLUri, lanroLia_SceneManager.DataFilePath + "/data" + Title + "/" + "media.xml", actionAfterFinish));
        if (!updateTour)
        {
            DownloadData();
        }
    }

    private void DownloadDone()
    {
        Debug.Log("Download done.");
        // Ends the media.xml-only update. This path writes no lock file, so none is removed here.
        File.WriteAllText(lanroLia_SceneManager.DataFilePath + "/data" + Title + "/tour.version", TourInfo.TourVersion.ToString());
        IsInstalled = true;
        this.GetComponent<AudioSource>().Play();
        lanroLia_TourDownloadMenu.isDownloading = false;
        if (transform.parent == null)
        {
            Debug.Log("Destroy in DownloadDone()");
            Destroy(this.gameObject);
        }
    }

    private void DownloadData()
    {
        downloadAbortedFlag = false;
        // The zip is saved inside the tour folder under the link's file name; for example,
        // ".../T/data.zip" is saved as data_T/data.zip. FadeOutAndZip runs after it finishes.
        downloadCorutine = StartCoroutine(StartDownloadLarge(downloadLink, lanroLia_SceneManager.DataFilePath + "/data" + Title + "/" + Path.GetFileName(downloadLink.LocalPath), FadeOutAndZip));
    }

    /// <summary>
    /// Aborts the tour downloading.
    /// </summary>
    public void AbortDownload()
    {
        // The shared flag is cleared first so another entry can start. cancelDownload stops a
        // pending FadeOutAndZip, and the request's callbacks are removed before Abort so no more
        // fragments are written to disk.
        lanroLia_TourDownloadMenu.isDownloading = false;
        if (progressText != null)
        {
            progressText.deleteDownloadObject(this);
        }
        Debug.Log("ABORT DOWNLOAD TOUR");
        downloadAbortedFlag = true;
        StopCoroutine(downloadCorutine);
        cancelDownload = true;
        if (downloadRequest != null)
        {
            Debug.Log("Stopping Download HTTP Request");
            downloadRequest.OnProgress = null;
            downloadRequest.Callback = null;
            downloadRequest.Abort();
            downloadRequest.FinishStreaming();
            downloadRequest.Dispose();
        }

        // Deletes the zip and the tour folder, and resets the entry to not installed.
        removeFiles();
        if (transform.parent == null)
        {
            Debug.Log("Destroy in AbortDownload()");
            Destroy(this.gameObject);
        }
    }

    private void removeFiles()
    {
        // Setting IsInstalled to false shows the download button again and rechecks free space.
        IsDownloading = false;
        IsInstalled = false;

        // Deletes a zip by that file name at the DataFilePath root. The tour folder, with the zip
        // and lock inside, is removed after it.
        if (File.Exists(lanroLia_SceneManager.DataFilePath + "/" + Path.GetFileName(downloadLink.LocalPath)))
        {
            File.Delete(lanroLia_SceneManager.DataFilePath + "/" + Path.GetFileName(downloadLink.LocalPath));
        }

        if (Directory.Exists(lanroLia_SceneManager.DataFilePath + "/data" + Title + "/"))
        {
            Directory.Delete(lanroLia_SceneManager.DataFilePath + "/data" + Title + "/", true);
        }
    }

    public void StartTour()
    {
        // When an update is flagged, the user chooses first: the center button downloads the
        // update, and the right button starts the tour as it is.
        if (updateAvailableIcon.activeSelf)
        {
            lanroLia_UniversalUserRequest.Instance.Request(
                UpdateRequestResponse,
                "Presentation Update available",
                "Do you want to update now?",
                null,
                "Download Update",
                "Later"
                );
        } else
        {
            ActualTourStart();
        }
    }

    private void UpdateRequestResponse(lanroLia_UniversalUserRequest.RequestButton button)
    {
        if (button == lanroLia_UniversalUserRequest.RequestButton.center)
        {
            // Passing true lets the update start with 1.1 times the size free instead of 2.2.
            downloadTour(true);
        }
        else if (button == lanroLia_UniversalUserRequest.RequestButton.right)
        {
            ActualTourStart();
        }
    }

    private void ActualTourStart()
    {
        string mediaXMLpath = lanroLia_SceneManager.DataFilePath + "/data" + Title + "/" + "media.xml";
        string inputFolderPath = lanroLia_SceneManager.DataFilePath + "/data" + Title + "/" + "Input";
        // The check covers a tour with no media.xml and an empty Input path. In that case an error
        // is shown and explorer.exe opens the folder.
        if (!File.Exists(mediaXMLpath) && File.Exists(inputFolderPath) && Directory.GetFiles(inputFolderPath).Length == 0)
        {
            lanroLia_TourDownloadConfigurator dlg = UnityEngine.Object.FindObjectOfType<lanroLia_TourDownloadConfigurator>();
            dlg.ErrorText.enabled = true;
            dlg.ErrorText.text = "Input folder is empty. Please provide tour media.";
            Debug.Log("inputPath: " + inputFolderPath.Replace("/", "\\"));
            System.Diagnostics.Process.Start("explorer.exe", "/open," + inputFolderPath.Replace("/", "\\"));
        }
        else
        {
            Debug.Log("START  TOUR");
            // These static lanroLia_XML fields tell the next scene which tour folder and tour id
            // to load.
            lanroLia_XML.CUSTOMFLAG = true;
            lanroLia_XML.CUSTOMTOURFOLDER = "data" + Title;
            Debug.Log("Current Tour ID: " + tourID);
            lanroLia_XML.currentTourID = tourID;
            Debug.Log("DATAFOLDER:" + lanroLia_XML.CUSTOMTOURFOLDER);
            ToggleDownload(false);
            DownloadStatus = string.Empty;

            // startTour runs as the fade's callback, once the screen has faded out.
            DK_GearVRFade.FadeOut(startTour, "Starting Tour", false);
        }
    }

    private void ActivateRotationHelper()
    {
    }

    private void ActivateDeviceImage()
    {
        if (RotateDeviceImage != null)
        {
            RotateDeviceImage.SetActive(true);
        }
    }

   public void startTour()
    {
        // Records that a tour was started, then loads the "MainMenu" scene.
        lanroLia_TourDownloadConfigurator.StartedATourOnce = true;
        SceneManager.LoadScene("MainMenu");
    }

    public void DeleteTour()
    {
        // The confirmation message quotes the tour name on its own tabbed line.
        lanroLia_UniversalUserRequest.Instance.Request(DeleteRequestResponse,
            "Delete Presentation?",
            "Do you really want to delete this Presentation from your device?" + Environment.NewLine + '\t' + '"' + TourInfo.Name + '"',
            "Delete",
            null,
            "Cancel"
            );
        
    }

    private void DeleteRequestResponse(lanroLia_UniversalUserRequest.RequestButton button)
    {
        // Only the left button deletes. The 0.1 s Invoke delay gives the status area time to show
        // before the recursive delete runs.
        if (button == lanroLia_UniversalUserRequest.RequestButton.left)
        {
            Debug.Log("DELETE  TOUR");
            ToggleDownload(enableStatusArea: true);
            DownloadStatus = string.Empty;
            Invoke("deleteTourDirectory", 0.1f);
        }
    }


    private void deleteTourDirectory()
    {
        if (Directory.Exists(lanroLia_SceneManager.DataFilePath + "/data" + Title + "/"))
        {
            Directory.Delete(lanroLia_SceneManager.DataFilePath + "/data" + Title + "/", true);
        }
        // The second 0.1 s delay separates the UI refresh from the file deletion.
        Invoke("finishDelete", 0.1f);
    }

    private void finishDelete()
    {
        // The freed space can clear the red space warning on every sibling entry, so each one
        // rechecks.
        foreach (var item in transform.parent.GetComponentsInChildren<lanroLia_TourDownloadObject>())
        {
            item.CheckForFilespace();
        }

        // Local-only tours cannot be downloaded again, so their entry is destroyed. Online tours
        // go back to the download state.
        if (isLocalOnly)
        {
            Destroy(this.gameObject); //local .. wird nicht mehr benötigt
        }
        else
        {
            IsInstalled = false;
        }

        transform.parent.GetComponent<lanroLia_TourDownloadMenu>().RefreshMenu();
    }
    #endregion

    #region Extract Zip
    private void FadeOutAndZip()
    {
        // Does nothing after AbortDownload. Otherwise the screen fades out with "Installing", and
        // the fade's callback starts the unzip.
        if (cancelDownload == false)
        {
            DK_GearVRFade.FadeOut(HandleTourZipAsync, "Installing", true);
        }
    }
    public void HandleTourZipAsync()
    {
        // Runs HandleTourZip as a Thread Ninja coroutine, which starts off the main thread.
        this.StartCoroutineAsync(HandleTourZip());
    }

    private IEnumerator HandleTourZip()
    {
        Debug.Log("Handle Tour Zip");
        bool unzipsuccess = true;

        // Moves to the main thread before touching the UI; the unzip below also runs there.
        yield return Ninja.JumpToUnity;

        DownloadStatus = string.Empty;

        string zipPath = lanroLia_SceneManager.DataFilePath + "/data" + Title + "/" + Path.GetFileName(downloadLink.LocalPath);
            
        try
        {
                // Unpacks the downloaded zip into the tour folder. Any exception marks the install
                // as failed.
                ZipUtil.Unzip(zipPath, lanroLia_SceneManager.DataFilePath + "/data" + Title + "/");
        }
        catch (Exception ex)
        {
            var thrownE = ex;
            Debug.LogError(ex);
            unzipsuccess = false;
        }

        if (unzipsuccess)
        {
            DownloadStatus = string.Empty;


            // Deletes the zip on a background thread, then returns to the main thread to reset the
            // status text.
            yield return Ninja.JumpBack;
            File.Delete(zipPath);

            yield return Ninja.JumpToUnity;

            DownloadStatus = string.Empty;

            //Validate File Integrity:
            Debug.Log("Starting File Validation: Download files.xml from Server");
            // Fetches the server's files.xml into the tour folder and then validates.
            // DownloadXMLAsync runs the callback even when that download fails.
            StartCoroutine(DownloadXMLAsync(fileInfoXMLUri, lanroLia_SceneManager.DataFilePath + "/data" + Title + "/files.xml", ValidateDownloadedFiles));
        }
        else
        {
            // A failed unzip resets the entry and deletes the root-level zip and the whole tour
            // folder.
            yield return Ninja.JumpToUnity;

            IsDownloading = false;
            IsInstalled = false;

            File.Delete(lanroLia_SceneManager.DataFilePath + "/" + Path.GetFileName(downloadLink.LocalPath));

            if (Directory.Exists(lanroLia_SceneManager.DataFilePath + "/data" + Title + "/"))
            {
                Directory.Delete(lanroLia_SceneManager.DataFilePath + "/data" + Title + "/", true);
            }

            if (this.transform.parent == null)
            {
                Debug.Log("Destroy in HandleTourZip");
                Destroy(this.gameObject);
            }
        }
        // Cleared on both branches. On success this happens while files.xml validation is still
        // running.
        lanroLia_TourDownloadMenu.isDownloading = false;
    }

    private void ValidateDownloadedFiles()
    {
        // Runs the validation coroutine through Thread Ninja, so the disk checks can run off the
        // main thread.
        this.StartCoroutineAsync(validateDownloadedFilesAsync());
    }

    private IEnumerator validateDownloadedFilesAsync()
    {
        yield return Ninja.JumpToUnity;
        Debug.Log("Starting File Validation: Download finished, Checking");
        yield return Ninja.JumpBack;
        // Validation fails only when files.xml exists and DidFileSizesChange reports a difference.
        // A missing files.xml counts as a pass.
        if (File.Exists(lanroLia_SceneManager.DataFilePath + "/data" + Title + "/" + "files.xml") && lanroLia_ShareTour.DidFileSizesChange(lanroLia_SceneManager.DataFilePath + "/data" + Title))
        {
            yield return Ninja.JumpToUnity;
            Debug.LogError("File Validation failed. Deleting all files.");

            // UI calls run on the main thread; the deletions after JumpBack run off it.
            transform.parent.GetComponent<lanroLia_TourDownloadMenu>().InvalidWarning();
            IsDownloading = false;
            IsInstalled = false;

            yield return Ninja.JumpBack;

            File.Delete(lanroLia_SceneManager.DataFilePath + "/" + Path.GetFileName(downloadLink.LocalPath));

            if (Directory.Exists(lanroLia_SceneManager.DataFilePath + "/data" + Title + "/"))
            {
                Directory.Delete(lanroLia_SceneManager.DataFilePath + "/data" + Title + "/", true);
            }
            yield return Ninja.JumpToUnity;
            Debug.Log("Changed Files will follow:");
            // A null ChangedFiles list is logged as every file having changed.
            if (lanroLia_ShareTour.ChangedFiles != null)
            {
                foreach (var item in lanroLia_ShareTour.ChangedFiles)
                {
                    Debug.Log("Changed Files: " + item);
                }
            }
            else
            {
                Debug.Log("ALL FILES CHANGED! (no files.xml)");
            }


        }
        else
        {
            Debug.Log("File Validation: Everything is fine (or no files.xml was found on server)");

            // The version file is written before the lock is removed. If the app stops in between,
            // the lock remains and Initialize treats the install as unfinished.
            File.WriteAllText(lanroLia_SceneManager.DataFilePath + "/data" + Title + "/tour.version", TourInfo.TourVersion.ToString());

            yield  return Ninja.JumpToUnity;

            IsInstalled = true;

            //play sound when downloaded
            GetComponent<AudioSource>().Play();

            yield return Ninja.JumpBack;

            File.Delete(lanroLia_SceneManager.DataFilePath + "/data" + Title + "/" + "DownloadInProgress.lock");

            yield return Ninja.JumpToUnity;
        }

        // The entry is destroyed once done if it was detached from the menu while it ran.
        lanroLia_TourDownloadMenu.isDownloading = false;
        if (this.transform.parent == null)
        {
            Destroy(this.gameObject);
        }
    }

    #endregion

    #region Downloader

    /// <summary>
    /// Set by AbortDownload and cleared by downloadTour. FadeOutAndZip checks it before starting
    /// the unzip.
    /// </summary>
    private bool cancelDownload;

    /// <summary>
    /// Latest download progress as a whole percent from 0 to 100, set by DownloadProgressChanged.
    /// </summary>
    public float progressPercentage;

    private IEnumerator SilentDownloaderData(string host, string uri, string filepath, Action methofAfterFinish)
    {

        string url = "https://" + host + "/" + uri;
        url = url.Replace(" ", "%20");
        Debug.Log("Silent Download URL:" + url);
        var request = new HTTPRequest(new Uri(url), (req, resp) =>
        {
            // Each callback appends the fragments it receives to the file. The file must be absent
            // or empty at the start, or old bytes remain at its front.
            var fragments = resp.GetStreamedFragments();

            // Write out the downloaded data to a file:

            using (FileStream fs = new FileStream(filepath, FileMode.Append))
                foreach (var fragment in fragments)
                    fs.Write(fragment, 0, fragment.Length);


            if (resp.IsStreamingFinished)
            {
                Debug.Log("Streaming Finished, Saved to:" + filepath);
            }
        });
        request.UseStreaming = true;
        // The body arrives in 1 MB fragments instead of being held in memory whole.
        request.StreamFragmentSize = 1 * 1024 * 1024; // 1 megabyte
        request.DisableCache = true; // already saving to a file, so turn off caching

        request.Send();
        yield return request;

        // Any state ordered after Finished counts as failure and is only logged.
        if (request.State > HTTPRequestStates.Finished)
        {
            Debug.LogError("Download failed: " + uri + " Code: " + (request.Response != null ? request.Response.StatusCode + ":" + request.Response.Message : "no response"));
        }

        // The callback runs whether or not the download succeeded.
        if (methofAfterFinish != null)
        {
            methofAfterFinish();
        }
    }

    private IEnumerator SilentDownloaderText(string host, string uri, string filepath, Action methofAfterFinish)
    {
        string url = "https://" + host + "/" + uri;
        url = url.Replace(" ", "%20");
        // Deletes the old file first, so a failed download leaves no stale copy.
        if (File.Exists(filepath))
        {
            File.Delete(filepath);
        }
        var request = new HTTPRequest(new Uri(url));
        request.DisableCache = true; // already saving to a file, so turn off caching

        request.Send();
        yield return request;
        Debug.Log("Streaming Finished, Saved to:" + filepath);

        // Besides failed request states, HTTP 404 and 405 also count as failures, and nothing is
        // written.
        if (request.State > HTTPRequestStates.Finished || request.Response.StatusCode == 404 || request.Response.StatusCode == 405)
        {
            Debug.LogError("Download failed: " + uri + " Code: " + (request.Response != null ? request.Response.StatusCode + ":" + request.Response.Message : "no response"));
        }
        else
        {
            // The whole body is held in memory and written in one call.
            File.WriteAllBytes(filepath, request.Response.Data);
        }

        if (methofAfterFinish != null)
        {
            methofAfterFinish();
        }
    }

    private IEnumerator DownloadXMLAsync(Uri file, string pathWithFile, Action methofAfterFinish)
    {
        yield return Ninja.JumpToUnity; //Springe in den Main, hier auf gar keinen Fall in einem Thread arbeiten -> Wir nutzen bei allen in diesem Beispiel die Main Thread
        // Waits for the text download to finish before calling back. The callback runs even if
        // that download failed.
        yield return StartCoroutine(SilentDownloaderText(file.Authority, file.AbsolutePath, pathWithFile, null));
        if (methofAfterFinish != null)
        {
            methofAfterFinish();
        }
    }

    // for some reason it doesn't like calling updateStatus in the mainthread :( 
    private void updateInMainThread(string status)
    {
        // Only the newest text survives until the next Update; texts set in between are replaced.
        updateStatusInMainThread = status;
        toggleUpdateStatusInMainThread = true;
    }

    /// <summary>
    /// The finish action for the large download. Update runs it on the main thread once
    /// executeAction is set.
    /// </summary>
    Action dataActionAfterFinish;
    bool executeAction = false;

    private long bytesLoaded;
    private IEnumerator StartDownloadLarge(Uri download, string path, Action methofAfterFinish)
    {
        ToggleDownload(true);
        // The lock file is written before the download starts. An interrupted download or install
        // is then recognized by CheckIfTourExist and Initialize.
        File.WriteAllText(lanroLia_SceneManager.DataFilePath + "/data" + Title + "/" + "DownloadInProgress.lock", "locked.");

        if (progressText != null)
        {
            progressText.addDownloadObject(this);
        }
        dataActionAfterFinish = methofAfterFinish;
        string url = download.ToString();
        if (!url.Contains("://"))
        {
            url = "http://" + url;
        }
        url = url.Replace(" ", "%20");
        Debug.Log("LargeDownload: " + url);
        downloadRequest = new HTTPRequest(new Uri(url), (req, resp) =>
        {
            // Each streaming callback appends its fragments to the zip path, which downloadTour
            // has just emptied.
            var fragments = resp.GetStreamedFragments();

            // Write out the downloaded data to a file:

            using (FileStream fs = new FileStream(path, FileMode.Append))
                foreach (var fragment in fragments)
                    fs.Write(fragment, 0, fragment.Length);


            if (resp.IsStreamingFinished)
            {
                Debug.Log("Streaming Finished, Saved to:" + path);
            }
        });

        downloadRequest.UseStreaming = true;
        downloadRequest.StreamFragmentSize = 1 * 1024 * 1024; // 1 megabyte
        downloadRequest.DisableCache = true; // already saving to a file, so turn off caching

        // Shows "0%" as soon as the request is queued.
        updateInMainThread("0%");

        Debug.Log("downloading data");
        // Holds the realtime of the last progress callback, and is reset to -1 around the request.
        stilAlive = -1f;
        downloadRequest.Send();
        // The progress handler is attached right after Send, and it feeds the percentage text and
        // progressPercentage.
        downloadRequest.OnProgress += DownloadProgressChanged;
        yield return downloadRequest;

        stilAlive = -1f;

        //While is loop has ended the download has finished
        if (downloadRequest.State > HTTPRequestStates.Finished)
        { //Error or Aborted
            // A failed request goes through AbortDownload, which deletes the files and clears the
            // shared flag. The menu's download error is shown unless the exception text contains
            // "Connection reset by peer".
            AbortDownload();

            if (downloadRequest.Response != null)
            {
                Debug.LogError("Download Large Error: " + downloadRequest.Response.StatusCode + " " + downloadRequest.Response.Message);
            }

            Debug.LogError("Error State: " + downloadRequest.State + " - Exception: " + downloadRequest.Exception);
            if (downloadRequest.Exception != null && downloadRequest.Exception.ToString().Contains("Connection reset by peer"))
            {
            } else
            {
                transform.parent.GetComponent<lanroLia_TourDownloadMenu>().DownloadError();
            }
        } else
        { //Success
            Debug.Log("Saved to:" + path);
            updateInMainThread(string.Empty);
            // Queues FadeOutAndZip for the next Update instead of calling it here, so the unzip
            // starts from the main thread.
            executeAction = true;
        }


    }

    private void DownloadProgressChanged(HTTPRequest request, long bytesLoaded, long contentLength)
    {
        stilAlive = Time.realtimeSinceStartup;
        // Example: 268435456 of 536870912 bytes gives 50.00, shown as "50%". From 99.8 up, once
        // the request is past Processing, the text is cleared instead.
        double t = Math.Round((((float)bytesLoaded / (float)contentLength) * 100), 2);

        if (t < 99.8f || request.State <= HTTPRequestStates.Processing)
        {
            updateInMainThread(Mathf.RoundToInt((float)t) + "%");
            progressPercentage = Mathf.RoundToInt((float)t);
        }
        else
        {
            updateInMainThread(string.Empty);
        }
    }
    #endregion

    #region Update Stuff
    public bool IsDataEqualToServer()
    {
        // Returns true only when a freshly downloaded files.xml reports no size changes against
        // the local tour folder.
        string pathme = lanroLia_SceneManager.DataFilePath + "/data" + Title;

        // The old files.xml is deleted so that the comparison uses only the server's current copy.
        if (File.Exists(pathme + "/files.xml"))
        {
            File.Delete(pathme + "/files.xml");
        }

        try
        {
            Debug.Log("Files Xml URL: " + Path.Combine(this.TourInfo.Path, "files.xml"));
            // The address is built with Path.Combine from TourInfo.Path. A null result or any
            // exception returns false, which leads to a full download.
            var filesXmlstring = lanroLia_ShareTour.DownloadString(Path.Combine(this.TourInfo.Path, "files.xml"));
            if(filesXmlstring != null)
            {
                Debug.Log("Downloaded files.xml form Server: " + pathme);
                File.WriteAllText(pathme + "/files.xml", filesXmlstring, Encoding.UTF8);
                return !lanroLia_ShareTour.DidFileSizesChange(pathme);
                
            }

        }
        catch(Exception e)
        {
            Debug.Log("Couldn't Download files.xml, New Tour or Problem.");
            Debug.LogException(e); 
        }

        return false;
    }

    private void DeleteContentKeepDirectory(string parentPath)
    {
        // Deletes every file and subfolder in parentPath but keeps parentPath itself.
        string[] files = Directory.GetFiles(parentPath);
        string[] directories = Directory.GetDirectories(parentPath);

        foreach (var item in files)
        {
            File.Delete(item);
        }

        foreach (var item in directories)
        {
            Directory.Delete(item, true);
        }
    }
    #endregion

    /// <summary>
    /// Set to the realtime of the last progress callback, and reset to -1 before and after the
    /// large download.
    /// </summary>
    float stilAlive = -1f;
}
