/*
 * Runs a panel that shows a slideshow. Loading scales and shows the info panel, then hands the
 * content to the slideshow manager. Closing turns off autoplay, removes any imported model, stops
 * the movie player, resets the time slider, notifies network sync and informs the button that
 * opened the slideshow. The panel control passes itself in through customStart; Update reads it,
 * so customStart must run before the first Update. lastHSI holds the open hotspot index from
 * OpenedSlideshow to customFadeOut, so change and close notifications carry it.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Serialization;

public class lanroLia_PanelControlSlideshowCustomizer : lanroLia_iPanoControlCustomizer {

    /// <summary>
    /// Read-only view of lastHSI, which is -1 while no hotspot has been reported as opened.
    /// </summary>
    public int LastHotSpotIndex => lastHSI;

    private int lastHSI = -1;
    public GameObject infoPanel;
    public lanroLia_SlideshowManager SlideManager;
    public GameObject disableWhenHidden;
    private lanroLia_SceneManager pano;
    /// <summary>
    /// Base local scale for both panels; a scale argument of 2 makes infoPanel46 0.002 on each
    /// axis.
    /// </summary>
    Vector3 standardSize = new Vector3(0.001f, 0.001f, 0.001f);
    public Vector3 lastSafePosition;
    private lanroLia_PanelControl pc;
    public lanroLia_MovieManager player;
    public GameObject infoPanel46;
    public GameObject btnPlauPause;
    public lanroLia_EditFunction editFunction;
    public UnityEngine.UI.Button[] disableIfForced;
    public GameObject completeButtonPlayPause;
    public GameObject closeButton;
    /// <summary>
    /// Set true by loadSlideshow and false by customFadeOut; loadSlideshowLocal leaves it
    /// unchanged.
    /// </summary>
    public bool isUsed;
    /// <summary>
    /// Returned by allowFadeOut. loadSlideshow copies it from its argument, and loadSlideshowLocal
    /// forces it to true.
    /// </summary>
    public bool closable = true;
    
    void Start() {
        // The slideshow manager is taken from infoPanel's children, which replaces any value
        // assigned in the inspector.
        SlideManager = infoPanel.GetComponentInChildren<lanroLia_SlideshowManager>();
        pano = FindObjectOfType<lanroLia_SceneManager>();
        // Vertical panel movement is locked in VR mode or at realtime locations, and unlocked
        // everywhere else.
        if (lanroLia_CameraManager.IsVRModeActiv || pano.getCurrentLocationType() == LocationType.realtime) {
            GetComponent<lanroLia_PanelControl>().lockVertical = true;
        }
        else {
            GetComponent<lanroLia_PanelControl>().lockVertical = false;
        }
    }

    public override void customFadeInBeforePanelControl() {

    }

	void Update() {
        // The info panel is deactivated only after the panel control is disabled and its scale has
        // shrunk to zero, so it stays visible for the whole fade-out.
        if (!pc.IsEnabled && pc.Scale <= 0f) {
            infoPanel.gameObject.SetActive(false);
        }
    }

    public override void customStart(lanroLia_PanelControl pc) {
        this.pc = pc;
    }

    public override void customUpdate() {

    }

    public override void customFadeIn() {
        disableWhenHidden.SetActive(true);
        infoPanel.gameObject.SetActive(true);
        // While slideshows are forced, the play/pause button stops responding and its parent image
        // drops to 30% opacity; otherwise both return to normal.
        if (lanroLia_SlideshowManager.SlideShowsWasForced) {
            btnPlauPause.transform.GetComponent<UnityEngine.UI.Button>().interactable = false;
            btnPlauPause.transform.parent.GetComponent<UnityEngine.UI.Image>().color = new Color(1f, 1f, 1f, 0.3f);
        }
        else {
            btnPlauPause.transform.GetComponent<UnityEngine.UI.Button>().interactable = true;
            btnPlauPause.transform.parent.GetComponent<UnityEngine.UI.Image>().color = Color.white;
        }

        // Null entries are skipped. The other buttons become non-interactive exactly when
        // slideshows are forced.
        foreach(var btn in disableIfForced) {
            if (btn != null)
                btn.interactable = !lanroLia_SlideshowManager.SlideShowsWasForced;
        }

        SlideManager.ResetTextures();

    }

    /// <summary>
    /// Remembers the hotspot for later notifications. If a slide sync component exists, it also
    /// reports the opening with the location, the hotspot and the player rotation.
    /// </summary>
    public void OpenedSlideshow(int hotspotIndex) {
        lastHSI = hotspotIndex;
        if (SlideManager.NetToolSlideSync) {
            SlideManager.NetToolSlideSync.OnSlideshowOpened(pano.getCurrentLocationId(), hotspotIndex, pc.PlayerRotation);
        }
    }

    public override void customFadeOut() {
        isUsed = false;
        // Autoplay is switched off first, before the model, the player and the slider are cleaned
        // up.
        SlideManager.autoSlideshow(false, true);

        // The importer and the time slider are searched among the children on every close; either
        // may be missing, and then it is skipped.
        ObjImport importer = GetComponentInChildren<ObjImport>();

        if (importer != null)
            importer.destroyModel();

        if (player != null)
            player.Stop();

        lanroLia_UITimeSlider timeslider = GetComponentInChildren<lanroLia_UITimeSlider>();
        if (timeslider != null)
            timeslider.Duration = -1;

        // The close notification must use lastHSI before it is reset to -1 just below.
        if (SlideManager.NetToolSlideSync) {
            SlideManager.NetToolSlideSync.OnSlideshowClosed(pano.getCurrentLocationId(), lastHSI);
        }

        lastHSI = -1;

        disableWhenHidden.SetActive(false);

        // The button that opened the slideshow is told about the close only when loadSlideshow
        // supplied one.
        if (currentSlideshowButton != null)
            currentSlideshowButton.onSlideshowClose();
    }

    /// <summary>
    /// Offset relative to the panel's base position: 0.25 up at realtime locations, 2.2 down
    /// everywhere else.
    /// </summary>
    public override Vector3 customPositionAdjustment() {
        float height = 0f;
        if (pano.getCurrentLocationType() == LocationType.realtime)
            height = 0.25f;
        else
            height = -2.2f;
        return Vector3.up * height;
    }

    /// <summary>
    /// Reports the new slide index with the current location and lastHSI. lastHSI is -1 if
    /// OpenedSlideshow was not called.
    /// </summary>
    public void OnSlideChanged(int index) {
        if (SlideManager.NetToolSlideSync) {
            SlideManager.NetToolSlideSync.OnSlideshowChanged(pano.getCurrentLocationId(), lastHSI, index);
        }
    }


    /// <summary>
    /// Set by loadSlideshow and may be null; customFadeOut informs it when the panel closes.
    /// </summary>
    lanroLia_btnSlideshow currentSlideshowButton;

    /// <summary>
    /// Load a specific slideshow content
    /// </summary>
    /// <param name="path">Path to all pictures. Can be local path (without URL-Protokoll) or the URL</param>
    /// <param name="automaticSlideshow">Will the slideshow autoplay?</param>
    /// <param name="pictureTime">Time each picture will be displayed</param>
    /// <param name="browserURLS">URLs for URLChange Button</param>
    /// <param name="slideSpots">Included hotspots for each picture</param>
    /// <param name="realtime3D">Realtime3D mode</param>
    /// <param name="scale">Scale of the Panel</param>
    /// <param name="btnPosition">Position of the clicked button</param>
    /// <param name="autoStart">If false, the init will not trigger an automated play</param>
    /// <param name="showLoadLocButtons">Show the Button to change location</param>
    /// <param name="loadLocID">if the change loc button is visible, it will link to this location</param>
    /// <param name="loadLocButtonText">The text for the change loc button</param>
    public void loadSlideshow(string path, float distance, bool automaticSlideshow, float pictureTime, Dictionary<int, string> browserURLS, Dictionary<string, List<lanroLia_HotSpotInfoSlideshow.SlideShowSpotInfo>> slideSpots, bool realtime3D, float scale, Transform btnPosition, bool autoStart, bool showLoadLocButtons, string loadLocID, string loadLocButtonText, bool showNextAndBackButton = true, lanroLia_btnSlideshow slideshowBtn = null, bool closable = true)
    {
        // The opening button is stored before content loads, so customFadeOut can inform it even
        // if the panel closes early.
        isUsed = true;
        currentSlideshowButton = slideshowBtn;

        // In realtime 3D only infoPanel46 is resized. Otherwise infoPanel gets the base size and
        // infoPanel46 gets the base size times scale.
        if (realtime3D)
            infoPanel46.transform.localScale = standardSize * scale;
        else {
            infoPanel.transform.localScale = standardSize;
            infoPanel46.transform.localScale = standardSize * scale;
        }

        this.closable = closable;
        if (!lanroLia_CameraManager.IsVRModeActiv) //In VR close button is not allowed to get deactivated in VR! Normal Close-Button is not visible (closable case)
            closeButton.SetActive(closable);


        Debug.Log("r3d: " + realtime3D + " distance: "+ distance);
        // Distance, button transform and realtime flag go to the panel control before the panels
        // are activated and the content is loaded.
        pc.distance = distance;
        pc.btnPosition = btnPosition;
        pc.r3D = realtime3D;
        disableWhenHidden.SetActive(true);
        infoPanel.gameObject.SetActive(true);
        Debug.Log("SLIDESHOW:  AUTOOOO" + automaticSlideshow);
        // Differs from loadSlideshowLocal's call in three arguments: it passes false, the caller's
        // next/back flag and the opening button, where the local variant passes true, true and
        // null.
        SlideManager.setSlideShow(path, automaticSlideshow, pictureTime, browserURLS, slideSpots, autoStart, showLoadLocButtons, loadLocID, loadLocButtonText, false, showNextAndBackButton, currentSlideshowButton);
    }


    /// <summary>
    /// Same scaling and panel setup as loadSlideshow, except that it always allows closing and
    /// leaves isUsed, the opening button and the close button's visibility untouched.
    /// </summary>
    [System.Obsolete("Deprecated. Only used by the registration process")]
    public void loadSlideshowLocal(string localpath, float distance, bool automaticSlideshow, float pictureTime, Dictionary<int, string> browserURLS, Dictionary<string, List<lanroLia_HotSpotInfoSlideshow.SlideShowSpotInfo>> slideSpots, bool realtime3D, float scale, Transform btnPosition, bool autoStart, bool showLoadLocButtons, string loadLocID, string loadLocButtonText) {
        if (realtime3D)
            infoPanel46.transform.localScale = standardSize * scale;
        else {
            infoPanel.transform.localScale = standardSize;
            infoPanel46.transform.localScale = standardSize * scale;
        }

        pc.distance = distance;
        pc.btnPosition = btnPosition;
        pc.r3D = realtime3D;
        closable = true;
        disableWhenHidden.SetActive(true);
        infoPanel.gameObject.SetActive(true);
        Debug.Log("SLIDESHOW:  AUTOOOO" + automaticSlideshow);
        SlideManager.setSlideShow(localpath, automaticSlideshow, pictureTime, browserURLS, slideSpots, autoStart, showLoadLocButtons, loadLocID, loadLocButtonText, true, true, null);
    }
   
    public void loadSpecificPicture(string pictureName) {
        SlideManager.LoadSlide(pictureName);
    }

    /// <summary>
    /// The panel control may fade this panel out only while closable is true.
    /// </summary>
    public override bool allowFadeOut() {
        return closable;
    }

    public override void customFadedIn() { }
}
