/*
 * Runs the panorama tour at runtime. Awake adds one panorama loader component chosen by the
 * configured loading mode and collects the scene's other managers. Start then loads the first
 * location. Every location change goes through LoadNewLocationCor, which fades out, prepares the
 * panorama material if it is missing, applies graphics, hotspots, position and rotation, tells
 * listeners, and fades back in. The next, previous, date, timed-auto and video-end paths all end
 * in LoadNewLocation with a LocationChangeInfo. The static instance set in Awake backs the static
 * members, and the static path properties build cached folder paths from Application.dataPath.
 */
using UnityEngine;
using System.Collections;

using System.Collections.Generic;
using System.IO;
using System.Net.FtpClient;
using System;


public class lanroLia_SceneManager : MonoBehaviour
{

    /// <summary>
    /// Set in Awake to the instance that woke last. Only LC, ST and DemoMode check it for null; the
    /// other static members use it directly, so they need an awakened instance.
    /// </summary>
    private static lanroLia_SceneManager scInstance;
    /// <summary>
    /// Set to true only in returnToMainMenu, just before scene 0 is reloaded.
    /// </summary>
    private static bool restart = false;
    /// <summary>
    /// An empty string means the path has not been computed yet. RootFilePath fills it lazily, and
    /// RefreshDataPath empties it again.
    /// </summary>
    private static string rootFilePath = string.Empty;
    /// <summary>
    /// Uses the same lazy rule as rootFilePath, but DataFilePath appends a client folder name read
    /// from PlayerPrefs.
    /// </summary>
    private static string dataFilePath = string.Empty;


    /// <summary>
    /// Copied from lanroLia_XML.loadingMode in Awake, where it decides which loader component is
    /// added.
    /// </summary>
    private LoadingMode loadingMode;
    public enum LoadingMode
    {
        Preload,
        OnDemand,
        IntelligentOnDemand
    }
    /// <summary>
    /// The single loader component added in Awake, found through its interface. The loading,
    /// preparation, material and icon calls here all go through it.
    /// </summary>
    private lanroLia_iPanoramaLoader pLoad;
    private lanroLia_PanoramaApplier pApply;
    private lanroLia_HotspotFactory hFactory;
    private lanroLia_XML xml;
    private lanroLia_Fade fade;
    private lanroLia_CameraManager mpc;
    private lanroLia_UserMovement fc;
    private lanroLia_HotspotExecuter hotspotExecuter;
    private lanroLia_CrosshairColliderSize crosshairColliderSize;
    private LANROLIA_Editor editor;
    private lanroLia_ShowOptionalLoadingNot showOptionalLoadingNot;
    private lanroLia_MenuScrolling presentationNoteManager;
    private lanroLia_TourManager currentTourManager;
    private cpymngr cpy;
    private lanroLia_RegistrationProcess registrationProcess;

    public lanroLia_PanelControl panelControlOfLocationMenu;
    private lanroLia_PanelControlLocationMenuCustomizer panelControlLocationMenuCustomizer;
    public lanroLia_MenuManager menuManagerOfLocationMenu;

    public lanroLia_PanelControl panelCOntrolInfoPane;

    public lanroLia_IndustrailCADEffects industrailCADEffects;



    private lanroLia_loadAssetbundleR3DScene assetBundleLoader;
    private lanroLia_UseSceneLightingSettings sceneLightingSettings;

    private lanroLia_MovieManager pMovie;

    /// <summary>
    /// Reset to false on every location change. While it is true, fadePanoIn leaves the movie
    /// paused.
    /// </summary>
    public bool dontStartVideoUntilLocationChange = false;

    // Start location ID (parameter "?start=" could overwrite this)
    public string startLocation = "1_1";

    /// <summary>
    /// Filled from xml.getIdList in Start. Automatic mode uses its first and last entries to wrap
    /// around the tour.
    /// </summary>
    private string[] idList;
    /// <summary>
    /// Static, and updated only after the fade-out and material preparation of a load. During the
    /// fade-out it still holds the previous location's id.
    /// </summary>
    public static string currentId;
    private lanroLia_LocationInfo currentLocationInfo;
    private LocationType currentLocationType;
    /// <summary>
    /// Starts as the last id in idList. AutoNext compares against it to detect the end of the tour,
    /// and AutoLast overwrites it with every target it loads.
    /// </summary>
    private string lastID;
    /// <summary>
    /// True after fadePanoOut and false after fadePanoIn.
    /// </summary>
    private bool isForcedFadedOut = false;

    private lanroLia_ObjectLoaderManager objLoader;

    /**
     * lanroLia_SceneManager.InitiateLocationChange is used to notify when the location will has been changed. New location is not yet loaded.
     */
    public delegate void InitiateLocationChange(string id);

    public delegate void MaterialReadyMethod(MaterialType materialType, Material material);


    /// <summary>
    /// AddOnLocationChangeListener keeps this list free of duplicates, so each listener is called
    /// once per phase.
    /// </summary>
    private List<lanroLia_OnLocationChangeListener> locationChangeListeners;

    /// <summary>
    /// Holds the most recently started load. LoadNewLocation does not stop an earlier load first,
    /// so two loads can run at the same time.
    /// </summary>
    private Coroutine currentLoadCoroutine;

    /// <summary>
    /// Collects the strings passed to LCL whose check failed. A string is removed once a later
    /// check for it succeeds.
    /// </summary>
    private List<String> brandingReasons = new List<String>();

    public static lanroLia_SceneManager Instance
    {

        get { return scInstance; }

    }
    public lanroLia_MovieManager MovieComponent
    {
        get { return pMovie; }
    }



    /**
     * Get path to folder VR-Suite_Data, this folder is located next to the exe of the showcase
     * Main purpose is accessing all fonts, 3d Models, etc. for the local Editor (Unity standalone build)
     * RootFilePath can also be used to also get the 'template' folder for local editor
     * Example: "D:/Projects/Template/VR-Suite_Data"
     * 
     * */
    public static string RootFilePath
    {
        get
        {
            // The path is computed once and cached. An empty cache triggers the computation again.
            if (rootFilePath.Length <= 0)
            {
                // Cuts Application.dataPath at its last slash, which gives the parent folder. For
                // example, "D:/Projects/Template/VR-Suite_Data" becomes "D:/Projects/Template".
                rootFilePath = Application.dataPath.Remove(Application.dataPath.LastIndexOf("/"));
                Debug.Log("FULL ROOT DATA PATH PC: " + rootFilePath);
            }

            return rootFilePath;

        }
    }

    /**
     * Get path to folder VR-Suite_Data, this folder is located next to the exe of the showcase
     * Returns the clients content Folder where all content from him is loaded from
     * Main purpose is accessing all fonts, 3d Models, etc. for the local Editor (Unity standalone build)
     * DataFilePath accesses especially the folder next to the root folder which is specific for the local client
     * Example: "D:/Projects/Template/VR~Client_Data"
     * */
    public static string DataFilePath
    {
        get
        {
            if (dataFilePath.Length <= 0)
            {
                dataFilePath = Application.dataPath.Remove(Application.dataPath.LastIndexOf("/"));
                // The PlayerPrefs key "cstmr_id" falls back to "VR-Suite" when the key is missing.
                // The check below also replaces a stored empty string with "VR-Suite".
                String data = PlayerPrefs.GetString("cstmr_id", "VR-Suite");

                if (data == String.Empty)
                {
                    data = "VR-Suite";
                }
                data = "/" + data;
                // Example: a parent of "D:/Projects/Template" and a stored value of "ClientA" give
                // "D:/Projects/Template/ClientA".
                dataFilePath += data;
                // The folder is created on first access, so callers can write into the returned
                // path right away.
                if (!Directory.Exists(dataFilePath))
                {
                    Directory.CreateDirectory(dataFilePath);
                }
                Debug.Log("FULL CLIENT DATA PATH PC: " + dataFilePath);
            }

            return dataFilePath;

        }
    }

    /// <summary>
    /// Clears both caches so the next read recomputes them, for example after the stored "cstmr_id"
    /// value changes.
    /// </summary>
    public static void RefreshDataPath()
    {
        lanroLia_SceneManager.dataFilePath = string.Empty;
        lanroLia_SceneManager.rootFilePath = string.Empty;
    }

    /**
     * Get path to folder VR-Suite_Data/Tour, this folder is located next to the exe of the showcase
     * Main purpose is accessing tour files IN EDITOR! (see lanroLia_XML.tourFolder)
     * Example: "D:/Projects/Template/VR-Suite_Data/Tour"
     * */
    public static string DataTourPath
    {

        get
        {
            // Passes lanroLia_XML.tourFolder straight through on every read, with no caching.
            return lanroLia_XML.tourFolder;
        }
    }


    public bool IsForcedFadedOut
    {
        get
        {
            return isForcedFadedOut;
        }
    }
    public void AddOnLocationChangeListener(lanroLia_OnLocationChangeListener listener)
    {
        // The Contains check makes registering the same listener twice do nothing.
        if (!locationChangeListeners.Contains(listener))
        {
            locationChangeListeners.Add(listener);
        }
    }
    public void RemoveOnLocationChangeListener(lanroLia_OnLocationChangeListener listener)
    {
        // Removing a listener that is not registered does nothing.
        if (locationChangeListeners.Contains(listener))
        {
            locationChangeListeners.Remove(listener);
        }
    }

    /// <summary>
    /// Only one loader component is added, chosen by lanroLia_XML.loadingMode. That value must be
    /// set before this Awake, because pLoad is looked up through the interface just afterwards. An
    /// unknown mode leaves pLoad null, and pLoad.Init() then throws.
    /// </summary>
    void Awake()
    {


        // Assigned first so that anything reached during the rest of Awake can already use
        // Instance.
        scInstance = this;

        locationChangeListeners = new List<lanroLia_OnLocationChangeListener>();

        // lanroLia_Loader or lanroLia_OnDemandLoader want to be enabled
        loadingMode = lanroLia_XML.loadingMode;



        if (loadingMode == LoadingMode.Preload)
        {
            gameObject.AddComponent<lanroLia_PreloadPanoramaLoader>();
        }
        else if (loadingMode == LoadingMode.OnDemand)
        {
            gameObject.AddComponent<lanroLia_OnDemandPanoramaLoader>();
        }
        else if (loadingMode == LoadingMode.IntelligentOnDemand)
        {
            gameObject.AddComponent<lanroLia_IntelligentOnDemandPanoramaLoader>();
        }

        // Get instances
        pLoad = (lanroLia_iPanoramaLoader)GetComponent(typeof(lanroLia_iPanoramaLoader));
        pApply = GetComponent<lanroLia_PanoramaApplier>();
        hFactory = GetComponent<lanroLia_HotspotFactory>();
        xml = FindObjectOfType<lanroLia_XML>();
        mpc = FindObjectOfType<lanroLia_CameraManager>();
        sceneLightingSettings = GetComponent<lanroLia_UseSceneLightingSettings>();
        assetBundleLoader = GetComponent<lanroLia_loadAssetbundleR3DScene>();
        showOptionalLoadingNot = FindObjectOfType<lanroLia_ShowOptionalLoadingNot>();
        crosshairColliderSize = FindObjectOfType<lanroLia_CrosshairColliderSize>();

        pMovie = GetComponent<lanroLia_MovieManager>();


        fade = FindObjectOfType<lanroLia_Fade>();
        registrationProcess = FindObjectOfType<lanroLia_RegistrationProcess>();
        fc = FindObjectOfType<lanroLia_UserMovement>();
        hotspotExecuter = FindObjectOfType<lanroLia_HotspotExecuter>();
        presentationNoteManager = FindObjectOfType<lanroLia_MenuScrolling>();
        panelControlLocationMenuCustomizer = FindObjectOfType<lanroLia_PanelControlLocationMenuCustomizer>();

        cpy = FindObjectOfType<cpymngr>();

        editor = FindObjectOfType<LANROLIA_Editor>();

        objLoader = FindObjectOfType<lanroLia_ObjectLoaderManager>();



        // Init current instance
        pLoad.Init();


    }

    /// <summary>
    /// Order matters here: the start id must be known and the loader's panorama list prepared
    /// before the first LoadNewLocation, because the load coroutine asks the loader for location
    /// types and prepared materials.
    /// </summary>
    void Start()
    {
        //Wird verwendet um das automatische pausieren des Spiels zu verhindern, is notwendig für streaming.
        Application.runInBackground= true;
        // set start location id
        if (lanroLia_StartParameters.locationID() != String.Empty)
        {
            // A non-empty start parameter wins over the start id from the XML.
            startLocation = lanroLia_StartParameters.locationID();
        }
        else
        {
            startLocation = lanroLia_XML.startPanoramaId;
        }

        Debug.Log("lanroLia_SceneManager.startLocation = " + startLocation);

        // Get predefined list of panorama ids
        idList = xml.getIdList();
        // lastID begins as the final id, so AutoNext's first end-of-tour check compares against
        // the true last location.
        lastID = idList[idList.Length - 1];



        if (pMovie != null)
        {
            pMovie.Play();
        }

        // Prepare either preloading or placholding depending on chosen mode
        pLoad.PreparePanoramaList();



        // Load all Icons independently from the generation mode
        pLoad.loadAllIcons();


        // When enabled, every model listed for preloading is handed to the current object loader
        // before the first location loads.
        if (lanroLia_XML.load3DModelsAtStart)
        {
            foreach (Model3DInfo mi in lanroLia_XML.modelsToPreload)
            {
                objLoader.CurrentLoader.LoadObject(mi.path, mi.shaderIndex);
            }
        }

        // The first location loads with no visible fade and with the video's sound muted.
        LocationChangeInfo start = new LocationChangeInfo(startLocation);
        start.noFade = true;
        start.muteVideoSound = true;
        LoadNewLocation(start);
    }

    /// <summary>
    /// Calls cpy.nlcks(t) and tests whether the result contains cpy.lcns. A failed test adds t to
    /// brandingReasons if it is not already there, and a passed test removes it. The return value
    /// repeats the same call and test.
    /// </summary>
    public static bool LCL(String t)
    {


        bool value = scInstance.cpy.nlcks(t).Contains(scInstance.cpy.lcns);
        if (!value && !scInstance.brandingReasons.Contains(t))
            scInstance.brandingReasons.Add(t);
        else if (value && scInstance.brandingReasons.Contains(t))
            scInstance.brandingReasons.Remove(t);

        return scInstance.cpy.nlcks(t).Contains(scInstance.cpy.lcns);
    }



    public static string[] getBrandingReasons()
    {
        // Returns an empty array when the list is null, so callers can always iterate the result.
        return scInstance.brandingReasons == null ? new String[0] : scInstance.brandingReasons.ToArray();
    }

    public static bool VerifyEditorPassword(string password)
    {
        return scInstance.cpy.ValidateEdiorPassword(password);
    }

    public static void SetEditorPassword(string password)
    {
        scInstance.cpy.SetEditorPassword(password);
    }

    public static string GetCurrentOnlineEditorPasswordForDisplay()
    {
        return scInstance.cpy.GetOnlineEditorPassword();
    }



    /// <summary>
    /// Reads cpy.lcns and returns 0 when no instance exists yet.
    /// </summary>
    public static int LC
    {
        get
        {
            if (scInstance != null)
            {
                int lc = scInstance.cpy.lcns;
                return lc;
            }
            else
            {
                return 0;
            }
        }
    }

    /// <summary>
    /// Reads cpy.stt and returns 0 when no instance exists yet.
    /// </summary>
    public static byte ST
    {
        get
        {
            if (scInstance != null)
            {
                byte st = scInstance.cpy.stt;
                return st;
            }
            else
                return 0;
        }
    }

    /// <summary>
    /// Returns false when no instance exists yet; otherwise it forwards cpy.DemoMode.
    /// </summary>
    public static bool DemoMode
    {
        get
        {
            if (scInstance != null)
            {
                return scInstance.cpy.DemoMode;
            }

            return false;
        }
    }


    void Update()
    {

        // Fires once near the end of a video. Durations under 0.5 s are ignored, and the trigger
        // point is one second before the end; for a 60 s video that is 59 s. Stop makes isPlaying
        // false, which keeps it from firing again on the next frame.
        if (currentLocationInfo.loadLocAfterVideoEnd && MovieComponent.GetDuration() >= 0.5f && MovieComponent.GetTime() >= MovieComponent.GetDuration() - 1f && MovieComponent.isPlaying())
        {
            MovieComponent.Stop();
            OnPanoVideoEnd();
        }
    }

    /// <summary>
    /// Loads currentLocationInfo.loadLocID, using goalFadeInstant as noFade. With
    /// goalKeepCurrentRotation the user's rotation is kept; otherwise goalLocStartRotation is used
    /// as Euler angles for the start rotation.
    /// </summary>
    public void OnPanoVideoEnd()
    {
        if (currentLocationInfo.goalKeepCurrentRotation)
        {
            Debug.Log("PanoVideoEnd but keep rotation");

            LocationChangeInfo cgi = new LocationChangeInfo(currentLocationInfo.loadLocID);
            cgi.noFade = currentLocationInfo.goalFadeInstant;
            cgi.noRotationChange = true;
            LoadNewLocation(cgi);
            return;
        }
        else
        {
            LocationChangeInfo cgi = new LocationChangeInfo(currentLocationInfo.loadLocID);
            cgi.noFade = currentLocationInfo.goalFadeInstant;
            cgi.overwriteStartRotation = true;
            cgi.customStartRotation = Quaternion.Euler(currentLocationInfo.goalLocStartRotation);
            LoadNewLocation(cgi);
        }
    }

    public string getIdByTitle(string title)
    {
        return xml.getIdByTitle(title);
    }

    public string getCurrentLocationId()
    {
        return currentId;
    }

    public LocationType getCurrentLocationType()
    {
        return currentLocationType;
    }

    public lanroLia_LocationInfo CurrentLocationInfo
    {
        get { return this.currentLocationInfo; }
    }

    public bool LocationExists(string id)
    {
        return xml.LocationExists(id);
    }

    public string GetId(int id)
    {
        return xml.GetId(id);
    }

    public void LoadNewLocation(string id)
    {
        LocationChangeInfo changeInfo = new LocationChangeInfo(id);
        // The location menu stays open only in editor mode, and only while the menu is active in
        // the hierarchy.
        changeInfo.keepLocationMenuOpen = LANROLIA_Editor.EditorMode && menuManagerOfLocationMenu.gameObject.activeInHierarchy;
        LoadNewLocation(changeInfo);
    }

    public void LoadNewLocation(LocationChangeInfo locationChangeInfo)
    {
        // Every call starts a separate coroutine. The stored handle is overwritten each time.
        currentLoadCoroutine = StartCoroutine(LoadNewLocationCor(locationChangeInfo));
    }

    /// <summary>
    /// Location info and type are read before the fade, so the skybox, info pane and editor state
    /// can switch at once. Everything that replaces visible content happens only after the awaited
    /// fade-out.
    /// </summary>
    private IEnumerator LoadNewLocationCor(LocationChangeInfo locationChangeInfo)
    {
        Debug.Log("Loading Panorama: " + locationChangeInfo.targetId);



        // Load location info
        lanroLia_LocationInfo info = xml.loadLocationInfo(locationChangeInfo.targetId);
        LocationType type = pLoad.getLocationType(locationChangeInfo.targetId);

        if (locationChangeInfo.keepLocationMenuOpen)
        {
            // Stops the location menu customizer from fading the menu out.
            // reInitEditorLocationMenu turns fade-out back on after the load.
            panelControlLocationMenuCustomizer.setAllowFadeOut(false);
        }
        else if (panelCOntrolInfoPane.IsFadedIn)
        {
            panelCOntrolInfoPane.fadeOut();
        }
        if (type == LocationType.realtime)
        {
            // Realtime locations turn the skybox off and use a hotspot distance offset of 0.2.
            // Panorama types turn it on and use 1.2.
            hotspotExecuter.DistanceOffset = 0.2f;
            pApply.activateSkybox(false);
        }
        else
        {
            pApply.activateSkybox(true);
            hotspotExecuter.DistanceOffset = 1.2f;
        }


        editor = LANROLIA_Editor.Instance;
        // In editor mode, edit mode is switched off for the duration of the load. With
        // enterEditMode set, the notification is suppressed, and edit mode is turned back on near
        // the end of this coroutine.
        if (LANROLIA_Editor.EditorMode)
        {
            if (locationChangeInfo.enterEditMode)
            {
                editor.disableNotificationOnce = true;
                editor.CurrentEditorMode = false;
            }
            else
            {
                editor.CurrentEditorMode = false;
            }
        }

        // Listeners get OnBeforeLocationChange before the fade-out begins, while the old location
        // is still shown.
        foreach (lanroLia_OnLocationChangeListener listener in locationChangeListeners)
        {
            listener.OnBeforeLocationChange();
        }





        // The fade alpha is currently 1 for every location type.
        float alphaValueForFade = ConfigureFadeComponent(locationChangeInfo, type);



        // Waits for the fade-out coroutine to finish, so the old view is covered before anything
        // is replaced. noFade is passed through so the start location skips the visible fade.
        yield return StartCoroutine(fade.Fade(true, alphaValueForFade, 2.0f, type == LocationType.realtime, null, locationChangeInfo.noFade));

        // Applies only to panorama types. If the loader has no material ready, the old hotspots
        // are faded, the old panorama is cleared, and the load waits until the material is
        // prepared.
        if (type != LocationType.realtime)
            // In case material hasn't be preloaded before
            if (!pLoad.IsPanoramaPrepared(locationChangeInfo.targetId))
            {
                Debug.Log("NOT PREPARED: " + locationChangeInfo.targetId);
                hFactory.fadeOutAllHotspots();
                pApply.ClearPanorama();
                yield return StartCoroutine(pLoad.prepareMaterial(locationChangeInfo.targetId, true));
            }

        // Clears the hold on video playback for the new location.
        dontStartVideoUntilLocationChange = false;
        // Update information
        currentLocationInfo = info;
        // From here on, other code that reads the current location sees the new one.
        currentId = locationChangeInfo.targetId;
        currentLocationType = type;

        string panoId = locationChangeInfo.targetId; ;
        LocationType panoType = type;

        // A missing location only logs an error; after one frame the load goes on with this info.
        if (!info.exists)
        {
            Debug.LogError("Location or Location Info is faulty and does not exist!!");
            yield return null;
        }
        // Handle realtime location
        if (type == LocationType.realtime)
        {
            Debug.Log("Loading asset bundle scene");
            // Realtime locations load their asset bundle scene here. after3DSceneIsLoaded later
            // waits for it to finish before fading in.
            assetBundleLoader.loadScene(locationChangeInfo.targetId);
        }
        else
        {
            sceneLightingSettings.changeRenderToSceneSettings();
        }

        // Any tour guide and realtime 3D parent left from the previous location are removed on
        // every change.
        lanroLia_TourGuide tg = FindObjectOfType<lanroLia_TourGuide>();
        if (tg != null)
        {
            tg.DestroyTour();
        }


        lanroLia_Realtime3DParent r3d = FindObjectOfType<lanroLia_Realtime3DParent>();
        if (r3d != null)
        {
            Destroy(r3d.gameObject);
        }

        // Move camera to start position
        if (type != LocationType.realtime)
        {
            // Panoramas always put the user at the origin. Realtime locations use the custom
            // position if one was requested, otherwise the location's startPosition.
            fc.transform.position = Vector3.zero;
        }
        else if (locationChangeInfo.overwriteStartPosition)
        {
            fc.transform.position = (locationChangeInfo.customStartPosition);
        }
        else
        {
            fc.transform.position = (info.startPosition);
        }

        // usePanoramaFromId lets a location show another location's graphics. Example: if "2_3"
        // points to "2_1", the material of "2_1" is shown, but hotspots still load for "2_3".
        if (info.usePanoramaFromId != null)
        {
            panoId = info.usePanoramaFromId;
            panoType = pLoad.getLocationType(panoId);
        }
        industrailCADEffects.activateEffects(false);
        // The movie loops unless the location sets pauseOnEnd.
        MovieComponent.Loop(!info.pauseOnEnd);
        // Apply loaded materials
        if (panoType == LocationType.panoramaMono)
        {
            pApply.ApplyLocationGraphics(MaterialType.panoramaMono, pLoad.getMaterial(panoId));
        }
        else if (panoType == LocationType.panoramaStereo)
        {
            pApply.ApplyLocationGraphics(MaterialType.panoramaL, pLoad.getMaterial(panoId));
            // The right-eye stereo material is stored under the id with "S" appended; for example
            // "1_1" uses "1_1S".
            pApply.ApplyLocationGraphics(MaterialType.panoramaR, pLoad.getMaterial(panoId + "S"));
        }
        else if (panoType == LocationType.panoramaVideo)
        {
            // Video types pass the location parameter from the loader instead of a material. Sound
            // plays unless muteVideoSound is set.
            pApply.ApplyLocationGraphics(MaterialType.panoramaVideo, pLoad.getLocationParameter(panoId), !locationChangeInfo.muteVideoSound);
        }
        else if (panoType == LocationType.panoramaVideoStereo)
        {
            string path = pLoad.getLocationParameter(panoId);
            // Stereo video passes only the left-eye material type, together with the video path.
            pApply.ApplyLocationGraphics(MaterialType.panoramaVideoL, path, !locationChangeInfo.muteVideoSound);
        }
        else if (panoType == LocationType.panoramaEquirect)
        {
            pApply.ApplyLocationGraphics(MaterialType.equirectPanoramaMono, pLoad.getMaterial(panoId));
        }
        else if (panoType == LocationType.panoramaEquirectStereo)
        {
            pApply.ApplyLocationGraphics(MaterialType.equirectPanoramaL, pLoad.getMaterial(panoId));
        }
        else if (panoType == LocationType.realtime)
        {
            pApply.hideAllLayers();
        }

        // Apply new hotspots
        if (hFactory != null && hFactory.enabled)
        {
            // Hotspots are faded in and spawned only when the factory exists and is enabled. They
            // always use the target id, even when usePanoramaFromId is set.
            hFactory.fadeInAllHotspots();
            hFactory.SpawnHotSpots(info, xml.loadHotspots(locationChangeInfo.targetId));
        }
        else
        {
            Debug.Log("Hotspot Factory is not enabled!");
        }
        // Set rotation values

        if (!locationChangeInfo.noRotationChange)
        {
            //Set rotation values
            Vector3 vec = Vector3.zero;
            // In VR mode the x tilt is dropped and only the y rotation is kept. Example: a
            // startRotation of (10, 90, 0) becomes (0, 90, 0) in VR and stays (10, 90, 0)
            // otherwise.
            if (!locationChangeInfo.overwriteStartRotation)
            {
                float global_y = info.startRotation.y;
                float global_x = info.startRotation.x;
                if (mpc.isVRModeActiv())
                {
                    vec = new Vector3(0, (global_y), 0);
                }
                else
                {
                    vec = new Vector3(global_x, (global_y), 0);
                }


                fc.transform.rotation = Quaternion.Euler(vec);

                // initRotation is called after each rotation assignment, on both branches.
                fc.initRotation();
            }
            else
            {
                Debug.Log("Should have used custom Goal and Tilt: " + locationChangeInfo.customStartRotation.eulerAngles);
                // The custom rotation is applied as given, with no VR adjustment.
                fc.transform.rotation = locationChangeInfo.customStartRotation;
                fc.initRotation();
            }
            // Set north correction

            transform.rotation = Quaternion.Euler(0.0f, -info.northCorrection + 180.0f, 0.0f);

        }
        // Set user movement options
        fc.enableMovement = info.allowMovement;
        // Movement and gravity come from the location info. The camera manager's positional
        // tracking and movement are enabled only for realtime locations.
        fc.enableGravity = info.gravity;

        if (currentLocationType == LocationType.realtime)
        {
            mpc.enablePositionalTracking(true);
            mpc.enableMovement(true);
        }
        else
        {
            mpc.enablePositionalTracking(false);
            mpc.enableMovement(false);
        }
        // The video control panel is active only when the location shows video controls and its
        // own type is a video type. The panorama borrowed through usePanoramaFromId does not
        // count.
        lanroLia_PanelControlFadeInOnDegree videoControl = (FindObjectOfType<lanroLia_PanelControlVideoControlCustomizer>()).GetComponent<lanroLia_PanelControlFadeInOnDegree>();
        if (videoControl != null)
        {
            if (info.showVideoControls && (type == LocationType.panoramaVideo || type == LocationType.panoramaVideoStereo))
            {
                videoControl.Active = true;
            }
            else
            {
                videoControl.Active = false;
            }
        }

        // The notes panel is hidden when the location has no notes or when presentation notes are
        // switched off globally.
        if (currentLocationInfo.notes == null || !lanroLia_XML.presentationNotes)
        {
            presentationNoteManager.gameObject.SetActive(false);
        }
        else
        {
            presentationNoteManager.gameObject.SetActive(true);
            presentationNoteManager.NewTexts(currentLocationInfo.notes);
        }



        // Update editor and editor gui
        if (locationChangeInfo.enterEditMode)
        {
            // Turns edit mode back on after an edit-mode load, with the notification suppressed
            // again.
            editor.disableNotificationOnce = true;
            editor.CurrentEditorMode = true;

        }

        if (locationChangeInfo.keepLocationMenuOpen)
        {
            // Runs reInitEditorLocationMenu by name 0.1 s later, after the new location is in
            // place.
            Invoke("reInitEditorLocationMenu", 0.1f);
        }



        // Listeners get OnLocationChanged after the graphics, hotspots and camera are set, but
        // before the fade-in.
        foreach (lanroLia_OnLocationChangeListener listener in locationChangeListeners)
        {
            listener.OnLocationChanged();
        }


        if (currentLocationType != LocationType.realtime)
        {
            // The fade-in for panoramas is not awaited. Realtime locations fade in from
            // after3DSceneIsLoaded once the bundle reports it is loaded.
            StartCoroutine(fade.Fade(false, 0f, 2f, false, null, locationChangeInfo.noFade));
        }
        else
        {
            StartCoroutine(after3DSceneIsLoaded(locationChangeInfo.realtime3DChapter));
        }



        // CHECK IF USER IS REGISTRATED FOR THIS PANO
        if (hFactory.enabled)
        {
            // The registration check runs only while the hotspot factory is enabled.
            registrationProcess.checkRegistrationOfCurrentPano(locationChangeInfo.targetId);
        }

        showOptionalLoadingNot.activateInfoNot(locationChangeInfo.targetId);

        // Runs last, so resources from the previous location that are no longer referenced can be
        // released.
        Resources.UnloadUnusedAssets();
    }

    /// <summary>
    /// Returns 1.0 for every type; the branch for video and realtime types sets the same value.
    /// </summary>
    private float ConfigureFadeComponent(LocationChangeInfo locationChangeInfo, LocationType type)
    {
        float returnThis = 1.0f;

        if (type == LocationType.panoramaVideo || type == LocationType.panoramaVideoStereo || type == LocationType.realtime)
        {
            returnThis = 1f;
        }


        return returnThis;
    }

    /**
     * Load new location by id
     * ignorDefaultPosition default start position will be ignored if true and custom position will be used
     * ignorDefaultRotation default start rotation will be ignored if true and custom rotation will be used
     * instant of fading black bevor entering new location 
     * startRotation custom start rotation if alignRotation is true
     * startPositionOfHotspot custom start position if alighnPosition is true
     */
    [System.Obsolete("LoadNewLocation is deprecated, LoadNewLocation with a LocationChangeInfo-struct instead!")]
    public void LoadNewLocation(string id, bool ignorDefaultPosition, bool ignorDefaultRotation, bool instant, Quaternion startRotation, Vector3 startPositionOfHotspot)
    {
        // Maps the old parameters onto a LocationChangeInfo: the two ignore flags become the
        // overwrite flags, and instant becomes noFade.
        LocationChangeInfo changeInfo = new LocationChangeInfo(id);
        changeInfo.keepLocationMenuOpen = LANROLIA_Editor.EditorMode && menuManagerOfLocationMenu.gameObject.activeInHierarchy;
        changeInfo.overwriteStartPosition = ignorDefaultPosition;
        changeInfo.customStartPosition = startPositionOfHotspot;
        changeInfo.overwriteStartRotation = ignorDefaultRotation;
        changeInfo.customStartRotation = startRotation;
        changeInfo.noFade = instant;

        LoadNewLocation(changeInfo);
    }

    /// <summary>
    /// A value type passed by copy into the load coroutine. Changes made to a caller's copy after
    /// LoadNewLocation has been called do not reach the running load.
    /// </summary>
    public struct LocationChangeInfo
    {
        public string targetId;

        public bool overwriteStartRotation;
        public Quaternion customStartRotation;

        public bool noFade;
        public bool noRotationChange;
        public bool keepLocationMenuOpen;
        public bool enterEditMode;
        public bool muteVideoSound;

        public bool overwriteStartPosition;
        public Vector3 customStartPosition;

        /// <summary>
        /// The chapter handed to the tour manager's startPosition once a realtime scene has loaded.
        /// </summary>
        public int realtime3DChapter;

        public LocationChangeInfo(string locationId)
        {
            this.targetId = locationId;
            this.overwriteStartRotation = false;
            this.customStartRotation = Quaternion.identity;
            this.noFade = false;
            this.noRotationChange = false;
            this.keepLocationMenuOpen = false;
            // Defaults to the editor mode at construction time, so a change started while editing
            // returns to edit mode after the load.
            this.enterEditMode = LANROLIA_Editor.EditorMode;

            this.muteVideoSound = false;
            this.overwriteStartPosition = false;
            this.customStartPosition = Vector3.zero;

            this.realtime3DChapter = 0;

        }
    }

    /// <summary>
    /// Called through Invoke after a load that kept the menu open. It repositions and refreshes the
    /// menu, lets the menu fade out again, and then fades the panorama out, leaving
    /// isForcedFadedOut true.
    /// </summary>
    public void reInitEditorLocationMenu()
    {

        panelControlOfLocationMenu.directUpdateWindowPosition();
        menuManagerOfLocationMenu.updateMenu();
        panelControlLocationMenuCustomizer.setAllowFadeOut(true);

        fadePanoOut();
    }



    private IEnumerator after3DSceneIsLoaded(int currentRealtime3DChapter)
    {

        // Polls once per frame with no time limit until the asset bundle reports it is loaded.
        while (!(assetBundleLoader.AssetBundleLoaded()))
        {
            Debug.Log("Asset not loaded waiting");
            yield return null;
        }

        Debug.Log("Asset loaded ");

        currentTourManager = FindObjectOfType<lanroLia_TourManager>();
        if (currentTourManager != null)
        {
            currentTourManager.startPosition(currentRealtime3DChapter);
        }
        else
        {
            Debug.LogWarning("NOTOURMANAGER");
        }

        // Fades in using the new location's goalFadeInstant setting.
        fade.FadeIn(currentLocationInfo.goalFadeInstant);


    }

    // Respawn hotspots of current location
    public void respawnHotspots()
    {
        // Reloads the info from the XML and respawns hotspots for the current id, without a fade
        // or any change of position.
        lanroLia_LocationInfo info = xml.loadLocationInfo(currentId);
        currentLocationInfo = info;

        hFactory.SpawnHotSpots(info, xml.loadHotspots(currentId));


    }

    /// <summary>
    /// Refreshes the cached info from the XML without touching hotspots, graphics or the camera.
    /// </summary>
    public void updateLocationInfo()
    {
        lanroLia_LocationInfo info = xml.loadLocationInfo(currentId);
        currentLocationInfo = info;

    }

    // Returns north correction
    public float NorthCorrection
    {
        get { return currentLocationInfo.northCorrection; }
        // The setter changes the cached info and rotates this object at once. For example, a value
        // of 30 gives a yaw of -30 + 180 = 150 degrees.
        set { currentLocationInfo.northCorrection = value; this.transform.rotation = Quaternion.Euler(0.0f, -value + 180.0f, 0.0f); }
    }



    public void Next()
    {
        Debug.Log("Next pano");
        string current = getCurrentLocationId();
        // Nothing happens when the XML returns an id that does not exist, so the tour stops at its
        // end instead of wrapping.
        string target = xml.getNextId(current);

        if (LocationExists(target))
        {
            LoadNewLocation(target);
        }
    }
    public void Last()
    {
        Debug.Log("Last pano");
        string current = getCurrentLocationId();
        string target = xml.getLastId(current);

        if (LocationExists(target))
        {
            LoadNewLocation(target);
        }
    }


    public void DateUp()
    {
        // An empty DateUpId or an unknown id leaves the location unchanged.
        string target = (currentLocationInfo.DateUpId);
        if (target != String.Empty && LocationExists(target))
        {
            LoadNewLocation(new LocationChangeInfo(target));
        }
    }

    public void DateDown()
    {
        // An empty DateDownId or an unknown id leaves the location unchanged.
        string target = (currentLocationInfo.DateDownId);
        if (target != String.Empty && LocationExists(target))
        {
            LoadNewLocation(new LocationChangeInfo(target));
        }
    }

    // Page will be automatically switched after given time
    public void automaticMode(float time, bool next)
    {
        Debug.Log("PANOTIME" + time);

        // Each call starts its own timer. AutoNext and AutoLast call this method again, so the
        // cycle repeats every lanroLia_XML.panoTime seconds.
        StartCoroutine(changePanoAfterTime(time, next));
    }

    private IEnumerator changePanoAfterTime(float time, bool next)
    {
        yield return new WaitForSeconds(time);
        if (next)
        {
            AutoNext();
        }
        else
        {
            AutoLast();
        }
    }

    /// <summary>
    /// With ids "1_1", "1_2" and "1_3" and lastID "1_3", the step from "1_3" goes back to "1_1". A
    /// next id that does not exist also wraps to the first id.
    /// </summary>
    private void AutoNext()
    {
        string current = getCurrentLocationId();
        string target = (string.Empty);

        // Check if current panorama is last and if so restart tour
        if (current == lastID)
        {
            target = idList[0];
        }
        else
        {
            target = xml.getNextId(current);
            if (!LocationExists(target))
            {
                target = idList[0];
            }
        }

        LoadNewLocation(target);

        automaticMode(lanroLia_XML.panoTime, true);
    }
    /// <summary>
    /// If the previous id does not exist, the step wraps to the final id. The next timer goes
    /// forward only when the target equals the stored lastID. Example: starting at "1_1" with
    /// lastID still "1_3", the target wraps to "1_3", which matches, so the following step runs
    /// AutoNext.
    /// </summary>
    private void AutoLast()
    {
        string current = getCurrentLocationId();
        string target = xml.getLastId(current);

        // Check if current panorama is first and if so restart tour
        if (!LocationExists(target))
        {
            target = idList[idList.Length - 1];
        }

        LoadNewLocation(target);

        automaticMode(lanroLia_XML.panoTime, lastID == target);

        lastID = target; // needed to reset to last
    }

    /// <summary>
    /// Resumes a paused video unless dontStartVideoUntilLocationChange is set. Realtime locations
    /// show the current chapter's buttons instead of hotspots.
    /// </summary>
    public void fadePanoIn()
    {
        pApply.fadePanoInCo();

        if (currentLocationType != LocationType.realtime)
        {
            hFactory.fadeInAllHotspots();
        }
        else if (currentTourManager != null)
        {
            currentTourManager.showCurrentChapterButtons();
        }
        if (currentLocationType == LocationType.panoramaVideo || currentLocationType == LocationType.panoramaVideoStereo)
        {
            if (pMovie != null && !dontStartVideoUntilLocationChange)
                pMovie.Play();
            pApply.fadeVideoMaskIn();
        }

        isForcedFadedOut = false;
    }

    /// <summary>
    /// Mirrors fadePanoIn: it hides hotspots or chapter buttons, pauses the video and fades out its
    /// mask.
    /// </summary>
    public void fadePanoOut()
    {
        pApply.fadePanoOutCo();
        if (currentLocationType != LocationType.realtime)
        {
            hFactory.fadeOutAllHotspots();
        }
        else if (currentTourManager != null)
        {
            currentTourManager.disableAllCurrentChapterButtons();
        }
        if (currentLocationType == LocationType.panoramaVideo || currentLocationType == LocationType.panoramaVideoStereo)
        {
            if (pMovie != null)
                pMovie.Pause();
            pApply.fadeVideoMaskOut();
        }

        isForcedFadedOut = true;
    }


    // Up to now just used for webplayer loader because an additional reset of renderTexture is necessary
    public void returnToMainMenu()
    {
        // Turns off the hotspot factory and menu gestures, strips the panorama from the cameras,
        // sets the restart flags, shows the cursor and disconnects from the network. It then
        // reloads scene 0, and there Awake sets a new instance.
        Debug.LogError("Called returnToMainMenu!");

        // Disable hotspot factory to avoid exceptions
        FindObjectOfType<lanroLia_HotspotFactory>().enabled = false;

        // Disable movement
        FindObjectOfType<lanroLia_MenuGesture>().enabled = false;

        // Remove all surfaces from cameras
        pApply.JustApplyCameras(MaterialType.panoramaMono);

        // restart is for StartParemeters: restarts loader if file is changed

        restart = true;

        // Show mouse cursor
        Cursor.visible = true;

        // Client disconnect
        Network.Disconnect();

        // Reset mode
        lanroLia_XML.SOFTRESTARTTRIGGER = true;

        Application.LoadLevel(0);

    }

    /// <summary>
    /// Logs the icon name and forwards the request to the active loader.
    /// </summary>
    public Material getIcon(string iconName)
    {
        Debug.Log("Load material: " + iconName);
        return pLoad.getIcon(iconName);
    }

    public void resetCurrentLocationEditorDependendAttributes()
    {
        // Reloads the info from the XML only for the video control check below; the cached
        // currentLocationInfo is left as it is. It uses the first video control component found in
        // the scene and the current location type, then resets the editor objects.
        lanroLia_LocationInfo info = xml.loadLocationInfo(currentId);
        lanroLia_PanelControlFadeInOnDegree videoControl = FindObjectOfType<lanroLia_PanelControlFadeInOnDegree>();
        if (videoControl != null)
        {
            if (info.showVideoControls && (currentLocationType == LocationType.panoramaVideo || currentLocationType == LocationType.panoramaVideoStereo))
            {
                videoControl.Active = true;
            }
            else
            {
                videoControl.Active = false;
            }
        }

        editor.resetEditorObjects();
    }



}
