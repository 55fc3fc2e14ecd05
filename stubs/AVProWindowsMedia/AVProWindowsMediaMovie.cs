// Stand-in for AVPro Windows Media (AVProWindowsMediaMovie, AVProWindowsMedia,
// AVProWindowsMediaMaterialApply): the movie component loads a file of its folder and plays it on
// the frame clock (StubsVideo.VideoClock); no video is decoded, so the material applier has no
// frame to put on its material.
using StubsVideo;
using UnityEngine;

/// <summary>One loaded movie: position and duration in seconds, playing and looping state.</summary>
public class AVProWindowsMedia
{
    internal readonly VideoClock clock = new VideoClock();

    public float PositionSeconds
    {
        get { return (float)clock.Position; }
        set { clock.Seek(value); }
    }

    public float DurationSeconds { get { return (float)clock.Duration; } }
    public bool IsPlaying { get { return clock.IsPlaying; } }
    public bool Loop { get { return clock.Loop; } set { clock.Loop = value; } }
}

public class AVProWindowsMediaMovie : MonoBehaviour
{
    public string _folder = "";
    public string _filename = "";
    public bool _loop;
    public float _volume = 1f;

    private AVProWindowsMedia movie;

    /// <summary>The loaded movie; null while none is loaded.</summary>
    public AVProWindowsMedia MovieInstance { get { return movie; } }

    /// <summary>Loads _folder/_filename; false when the file can't be opened.</summary>
    public bool LoadMovie(bool autoPlay)
    {
        UnloadMovie();
        var m = new AVProWindowsMedia();
        string path = string.IsNullOrEmpty(_folder) ? _filename : System.IO.Path.Combine(_folder, _filename);
        if (!m.clock.Open(path))
        {
            Debug.LogError("[AVProWindowsMedia] Loading movie failed: " + path);
            return false;
        }
        m.Loop = _loop;
        movie = m;
        if (autoPlay) movie.clock.Play();
        return true;
    }

    public void UnloadMovie()
    {
        if (movie != null) movie.clock.Close();
        movie = null;
    }

    public void Play()
    {
        if (movie == null) return;
        movie.Loop = _loop;
        movie.clock.Play();
    }

    public void Pause()
    {
        if (movie != null) movie.clock.Pause();
    }

    private void OnDestroy() { UnloadMovie(); }
}

public class AVProWindowsMediaMaterialApply : MonoBehaviour
{
    public Material _material;
    public AVProWindowsMediaMovie _movie;
}
