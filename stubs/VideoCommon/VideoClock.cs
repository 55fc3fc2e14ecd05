// Shared by the video player stand-ins (AVPro Video, AVPro Windows Media, Easy Movie Texture): no
// video is decoded here, so a player is a playback clock on the engine's frame clock over a file
// that exists, with the duration that an MP4/MOV file's header gives (0 where it can't be read).
using System;
using System.IO;
using System.Text;
using UnityEngine;

namespace StubsVideo
{
    internal sealed class VideoClock
    {
        private bool playing;
        private float startedAt;
        private double pausedPosition;

        public string Path { get; private set; }
        public bool IsOpen { get; private set; }
        /// <summary>Seconds; 0 when unknown.</summary>
        public double Duration { get; private set; }
        public bool Loop { get; set; }

        /// <summary>Opens a local file (a file:// address is taken as its path); false when it doesn't exist.</summary>
        public bool Open(string pathOrUrl)
        {
            Close();
            string path = LocalPath(pathOrUrl);
            if (path == null || !File.Exists(path)) return false;
            Path = path;
            Duration = Mp4Duration(path);
            IsOpen = true;
            return true;
        }

        public void Close()
        {
            IsOpen = false;
            playing = false;
            pausedPosition = 0;
            Duration = 0;
            Path = null;
        }

        public static string LocalPath(string pathOrUrl)
        {
            if (string.IsNullOrEmpty(pathOrUrl)) return null;
            if (pathOrUrl.StartsWith("file://", StringComparison.OrdinalIgnoreCase))
                return Uri.UnescapeDataString(pathOrUrl.Substring(7));
            if (pathOrUrl.Contains("://")) return null;
            return pathOrUrl;
        }

        public void Play()
        {
            if (!IsOpen || playing) return;
            if (Duration > 0 && pausedPosition >= Duration && !Loop) pausedPosition = 0;
            startedAt = Time.unscaledTime;
            playing = true;
        }

        public void Pause()
        {
            if (!playing) return;
            pausedPosition = Position;
            playing = false;
        }

        public void Stop()
        {
            playing = false;
            pausedPosition = 0;
        }

        public void Seek(double seconds)
        {
            double p = Math.Max(0, seconds);
            if (Duration > 0) p = Math.Min(p, Duration);
            pausedPosition = p;
            if (playing) startedAt = Time.unscaledTime;
        }

        /// <summary>Seconds played; at the end a clip that doesn't loop stops.</summary>
        public double Position
        {
            get
            {
                if (!playing) return pausedPosition;
                double p = pausedPosition + (Time.unscaledTime - startedAt);
                if (Duration <= 0) return p;
                if (Loop) return p % Duration;
                if (p >= Duration)
                {
                    playing = false;
                    pausedPosition = Duration;
                    return Duration;
                }
                return p;
            }
        }

        public bool IsPlaying { get { double p = Position; return playing; } }
        public bool IsFinished { get { return IsOpen && !Loop && Duration > 0 && Position >= Duration; } }

        /// <summary>The movie header's duration of an MP4/MOV file in seconds, 0 where there is none.</summary>
        public static double Mp4Duration(string path)
        {
            try
            {
                using (var f = File.OpenRead(path))
                {
                    long moov = FindBox(f, 0, f.Length, "moov");
                    if (moov < 0) return 0;
                    long moovEnd = moov + BoxSize(f, moov);
                    long mvhd = FindBox(f, moov + 8, moovEnd, "mvhd");
                    if (mvhd < 0) return 0;
                    f.Position = mvhd + 8;
                    int version = f.ReadByte();
                    f.Position += 3;
                    long timescale, duration;
                    if (version == 1)
                    {
                        f.Position += 16;
                        timescale = ReadBig(f, 4);
                        duration = ReadBig(f, 8);
                    }
                    else
                    {
                        f.Position += 8;
                        timescale = ReadBig(f, 4);
                        duration = ReadBig(f, 4);
                    }
                    return timescale > 0 ? (double)duration / timescale : 0;
                }
            }
            catch (Exception)
            {
                return 0;
            }
        }

        private static long ReadBig(Stream s, int bytes)
        {
            long v = 0;
            for (int i = 0; i < bytes; i++)
            {
                int b = s.ReadByte();
                if (b < 0) throw new EndOfStreamException();
                v = (v << 8) | (uint)b;
            }
            return v;
        }

        private static long BoxSize(Stream s, long at)
        {
            s.Position = at;
            long size = ReadBig(s, 4);
            ReadBig(s, 4);
            if (size == 1) size = ReadBig(s, 8);
            else if (size == 0) size = s.Length - at;
            return size;
        }

        private static long FindBox(Stream s, long from, long to, string type)
        {
            long at = from;
            while (at + 8 <= to)
            {
                s.Position = at + 4;
                var name = new byte[4];
                if (s.Read(name, 0, 4) != 4) return -1;
                long size = BoxSize(s, at);
                if (Encoding.ASCII.GetString(name) == type) return at;
                if (size < 8) return -1;
                at += size;
            }
            return -1;
        }
    }
}
