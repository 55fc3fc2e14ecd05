/*
 * Drives an AVPro Windows Media movie component on the same GameObject through the lanroLia_iMovie
 * calls. A file path is split into the folder and file name that the component loads from, and
 * playback is set to loop on every load. Times pass through in seconds unchanged. The private init
 * caches the component, and Play(), isPlaying, AddObjToRenderer, ActivateMaterialMapper and
 * InitPlayer run it.
 */
using UnityEngine;
using UnityEngine.UI;
using System.IO;

/// <summary>
/// Provides lanroLia_iMovie on top of an AVProWindowsMediaMovie found on the same object. The lookup is
/// lazy and happens only once.
/// </summary>
public class lanroLia_AVProWindowsMediaMovie : MonoBehaviour, lanroLia_iMovie
{

    /// <summary>
    /// Public, but the first init replaces whatever was assigned here with the component found on
    /// this object.
    /// </summary>
    public AVProWindowsMediaMovie movie;

    GameObject instance;


    private bool initFlag = false;

    public Renderer debugRenderer;

    void Awake()
    {

    }

    void Start () {
        	
	}

    private void init()
    {
        if (initFlag) { return; }
        instance = gameObject;
        movie = instance.GetComponent<AVProWindowsMediaMovie>();
        initFlag = true;
    }

    public void Play()
    {
        init();


        if (movie == null) { return; }
        movie._loop = true;
        movie.Play();
    }

    public void Play(string path, lanroLia_MovieManager.LivestreamData streamData = null)
    {
        // Relies on an earlier init like the other null checks here; stream data is ignored.
        if (movie == null) { return; }
        movie.Pause();
        movie.UnloadMovie();
        Debug.Log("THE PATH TO THE MOVIE IS: " + path);
        // The path is split for the component: "C:\media\intro.mp4" becomes file name "intro.mp4"
        // in folder "C:\media".
        movie._filename = Path.GetFileName(path);


        movie._folder = Path.GetDirectoryName(path);
        movie._loop = true;

        bool success = movie.LoadMovie(true);

        // A false result from LoadMovie only raises a warning notification; the old movie has
        // already been unloaded.
        if (!success)
        {
            lanroLia_Notification.Warning("Video: Codec or File Error");
        }
    }

    public void Play(Renderer obj, string path, lanroLia_MovieManager.LivestreamData streamData = null)
    {
        // Renderer and stream data are both dropped.
        Play(path, null);
    }

    public void Stop()
    {
        if (movie == null) { return; }
        // Exact match on the file name, so only a movie loaded as "debug.mp4" keeps running; any
        // other movie is paused and unloaded.
        if (movie._filename != "debug.mp4")
        {
            Debug.Log("Movie gestoppt!");
            movie.Pause();
            movie.UnloadMovie();
        } else
        {
            Debug.Log("Debug MOVIE nicht GESTOPPT NAME: " + movie._filename);
        }
    }    

    public void Pause()
    {
        if (movie == null) { return; }
        Debug.Log("Movie pause");
        movie.Pause();
    }

    public void BackToStart()
    {
        if (movie == null) { return; }
        // Positions are set in seconds directly, with no unit conversion.
        movie.MovieInstance.PositionSeconds = 0;
    }

    public void SetTime(float time)
    {
        if (movie == null) { return; }
        movie.MovieInstance.PositionSeconds = time;
    }

    public float GetTime()
    {
        if (movie != null && movie.MovieInstance != null)
        {
            return movie.MovieInstance.PositionSeconds;
        }
        else { return 0; };
    }

    public float GetDuration()
    {
        if (movie != null && movie.MovieInstance != null)
        {
            return movie.MovieInstance.DurationSeconds;
        }
        else { return 0; };
    }

    public bool isPlaying()
    {
        init();
        if (movie == null || movie.MovieInstance == null) { return false; }
        return movie.MovieInstance.IsPlaying;
    }
    
    public void AddObjToRenderer(GameObject obj )
    {
        // obj must carry a Renderer; each call adds another material applier to this object, and
        // ActivateMaterialMapper switches them all together.
        Material material = obj.GetComponent<Renderer>().material;
        init();
        if (movie == null) { return; }

        AVProWindowsMediaMaterialApply materialMapper = instance.AddComponent<AVProWindowsMediaMaterialApply>();
        materialMapper._material = material;
        materialMapper._movie = instance.GetComponent<AVProWindowsMediaMovie>();
    }

    public void ActivateMaterialMapper(bool activate)
    {
        init();
        if (movie == null) { return; }


        foreach (AVProWindowsMediaMaterialApply applier in instance.GetComponents<AVProWindowsMediaMaterialApply>())
        {
            applier.enabled = activate;
        }
    }

    public void InitPlayer()
    {
        init();
    }

    public void loop(bool enable)
    {
        // Only changes the loaded instance; the next Play(path) sets looping back to true.
        movie.MovieInstance.Loop = enable;
    }

    public bool SetVolume(float volume)
    {
        // Stores the volume on the component and always reports true.
        movie._volume = volume;
        return true;
    }

}
