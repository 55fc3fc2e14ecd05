using System;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Threading;
using Player;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using Xunit;

namespace Tests
{
    /// <summary>Slideshows, sound and video in the tour player, on a tour made here.</summary>
    [Collection("engine")]
    public class MediaTests : IDisposable
    {
        private readonly Host host = new Host();
        private const string Slides = "app_folder/SlideshowPanel/InfoPanel/SlideshowManager/";

        public MediaTests()
        {
            TestEngine.Init();
            EngineHost.Reset();
            PlayerPrefs.DeleteAll();
            lanroLia_SceneManager.RefreshDataPath();
            Physics.lookTarget = null;
            lanroLia_XML.debugOutput = false;
        }

        public void Dispose()
        {
            Physics.lookTarget = null;
            EngineHost.Reset();
            lanroLia_XML.debugOutput = false;
        }

        [Fact]
        public void ASlideshowHotspotShowsPicturesAVideoAndAPageInOrder()
        {
            var tour = new MediaTour();
            tour.Picture("1_1/slides/a.png", 64, 32);
            tour.Picture("1_1/slides/b_stereoh.png", 128, 32);
            tour.Copy("red.mp4", "1_1/slides/c.mp4");
            tour.Silence("1_1/slides/sounds/ping.wav", 1);
            tour.Slideshow = "<browser url=\"http://127.0.0.1:1/page.html\" position=\"3\" /><slidespots>" +
                "<slidespot_sound posx=\"0.2\" posy=\"0.5\" scale=\"1\" corresponding_file=\"a.png\" icon=\"\" sound_file=\"sounds/ping.wav\" autostart=\"true\" />" +
                "<slidespot_text posx=\"0.8\" posy=\"0.5\" scale=\"1\" corresponding_file=\"a.png\" icon=\"\" text=\"Harbour\" fontsize=\"20\" />" +
                "</slidespots>";
            // Presentation notes on: the presenter's clock counts up beside them.
            tour.Overlay = "<notes><note>Welcome</note></notes>";
            string settings = Path.Combine(Path.GetDirectoryName(tour.Folder), "settings.xml");
            File.WriteAllText(settings, File.ReadAllText(settings).Replace("<PresentationNotes>false", "<PresentationNotes>true"));
            tour.Write();
            Boot();
            var clock = Run(() => UnityEngine.Object.FindObjectOfType<lanroLia_PresentationTimer>());
            Assert.True(Run(() => clock.isActiveAndEnabled && clock.text.text == "0"), "the presentation clock runs");

            var manager = OpenSlideshow();
            Assert.True(Run(() => manager.currenfile.EndsWith("a.png") && manager.localTexture != null && manager.localTexture.width == 64), "the first slide shows");
            var panel = manager.GetComponent<Renderer>().material;
            var stereo = manager.stereoPanel.GetComponent<Renderer>().material;
            Assert.Equal(new Vector2(1, 1), panel.mainTextureScale);
            // The first slide's spots: a sound and a text.
            var spots = manager.slideSpotParent.GetComponentsInChildren<lanroLia_SlideshowSpot>();
            Assert.Equal(2, spots.Length);
            Assert.Equal("Harbour", spots.Select(x => x.GetComponentInChildren<TMPro.TextMeshProUGUI>()).Single(t => t.enabled).text);
            Assert.True(Run(() => lanroLia_SlideshowSpot.source != null && lanroLia_SlideshowSpot.source.isPlaying && lanroLia_SlideshowSpot.source.clip.name == "ping"), "the sound spot plays");

            // Autoplay moves on after the picture time; the side-by-side picture shows one half to each eye.
            Assert.True(Run(() => manager.currenfile.EndsWith("b_stereoh.png") && manager.localTexture.width == 128), "autoplay shows the next slide");
            Assert.Equal(new Vector2(0.5f, 1), panel.mainTextureScale);
            Assert.Equal(new Vector2(0.5f, 0), stereo.mainTextureOffset);
            Assert.True(Run(() => manager.slideSpotParent.GetComponentsInChildren<lanroLia_SlideshowSpot>().Length == 0), "the spots go with their slide");

            // Pause, then next by hand: the video plays through libVLC and the time slider follows it.
            Send("click " + Slides + "buttonPlayPauseParent/playPauseButton", "click " + Slides + "buttonRight");
            Assert.EndsWith("c.mp4", manager.currenfile);
            var slider = manager.videoControls.GetComponent<lanroLia_UITimeSlider>();
            Assert.True(Run(() => manager.movie.isPlaying() && slider.slider.value > 0.1f), "the video plays and the slider follows it");
            Assert.True(manager.videoControls.activeInHierarchy, "the video controls show");
            Assert.Equal(2f, slider.Duration, 1);
            // The seek bar shows when the crosshair comes onto the controls.
            Assert.False(slider.slider.gameObject.activeSelf);
            Send("look " + Slides + "videoControls", "wait 2");
            Assert.True(slider.slider.gameObject.activeSelf, "the seek bar shows");
            Send("click " + Slides + "videoControls/PlayPause");
            Assert.False(manager.movie.isPlaying());
            Send("click " + Slides + "videoControls/Reset");
            Assert.True(Run(() => manager.movie.GetTime() < 0.1f), "the video goes back to its start");
            Send("click " + Slides + "videoControls/PlayPause");
            Assert.True(Run(() => manager.movie.isPlaying()), "the video plays on");

            // The page comes fourth, then the show starts over.
            Send("click " + Slides + "buttonRight");
            Assert.Equal("http://127.0.0.1:1/page.html", manager.currenfile);
            Assert.True(manager.browser.activeSelf && !manager.videoControls.activeSelf, "the page shows");
            // Its buttons step through the settings' three browser URLs, round from the first to the last.
            var urls = typeof(LANROLIA_BrowserChangeURL).GetField("currentURLIndex", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
            Send("click " + Slides + "browser/LastURL");
            Assert.Equal(2, urls.GetValue(manager.changeURLBrowser));
            Send("click " + Slides + "browser/NextURL");
            Assert.Equal(0, urls.GetValue(manager.changeURLBrowser));
            Send("click " + Slides + "buttonRight");
            Assert.True(Run(() => manager.currenfile.EndsWith("a.png") && manager.localTexture.width == 64), "the show starts over");

            // In the editor the slide's coordinates under the gaze show, for placing slide spots.
            if (UnityEngine.Object.FindObjectOfType<lanroLia_NetToolReddot>() == null)
                TestEngine.StartTour(host);
            var coords = UnityEngine.Object.FindObjectOfType<lanroLia_SlideSpotHelper>().GetComponentInChildren<TMPro.TextMeshProUGUI>();
            var spot = Run(() => manager.slideSpotParent.GetComponentInChildren<lanroLia_SlideshowSpot>());
            Send("look " + PathOf(spot.gameObject), "key LeftControl E");
            // The spot stands at posx 0.2, posy 0.5.
            Assert.True(Run(() => coords.enabled && coords.text == "X: 0.200 Y: 0.500"), "the coordinates show");
            Send("key LeftControl E");
            Assert.True(Run(() => !LANROLIA_Editor.EditorMode && !coords.enabled), "they go with the editor");
            Assert.Empty(Exceptions());
        }

        /// <summary>A location's presentation notes show in the rows and scroll by one note with the DigiVert axis, within the notes.</summary>
        [Fact]
        public void ThePresentationNotesScrollByOneNoteWithinTheLocationsNotes()
        {
            var tour = new MediaTour();
            tour.SecondLocationContent = "<notes><note>A</note><note>B</note><note>C</note><note>D</note><note>E</note></notes>";
            string settings = Path.Combine(Path.GetDirectoryName(tour.Folder), "settings.xml");
            File.WriteAllText(settings, File.ReadAllText(settings).Replace("<PresentationNotes>false", "<PresentationNotes>true"));
            tour.Write();
            Boot();
            var scene = UnityEngine.Object.FindObjectOfType<lanroLia_SceneManager>();
            var notes = Run(() => GameObject.Find("HUD/PresentationNotes"));
            string Rows() => string.Join(" ", notes.transform.Find("Rows").GetComponentsInChildren<UnityEngine.UI.Text>(true).Select(t => t.text));
            Assert.True(Run(() => scene.getCurrentLocationId() == "1_1" && !notes.activeSelf), "a location without notes hides them");

            Send("key Period");
            Assert.True(Run(() => scene.getCurrentLocationId() == "1_2" && notes.activeSelf && Rows() == "A B C"), "the rows show the first notes");
            // Back at the first note, and on after the animation (one row height at the scroll speed).
            Send("key Keypad1", "wait 500");
            Assert.Equal("A B C", Rows());
            Send("key Keypad9", "wait 500");
            Assert.Equal("B C D", Rows());
            Send("key O", "wait 500");
            Assert.Equal("A B C", Rows());
            Assert.Empty(Exceptions());
        }

        [Fact]
        public void ASoundLoadsTheNextLocationAtItsEndAndAVideoLocationIsControlledAndReturnsAtItsEnd()
        {
            var tour = new MediaTour();
            // Longer than the splash box's four seconds, whose menu pauses the location's video as it opens.
            tour.Silence("1_1/tone.wav", 6);
            tour.BackgroundMusic = "tone.wav";
            tour.Copy("red.mp4", "1_1/overlay.mp4");
            tour.Overlay = "<overlaymedia spotID=\"9\" path=\"overlay.mp4\" p1=\"-1,1,5\" p2=\"1,1,5\" p3=\"1,-1,5\" p4=\"-1,-1,5\" />";
            tour.MusicEnd = "1_2";
            // The video location is a live stream: an .m3u file whose second line is the stream's URL.
            tour.Copy("red.mp4", "streams/red.mp4");
            tour.Text("1_2/live.m3u", "#EXTM3U\n" + new Uri(Path.Combine(tour.Folder, "streams/red.mp4")).AbsoluteUri + "\n");
            tour.SecondLocation = "onPanoEnd=\"loadLocAfterVideo\" goToLoc=\"1_1\" goalPan=\"0\" goalTilt=\"0\"";
            tour.SecondLocationContent = "<showVideoControls />";
            tour.Write();
            Boot();
            var scene = UnityEngine.Object.FindObjectOfType<lanroLia_SceneManager>();
            Assert.True(Run(() => scene.getCurrentLocationId() == "1_1"));

            // The location's sound plays; at its end the next location, a video, loads and plays through libVLC.
            var sound = Run(() => UnityEngine.Object.FindObjectsOfType<lanroLia_Sound>().FirstOrDefault(s => s.GetComponent<AudioSource>().isPlaying));
            Assert.NotNull(sound);
            Assert.Equal("tone", sound.GetComponent<AudioSource>().clip.name);
            var overlay = UnityEngine.Object.FindObjectOfType<lanroLia_Overlaymedia>();
            Assert.NotNull(overlay);
            bool overlayPlayed = false;
            Assert.True(Run(() =>
            {
                overlayPlayed |= overlay != null && overlay.movieManger.isPlaying() && overlay.movieManger.GetTime() > 0.2f && overlay.GetComponent<MeshRenderer>().enabled;
                return scene.getCurrentLocationId() == "1_2";
            }), "the sound's end loads the next location");
            Assert.Equal(LocationType.panoramaVideo, scene.getCurrentLocationType());
            Assert.Empty(UnityEngine.Object.FindObjectsOfType<LANROLIA_Webcam>());

            // The first location's overlay video played on its own plane through its own movie manager.
            Assert.True(overlayPlayed, "the overlay video plays");

            // Its controls show while the viewer looks down: play/pause, reset and a point of the seek bar
            // (it shows when the crosshair reaches it), each by a click.
            var movie = scene.MovieComponent;
            const string Controls = "app_folder/VideoControls/";
            Assert.True(Run(() => movie.isPlaying() && movie.GetTime() > 0.2f));
            Send("click " + Controls + "PlayPause");
            float pausedAt = movie.GetTime();
            GameObject.Find("Player/CameraMono").transform.localRotation = Quaternion.Euler(60f, 0f, 0f);
            Assert.True(Run(() => GameObject.Find("app_folder/VideoControls").GetComponent<lanroLia_PanelControl>().IsFadedIn), "the controls show");
            Assert.False(movie.isPlaying(), "paused");
            Assert.InRange(movie.GetTime(), pausedAt - 0.05f, pausedAt + 0.05f);
            Send("click " + Controls + "Reset");
            Assert.True(Run(() => movie.GetTime() < 0.1f), "back to the start");
            Send("look " + Controls + "VideoScrollbar", "wait 2", "click " + Controls + "VideoScrollbar/ScrollbarMenu/Point8", "look none");
            Assert.True(Run(() => Math.Abs(movie.GetTime() - 8 * movie.GetDuration() / 17) < 0.05f), "the eighth of 17 points");
            Assert.Equal("1_2", scene.getCurrentLocationId());
            Send("click " + Controls + "PlayPause");

            // The video plays on (its times reported as it goes); at its end the goal location loads again.
            float played = 0f, duration = 0f;
            Assert.True(Run(() =>
            {
                if (movie.isPlaying()) { played = Math.Max(played, movie.GetTime()); duration = movie.GetDuration(); }
                return scene.getCurrentLocationId() == "1_1";
            }), "the video's end loads the goal location");
            Assert.InRange(played, 0.3f, 2f);
            Assert.Equal(2f, duration, 1);
            Assert.Empty(Exceptions());
        }

        /// <summary>Before the splash ends the downloading tool fills a web slideshow's folder from the listing its URL serves.</summary>
        [Fact]
        public void AWebSlideshowIsFetchedFromItsListing()
        {
            var listener = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
            listener.Start();
            int port = ((System.Net.IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            var http = new System.Net.HttpListener();
            http.Prefixes.Add("http://127.0.0.1:" + port + "/");
            http.Start();
            var picture = MediaTour.PictureBytes(48, 16);
            var serving = new Thread(() =>
            {
                try
                {
                    while (true)
                    {
                        var c = http.GetContext();
                        string path = c.Request.Url.AbsolutePath;
                        byte[] body = path == "/gallery/" ? System.Text.Encoding.ASCII.GetBytes("one.png|two.png|") : path.EndsWith(".png") ? picture : new byte[0];
                        c.Response.StatusCode = body.Length > 0 ? 200 : 404;
                        c.Response.OutputStream.Write(body, 0, body.Length);
                        c.Response.Close();
                    }
                }
                catch (Exception) { }
            }) { IsBackground = true };
            serving.Start();
            try
            {
                var tour = new MediaTour(online: true);
                string slides = Path.Combine(tour.Folder, "1_1/slides");
                Directory.CreateDirectory(slides);
                tour.SlideshowAttributes += " weburl=\"http://127.0.0.1:" + port + "/gallery/\"";
                tour.Write();
                Boot();
                Assert.True(Run(() => UnityEngine.Object.FindObjectOfType<lanroLia_SlideshowDownloadingTool>().IsDone && Directory.GetFiles(slides).Length == 2), "the slides arrive");
                var manager = OpenSlideshow();
                Assert.True(Run(() => manager.currenfile.EndsWith("one.png") && manager.localTexture.width == 48), "the first fetched slide shows");
                Assert.Empty(Exceptions());
            }
            finally
            {
                http.Close();
            }
        }

        /// <summary>The layout follows the file name's tag: stereoh side by side, stereov top and bottom, a bare stereo by the shape.</summary>
        [Fact]
        public void StereoTagsPickTheSlideLayout()
        {
            var tour = new MediaTour();
            tour.Picture("1_1/slides/a_stereov.png", 64, 64);
            tour.Picture("1_1/slides/b_stereo.png", 128, 32);
            tour.Picture("1_1/slides/c_STEREO.png", 32, 128);
            tour.Copy("red.mp4", "1_1/slides/d_stereoh.mp4");
            tour.Picture("1_1/slides/e.png", 64, 32);
            tour.SlideshowAttributes = "playPauseEnabled=\"false\"";
            tour.Write();
            Boot();
            var manager = OpenSlideshow();
            var panel = manager.GetComponent<Renderer>().material;
            var stereo = manager.stereoPanel.GetComponent<Renderer>().material;
            Vector2 sideBySide = new Vector2(0.5f, 1), topAndBottom = new Vector2(1, 0.5f), whole = new Vector2(1, 1);

            var expected = new[]
            {
                Tuple.Create("a_stereov.png", topAndBottom, new Vector2(0, 0.5f), Vector2.zero),
                Tuple.Create("b_stereo.png", sideBySide, Vector2.zero, new Vector2(0.5f, 0)),
                Tuple.Create("c_STEREO.png", topAndBottom, new Vector2(0, 0.5f), Vector2.zero),
                Tuple.Create("d_stereoh.mp4", sideBySide, Vector2.zero, new Vector2(0.5f, 0)),
                Tuple.Create("e.png", whole, Vector2.zero, Vector2.zero),
            };
            foreach (var slide in expected)
            {
                Assert.True(Run(() => manager.currenfile.EndsWith(slide.Item1) && panel.mainTextureScale == slide.Item2), slide.Item1);
                Assert.Equal(slide.Item3, panel.mainTextureOffset);
                Assert.Equal(slide.Item4, stereo.mainTextureOffset);
                Assert.Equal(slide.Item2, stereo.mainTextureScale);
                Send("click " + Slides + "buttonRight");
            }
            Assert.Empty(Exceptions());
        }

        /// <summary>
        /// A clip's end moves on only where asked: a looping location sound starts over and keeps the
        /// location; a video slide's end (its last half second) shows the next slide while autoplay runs.
        /// </summary>
        [Fact]
        public void TheEndOfAClipMovesOnOnlyWhereAsked()
        {
            var tour = new MediaTour();
            tour.Silence("1_1/loop.wav", 1);
            tour.BackgroundMusic = "loop.wav";
            tour.Copy("red.mp4", "1_1/slides/a.mp4");
            tour.Picture("1_1/slides/b.png", 64, 32);
            tour.Picture("1_1/slides/c.png", 64, 32);
            tour.SlideshowAttributes = "playPauseEnabled=\"true\" pictureTime=\"30\"";
            tour.Write();
            Boot();
            var scene = UnityEngine.Object.FindObjectOfType<lanroLia_SceneManager>();
            var sound = Run(() => UnityEngine.Object.FindObjectsOfType<lanroLia_Sound>().FirstOrDefault(s => s.GetComponent<AudioSource>().isPlaying));
            Assert.NotNull(sound);

            var manager = OpenSlideshow();
            Assert.EndsWith("a.mp4", manager.currenfile);
            float played = 0f;
            var clock = new Stopwatch();
            Assert.True(Run(() =>
            {
                if (manager.movie.isPlaying()) { played = Math.Max(played, manager.movie.GetTime()); clock.Start(); }
                return manager.currenfile.EndsWith("b.png");
            }), "the video's end shows the next slide");
            // libVLC reports its time in steps, so the end shows in the time played and the time taken.
            Assert.InRange(played, 0.8f, 2f);
            Assert.InRange(clock.Elapsed.TotalSeconds, 1.2, 3);

            // The one-second sound has come round more than once and still plays, at the same location.
            Assert.True(sound.GetComponent<AudioSource>().isPlaying);
            Assert.Equal("1_1", scene.getCurrentLocationId());
            Assert.Empty(Exceptions());
        }

        /// <summary>The movie manager drives the backend that standalonePlayer names, with the scene's backend prefabs.</summary>
        [Fact]
        public void TheMovieManagerDrivesTheBackendItIsSetTo()
        {
            var tour = new MediaTour();
            tour.Copy("red.mp4", "1_1/slides/a.mp4");
            tour.Write();
            Boot();
            var scene = UnityEngine.Object.FindObjectOfType<lanroLia_SceneManager>().MovieComponent;
            Assert.Equal(lanroLia_MovieManager.VideoPlugins.UMP, scene.standalonePlayer);
            string clip = Path.Combine(tour.Folder, "1_1/slides/a.mp4");
            var backends = new[]
            {
                Tuple.Create(lanroLia_MovieManager.VideoPlugins.AVProVideo, typeof(lanroLia_AVProVideoMovie)),
                Tuple.Create(lanroLia_MovieManager.VideoPlugins.AVProWindowsMedia, typeof(lanroLia_AVProWindowsMediaMovie)),
                Tuple.Create(lanroLia_MovieManager.VideoPlugins.EasyMovieTexture, typeof(lanroLia_CardboardVideoPlayer)),
            };
            foreach (var backend in backends)
            {
                var go = new GameObject("Movie " + backend.Item1);
                go.SetActive(false);
                var movie = go.AddComponent<lanroLia_MovieManager>();
                movie.standalonePlayer = backend.Item1;
                movie.AVProVideoPrefab = scene.AVProVideoPrefab;
                movie.AVProPrefab = scene.AVProPrefab;
                movie.CardboardPrefab = scene.CardboardPrefab;
                go.SetActive(true);
                Assert.NotNull(go.GetComponentInChildren(backend.Item2));
                host.Frame();
                movie.Play(clip);
                Assert.True(Run(() => movie.isPlaying() && movie.GetTime() > 0.2f), backend.Item1 + " plays");
                movie.Pause();
                Assert.False(movie.isPlaying());
                movie.SetTime(1f);
                Assert.Equal(1f, movie.GetTime(), 1);
                movie.Stop();
                UnityEngine.Object.Destroy(go);
            }
            Assert.Empty(Exceptions());
        }

        /// <summary>Opens the location's slideshow the way the viewer does: look at its hotspot and click.</summary>
        private lanroLia_SlideshowManager OpenSlideshow()
        {
            var button = Run(() => UnityEngine.Object.FindObjectOfType<lanroLia_btnSlideshow>());
            Assert.NotNull(button);
            Send("look " + PathOf(button.gameObject), "wait 2", "key Mouse0");
            var manager = UnityEngine.Object.FindObjectOfType<lanroLia_PanelControlSlideshowCustomizer>().SlideManager;
            Assert.True(Run(() => manager.currenfile != ""), "the slideshow opens");
            return manager;
        }

        /// <summary>The run's exceptions, less the splash box's (the network menu it looks up is the conference part).</summary>
        private static Exception[] Exceptions()
        {
            return EngineHost.exceptions.Where(e => !(e.StackTrace ?? "").Contains("lanroLia_Splashbox")).ToArray();
        }

        private static string PathOf(GameObject go)
        {
            string path = go.name;
            for (Transform t = go.transform.parent; t != null; t = t.parent) path = t.name + "/" + path;
            return path;
        }

        private void Boot()
        {
            host.Boot();
            Assert.True(Run(() => SceneManager.GetActiveScene().name == "MainMenu" && UnityEngine.Object.FindObjectOfType<lanroLia_SceneManager>() != null), "the tour starts");
        }

        private void Send(params string[] commands)
        {
            TestEngine.Send(host, commands);
        }

        /// <summary>Runs frames until the condition holds (at most a few seconds of real time).</summary>
        private bool Run(Func<bool> condition, double seconds = 15)
        {
            return Run(() => condition() ? (object)true : null, seconds) != null;
        }

        private T Run<T>(Func<T> value, double seconds = 15) where T : class
        {
            var clock = Stopwatch.StartNew();
            while (true)
            {
                T v = value();
                if ((v is UnityEngine.Object o ? o != null : v != null) || clock.Elapsed.TotalSeconds >= seconds) return v;
                host.Frame();
                Thread.Sleep(1);
            }
        }
    }

    /// <summary>A player folder (TourMaker's settings, loading on demand) and a two-location tour "demo" whose first location has a slideshow hotspot.</summary>
    internal class MediaTour
    {
        public readonly string Folder;
        public string Slideshow = "", Overlay = "", SlideshowAttributes = "playPauseEnabled=\"true\" pictureTime=\"1\"", BackgroundMusic = "", MusicEnd = "", SecondLocation = "", SecondLocationContent = "";

        /// <summary>Offline unless asked: online, the start checks the connection against the tour server stand-in.</summary>
        public MediaTour(bool online = false)
        {
            Folder = TourMaker.Make(TestEngine.Root, "OnDemand", media: null, withLocations: false, online: online);
            Picture("1_1/hall_green.jpg", 128, 64);
            Picture("1_2/hall_red.jpg", 128, 64);
        }

        private string At(string path)
        {
            string full = System.IO.Path.Combine(Folder, path);
            Directory.CreateDirectory(System.IO.Path.GetDirectoryName(full));
            return full;
        }

        public void Picture(string path, int width, int height)
        {
            using (var bitmap = new Bitmap(width, height))
                bitmap.Save(At(path), path.EndsWith(".png") ? ImageFormat.Png : ImageFormat.Jpeg);
        }

        public static byte[] PictureBytes(int width, int height)
        {
            using (var bitmap = new Bitmap(width, height))
            using (var stream = new MemoryStream())
            {
                bitmap.Save(stream, ImageFormat.Png);
                return stream.ToArray();
            }
        }

        public void Text(string path, string text)
        {
            File.WriteAllText(At(path), text);
        }

        public void Copy(string dataFile, string path)
        {
            File.Copy(System.IO.Path.Combine(TourMaker.DataFolder, dataFile), At(path), true);
        }

        /// <summary>A mono 16-bit WAV of silence.</summary>
        public void Silence(string path, int seconds)
        {
            const int rate = 8000;
            using (var w = new BinaryWriter(File.Create(At(path))))
            {
                int bytes = rate * 2 * seconds;
                w.Write(System.Text.Encoding.ASCII.GetBytes("RIFF")); w.Write(36 + bytes); w.Write(System.Text.Encoding.ASCII.GetBytes("WAVEfmt "));
                w.Write(16); w.Write((short)1); w.Write((short)1); w.Write(rate); w.Write(rate * 2); w.Write((short)2); w.Write((short)16);
                w.Write(System.Text.Encoding.ASCII.GetBytes("data")); w.Write(bytes); w.Write(new byte[bytes]);
            }
        }

        public void Write()
        {
            File.WriteAllText(System.IO.Path.Combine(Folder, "media.xml"),
$@"<config>
  <tourSettings><startPanoramaId>1_1</startPanoramaId><mediaVersion>140</mediaVersion><vrsVersion>1.6.0-1780</vrsVersion></tourSettings>
  <icons />
  <location id=""1_1"" title=""hall_green"" category="""" pan=""0"" tilt=""0"" backgroundMusic=""{BackgroundMusic}"" panoOnBackgroundEnd=""{MusicEnd}"" volume=""0.6"">
    <hotspot text=""Gallery"" scaleH=""1.2"" distanceH=""10"" pan=""0"" tilt=""0"" color="""" icon="""" visibility=""visible"" iconType=""auto"" hideText=""false"" spotID=""3"">
      <slideshow url=""slides/"" distance=""5"" scale=""1"" {SlideshowAttributes}>{Slideshow}</slideshow>
    </hotspot>
    {Overlay}
  </location>
  <location id=""1_2"" title=""hall_red"" category="""" pan=""0"" tilt=""0"" backgroundMusic="""" panoOnBackgroundEnd="""" volume=""0.6"" {SecondLocation}>{SecondLocationContent}</location>
</config>");
        }
    }
}
