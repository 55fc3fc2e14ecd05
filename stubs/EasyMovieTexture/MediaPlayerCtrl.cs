// Stand-in for Easy Movie Texture (MediaPlayerCtrl): the mobile movie player. No video is decoded
// here: Load opens a local file and the player runs on the frame clock (StubsVideo.VideoClock),
// times in milliseconds; the materials added to the mapper are kept.
using System.Collections.Generic;
using StubsVideo;
using UnityEngine;

public class MediaPlayerCtrl : MonoBehaviour
{
    public enum MEDIAPLAYER_STATE
    {
        NOT_READY = 0,
        READY = 1,
        END = 2,
        PLAYING = 3,
        PAUSED = 4,
        STOPPED = 5,
        ERROR = 6
    }

    public string m_strFileName = "";
    public bool m_bLoop;

    private readonly VideoClock clock = new VideoClock();
    private readonly List<Material> mappedMaterials = new List<Material>();
    private MEDIAPLAYER_STATE state = MEDIAPLAYER_STATE.NOT_READY;
    private bool playWhenReady;
    private float volume = 1f;

    public void Load(string strFileName)
    {
        m_strFileName = strFileName;
        playWhenReady = false;
        if (clock.Open(strFileName)) state = MEDIAPLAYER_STATE.READY;
        else
        {
            Debug.LogError("MediaPlayerCtrl: can't open " + strFileName);
            state = MEDIAPLAYER_STATE.ERROR;
        }
    }

    /// <summary>Plays now when the movie is loaded, else as soon as a load succeeds.</summary>
    public void PlayWhenReady()
    {
        if (state == MEDIAPLAYER_STATE.NOT_READY || state == MEDIAPLAYER_STATE.ERROR) { playWhenReady = true; return; }
        Play();
    }

    public void Play()
    {
        if (!clock.IsOpen) return;
        clock.Loop = m_bLoop;
        clock.Play();
        state = MEDIAPLAYER_STATE.PLAYING;
    }

    public void Pause()
    {
        if (state != MEDIAPLAYER_STATE.PLAYING) return;
        clock.Pause();
        state = MEDIAPLAYER_STATE.PAUSED;
    }

    public void Stop()
    {
        if (!clock.IsOpen) return;
        clock.Stop();
        state = MEDIAPLAYER_STATE.STOPPED;
    }

    public void UnLoad()
    {
        clock.Close();
        state = MEDIAPLAYER_STATE.NOT_READY;
    }

    public void SeekTo(int iSeek) { clock.Seek(iSeek / 1000.0); }
    public int GetSeekPosition() { return (int)(clock.Position * 1000.0); }
    public int GetDuration() { return (int)(clock.Duration * 1000.0); }

    public MEDIAPLAYER_STATE GetCurrentState()
    {
        if (state == MEDIAPLAYER_STATE.PLAYING)
        {
            clock.Loop = m_bLoop;
            if (clock.IsFinished) state = MEDIAPLAYER_STATE.END;
        }
        return state;
    }

    public void AddMaterialToMapper(Material mat)
    {
        if (mat != null && !mappedMaterials.Contains(mat)) mappedMaterials.Add(mat);
    }

    public bool SetVolume(float fVolume)
    {
        volume = Mathf.Clamp01(fVolume);
        return true;
    }

    private void Update()
    {
        if (playWhenReady && state == MEDIAPLAYER_STATE.READY)
        {
            playWhenReady = false;
            Play();
        }
    }

    private void OnDestroy() { UnLoad(); }
}
