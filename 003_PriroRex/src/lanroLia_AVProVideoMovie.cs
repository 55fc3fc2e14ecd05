/*
 * Wraps an AVPro Video MediaPlayer that sits on the same GameObject and drives it through the
 * lanroLia_iMovie calls for playing, pausing, seeking, looping, volume and mapping the video onto
 * materials. The private init looks the player up and, on Windows 7 or 8, switches it to the
 * DirectShow video API. Play(), isPlaying, AddObjToRenderer, ActivateMaterialMapper and InitPlayer
 * run init. Most other members only test the cached player for null and do nothing when no lookup
 * has run yet. Times cross this class in seconds and are converted to and from AVPro's
 * milliseconds.
 */
using RenderHeads.Media.AVProVideo;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Provides lanroLia_iMovie on top of an AVPro MediaPlayer found on the same object. The lookup is lazy
/// and happens only once.
/// </summary>
public class lanroLia_AVProVideoMovie : MonoBehaviour, lanroLia_iMovie
{
 
    MediaPlayer movie;
    GameObject instance;


    private bool initFlag = false;

    public Renderer debugRenderer;
    public Texture2D defaultTexture;
    /// <summary>
    /// Remembered across reloads: Play(path) copies it into the player after closing the previous
    /// video, and loop updates it.
    /// </summary>
    bool shouldLoop = true;

    // Use this for initialization
    void Start () {
        	
	}

    void Update()
    {
        
    }

    private void init()
    {
        if (initFlag) { return; }
        instance = gameObject;
        movie = instance.GetComponent<MediaPlayer>();


        // The OS check is a substring match on SystemInfo.operatingSystem, so a string such as
        // "Windows 8.1" also takes the DirectShow path, while other systems keep the player's
        // configured API.
        if (SystemInfo.operatingSystem.Contains("Windows 8") || SystemInfo.operatingSystem.Contains("Windows 7"))
        {
            MediaPlayer.OptionsWindows opt = movie.GetCurrentPlatformOptions() as MediaPlayer.OptionsWindows;
            opt.videoApi = RenderHeads.Media.AVProVideo.Windows.VideoApi.DirectShow;
        }
        initFlag = true;
    }

    public void Play()
    {
        init();
        if (movie == null) { Debug.Log("Movie is null");  return; }
        movie.Play();
    }

    public void Play(string path, lanroLia_MovieManager.LivestreamData streamData = null)
    {
        // Does not call init, so this returns silently unless an earlier call such as InitPlayer
        // or Play() has already found the player.
        if (movie == null) { return; }
        // The previous video is paused and closed before the new one opens, and looping is set
        // before opening so the new clip starts with the remembered setting.
        movie.Pause();
        movie.CloseVideo();
        Debug.Log("THE PATH TO THE MOVIE IS: " + path);

        movie.m_Loop = shouldLoop;
        // A valid livestream wins over path: its URL is opened and path is only logged. The final
        // true asks AVPro to start playing as soon as the media is open.
        if (streamData != null && streamData.isValidStream)
        {
            Debug.Log("Livestream: " + streamData.url);
            movie.OpenVideoFromFile(MediaPlayer.FileLocation.AbsolutePathOrURL, streamData.url, true);
        }
        else
        {


            movie.OpenVideoFromFile(MediaPlayer.FileLocation.AbsolutePathOrURL, path, true);
        }
    }

    /// <summary>
    /// The renderer argument is not used; only the path and stream data are forwarded.
    /// </summary>
    public void Play(Renderer obj, string path, lanroLia_MovieManager.LivestreamData streamData = null)
    {
        Play(path, streamData);
    }

    public void Stop()
    {
        if (movie == null) { return; }
        // Any path containing "debug.mp4", for example "C:/clips/debug.mp4", is left playing;
        // every other video is stopped and closed.
        if (movie.m_VideoPath.Contains("debug.mp4") == false)
        {
            movie.Stop();
            movie.CloseVideo();
        }
    }    

    public void Pause()
    {
        if (movie == null) { return; }
        movie.Pause();
        Debug.Log("Movie paused");
    }

    public void BackToStart()
    {
        if (movie == null) { return; }
        movie.Rewind(false);
    }

    public void SetTime(float time)
    {
        if (movie == null) { return; }
        // Seconds to milliseconds: SetTime(2.5f) seeks to 2500 ms.
        movie.Control.Seek(time*1000);
    }

    public float GetTime()
    {
        // Milliseconds back to seconds, so 1500 ms gives 1.5; without a player or control it
        // reports 0.
        if (movie != null && movie.Control != null) {  return movie.Control.GetCurrentTimeMs() / 1000; }
        else { return 0; };
    }

    public float GetDuration()
    {
        if (movie != null && movie.Control != null) { return movie.Info.GetDurationMs() / 1000; }
        else { return 0; };
    }

    public bool isPlaying()
    {
        init();
        if (movie == null || movie.Control == null) { return false; }
        return movie.Control.IsPlaying();
    }

    /// <summary>
    /// Each call adds another lanroLia_ApplyToMaterial, so repeated calls stack mappers, all toggled
    /// together by ActivateMaterialMapper. An object without a Renderer must carry a DisplayUGUI.
    /// </summary>
    public void AddObjToRenderer(GameObject obj)
    {
        if(obj.GetComponent<Renderer>() != null)
        {
            Material material = obj.GetComponent<Renderer>().material;
            init();
            if (movie == null) { return; }

            // Mappers are added to the player's own object, not to obj, and each receives the
            // default texture and the target material before InitMapper is called.
            lanroLia_ApplyToMaterial materialMapper = instance.AddComponent<lanroLia_ApplyToMaterial>();

            materialMapper._defaultTexture = defaultTexture;
            materialMapper._material = material;
            materialMapper._media = instance.GetComponent<MediaPlayer>();
            materialMapper.InitMapper();
        }
        else
        {
            init();
            // For UI targets the DisplayUGUI is pointed at this player first, then its material is
            // handed to a mapper the same way as in the Renderer branch.
            obj.GetComponent<RenderHeads.Media.AVProVideo.DisplayUGUI>()._mediaPlayer = instance.GetComponent<MediaPlayer>();

            Material material = obj.GetComponent<RenderHeads.Media.AVProVideo.DisplayUGUI>().material;
            init();
            if (movie == null) { return; }

            lanroLia_ApplyToMaterial materialMapper = instance.AddComponent<lanroLia_ApplyToMaterial>();

            materialMapper._defaultTexture = defaultTexture;
            materialMapper._material = material;
            materialMapper._media = instance.GetComponent<MediaPlayer>();
            materialMapper.InitMapper();
        }
    }

    public void ActivateMaterialMapper(bool activate)
    {
        init();
        if (movie == null) { return; }


        // Toggles every mapper on this object at once, whichever target each was created for.
        foreach (lanroLia_ApplyToMaterial applier in instance.GetComponents<lanroLia_ApplyToMaterial>())
        {
            applier.enabled = activate;
        }
    }

    public void InitPlayer()
    {
        init();
    }

    /// <summary>
    /// Sets the remembered flag for later Play(path) calls and the current player's loop state; it
    /// requires init to have found the player already.
    /// </summary>
    public void loop(bool enable)
    {
        Debug.Log("Looping: " + enable + " transform name: " + transform.name);
        shouldLoop = enable;
        movie.m_Loop = enable;
        movie.Control.SetLooping(enable);
    }

    /// <summary>
    /// Writes the player's volume field directly and always reports true.
    /// </summary>
    public bool SetVolume(float volume)
    {
        movie.m_Volume = volume;
        return true;
    }

}
