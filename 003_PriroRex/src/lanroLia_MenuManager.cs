/*
 * Drives a paged, swipeable list menu. It shows locations and categories to the viewer, and editor
 * lists for spots, settings, hotspots, drop locations and shared tours. The menu uses two sets of
 * Text rows, one on screen and one off screen. scrollHorizontalToListType or a paging method first
 * picks the entry dictionary for the current list type. createNextColumnOrRow then fills the
 * off-screen set with one page of rows through a per-type builder. scrollFromPosToNewPos animates
 * both parents and swaps the current and next references when it ends. isScrolling is held during
 * animations and the cloud tour refresh, and every scroll or paging request that arrives while it
 * is set is dropped. The static list-type fields are shared by every instance of this class.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Keeps paging state: CurrentCategoryPath, currentVerticalPage and numberOfVerticalPages. Also
/// keeps the two swapping row sets, so every fill goes into nextText and only becomes visible after
/// the swap at the end of an animation.
/// </summary>
public class lanroLia_MenuManager : MonoBehaviour
{
    //listtype where we are in
    private static TypeOfList currentTypeOfList = TypeOfList.editorLocationlist;

    //which list is behind the overview list
    public static TypeOfList currentTypOfEditorList = TypeOfList.editorLocationlist;


    /// <summary>
    /// With InLastCategory, showFirstPage logs a NotImplementedException. It still rebuilds
    /// CurrentCategoryPath from the current location's category string, and AlwaysInRoot skips that
    /// step.
    /// </summary>
    public MenuOpeningMode OpeningMode; //BoolLieber wär mir aber AutoEntry

    /// <summary>
    /// Each element is a key one level deeper in the nested category dictionaries read by
    /// getCategoryDictionary. nextHorizontalPage appends to it, lastHorizontalPage removes the last
    /// element, and scrollHorizontalToListType replaces it unless stayOnPage is set.
    /// </summary>
    private List<string> CurrentCategoryPath = new List <string>(); //brauchts wirklich einen speicher für den Font's
    
	//we need to guarantee always the same font sizes on different resolutions, thereby always the same number of entries on a page
    private int pageEntriesCount = 9;
    /// <summary>
    /// Swapped together with currentText in swapCurrentAndNextTextPrefabs, so the visible row array
    /// always belongs to the visible parent.
    /// </summary>
    private RectTransform currentTextParent;    //die parents von texten1 und 2, benützt anstelle von Texten1/2 in der funktion createNextColumn
    private RectTransform nextTextParent;       // die von der Funktion zu erzeugende parent mit children (diese Funktion wird benutzt für beide Parents)
    /// <summary>
    /// The builders loop over every element of the row array, while page offsets step by
    /// pageEntriesCount. Each page therefore shows as many rows as this array holds, starting at
    /// page * 9.
    /// </summary>
    public UnityEngine.UI.Text[] originalTexts1;    //wird schon im editor gefüllt gehalten
    public UnityEngine.UI.Text[] originalTexts2;    // "

    /// <summary>
    /// Starts as originalTexts1 and alternates with originalTexts2 after every finished scroll
    /// animation.
    /// </summary>
    private UnityEngine.UI.Text[] currentText;      // eine geswapte referenz, je nachdem welcher der beiden Objekte vorn und hinten ist!
    private UnityEngine.UI.Text[] nextText;         //geswapte Referenz

    /// <summary>
    /// Gives read-only access to the drag component found in Start, so it is null before Start has
    /// run.
    /// </summary>
    [HideInInspector]
    public lanroLia_LocationSwitchPositionDrag LocationSwitchPositionDrag1
    {
        get { return locationSwitchPositionDrag; }
    }

    /// <summary>
    /// This parent starts as currentTextParent and originalTexts2Parent starts as nextTextParent.
    /// </summary>
    public RectTransform originalTexts1Parent;      //vielleicht auch derer die gleich werden da drinne sind
    public RectTransform originalTexts2Parent;
    public lanroLia_MarkerControl markerControl;


    //Positions for Texts 1 and 2
    public Vector3 showPosition;
    /// <summary>
    /// These are the off-screen targets for scrollFromPosToNewPos. Top and bottom are used for
    /// vertical paging, and left and right for list-type and category changes.
    /// </summary>
    public Vector3 hidePositionTop;
    public Vector3 hidePositionRight;
    public Vector3 hidePositionLeft;
    public Vector3 hidePositionBottom;

    public Vector3 editorHidePositionRight;
    public Vector3 editorHidePositionLeft;


    /// <summary>
    /// Found in Start before the first build, because every category list, title and runtime id
    /// comes from it.
    /// </summary>
    private lanroLia_XML xml;                //XML Struktur

    /// <summary>
    /// Zero-based. The first entry shown is currentVerticalPage * pageEntriesCount, so page 2
    /// starts at entry 18.
    /// </summary>
    private int currentVerticalPage;    // die Seite veritcal von links nach rechts, 0 steht für den swap, wenn dabei 0 Entries sind (also Verlassen einer leeren Kategory dann wieder hinzufügen)
    /// <summary>
    /// Recomputed by calculateNumberOfPages as the ceiling of entries / pageEntriesCount before
    /// each fill.
    /// </summary>
    private int numberOfVerticalPages;  //gesamntzahl Seiten /brauch ich das wirklich hab ich Title nicht schon beides

    public lanroLia_CurrentLocationMarker currentLocationMarker;

    /// <summary>
    /// Shown or hidden by checkIfScrollButtonsAreNeeded from currentVerticalPage and
    /// numberOfVerticalPages.
    /// </summary>
    public GameObject scrollButtonDown;
    public GameObject scrollButtonUp;
    public GameObject categoryBackButton;
    public GameObject categoryBackButtonParent;
    /// <summary>
    /// Set in Start from the camera manager mode. When true, scrollFromPosToNewPos also fades the
    /// text alpha during scrolls.
    /// </summary>
    private bool isCardboard;

    //ist der scrollVorgang noch am laufen, verhindert schnelles scrollen und somit das nicht vorrendern des nächst größeren INtercals
    private bool isScrolling;                           // am Freezing wenn man schnell durch die menus schaltet


    // in edit
    //Dependend Buttons Spot Buttons
    public GameObject spotDependendButtons;
    /// <summary>
    /// Like the other dependent button groups, this is shown only while the matching list type is
    /// active in scrollHorizontalToListType.
    /// </summary>
    public GameObject shareTourDependendButtons;
    public GameObject usbShareTourDependendButtons;
    public GameObject hotSpotDependendButtons;

    /// <summary>
    /// Receives the item being moved in startDropLocMode and is deactivated in stopDropLocMode.
    /// </summary>
    private lanroLia_LocationSwitchPositionDrag locationSwitchPositionDrag;
    public UnityEngine.GameObject shareButtons;
    /// <summary>
    /// The share-tour branch of scrollHorizontalToListType first clears these notifications, then
    /// enables at most the one that fits the current mode.
    /// </summary>
    public UnityEngine.GameObject noInternetNotification;
    public UnityEngine.GameObject demoVersionNotification;
    public UnityEngine.GameObject viewerModeNotification;


    //animation
    public AnimationCurve scrollAnimation;
    /// <summary>
    /// Each frame adds Time.deltaTime / scrollDurationInSeconds to the animation progress. For
    /// example, 0.4 s at 60 fps gives about 0.042 per frame, which is roughly 24 frames.
    /// </summary>
    public float scrollDurationInSeconds;

    //DataStructure Helpers
    public lanroLia_NetworkManager networkManager;
    /// <summary>
    /// Also looked up lazily in showFirstPage, which can run before Start finishes its lookups.
    /// </summary>
    public lanroLia_SceneManager scene;
    /// <summary>
    /// Not looked up in code, so it must be assigned in the inspector. It supplies the spot,
    /// settings, drop-location, hotspot and cloud-tour data.
    /// </summary>
    public lanroLia_EditorAttributeSaver editorAttributeSaver;

    /// <summary>
    /// Receives the getOrderOfListType index of the active editor list for highlighting.
    /// </summary>
    lanroLia_SwitchEditorStates switchEditorStates; //bitte nicht verwechseln mit allEditorDependendObjects, dies hier wechselt einfach die Farben zu den Auswahlbuttons, Colliders ändern ist schon doppelt

    //Editor Dependend Objects
    public GameObject[] allEditorDependendObjects;
    /// <summary>
    /// Disabled while the editor-dependent objects are shown and enabled again in viewer mode.
    /// </summary>
    public Image locationListBackground;
    public Image currentLocationMarkerImage;

    /// <summary>
    /// Always toggled opposite to allEditorDependendObjects.
    /// </summary>
    public GameObject[] allLocationObjects;

    //transition
    public RectTransform mainMenuCanvasForTransitionEditorMode;
    /// <summary>
    /// Moved and resized between a viewer layout and an editor layout in
    /// showAllEditorDepenendeObjetcts.
    /// </summary>
    public RectTransform maskForBackgroundText;
    public RectTransform locationListBackgroundRectTransform;

    /// <summary>
    /// Hidden while the remembered editor list is the drop-location list and shown again for any
    /// other list.
    /// </summary>
    public GameObject[] allDragSwitchDependendButtons;
    public GameObject dropLocDependendButtons;
    public GameObject androidShareNotification;

    public lanroLia_PanelControl panelControlOfLocationMenu;
    /// <summary>
    /// In the hotspot list, this switches the source to the xml list of locations with hotspot
    /// connections to the current location instead of the category tree.
    /// </summary>
    public bool filterHotspots;

    /// <summary>
    /// Moved between two fixed x positions depending on whether the viewer list or an editor list
    /// is shown.
    /// </summary>
    public Transform closeButton;


    public List<lanroLia_MenuEditorAttributesManager> allMenuEditorAttributesManager = new List<lanroLia_MenuEditorAttributesManager>(); // dependend vom referenzierten Prefab (das alle Editor Attribute enthält die möglich sind)

    /// <summary>
    /// Passes the call straight to the location menu's panel control.
    /// </summary>
    public void fadeOut()
    {
        panelControlOfLocationMenu.fadeOut();
    }

    /// <summary>
    /// Hands the item to the drag component and switches to the drop-location list.
    /// updateMenu(true) then redraws with that type while keeping the current page and category
    /// path, so the user stays where the drag started.
    /// </summary>
    public void startDropLocMode(string id, string locName, bool isCategory, string categoryPath)
    {
        locationSwitchPositionDrag.activate(locName, id, isCategory, categoryPath);
        currentTypeOfList = TypeOfList.dropLocationList;
        updateMenu(true);
    }

    /// <summary>
    /// Returns to the editor location list, again keeping the page and category path.
    /// </summary>
    public void stopDropLocMode()
    {
        locationSwitchPositionDrag.deactivate();
        currentTypeOfList = TypeOfList.editorLocationlist;
        updateMenu(true);
    }


    /// <summary>
    /// Returns the live list and not a copy, so a caller that changes it changes the menu's
    /// navigation state.
    /// </summary>
    public List<string> GetCurrentCategoryPath()
    {
        return CurrentCategoryPath;
    }
    /// <summary>
    /// Joins the path with a trailing slash: ["A","B"] gives "A/B/", and an empty path gives an
    /// empty string. The builders append a category id to this to form a full path such as "A/B/C".
    /// </summary>
    public string GetCurrentCategoryPathAsOneString()
    {
        string retString = string.Empty;
        foreach (string cat in CurrentCategoryPath)
        {
            retString += cat + "/";
        }
        return retString;
    }
    /// <summary>
    /// Static, so every menu instance and outside code share one current list type.
    /// </summary>
    public static TypeOfList CurrentTypeOfList
    {
        get { return currentTypeOfList; }
    }
    /// <summary>
    /// The public setter lets other code lock or release scrolling. While it is true, every scroll
    /// and paging request is ignored.
    /// </summary>
    public bool IsScrolling
    {
        get { return isScrolling; }
        set { isScrolling = value; }
    }

    /// <summary>
    /// True for every list type except locationList, which includes dropLocationList and
    /// shareTourList.
    /// </summary>
    public bool isEditorMode
    {
        get { return currentTypeOfList != TypeOfList.locationList ? true : false; }
    }


    #region MonoBehaviour

    // Use this for initialization
    void Awake()
    {
        // Found in Awake so it is already set when Start begins the first menu build.
        switchEditorStates = FindObjectOfType<lanroLia_SwitchEditorStates>();
    }
    /// <summary>
    /// Finds xml before initTextsAndPages starts the first build. That build runs up to its first
    /// yield right away, so it can run before scene and the other references below are assigned.
    /// </summary>
    void Start()
    {
        xml = FindObjectOfType<lanroLia_XML>();
        initTextsAndPages();

        networkManager = FindObjectOfType<lanroLia_NetworkManager>();
        scene = FindObjectOfType<lanroLia_SceneManager>();
        locationSwitchPositionDrag = FindObjectOfType<lanroLia_LocationSwitchPositionDrag>();
        lanroLia_CameraManager p4DcameraManager = FindObjectOfType<lanroLia_CameraManager>();
        // Cardboard mode turns on the alpha fading in scrollFromPosToNewPos.
        if (p4DcameraManager.mode == lanroLia_CameraManager.screenModes.cardboardMode)
        {
            isCardboard = true;

        }
        else {
            isCardboard = false;
        }
    }



    /// <summary>
    /// Sets set 1 as visible and set 2 as next, then builds the viewer list. showFirstPage builds
    /// instantly, so the rows go straight into currentText without an animation.
    /// </summary>
    private void initTextsAndPages()
    {
        currentText = originalTexts1;
        nextText = originalTexts2;
        currentTextParent = originalTexts1Parent;
        nextTextParent = originalTexts2Parent;

        //main layer rendern 
        StartCoroutine(showFirstPage(TypeOfList.locationList, false));
        // Hides the off-screen set so only the first page's rows are active.
        activateList(nextText, false);
    }

    /// <summary>
    /// Switches every row in the array on or off. The builders then hide the rows beyond the last
    /// entry one by one.
    /// </summary>
    private void activateList(UnityEngine.UI.Text[] list, bool activate)
    {
        foreach (Text t in list)
        {
            t.gameObject.SetActive(activate);
        }
    }

    // Update is called once per frame
    void Update()
    {

        // Looks up the network manager again every frame for as long as it is missing.
        if (networkManager == null)
        {
            networkManager = FindObjectOfType<lanroLia_NetworkManager>();
        }


    }

    /// <summary>
    /// For example, 20 entries give 3 pages. On page 0 the up button is hidden and down is shown,
    /// and on page 2 down is hidden. With 0 entries there are 0 pages, so both buttons are hidden.
    /// </summary>
    private void checkIfScrollButtonsAreNeeded()
    {
        if (currentVerticalPage >= numberOfVerticalPages - 1)
        {
            scrollButtonDown.SetActive(false);
        }
        else if (scrollButtonDown.activeSelf == false)
        {
            scrollButtonDown.SetActive(true);
        }

        if (currentVerticalPage <= 0)
        {
            scrollButtonUp.SetActive(false);
        }
        else if (scrollButtonUp.activeSelf == false)
        {
            scrollButtonUp.SetActive(true);
        }
    }

    /// <summary>
    /// The back button is only meaningful inside a category. At root level, with an empty path, it
    /// is always hidden.
    /// </summary>
    private void checkIfCategoryBackButtonIsNeeded()
    {
        if (CurrentCategoryPath.Count > 0)
        {
            if (!categoryBackButton.activeSelf)
            {
                categoryBackButton.SetActive(true);
            }
        }
        else
        {
            categoryBackButton.SetActive(false);
        }
    }

    #endregion

    /// <summary>
    /// Passes the call to the network manager, which Update keeps looking up until it is found.
    /// </summary>
    public void backToMainMenu()
    {

        networkManager.goBackToMainMenu();
    }

    /// <summary>
    /// Switches between the editor and viewer layouts. The two object groups are always toggled in
    /// opposite directions, and the mask, canvas and background get fixed positions and sizes for
    /// each mode.
    /// </summary>
    public void showAllEditorDepenendeObjetcts(bool active)
    {
        foreach (GameObject g in allEditorDependendObjects)
        {
            g.SetActive(active);
        }
        locationListBackground.enabled = !active;

        foreach (GameObject g in allLocationObjects)
        {
            g.SetActive(!active);
        }
        if (active)
        {
            maskForBackgroundText.localPosition = new Vector3(89.9f, -65.6f, 0.1f);
            maskForBackgroundText.sizeDelta = new Vector2(605.3f, 319.0f);

            mainMenuCanvasForTransitionEditorMode.localPosition = new Vector3(1.0f, 0, 0);
            locationListBackgroundRectTransform.sizeDelta = new Vector2(424, 319);

        }
        else
        {
            maskForBackgroundText.localPosition = new Vector3(-0.5f, -65.98f, 0.1f);
            maskForBackgroundText.sizeDelta = new Vector2(424f, 320.4f);
            locationListBackgroundRectTransform.sizeDelta = new Vector2(424f, 319f);

            mainMenuCanvasForTransitionEditorMode.localPosition = Vector3.zero;
        }




    }
    /// <summary>
    /// Sets the list type, waits until the menu is active in the hierarchy, then builds with
    /// instant set to true. instant skips the same-type early exit and draws straight into the
    /// visible rows, so this also works for redrawing the list that is already shown.
    /// </summary>
    public IEnumerator showFirstPage(TypeOfList toWhatTypeOfList, bool stayOnPage = false) //stayOnPage ist wichtig wenn ins DropLocation Menu geswitcht wird oder bei bla gezeichnet werden soll
    {
        //für alle anderen Menus bleibt als currentTypeOfList das letzte im Overview Menu in welches zurückgescrollt wird.
        if (toWhatTypeOfList != TypeOfList.locationList)
        {
            // currentTypOfEditorList remembers the last non-viewer list. Switching to locationList
            // leaves it unchanged, and createNextColumnOrRow and the drag-button toggle read it.
            currentTypOfEditorList = toWhatTypeOfList;
        }
        if (OpeningMode == MenuOpeningMode.InLastCategory)
        {
            Debug.LogException(new NotImplementedException("Menu Opening in last Category is not Implemented, yet!"));

            if (scene == null)
            {
                scene = FindObjectOfType<lanroLia_SceneManager>();
            }
            // A category string such as "A / B" becomes ["A","B"] after splitting on '/' and
            // trimming. Unless stayOnPage is true, scrollHorizontalToListType then replaces this
            // path with the one xml returns for the current id.
            string[] cat = scene.CurrentLocationInfo.category.Split('/');
            CurrentCategoryPath.Clear();
            foreach (string path in cat)
            {
                CurrentCategoryPath.Add(path.Trim());
            }
        }
        
        currentTypeOfList = toWhatTypeOfList;

        // Waits one frame at a time while the object is inactive in the hierarchy, so no rows are
        // built while it is hidden.
        while (!gameObject.activeInHierarchy)
            yield return new WaitForEndOfFrame();

        // Yields on the inner coroutine, so showFirstPage only finishes after the build, including
        // any cloud tour refresh.
        yield return StartCoroutine(scrollHorizontalToListType(toWhatTypeOfList, true, stayOnPage));
    }

    /// <summary>
    /// Redraws the current list type from page 0 with the category path of the current location.
    /// </summary>
    public void updateMenu()
    {
        updateMenu(false);
    }

    /// <summary>
    /// When stayOnPage is true, the current page and category path are kept instead of being reset.
    /// </summary>
    public void updateMenu(bool stayOnPage)
    {
        StartCoroutine(showFirstPage(currentTypeOfList, stayOnPage));
    }

    /// <summary>
    /// Animated switch to another list type, starting from page 0.
    /// </summary>
    public void scrollHorizontalToListType(TypeOfList toWhatTypeOfList)
    {
        scrollHorizontalToListType(toWhatTypeOfList, false);
    }

    /// <summary>
    /// Starts the coroutine overload with stayOnPage set to false.
    /// </summary>
    public void scrollHorizontalToListType(TypeOfList toWhatTypeOfList, bool instant)
    {
        StartCoroutine(scrollHorizontalToListType(toWhatTypeOfList, instant, false));
    }
    /// <summary>
    /// Chooses the source dictionary and the visible buttons for the target list type. It then
    /// fills a row set and either shows it at once or scrolls it in from the side given by the
    /// list-type order.
    /// </summary>
    public IEnumerator scrollHorizontalToListType(TypeOfList toWhatTypeOfList, bool instant, bool stayOnPage)
    {
        // While an animation or the cloud refresh holds isScrolling, the whole request is dropped,
        // not queued.
        if (!isScrolling)
        {
            bool scrollDown = false;
            if (!instant)
            {
                // An animated switch to the list that is already shown does nothing. Instant
                // builds always go ahead.
                if (currentTypeOfList == toWhatTypeOfList)
                {
                    yield break;
                }
                // Uses the order from getOrderOfListType. For example, going from settings (3) to
                // hotspots (1) sets scrollDown, and the new list slides in from the left.
                if (getOrderOfListType(currentTypeOfList) > getOrderOfListType(toWhatTypeOfList))
                {
                    scrollDown = true;
                }
            }

            // Set here as well as in showFirstPage, so direct calls to this overload update the
            // remembered editor list too.
            if (toWhatTypeOfList != TypeOfList.locationList)
            {
                currentTypOfEditorList = toWhatTypeOfList;
            }
            currentTypeOfList = toWhatTypeOfList;
            // The current location id read here decides the default category path and the page the
            // list opens on.
            string currentLocID = lanroLia_SceneManager.currentId;
            // With stayOnPage, both the page and the category path stay as they were. Otherwise
            // they reset to page 0 and the current location's category, and the branches below may
            // move the page to where the current location appears.
            if (stayOnPage)
            {
            }
            else
            {
                currentVerticalPage = 0;
                CurrentCategoryPath = xml.getCategoryPathOfLocationAsList(currentLocID);
            }
            // If no branch below assigns another dictionary, the list is drawn with no rows.
            Dictionary<string, System.Object> currentDic = new Dictionary<string, System.Object>();
            
            // Settings, slideshow and share lists are flat, so their category back button area is
            // hidden.
            if (currentTypeOfList == TypeOfList.editorSettingsList || currentTypeOfList == TypeOfList.editorSlideshowList || currentTypeOfList == TypeOfList.shareTourList)
            {
                categoryBackButtonParent.SetActive(false);
            }
            else
            {
                categoryBackButtonParent.SetActive(true);
            }

            // The viewer list gets the viewer layout and a close button at its position. All other
            // types get the editor layout.
            if (currentTypeOfList == TypeOfList.locationList)
            {
                showAllEditorDepenendeObjetcts(false);
                closeButton.GetComponent<RectTransform>().localPosition = new Vector3(195.8f, 242.29f, -1);
            }
            else
            {
                showAllEditorDepenendeObjetcts(true);
                // The drop-location list gets no highlight.
                if (currentTypeOfList != TypeOfList.dropLocationList)
                    switchEditorStates.highlightTheCurrentOne(getOrderOfListType(currentTypeOfList));
                closeButton.GetComponent<RectTransform>().localPosition = new Vector3(387.4f, 242.29f, -1);
                // Hidden for every editor type here. The slideshow branch below shows it again.
                spotDependendButtons.SetActive(false);
            }

            if (currentTypeOfList == TypeOfList.dropLocationList)
            {
                dropLocDependendButtons.SetActive(true);
            }
            else
            {

                dropLocDependendButtons.SetActive(false);
            }
            if (currentTypeOfList == TypeOfList.shareTourList)
            {
                shareTourDependendButtons.SetActive(true);
            }
            else
            {
                shareTourDependendButtons.SetActive(false);
            }
            if (currentTypeOfList == TypeOfList.editorHotSpotList)
            {
                hotSpotDependendButtons.SetActive(true);
            }
            else
            {
                hotSpotDependendButtons.SetActive(false);
            }

            // Spots of the current location. createEditorSlideshowType looks them up by index
            // strings, so this dictionary is read by position.
            if (currentTypeOfList == TypeOfList.editorSlideshowList)
            {
                spotDependendButtons.SetActive(true);
                currentDic = editorAttributeSaver.loadAllCurrentSpotsDictonary(lanroLia_SceneManager.currentId);

            }
            else if (currentTypeOfList == TypeOfList.editorSettingsList)
            {
                // Settings entries are flat and keyed by label. Their values are settings structs.
                currentDic = editorAttributeSaver.loadAllSettingsAttributes();

            }
            else if (currentTypeOfList == TypeOfList.shareTourList) //bsp number of entries & and delicke sharen
            {
                androidShareNotification.SetActive(true);

                // The notifications are cleared first, so exactly one branch below decides which
                // notification, if any, is visible.
                noInternetNotification.SetActive(false);
                androidShareNotification.SetActive(false);
                viewerModeNotification.SetActive(false);
                // Three outcomes follow. When this whole condition holds, tours are loaded and
                // sharing is offered. When LC is nonzero and DemoMode is off but the cpymngr
                // checks fail, the viewer-mode notification is shown. Otherwise the demo
                // notification is shown.
                if (lanroLia_SceneManager.LC != 0 && !lanroLia_SceneManager.DemoMode && cpymngr.Get(lanroLia_SceneManager.ST, 5) && !cpymngr.Get(lanroLia_SceneManager.ST, 6))
                {
                    demoVersionNotification.SetActive(false);
                    
                    usbShareTourDependendButtons.SetActive(true);
                    // isScrolling is held for the length of the cloud refresh, so scroll and
                    // paging requests made meanwhile are ignored.
                    isScrolling = true;
                    yield return StartCoroutine(editorAttributeSaver.RefreshToursFromCloud());
                    isScrolling = false;
                    // Read only after the refresh has completed, so it reflects the refreshed tour
                    // list.
                    currentDic = editorAttributeSaver.getAllPossibleToursFromServer();

                    // Either the share buttons or the no-internet notification is shown, never
                    // both.
                    if (editorAttributeSaver.checkIfICanConnectToTours())
                    {
                        shareButtons.SetActive(true);
                        noInternetNotification.SetActive(false);
                    }
                    else
                    {
                        shareButtons.SetActive(false);
                        noInternetNotification.SetActive(true);
                    }

                }
                else if (lanroLia_SceneManager.LC != 0 && !lanroLia_SceneManager.DemoMode) // shareTourManager is not allowed
                {
                    shareButtons.SetActive(false);
                    usbShareTourDependendButtons.SetActive(false);
                    androidShareNotification.SetActive(false);
                    // An empty dictionary makes the builder hide every row.
                    currentDic = new Dictionary<string, System.Object>();
                    demoVersionNotification.SetActive(false);
                    noInternetNotification.SetActive(false);

                    viewerModeNotification.SetActive(true);
                }
                else // in demo mode
                {
                    currentDic = new Dictionary<string, System.Object>();
                    shareButtons.SetActive(false);
                    usbShareTourDependendButtons.SetActive(false);
                    noInternetNotification.SetActive(false);
                    demoVersionNotification.SetActive(true);
                    viewerModeNotification.SetActive(false);
                }
            }
            else if (currentTypeOfList == TypeOfList.editorHotSpotList)
            {
                // With filtering, the page is set to 0 wherever the current location falls in the
                // filtered list.
                if (filterHotspots)
                {
                    currentDic = xml.getLocationListWithHotspotConnection(currentLocID);

                    int i = 0;
                    currentVerticalPage = i / pageEntriesCount;

                }
                else
                {
                    currentDic = getCategoryDictionary(CurrentCategoryPath);
                    // Without stayOnPage, the page is moved so the current location is visible.
                    if (!stayOnPage)    //hack um zum gleichen Punkt wieder hinzukommen, anstatt in den Anfang der Seite regelmmäßig im EditorModus zu springen
                    {
                        // Linear search for the current location's key. If it is not found, i
                        // stays 0 and page 0 is shown.
                        int i = 0;
                        for (int j = 0; j < currentDic.Count; j++)
                        {
                            if (currentDic.ElementAt(j).Key == currentLocID)
                            {
                                i = j;
                                break;
                            }
                        }
                        // Integer division picks the page. For example, index 13 with 9 rows per
                        // page gives page 1.
                        currentVerticalPage = i / pageEntriesCount;
                    }
                }
            }
            else
            {
                // locationList, editorLocationlist and dropLocationList read the category tree at
                // CurrentCategoryPath.
                currentDic = getCategoryDictionary(CurrentCategoryPath);

                if (!stayOnPage)    //hack um zum gleichen Punkt wieder hinzukommen, anstatt in den Anfang der Seite regelmmäßig im EditorModus zu springen
                {
                    // Same search as in the hotspot branch. If the current location is at index
                    // 20, page 20 / 9 = 2 is opened.
                    int i = 0;
                    for (int j = 0; j < currentDic.Count; j++)
                    {
                        if (currentDic.ElementAt(j).Key == currentLocID)
                        {
                            i = j;
                            break;
                        }
                    }
                    currentVerticalPage = i / pageEntriesCount;
                }
            }
            // Reads the remembered editor type. After switching to the viewer list from the
            // drop-location list, these buttons therefore stay hidden.
            if (currentTypOfEditorList == TypeOfList.dropLocationList)
            {
                foreach (GameObject g in allDragSwitchDependendButtons)
                {
                    g.SetActive(false);
                }
            }
            else
            {
                foreach (GameObject g in allDragSwitchDependendButtons) // reactivate them
                {
                    g.SetActive(true);
                }
            }

            // Instant builds overwrite the visible rows. Animated builds fill the hidden set,
            // which the scroll then brings in.
            if (instant)
            {
                createNextColumnOrRow(currentDic, currentVerticalPage * pageEntriesCount, currentText);
            }
            else
            {
                createNextColumnOrRow(currentDic, currentVerticalPage * pageEntriesCount, nextText);
            }
            // The page count is updated before the button checks below. scrollFromPosToNewPos runs
            // them again after its swap.
            calculateNumberOfPages(currentDic.Count);
            checkIfCategoryBackButtonIsNeeded();
            checkIfScrollButtonsAreNeeded();

            if (!instant)
            {
                // scrollHorizontalLeft moves the current rows out to the right and brings the new
                // ones in from the left. scrollHorizontalRight does the opposite.
                if (scrollDown)
                {
                    //current Page ->
                    scrollHorizontalLeft();
                }
                else
                {
                    //<- current Page
                    scrollHorizontalRight();
                }
            }
        }
    }

    /// <summary>
    /// Calls exactly one builder, chosen by list type, to fill up to one page of rows starting at
    /// currentEntry. locationList is checked first, and the drop-location case is decided by the
    /// remembered editor type rather than the current type. The entry index returned by the
    /// builders is not used here.
    /// </summary>
    private void createNextColumnOrRow(Dictionary<string, object> currentDict, int currentEntry, UnityEngine.UI.Text[] useThisTextArray)
    {
        // The marker is deactivated while rows are rebuilt and reset once they are filled.
        markerControl.activateMarke(false);

        int oldCurrentEntry = currentEntry;
        // The location, hotspot and drop-location builders put emptySpace in front of each row
        // title. It is string.Empty on both paths here.
        string emptySpace = string.Empty;
        if (lanroLia_XML.currentRunTimeIDType == lanroLia_XML.runtimeIDType.noID && currentTypeOfList != TypeOfList.editorHotSpotList && currentTypeOfList != TypeOfList.editorLocationlist)
        {
            emptySpace = string.Empty;
        }

        if (currentTypeOfList == TypeOfList.locationList)
        {
            currentEntry = createLocationType(currentDict, currentEntry, useThisTextArray, emptySpace);
        }
        else if (currentTypOfEditorList == TypeOfList.dropLocationList)
        {
            currentEntry = createEditorDropLocationType(currentDict, currentEntry, useThisTextArray, emptySpace);

        }
        else if (currentTypeOfList == TypeOfList.editorLocationlist)
        {
            currentEntry = createEditorLocationType(currentDict, currentEntry, useThisTextArray, emptySpace);
        }
        else if (currentTypeOfList == TypeOfList.editorHotSpotList)
        {
            currentEntry = createEditorHotSpotType(currentDict, currentEntry, useThisTextArray, emptySpace);

        }
        else if (currentTypeOfList == TypeOfList.editorSlideshowList)
        {
            currentEntry = createEditorSlideshowType(currentDict, currentEntry, useThisTextArray);
        }
        else if (currentTypeOfList == TypeOfList.editorSettingsList)
        {
            currentEntry = createEditorSettingsType(currentDict, currentEntry, useThisTextArray);
        }
        else if (currentTypeOfList == TypeOfList.shareTourList)
        {
            currentEntry = createShareTourType(currentDict, currentEntry, useThisTextArray);
        }


        // Hidden for the flat lists whatever the category path holds.
        if (currentTypOfEditorList == TypeOfList.editorSlideshowList || currentTypOfEditorList == TypeOfList.editorSettingsList || currentTypeOfList == TypeOfList.shareTourList)
        {
            categoryBackButton.SetActive(false);
        }

        markerControl.resetMarker();
    }


    /// <summary>
    /// A null value marks a location, and a non-null value, a nested dictionary, marks a category.
    /// For example, with 12 entries and currentEntry 9, rows 0 to 2 show entries 9 to 11, the
    /// remaining rows are hidden, and 12 is returned.
    /// </summary>
    private int createEditorDropLocationType(Dictionary<string, object> currentDict, int currentEntry, Text[] useThisTextArray, string emptySpace)
    {
        activateList(useThisTextArray, true);
        foreach (Text t in useThisTextArray)
        {
            if (currentDict.Count > currentEntry)
            {
                t.gameObject.SetActive(true);
                // ElementAt walks the dictionary from its start on every call, so row order
                // follows the dictionary's enumeration order.
                string id = currentDict.ElementAt(currentEntry).Key;

                lanroLia_LocationHover locationHover = t.GetComponent<lanroLia_LocationHover>();
                locationHover.noControls = false;

                string locOrCatName = xml.getTitleByID(id);

                // Location rows get editor attributes, an editor runtime id and their own id.
                // Category rows are tagged with the category name instead.
                if (currentDict[id] == null)
                {
                    locationHover.enableEditorAttributes(true);
                    locationHover.setRuntimeID(xml.getRuntimeIDOfLocationEditor(id));
                    locationHover.menuEditorAttributesManager.activateDropLocationAttributes();
                    // Fill Struct

                    lanroLia_DropLocationAttributesStruct dlAttributes = editorAttributeSaver.loadDopLocAttributes(id);
                    dlAttributes.locOrCatName = locOrCatName;
                    locationHover.menuEditorAttributesForDropLocation.initAttributes(dlAttributes, editorAttributeSaver, this);
                    locationHover.currentHoverableAttribute = locationHover.menuEditorAttributesForDropLocation;
                    locationHover.isCategory = false;
                    locationHover.id = id;



                }
                else
                {
                    // Categories get an empty runtime id and their full path. For example, path
                    // ["A"] and id "B" give "A/B".
                    locationHover.setRuntimeID(string.Empty);
                    locationHover.isCategory = true;
                    locationHover.categoryName = id;

                    locationHover.enableEditorAttributes(true);
                    locationHover.menuEditorAttributesManager.activateDropLocationAttributes();
                    lanroLia_DropLocationAttributesStruct dlAttributes = editorAttributeSaver.loadDopLocAttributes(id);
                    dlAttributes.locOrCatName = id;
                    dlAttributes.isCategory = true;
                    dlAttributes.categoryName = id;
                    dlAttributes.categoryPath = GetCurrentCategoryPathAsOneString() + id;
                    Debug.Log("Category: " + GetCurrentCategoryPathAsOneString() + id);
                    locationHover.menuEditorAttributesForDropLocation.initAttributes(dlAttributes, editorAttributeSaver, this);
                    locationHover.currentHoverableAttribute = locationHover.menuEditorAttributesForDropLocation;


                }
                // Called after every field is set, so the hover state starts from the new
                // configuration.
                locationHover.resetLocationHover();
                t.text = emptySpace + locOrCatName;
                currentEntry++;
            }
            else
            {
                t.gameObject.SetActive(false);
            }
        }

        // The current-location marker is placed relative to this row set, even though it is not
        // yet the visible one.
        currentLocationMarker.setToCurrentLocation(useThisTextArray);

        return currentEntry;
    }

    /// <summary>
    /// The key is shown as the label and the value must be a settings struct. The rows have
    /// noControls set, and the current-location marker is hidden because settings are not
    /// locations.
    /// </summary>
    private int createEditorSettingsType(Dictionary<string, object> currentDict, int currentEntry, Text[] useThisTextArray)
    {
        activateList(useThisTextArray, true);
        foreach (Text t in useThisTextArray)
        {
            if (currentDict.Count > currentEntry)
            {
                t.gameObject.SetActive(true);
                string id = currentDict.ElementAt(currentEntry).Key;
                lanroLia_SettingsAttributesStruct attributes = (lanroLia_SettingsAttributesStruct)currentDict[id];

                lanroLia_LocationHover locationHover = t.GetComponent<lanroLia_LocationHover>();
                locationHover.enableEditorAttributes(true);
                locationHover.noControls = true;


                locationHover.setRuntimeID(string.Empty);
                locationHover.menuEditorAttributesManager.activateSettingsAttributes();
                locationHover.menuEditorAttributesForSettings.initAttributes(attributes, editorAttributeSaver);


                locationHover.resetLocationHover();
                t.text = id;
                currentEntry++;
            }
            else
            {
                t.gameObject.SetActive(false);
            }
        }

        currentLocationMarker.deactivateCurrentLocationMarker();
        return currentEntry;
    }

    /// <summary>
    /// The key is shown as the label and the value must be a CloudTourInfo. The rows have
    /// noControls set and the marker is hidden.
    /// </summary>
    private int createShareTourType(Dictionary<string, object> currentDict, int currentEntry, Text[] useThisTextArray)
    {
        activateList(useThisTextArray, true);
        foreach (Text t in useThisTextArray)
        {
            if (currentDict.Count > currentEntry)
            {
                string id = currentDict.ElementAt(currentEntry).Key;
                t.gameObject.SetActive(true);
                
                lanroLia_LocationHover locationHover = t.GetComponent<lanroLia_LocationHover>();
                locationHover.enableEditorAttributes(true);
                locationHover.noControls = true;


                locationHover.setRuntimeID(string.Empty);
                locationHover.menuEditorAttributesManager.activateShareAttributes();
                locationHover.menuEditorAttributesForShareTour.initAttributes(editorAttributeSaver, (lanroLia_ShareTour.CloudTourInfo)currentDict.ElementAt(currentEntry).Value);
                locationHover.currentHoverableAttribute = locationHover.menuEditorAttributesForShareTour;

                locationHover.resetLocationHover();
                t.text = id;
                currentEntry++;
            }
            else
            {
                t.gameObject.SetActive(false);
            }
        }

        currentLocationMarker.deactivateCurrentLocationMarker();
        return currentEntry;
    }


    /// <summary>
    /// Entries are looked up by currentEntry.ToString(), so the keys must be "0", "1" and so on. A
    /// missing index makes the indexer throw KeyNotFoundException.
    /// </summary>
    private int createEditorSlideshowType(Dictionary<string, object> currentDict, int currentEntry, Text[] useThisTextArray)
    {
        activateList(useThisTextArray, true);
        foreach (Text t in useThisTextArray)
        {
            if (currentDict.Count > currentEntry)
            {
                t.gameObject.SetActive(true);
                lanroLia_SpotsAttributesStruct attributes = (lanroLia_SpotsAttributesStruct)currentDict[currentEntry.ToString()];

                lanroLia_LocationHover locationHover = t.GetComponent<lanroLia_LocationHover>();

                locationHover.enableEditorAttributes(true);
                locationHover.noControls = true;

                locationHover.setRuntimeID(string.Empty);
                locationHover.menuEditorAttributesManager.activateSlideshowAttributes();
                locationHover.menuEditorAttributesForSlideshow.initAttributes(attributes, editorAttributeSaver);
                locationHover.currentHoverableAttribute = locationHover.menuEditorAttributesForSlideshow;

                locationHover.resetLocationHover();
                // The label is the spot name from the attributes struct, not the dictionary key.
                t.text = attributes.name; //loaded once and must be not used twice //hier sind die Spotnamen!
                currentEntry++;
            }
            else
            {
                t.gameObject.SetActive(false);
            }
        }

        currentLocationMarker.deactivateCurrentLocationMarker();
        return currentEntry;
    }
    /// <summary>
    /// Location rows get hotspot attributes loaded for their id. Category rows have editor
    /// attributes turned off, unlike in the editor location list, where categories stay editable.
    /// </summary>
    private int createEditorHotSpotType(Dictionary<string, object> currentDict, int currentEntry, Text[] useThisTextArray, string emptySpace)
    {
        activateList(useThisTextArray, true);
        foreach (Text t in useThisTextArray)
        {
            if (currentDict.Count > currentEntry)
            {
                t.gameObject.SetActive(true);
                string id = currentDict.ElementAt(currentEntry).Key;

                lanroLia_LocationHover locationHover = t.GetComponent<lanroLia_LocationHover>();
                locationHover.noControls = false;

                if (currentDict[id] == null)
                {
                    locationHover.enableEditorAttributes(true);
                    locationHover.setRuntimeID(xml.getRuntimeIDOfLocationEditor(id), true);
                    locationHover.menuEditorAttributesManager.activateHotspotAttributes();
                    locationHover.menuEditorAttributesForHotspots.initAttributes(editorAttributeSaver.loadHotAttributes(id), editorAttributeSaver);
                    locationHover.currentHoverableAttribute = locationHover.menuEditorAttributesForHotspots;
                    locationHover.isCategory = false;
                    locationHover.id = id;
                }
                else
                {
                    locationHover.setRuntimeID(string.Empty);
                    locationHover.isCategory = true;
                    locationHover.categoryName = id;
                    locationHover.enableEditorAttributes(false);
                }
                locationHover.resetLocationHover();
                t.text = emptySpace + xml.getTitleByID(id);
                currentEntry++;
            }
            else
            {
                t.gameObject.SetActive(false);
            }
        }

        currentLocationMarker.setToCurrentLocation(useThisTextArray);

        return currentEntry;
    }
    /// <summary>
    /// Location rows load their saved attributes. Category rows get a new attributes struct marked
    /// as a category that carries the full category path built from the current path.
    /// </summary>
    private int createEditorLocationType(Dictionary<string, object> currentDict, int currentEntry, Text[] useThisTextArray, string emptySpace)
    {
        activateList(useThisTextArray, true);
        foreach (Text t in useThisTextArray)
        {
            if (currentDict.Count > currentEntry)
            {
                t.gameObject.SetActive(true);
                string id = currentDict.ElementAt(currentEntry).Key;

                lanroLia_LocationHover locationHover = t.GetComponent<lanroLia_LocationHover>();
                locationHover.noControls = false;

                if (currentDict[id] == null)
                {
                    locationHover.enableEditorAttributes(true);
                    locationHover.setRuntimeID(xml.getRuntimeIDOfLocationEditor(id), true);
                    locationHover.menuEditorAttributesManager.activateLocationAttributes();
                    lanroLia_LocationAttributesStruct attributes = editorAttributeSaver.loadLocAttributes(id);
                    locationHover.menuEditorAttributesForLocation.initAttributes(attributes, editorAttributeSaver, this);
                    locationHover.currentHoverableAttribute = locationHover.menuEditorAttributesForLocation;
                    locationHover.isCategory = false;
                    locationHover.id = id;

                }
                else
                {
                    locationHover.setRuntimeID(string.Empty);
                    locationHover.isCategory = true;
                    locationHover.categoryName = id;

                    locationHover.enableEditorAttributes(true);
                    locationHover.menuEditorAttributesManager.activateLocationAttributes();
                    lanroLia_LocationAttributesStruct attributes = new lanroLia_LocationAttributesStruct();
                    attributes.isCategory = true;
                    attributes.categoryName = id;
                    attributes.categoryPath = GetCurrentCategoryPathAsOneString() + id;
                    locationHover.menuEditorAttributesForLocation.initAttributes(attributes, editorAttributeSaver, this);
                    locationHover.currentHoverableAttribute = locationHover.menuEditorAttributesForLocation;

                }
                locationHover.resetLocationHover();
                t.text = emptySpace + xml.getTitleByID(id);
                currentEntry++;
            }
            else
            {
                t.gameObject.SetActive(false);
            }
        }

        currentLocationMarker.setToCurrentLocation(useThisTextArray);

        return currentEntry;
    }
    /// <summary>
    /// Viewer rows have editor attributes off. Location rows use getRuntimeIDOfLocation rather than
    /// the editor variant, and category rows carry only the category name.
    /// </summary>
    private int createLocationType(Dictionary<string, object> currentDict, int currentEntry, Text[] useThisTextArray, string emptySpace)
    {
        activateList(useThisTextArray, true);
        foreach (Text t in useThisTextArray)
        {
            if (currentDict.Count > currentEntry)
            {
                t.gameObject.SetActive(true);
                string id = currentDict.ElementAt(currentEntry).Key;

                lanroLia_LocationHover locationHover = t.GetComponent<lanroLia_LocationHover>();
                //normal
                locationHover.enableEditorAttributes(false);
                locationHover.noControls = false;

                if (currentDict[id] == null)
                {
                    locationHover.isCategory = false;
                    locationHover.id = id;
                    locationHover.setRuntimeID(xml.getRuntimeIDOfLocation(id));
                }
                else
                {
                    locationHover.setRuntimeID(string.Empty);
                    locationHover.isCategory = true;
                    locationHover.categoryName = id;
                    
                }
                locationHover.resetLocationHover();
                t.text = emptySpace + xml.getTitleByID(id);
                currentEntry++;
            }
            else
            {
                t.gameObject.SetActive(false);
            }
        }

        currentLocationMarker.setToCurrentLocation(useThisTextArray);

        return currentEntry;
    }

    /// <summary>
    /// Returns the visible row array. After each finished scroll this is the other of the two
    /// arrays.
    /// </summary>
    public UnityEngine.UI.Text[] getCurrentTextEntries()
    {
        return currentText;
    }

    public void reactivateColiderOfLocationHover()
    {
    }
    /// <summary>
    /// reactivate each object after the scroll action is done, !cong workaround has to be done!
    /// </summary>
    private IEnumerator reactivateColliderOfLocationHover(Collider locationHoverCollider)
    {
        // Waits half a second before enabling the collider again.
        yield return new WaitForSeconds(0.5f);
        locationHoverCollider.enabled = true;
    }

    /// <summary>
    /// Moves two RectTransforms from their start to their end positions over
    /// scrollDurationInSeconds, shaped by scrollAnimation. In cardboard mode the outgoing rows fade
    /// out and the incoming rows fade in. At the end it swaps the row sets, refreshes the buttons,
    /// releases isScrolling and hides the row set that is now off screen.
    /// </summary>
    private IEnumerator scrollFromPosToNewPos(RectTransform movingObject1, Vector3 object1Pos1, Vector3 object1pos2, RectTransform movingObject2, Vector3 object2pos1, Vector3 object2pos2, float speed)
    {
        //arange remote objects
        movingObject1.anchoredPosition3D = object1Pos1;
        // Both objects are placed at their start positions before the first frame, so the
        // animation always starts from the given positions.
        movingObject2.anchoredPosition3D = object2pos1;
        //Preload Texts
        UnityEngine.UI.Text[] moveTexts1 = movingObject1.GetComponentsInChildren<UnityEngine.UI.Text>();
        UnityEngine.UI.Text[] moveTexts2 = movingObject2.GetComponentsInChildren<UnityEngine.UI.Text>();
        

        //Deactivate Marker before Hiding
        foreach(UnityEngine.UI.Text t in originalTexts1)
        {
            // Called on every row of both sets before the move starts.
            t.GetComponent<lanroLia_LocationHover>().initGlobalMenuUI();
           
        }
        foreach (UnityEngine.UI.Text t in originalTexts2)
        {
            t.GetComponent<lanroLia_LocationHover>().initGlobalMenuUI();
        }
        //temporär überschreiben mit Variabeln damit die funktion comprehensible bleibt

        Vector3 movingObject1Position = movingObject1.anchoredPosition3D;
        // These equal the start positions just assigned and serve as fixed Lerp origins.
        Vector3 movingObject2Position = movingObject2.anchoredPosition3D;

        // The incoming rows and the marker start fully transparent in cardboard mode.
        if (isCardboard)
        {
            foreach(UnityEngine.UI.Text t in moveTexts2)
            {
                Color c = t.color;
                c.a = 0;
                t.color = c;
            }
            Color marker = currentLocationMarkerImage.color;
            marker.a = 0;
            currentLocationMarkerImage.color = marker;
        }
        // Progress goes from 0 toward 1 in frame-time steps, and the loop ends once progress
        // passes 1.
        for (float percentage = 0; percentage <= 1; percentage += Time.deltaTime / scrollDurationInSeconds)
        {
            // Set on every frame, so setting IsScrolling from outside during the animation does
            // not release it.
            isScrolling = true;

            // The curve turns linear progress into eased progress. Vector3.Lerp clamps its
            // parameter to 0..1, so curve values outside that range do not overshoot.
            float smoothValue = scrollAnimation.Evaluate(percentage);

            movingObject1.anchoredPosition3D = Vector3.Lerp(movingObject1Position, object1pos2, smoothValue);
            movingObject2.anchoredPosition3D = Vector3.Lerp(movingObject2Position, object2pos2, smoothValue);

            if (isCardboard)
            {

                foreach (UnityEngine.UI.Text t in moveTexts2)
                {
                    // Incoming alpha stays at 0 until the eased value reaches 0.5, then follows
                    // it. The text jumps to half opacity at the midpoint and reaches full opacity
                    // at 1.
                    if (smoothValue >= 0.5f)
                    {
                        float tmpVal = smoothValue;
                        Debug.Log("Fading in text: " + tmpVal);
                        if(tmpVal >= 1)
                        {
                            tmpVal = 1;
                        }
                        
                        Color c = t.color;
                        c.a = tmpVal;
                        t.color = c;
                        
                    }

                }
                foreach (UnityEngine.UI.Text t in moveTexts1)
                {
                    // Outgoing alpha is 1 - 2 * eased value, floored at 0. For example, 0.25 gives
                    // 0.5 and 0.5 or more gives 0.
                    float tmpVal = 1 - (smoothValue*2); 
                    if(tmpVal <= 0)
                    {
                        tmpVal = 0;
                    }
                    Color c = t.color;
                    c.a = tmpVal;
                    t.color = c;
                }
            }
            // Waits one frame between steps.
            yield return 0;
        }
        // After the loop, the outgoing rows are set fully transparent and the marker fully opaque.
        if (isCardboard)
        {
            foreach (UnityEngine.UI.Text t in moveTexts1)
            {
                Color c = t.color;
                c.a = 0;
                t.color = c;
            }
            Color marker2 = currentLocationMarkerImage.color;
            marker2.a = 1;
            currentLocationMarkerImage.color = marker2;
        }
        //exchange remote with current objects
        swapCurrentAndNextTextPrefabs();
        // Runs after the swap, so the checks see the new page state.
        checkIfScrollButtonsAreNeeded();
        checkIfCategoryBackButtonIsNeeded();
        // Released only after the swap, so a new request cannot fill a set that is still moving.
        isScrolling = false;
        // After the swap, nextText is the set that just left the screen, so hiding it leaves only
        // the visible page active.
        activateList(nextText, false);
    }

    /// <summary>
    /// Cubic ease 3t² - 2t³ with t clamped to 0..1. For example, from 0 to 10 with t = 0.25 gives
    /// 10 * 0.15625 = 1.5625.
    /// </summary>
    public float SmoothStep(float from, float to, float t)
    {
        t = Mathf.Clamp01(t);
        t = -2.0F * t * t * t + 3.0F * t * t;
        return to * t + from * (1.0F - t);
    }

    /// <summary>
    /// Swaps the currently displaed list with the new Texts.
    /// Most time needed if device has only a few registers
    /// </summary>
    public void swapCurrentAndNextTextPrefabs()
    {
        //swap parents
        RectTransform tmpParent = currentTextParent;
        // The parents and the row arrays are swapped in the same call, so each array stays paired
        // with its own parent.
        currentTextParent = nextTextParent;
        nextTextParent = tmpParent;

        //swap texts
        UnityEngine.UI.Text[] tmpStorage = currentText;
        currentText = nextText;
        nextText = tmpStorage;

    }


    /// <summary>
    /// Start the coroutine for scrolling vertical down
    /// </summary>
    private void scrollVerticalDown()
    {
        // The current rows move up to the top hide position while the next rows come up from the
        // bottom.
        StartCoroutine(scrollFromPosToNewPos(currentTextParent, showPosition, hidePositionTop, nextTextParent, hidePositionBottom, showPosition, 1400.0f));
    }
    /// <summary>
    /// Start the coroutine for scrolling vertical up
    /// </summary>
    private void scrollVerticalUp()
    {
        // The current rows move down to the bottom hide position while the next rows come down
        // from the top.
        StartCoroutine(scrollFromPosToNewPos(currentTextParent, showPosition, hidePositionBottom, nextTextParent, hidePositionTop, showPosition, 1400.0f));
    }

    /// <summary>
    /// Change the current ShowList To the next vertical ShowList
    /// </summary>
    public void nextVerticalPage()
    {
        // Reloads the same source that scrollHorizontalToListType would use for the current type,
        // advances the page and scrolls the filled next set up into view. Nothing here limits the
        // page; on the last page checkIfScrollButtonsAreNeeded hides the down button.
        if (!isScrolling)
        {
            // This first lookup is replaced in every branch below.
            Dictionary<string, System.Object> currentDict = getCategoryDictionary(CurrentCategoryPath);

            if (currentTypeOfList == TypeOfList.editorSlideshowList)
            {
                currentDict = editorAttributeSaver.loadAllCurrentSpotsDictonary(lanroLia_SceneManager.currentId);
                foreach (var a in currentDict)
                {
                    Debug.Log("Spot Gefunden: " + ((lanroLia_SpotsAttributesStruct)a.Value).name);
                }

            }
            else if (currentTypeOfList == TypeOfList.editorSettingsList)
            {
                currentDict = editorAttributeSaver.loadAllSettingsAttributes();
            }
            else if (currentTypeOfList == TypeOfList.shareTourList)
            {
                currentDict = editorAttributeSaver.getAllPossibleToursFromServer();
            }
            else if (filterHotspots && currentTypeOfList == TypeOfList.editorHotSpotList)
            {
                currentDict = xml.getLocationListWithHotspotConnection(scene.getCurrentLocationId());
            }
            else
            {
                currentDict = getCategoryDictionary(CurrentCategoryPath);
            }
            // Recounted because the source may have changed since the page was opened.
            calculateNumberOfPages(currentDict.Count);


            currentVerticalPage++;

            // The first entry is the new page times pageEntriesCount, so moving from page 0 to 1
            // starts at entry 9.
            createNextColumnOrRow(currentDict, currentVerticalPage * pageEntriesCount, nextText);

            scrollVerticalDown();
        }
    }

    /// <summary>
    /// Change the current ShowList To the former one
    /// </summary>
    public void lastVerticalPage()
    {
        // Mirror of nextVerticalPage: reloads the source, goes back one page and scrolls the
        // previous entries down into view. The up button is hidden on page 0.
        if (!isScrolling)
        {
            Dictionary<string, System.Object> currentDict = getCategoryDictionary(CurrentCategoryPath);
            if (currentTypeOfList == TypeOfList.editorSlideshowList)
            {
                currentDict = editorAttributeSaver.loadAllCurrentSpotsDictonary(lanroLia_SceneManager.currentId);
                foreach (var a in currentDict)
                {
                    Debug.Log("Spot Gefunden: " + ((lanroLia_SpotsAttributesStruct)a.Value).name);
                }
            }
            else if (currentTypeOfList == TypeOfList.editorSettingsList)
            {
                currentDict = editorAttributeSaver.loadAllSettingsAttributes();
            }
            else if (currentTypeOfList == TypeOfList.shareTourList)
            {
                currentDict = editorAttributeSaver.getAllPossibleToursFromServer();
            }
            else if (filterHotspots && currentTypeOfList == TypeOfList.editorHotSpotList)
            {
                currentDict = xml.getLocationListWithHotspotConnection(scene.getCurrentLocationId());
            }
            else
            {
                currentDict = getCategoryDictionary(CurrentCategoryPath);
            }
            calculateNumberOfPages(currentDict.Count);

            currentVerticalPage--;
            // For example, moving from page 2 to 1 fills the next set from entry 9.
            createNextColumnOrRow(currentDict, currentVerticalPage * pageEntriesCount, nextText);
            scrollVerticalUp();
        }
    }

    /// <summary>
    /// Start the coroutine for scrolling horizontal right 
    /// </summary>
    private void scrollHorizontalRight()
    {
        StartCoroutine(scrollFromPosToNewPos(currentTextParent, showPosition, hidePositionLeft, nextTextParent, hidePositionRight, showPosition, 1800.0f));
    }
    /// <summary>
    /// Start the coroutine for scrolling horizontal left
    /// </summary>
    private void scrollHorizontalLeft()
    {
        StartCoroutine(scrollFromPosToNewPos(currentTextParent, showPosition, hidePositionRight, nextTextParent, hidePositionLeft, showPosition, 1800.0f));
    }


    /// <summary>
    /// Change the current ShowList To the next horizontal ShowList
    /// </summary>
    /// <param name="choosenCategory"></param>
    public void nextHorizontalPage(string choosenCategory)
    {
        // Enters a category and slides the new level in from the right, starting at page 0. An
        // empty name adds nothing and redraws the same level. The rows always come from the
        // category tree, whatever the list type.
        if (!isScrolling)
        {
            currentVerticalPage = 0;
            Debug.Log("Choosen category: " + choosenCategory);
            if (choosenCategory != string.Empty)
            {
                CurrentCategoryPath.Add(choosenCategory);
            }
            Dictionary<string, System.Object> currentDict = getCategoryDictionary(CurrentCategoryPath);
            calculateNumberOfPages(currentDict.Count);
            createNextColumnOrRow(currentDict, 0, nextText);

            scrollHorizontalRight();
        }
    }

    /// <summary>
    /// Change the current ShowList To the last horizontal ShowList
    /// </summary>
    public void lastHorizontalPage()
    {

        //curVertPage gets overwritten by runtime
        if (!isScrolling && CurrentCategoryPath.Count > 0)
        {
            currentVerticalPage = 0;
            Debug.Log("CurrentVerticalPage: " + currentVerticalPage);
            // Removes the last path element, so the dictionary lookup below returns the parent
            // level.
            CurrentCategoryPath.RemoveAt(CurrentCategoryPath.Count - 1);
            Dictionary<string, System.Object> currentDict = getCategoryDictionary(CurrentCategoryPath);
            calculateNumberOfPages(currentDict.Count);
            createNextColumnOrRow(currentDict, currentVerticalPage * pageEntriesCount, nextText);
            scrollHorizontalLeft();
        }
    }

    //species structure(dictionary) which includes the current XML with all location entries or loacttion categroies.
    private Dictionary<string, System.Object> getCategoryDictionary(List<string> path)
    {

        // Starts at the ordered root and indexes one level per path element, so ["A","B"] yields
        // root["A"]["B"]. The ContainsKey check only logs. An absent key makes the indexer throw
        // KeyNotFoundException, and every element must name a category whose value is a nested
        // dictionary.
        Dictionary<string, System.Object> currentX = xml.getAllOrderedCategoryEntries();
        for (int i = 0; i < path.Count; i++)
        {
            if (currentX.ContainsKey(path[i]))
            {
                Debug.Log("Keyfound");
            }
            currentX = (Dictionary<string, System.Object>)currentX[path[i]];
        }
        return currentX;
    }

    //funktioniert
    private void calculateNumberOfPages(int numberOfEntries)
    {
        // Ceiling division: 20 / 9 ≈ 2.22 gives 3 pages, 18 entries give exactly 2, and 0 entries
        // give 0.
        float numberOfPages = (float)numberOfEntries / (float)pageEntriesCount;
        int tmp = (int)numberOfPages;
        if (numberOfPages % 1 != 0)
        {
            tmp++;
        }
        numberOfVerticalPages = tmp;
    }

    private int getOrderOfListType(TypeOfList currentType)
    {
        // This order decides the horizontal scroll direction and the highlight index. Every type
        // not listed here, including locationList, dropLocationList and shareTourList, maps to 4.
        switch (currentType)
        {
            case TypeOfList.editorLocationlist:
                return 0;
            case TypeOfList.editorHotSpotList:
                return 1;
            case TypeOfList.editorSlideshowList:
                return 2;
            case TypeOfList.editorSettingsList:
                return 3;
            default:
                return 4;
        }
    }

    /// <summary>
    /// InLastCategory makes showFirstPage rebuild the category path from the current location, and
    /// AlwaysInRoot does not.
    /// </summary>
    public enum MenuOpeningMode
    {
        AlwaysInRoot, InLastCategory
    }
    /// <summary>
    /// Used to create another prefab with an other scrollview.
    /// </summary>
    public enum TypeOfList
    {
        /// <summary>
        /// locationList is the viewer list. Every other value counts as editor mode for
        /// isEditorMode.
        /// </summary>
        locationList,
        editorLocationlist,
        editorHotSpotList,
        editorSlideshowList,
        editorSettingsList,
        dropLocationList,
        shareTourList
    }
}
