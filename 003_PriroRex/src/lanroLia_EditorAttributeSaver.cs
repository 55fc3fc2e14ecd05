/*
 * Routes editor menu requests to the tour XML store, the share-tour service and the scene and menu
 * managers. Load methods build attribute objects for the menus from the XML, the static info-notes
 * dictionary and the panorama-video check. Setters forward each change, and when the XML call
 * returns true they refresh the menu, respawn hotspots or reveal the restart button. New POIs,
 * lens flares and hotspot connections are placed using the camera rotation of the editor found at
 * Start. Sync and license transitions fade a panel first and run the follow-up one second later
 * through Invoke.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;



/// <summary>
/// Bridge between the editor menus and the tour XML. Menu widgets call here, and each call forwards
/// to lanroLia_XML and then refreshes the menu or scene where needed.
/// </summary>
public class lanroLia_EditorAttributeSaver : MonoBehaviour
{
    public lanroLia_XML xml;
    public lanroLia_SceneManager sceneManager;
    public lanroLia_MenuManager menuManager;
    public lanroLia_ShareTour shareTour;
    private LANROLIA_Editor editor;
	/// <summary>
	/// Revealed by activateRestartNecessary when a settings change reports true; this class only
	/// ever sets it active.
	/// </summary>
	public GameObject restartnecessaryButton;
    public lanroLia_PanelControl panelControlOfLicense;
    public lanroLia_PanelControl panelControlOfLocationMenu;



    private void Activate()
    {
    }
    /// <summary>
    /// Fades the location menu out, then opens the license panel one second later. Invoke finds
    /// fadeInLicense by its string name, so renaming that method stops the panel from appearing.
    /// </summary>
    public void startLicense()
    {
        panelControlOfLocationMenu.fadeOut(false,false);
        Invoke("fadeInLicense", 1);
    }
    void fadeInLicense()
    {
        panelControlOfLicense.fadeIn();

    }

    // Use this for initialization
    void Start()
    {
        // Resolved once at Start. Methods that read editor will throw if they are called before
        // Start runs or when no LANROLIA_Editor exists in the scene.
        editor = FindObjectOfType<LANROLIA_Editor>();
	}

	// Update is called once per frame
	void Update () {
		
	}

	private void activateRestartNecessary() {
        Debug.Log("Something activated restart necessary");
		restartnecessaryButton.SetActive (true);
	}

    /// <summary>
    /// Returns an attribute object with only the id filled in; every other field keeps its default
    /// value.
    /// </summary>
    public lanroLia_DropLocationAttributesStruct loadDopLocAttributes(string id)
    {
        lanroLia_DropLocationAttributesStruct dropLocAtts = new lanroLia_DropLocationAttributesStruct();
        dropLocAtts.id = id;
        return dropLocAtts;
    }

    /// <summary>
    /// Leaves editor mode and fades the menu first; the XML sync runs one second later through
    /// Invoke, which looks up the sync method by name.
    /// </summary>
    public void syncProject()
    {
        menuManager.fadeOut();
        editor.CurrentEditorMode = false;
        Invoke("sync", 1);
    }

    void sync()
    {
        xml.syncProject();
    }

    public void shareSpecificTour(string currentName)
    {
        shareTour.ShareTour(currentName, lanroLia_ShareTour.shareType.cloud);
    }

    public void deleteSpecificTour(string currentName)
    {
        shareTour.DeleteTour(currentName);
        menuManager.fadeOut();
    }

    /// <summary>
    /// When IsValidTourName rejects the name, "_1" is appended and that result is shared; for
    /// example a rejected "Tour" goes out as "Tour_1".
    /// </summary>
    public void createNewTour(string currentName, lanroLia_ShareTour.shareType shareType)
    {
        if (!lanroLia_HelperMethods.IsValidTourName(currentName))
        {
            currentName += "_1";
        }
        shareTour.ShareTour(currentName, shareType);
        menuManager.fadeOut();
    }

    //L O A D 

    public lanroLia_LocationAttributesStruct loadLocAttributes(string id)
    {
        // Combines three sources: location info and hotspot list from the XML, the panorama-video
        // check on the tour data folder, and the static info-notes dictionary.
        lanroLia_LocationAttributesStruct locAtts = new lanroLia_LocationAttributesStruct() ;
        lanroLia_LocationInfo locInfo = xml.loadLocationInfo(id);
        locAtts.name = locInfo.name;
        locAtts.videoControls = locInfo.showVideoControls;
        List<lanroLia_HotSpotInfo> spotList = xml.loadHotspots(id);
        locAtts.isVideoPanorama = PriroRex.MiteTraTourGenerator.Instance.isPanoramaVideo(lanroLia_SceneManager.DataFilePath + "/" + lanroLia_SceneManager.DataTourPath + "/", id);
        // The headline switch follows the note's enabled flag; a location without a note shows no
        // headline.
        if (lanroLia_XML.infoNotesDictionary.ContainsKey(id))
        {
            if (lanroLia_XML.infoNotesDictionary[id].isEnabled)
            {
                locAtts.showHeadline = true;
            }
            else
            {
                locAtts.showHeadline = false;
            }
        }
        else
        {
            locAtts.showHeadline = false;
        }
        
        // A note's content holds headline and subheadline joined by an underscore: "Hall_Ground
        // floor" gives headline "Hall" and subheadline "Ground floor". Only the first two parts
        // are used, so "a_b_c" drops "c"; without an underscore the whole text is the headline.
        // With no note at all both stay null.
        if (lanroLia_XML.infoNotesDictionary.ContainsKey(id))
        {
            if (lanroLia_XML.infoNotesDictionary[id].content.Contains("_"))
            {
                locAtts.headline = lanroLia_XML.infoNotesDictionary[id].content.Split('_')[0];
                locAtts.subheadline = lanroLia_XML.infoNotesDictionary[id].content.Split('_')[1];
            }
            else
            {
                locAtts.headline = lanroLia_XML.infoNotesDictionary[id].content;
                locAtts.subheadline = string.Empty;
            }
        }
        locAtts.lensFlaire = false;
        locAtts.selfLocID = id;

        // Lens flare counts as on if any hotspot is a 3D effect of type lensFlare.
        foreach (var spot in spotList)
        {
            if (spot.type.Equals("effect3D") && spot.type3D.Equals("lensFlare"))
            {
                locAtts.lensFlaire = true;
            }
        }
           return locAtts;

    }
 

	/// <summary>
	/// Lists cloud tours keyed by display name, prefixing "↯ " to tours that are not viable; a null
	/// result gives an empty dictionary. Dictionary.Add throws if two tours produce the same key.
	/// </summary>
	public Dictionary<string,object> getAllPossibleToursFromServer(){
		Dictionary<string,object> tourListDictonary = new Dictionary<string,object> ();
        lanroLia_ShareTour.CloudTourInfo[] results = lanroLia_ShareTour.GetLatestTourListFromCloud();
        if (results != null)
        {
            foreach (lanroLia_ShareTour.CloudTourInfo info in results)
            {
                tourListDictonary.Add((info.IsTourViable ? string.Empty : "↯ ") + info.Name, info);
            }
        }
        return tourListDictonary;
	}

    /// <summary>
    /// Finishes only after the shared ShareTour instance's refresh coroutine finishes, so callers
    /// must start it as a coroutine or yield on it.
    /// </summary>
    public IEnumerator RefreshToursFromCloud()
    {
        yield return StartCoroutine(lanroLia_ShareTour.Instance.RefreshTourInfosFromCloud(null));
    }

	public bool checkIfICanConnectToTours(){
		return shareTour.checkIfIcanConnectToTheList ();
	}

	public void createOrDeleteWelcomeText(bool active, string id, string content){
		xml.createOrDeleteWelcomeText (active, id, content);

		}
		
	public Dictionary<string,object> loadAllSettingsAttributes(){
		return xml.getAllSettingsAttributesForMenu();
		}

	/// <summary>
	/// A true result from the XML store reveals the restart button; changeShowWelcomeText and
	/// changePictureTime follow the same rule.
	/// </summary>
	public void setSettingAttribute(string category, string name, string value){
		if (xml.setSettingsNode (category, name, value)) {
			activateRestartNecessary ();
		}
		}

		/// <summary>
		/// Describes the hotspot in the current location that links to location id. If several
		/// spots link there, the last one in the list decides isTourButton; if none does, it is
		/// false.
		/// </summary>
		public lanroLia_HotspotsAttrbutesStruct loadHotAttributes(string id){
		lanroLia_HotspotsAttrbutesStruct hotAtts = new lanroLia_HotspotsAttrbutesStruct ();
		hotAtts.selfID = id;
		hotAtts.currentLocID = sceneManager.getCurrentLocationId ();

		List<lanroLia_HotSpotInfo> hotSpotList = xml.loadHotspots(hotAtts.currentLocID);
		lanroLia_HotSpotInfo hotSpot = null;
            if (hotSpotList == null)
            {
                Debug.LogError("WTF");
            }
		foreach (var sHot in hotSpotList) {
			if (sHot.newLocation == id) {

				hotSpot = sHot;
			}
		}
		if (hotSpot != null) {
			
			hotAtts.isTourButton = hotSpot.tourSpot;
		} else {
			
			hotAtts.isTourButton = false;
		}
		hotAtts.isTimerDependend = false;
		

		hotAtts.hotSpotsLinkType = xml.loadHotSpotLinkTyp (id, hotAtts.currentLocID);

		// Maps the stored visibility text to the menu code: visible 1, hidden 0, onHoverOnly 2.
		// Any other text leaves the field at its default 0.
		string visiType = xml.getVisbilityTypeOfHotspot (hotAtts.currentLocID, hotAtts.selfID);
		if (visiType.Equals ("visible")) {
			hotAtts.visibilityType = 1;
		} else if (visiType.Equals ("hidden")) {
			hotAtts.visibilityType = 0;
		} else if (visiType.Equals ("onHoverOnly")) {
			hotAtts.visibilityType = 2;
		}
			
		hotAtts.hotSpotName = xml.getHotspotname (hotAtts.currentLocID, hotAtts.selfID);
		hotAtts.locationNameOfSelfID = xml.getTitleByID (hotAtts.selfID);
	
		return hotAtts;
		}


	/// <summary>
	/// Collects a location's editable spots for the menu, keyed "0", "1", ... in list order. Only
	/// POI, slideshow and audio spots are included, and background music, when set, comes last. For
	/// example spots [POI, effect3D, audio] plus background music give 0 POI, 1 audio, 2 background
	/// sound.
	/// </summary>
	public Dictionary<string, object> loadAllCurrentSpotsDictonary(string id){
		Dictionary<string, object> dict = new Dictionary <string, object>();
		int counter = 0;
		
		List<lanroLia_HotSpotInfo> spotList = xml.loadHotspots(id);
		lanroLia_LocationInfo locInfo = xml.loadLocationInfo(id);
		foreach (var hot in spotList) {
			
			if (hot.type.Equals("POI")) {
				lanroLia_SpotsAttributesStruct spotsAtt = new lanroLia_SpotsAttributesStruct ();
				spotsAtt.typeOfSpot = lanroLia_SpotsAttributesStruct.TypeOfSpot.infoSpot;
				// Visibility starts at 1 (visible) and is overridden to 0 for Hidden or 2 for
				// OnHover.
				spotsAtt.visibilityType = 1;
					if (hot.visiblity == IconVisiblity.Hidden) {
						spotsAtt.visibilityType = 0;
					}
					if (hot.visiblity == IconVisiblity.OnHover) {
						spotsAtt.visibilityType = 2;
					}
				spotsAtt.locationId = id;
				spotsAtt.hotspotIndex = hot.hotSpotIndex;
				spotsAtt.name = hot.headline;
				spotsAtt.subheadline = hot.subheadline;
				spotsAtt.isTimerDependend = hot.temporaryHotspot;
				spotsAtt.time1 = hot.startTime;
				spotsAtt.time2 = hot.endTime;
				dict.Add (counter.ToString (), spotsAtt);
				counter++;
			}
			else if (hot.type.Equals("slideshow")) {
				lanroLia_SpotsAttributesStruct spotsAtt = new lanroLia_SpotsAttributesStruct ();
				spotsAtt.typeOfSpot = lanroLia_SpotsAttributesStruct.TypeOfSpot.slideshow;
				spotsAtt.locationId = id;
				spotsAtt.hotspotIndex = hot.hotSpotIndex;
				spotsAtt.name = hot.editorTextName;
				spotsAtt.visibilityType = 1;
					if (hot.visiblity == IconVisiblity.Hidden) {
						spotsAtt.visibilityType = 0;
					}
					if (hot.visiblity == IconVisiblity.OnHover) {
						spotsAtt.visibilityType = 2;
					}
				// For slideshows, showVideoControls carries the automatic-slideshow flag. The cast
				// assumes a "slideshow" type is always a lanroLia_HotSpotInfoSlideshow.
				spotsAtt.showVideoControls = ((lanroLia_HotSpotInfoSlideshow)hot).automaticSlideshow;
				spotsAtt.isTimerDependend = hot.temporaryHotspot;
				spotsAtt.time1 = hot.startTime;
				spotsAtt.time2 = hot.endTime;
				dict.Add (counter.ToString (), spotsAtt);
				counter++;
			}else if (hot.type.Equals("audio")) {
				// Audio entries carry the sound path as name and the volume; visibility and timer
				// fields stay at their defaults.
				lanroLia_SpotsAttributesStruct spotsAtt = new lanroLia_SpotsAttributesStruct ();
				spotsAtt.locationId = id;
				spotsAtt.hotspotIndex = hot.hotSpotIndex;
				spotsAtt.typeOfSpot = lanroLia_SpotsAttributesStruct.TypeOfSpot.sound3D;
					lanroLia_HotSpotInfoSound soundSpot = (lanroLia_HotSpotInfoSound)hot;
				spotsAtt.name = soundSpot.soundPath;
				spotsAtt.volume = soundSpot.volume;
				dict.Add (counter.ToString (), spotsAtt);
				counter++;
			}
		}
		// Background music comes from the location info, not the hotspot list, so it gets no
		// hotspot index and is flagged isBackgroundSound instead.
		if (locInfo.backgroundMusic.Length > 0)
		{
			lanroLia_SpotsAttributesStruct spotsAtt = new lanroLia_SpotsAttributesStruct();
			spotsAtt.locationId = id;
			spotsAtt.typeOfSpot = lanroLia_SpotsAttributesStruct.TypeOfSpot.sound3D;
			spotsAtt.isBackgroundSound = true;
            spotsAtt.name = locInfo.backgroundMusic;
			spotsAtt.volume = locInfo.volume;
			dict.Add (counter.ToString(), spotsAtt);
			counter++;
		}
		return dict;
		}




	/// <summary>
	/// The menu is rebuilt only when the XML store reports that the rename succeeded.
	/// </summary>
	public void changeHotspotName(string currentID, string loadID, string newName){
		if (xml.changeHotspotname (currentID, loadID, newName)) {
			menuManager.updateMenu (true);
				
		}
	}

	/// <summary>
	/// On a successful write the scene's hotspots are respawned and the panorama is faded out.
	/// </summary>
	public void setVolumeOfSound(string id, int hotspotIndex, float volume){
		if (xml.setVolumeOfSound (id, hotspotIndex, volume)) {
			sceneManager.respawnHotspots ();
			sceneManager.fadePanoOut();
		}
	}


    public void setVolumeOfBackgroundSound(string id, float volume)
    {
        if (xml.setVolumeOfBackgroundSound(id, volume))
        {
            sceneManager.respawnHotspots();
            sceneManager.fadePanoOut();
        }
    }

	public void setSlideControls(string id, int hotspotIndex, bool showControls){
		xml.setPlayPauseEnabledOfSlideshow (id, hotspotIndex, showControls);
	}

	public void setNameOfSlideshow(string id, int hotspotIndex, string newName){
		xml.setSlideshowName (id, hotspotIndex, newName);
	}
	public void setHeadlineAndSubheadlineOfPOI(string id, int hotspotIndex, string headline, string subheadline){
		xml.setHeadlineAndSubheadlineOfPOI (id, hotspotIndex, headline, subheadline);
	}
		
	public void changeShowWelcomeText(string newSetting){
        if (xml.changeShowWelcomeText (newSetting)) {
			activateRestartNecessary ();
		}
	}

	public void changePictureTime(string newSetting){
        if (xml.changePictureTime (newSetting)) {
			activateRestartNecessary ();
		}
	}


	public void createCategoryWithLocation(string categoryName, string locID){
		xml.createCategoryWithLocation (categoryName, locID);
	}

	public void createCategoryWithCategory(string categoryPath, string newName, string currentCategoryName){
		xml.createCategoryWithCategory (categoryPath, newName, currentCategoryName);
	}
	public void putLocationAfterAnother(string fromID, string toAfterID){
		xml.putLocationAfterAnother (fromID, toAfterID);
	} 

	public void putLocationAfterAnotherCategory(string fromID, string categoryPath){
		xml.putLocationAfterAnotherCategory (fromID, categoryPath);
    }

	public void putCategoryAfterAnotherCategory(string fromCategoryPath, string toCategoryPath, string currentCategoryName){
		xml.putCategoryAfterCategory (fromCategoryPath, toCategoryPath, currentCategoryName);

    }

	public void putCategoryAfterAnotherLocation(string fromCategoryPath, string toAfterID, string currentCategoryName){
		xml.putCategoryAfterLocation (fromCategoryPath, toAfterID, currentCategoryName);

    }

	public void deletePOI(string id, int hotspotIndex){
		xml.deletePOI (id, hotspotIndex);
		menuManager.updateMenu ();
	}

	/// <summary>
	/// Places the POI where the camera looks: yaw is negated and both angles are passed as strings,
	/// e.g. a rotation of (10, 90, 0) is stored as "-90" and "10".
	/// </summary>
	public void addPOI(string headline, string subheadline){
		Vector3 currentRotation = editor.CameraRotation;
		xml.addPOI(sceneManager.getCurrentLocationId(),headline,subheadline,(-currentRotation.y)+string.Empty,currentRotation.x+string.Empty);
		menuManager.updateMenu ();
	}

	/// <summary>
	/// Inverse of the visibility code used in loadHotAttributes: 1 visible, 0 hidden, 2
	/// onHoverOnly; any other number sends an empty string.
	/// </summary>
	public void setVisiblityTypOfSLideshow(string id, int hotspotIndex, int visibilty){
		string vis = string.Empty;
		if (visibilty == 1) {
			vis = "visible";
		} else if (visibilty == 0) {
			vis = "hidden";
		} else if (visibilty == 2) {
			vis = "onHoverOnly";
		}
		xml.setVisibilityOfSlideshow (id, hotspotIndex, vis);
	}

	public void setIsTourButton(string currentID,string loadID, bool active){
		
		
		if (xml.changeIfTOurHotspot (currentID, loadID, active)) {
			menuManager.updateMenu (true);
		}
	}

	/// <summary>
	/// Places the flare with the same negated yaw and pitch of the current camera as addPOI.
	/// </summary>
	public void changeLensFlareAttribute(string id, bool active){
		Vector3 currentRotation = editor.CameraRotation;
		xml.createOrDeleteLensFlare (id, active, -currentRotation.y, currentRotation.x);
	}

	public void setShowVideoControls(string id, bool active){

	xml.setShowVideoControls (id, active);
	}

	/// <summary>
	/// A new connection is placed at the current camera direction; the menu is rebuilt only when
	/// the XML call returns true.
	/// </summary>
	public void createOrDeleteHotspotConnection (string selfID, string currentID, int visibilityType){
		Vector3 currentRotation = editor.CameraRotation;
			if(xml.createOrDeleteHotspotConnection(selfID, currentID, visibilityType, -currentRotation.y, currentRotation.x)){
			menuManager.updateMenu (true);
		}
	}
		
	public void setVisibilityTypeOfPossibleHotsspots(string selfID, string currentID, int visibility){
		

		xml.setVisbilityTypeOfHotspot (currentID, selfID, visibility);
	}

	public void setLocationName(string locID, string newLocationName){
		xml.setLocationName(locID, newLocationName);
	
	}

	/// <summary>
	/// Unlike setLocationName, a category rename always rebuilds the menu afterwards.
	/// </summary>
	public void setCategoryName(string oldCategoryName, string newCategoryName){
		xml.setCategoryName (oldCategoryName, newCategoryName);
		menuManager.updateMenu (true);
	}


}
