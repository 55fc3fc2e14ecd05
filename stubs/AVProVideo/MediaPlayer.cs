// Stand-in for AVPro Video (RenderHeads.Media.AVProVideo): MediaPlayer with its control and info
// interfaces, its platform options and DisplayUGUI. No video is decoded here: a player opens a file
// that exists and plays it on the frame clock (StubsVideo.VideoClock), times in milliseconds.
using StubsVideo;
using UnityEngine;

namespace RenderHeads.Media.AVProVideo
{
    public interface IMediaControl
    {
        bool IsPlaying();
        void SetLooping(bool looping);
        void Seek(float timeMs);
        float GetCurrentTimeMs();
    }

    public interface ITextureProducer
    {
        Texture GetTexture();
    }

    public interface IMediaInfo
    {
        float GetDurationMs();
    }

    public class Windows
    {
        public enum VideoApi
        {
            MediaFoundation = 0,
            DirectShow = 1
        }
    }

    public class MediaPlayer : MonoBehaviour
    {
        public enum FileLocation
        {
            AbsolutePathOrURL = 0,
            RelativeToProjectFolder = 1,
            RelativeToStreamingAssetsFolder = 2,
            RelativeToDataFolder = 3,
            RelativeToPeristentDataFolder = 4
        }

        public class PlatformOptions
        {
        }

        public class OptionsWindows : PlatformOptions
        {
            public Windows.VideoApi videoApi = Windows.VideoApi.MediaFoundation;
        }

        private class Player : IMediaControl, IMediaInfo, ITextureProducer
        {
            // Nothing is decoded, so there is never a frame.
            public Texture GetTexture() { return null; }
            public readonly VideoClock clock = new VideoClock();

            public bool IsPlaying() { return clock.IsPlaying; }
            public void SetLooping(bool looping) { clock.Loop = looping; }
            public void Seek(float timeMs) { clock.Seek(timeMs / 1000.0); }
            public float GetCurrentTimeMs() { return (float)(clock.Position * 1000.0); }
            public float GetDurationMs() { return (float)(clock.Duration * 1000.0); }
        }

        public FileLocation m_VideoLocation = FileLocation.RelativeToStreamingAssetsFolder;
        public string m_VideoPath = "";
        public bool m_Loop;
        public float m_Volume = 1f;
        public OptionsWindows _optionsWindows = new OptionsWindows();

        private Player player;

        /// <summary>The open video's control; null until a video is opened.</summary>
        public IMediaControl Control { get { return player; } }
        public IMediaInfo Info { get { return player; } }
        public ITextureProducer TextureProducer { get { return player; } }

        public PlatformOptions GetCurrentPlatformOptions() { return _optionsWindows; }

        private static string GetFilePath(string path, FileLocation location)
        {
            switch (location)
            {
                case FileLocation.RelativeToProjectFolder: return System.IO.Path.Combine(System.IO.Path.GetDirectoryName(Application.dataPath), path);
                case FileLocation.RelativeToStreamingAssetsFolder: return System.IO.Path.Combine(Application.streamingAssetsPath, path);
                case FileLocation.RelativeToDataFolder: return System.IO.Path.Combine(Application.dataPath, path);
                case FileLocation.RelativeToPeristentDataFolder: return System.IO.Path.Combine(Application.persistentDataPath, path);
                default: return path;
            }
        }

        /// <summary>Opens the file; false (and an error in the log) when it can't be opened.</summary>
        public bool OpenVideoFromFile(FileLocation location, string path, bool autoPlay = true)
        {
            m_VideoLocation = location;
            m_VideoPath = path;
            CloseVideo();
            var p = new Player();
            if (!p.clock.Open(GetFilePath(path, location)))
            {
                Debug.LogError("[AVProVideo] Error: Loading failed.  File not found, codec not supported, video resolution too high or insufficient system resources. " + path);
                return false;
            }
            p.clock.Loop = m_Loop;
            player = p;
            if (autoPlay) Play();
            return true;
        }

        public void CloseVideo()
        {
            if (player != null) player.clock.Close();
            player = null;
        }

        public void Play()
        {
            if (player != null) player.clock.Play();
        }

        public void Pause()
        {
            if (player != null) player.clock.Pause();
        }

        public void Stop()
        {
            if (player != null) player.clock.Pause();
        }

        public void Rewind(bool pause)
        {
            if (player == null) return;
            if (pause) player.clock.Pause();
            player.clock.Seek(0);
        }

        private void OnDestroy() { CloseVideo(); }
    }

    /// <summary>
    /// Shows a MediaPlayer's video on the UI. The engine's UI graphic base belongs to the UI
    /// stand-in; here it is a component with the player and the material that it draws with.
    /// </summary>
    public class DisplayUGUI : MonoBehaviour
    {
        public MediaPlayer _mediaPlayer;
        public Material material { get; set; }
    }
}
