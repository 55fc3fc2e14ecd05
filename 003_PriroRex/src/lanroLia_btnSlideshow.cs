/*
 * A hotspot that opens a slideshow panel when executed. init runs once from Start unless another
 * script called it first. It hooks up the event handler, wraps the hotspot in a new parent object
 * turned toward the player, sets up the caption and the editor icon, applies visibility, and can
 * open the slideshow automatically once per hotspot index. Command passes every setting to the
 * slideshow customizer and toggles the panel's fade. For temporary hotspots, Update enables the
 * button only between startTime and endTime of the scene's movie, and the crosshair callbacks fade
 * the caption or show the editor icon.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Networking;

public class lanroLia_btnSlideshow : lanroLia_Execute, lanroLia_ObservableCustomEvent, lanroLia_iSpot, lanroLia_Observable
{

    /// <summary>
    /// Static, so it is shared by all instances: the hotspot indexes already opened automatically,
    /// so autoOpenSlideshow opens a given index once even if its hotspot is initialised again.
    /// </summary>
    public static List<int> autoOpendSlideshows = new List<int>();

    private lanroLia_PanelControl panelCrtl;
    private lanroLia_PanelControlSlideshowCustomizer panelCrtlSlideCustom;
    private lanroLia_EditFunction editFunction;

    public string slideshowFolder = string.Empty;
    public float slideshowDistance = 5;
    public bool realtime3D;

    public float scale;

    public bool closable = true;

    private Transform user;

    public float defaultScale = 0.6f;

    public IconVisiblity visibility;

    public Dictionary<int, string> browserURLS = new Dictionary<int, string>();

    public bool showLoadLocButton;
    public string loadLocButtonText;
    public string loadLocID;
    public bool autoOpenSlideshow = false;
    /// <summary>
    /// Write-only. The setter groups items by correspondingFile and appends them to existing lists,
    /// so assigning again adds to them rather than replacing them; e.g. items for "a.jpg", "a.jpg",
    /// "b.jpg" give two keys holding 2 and 1 entries.
    /// </summary>
    public List<lanroLia_HotSpotInfoSlideshow.SlideShowSpotInfo> SlideSpots
    {
        set
        {
            foreach (var item in value)
            {
                var key = item.correspondingFile;
                if (!slideSpots.ContainsKey(key))
                {
                    slideSpots.Add(key, new List<lanroLia_HotSpotInfoSlideshow.SlideShowSpotInfo>());
                }
                slideSpots[key].Add(item);

            }
        }
    }

    public bool automaticSlideshow = false;
    public float pictureTime;

    public bool showNextAndBackButton = true;

    private Dictionary<string, List<lanroLia_HotSpotInfoSlideshow.SlideShowSpotInfo>> slideSpots
        = new Dictionary<string, List<lanroLia_HotSpotInfoSlideshow.SlideShowSpotInfo>>();

    public GameObject textPrefab;
    private GameObject tmp;
    public bool autoStart = false;

    public event OnBtnEvents OnBtnEvents;

    /// <summary>
    /// Setting true switches off the collider, the renderer and the caption object, and setting
    /// false switches them back on.
    /// </summary>
    private bool Disabled
    {
        get
        {
            return GetComponent<Collider>().enabled;
        }
        set
        {
            GetComponent<Collider>().enabled = !value;
            GetComponent<Renderer>().enabled = !value;
            if (textMesh != null)
            {
                textMesh.gameObject.SetActive(!value);
            }
        }
    }


    public string description;
    public float buttonDistance;

    private bool execute = true;

    public float startTime;
    public float endTime = 0;
    public bool temporaryHotspot = false;

    public void onSlideshowClose()
    {
        // OnBtnEvents is raised directly, so init must have subscribed a handler before this runs.
        OnBtnEvents(this, lanroLia_CustomEvent.EventType.onSlideshowClose);
    }

    public void onVideoEnd()
    {
        OnBtnEvents(this, lanroLia_CustomEvent.EventType.onVideoEnd);
    }

    /// <summary>
    /// Temporary-hotspot phase: 0 before startTime, 1 while shown, 2 after endTime.
    /// </summary>
    private int state = 0;

    private lanroLia_SceneManager scene;

    private TextMesh textMesh;
    /// <summary>
    /// Setting true makes the caption and its background plane fully transparent. Setting false
    /// sets the caption's alpha to 1 and the plane's to 0.6. Any running FadeText is stopped first
    /// so it cannot overwrite the result, and the caption needs a child named "Plane".
    /// </summary>
    public bool HiddenText
    {
        get
        {
            return textMesh.gameObject.activeInHierarchy;
        }
        set
        {
            if (textMesh != null)
            {
                StopCoroutine("FadeText");

                TextMesh tm = textMesh.GetComponent<TextMesh>();
                Transform plane = tm.transform.Find("Plane");
                Renderer planeRen = plane.GetComponent<Renderer>();
                Color cTM = tm.GetComponent<Renderer>().material.color;
                Color cPl = planeRen.material.color;
                float initA = 0.6f;
                float toA = 1;
                if (value)
                {
                    toA = 0;
                }

                cTM.a = toA;
                cPl.a = toA * initA;

                tm.GetComponent<Renderer>().material.color = cTM;
                planeRen.material.color = cPl;
            }
        }
    }

    void Awake()
    {
    }

    public void changeVisibility(IconVisiblity visibility)
    {
        setVisibility(visibility);
    }

    public void setVisibility(IconVisiblity visibility)
    {
        this.visibility = visibility;
        if (visibility == IconVisiblity.Hidden)
        {
            GetComponent<Renderer>().enabled = false;
        }
        else if (visibility == IconVisiblity.Visible)
        {
            HiddenText = false;
            Debug.Log("Set slideshow visible");
            GetComponent<Renderer>().enabled = true;
            GetComponent<lanroLia_PanelButton>().minimum = 1;
        }
        else if (visibility == IconVisiblity.OnHover)
        {
            HiddenText = false;
        }

        GetComponent<lanroLia_PanelButton>().Visiblity = visibility;
    }

    public void isInteractive(bool enable)
    {
        GetComponent<lanroLia_PanelButton>().isInteractive = enable;
    }

    // Use this for initialization
    void Start()
    {
        // Needs an object tagged Player in the scene.
        this.user = GameObject.FindGameObjectWithTag("Player").transform;
        colliderButton = GetComponent<Collider>();
        // tmp is assigned only in init, so this skips init when it has already run.
        if(tmp == null)
        {
            init();
        }
    }

    public void init()
    {
        panelCrtlSlideCustom = FindObjectOfType<lanroLia_PanelControlSlideshowCustomizer>();
        panelCrtl = panelCrtlSlideCustom.GetComponent<lanroLia_PanelControl>();
        editFunction = GetComponent<lanroLia_EditFunction>();

        // The global handler is subscribed before onLoad is raised, so the load event reaches it.
        OnBtnEvents += lanroLia_GlobalCustomEventScript.Instance.OnBtnEventReceived;

        OnBtnEvents(this, lanroLia_CustomEvent.EventType.onLoad);

        scene = FindObjectOfType<lanroLia_SceneManager>();

        if (customMaterial != null)
        {
            GetComponent<Renderer>().material = customMaterial;
            hotSpotFactory.addCustomMaterialAfterWards(GetComponent<Renderer>().material);
        }

        GetComponent<lanroLia_PanelButton>().MaxAlpha = lanroLia_XML.maxAlphaOfSlideshowSpots;
        // The wrapper is placed at the hotspot, and the hotspot is reparented under it with its
        // world position kept. The name uses the description, or a random number from 0 to 49999
        // when there is none.
        tmp = new GameObject();

        tmp.name = "Slideshow " + ((description != null && description.Length > 0) ? description : UnityEngine.Random.Range(0, 50000).ToString());
        tmp.transform.position = transform.position;
        this.transform.parent = tmp.transform;

        if (iconChangerPrefab != null)
        {
            iconChange = (Instantiate(iconChangerPrefab) as GameObject).transform;
            iconChange.SetParent(transform.parent, true);

            // The icon starts at zero scale and inactive; in editor mode the crosshair callbacks
            // scale it up and back down.
            iconChange.localPosition = new Vector3(-0.708f, 0.275f, -0.061f);
            iconChange.localScale = new Vector3(0f, 0f, 0f);
            GetComponent<lanroLia_SlideshowEdit>().iconChanger = iconChange.gameObject;
            iconChange.gameObject.SetActive(false);
        }

        // Turning the wrapper toward the player's position makes a non-realtime hotspot face the
        // viewer; realtime3D hotspots keep the wrapper unrotated.
        if (!realtime3D)
        {
            tmp.transform.LookAt(GameObject.FindGameObjectWithTag("Player").transform.position);
        }

        // With no description the caption is destroyed. In rotate mode it is moved under the
        // wrapper with a fixed local placement, so it follows the wrapper rather than the button.
        if (this.transform.childCount > 0)
        {
            textMesh = GetComponentInChildren<TextMesh>();
            if (description != null && description.Length > 0)
            {
                textMesh.text = description;
                if (GetComponent<lanroLia_PanelButton>().buttonMode == lanroLia_PanelButton.buttonModes.rotate)
                {
                    textMesh.transform.parent = tmp.transform;
                    textMesh.transform.localRotation = Quaternion.identity;
                    textMesh.transform.localPosition = new Vector3(0f, -0.5f, -0.5f);
                }
            }
            else
            {
                Destroy(textMesh.gameObject);
            }
        }

        if (temporaryHotspot)
        {
            // Temporary hotspots start switched off; Update turns them on once the movie reaches
            // startTime.
            Disabled = true;
        }

        if (visibility == IconVisiblity.Hidden)
        {
            GetComponent<Renderer>().enabled = false;
        }
        if (visibility == IconVisiblity.Hidden || visibility == IconVisiblity.OnHover)
        {
            // Hidden and OnHover spots start with a transparent caption, which the crosshair
            // callbacks fade in.
            HiddenText = true;
        }

        GetComponent<lanroLia_PanelButton>().Visiblity = visibility;

        // The opening is delayed by 0.1 seconds, but the index is recorded at once so a second
        // init cannot schedule it again.
        if (autoOpenSlideshow && !autoOpendSlideshows.Contains(editFunction.hotspotIndex))
        {
            Invoke("Command", 0.1f);
            autoOpendSlideshows.Add(editFunction.hotspotIndex);
        }
    }

    public void updateTextRatio()
    {
    }

    void Update()
    {
        // Example with startTime 5 and endTime 10: at time 6 the state goes 0 to 1 and the spot is
        // enabled, at 11 it goes to 2 and is disabled, seeking back to 8 returns it to 1 and
        // enables it, and seeking to 3 resets it to 0 and disables it.
        if (temporaryHotspot)
        {
            float time = scene.MovieComponent.GetTime();

            if (time >= startTime)
            {
                if (state == 0)
                {
                    Disabled = false;
                    state += 1;
                }
                else if (state == 1 && time > endTime)
                {
                    Disabled = true;
                    state += 1;
                }
                else if (state == 2 && time <= endTime)
                {
                    state = 1;
                    Disabled = false;
                }

            }
            else if (state > 0)
            {
                state = 0;
                Disabled = true;
            }
        }
    }

    public override void Command()
    {
        // onClick is raised even when execution is disabled; only the slideshow loading and the
        // fade are skipped.
        OnBtnEvents(this, lanroLia_CustomEvent.EventType.onClick);
        if (execute)
        {
            if (realtime3D)
            {
                // For Reatlime Slideshow the scale of the panel has no influence.
                panelCrtlSlideCustom.loadSlideshow(slideshowFolder, slideshowDistance, automaticSlideshow, pictureTime, browserURLS, slideSpots,
                                             realtime3D, scale, transform, autoStart, showLoadLocButton, loadLocID, loadLocButtonText, showNextAndBackButton, this, closable);
            }
            else
            {

                panelCrtlSlideCustom.loadSlideshow(slideshowFolder, slideshowDistance, automaticSlideshow, pictureTime, browserURLS, slideSpots,
                                             realtime3D, panelScale, transform, autoStart, showLoadLocButton, loadLocID, loadLocButtonText, showNextAndBackButton, this, closable);
                //Unsichtbar machen nach öffnen
                panelCrtlSlideCustom.OpenedSlideshow(editFunction.hotspotIndex);
            }
            // Toggles the panel: running Command while the panel is enabled fades it out instead
            // of reopening it.
            if (panelCrtl.IsEnabled)
            {
                panelCrtl.fadeOut(true);
            }
            else
            {
                panelCrtl.fadeIn();
            }
        }
    }

    void OnDestroy()
    {
        // Destroying the wrapper also removes its children: this hotspot, the icon, and a caption
        // moved under it.
        Destroy(tmp);
    }

    public override void OnCrosshairIncoming()
    {
        if (visibility == IconVisiblity.TextOnHover || visibility == IconVisiblity.OnHover)
        {
            // Hover fading applies only outside editor mode; in editor mode hovering shows the
            // icon instead.
            if (textMesh && !LANROLIA_Editor.EditorMode)
            {
                StopCoroutine("FadeText");
                StartCoroutine("FadeText", true);
            }
        }

        if(LANROLIA_Editor.EditorMode && iconChange != null)
        {
                iconChange.localScale = new Vector3(0.0467f, 0.0467f, 0.0467f);
        }
    }

    public override void OnCrosshairLeaving()
    {
        if (visibility == IconVisiblity.TextOnHover || visibility == IconVisiblity.OnHover)
        {
            if (textMesh && !LANROLIA_Editor.EditorMode)
            {
                StopCoroutine("FadeText");
                StartCoroutine("FadeText", false);
            }
        }

        if (LANROLIA_Editor.EditorMode && iconChange != null)
        {
                iconChange.localScale = new Vector3(0f, 0f, 0f);
        }
    }

    IEnumerator FadeText(bool fadeIn)
    {
        TextMesh tm = textMesh.GetComponent<TextMesh>();
        Transform plane = tm.transform.Find("Plane");
        Renderer planeRen = plane.GetComponent<Renderer>();
        Color cTM = tm.GetComponent<Renderer>().material.color;
        Color cPl = planeRen.material.color;
        float initA = 0.6f;

        // i rises by deltaTime/0.25 each frame, so the fade takes about 0.25 seconds, roughly 15
        // frames at 60 fps.
        for (float i = 0; i <= 1f; i += Time.deltaTime/0.25f)
        {
            float progress = i;
            if (!fadeIn)
            {
                progress = 1f - i;
            }

            cTM.a = progress;
            cPl.a = progress * initA;
            tm.GetComponent<Renderer>().material.color = cTM;
            planeRen.material.color = cPl;
            yield return null;

        }
        // After a fade-out the alpha is set to exactly 0, because the loop's last step can stop
        // just above it.
        if (!fadeIn)
        {
            cTM.a = 0f;
            cPl.a = 0 * initA;

            tm.GetComponent<Renderer>().material.color = cTM;
            planeRen.material.color = cPl;
            hotSpotFactory.SaveMaterial(tm.GetComponent<Renderer>().material);
        }
    }

    public List<lanroLia_CustomEvent> getAllCustomEvents()
    {
        return allCustomEvents;
    }

    /// <summary>
    /// While disabled, Command only raises onClick.
    /// </summary>
    public void enableExecution(bool enable)
    {
        execute = enable;
    }

    Collider colliderButton;

    public Material customMaterial;

    public float panelScale;
    public lanroLia_HotspotFactory hotSpotFactory;

    public void setText(string text, string addInfo = "")
    {
    }

    public void ExecuteSpot()
    {
    }

    private GameObject k;

    public GameObject iconChangerPrefab;
    private Transform iconChange;

    public List<lanroLia_CustomEvent> allCustomEvents;

    public void executeSpot()
    {
        Command();
    }

    public void changeIcon(string iconName)
    {
    }
    int id;
    /// <summary>
    /// Simply stores and returns the id set by the caller.
    /// </summary>
    public int GlobalSpotID
    {
        get
        {
            return id;
        }

        set
        {
            id = value;
        }
    }
}
