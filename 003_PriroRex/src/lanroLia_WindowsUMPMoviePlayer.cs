using System;
using System.IO;
using System.Linq;
using UMP;
using UnityEngine;

/// <summary>
/// Provides lanroLia_iMovie on top of UMP's StandaloneMediaPlayer (libVLC), which draws each frame
/// into the renderers of videoOutputObjects. The player is made once, by InitPlayer.
/// </summary>
public class lanroLia_WindowsUMPMoviePlayer : MonoBehaviour, lanroLia_iMovie
{
    public GameObject[] videoOutputObjects = new GameObject[0];

    private StandaloneMediaPlayer player;
    private bool shouldLoop = true;

    public void InitPlayer()
    {
        if (player != null)
            return;
        player = new StandaloneMediaPlayer(this, videoOutputObjects);
        player.EventManager.PlayerEndReachedListener += OnEndReached;
    }

    // libVLC stops at the end; a looping video starts again from the beginning.
    private void OnEndReached()
    {
        if (shouldLoop)
        {
            player.Stop();
            player.Play();
        }
    }

    public void Play()
    {
        if (player == null) { return; }
        player.Play();
    }

    public void Play(string path, lanroLia_MovieManager.LivestreamData streamData = null)
    {
        if (player == null) { return; }
        player.Stop();
        string source = streamData != null && streamData.isValidStream ? streamData.url : path;
        Debug.Log("THE PATH TO THE MOVIE IS: " + source);
        player.SetDataSource(new Uri(Uri.IsWellFormedUriString(source, UriKind.Absolute) ? source : Path.GetFullPath(source)));
        player.Play();
    }

    public void Play(Renderer obj, string path, lanroLia_MovieManager.LivestreamData streamData = null)
    {
        Play(path, streamData);
    }

    public void Pause()
    {
        if (player == null) { return; }
        player.Pause();
    }

    public void BackToStart()
    {
        if (player == null) { return; }
        player.Time = 0;
    }

    public void SetTime(float time)
    {
        if (player == null) { return; }
        player.Time = (long)(time * 1000);
    }

    public float GetTime()
    {
        return player != null ? player.Time / 1000f : 0;
    }

    public float GetDuration()
    {
        return player != null ? player.GetLength() / 1000f : 0;
    }

    public void Stop()
    {
        if (player == null) { return; }
        player.Stop();
    }

    public bool SetVolume(float volume)
    {
        if (player == null) { return false; }
        player.Volume = Mathf.RoundToInt(Mathf.Clamp01(volume) * 100);
        return true;
    }

    public bool isPlaying()
    {
        return player != null && player.IsPlaying;
    }

    public void AddObjToRenderer(GameObject obj)
    {
        if (player == null) { return; }
        player.VideoOutputObjects = player.VideoOutputObjects.Concat(new[] { obj }).ToArray();
    }

    public void loop(bool enable)
    {
        shouldLoop = enable;
    }

    // The player draws into its output objects itself; there is no material mapper to switch.
    public void ActivateMaterialMapper(bool activate)
    {
    }

    void OnDestroy()
    {
        if (player != null)
            player.Release();
    }
}
