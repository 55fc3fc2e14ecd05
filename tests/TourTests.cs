using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using System.Xml.Linq;
using Player;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Tests
{
    /// <summary>Load, show and navigate a tour (jobs 5, 6 and 7) through the MainMenu scene, on a tour made for the run.</summary>
    [Collection("engine")]
    public class TourTests : IDisposable
    {
        private readonly Host host = new Host();
        private readonly StringWriter log = new StringWriter();
        private readonly TextWriter console = Console.Out;
        private string tour;
        private string logName = "last";

        public TourTests()
        {
            TestEngine.Init();
            EngineHost.Reset();
            PlayerPrefs.DeleteAll();
            lanroLia_SceneManager.RefreshDataPath();
            Console.SetOut(log);
        }

        public void Dispose()
        {
            Console.SetOut(console);
            File.WriteAllText(Path.Combine(Path.GetTempPath(), "tourtests-" + logName + ".log"), log.ToString());
            EngineHost.Reset();
            lanroLia_XML.debugOutput = false;
        }

        private string Log => log.ToString();

        /// <summary>Makes the tour and starts the program on it (scene 0, then the tour player).</summary>
        private void Start(string loadingMode = "Preload", string runtimeIDType = "allOver", string media = TourMaker.OldMedia)
        {
            EngineHost.Reset();
            logName = loadingMode;
            lanroLia_SceneManager.currentId = null;
            tour = TourMaker.Make(TestEngine.Root, loadingMode, runtimeIDType, media);
            host.Boot();
            Assert.True(Run(() => SceneManager.GetActiveScene().name == "MainMenu"), "the tour player starts");
        }

        private void Send(params string[] commands)
        {
            foreach (string command in commands) host.Enqueue(command);
            Assert.True(Run(() => host.Idle));
        }

        private bool Run(Func<bool> condition, double seconds = 20)
        {
            var clock = Stopwatch.StartNew();
            while (clock.Elapsed.TotalSeconds < seconds)
            {
                if (condition()) return true;
                host.Frame();
                Thread.Sleep(1);
            }
            return condition();
        }

        private bool Loaded(string id) => Run(() => lanroLia_SceneManager.currentId == id && Log.Contains("Loading Panorama: " + id));

        private static lanroLia_SceneManager Scene => UnityEngine.Object.FindObjectOfType<lanroLia_SceneManager>();

        private static Color Face(string skyboxObject, string id)
        {
            var sky = GameObject.Find(skyboxObject).GetComponent<lanroLia_SkyboxMesh>().skybox;
            Assert.NotNull(sky);
            return ((Texture2D)sky.GetTexture("_FrontTex")).GetPixel(0, 0);
        }

        /// <summary>Each loader in a run: the cube start location with its start rotation and north correction, then the stereo, equirect and video locations.</summary>
        [Theory]
        [InlineData("Preload")]
        [InlineData("OnDemand")]
        [InlineData("IntelligentOnDemand")]
        public void Job6_EachKindOfLocationIsShownThroughEachLoader(string loadingMode)
        {
            Start(loadingMode);
            Assert.True(Loaded("1_1"), "the start location is shown");
            Assert.True(Face("app_folder/lanroLia_PanoramaWindows", "1_1").r > 0.9f);
            var viewer = GameObject.Find("Player").transform;
            // The start pan (30) is turned by 90, north correction (90) by 180 the other way.
            Assert.Equal(120f, viewer.rotation.eulerAngles.y, 1);
            Assert.Equal(90f, Scene.transform.rotation.eulerAngles.y, 1);
            Assert.Equal(LocationType.panoramaMono, Scene.getCurrentLocationType());

            Scene.LoadNewLocation("1_3");
            Assert.True(Loaded("1_3"));
            Assert.Equal(LocationType.panoramaStereo, Scene.getCurrentLocationType());
            Assert.True(Face("app_folder/lanroLia_PanoramaWindows", "1_3").b > 0.9f);
            Assert.True(Face("app_folder/lanroLia_PanoramaWindowsStereo", "1_3").b < 0.7f);

            if (loadingMode == "OnDemand")
            {
                // Only the OnDemand loader knows single-image (equirect) locations.
                Scene.LoadNewLocation("1_4");
                Assert.True(Loaded("1_4"));
                Assert.Equal(LocationType.panoramaEquirect, Scene.getCurrentLocationType());
                var dome = GameObject.Find("app_folder/VideoDome").GetComponent<Renderer>().material.mainTexture;
                Assert.Equal(32, dome.width);
            }

            Scene.LoadNewLocation("1_5");
            Assert.True(Loaded("1_5"));
            Assert.Equal(LocationType.panoramaVideo, Scene.getCurrentLocationType());
            Assert.True(Run(() => Scene.MovieComponent.isPlaying()), "the video plays");
            Send("wait 20");
            Assert.Empty(EngineHost.exceptions);
        }
    }
}
