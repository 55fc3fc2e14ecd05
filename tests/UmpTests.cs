using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using UMP;
using UMP.DefinedArguments;
using UMP.Interfaces;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class UmpTestHost : MonoBehaviour { }

    /// <summary>002: media play through StandaloneMediaPlayer and the real libVLC into a texture.</summary>
    [Collection("engine")]
    public class UmpTests : IMediaListener
    {
        private readonly List<string> events = new List<string>();
        private UmpTestHost host;

        public UmpTests() { TestEngine.Init(); }

        void IPlayerOpeningListener.OnPlayerOpening() { events.Add("opening"); }
        void IPlayerBufferingListener.OnPlayerBuffering() { }
        void IPlayerPlayingListener.OnPlayerPlaying() { events.Add("playing"); }
        void IPlayerPausedListener.OnPlayerPaused() { events.Add("paused"); }
        void IPlayerStoppedListener.OnPlayerStopped() { events.Add("stopped"); }
        void IPlayerEndReachedListener.OnPlayerEndReached() { events.Add("end"); }
        void IPlayerEncounteredErrorListener.OnPlayerEncounteredError() { events.Add("error"); }

        private static string Data(string name)
        {
            var dir = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory);
            while (!File.Exists(Path.Combine(dir.FullName, "data", name))) dir = dir.Parent;
            return Path.Combine(dir.FullName, "data", name);
        }

        /// <summary>Runs engine frames in real time until the condition holds; false after the timeout.</summary>
        private static bool RunUntil(Func<bool> condition, double seconds = 15)
        {
            var end = DateTime.UtcNow.AddSeconds(seconds);
            while (!condition())
            {
                if (DateTime.UtcNow > end) return false;
                EngineHost.RunFrame();
                Thread.Sleep(10);
            }
            return true;
        }

        private StandaloneMediaPlayer NewPlayer(GameObject screen, DefinedArgs args = null)
        {
            host = new GameObject("ump").AddComponent<UmpTestHost>();
            var player = args == null ? new StandaloneMediaPlayer(host, new[] { screen }) : new StandaloneMediaPlayer(host, new[] { screen }, args);
            player.AddMediaListener(this);
            return player;
        }

        private void Dispose(StandaloneMediaPlayer player, GameObject screen)
        {
            player.Release();
            UnityEngine.Object.Destroy(host.gameObject);
            UnityEngine.Object.Destroy(screen);
            EngineHost.RunFrame();
        }

        [Fact]
        public void VideoAndSoundPlayIntoTheTextureWithEventsAndSnapshot()
        {
            var screen = new GameObject("screen");
            screen.AddComponent<MeshRenderer>().material = new Material(Shader.Find("Unlit/Texture"));
            var player = NewPlayer(screen);
            Texture2D created = null;
            string snapshot = null;
            long maxTime = 0;
            float maxPosition = 0;
            player.EventManager.PlayerTextureCreatedListener += t => created = t;
            player.EventManager.PlayerSnapshotTakenListener += f => snapshot = f;
            player.EventManager.PlayerTimeChangedListener += t => maxTime = Math.Max(maxTime, t);
            player.EventManager.PlayerPositionChangedListener += p => maxPosition = Math.Max(maxPosition, p);

            player.SetDataSource(new Uri(Data("red.mp4")));
            Assert.True(player.Play());
            Assert.True(RunUntil(() => player.IsReady && created != null && created.GetPixel(32, 24).r > 0.9f));
            Assert.Same(created, screen.GetComponent<Renderer>().material.mainTexture);
            Assert.Equal(new Vector2(64, 48), player.GetVideoSize());
            Color pixel = created.GetPixel(32, 24);
            Assert.True(pixel.g < 0.1f && pixel.b < 0.1f, "pixel " + pixel);
            string shots = Path.Combine(TestEngine.Root, "snapshots");
            Directory.CreateDirectory(shots);
            player.TakeSnapShot(shots + Path.DirectorySeparatorChar);
            Assert.True(RunUntil(() => events.Contains("end")));
            Assert.True(RunUntil(() => snapshot != null, 2));
            Assert.True(File.Exists(snapshot) && snapshot.StartsWith(shots), snapshot);
            var shot = new Texture2D(2, 2);
            Assert.True(shot.LoadImage(File.ReadAllBytes(snapshot)) && shot.GetPixel(32, 24).r > 0.9f);
            Assert.True(events.IndexOf("opening") < events.IndexOf("playing") && events.IndexOf("playing") < events.IndexOf("end"), string.Join(" ", events));
            Assert.DoesNotContain("error", events);
            Assert.True(maxTime > 1000 && maxPosition > 0.5f, maxTime + " ms, " + maxPosition);

            // Without a sound device (as on this machine) libVLC's audio output fails and the sound runs unpaced.
            events.Clear();
            maxTime = 0;
            int tracks = 0;
            player.Stop();
            player.SetDataSource(new Uri(Data("tone.wav")));
            Assert.True(player.Play());
            Assert.True(RunUntil(() => { tracks = Math.Max(tracks, player.AudioTracks.Length); return events.Contains("end"); }));
            Assert.True(events.IndexOf("playing") < events.IndexOf("end"), string.Join(" ", events));
            Assert.True(tracks > 0 && maxTime > 0 && player.GetLength() == 1500, tracks + " tracks, " + maxTime + " ms");
            Dispose(player, screen);
        }

        [Fact]
        public void DefinedArgsBuildTheOptionsThatLibVLCStartsWith()
        {
            var defined = new DefinedArgs(new[] { "--no-video-title-show", "no-dashes", "--file-caching=500" })
            {
                NetworkCaching = 1000,
                ClockSynchro = DefinedArgs.ArgsState.Enable,
                NetworkSynchronisation = DefinedArgs.ArgsState.Enable,
                InputRecordNative = DefinedArgs.ArgsState.Disable
            };
            string[] args = defined.GetArgs();
            Assert.Equal(new[] { "--no-video-title-show", "--file-caching=500" }, args.Take(2));
            Assert.DoesNotContain("no-dashes", args);
            Assert.Single(args, a => a.StartsWith("--file-caching"));
            foreach (var a in new[] { "--network-caching=1000", "--cr-average=40", "--clock-synchro=1", "--network-synchronisation", "--no-input-record-native", "--avcodec-hw=any" })
                Assert.Contains(a, args);

            // The lookup reads libVLC's first audio output module and its devices; nothing matches this.
            // The program's Debug logs only in debug mode.
            lanroLia_XML.debugOutput = true;
            var logs = new List<string>();
            Application.LogCallback log = (message, stack, type) => logs.Add(message);
            Application.logMessageReceived += log;
            try
            {
                Assert.Equal("", DefinedArgs.GetAudioOutputDevice("no such audio device"));
            }
            finally
            {
                Application.logMessageReceived -= log;
                lanroLia_XML.debugOutput = false;
            }
            Assert.Contains(logs, l => l.StartsWith("GetAudioOutputDevice: Can't"));
            Assert.DoesNotContain(defined.GetArgs(), a => a.Contains("audio-device"));

            // libVLC takes the options: the player's instance is made with them.
            var screen = new GameObject("screen");
            Dispose(NewPlayer(screen, defined), screen);
        }

        [Fact]
        public void MissingFileEndsInTheErrorEvent()
        {
            var screen = new GameObject("screen");
            var player = NewPlayer(screen);
            player.SetDataSource(new Uri(Path.Combine(TestEngine.Root, "no-such-movie.mp4")));
            player.Play();
            Assert.True(RunUntil(() => events.Contains("error")));
            Assert.DoesNotContain("playing", events);
            Assert.Contains("no-such-movie.mp4", player.GetLastError());
            Dispose(player, screen);
        }
    }
}
