/*
 * Shows an optional information notification when a location is activated and fades it out once it
 * has moved far enough. activateInfoNot checks the settings and per-location data in lanroLia_XML
 * and only sets a flag. On the next Update, reinitLoadingNotification activates the notification,
 * re-initialises it for the stored location and records its start position. Update starts the
 * fade-out once the notification is the configured distance away from that position.
 */
using UnityEngine;

public class lanroLia_ShowOptionalLoadingNot : MonoBehaviour
{
    bool firstTime = true;
    lanroLia_CameraManager cameraManager;
    public GameObject loadInfoNot;
    GameObject vrCameraParent;
    GameObject nonVRCameraParent;
    Transform oculusCameraTransform;
    bool isOn;
    Vector3 startPosition;
    float distance;
    string currentLocID;
    bool resetTrigger;

    /// <summary>
    /// Locations whose note was already shown. The X key or resetLoadingNotification clears it,
    /// after which each location can show its note again.
    /// </summary>
    System.Collections.Generic.List<string> locsThatHaveBeenShown = new System.Collections.Generic.List<string>();
    
    void Awake()
    {
        cameraManager = UnityEngine.Object.FindObjectOfType<lanroLia_CameraManager>();
    }
    
    void Start()
    {
        distance = lanroLia_XML.distanceForLoadingNotification;
        var scale = lanroLia_XML.scaleForLoadingNotification;
        loadInfoNot.transform.localScale = new Vector3(scale, scale, scale);
    }

    void Update()
    {
        if(resetTrigger)
        {
            reinitLoadingNotification();
        }

        // isOn is cleared here and set again only by reinitLoadingNotification, so the fade-out
        // starts once per showing. The distance is measured from the position recorded at
        // activation.
        if(loadInfoNot.activeInHierarchy && isOn && Vector3.Distance(startPosition, loadInfoNot.transform.position) >= distance)
        {
            isOn = false;
            loadInfoNot.GetComponent<lanroLia_LoadingInfoNot>().startFadingOut();
        }

        if(Input.GetKeyDown(KeyCode.X))
        {
            locsThatHaveBeenShown.Clear();
        }
    }

    public void reinitLoadingNotification()
    {
        loadInfoNot.SetActive(true);
        loadInfoNot.GetComponent<lanroLia_LoadingInfoNot>().reInit(currentLocID);
        // Recorded after activation, so the check in Update measures movement from this point.
        startPosition = loadInfoNot.transform.position;
        isOn = true;
        resetTrigger = false;
    }

    public void resetLoadingNotification()
    {
        locsThatHaveBeenShown.Clear();
    }

    public void activateInfoNot(string locID)
    {
        // The first call on this instance is ignored, so the first location never shows a note.
        if(firstTime)
        {
            firstTime = false;
            return;
        }

        if(lanroLia_XML.showInfoNote && lanroLia_XML.infoNotesDictionary.ContainsKey(locID) && lanroLia_XML.infoNotesDictionary[locID].isEnabled && !locsThatHaveBeenShown.Contains(locID))
        {
            // With showInfoNotesAlways on, the location is not recorded and its note appears on
            // every activation.
            if (!lanroLia_XML.showInfoNotesAlways)
            {
                locsThatHaveBeenShown.Add(locID);
            }

            currentLocID = locID;
            // Showing is deferred to the next Update through this flag.
            resetTrigger = true;
        }
        else if(lanroLia_XML.showInfoNote)
        {
            // Hides a note left over from an earlier location when this one has none to show. With
            // notes switched off, the notification is left as it is.
            loadInfoNot.SetActive(false);
        }
    }

    Vector3 getRotationVectorBetween180(Vector3 rotation)
    {
        var rX = rotation.x < 180 ? rotation.x : rotation.x - 360;
        var rY = rotation.y < 180 ? rotation.y : rotation.y - 360;
        var rZ = rotation.z < 180 ? rotation.z : rotation.z - 360;

        return new Vector3(rX, rY, rZ);
    }
}
