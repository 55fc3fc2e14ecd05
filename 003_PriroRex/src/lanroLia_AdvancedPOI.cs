/*
 * Shows a point-of-interest label built from a headline and a subheadline TextMesh over a
 * three-part background whose middle piece stretches to fit the text. Setting either text
 * recomputes the stretch from TextSize widths, and the label switches between a large single-line
 * layout and a smaller two-line layout. init runs once, from Start or from the first text change.
 * It hooks the label to the global custom event script, raises onUpdate every 0.2 seconds,
 * optionally starts a website scraper that writes into one text, and turns the label toward the
 * Player-tagged object. Temporary hotspots are shown only while the scene movie's time lies
 * between startTime and endTime.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;

/*
 * Allows multiline and singleline modes.
 * Includes textures and background with txt
 * Text can be scraped from the web.
 * Use lanroLia_CustomEvents for custom behavior
 * 
 */
public class lanroLia_AdvancedPOI : MonoBehaviour, lanroLia_ObservableCustomEvent, lanroLia_iSpot, lanroLia_Observable
{
    public TextMesh headline;
    public TextMesh subheadline;
    public Transform leftObject;
    public Transform centerObject;
    public Transform rightObject;
    

    public string hotSpotID;
    public bool onlyShowOnHover = false;

    public float startTime;
    public float endTime;
    public bool temporaryHotspot = false;
    /// <summary>
    /// Visibility step for temporary hotspots: 0 before startTime or not yet shown, 1 shown, 2
    /// hidden after endTime.
    /// </summary>
    private int state;


    public float PoiDistance;
    private float currentScaleValue = 1f;

    private bool singleLineMode = true;
    private Vector3 localScale;
    public lanroLia_HotspotFactory hotSpotFactory;
    Renderer renderer;
    private lanroLia_SceneManager scene;
    private lanroLia_OnlineWebSiteScrawler webSiteScrawler;

    private bool initialized = false;

    public string Headline
    {
        get
        {
            return headline.text;
        }
        set
        {
            headline.text = value;
            updateHorzScaling();
        }
    }

    public string SubHeadline
    {
         get
        {
            return subheadline.text;
        }
        set
        {
            // Null or empty text is ignored, so an existing subheadline stays; any real text
            // switches to two-line mode before it is written.
            if (value != null && value.Length > 0)
            {
                Debug.Log("POI text is beeing set: " + value);
                SingleLineMode = false;
                subheadline.text = value;
                updateHorzScaling();
               }
        }
    }

    public float HorizontalScaling
    {
        get
        {
            return currentScaleValue;
        }
        set
        {
            currentScaleValue = value;

            // Layout is derived from the scale s as leftOffset = 7.5 + 10s. For s = 1 leftOffset
            // is 17.5, the center piece gets scale 1 at x 1.25, the left piece sits at 8.75, the
            // right at -6.25, the headline at 6.75 and the subheadline at 6.46.
            float leftOffset = 2.5f + 10 * currentScaleValue + 5;

            centerObject.localScale = new Vector3(currentScaleValue, 1, 1);
            leftObject.localPosition = new Vector3(leftOffset / 2f, leftObject.localPosition.y, leftObject.localPosition.z);
            centerObject.localPosition = new Vector3(-2.5f  - 10 * currentScaleValue / 2f + leftOffset / 2, centerObject.localPosition.y, centerObject.localPosition.z);
            rightObject.localPosition = new Vector3(-2.5f - 10 * currentScaleValue - 2.5f + leftOffset / 2, centerObject.localPosition.y, centerObject.localPosition.z);

            headline.transform.localPosition = new Vector3(-2 + leftOffset / 2, headline.transform.localPosition.y, headline.transform.localPosition.z);
            subheadline.transform.localPosition = new Vector3(-2.29f + leftOffset / 2, subheadline.transform.localPosition.y, subheadline.transform.localPosition.z);
        }
    }

    private TextSize textSize;
    public bool useWebSiteScrawler = false;
    public string websiteURL;
    public string stringWebsiteBefore;
    public string stringWebsiteAfter;

    public bool pasteInSubheadline;
    public float refreshRate;

    private void updateHorzScaling()
    {
       

        // init must run first because it assigns textSize, and the text setters can be called
        // before Start.
        if (!initialized)
        {
            init();
        }


        if (singleLineMode)
        {
            // Width factors differ per layout: one line uses 0.99 of the headline width. Two lines
            // take the larger of 0.78 × headline and 0.54 × subheadline, so widths 10 and 20 give
            // 7.8 and 10.8 and the scale becomes 10.8.
            HorizontalScaling = (textSize.GetTextWidth(headline.text) * 0.99f);
        }
        else
        {
            float HorzScaleHeadLine = textSize.GetTextWidth(headline.text) * 0.78f;

            float HorzScaleSubHeadline = textSize.GetTextWidth(subheadline.text) * 0.54f;

            HorizontalScaling = HorzScaleHeadLine >= HorzScaleSubHeadline ? HorzScaleHeadLine : HorzScaleSubHeadline;
        }

    }

    // Use this for initialization
    void Start ()
    {
        if(!initialized)
        {
            init();
        }
    }

    private bool Hidden
    {
        get
        {
            return headline.gameObject.activeSelf;
        }
        set
        {
            // Shows or hides all five parts together; temporary hotspots start in the hidden
            // state.
            headline.gameObject.SetActive(!value);
            subheadline.gameObject.SetActive(!value);

            leftObject.gameObject.SetActive(!value);
            centerObject.gameObject.SetActive(!value);
            rightObject.gameObject.SetActive(!value);
        }
    }

    #region lanroLia_ObservableCustomEvent implementation
    public event OnBtnEvents OnBtnEvents;

    public bool SingleLineMode
    {
        get
        {
            return singleLineMode;
        }
        set
        {
            // Each layout fixes the headline's position and font size, 130 on one line and 70
            // above a subheadline, then rescales.
            singleLineMode = value;
            if (singleLineMode)
            {
                subheadline.gameObject.SetActive(false);
                headline.transform.localPosition = new Vector3(-2, 3.46f, 5.59f);
                headline.fontSize = 130;
                updateHorzScaling();
            }
            else
            {
                subheadline.gameObject.SetActive(true);
                headline.transform.localPosition = new Vector3(-2, 3.13f, 5.59f);
                headline.fontSize = 70;
                updateHorzScaling();
            }

        }
    }
    #endregion

    private int id;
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

    public List<lanroLia_CustomEvent> allCustomEvents;

    public void init()
    {
        if (initialized) { return; }
        // The handler is attached before the repeating customUpdate starts, so the first onUpdate
        // already has a receiver.
        OnBtnEvents += lanroLia_GlobalCustomEventScript.Instance.OnBtnEventReceived;
        // customUpdate raises onUpdate immediately and then every 0.2 seconds.
        InvokeRepeating("customUpdate", 0.0f, 0.2f);

        if (useWebSiteScrawler)
        {
            // The scraper component must be on this object; it gets the chosen text mesh, the
            // refresh rate and updateHorzScaling as its callback.
            webSiteScrawler = GetComponent<lanroLia_OnlineWebSiteScrawler>();

            TextMesh textMeshToWriteInto;
            if (pasteInSubheadline)
            {
                textMeshToWriteInto = subheadline;
            }
            else
            {
                textMeshToWriteInto = headline;
            }
            webSiteScrawler.StartRefreshingData(websiteURL, stringWebsiteBefore, stringWebsiteAfter, 
                                                    textMeshToWriteInto, updateHorzScaling, refreshRate);
        }

        textSize = TextSize.Instance;

        //LookAt
        transform.LookAt(GameObject.FindGameObjectWithTag("Player").transform.position);

        // Requires an object tagged Player in the scene; the label faces it once, at init.
        name = "POIADV " + hotSpotID;

        // Temporary hotspots start hidden, and Update reveals them from the scene manager's movie
        // time.
        if (temporaryHotspot)
        {
            scene = FindObjectOfType<lanroLia_SceneManager>();
            renderer = GetComponent<Renderer>();
            Hidden = true;
        }
        initialized = true;
    }

    public void lateInit()
    {
        // Raises onLoad; init must have run so the event has a subscriber.
        OnBtnEvents(this, lanroLia_CustomEvent.EventType.onLoad);
    }

    private void customUpdate()
    {
        OnBtnEvents(this, lanroLia_CustomEvent.EventType.onUpdate);
    }

    // Update is called once per frame
    void Update ()
    {
        if (!temporaryHotspot) { return; }

        // Trace with startTime 5 and endTime 10: at 4 nothing shows. At 5, state 0 shows it and
        // moves to 1; past 10 it hides and moves to 2. Seeking back to 8 returns to 1 and shows
        // it, and seeking to 3 hides it and resets to 0. A jump from 0 straight to 12 shows it for
        // one frame, then hides it on the next.
        float time = scene.MovieComponent.GetTime();

        if (time >= startTime)
        {
            if (state == 0)
            {
                Hidden = false;
                state++;
            }
            else if (state == 1 && time > endTime)
            {
                Hidden = true;
                state++;
            }
            else if (state == 2 && time <= endTime)
            {
                state = 1;
                Hidden = false;
            }
        }
        else
        {
            if (state > 0)
            {
                state = 0;
                Hidden = true;
            }
        }
    }

    public List<lanroLia_CustomEvent> getAllCustomEvents()
    {
        return allCustomEvents;
    }

    /// <summary>
    /// This member and the spot actions below are not supported on this type and throw
    /// NotSupportedException.
    /// </summary>
    public void enableExecution(bool enable)
    {
        throw new NotSupportedException();
    }

    public void setText(String text, String addInfo = "")
    {
        Debug.Log("POI SET TEXT: " + text);
        // Empty addInfo or "subheadline" targets the subheadline; any other value sets the
        // headline.
        if (addInfo == String.Empty || addInfo == "subheadline")
        {
            SubHeadline = text;
        }
        else
        {
            Headline = text;
        }
    }

    public void ExecuteSpot()
    {
        throw new NotSupportedException();
    }

    public void changeVisibility(IconVisiblity visibility)
    {
        throw new NotSupportedException();
    }

    public void isInteractive(bool enable)
    {
        throw new NotSupportedException();
    }

    public void executeSpot()
    {
        throw new NotSupportedException();
    }

    public void changeIcon(string iconName)
    {
        throw new NotSupportedException();
    }
}
