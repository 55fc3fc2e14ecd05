using UnityEngine;
using UnityEngine.Video;

/// <summary>
/// Custom interface for movie provider
/// </summary>
public interface lanroLia_iMovie
{
    /// <summary>
    /// Use to initalize player. Only needed for components like WMVMediaPlayer
    /// </summary>
    void InitPlayer();

    /// <summary>
    /// Calling this method will start the currently set movie.
    /// </summary>
    void Play();

    /// <summary>
    /// Streams a movie from the hardrive or webserver.
    /// Support for Quicktime, Windows Media, XVID, DivX, OGG, and other formats is optionally available.
    /// </summary>
    /// <param name="path"></param>
    void Play(string path, lanroLia_MovieManager.LivestreamData liveStreamData = null);

    /// <summary>
    /// Streams a movie from the hardrive or webserver.
    /// Support for Quicktime, Windows Media, XVID, DivX, OGG, and other formats is optionally available.
    /// Custom renderer.
    /// </summary>
    /// <param name="obj"></param>
    /// <param name="path"></param>
    void Play(Renderer obj, string path, lanroLia_MovieManager.LivestreamData liveStreamData = null);

    /// <summary>
    /// Calling this method will pause the currently playing movie.
    /// It'll continue from that point when you call the play method.
    /// </summary>
    void Pause();

    /// <summary>
    /// Jumps to the start of the movie.
    /// </summary>
    void BackToStart();

    /// <summary>
    /// Jumps to a given time within the movie.
    /// </summary>
    void SetTime(float time);

    /// <summary>
    /// Returns movies current time.
    /// </summary>
    /// <returns></returns>
    float GetTime();

    /// <summary>
    /// Returns movies duration.
    /// </summary>
    /// <returns></returns>
    float GetDuration();

    /// <summary>
    /// Stop a movie.
    /// </summary>
    void Stop();

    /// <summary>
    /// Set the movie volume
    /// </summary>
    /// <returns>True, if the loudness was set.</returns>
    bool SetVolume(float volume);

    /// <summary>
    /// Is the movie playing?
    /// </summary>
    /// <returns>True if a movie is currently playing.</returns>
    bool isPlaying();

    /// <summary>
    /// add a new gameojbect with an renderer
    /// </summary>
    /// <param name="obj"></param>
    void AddObjToRenderer(GameObject obj);

    /// <summary>
    /// enable or disable looping
    /// </summary>
    /// <param name="enable"></param>
    void loop(bool enable);

    /// <summary>
    /// activate the mapper material instead of the original movie material
    /// </summary>
    void ActivateMaterialMapper(bool activate);
}
