using System;
using System.Globalization;
using System.Collections;
using System.IO;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Xml.Linq;
using UnityEngine;
using System.Xml;

/// <summary>
/// This Script reads all information from the XML File. It is used from all other scripts to get the needed informations.
/// It also able to patch the XML in case of errors.
/// </summary>
public partial class lanroLia_XML : MonoBehaviour
{
	/*VARIABLES THAT ENABLE FEATURES FROM THE 'START PARAMETERS'
	 * mobile display-name,IP address, or conference name*/
	public static string defaultHostIp;
	public static string defaultName;
	public static string defaultPassword;
	/// <summary>
	/// Automatically Host the Server on a Tablet - works only if "Mobile Device" is marked in the setting.xml
	/// </summary>
	public static bool automaticHostServer;
	/// <summary> Automatically Start the application as Single Player - works only if "Mobile Device" is marked in the setting.xml</summary>
	public static bool automaticStartSingle;
	/// <summary>
	/// Conference Connection-Details for Start Parameters.
	/// </summary>
	public static string conferenceName;
	/// <summary>
	/// Conference password of the server you want to join :).
	/// </summary>
	public static string conferencePassword;
	/// <summary>
	/// Conference username for the host connecting to the conference
	/// </summary>
	public static string conferenceUsername;
	/// <summary>
	/// Conference Ip for joining the conference.
	/// </summary>
	public static string conferenceIp;
	/// <summary>
	/// Should the select-server window automatically jump to the next page
	/// </summary>
	public static bool autoJoin;
	/// <summary>
	/// Should the app directly connect to an Ip
	/// </summary>
	public static bool ipJoin;
	/// <summary>
	/// Should the server be registered online
	/// </summary>
	public static bool registerOnline;
	/// <summary> Show a red info dot in the bottom of the screen for testing purposes. </summary>
	public static bool redDotAtStart;
	public static bool changeAutoPano;
	/// <summary>The time you have to stay in a pano to auto-go to another pano
	/// enabled in the settings, default is 5 seonds;</summary>
	public static float panoTime;
	public static string serverKey;
	/// <summary> The time in seconds to stay on a picture.</summary>
	public static float pictureTime;

	//the manager to load things like panoramas, images, audio and overlaymedia content.
	public lanroLia_ShowOptionalLoadingNot showOptionalLoadingNot;

	public static bool persistentTourchange;

	public string[] scenes;

	/// <summary> if singleMirrorMode is on, all devices are set up to show the preset as mirror images </summary>
	public static bool singleMirrorMode;
	
	/* SETTINGS THAT CAN BE CHANGED WITHIN THE EDITOR*/

	/// <summary> editor-setting where this can be changed</summary>
	public static float mouseLookSmoothingSpeed;
	/// <summary> editor-setting where this can be changed</summary>
	public static float mouseLookSpeed;
	/// <summary> editor-setting where this can be changed</summary>
	public static float laserPointerInterpolation;
	/// <summary> editor-setting where this can be changed</summary>
	public static float networkInterpolation;
	public static bool showInfoNote;
	public static bool presentationNotes;
	/// <summary> Check in the options to view the available Loading modes.</summary>
	public static lanroLia_SceneManager.LoadingMode loadingMode;
	/// <summary> Want to see this on your android tablet? Removes some spacing on Panoramas
	/// disabled at this time - needs fixes to work</summary>
	public static bool lockedButtonPanoMenu;
	/// <summary> the position of the pano buttons, old functionality</summary>
	public static float lockedButtonPanoMenuPosition;
	/// <summary> What IDs of webcams you want to load.</summary>
	public static int[] webcamIds;
	/// <summary> the offset for when the camera is offsetted and the cam is used.</summary>
	public static float gestureOffset;
	private int id2Counter;
	/// <summary> - OLD enable/disable the 'mouse' for developing</summary>
	public static bool mouseInputActivate;
	/// <summary> - OLD this max speed for the development spinner </summary>
	public static float mouseInputMaxSpeed;
	/// <summary> - OLD this acceleration for the development spinner </summary>
	public static float mouseInputAcceleration;
	/// <summary> - OLD 0 is no AA, 1 = 2x MSAA, 2 = 4x MSAA, 3 = 8x MSAA</summary>
	public static int OVREyeAA;
	/// <summary> - OLD background of the text on the screen for development. </summary>
	public static float textBackgroundAlpha;
	/// <summary> overwrites the settings that defines the timer when to show the loading-notification</summary>
	public static float distanceForLoadingNotification;
	/// <summary> overwrites the settings that defines the timer when to show the loading-notification</summary>
	public static float timeForLoadingNotification;
	/// <summary> overwrites the settings that defines the timer when to show the loading-notification</summary>
	public static float scaleForLoadingNotification;

	//Do you want globablPictureTime; see the next varible
	public static bool useGlobalPictureTime;
	// the name of the global picture time
	public static string globalPictureTimeString;

	/// <summary> The size of the collider, you need this to be bigger if it is not working on the first time.</summary>
	public static float crosshairColliderSizeFloat;

	private string rootPath;
	/// <summary> this is used to load the exact tourpath in case of multible tours.
	/// This sets the path to this </summary>
	private string setPath;
	/// <summary> if true, the script prints out debug-information.</summary>
	public bool debug;
	/// <summary> was the tour already initialized? </summary>
	private bool initialized;
	/// <summary> This is the list of ids.</summary>
	private string[] idList;
	/// <summary> Here we save the loaded Document</summary>
	private XDocument locationsDoc = new XDocument();
	/// <summary> Order of the loaded XML locations</summary>
	Dictionary<string, object> allOrderedCategoryEntries = new Dictionary<string, object>();
	/// <summary> IDS and title</summary>
	private Dictionary<string, string> allIDSAndTitles = new Dictionary<string, string>();
	/// <summary> All Folders in the Root where to store the documents. </summary>
	private List<string[]> allCategoryPaths = new List<string[]>();
	/// <summary> Ids nad there corresponding location tags in the orginal XMl - we need to determin finally where the program
	/// goes in the XML </summary>
	private Dictionary<string, string> allIDSAndLocationIndexNumbers = new Dictionary<string, string>();
	/// <summary> Same as locationIndexNumbers, thats stupid but needed largely for Cancelling out. </summary>
	private Dictionary<string, string> allIDSAndLocationEditorNumbers = new Dictionary<string, string>();

	private PriroRex.MiteTraTourGenerator miteTraTourGenerator = PriroRex.MiteTraTourGenerator.Instance;

	/// <summary> the fade to black manager </summary>
	private lanroLia_Fade fade;
	/// <summary> should the Tour button be shown</summary>
	private bool showTourButton;
	public bool ShowTourButton
	{
		get { return showTourButton; }
	}

	/// <summary> Allows to be able to go back to the menu - in kiosk mode</summary>
	public static bool showBackToMenuButton;
	///<summary> Activates a Menubutton that allows to load a specific location</summary>
	public static bool showLoadSpecificLocationButton;
	/// <summary> the Menu-Button location info, used to check where the menu-buttons goes </summary>
	public static string specificLocationID;
	/// <summary> the color of the specific pn-button </summary>
	public static Color loadSpecificPanoBtnColor;
    //if enabled, the application will show the info notes icon on all markers rather than when the user scrolls over the spot
    public static bool showInfoNotesAlways;
	public static bool customDeviceViewDoSmooth;
	public static float customDeviceViewSmoothingValue;
	/// <summary>CONTAINER TO SHOW UP FOR THE MARKERS</summary>
	public static CustomLogicSettings clSettings;
	/// <summary> this serves all features that are used by person making slideshow and preperates the folders in the background.  </summary>
	lanroLia_SlideshowDownloadingTool slideshowTool;
	/// <summary> the sound manager for background sounds.</summary>
	public lanroLia_Sound backgroundSound;

	/// <summary> All 3D Models in the Tour to preload</summary>
	public static List<Model3DInfo> modelsToPreload;

	/// <summary> All spot ids already assigned</summary>
	private List<int> spotIDs;

	/// <summary> Needed like above </summary>
	private List<int> highestNumberIDs;

	/// <summary> The object loader manager found in the scene.</summary>
	private lanroLia_ObjectLoaderManager objLoader;

	/// <summary> This is all classes that are on the same object.
	/// The object itself is (in the new version) a part of the top-layer 'app_folder' with the name 'xml_manager'</summary>
	List<lanroLia_iXMLPatcher> allPatcherClasses = new List<lanroLia_iXMLPatcher>();


	#region ----------------
	//singleton pattern implementation
	public static lanroLia_XML Instance { get; private set; }
	#endregion

    #region ----------- All function to consider ------------
    void Awake()
    {
        // The instance is set first so other scripts can reach it while the rest of Awake is still
        // running. A second lanroLia_XML in the scene would overwrite it.
        Instance = this;

		// Find the object loader to allow to change things there
        objLoader = FindObjectOfType<lanroLia_ObjectLoaderManager>();

        //We need first to initialise the documents;
        InitAllVars();
        // initDocs must run before spotIDChecker, because that method reads locationsDoc, which
        // initDocs loads from media.xml. If a rescan happens later, locationsDoc is replaced, and
        // the spot ids fixed here are kept only if they were saved.
        initDocs();
        //Check it the IDS are relevant
        spotIDChecker();

       	// Every tour path is built from DataFilePath plus DataTourPath, so both must be set before
       	// Awake runs; the trailing slash on both paths is needed because later names are appended
       	// with plain string concatenation.
       	string InputPath = lanroLia_SceneManager.DataFilePath + "/" + lanroLia_SceneManager.DataTourPath + "/Input/";
        string DataPath = lanroLia_SceneManager.DataFilePath + "/" + lanroLia_SceneManager.DataTourPath + "/";

        Debug.Log("lanroLia_SceneManager.DataFilePath :" + lanroLia_SceneManager.DataFilePath);
        Debug.Log("lanroLia_SceneManager.DataTourPath :" + lanroLia_SceneManager.DataTourPath);
        Debug.Log("InputFolder :" + InputPath);
        Debug.Log("DataFolder :" + DataPath);
        Dictionary<string, string> targetToUUID = null;
		if (!File.Exists (DataPath + "splash.png") && Directory.Exists (DataPath)) {
		}
		if (!File.Exists (DataPath + "logo.png") && Directory.Exists (DataPath)) {
		}


		// The input folder is imported when a sync is forced, or when it exists and the data
		// folder holds at most one folder matching "*_*". The count is of location folders already
		// present, so an established tour is not re-imported on every start.
		if (
            CHECKINPUTFOLDER ||
            (Directory.Exists(InputPath) &&
			Directory.GetDirectories(DataPath, "*_*").Length <= 1)
            )
        // If there is at most one folder named x_x in data folder:
        {
            if (Directory.Exists(InputPath))
            {
            	// A WebShareCloudData export is recognised only when project.json, workspace.json
            	// and the scans folder are all present. After its images are converted, the whole
            	// export folder is deleted, so the later copy steps see only the converted jpgs.
            	string scansPath = Path.Combine (InputPath, "WebShareCloudData");
            	if (File.Exists (Path.Combine (scansPath, "project.json")) && File.Exists (Path.Combine (scansPath, "workspace.json")) && Directory.Exists (Path.Combine (scansPath, "scans"))) {
            		Debug.Log ("INPUT --- Importing Faro Web Share Project!");
            		string scansPathScans = Path.Combine (scansPath, "scans");
            		// Only files ending in "-4096.jpg" are taken from the export. Smaller
            		// renditions of the same scan are ignored.
            		string[] files = Directory.GetFiles (scansPathScans, "*-4096.jpg");
					foreach (string file in files) {
						System.Drawing.Image im = System.Drawing.Image.FromFile(file);
		                // Images whose width and height are both 3840 or less are skipped and are
		                // not written to the input folder. Only larger scans are resized to 4096
		                // and imported.
		                if (im.Width > 3840 || im.Height > 3840) {
		                    string newName = Path.GetFileName (file);
		                    string workspaceString = File.ReadAllText (Path.Combine (scansPath, "workspace.json"));
            				LitJson.JsonData workspaceJson = LitJson.JsonMapper.ToObject (workspaceString);
		                    Debug.Log ("INPUT --- TEST: " + workspaceJson ["Children"] [0] ["Children"]);
		                    // The scan index counts from 1 in the order of the workspace children
		                    // and stops at the first child whose UUID appears in the file name.
		                    // For example, a match on the third child with display name "Hall"
		                    // gives "3__Hall.jpg". If no UUID matches, the original file name is
		                    // kept.
		                    int scanIndex = 1;
		                    // The path Children[0].Children assumes a workspace with at least one
		                    // top-level child. The workspace JSON is reread and parsed for every
		                    // large image.
		                    foreach (LitJson.JsonData child in workspaceJson ["Children"] [0] ["Children"]) {
		                    	string uuidTest = child ["UUID"].ToString ();
		                    	Debug.Log ("INPUT --- Checking uuid: " + uuidTest);
		                    	if (newName.Contains (uuidTest)) {
		                    		newName = scanIndex.ToString () + "__" + child ["DisplayName"].ToString () + ".jpg";
		                    		break;
		                    	}
		                    	scanIndex++;
		                    }
		                    // The bitmap and the source image are disposed explicitly because
		                    // System.Drawing holds file handles and native memory. Leaving im open
		                    // would also lock the file until the export folder is deleted.
		                    System.Drawing.Bitmap bmPhoto = PriroRex.MiteTraTourGenerator.ResizeImage(im, 4096, 4096, true);
		                    bmPhoto.Save (Path.Combine (InputPath, newName), System.Drawing.Imaging.ImageFormat.Jpeg);
		                    bmPhoto.Dispose ();
		                }
		                im.Dispose ();
		            }
		            Directory.Delete (Path.Combine (InputPath, "WebShareCloudData"), true);


				}
                // Subfolders of the input folder are taken to be complete location folders and are
                // copied as they are. Loose files are handled separately below, by first sorting
                // them into a folder structure.
                if (Directory.GetDirectories(InputPath).Length > 0)
                {
                    CopyLocationDirectories(InputPath, DataPath);
                }
                if (Directory.GetFiles(InputPath).Length > 0)
                {
                    // CreateFoldersStructure must run before the copy so the loose files are
                    // already placed in their target folders. Its targetFolderToBasename map is
                    // kept afterwards so ScanDataFolder can match the new folders to their source
                    // names.
                    CreateFolders cfolder = new CreateFolders();
                    cfolder.CreateFoldersStructure(InputPath);
                    CopyFilesRecursively(new DirectoryInfo(InputPath), new DirectoryInfo(DataPath));
                    // Clean up the input folder:
                    string[] files = Directory.GetFiles(InputPath);
                    string[] dirs = Directory.GetDirectories(InputPath);
                    foreach (string file in files)
                    {
                        Debug.Log("Delete the following: " + file);
                        File.Delete(file);
                    }
                    foreach (string dir in dirs)
                    {
                        Debug.Log("Delete the following: " + dir);
                        Directory.Delete(dir, true);
                    }
                    targetToUUID = cfolder.targetFolderToBasename;
                }
                // After any import from an existing input folder, the data folder is always
                // rescanned, even if nothing was copied.
                RESCANDATAFODLER = true;
            }
        }
        // media.xml is rebuilt when a rescan is requested or when it is missing. An existing
        // media.xml is loaded first so hand-made edits survive the rescan. Otherwise a new
        // skeleton from InitEmptySetupXML is used.
        if (RESCANDATAFODLER || !File.Exists(DataPath + "/media.xml"))
        {

            Debug.Log("RESCANNING DATA FOLDER!");
            XDocument locationsXML = null;
            if (File.Exists(DataPath + "/media.xml"))
            {
                Debug.Log("USE EXISTING MEDIA");
                locationsXML = XDocument.Load(DataPath + "/media.xml");
            }
            else
            {
                Debug.Log("USE NEW MEDIA");
                locationsXML = InitEmptySetupXML();
            }
            PriroRex.MiteTraTourGenerator.Instance.ScanDataFolder(locationsXML, DataPath, targetToUUID);
            PriroRex.MiteTraTourGenerator.Instance.AddOrDeleteIconsToXML(locationsXML, DataPath);
            // Order of steps: scan the folders, then sync the icons, then add next/back links,
            // then save. locationsDoc is replaced only after the save, so every later step in
            // Awake works on the rebuilt document.
            ForceAddNextBack(locationsXML);
            locationsXML.Save(DataPath + "/media.xml");
            locationsDoc = locationsXML;
            CheckFilenamessRecursivelyForInvalidCharackters(new DirectoryInfo(DataPath));
        }
        //Patch the tour if needed:
        patchTheXMLIfNeeded();
        //Get all Ids and their titles
        collectAllIDSAndTitles();
        //Now all contents of settings.xml is matched to current setting
        loadTourSettings();

        //Get the version of the tour
        setTourVersionNumber();

        //Orders all XML from id to id2
        collectAllID2s();
        //Orders all Xml entries of the tours and put these togehter
        orderAllCategoryEntries();


        fade = FindObjectOfType<lanroLia_Fade>();
        FindAllWebSlideshows();
        if (load3DModelsAtStart)
        	Create3DModelsToPreloadList ();
		//WE NEED THIS TO ADD UNSEEN NEW TAGS/RESIZE E.G; it saves a new media xml for speeding things up a bit.
        saveTour();
    }

	void Create3DModelsToPreloadList()
	{
		modelsToPreload = new List<Model3DInfo>();

		//Check for rotatable3dobject
		IEnumerable<XElement> tacs = locationsDoc.Descendants("rotatable3DObject");
		foreach (XElement element in tacs)
		{
			if (element.Attribute("modelURL") != null)
			{
				string url = element.Attribute("modelURL").Value;
				int shader = 0;
				//Read the shader index, default to 0:
				if (element.Attribute("shader") == null || !int.TryParse(element.Attribute("shader").Value, out shader))
				{
					shader = 0;
				}
				modelsToPreload.Add(new Model3DInfo(lanroLia_SceneManager.DataFilePath + "/" + lanroLia_SceneManager.DataTourPath + "/" + url, shader));
			}
		}

	}

	/// <summary>
	/// all functionality of spotIDCheck in olde editor, if max val spotid is found, it adds +1.
	/// </summary>
	void spotIDChecker()
	{
		// Two passes are needed. The first collects every spotID in use, so that new ids always
		// start above the current maximum. The second gives a fresh id to markers without one and
		// to the second and later holders of a duplicate. For example, ids {3, 3, none} become {3,
		// 4, 5}.
		spotIDs = new List<int>();
		highestNumberIDs = new List<int>();
		List<string> allElementNames = new List<string>() { "hotspot", "overlaymedia" };
		foreach (string name in allElementNames)
		{
			//Check for hotspots:
			IEnumerable<XElement> tacs = locationsDoc.Descendants(name);

			//Collect highest spotIDS
			foreach (XElement element in tacs)
			{
				if (element.Attribute("spotID") != null)
				{
					// int.Parse throws on a non-numeric spotID, which stops Awake. TryParse is not
					// used here.
					int id = int.Parse(element.Attribute("spotID").Value);
					if (!highestNumberIDs.Contains(id))
					{
						highestNumberIDs.Add(id);
					}
				}
			}
		}
		//Now look throug all locations and add the id if marker doesnt have an id:
		foreach (string name in allElementNames)
		{
			//Check for hotspots:
			IEnumerable<XElement> tacs = locationsDoc.Descendants(name);

			foreach (XElement element in tacs)
			{
				if (element.Attribute("spotID") != null)
				{
					int id = int.Parse(element.Attribute("spotID").Value);
					//Check if the id is already added
					if (!spotIDs.Contains(id))
					{
						spotIDs.Add(id);
					}
					else
					{
						createNewSpotID(element);
					}
				}
				else
				{
					createNewSpotID(element);
				}
			}
		}
	}

	int createNewSpotID(XElement spotElement)
	{
		int newID = 0;
		// Slideshow and location elements get an id only when their direct parent is a hotspot.
		// Otherwise 0 is returned and the element is left unchanged.
		if (spotElement.Name == "slideshow" || spotElement.Name == "location")
		{
			if (spotElement.Parent.Name != "hotspot")
			{
				return newID; //Return with nothing, we dont need to make this spot ready;
			}
		}
		//find highest id we got for all our marker:
		int highestIDForNow = 0;
		// The new id is one above the highest id seen so far, including ids handed out earlier in
		// this pass. This keeps the ids unique without ever filling gaps.
		foreach (int id in highestNumberIDs)
		{
			if (id > highestIDForNow)
			{
				highestIDForNow = id;
			}
		}
		//Set new id to addit +1 to the highest id detected before:
		newID = highestIDForNow + 1;
		//Adds an id if an id does not exists already
		if (spotElement.Attribute("spotID") == null)
		{
			XAttribute newID2 = new XAttribute("spotID", newID);
			spotElement.Add(newID2);
		}
		//Easy way to change the id:
		else
		{
			spotElement.Attribute("spotID").Value = newID.ToString();
		}

		//Now add this id to the highest numberr and ids,
		//so all following markers know that there is another marker with this id:
		highestNumberIDs.Add(newID);
		spotIDs.Add(newID);

		return newID;
	}

	/// <summary>
	/// Syncs a project again. Usually to update images and patch the tour
	/// </summary>
	public void syncProject()
	{
		// The static flags survive the level reload, so the restarted Awake imports the input
		// folder and rescans the data folder for the current tour.
		lanroLia_XML.CHECKINPUTFOLDER = true;
		lanroLia_XML.RESCANDATAFODLER = true;
		lanroLia_StartParameters.syncMediaTour = currentTourID;
		Debug.Log("SYNCING PROJECT");
		Application.LoadLevel(0);
	}

	/// <summary>
	/// Resets the location list.
	/// </summary>
	public void resetLocationList()
	{
		// The id and title maps must be cleared before they are rebuilt, or stale locations would
		// remain. Note that idList is not cleared here.
		allIDSAndLocationIndexNumbers.Clear();
		allIDSAndLocationEditorNumbers.Clear();
		allOrderedCategoryEntries.Clear();
		allIDSAndTitles.Clear();
		allCategoryPaths.Clear();
		orderAllCategoryEntries();
		collectAllIDSAndTitles();
	}

	/// <summary>
	/// Gets all available tours.
	/// </summary>
	/// <returns>The aviable tours.</returns>
	public List<string> GetAviableTours()
	{
		List<string> aviablePaths = new List<string>();
		// Tours are the folders in DataFilePath whose names start with "data". Only the last path
		// segment is returned, so it can be used directly as a tour folder name.
		var folders = Directory.GetDirectories(lanroLia_SceneManager.DataFilePath, "data*");
		if (folders != null && folders.Length > 0)
		{
			//Look for folders we have and strip their names
			foreach (string folder in folders)
			{
				string foldername = Path.GetFullPath(folder).TrimEnd(Path.DirectorySeparatorChar);
				string dirName = foldername.Split(Path.DirectorySeparatorChar).Last();

				aviablePaths.Add(dirName);
			}
		}
		return aviablePaths;
	}

	public void BackupTour()
	{
		//BackupTourandstuffs:
		if (!Directory.Exists(setPath + "/backup/"))
		{
			Directory.CreateDirectory(setPath + "/backup/");
		}
		//If to much files are within the backup folder, delete the oldest:
		if (Directory.GetFiles(setPath + "/backup/", "*").Length > 25)
		{
			var dirs = Directory.GetFiles(setPath + "/backup/", "*");
			string earliest = dirs.OrderByDescending(d => new FileInfo(d).CreationTime).Last();
			File.Delete(earliest);
		}
		// The file names use timestamps down to hundredths of a second. File.Copy without
		// overwrite throws if two backups share the same name.
		string format = DateTime.Now.ToString("yyyy-MM-dd_HH-mm-ss-FF");
		//YES WE actually backup everything
		File.Copy(setPath + "/media.xml", setPath + "/backup/media_" + format + ".backup");
	}

	/// <summary>
	/// Disables the spectator mode.
	/// </summary>
	public void DisableSpectatorMode()
	{
		spectatorMode = false;
		setSettingsNode("Parameters", "SpectatorMode", "false");
	}
	/// <summary>
	/// Give out all entries where there is a goto id attribute
	/// </summary>
	public List<HotspotTargetInfo> getAllHotspotTargetInfoThatLeadTo(string locationId)
	{
		List<HotspotTargetInfo> hotspotTargetInfoList = new List<HotspotTargetInfo>();

		IEnumerable<XElement> locationEl = locationsDoc.Root.Elements("location");

		foreach (XElement element in locationEl)
		{
			//Id
			string id = element.Attribute("id").Value;

			//Resize it if the number is too small:
			if (id.Length < 3)
				id = "1_" + int.Parse(id);
			//Hotspots:
			IEnumerable<XElement> hotspotEl = element.Elements("hotspot").InDocumentOrder();
			int hotspotIndex = 0;

			foreach (XElement hotspot in hotspotEl)
			{
				//Devices:
				XElement locationElement = hotspot.Element("location");
				if (locationElement != null)
				{
					string startLocationId = locationElement.Attribute("id").Value;

					if (startLocationId.Equals(locationId))
					{
						HotspotTargetInfo hot = new HotspotTargetInfo();
						//Information where the id makes to
						hot.sourceLocationId = id;
						// hotspotIndex counts every hotspot of the source location in document
						// order, including hotspots that lead elsewhere. It is therefore the
						// hotspot's position within its location.
						hot.hotspotIndex = hotspotIndex;
						//1. Check for new goalpos that could be changed, otherwise use the position of te origin:
						float goodpan;
						float goodtilt;
						int correctGoalPos = 0;
						if (locationElement.Attribute("goalPan") == null || !float.TryParse(locationElement.Attribute("goalPan").Value, NumberStyles.Float, CultureInfo.InvariantCulture, out goodpan))
						{
							goodpan = 0;
							correctGoalPos++;
						}
						if (locationElement.Attribute("goalTilt") == null || !float.TryParse(locationElement.Attribute("goalTilt").Value, NumberStyles.Float, CultureInfo.InvariantCulture, out goodtilt))
						{
							goodtilt = 0;
							correctGoalPos++;
						}
						//Invert goal:
						goodpan *= -1;
						goodtilt *= -1;

						//If neither goal value is set, use the hotspot's position.
						if (correctGoalPos == 2)
						{
							//Use the given pan and tilt from the hotspot
							goodpan = float.Parse(hotspot.Attribute("pan").Value, CultureInfo.InvariantCulture);
							goodtilt = float.Parse(hotspot.Attribute("tilt").Value, CultureInfo.InvariantCulture);
						}

						//Set position output
						hot.targetPan = goodpan;
						hot.targetTilt = goodtilt;

						hotspotTargetInfoList.Add(hot);
					}
				}
				hotspotIndex++;
			}
		}
		return hotspotTargetInfoList;
	}

	public bool LocationExists(string id)
	{
		string[] set = getIdList();
		return set.Contains(id);
	}

	/// <summary>
	/// Obtain all Icons in the Media.xml - useful to know which ones are present and what they map to
	/// </summary>
	public Dictionary<string, string> getAllIcons()
	{
		Dictionary<string, string> icons = new Dictionary<string, string>();
		if (locationsDoc.Root.Element("icons") != null)
		{
			IEnumerable<XElement> locationElements = locationsDoc.Root.Element("icons").Elements("icon");

			foreach (XElement element in locationElements)
				icons.Add(element.Attribute("name").Value, element.Attribute("path").Value);
		}

		return icons;
	}

	/// <summary>
	/// This is one of the most important parts of the script: Load all information for the given id.
	/// </summary>
	/// <param name="id">Location ID</param>		a string
	/// <returns>enthält menge an variablen zum setzen alles Standards</returns>		lanroLia_XML.lanroLia_LocationInfo
	public lanroLia_LocationInfo loadLocationInfo(string id)
	{
		lanroLia_LocationInfo info = new lanroLia_LocationInfo();
		IEnumerable<XElement> locationEl = locationsDoc.Root.Elements("location");
		foreach (XElement element in locationEl)
		{
			string elementId = element.Attribute("id").Value;
			//If lenght is below 3 than add 1. as default to element+1
			if (elementId.Length < 3)
				elementId = "1_" + int.Parse(elementId);
			// There is no break after a match, so if ids repeat, the last matching location
			// overwrites the info.
			if (elementId.Equals(id))
			{
				//Change it if its a number

				float pan;
				if (element.Attribute("pan") == null || !float.TryParse(element.Attribute("pan").Value, NumberStyles.Float, CultureInfo.InvariantCulture, out pan))
					pan = 0;
				float tilt;
				if (element.Attribute("tilt") == null || !float.TryParse(element.Attribute("tilt").Value, NumberStyles.Float, CultureInfo.InvariantCulture, out tilt))
					tilt = 0;
				float northCorrection;
				if (element.Attribute("northCorrection") == null || !float.TryParse(element.Attribute("northCorrection").Value, NumberStyles.Float, CultureInfo.InvariantCulture, out northCorrection))
					northCorrection = 0;
				// Find the attribute that decides what to do at the end of the pano/video
				if (element.Attribute("onPanoEnd") != null)
				{
					string onPanoEnd = element.Attribute("onPanoEnd").Value;
					if (onPanoEnd == "loadLocAfterVideo")
					{
						info.loadLocAfterVideoEnd = true;
					}
					else if (onPanoEnd == "pause")
					{
						info.pauseOnEnd = true;
					}
					else if (onPanoEnd == "loop")
					{
						info.pauseOnEnd = false;
					}
				}


				if (info.loadLocAfterVideoEnd)
				{
					// goToLoc, goalPan and goalTilt must all be present when onPanoEnd is
					// loadLocAfterVideo, because they are read without null checks.
					info.loadLocID = element.Attribute("goToLoc").Value;
					//Check for goto rotation
					if (element.Attribute("goalKeepCurrentRotation") == null || !bool.TryParse(element.Attribute("goalKeepCurrentRotation").Value, out info.goalKeepCurrentRotation))
						info.goalKeepCurrentRotation = false;

					if (element.Attribute("goalFadeInstant") == null || !bool.TryParse(element.Attribute("goalFadeInstant").Value, out info.goalFadeInstant))
						info.goalFadeInstant = false;

					//Now set the rotation
					float goalPan, goalTilt;
					goalPan = float.Parse(element.Attribute("goalPan").Value, CultureInfo.InvariantCulture);
					goalTilt = float.Parse(element.Attribute("goalTilt").Value, CultureInfo.InvariantCulture);

					//Corrections:
					goalPan += 90;
					goalTilt *= -1;

					Vector3 rotGoal = Vector3.zero;

					rotGoal = new Vector3(goalTilt, goalPan, 0);
					info.goalLocStartRotation = rotGoal;
				}

				pan += 90;
				tilt *= -1;

				Vector3 rot = Vector3.zero;

				info.name = element.Attribute("title").Value;

				rot = new Vector3(tilt, pan, 0);
				info.startRotation = rot;
				info.northCorrection = northCorrection;
				info.category = string.Empty;
				if (element.Attribute("category") != null)
				{
					info.category = element.Attribute("category").Value;
				}

				//Set Sound-Volume
				string bgMusic = element.Attribute("backgroundMusic").Value;
                //we try to load the actual volume, and set it to 0.6f if it does not exist.. as 0 does not seem to work anymore
                if (element.Attribute("volume") != null)
                {
                    float volume = float.Parse(element.Attribute("volume").Value, CultureInfo.InvariantCulture);
                    info.volume = volume;
                }
                //if there are no attributes at element "volume", add them through xml with value 0.6f
                else
                {
                    Debug.Log("Volume: " +elementId + " :0.6");
                    // A missing volume is written back into the document as 0.6, so it is saved on
                    // the next saveTour.
                    element.SetAttributeValue("volume", 0.6f);
                    info.volume = 0.6f;
                }
				XAttribute bgMusicForPanoEnd = element.Attribute("panoOnBackgroundEnd");
				string bgMusicForPanoEndStore = string.Empty;
				if (bgMusicForPanoEnd != null)
				{
					bgMusicForPanoEndStore = bgMusicForPanoEnd.Value;
				}
				if (bgMusic.Length > 0)
				{
					//If it doesnt start with a slash, put the id of the pano before
					if (!bgMusic.Contains("/"))
						bgMusic = elementId + "/" + bgMusic;
				}
				// Save the BG-Music	
				info.backgroundMusic = bgMusic;
				info.panoOnBackgroundEnd = bgMusicForPanoEndStore;

				XAttribute locFromUp = element.Attribute("dateUpId");
				if (locFromUp != null)
				{
					info.DateUpId = locFromUp.Value;
				}
				else
				{
					info.DateUpId = string.Empty;
				}

				XAttribute locFromDown = element.Attribute("dateDownId");
				if (locFromDown != null)
				{
					info.DateDownId = locFromDown.Value;
				}
				else
				{
					info.DateDownId = string.Empty;
				}

				// The XML Node with stuff about the movement
				XElement movement = element.Element("movement");
				if (movement != null)
				{
					//Recieve Allow movement settings
					bool allow = bool.Parse(movement.Attribute("allow").Value);
					bool grav = movement.Attribute("gravity") != null ? bool.Parse(movement.Attribute("gravity").Value) : allow;

					//Enable movement in settings menu-options
					info.allowMovement = allow;
					//Save the gravity settings
					info.gravity = grav;

					//Get the Id if we want to display a different panorama
					string useId = element.Element("usePanoramaFromLocation").Value;
					info.usePanoramaFromId = useId;

					//Get Start Cam Position info the Location
					XElement defaultPosition = element.Element("defaultPosition");
					XAttribute xAttr = defaultPosition.Attribute("x");
					XAttribute yAttr = defaultPosition.Attribute("y");
					XAttribute zAttr = defaultPosition.Attribute("z");

					if (xAttr != null && yAttr != null && zAttr != null)
					{
						//Save position
						info.startPosition = new Vector3(float.Parse(xAttr.Value.ToString(), CultureInfo.InvariantCulture), float.Parse(yAttr.Value.ToString(), CultureInfo.InvariantCulture), float.Parse(zAttr.Value.ToString(), CultureInfo.InvariantCulture));
					}
				}

				//Set the play-button settings
				XElement showControlsNode = element.Element("showVideoControls");
				if (showControlsNode == null) showControlsNode = element.Element("showVideoControls");
				if (showControlsNode != null)
				{
					info.showVideoControls = true;
				}
				else
				{
					info.showVideoControls = false;
				}

				// The XML Node containing Panorama notes
				XElement panoramaNotesNode = element.Element("notes");
				info.notes = null;
				if (panoramaNotesNode != null)
				{
					//Retrieve all note nodes
					IEnumerable<XElement> panoramaNoteNodes = panoramaNotesNode.Elements("note").InDocumentOrder();
					// Notes keep their document order. Without a notes node, info.notes stays null
					// rather than an empty array.
					int panoNoteCount = panoramaNoteNodes.Count();
					string[] panoNotes = new string[panoNoteCount];
					int pn = 0;
					foreach (XElement noteElement in panoramaNoteNodes)
					{
						//Set notes
						panoNotes[pn] = noteElement.Value;
						pn++;
					}
					info.notes = panoNotes;
				}
				//Mark the info as found
				info.exists = true;
			}
		}
		//After that we return the info with all values attached to it
		return info;
	}

	/// <summary>
	/// Give out title of location
	/// </summary>
	public string getTitleByID(string id)
	{
		if (allIDSAndTitles.ContainsKey(id))
		{
			return allIDSAndTitles[id];
		}
		// An unknown id is returned unchanged as its own title, so callers always get a
		// displayable string.
		return id;
	}

	public Dictionary<string, object> getAllOrderedCategoryEntries()
	{
		return allOrderedCategoryEntries;
	}

	/// <summary>
	/// All category path of location as list.
	/// </summary>
	/// <returns>The category path of location as list.</returns>
	/// <param name="locationID">Location I.</param>
	public List<string> getCategoryPathOfLocationAsList(string locationID)
	{
		string catPath = string.Empty;
		List<string> catList = new List<string>();
		IEnumerable<XElement> locationEl = locationsDoc.Root.Elements("location");

		foreach (XElement element in locationEl)
		{
			if (element.Attribute("id").Value == locationID)
			{
				catPath = element.Attribute("category").Value;
			}
		}
		// Splitting an empty category gives one empty entry, so it is turned into an empty list. A
		// location without a category attribute throws here, and an unknown id gives an empty
		// list.
		catList = catPath.Split('/').ToList();
		if (catList.Count <= 1 && catList[0] == string.Empty)
		{
			catList.Clear();
		}
		return catList;
	}

	/// <summary>
	/// Give out the ID of location filtering by the title
	/// </summary>
	public string getIdByTitle(string title)
	{
		if (!initialized)
			initDocs();
		//Bezogen auf hotspot/location title
		IEnumerable<XElement> locationEl = locationsDoc.Root.Elements("location");
		foreach (XElement element in locationEl)
		{
			if (element.Attribute("title").Value.Equals(title))
			{
				string id = element.Attribute("id").Value;

				//Resize it if the number is too small:
				if (id.Length < 3)
					id = "1_" + int.Parse(id);
				return id;
			}
		}
		return null;
	}

	public int getMediaXMLVersion()
	{
		XElement tourSettingsElement = locationsDoc.Root.Element("tourSettings");
		if (tourSettingsElement == null)
		{
			// An old media.xml without tourSettings gets the element added and saved, so later
			// reads find it. A missing or non-numeric mediaVersion counts as version 0.
			tourSettingsElement = new XElement("tourSettings");
			locationsDoc.Root.Add(tourSettingsElement);
			saveTour();
		}
		//When the mediaVersion is not existent, set version to 0
		int tourVersion = 0;
		if (tourSettingsElement.Element("mediaVersion") == null || !int.TryParse(tourSettingsElement.Element("mediaVersion").Value, out tourVersion))
		{
			tourVersion = 0;
		}
		return tourVersion;
	}
	/// <summary>
	/// Returns the id from the given index.
	/// </summary>
	/// <returns>The id.</returns>
	/// <param name="index">Index.</param>
	public string GetId(int index)
	{
		string[] tmp = getIdList();
		// Indexes past the end return "-1". A negative index throws.
		if (index < tmp.Length)
			return getIdList()[index];
		else
			return "-1";
	}


	public string getNextId(string id)
	{
		return getOtherId(id, 1);
	}
	public string getLastId(string id)
	{
		return getOtherId(id, -1);
	}

	/// <summary>
	/// Give out all TITLES of the locations
	/// </summary>
	public string[] getLocationList()
	{
		if (!initialized)
			initDocs();
		if (debug)
			Debug.Log("Load all Locations");
		//besogt auf location/hotspot ID
		IEnumerable<XElement> locationEl = locationsDoc.Root.Elements("location");
		List<string> all = new List<string>();
		foreach (XElement element in locationEl)
		{
			string elTitle = element.Attribute("title").Value;
			if (debug)
				Debug.Log("Location All: " + elTitle);
			all.Add(elTitle);
		}
		return all.ToArray();
	}

	/// <summary>
	/// Give out all IDS from the locations.
	/// </summary>
	public string[] getIdList()
	{
		if (!initialized)
			initDocs();
		// The id list is built once and cached. Later changes to locationsDoc are not picked up
		// while idList is non-empty.
		if (idList == null || idList.Length == 0)
		{
			if (debug)
				Debug.Log("Load all Locations ids");
			//besogt auf location/hotspot ID
			Debug.Log("locationsDoc : " + locationsDoc);
			IEnumerable<XElement> locationEl = locationsDoc.Root.Elements("location");
			List<string> all = new List<string>();
			foreach (XElement element in locationEl)
			{
				string id = element.Attribute("id").Value;
				//Resize it if the number is too small:
				if (id.Length < 3)
					id = "1_" + int.Parse(id);

				if (debug)
					Debug.Log("Id All: " + id);
				all.Add(id);
			}
			idList = all.ToArray();
		}
		return idList;
	}

	/* BELOW TOUR IS INITIALISED */
	void initDocs()
	{
		Debug.Log("ReIntetialize, already initialised: " + initialized);
		// Because of this guard, loading happens only once. Later calls from the getters do
		// nothing after Awake.
		if (initialized)
			return;

		initialized = true;

		rootPath = lanroLia_SceneManager.DataFilePath;

		// During a soft restart the settings already in memory are kept and are not reloaded.
		// Automatic start, join and hosting are switched off so the restart does not reconnect by
		// itself.
		if (!SOFTRESTARTTRIGGER)
		{
			settingsDoc.Load(rootPath + "/settings.xml");
			Debug.Log(rootPath + "/settings.xml");
		}
		else
		{
			updateSetting("Parameters", "AutomaticStart", "disabled");
			autoJoin = false;
			ipJoin = false;
			automaticHostServer = false;
			Debug.Log("Keep using temporary settings.xml");
		}

		loadAllSettings();

		setPath = rootPath + "/" + lanroLia_XML.tourFolder;
		// If media.xml is missing, locationsDoc stays an empty document with no root. Awake's
		// rescan then creates the file.
		if (File.Exists(setPath + "/media.xml"))
		{
			locationsDoc = XDocument.Load(setPath + "/media.xml");
		}
	}
	#endregion

}
