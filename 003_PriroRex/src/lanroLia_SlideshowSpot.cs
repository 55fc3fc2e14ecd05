/*
 * Configures one slideshow hotspot from its SlideShowSpotInfo and runs its click action.
 * setSlideShowSpotInfo sets the icon, then prepares either a sound spot (shared AudioSource, clip
 * loaded from a local file by a coroutine) or a text spot (a TextMeshPro child shown instead of
 * the mesh), and raises onLoad. Command raises onClick and, while execution is allowed, plays the
 * sound, resets toggle buttons and swaps the icon. onlyOnce blocks later runs.
 */
using UnityEngine;
using System.Collections;

public class lanroLia_SlideshowSpot : lanroLia_Execute, lanroLia_ObservableCustomEvent, lanroLia_iSpot, lanroLia_Observable
{
    /// <summary>
    /// Static, so one AudioSource is shared by every slideshow spot. It is added to the first spot
    /// configured as a sound spot, and starting a clip on any spot stops the clip that is playing.
    /// </summary>
    public static AudioSource source = null;
    private AudioClip clip;
    public lanroLia_HotSpotInfoSlideshow.SlideShowSpotInfo sssi;
    int id;
    private bool execute = true;
    public event OnBtnEvents OnBtnEvents;

    public void setSlideShowSpotInfo(lanroLia_HotSpotInfoSlideshow.SlideShowSpotInfo sssi)
    {
        // Subscribes on each call, so a second call on the same spot adds a second subscription.
        OnBtnEvents += lanroLia_GlobalCustomEventScript.Instance.OnBtnEventReceived;

        this.sssi = sssi;
        // An empty icon name keeps the current texture.
        if (sssi.icon != string.Empty)
        {
            GetComponent<Renderer>().material.mainTexture = lanroLia_SceneManager.Instance.getIcon(sssi.icon).mainTexture;
        }

        //hack
        if (sssi.slideSpotType == lanroLia_HotSpotInfoSlideshow.SlideShowSpotInfo.SlideSpotType.sound)
        {
            if(source == null)
            {
                source = gameObject.AddComponent<AudioSource>();
                source.playOnAwake = false;
            }
            
            StartCoroutine(loadsfx(sssi.soundFile));
            // For sound spots, "hidden" only turns off the renderer, while "gone" also disables
            // the collider.
            if (sssi.visibility == "hidden")
            {
                GetComponent<Renderer>().enabled = false;
            }
            else if (sssi.visibility == "gone")
            {
                GetComponent<Renderer>().enabled = false;
                GetComponent<Collider>().enabled = false;
            }
        }
        else if (sssi.slideSpotType == lanroLia_HotSpotInfoSlideshow.SlideShowSpotInfo.SlideSpotType.text)
        {
            var meshRender = GetComponent<MeshRenderer>();
            meshRender.enabled = false;

            var textSlide = GetComponentInChildren<TMPro.TextMeshProUGUI>();
            var tmproUI = textSlide;
            tmproUI.enabled = true;
            tmproUI.text = prepareText(sssi.text);
            tmproUI.fontSize = sssi.fontsize;
            tmproUI.color = sssi.textcolor;

            // For text spots, both "hidden" and "gone" only disable the text. The collider is not
            // touched.
            if (sssi.visibility == "hidden")
            {
                tmproUI.enabled = false;
            }
            else if (sssi.visibility == "gone")
            {
                tmproUI.enabled = false;
            }
        }

        // Raised last, once the spot is configured.
        OnBtnEvents(this, lanroLia_CustomEvent.EventType.onLoad);
    }

    private string prepareText(string text)
    {
        // Turns each literal backslash followed by n into a real line break, so the stored text
        // A\nB becomes two lines.
        text = text.Replace("\\n", "\n");
        return text;
    }

    IEnumerator loadsfx(string path)
    {
        // The path is turned into a file URL, so it must be a local file path.
        path = "file://" + path;
        Debug.Log("Loading SFX: " + path);
        var audioCall = new WWW(path);
        yield return audioCall;
        if (!string.IsNullOrEmpty(audioCall.error))
            Debug.LogError(audioCall.error);
        clip = audioCall.GetAudioClip();

        // Runs only after the request has finished, so autostart never plays before loading ends.
        if (sssi.autostart)
            PlaySFX();
    }

    public void PlaySFX()
    {
        // Stopped first, so a clip started by any spot on the shared source ends before this one
        // plays.
        source.Stop();

        //hack
        if(sssi.pauseAllOtherSounds)
        {
            // Stops every lanroLia_Sound in the scene before this clip starts.
            var sounds = GameObject.FindObjectsOfType<lanroLia_Sound>();
            foreach(var sound in sounds)
            {
                sound.Stop();
            }
        }

        // Loops only when OnEnd is exactly "loop". Any other value plays the clip once.
        source.loop = sssi.OnEnd == "loop";
        if (clip != null)
        {
            source.clip = clip;
            source.Play();
        }
    }

    public override void Command()
    {

        // onClick is raised on every click, even when execution is disabled or an onlyOnce spot
        // has already run.
        OnBtnEvents(this, lanroLia_CustomEvent.EventType.onClick);


        if (execute)
        {
            if (sssi.onlyOnce)
            {
                Debug.Log("Only once!");
                // Cleared before the action runs, so this click still executes. Later clicks only
                // raise onClick until enableExecution(true) is called.
                execute = false;
            }

            Debug.Log("Executing SlideSpot!");
            if (sssi.slideSpotType == lanroLia_HotSpotInfoSlideshow.SlideShowSpotInfo.SlideSpotType.sound)
            {
                PlaySFX();
            }

            if (sssi.toggleID != string.Empty)
            {
                sssi.slideManager.resetAllToggleButtons(sssi.toggleID, sssi.onlyOnce);
            }

            if (sssi.iconClick != string.Empty)
            {
                Debug.Log("Change icon: " + sssi.iconClick);
                GetComponent<Renderer>().material.mainTexture = lanroLia_SceneManager.Instance.getIcon(sssi.iconClick).mainTexture;
            }
        }
    }

    public System.Collections.Generic.List<lanroLia_CustomEvent> getAllCustomEvents()
    {
        return sssi.allCustomEvents;
    }

    public int GlobalSpotID
    {
        get
        {
            return id;
        }
        set
        {
            this.id = value;
        }
    }

    public void enableExecution(bool enable)
    {
        execute = enable;
    }

    public void setText(string text,string addInfo="")
    {
        //hack
        var textSlide = GetComponentInChildren<TMPro.TextMeshProUGUI>();
        // Changes only the text. Size, colour and visibility from setup stay as they are.
        textSlide.text = prepareText(text);
    }

    public void ExecuteSpot()
    {
    }

    public void changeVisibility(IconVisiblity visibility)
    {
        // Any value other than Visible hides the renderer.
        if (visibility == IconVisiblity.Visible)
        {
            GetComponent<Renderer>().enabled = true;
        }
        else
        {
            GetComponent<Renderer>().enabled = false;
        }
    }

    public void isInteractive(bool enable)
    {
        GetComponent<Collider>().enabled = enable;
    }

    public void executeSpot()
    {
    }

    public void changeIcon(string iconName)
    {
        GetComponent<Renderer>().material.mainTexture = lanroLia_SceneManager.Instance.getIcon(iconName).mainTexture;
    }
}
