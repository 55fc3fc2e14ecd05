/*
 * Builds the paged tour menu, six tours per page, and shows its status panels and warnings.
 * InitTourMenu is the core coroutine: it reads presentation safe mode from the local settings.xml
 * and clears the grid, keeping any tile that is still downloading. It then gathers cloud tours
 * merged with local "data*" folders, or only local ones when offline or in safe mode, and builds
 * tiles for the current page. The page buttons, the language setter and RefreshMenu all restart it
 * by name. Afterwards UpdateSensibleSettings fetches the client's settings.xml and logo.png, falls
 * back to a bundled default settings file, and refreshes the logo and the cardboard mode.
 */
using UnityEngine;
using System;
using System.IO;
using System.Collections.Generic;
using System.Collections;
using System.Xml.Linq;
using UnityEngine.UI;

using System.Xml.XPath;

using System.Net.FtpClient;
using BestHTTP;

public class lanroLia_TourDownloadMenu : MonoBehaviour
{
	public string host = lanroLia_ShareTour.TOUR_SERVER_HTTP + "/Customers/";
	public string localPath = String.Empty;

	public string listDirectoriesUrl = lanroLia_ShareTour.TOUR_SERVER_HTTP + "/Customers/ListDirectories.php";

    /// <summary>
    /// Customer folder on the server; a change of client since the last build makes InitTourMenu go
    /// back to the first page.
    /// </summary>
    public string client = "MiteTra";
    private string lastClient = String.Empty;

	public ScrollRect ScrollView;
	public GridLayoutGroup GridLayout;
	public GameObject PrefabTourObject;
	public GameObject PrefabPlaceholder;
	public GameObject NoToursFound;
	public Button EnterCustomerIdButton;

	public Button VRSuiteButton;

	/// <summary>
	/// Height of one tour tile in scroll-view units, used both to place tiles and to size and clamp
	/// the scroll content.
	/// </summary>
	private float offset = 520;
    
	public GameObject RotateDeviceImage;
    public GameObject RefreshingTourList;

    public lanroLia_LogoLoader companyLogo;
    public GameObject refreshSettingsButton;

    public GameObject generalVersionWarning;

    public Text NotEnoughSpaceWarningText;
    public GameObject SensorErrorPanel;

    public lanroLia_LanguageSelector languageSelector;

    public GameObject presentationSafeModeHint;
    public GameObject[] presentationSafeModeElements;
    /// <summary>
    /// Holds the parsed TourDeleteButton value from settings.xml; the static presentationSafeMode
    /// is its negation, forced to false when there are no local tours.
    /// </summary>
    private bool _presentationSafeMode = false;

	public GameObject[] mobileElementsToHide;

    public static bool presentationSafeMode = false;
    public lanroLia_SwitchCardboardMode cbSwitchButton;

    public GameObject pageTurnLeftObject;
    public GameObject pageTurnRightObject;
    public GameObject pageTextObject;

    private int maxPage;
    private int currentPage = 0;
    public Text pageText;

    /// <summary>
    /// Static, so every instance of the menu sees the same object; InitTourMenu detaches it before
    /// clearing the grid and re-parents it when its tour shows up on the current page.
    /// </summary>
    public static GameObject downloadingTourDownloadObject;

	public static bool isMobile = false;

	public static bool isDownloading;

	private string language = string.Empty;

	private Vector2 lastValidScrollPosition = Vector2.zero;

	/// <summary>
	/// Setting the code rebuilds the menu; stopping by string name works because every start of
	/// InitTourMenu here also uses the string form.
	/// </summary>
	public string LanguageCode
	{
		get 
		{
			return language;
		}
		set 
		{
			language = value;
			StopCoroutine ("InitTourMenu");
			StartCoroutine ("InitTourMenu"); 
		}
	}

    /// <summary>
    /// Changes the language filter without a rebuild; it applies on the next InitTourMenu run.
    /// </summary>
    public void SetLanguageCodeNonRefresh(string value)
    {
        language = value;
    }

    void Awake()
	{
    }

    void Start()
    {
        
    }

	/// <summary>
	/// Only deactivates the listed objects; null entries are skipped, and nothing here activates
	/// them again.
	/// </summary>
	private void DeactivateElementsIfMobile() {
		Debug.Log("TourDownloadMenu:: Mobile launcher. Deactivate some elements:");
		foreach (var elem in mobileElementsToHide) {
			if (elem != null) {
				Debug.Log("Deactivate: " + elem.name);
				elem.SetActive(false);
			}
		}
	}

    /// <summary>
    /// The delete controls are hidden only when the mode ends up true; a device with no local tours
    /// never enters the mode, because there would be nothing to protect.
    /// </summary>
    public void SetPresentationSafeMode(bool mode)
    {
		Debug.Log("TourDownloadMenu:: Presentation Safe Mode: " + mode);
        presentationSafeMode = mode;

        //if the user has not downloaded any files, don't let him delete them
        var tours = getOfflineTourList();
        if (tours.Count == 0)
        {
            Debug.Log("No offline tours -> deactivate presentation safe mode");
            presentationSafeMode = false;
        }

        presentationSafeModeHint.SetActive(presentationSafeMode);
        if (presentationSafeMode)
        {
            // Elements are only switched off; passing false does not turn them back on here.
            foreach (var psmElement in presentationSafeModeElements)
            {
                if (psmElement != null)
                    psmElement.SetActive(false);
            }
        }
    }

    public void RefreshMenu()
    {
        Debug.Log("Refresh menu");
        StopCoroutine("InitTourMenu");
        StartCoroutine("InitTourMenu");
    }

    /// <summary>
    /// Both page buttons restart the build only when the new page stays within 0..maxPage, so extra
    /// clicks at the edges do nothing.
    /// </summary>
    public void PageTurnLeft() {
        Debug.Log("Page turn left.");
        if (currentPage - 1 >= 0){
            currentPage--;
            StopCoroutine("InitTourMenu");
            StartCoroutine("InitTourMenu");
        }
    }

    public void PageTurnRight() {
        Debug.Log("Page turn right.");
        if (currentPage + 1 <= maxPage){
            currentPage++;
            StopCoroutine("InitTourMenu");
            StartCoroutine("InitTourMenu");
        }
    }

	/// <summary>
	/// Disables the page buttons while the grid is rebuilt; on the zero-tour path the coroutine
	/// exits early, before the code that turns them back on.
	/// </summary>
	public IEnumerator InitTourMenu()
	{
        Debug.Log("TourDownloadMenu:: InitTourMenu(), isMobile: " + isMobile);

        //Deactivate the PageTurn Buttons till the list is recreated
        if (pageTurnLeftObject != null && pageTurnRightObject != null) {
            pageTurnLeftObject.GetComponent<Button>().interactable = false;
            pageTurnRightObject.GetComponent<Button>().interactable = false;
        }

		if (isMobile)
		{
			DeactivateElementsIfMobile();
		}

        // Called without the create flag, so only a corrupt settings file is replaced here; a
        // missing one stays missing and falls through to the non-safe-mode branch below.
        CreateDefaultSettingsIfNecessary();
        if (File.Exists(lanroLia_SceneManager.DataFilePath + "/settings.xml"))
        {
            XDocument xDoc = XDocument.Load(lanroLia_SceneManager.DataFilePath + "/settings.xml");
            XElement Param = xDoc.Element("Settings").Element("Parameters");
            XElement deleteButton = Param.Element("TourDeleteButton");

            if(deleteButton != null)
            {
                // TourDeleteButton = true means deleting is allowed, so safe mode is its negation;
                // a value that does not parse as a boolean, or a missing element, gives safe mode
                // off.
                if(Boolean.TryParse(deleteButton.Value, out _presentationSafeMode))
                {
                    SetPresentationSafeMode(!_presentationSafeMode);
                }
                else {
                    SetPresentationSafeMode(false);
                }
            }
            else
            {
				Debug.Log ("TourDeleteButton element does not exists.");
                SetPresentationSafeMode(false);
			}
        }
        else
        {
            Debug.Log("TourDownloadMenu:: settings.xml does not exist => not Presentation Safe Mode.");
            SetPresentationSafeMode(false);
        }
        
        NotEnoughSpaceWarningText.gameObject.SetActive(false);
        NoToursFound.SetActive (false);
        RefreshingTourList.SetActive(true);
        if(ScrollView != null)
            ScrollView.verticalNormalizedPosition = 0;

        // index is reused first as a counter in the destroy log and then, reset to zero, as the
        // count of placed tiles that layout and scroll clamping read.
        index = 0;
        //First Detach the Tour in progress from the Grid
        if (downloadingTourDownloadObject != null)
        {
            // The downloading tile is unparented before the destroy loop so that loop cannot reach
            // it; Destroy itself is deferred by Unity to the end of the frame.
            foreach(Transform child in this.transform)
            {
                if (child.gameObject == downloadingTourDownloadObject)
                {
                    Debug.Log("Destroy #" + index + " NOT. Save downloading tour object: " + downloadingTourDownloadObject.GetComponent<lanroLia_TourDownloadObject>().tourID);
                    child.transform.parent = null;
                    break;
                }
            }
        }

        //Second Destroy the Grid
        foreach (Transform child in this.transform)
        {
            index++;
            Debug.Log("Destroy #" + index + ": " + child.gameObject.name);
            Destroy(child.gameObject);
        }
        index = 0;


        List <lanroLia_ShareTour.CloudTourInfo>  tours = new List<lanroLia_ShareTour.CloudTourInfo>();
        Debug.Log ("Init Menu!");


		// Safe mode skips the cloud even when online, so only already-downloaded tours are
		// offered.
		if (lanroLia_InternetConnectionCheck.HasInternetConnection () && !presentationSafeMode)
		{

            yield return StartCoroutine(lanroLia_ShareTour.RefreshTourInfosFromCloud(client));

			// show cloud tours
			try {
                showingLocalToursOnly = false;
                lanroLia_ShareTour.CloudTourInfo[] cloudTourInfos = lanroLia_ShareTour.GetLatestTourListFromCloud();

                // Cloud tours come first, and local folders are appended only when no cloud tour
                // has the same name, so a tour present in both appears once, with its cloud entry.
                if(cloudTourInfos != null)
                {
                    tours.AddRange(cloudTourInfos);

                    //Add Offline tours, if not already existing
                    var offlineTourList = getOfflineTourList();
                    foreach (var offlineTour in offlineTourList)
                    { 
                        bool existsAlready = checkIfTourIsInList(tours, offlineTour.Name);
                        if (!existsAlready)
                        {
                            tours.Add(offlineTour);
                        }
                    }
                }
                else
                {
                    // A null list is treated like a network failure: the catch below switches to
                    // local tours only.
                    throw new Exception("TourList was null, Server issue!");
                }
			} catch(Exception e){
                Debug.Log("Showing Local Tours only, offline! :: " + e.Message);
				showingLocalToursOnly = true;
                ShowLocalToursOnly(tours);
            }
		}
		else
		{
            Debug.Log("Showing Local Tours only, offline!");
            showingLocalToursOnly = true;
            ShowLocalToursOnly (tours);
		}

		// With nothing to show, the code stops before paging, so maxPage is never computed from
		// zero tours.
		if (tours == null || tours.Count == 0) {
			NoToursFound.SetActive (true);
            RefreshingTourList.SetActive(false);
            yield break;
		} else {
			NoToursFound.SetActive (false);
            RefreshingTourList.SetActive(false);
		}

        bool showGeneralVersionWarning = false;

        if(languageSelector!=null)
            languageSelector.UpdateLanguageButtonList(tours);

		Debug.Log ("InitTourMenu()");
        List<lanroLia_ShareTour.CloudTourInfo> currentTours = tours;

        Debug.Log ("NOT CARDBOARD");
        int tourNumber = tours.Count;
        // Pages hold six tours each; for example 13 tours give ceil(13/6.0) - 1 = 2, i.e. pages
        // 0..2.
        maxPage = (int)Math.Ceiling(tourNumber / 6.0f) - 1;

        // Pulls currentPage back when the list has shrunk since the last build, e.g. from page 3
        // to page 2 after tours were removed.
        while(currentPage > maxPage)
            currentPage--;

        if(lastClient != client)
        {
            Debug.Log("New client, start with page 1");
            currentPage = 0;
        }
        lastClient = client;
        pageText.text = (currentPage+1).ToString() + "/" + (maxPage + 1).ToString();


        Debug.Log("tours.Count: " + tourNumber);
        Debug.Log("maxPages: " + maxPage);
        Debug.Log("pageText: " + pageText.text);


        // With at most six tours (maxPage 0) the page controls are hidden.
        if (maxPage < 1)
        {
            if (pageTurnLeftObject != null && pageTurnRightObject != null && pageTextObject != null){
                pageTurnLeftObject.SetActive(false);
                pageTurnRightObject.SetActive(false);
                pageTextObject.SetActive(false);
            }
        }
        else{
            if (pageTurnLeftObject != null && pageTurnRightObject != null && pageTextObject != null){
                pageTurnLeftObject.SetActive(true);
                pageTurnRightObject.SetActive(true);
                pageTextObject.SetActive(true);
            }
        }

        int currentPageStartIndex = currentPage * 6;
        int currentPageCount = 6;
        Debug.Log("tours.Count: " + tours.Count) ;
        Debug.Log("currentPageStartIndex: " + currentPageStartIndex) ;

        // Trims the range on the last page: 13 tours on page 2 start at 12 with 13 - 12 = 1 tour,
        // so GetRange stays in bounds.
        if (((tours.Count) - (currentPage *6)) < 6)
        {
            currentPageCount = (tours.Count) - (currentPage*6);
        }

        Debug.Log("corrected currentPageCount: " + currentPageCount);
        Debug.Log("Maxpage: " + maxPage);

        //if the last page holds fewer than six tours, only that many are taken
        currentTours = tours.GetRange(currentPageStartIndex, currentPageCount);		

        Debug.Log("currentTours: " + currentTours.Count);

        // Pages are cut before language filtering, so a page can show fewer than six tiles when
        // some of its tours are skipped.
        foreach (lanroLia_ShareTour.CloudTourInfo tour in currentTours)
		{
			Debug.Log ("TOUR #" + index + ": " + tour.Name);

            // The saved downloading tile takes the place of a new tile for its tour, so its
            // progress is not replaced; it still counts as a slot in index.
            if(downloadingTourDownloadObject != null && tour.Name == downloadingTourDownloadObject.GetComponent<lanroLia_TourDownloadObject>().tourID)
            {
                Debug.Log("Saved downloading tour object: " + downloadingTourDownloadObject.GetComponent<lanroLia_TourDownloadObject>().tourID);

                if (ScrollView != null)
                {
                    Debug.Log("ScrollView != null");
                    downloadingTourDownloadObject.transform.parent = ScrollView.transform;
                    downloadingTourDownloadObject.transform.SetParent(ScrollView.transform, false);
                }
                else
                {
                    Debug.Log("ScrollView == null");
                    downloadingTourDownloadObject.transform.SetParent(GridLayout.transform, true);
                }
                Debug.Log("Restore Tour Object:" + downloadingTourDownloadObject.GetComponent<lanroLia_TourDownloadObject>().tourID);

                index++;
                continue; //Dont overwrite in progress tour
            }

            // Only the tour side is upper-cased, so a match needs language in upper case: with
            // "DE", a tour.Language of "_DE_EN" passes and "_EN" is skipped.
            if (language != null && language != String.Empty)
			{
                if (tour.Language !=string.Empty && !tour.Language.ToUpper().Contains("_" + language))
                {
                    continue;
                }
                else if (tour.Name.ToUpper().Contains("___"))
				{
					int posa = tour.Name.IndexOf("___");
					string isIt = tour.Name.Substring(posa);

					if (isIt.ToUpper().Contains("_" + language)) 
					{
						// Changes the Name on the shared CloudTourInfo, not just on the label.
						tour.Name = tour.Name.Substring(0, posa);
					} else {
						continue;
					}
				}
			} else {
				// Without a language filter the "___" suffix is only cut off for display, and no
				// tour is skipped.
				if (tour.Name.ToUpper().Contains ("___")) 
				{
					int posa = tour.Name.IndexOf ("___");
					tour.Name = tour.Name.Substring(0,posa);
				}
			}
            
            GameObject tourObj = (GameObject)Instantiate(PrefabTourObject);
            tourObj.name = "TourObject_" + tour.Name;
            if (ScrollView != null)
            {
                tourObj.transform.parent = ScrollView.transform;
                tourObj.transform.SetParent(ScrollView.transform, false);
            }
            else
            {
                tourObj.transform.SetParent(GridLayout.transform, false);
            }

            tourObj.transform.localRotation = Quaternion.identity;
			tourObj.transform.localScale = Vector3.one;

            if (ScrollView != null)
            {
                var rectTransform = ((RectTransform)tourObj.transform);
                // Stacks tiles downward by slot: index 2 spans y from -1040 down to -1560.
                rectTransform.offsetMin = new Vector2(0, -520 - index * offset);
                rectTransform.offsetMax = new Vector2(0, -index * offset);
            }

   		    lanroLia_TourDownloadObject info = tourObj.GetComponent<lanroLia_TourDownloadObject>();
			info.RotateDeviceImage = RotateDeviceImage;

			string downloadPath = String.Empty;
			string imagePath = String.Empty;
			string tourPath = tour.Path;

			if(!showingLocalToursOnly)
			{
                if (!lanroLia_XML.useHttpServices)
                {
                    // Waits for the file listing; requestedFiles is null if that request did not
                    // finish, so the loop below throws and the tile is destroyed.
                    yield return StartCoroutine(GetTourFilesFromCloud(tourPath));
                    
                    try
                    {
                        // If several .zip or image files are listed, the last one wins, e.g.
                        // "{data.zip}" becomes host + tourPath + "/data.zip".
                        foreach (string file in requestedFiles)
                        {
                            var fileOrDirName = removeParsingOverload(file);
                            if (fileOrDirName.EndsWith(".zip"))
                            {
                                Debug.Log("Found Download Link: " + host + tourPath + "/" + fileOrDirName);
                                downloadPath = host + tourPath + "/" + fileOrDirName;
                            }
                            else if (fileOrDirName.EndsWith(".jpg") || fileOrDirName.EndsWith(".jpeg") || fileOrDirName.EndsWith(".png"))
                            {
                                Debug.Log("Found Image Link: " + host + tourPath + "/" + fileOrDirName);
                                imagePath = host + tourPath + "/" + fileOrDirName;
                            }
                        }
                        info.Initialize(tour.Name, downloadPath, imagePath, tour.IsIOSCompatible, showingLocalToursOnly, tour);
                    }
                    catch (Exception ex)
                    {
                        // The tile is removed on error, but index is still incremented below, so
                        // its slot stays empty in the layout.
                        Destroy(tourObj);
                        Debug.LogError("Deleted Tour Object, because there was an error gathering needed Infomations");
                        Debug.LogException(ex);
                    }
                } else {
                    // The HTTP-services path takes the preview image from the tour info and
                    // assumes a data.zip under the tour path; offline or non-viable tours go to
                    // Initialize flagged as local.
                    info.Initialize(tour.Name, Path.Combine(tour.Path, "data.zip"), tour.PreviewImage, tour.IsIOSCompatible, tour.IsOfflineTour || !tour.IsTourViable, tour);
                }
			}
			else 
			{
                Debug.Log("Offline tour: " + tour.Name);
				info.Initialize(tour.Name, String.Empty, String.Empty, tour.IsIOSCompatible, showingLocalToursOnly, tour);
			}

            // Any tile that shows a newer-version hint turns on the general warning once for the
            // whole menu.
            if (info.newVersionWarning.activeSelf)
            {
                showGeneralVersionWarning = true;
            }

			index++;
		}

		Debug.Log ("Total tour index:" + index);
		if (showingLocalToursOnly)
		{
			// VRSuiteButton is only ever enabled here; the local-only branch leaves its state
			// unchanged.
			EnterCustomerIdButton.interactable = false;
		}
		else
		{
			EnterCustomerIdButton.interactable = true;
			VRSuiteButton.interactable = true;
		}

        generalVersionWarning.SetActive(showGeneralVersionWarning);

		if (ScrollView != null)
		{
            
			// With one tile there is nothing to scroll; otherwise the content is stretched to
			// index * 520, e.g. 1560 units for three tiles.
			if (index == 1)
			{
				//If there is only one tour downloadable, disable scrollview
				ScrollView.enabled = false;
			}
			else
			{
				ScrollView.enabled = true;
				RectTransform scrollViewRectTransform = (RectTransform)ScrollView.transform;
				scrollViewRectTransform.offsetMin = new Vector2(scrollViewRectTransform.offsetMin.x, -index * offset);
				scrollViewRectTransform.offsetMax = new Vector2 (scrollViewRectTransform.offsetMax.x, 0);
			}
		}
		// download logo and stuff 

		UpdateSensibleSettings();
        
        if(File.Exists(lanroLia_SceneManager.DataFilePath + "/settings.xml"))
        {
            if(cbSwitchButton!=null)
                cbSwitchButton.RefreshCardboardModeFromXML();

            // Every tile rechecks whether deleting is allowed, now that settings.xml may have
            // changed.
            foreach (lanroLia_TourDownloadObject downloadObj in this.GetComponentsInChildren<lanroLia_TourDownloadObject>())
            {
                downloadObj.CheckForIfDelteIsAllowed();
            }
        }
        else
        {
            Debug.Log("Settings does not exist at end of Init Menu");
        }

        //Activate the PageTurn Buttons again
        if (pageTurnLeftObject != null && pageTurnRightObject != null) {
            pageTurnLeftObject.GetComponent<Button>().interactable = true;
            pageTurnRightObject.GetComponent<Button>().interactable = true;
        }
	}

    /// <summary>
    /// Exact, case-sensitive name comparison; stops at the first match.
    /// </summary>
    private bool checkIfTourIsInList(List<lanroLia_ShareTour.CloudTourInfo> tours, string name)
    {
        bool existsAlready = false;

        foreach (var info in tours) {
            if (info.Name == name)
            {
                existsAlready = true;
                break;
            }
        }

        return existsAlready;
    }

    /// <summary>
    /// Output of GetTourFilesFromCloud, read by InitTourMenu after the yield; it is reset to null
    /// at the start of each response handling.
    /// </summary>
    string[] requestedFiles;
    private IEnumerator GetTourFilesFromCloud(string tourpath)
    {
        string listDirectoriesUrl = lanroLia_ShareTour.TOUR_SERVER_HTTP + "/Customers/ListDirectories.php";

        // Example: tour path "My Tour" gives
        // "...ListDirectories.php?dir=My%20Tour&mode=files&protocol=xml2" after the space
        // replacement.
        string downloadurl = listDirectoriesUrl + "?dir=" + tourpath + "&mode=files&protocol=xml2";
        downloadurl = downloadurl.Replace(" ", "%20");
        HTTPRequest request = new HTTPRequest(new Uri(downloadurl));
        request.Send();

        yield return request;

        requestedFiles = null;
        try
        {
            if (request.State != HTTPRequestStates.Finished)
            {
                Debug.LogError("WWW ERROR:" + request.State);
                yield break;
            }
            string result = request.Response.DataAsText;

            var doc = XDocument.Parse(result);
            List<string> ret = new List<string>();
            foreach (var el in doc.Root.Elements("file"))
            {
                ret.Add(el.Attribute("filename").Value);
            }
            requestedFiles = ret.ToArray();
        }
        catch (Exception e)
        {
			Debug.LogError("Error receiving Single Tour Files from Cloud: " + tourpath + " - " + e);
            throw;
        }
    }

    /// <summary>
    /// Appends to the caller's list instead of returning a new one, so InitTourMenu's tours list is
    /// filled in place.
    /// </summary>
    private void ShowLocalToursOnly(List<lanroLia_ShareTour.CloudTourInfo> tours)
    {
        tours.AddRange(getOfflineTourList());
    }

	private List<lanroLia_ShareTour.CloudTourInfo> getOfflineTourList()
	{
        List<lanroLia_ShareTour.CloudTourInfo> tours = new List<lanroLia_ShareTour.CloudTourInfo>();
        // Every folder in the data path whose name starts with "data" counts as a downloaded tour.
        string[] directories = Directory.GetDirectories(lanroLia_SceneManager.DataFilePath, "data*");
        foreach (string tourdir in directories)
        {
            // "data_Museum" gives the name "Museum"; a folder named just "data" keeps the name
            // "data". The folder name itself becomes the tour's Path.
            string tourname = Path.GetFileName(tourdir).Replace("data_", String.Empty);
            lanroLia_ShareTour.CloudTourInfo offlinetour = new lanroLia_ShareTour.CloudTourInfo(tourname, Path.GetFileName(tourdir), true, -1, true, null, String.Empty, -1);
            offlinetour.IsOfflineTour = true;
			tours.Add(offlinetour);
            Debug.Log("local dir:" + tourdir);
        }

		return tours;
    }

    /// <summary>
    /// force deletes the cached settings and logo first, so both are fetched again from the
    /// client's folder.
    /// </summary>
    public void UpdateSensibleSettings(bool force = false)
    {
        if (showingLocalToursOnly)
        {
            return;
        }

        if (force)
        {
            if (File.Exists(lanroLia_SceneManager.DataFilePath + "/settings.xml"))
            {
                File.Delete(lanroLia_SceneManager.DataFilePath + "/settings.xml");
            }
            if (File.Exists(lanroLia_SceneManager.DataFilePath + "/logo.png"))
            {
                File.Delete(lanroLia_SceneManager.DataFilePath + "/logo.png");
            }

        }

        if (!File.Exists(lanroLia_SceneManager.DataFilePath + "/settings.xml"))
        {
            Uri res = new Uri(host + "/" + client + "/settings.xml");
            Debug.Log("SETTINGS URI: " + res);
            // UpdateLogo runs as the completion callback, after the download finished or failed.
            var xxx = StartCoroutine(SilentDownloaderText(res.Authority, res.LocalPath, lanroLia_SceneManager.DataFilePath + "/settings.xml", UpdateLogo));
        }
        else
        {
            UpdateLogo();
        }
    }

    private void UpdateLogo()
    {
        // The logo download runs in the background, and refreshLogo is called both now, with
        // whatever logo is on disk, and again when the download ends.
        Uri logoRes = new Uri(host + "/" + client + "/logo.png");
        Debug.Log("LOGO URI: " + logoRes);
        StartCoroutine(SilentDownloaderData(logoRes.Authority, logoRes.LocalPath, lanroLia_SceneManager.DataFilePath + "/logo.png",
         refreshLogo));

        // If the settings download failed, no file was written, so the bundled default from
        // streaming assets is copied in here.
        CreateDefaultSettingsIfNecessary(true);
        if (File.Exists(lanroLia_SceneManager.DataFilePath + "/settings.xml") && cbSwitchButton != null)
        {
            cbSwitchButton.RefreshCardboardModeFromXML();
        }

        refreshLogo();
    }

    /// <summary>
    /// A settings file counts as corrupt when loading throws or the root has no Parameters element;
    /// such a file is always overwritten, while a missing file is only created when the flag is
    /// set.
    /// </summary>
    private void CreateDefaultSettingsIfNecessary(bool createIfNotExisisting = false)
    {
        bool mustCreate = false;

        string path = lanroLia_SceneManager.DataFilePath + "/settings.xml";

        if (File.Exists(path))
        {
            try
            {
                XDocument settings = XDocument.Load(path);
                var xxx = settings.Root.Element("Parameters");
                if (xxx == null)
                {
                    //broken xml
                    Debug.Log("Create Settings because it doesnt exist or is corrupt");
                    mustCreate = true;
                }
            }
            catch { mustCreate = true; };
        }
        else if (createIfNotExisisting)
        {
            mustCreate = true;
        }

        if (mustCreate)
        {
            Debug.Log("Create Settings because it doesnt exist or is corrupt");
            File.Copy(Application.streamingAssetsPath + "/MiteTra/VR-Suite/settings.xml", path, true);
        }
    }

    private void refreshLogo()
    {
        companyLogo.Init();
    }

    void Update (){
    }

    public string GetDirectoryListingRegexForUrl(string url)
    {
        return "\\{([^\"]*?)\\}";
    }

    /// <summary>
    /// Strips every brace from a listed name: "{logo.png}" becomes "logo.png".
    /// </summary>
    public string removeParsingOverload(string overloadedString)
    {
        string toReturn = overloadedString.Replace("{", String.Empty);
        toReturn = toReturn.Replace("}", String.Empty);
        return toReturn;

    }

    /// <summary>
    /// Keeps the scroll content's y between -105 and -800 + index * 520: with three tiles the upper
    /// limit is 760, so y = 900 is set back to 760.
    /// </summary>
    public void validateScrollingPosition(Vector2 delta)
    {
        if (index > 0)
        {
            if (ScrollView.transform.localPosition.y < -105)
            {
                Vector3 localPos = ScrollView.transform.localPosition;
                localPos.y = -105;
                ScrollView.transform.localPosition = localPos;
            }
            else if (ScrollView.transform.localPosition.y - index * offset > -800)
            {
                Vector3 localPos = ScrollView.transform.localPosition;
                localPos.y = -800 + index * offset;
                ScrollView.transform.localPosition = localPos;
            }
        }
    }

    /// <summary>
    /// Same clamp as validateScrollingPosition, without the check that at least one tile exists.
    /// </summary>
    public void ValidateScroll()
    {
        if (ScrollView.transform.localPosition.y < -105)
        {
            Vector3 localPos = ScrollView.transform.localPosition;
            localPos.y = -105;
            ScrollView.transform.localPosition = localPos;
        }
        else if (ScrollView.transform.localPosition.y - index * offset > -800)
        {
            Vector3 localPos = ScrollView.transform.localPosition;
            localPos.y = -800 + index * offset;
            ScrollView.transform.localPosition = localPos;
        }

    }

    /// <summary>
    /// The three warnings share one Text object, so the latest call's message replaces the previous
    /// one and hides the no-tours panel.
    /// </summary>
    public void NotEnoughSpaceWarning(float neededSpace)
    {
        NoToursFound.SetActive(false);
        NotEnoughSpaceWarningText.gameObject.SetActive(true);
        NotEnoughSpaceWarningText.text = "Insufficient storage. The installation requires at least " + neededSpace + "MB of free space.";
    }

    public void InvalidWarning()
    {
        NoToursFound.SetActive(false);
        NotEnoughSpaceWarningText.gameObject.SetActive(true);
        NotEnoughSpaceWarningText.text = "File validation after download failed. Please try to restart the download.";
    }

    public void DownloadError()
    {
        NoToursFound.SetActive(false);
        NotEnoughSpaceWarningText.gameObject.SetActive(true);
        NotEnoughSpaceWarningText.text = "Download was interrupted. Please check your device and your internet connection.";
    }

    /// <summary>
    /// Hides whichever of the three messages is showing.
    /// </summary>
    public void HideDownloadError()
    {
        NotEnoughSpaceWarningText.gameObject.SetActive(false);
    }

    public void ShowSensorError()
    {
        SensorErrorPanel.SetActive(true);
    }

    public void HideSensorError()
    {
        SensorErrorPanel.SetActive(false);
    }

    /// <summary>
    /// The existing file is deleted first because the stream callback appends; otherwise new
    /// fragments would be added to old content.
    /// </summary>
    private IEnumerator SilentDownloaderData(string host, string uri, string filepath, Action methofAfterFinish)
    {
        string url = "http://" + host + "/" + uri;

        url = url.Replace(" ", "%20");
        if (File.Exists(filepath))
        {
            File.Delete(filepath);
        }

        // The callback can run several times as 1 MB fragments arrive, and each call appends its
        // fragments to the file.
        HTTPRequest request = new HTTPRequest(new Uri(url), (req, resp) =>
        {
            List<byte[]> fragments = resp.GetStreamedFragments();

            // Write out the downloaded data to a file:
            using (FileStream fs = new FileStream(filepath, FileMode.Append))
                foreach (byte[] data in fragments)
                    fs.Write(data, 0, data.Length);

            if (resp.IsStreamingFinished)
            {
                Debug.Log("Streaming Finished, Saved to:" + filepath);
            }
        });

        request.UseStreaming = true;
        request.StreamFragmentSize = 1 * 1024 * 1024; // 1 megabyte
        request.DisableCache = true; // already saving to a file, so turn off caching

        request.Send();

        yield return request;

        Debug.Log("Streaming Finished, Saved to:" + filepath);

        // Any state ordered after Finished in BestHTTP's enum, such as an error or timeout, is
        // logged as a failure; the callback below still runs.
        if (request.State > HTTPRequestStates.Finished)
        {
            Debug.LogError("Download failed: " + uri + " Code: " + request.Response.StatusCode + ":" + request.Response.Message);
        }

        if (methofAfterFinish != null)
        {
            methofAfterFinish();
        }
    }

   
    /// <summary>
    /// Buffers the whole response in memory and writes the file only when HasError reports no
    /// error; since the old file was deleted, a failed download leaves no file at all.
    /// </summary>
    private IEnumerator SilentDownloaderText(string host, string uri, string filepath, Action methofAfterFinish)
    {
        string url = "http://" + host + "/" + uri;

        url = url.Replace(" ", "%20");
        if (File.Exists(filepath))
        {
            File.Delete(filepath);
        }

        HTTPRequest request = new HTTPRequest(new Uri(url));
        request.DisableCache = true; // already saving to a file, so turn off caching

        request.Send();

        yield return request;

        Debug.Log("Streaming Finished, Saved to:" + filepath);

        if (HTTPHelper.HasError(request))
        {
            Debug.LogError("Download failed: " + uri + " Code: " + request.Response.StatusCode + ":" + request.Response.Message);
        }
        else
        {
            File.WriteAllBytes(filepath, request.Response.Data);
        }

        // Runs whether or not the download succeeded, so the caller must check for the file
        // itself.
        if (methofAfterFinish != null)
        {
            methofAfterFinish();
        }
    }

    /// <summary>
    /// Tiles placed in the last build, counting the saved downloading tile and tiles removed after
    /// an error; read by the scroll layout and clamping.
    /// </summary>
    private int index = 0;

	/// <summary>
	/// Set by InitTourMenu when cloud data is unavailable or skipped; it makes tiles local-only,
	/// disables the customer-ID button and stops UpdateSensibleSettings.
	/// </summary>
	private bool showingLocalToursOnly = false;
    
}
