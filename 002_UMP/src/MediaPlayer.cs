using System;
using UMP.Interfaces;
using UnityEngine;

namespace UMP
{
    /// <summary>
    /// What every platform's player offers: the media source, playback control, tracks, and the
    /// objects that show the video texture.
    /// </summary>
    public abstract class MediaPlayer
    {
        public abstract GameObject[] VideoOutputObjects { get; set; }

        public abstract MediaEventManager EventManager { get; }

        public abstract void AddMediaListener(IMediaListener listener);

        public abstract void RemoveMediaListener(IMediaListener listener);

        /// <summary>
        /// Sets the media to play, as a URI (file, http, rtsp ...).
        /// </summary>
        public abstract void SetDataSource(Uri path);

        public abstract Int32 GetVideoWidth();

        public abstract Int32 GetVideoHeight();

        public abstract Vector2 GetVideoSize();

        /// <summary>
        /// True when playback could be started.
        /// </summary>
        public abstract Boolean Play();

        public abstract void Pause();

        public abstract void Stop();

        /// <summary>
        /// Frees the native player; the object is unusable afterwards.
        /// </summary>
        public abstract void Release();

        /// <summary>
        /// Length of the current media in milliseconds.
        /// </summary>
        public abstract Int64 GetLength();

        public abstract String GetFormattedLength(Boolean detail);

        public abstract Boolean SetSubtitleFile(Uri path);

        public abstract TrackDescription[] SpuTracks { get; }

        public abstract TrackDescription SpuTrack { get; set; }

        public abstract TrackDescription[] AudioTracks { get; }

        public abstract TrackDescription AudioTrack { get; set; }

        /// <summary>
        /// Volume in percent; 100 is unattenuated.
        /// </summary>
        public abstract Int32 Volume { get; set; }

        /// <summary>
        /// Playback time in milliseconds.
        /// </summary>
        public abstract Int64 Time { get; set; }

        /// <summary>
        /// Playback position as a fraction of the length, 0 to 1.
        /// </summary>
        public abstract float Position { get; set; }

        public abstract Boolean Mute { get; set; }

        public abstract Boolean IsPlaying { get; }

        public abstract Boolean IsReady { get; }

        public abstract Boolean AbleToPlay { get; }

        public abstract Single PlaybackRate { get; set; }

        public abstract Boolean AutoClearVideoTexture { get; set; }

        public abstract Int32 FrameCounter { get; }

        public abstract Single Fps { get; }
    }
}
