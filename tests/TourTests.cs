using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using System.Xml.Linq;
using Player;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Tests
{
    /// <summary>Load, show and navigate a tour through the MainMenu scene, on a tour made for the run.</summary>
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

        // The splash hands on to the conference's network menu, which the conference helper's part of the scene adds.
        private static void NoExceptions() =>
            Assert.Empty(EngineHost.exceptions.Where(e => !(e is NullReferenceException && e.StackTrace.Contains("lanroLia_Splashbox"))));

        /// <summary>Makes the tour and starts the program on it (scene 0, then the tour player).</summary>
        private void Start(string loadingMode = "Preload", string runtimeIDType = "allOver", string media = TourMaker.OldMedia, Action<string> more = null, string realtime3D = null, Action<string> files = null)
        {
            EngineHost.Reset();
            logName = loadingMode + runtimeIDType + (more == null ? "" : "-import");
            lanroLia_SceneManager.currentId = null;
            lanroLia_XML.RESCANDATAFODLER = lanroLia_XML.CHECKINPUTFOLDER = false;
            tour = TourMaker.Make(TestEngine.Root, loadingMode, runtimeIDType, media, more == null, realtime3D);
            if (more != null) more(tour);
            if (files != null) files(tour);
            host.Boot();
            Assert.True(Run(() => SceneManager.GetActiveScene().name == "MainMenu"), "the tour player starts");
        }

        private void Send(params string[] commands)
        {
            TestEngine.Send(host, commands);
        }

        private bool Run(Func<bool> condition, double seconds = 20)
        {
            return TestEngine.Run(host, condition, seconds);
        }

        private bool Loaded(string id) => Run(() => lanroLia_SceneManager.currentId == id && Log.Contains("Loading Panorama: " + id));

        private static lanroLia_SceneManager Scene => UnityEngine.Object.FindObjectOfType<lanroLia_SceneManager>();

        private static Color Face(string skyboxObject, string id)
        {
            var sky = GameObject.Find(skyboxObject).GetComponent<lanroLia_SkyboxMesh>().skybox;
            Assert.NotNull(sky);
            Assert.True(sky.GetTexture("_FrontTex") != null, id + "'s front face has its texture");
            return ((Texture2D)sky.GetTexture("_FrontTex")).GetPixel(0, 0);
        }

        /// <summary>Each loader in a run: the cube start location with its start rotation and north correction, then the stereo, equirect and video locations.</summary>
        [Theory]
        [InlineData("Preload")]
        [InlineData("OnDemand")]
        [InlineData("IntelligentOnDemand")]
        public void EachKindOfLocationIsShownThroughEachLoader(string loadingMode)
        {
            Start(loadingMode);
            Assert.True(Loaded("1_1"), "the start location is shown");
            Assert.True(Face("app_folder/lanroLia_PanoramaWindows", "1_1").r > 0.9f);
            var viewer = GameObject.Find("Player").transform;
            // The start pan (30) is turned by 90, north correction (90) by 180 the other way.
            Assert.Equal(120f, viewer.rotation.eulerAngles.y, 1);
            Assert.Equal(90f, Scene.transform.rotation.eulerAngles.y, 1);
            Assert.Equal(LocationType.panoramaMono, Scene.getCurrentLocationType());
            // The ground logo from the tour folder lies below the viewer, in its picture's proportions; the
            // menu's logo stays the stand-in picture without a licence for it.
            var ground = GameObject.Find("app_folder/GroundLogo");
            Assert.Equal(16, ground.GetComponent<Renderer>().material.mainTexture.width);
            Assert.Equal(new Vector3(0, -10, 0), ground.transform.position);
            Assert.Equal(0.5f, ground.transform.localScale.z, 3);
            Assert.True(Run(() => UnityEngine.Object.FindObjectOfType<lanroLia_LocationScriptLogoLoader>().GetComponent<UnityEngine.UI.Image>().sprite != null));
            Assert.Equal("NoLogo", UnityEngine.Object.FindObjectOfType<lanroLia_LocationScriptLogoLoader>().GetComponent<UnityEngine.UI.Image>().sprite.texture.name);

            Scene.LoadNewLocation("1_3");
            Assert.True(Loaded("1_3"));
            Assert.Equal(LocationType.panoramaStereo, Scene.getCurrentLocationType());
            Assert.True(Face("app_folder/lanroLia_PanoramaWindows", "1_3").b > 0.9f);
            Assert.True(Face("app_folder/lanroLia_PanoramaWindowsStereo", "1_3").b < 0.7f);
            // Back at 1_1 (which IntelligentOnDemand keeps in its cache), its faces are there again.
            Scene.LoadNewLocation("1_1");
            Assert.True(Run(() => Regex.Matches(Log, "Loading Panorama: 1_1").Count == 2 && Face("app_folder/lanroLia_PanoramaWindows", "1_1").r > 0.9f));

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

            // 1_6 shows 1_1's panorama; its viewer walks without gravity.
            Scene.LoadNewLocation("1_6");
            Assert.True(Loaded("1_6"), "1_6 is shown");
            Assert.True(Face("app_folder/lanroLia_PanoramaWindows", "1_1").r > 0.9f, "with 1_1's panorama");
            var walker = GameObject.Find("Player").GetComponent<lanroLia_UserMovement>();
            Assert.False(walker.enableGravity, "without gravity");
            Send("wait 20");
            NoExceptions();
        }

        /// <summary>
        /// A realtime-3D location (a folder of asset bundles) loads its bundle's scene beside the tour player and puts the
        /// viewer at its chapter's start; a scene without chapters (Plant) puts it at its start marker, and its logo
        /// cube, point cloud and model switch answer keys and a gaze; the next location removes it. Preload, which takes any folder without a cube or
        /// a video for realtime 3D, refuses the single image 1_4 with a logged error instead of an exception.
        /// </summary>
        [Theory]
        [InlineData("Preload")]
        [InlineData("OnDemand")]
        public void ARealtime3DLocationLoadsTheSceneOfItsBundle(string loadingMode)
        {
            Start(loadingMode, media: TourMaker.OldMedia.Replace("</config>",
                "<location id='1_7' title='Harbor' category='Upper' pan='0' tilt='0' backgroundMusic='' dateUpId='' dateDownId='' />" +
                "<location id='1_8' title='Plant' category='Upper' pan='0' tilt='0' backgroundMusic='' dateUpId='' dateDownId='' /></config>"), realtime3D: "1_7", files: dir =>
                {
                    TourMaker.Bundles(System.IO.Path.Combine(dir, "1_8"), "Plant");
                    TourMaker.Image(System.IO.Path.Combine(dir, "Realtime3DLogos", "a.png"), System.Drawing.Color.Red, 8, 8, System.Drawing.Imaging.ImageFormat.Png);
                    TourMaker.Image(System.IO.Path.Combine(dir, "Realtime3DLogos", "b.png"), System.Drawing.Color.Blue, 16, 8, System.Drawing.Imaging.ImageFormat.Png);
                });
            Assert.True(Loaded("1_1"));
            Scene.LoadNewLocation("1_7");
            Assert.True(Loaded("1_7"));
            Assert.Equal(LocationType.realtime, Scene.getCurrentLocationType());
            Assert.True(Run(() => Log.Contains("Asset loaded")), "the bundle's scene is loaded");
            Assert.Equal("MainMenu", SceneManager.GetActiveScene().name);
            Assert.NotNull(GameObject.Find("Harbor").GetComponent<lanroLia_Realtime3DParent>());
            var path = UnityEngine.Object.FindObjectOfType<lanroLia_TourManager>().movePaths[0].GetComponent<CameraPath>();
            var viewer = GameObject.Find("Player");
            Assert.Equal(path.GetPoint(path.numberOfPoints - 1).localPosition, viewer.transform.position);
            Assert.False(viewer.GetComponent<lanroLia_UserMovement>().enableGravity);
            // The button at the chapter's end (near enough) teleports to the second chapter's end after a fade.
            var second = UnityEngine.Object.FindObjectOfType<lanroLia_TourManager>().movePaths[1].GetComponent<CameraPath>();
            Send("look Harbor/NextChapter", "wait 2", "key Mouse0", "look none");
            Assert.True(Run(() => viewer.transform.position == second.GetPoint(second.numberOfPoints - 1).localPosition), "the chapter button teleports");

            // The scanned plant (no chapters): the viewer starts at the scene's marker; the tour's logos are on the
            // logo cube, I and U page them; the gaze button switches point cloud, both (with the reflection light) and model.
            Scene.LoadNewLocation("1_8");
            Assert.True(Loaded("1_8"));
            Assert.True(Run(() => GameObject.Find("Plant") != null && GameObject.Find("Harbor") == null && Log.Contains("NOTOURMANAGER")));
            Assert.Equal(GameObject.Find("Plant/CameraBase/StartPosition").transform.position, viewer.transform.position);
            var logo = GameObject.Find("Plant/LogoCube").GetComponent<Renderer>().sharedMaterial;
            int first = logo.mainTexture.width;
            Send("key I");
            Assert.Equal(24 - first, logo.mainTexture.width);
            Send("key U");
            Assert.Equal(first, logo.mainTexture.width);
            var switcher = GameObject.Find("Plant").GetComponent<lanroLia_SwitchPointOr3D>();
            GameObject cloud = switcher.pointCloud, model = switcher.model3D;
            var light = UnityEngine.Object.FindObjectOfType<lanroLia_IndustrailCADEffects>().pointLightForReflexion;
            Assert.False(model.activeSelf);
            // The point size grows on the Vertical2 axis and goes back when the scene is removed.
            var points = cloud.GetComponent<Renderer>().sharedMaterial;
            Send("key Z");
            Assert.Equal(0.021f, points.GetFloat("_Size"), 4);
            Send("key M", "wait 5", "key M");
            Assert.True(Run(() => !cloud.activeSelf && model.activeSelf && light.activeSelf), "point cloud, both, then the model");

            Scene.LoadNewLocation("1_1");
            Assert.True(Loaded("1_1"));
            Assert.True(Run(() => GameObject.Find("Plant") == null), "the next location removes the scene");
            Assert.Equal(0.02f, points.GetFloat("_Size"));
            if (loadingMode == "Preload")
            {
                Scene.LoadNewLocation("1_4");
                Assert.True(Run(() => Log.Contains("AssetBundle not named correctly or not found") && Log.Contains("Asset not loaded waiting")));
            }
            NoExceptions();
        }

        private static string ObjectPath(GameObject go) => go.transform.parent == null ? go.name : ObjectPath(go.transform.parent.gameObject) + "/" + go.name;

        /// <summary>media.xml is upgraded from version 48 and saved; the runtime ids follow the numbering mode.</summary>
        [Theory]
        [InlineData("allOver", "1,2,3,4,5,6")]
        [InlineData("byCategory", "1,2,1,2,3,4")]
        [InlineData("locationID", "1_1,1_2,1_3,1_4,1_5,1_6")]
        public void TheTourIsLoadedUpgradedAndNumbered(string runtimeIDType, string numbers)
        {
            Start("OnDemand", runtimeIDType);
            Assert.True(Loaded("1_1"));
            var media = XDocument.Load(System.IO.Path.Combine(tour, "media.xml"));
            Assert.Equal("140", media.Root.Element("tourSettings").Element("mediaVersion").Value);
            var spots = media.Descendants("hotspot").ToList();
            Assert.Equal(Enumerable.Range(1, spots.Count).Select(i => i.ToString()), spots.Select(h => (string)h.Attribute("spotID")).OrderBy(int.Parse));
            Assert.Equal("0.6", (string)media.Root.Element("location").Attribute("volume"));
            Assert.NotNull(media.Root.Element("TourGeneratorDefaultValues").Element("POITwoRows"));
            Assert.Contains("Running Patcher for Version: 139 to 140", Log);
            Assert.Equal(numbers, string.Join(",", new[] { "1_1", "1_2", "1_3", "1_4", "1_5", "1_6" }.Select(lanroLia_XML.Instance.getRuntimeIDOfLocation)));
            var settings = XDocument.Load(System.IO.Path.Combine(TestEngine.Root, "VR-Suite", "settings.xml"));
            Assert.Equal(runtimeIDType, settings.Root.Element("Parameters").Element("runtimeIDType").Value);
            NoExceptions();
        }

        /// <summary>Loose images in Input/ and a FARO export become location folders and a new media.xml with next and back links.</summary>
        [Fact]
        public void AnInputFolderAndAFaroExportAreImported()
        {
            // media.xml's start location no longer exists: the first location is the start.
            string defaults = "<DefaultScale>0.3</DefaultScale><DefaultDistance>6</DefaultDistance>";
            Start("OnDemand", "allOver", "<config><tourSettings><startPanoramaId>9_9</startPanoramaId><mediaVersion>140</mediaVersion></tourSettings>" +
                "<TourGeneratorDefaultValues><location>" + defaults + "</location><location-tour>" + defaults + "</location-tour><slideshow>" + defaults + "</slideshow></TourGeneratorDefaultValues></config>", dir =>
            {
                string input = System.IO.Path.Combine(dir, "Input");
                TourMaker.Image(System.IO.Path.Combine(input, "hall red.jpg"), System.Drawing.Color.Red, 32, 16);
                TourMaker.Image(System.IO.Path.Combine(input, "yard.jpg"), System.Drawing.Color.Green, 32, 16);
                string faro = System.IO.Path.Combine(input, "WebShareCloudData");
                Directory.CreateDirectory(System.IO.Path.Combine(faro, "scans"));
                File.WriteAllText(System.IO.Path.Combine(faro, "project.json"), "{}");
                File.WriteAllText(System.IO.Path.Combine(faro, "workspace.json"),
                    "{\"Children\":[{\"Children\":[{\"UUID\":\"aaa\",\"DisplayName\":\"Lobby\"},{\"UUID\":\"bbb\",\"DisplayName\":\"Roof\"}]}]}");
                // A scan without a stored resolution (as libgdiplus writes a JPEG).
                using (var scan = new System.Drawing.Bitmap(4000, 8)) scan.Save(System.IO.Path.Combine(faro, "scans", "bbb-4096.jpg"), System.Drawing.Imaging.ImageFormat.Jpeg);
                TourMaker.Image(System.IO.Path.Combine(faro, "scans", "aaa-4096.jpg"), System.Drawing.Color.Blue, 100, 8);
                // A location folder already there, named with more than its numbers, whose gallery's name has an umlaut.
                TourMaker.Image(System.IO.Path.Combine(dir, "2_1b", "pano.jpg"), System.Drawing.Color.Gray, 32, 16);
                TourMaker.Image(System.IO.Path.Combine(dir, "2_1b", "Gäste", "a.jpg"), System.Drawing.Color.Gray, 8, 8);
            });
            Assert.True(Run(() => lanroLia_SceneManager.currentId != null));
            var media = XDocument.Load(System.IO.Path.Combine(tour, "media.xml"));
            var titles = media.Root.Elements("location").Select(l => (string)l.Attribute("title")).ToList();
            Assert.Contains("Roof", string.Join("|", titles));
            Assert.DoesNotContain("Lobby", string.Join("|", titles));
            Assert.False(Directory.Exists(System.IO.Path.Combine(tour, "Input", "WebShareCloudData")));
            Assert.All(media.Root.Elements("location"), l => Assert.NotEmpty(l.Elements("hotspot")));
            var ids = media.Root.Elements("location").Select(l => (string)l.Attribute("id")).ToList();
            Assert.Equal(new[] { "1_1", "1_2", "1_3", "2_1b" }, ids);
            Assert.Equal(new[] { "Roof", "hall red", "yard", "2_1b" }, titles);
            Assert.Equal("Gaeste/", (string)media.Root.Elements("location").Last().Descendants("slideshow").Single().Attribute("url"));
            Assert.Equal("1_1", media.Root.Element("tourSettings").Element("startPanoramaId").Value);
            Assert.True(Loaded("1_1"), "the start location is shown");
            // The large FARO scan is resized to 4096 across and named by its place in the workspace.
            using (var scan = System.Drawing.Image.FromFile(System.IO.Path.Combine(tour, "1_1", "2__Roof.jpg")))
                Assert.Equal(4096, scan.Width);
            Assert.True(File.Exists(System.IO.Path.Combine(tour, "1_2", "hall red.jpg")));
            NoExceptions();
        }

        /// <summary>Every hotspot kind is spawned; a gaze on the link loads its target; keys move between locations; automatic mode advances.</summary>
        [Fact]
        public void TheTourIsNavigatedByGazeKeysAndAutomaticMode()
        {
            // The yard has a POI with only a subheadline: an advanced POI.
            Start("Preload", media: TourMaker.OldMedia.Replace("<hotspot text='back'", "<hotspot text='sign' pan='90' tilt='0'><poi headline='' subheadline='Exit' /></hotspot><hotspot text='back'"));
            Assert.True(Loaded("1_1"));
            var factory = UnityEngine.Object.FindObjectOfType<lanroLia_HotspotFactory>();
            var spawned = factory.getAllHotspots().Select(h => h.name).ToList();
            Assert.Contains("POI note", spawned);
            Assert.Contains("POIADV board", spawned);
            Assert.True(factory.snow3DPrefab.activeSelf);
            var link = factory.getAllHotspots().First(h => h.GetComponent<lanroLia_Hotspot>() != null);
            // The tour's custom textures are on: the link's icon is the tour's textures/HotSpot.png.
            Assert.Equal(12, link.GetComponentInChildren<lanroLia_CustomTextureLoader>().GetComponent<Renderer>().material.GetTexture("_MainTex").width);
            Send("look " + ObjectPath(link), "wait 5", "key Mouse0");
            Assert.True(Loaded("1_2"), "the gaze on the link loads its target");
            Assert.Contains("POIADV sign", factory.getAllHotspots().Select(h => h.name));

            Send("look none", "key X");
            Assert.True(Loaded("1_1"), "X loads the start location");
            // Next, last and the date steps: the selector's NextPano, LastPano and DateUpPano buttons.
            Send("key Period");
            Assert.True(Loaded("1_2"), "next");
            Send("key Comma");
            Assert.True(Loaded("1_1"), "last");
            Send("key Home");
            Assert.True(Loaded("1_3"), "a date up");
            Send("key Alpha5");
            Assert.True(Loaded("1_5"), "a typed number loads that location");

            // A notification shows and closes by itself; a request waits for its button.
            lanroLia_Notification.Info("Welcome");
            var info = lanroLia_Notification.instance.transform.Find("InfoBox/Text").gameObject;
            Assert.True(Run(() => info.activeInHierarchy && info.GetComponent<UnityEngine.UI.Text>().text == "Welcome"), "the info shows");
            var panel = lanroLia_Notification.instance.GetComponent<lanroLia_PanelControl>();
            Assert.True(Run(() => !panel.IsEnabled), "the info closes after its time");
            bool answered = false;
            var ok = new UnityEngine.Events.UnityEvent();
            ok.AddListener(() => answered = true);
            lanroLia_Notification.Request("Continue?", new[] { "Ok" }, new[] { ok });
            var left = lanroLia_Notification.instance.transform.Find("RequestBox/Left").gameObject;
            Assert.True(Run(() => left.activeInHierarchy), "the request shows");
            Send("click " + ObjectPath(left));
            Assert.True(answered);

            // A user request answers with the button clicked; a tooltip shows and hides.
            var answer = (lanroLia_UniversalUserRequest.RequestButton)(-1);
            Assert.True(lanroLia_UniversalUserRequest.Instance.Request(b => answer = b, "Leave", "Leave the tour?", "Yes", "No"));
            Assert.False(lanroLia_UniversalUserRequest.Instance.buttonRight.activeSelf);
            Send("click " + ObjectPath(lanroLia_UniversalUserRequest.Instance.buttonCenter));
            Assert.Equal(lanroLia_UniversalUserRequest.RequestButton.center, answer);
            Assert.False(lanroLia_UniversalUserRequest.Instance.gameObject.activeSelf);
            var toolTip = UnityEngine.Object.FindObjectOfType<lanroLia_ToolTip>();
            toolTip.activateToolTipp("Hall", "The entrance");
            Assert.True(Run(() => toolTip.Base.activeSelf && toolTip.Base.transform.localScale.y > 1f), "the tooltip shows");
            toolTip.deactivateToolTipp();
            Assert.True(Run(() => !toolTip.Base.activeSelf), "the tooltip hides");

            // The screensaver shows its video while the headset is off, and hides again.
            var saver = lanroLia_ScreenSaver.Instance;
            Assert.NotNull(saver);
            Send("headset off");
            Assert.True(saver.activationParent.activeSelf);
            Assert.True(Run(() => saver.GetComponentInChildren<lanroLia_MovieManager>().isPlaying()), "the screensaver video plays");
            Send("headset on");
            Assert.False(saver.activationParent.activeSelf);

            Scene.automaticMode(0.5f, true);
            Assert.True(Loaded("1_6"), "automatic mode advances");
            Scene.automaticMode(0.5f, true);
            Assert.True(Loaded("1_1"), "automatic mode wraps to the first location");
            NoExceptions();
        }

        /// <summary>
        /// A click on the rotatable 3D object opens its viewer with the hotspot's values; a press inside it turns the
        /// model with the view (without a headset no dead zone); a click on the ring closes it and brings the button back.
        /// </summary>
        [Fact]
        public void ARotatable3DObjectOpensTurnsAndClosesItsViewer()
        {
            // The fifth model is the one loaded from the tour's folder.
            Start("Preload", media: TourMaker.OldMedia.Replace("modelIndex='0'", "modelIndex='4' modelURL='vase.obj'"),
                files: dir => File.WriteAllText(Path.Combine(dir, "vase.obj"), "v 0 0 0\nv 1 0 0\nv 0 1 0\nf 1 2 3\n"));
            Assert.True(Loaded("1_1"));
            var spot = UnityEngine.Object.FindObjectOfType<lanroLia_HotspotFactory>().getAllHotspots().First(h => h.GetComponent<lanroLia_btnActivateRotatableR3D>() != null);
            var viewer = spot.GetComponentInChildren<lanroLia_RotatableR3DModel>();
            Send("look " + ObjectPath(spot), "wait 5", "key Mouse0");
            Assert.True(Run(() => viewer.rotationRing.transform.localScale.x > 0.2f), "the viewer's ring grows in");
            var values = spot.GetComponentInChildren<lanroLia_PanelControlRotatableCustomizer>();
            Assert.Equal(new[] { 8f, 20, 20, 1, 5, 4 }, new[] { values.distance, values.lookRadius, values.tiltRadius, values.rotationSpeed, values.closeRadius, values.modelIndex });
            var model = viewer.allModels3D[4];
            Assert.True(viewer.rotationRing.activeSelf && model.gameObject.activeSelf && model.GetComponentInChildren<MeshFilter>().sharedMesh.vertexCount == 3, "the ring shows the loaded model");
            Assert.False(spot.GetComponent<Renderer>().enabled || spot.GetComponent<Collider>().enabled, "the button hides");

            // The press (one frame here) takes the view's direction; the model turns by the view's turn until the release,
            // without a headset even by less than the hotspot's look radius (20).
            Send("look " + ObjectPath(viewer.noculusCollider), "key Mouse0");
            Assert.True(viewer.activateRotationControl, "the press holds the view for turning");
            var before = model.rotation;
            GameObject.Find("Player").transform.Rotate(0, 10, 0);
            host.Frame();
            Assert.True(Quaternion.Angle(before, model.rotation) > 0.01f, "turning the view turns the model");
            Assert.True(Run(() => !viewer.activateRotationControl), "the release ends it");

            Send("look " + ObjectPath(viewer.rotationRing), "wait 5", "key Mouse0");
            Assert.True(Run(() => !viewer.rotationRing.activeSelf && spot.GetComponent<Renderer>().enabled && spot.GetComponent<Collider>().enabled), "a click on the ring closes the viewer");
            Assert.False(viewer.panelControl.IsEnabled);
            NoExceptions();
        }

        /// <summary>
        /// The main menu's tour list shows each local tour with its two previews (1_1/1.jpg, 1_2/1.jpg); opened by
        /// the start page's button it switches the pictures, and a click on the second tour's entry changes the tour.
        /// </summary>
        [Fact]
        public void TheTourListShowsTheLocalToursAndChangesToTheChosenOne()
        {
            Start(files: dir =>
            {
                string second = Path.Combine(Path.GetDirectoryName(dir), "data_second");
                foreach (var file in Directory.GetFiles(dir, "*", SearchOption.AllDirectories))
                {
                    string copy = second + file.Substring(dir.Length);
                    Directory.CreateDirectory(Path.GetDirectoryName(copy));
                    File.Copy(file, copy);
                }
                TourMaker.Cube(Path.Combine(second, "1_1"), System.Drawing.Color.Blue);
                TourMaker.Cube(Path.Combine(second, "1_2"), System.Drawing.Color.Yellow);
            });
            Assert.True(Loaded("1_1"));
            var list = UnityEngine.Object.FindObjectOfType<lanroLia_TourList>();
            var entries = list.allTourEntries.OrderBy(e => e.tourName.text).ToList();
            Assert.Equal(new[] { "demo", "second" }, entries.Select(e => e.tourName.text));
            Color Preview(UnityEngine.UI.Image image) => image.sprite.texture.GetPixel(0, 0);
            // data_demo: red 1_1 and (dark) green 1_2; data_second: blue and yellow.
            Assert.True(Preview(entries[0].previewImage1).r > 0.9f && Preview(entries[0].previewImage2).g > 0.4f && Preview(entries[0].previewImage2).r < 0.1f, "data_demo's previews");
            Assert.True(Preview(entries[1].previewImage1).b > 0.9f && Preview(entries[1].previewImage2).r > 0.9f && Preview(entries[1].previewImage2).g > 0.9f, "data_second's previews");

            // The start page's button opens the list's page; the first picture drains and goes below the second.
            Send("look app_folder/InfoPane/StartMenu/ToursButton", "wait 5", "key Mouse0", "look none");
            var panel = list.GetComponent<lanroLia_PanelControl>();
            Assert.True(Run(() => panel.IsFadedIn), "the tour list opens");
            Assert.True(Run(() => entries.All(e => e.previewImage1.transform.parent == e.bottomImage && e.previewImage1.fillAmount == 1)), "the pictures switch");

            // Outside VR the gaze module is off: the entry takes a click (as the start's click command gives it; both
            // entries have one name, so not by path).
            UnityEngine.EventSystems.ExecuteEvents.Execute(entries[1].gameObject, new UnityEngine.EventSystems.PointerEventData(null),
                UnityEngine.EventSystems.ExecuteEvents.pointerClickHandler);
            Assert.True(Run(() => lanroLia_SceneManager.DataTourPath == "data_second" && lanroLia_SceneManager.currentId == "1_1"
                && SceneManager.GetActiveScene().name == "MainMenu" && Face("app_folder/lanroLia_PanoramaWindows", "1_1").b > 0.9f), "the second tour is loaded");
            NoExceptions();
        }

        /// <summary>
        /// The main menu's buttons show as the settings say (here without the tour button; the X outside VR only) and page
        /// between the start page and the host list; the recenter panel opens from its button and its button loads the
        /// location again, turning the view back to the location's start.
        /// </summary>
        [Fact]
        public void TheMainMenuPagesAndTheRecenterButton()
        {
            string settings = Path.Combine(TestEngine.Root, "VR-Suite", "settings.xml");
            Start("Preload", files: dir => File.WriteAllText(settings, File.ReadAllText(settings).Replace("<ShowTourButton>true", "<ShowTourButton>false")));
            Assert.True(Loaded("1_1"));
            var start = GameObject.Find("app_folder/InfoPane/StartMenu");
            Assert.Equal(new[] { false, true, true }, new[] { "Tour", "BackToMenu", "XClose" }.Select(n => start.transform.Find(n).gameObject.activeSelf));
            Send("look app_folder/InfoPane/StartMenu/Conferences", "wait 2", "key Mouse0");
            var list = GameObject.Find("app_folder/InfoPane/ServerListMenu");
            Assert.True(list != null && !start.activeSelf, "the conference button opens the host list");
            Send("look app_folder/InfoPane/ServerListMenu/Back", "wait 2", "key Mouse0", "look none");
            Assert.True(start.activeSelf && !list.activeSelf, "its back button the start page");

            var recenter = GameObject.Find("app_folder/RecenterPanel").GetComponent<lanroLia_PanelControl>();
            Send("look " + ObjectPath(UnityEngine.Object.FindObjectOfType<lanroLia_ExecOpenPanelControl>().gameObject), "wait 2", "key Mouse0", "look none");
            Assert.True(Run(() => recenter.IsFadedIn), "the recenter panel opens");
            var viewer = GameObject.Find("Player").transform;
            viewer.Rotate(0, 40, 0);
            int loads = Regex.Matches(Log, "Loading Panorama: 1_1").Count;
            Send("look app_folder/RecenterPanel/Recenter", "wait 2", "key Mouse0", "look none");
            Assert.True(Run(() => Regex.Matches(Log, "Loading Panorama: 1_1").Count > loads && Mathf.Abs(viewer.rotation.eulerAngles.y - 120f) < 0.1f), "the view turns back to the start");
            Assert.False(recenter.IsEnabled);
            NoExceptions();
        }

        /// <summary>The location menu opens by a click on its button.</summary>
        private void OpenMenu(lanroLia_MenuManager menu)
        {
            // The tour starts alone (the main menu's StartSingle), which switches the menu gesture on; the
            // menu button is the gesture's icon: it shows while the viewer looks down.
            TestEngine.StartTour(host);
            var button = menu.GetComponent<lanroLia_PanelControlLocationMenuCustomizer>().btnLocationMenu;
            var view = GameObject.Find("Player/CameraMono").transform;
            view.localRotation = Quaternion.Euler(25.5f, 0f, 0f);
            Assert.True(Run(() => UnityEngine.Object.FindObjectOfType<lanroLia_MenuGesture>().enabled && button.GetComponent<Renderer>().material.color.a >= 1f), "looking down shows the menu button");
            Send("look " + ObjectPath(button), "wait 2", "key Mouse0", "look none");
            view.localRotation = Quaternion.identity;
            Assert.True(Run(() => menu.panelControlOfLocationMenu.IsFadedIn && !menu.IsScrolling));
        }

        [Fact]
        public void MenuShowsCategoriesAndLoadsTheChosenLocation()
        {
            Start();
            Assert.True(Loaded("1_1"));
            var menu = UnityEngine.Object.FindObjectOfType<lanroLia_MenuManager>();
            OpenMenu(menu);
            string[] Shown() => menu.getCurrentTextEntries().Where(t => t.gameObject.activeSelf).Select(t => t.text).ToArray();
            UnityEngine.UI.Text Entry(string title) => menu.getCurrentTextEntries().First(t => t.gameObject.activeSelf && t.text == title);
            Assert.Equal(new[] { "Hall", "Yard" }, Shown());

            // The menu opens in the current location's category; its back button pages to the categories.
            Send("click " + ObjectPath(menu.categoryBackButton));
            Assert.True(Run(() => !menu.IsScrolling && Shown().SequenceEqual(new[] { "Ground", "Upper" })), string.Join(",", Shown()));

            // Hover a category and page into it with the marker's button; hover a location and play it.
            Entry("Upper").GetComponent<lanroLia_LocationHover>().OnHoverStay();
            Send("click " + ObjectPath(menu.markerControl.btnNextCategory));
            Assert.True(Run(() => !menu.IsScrolling && Shown().Contains("Stairs")), string.Join(",", Shown()));
            Entry("Stairs").GetComponent<lanroLia_LocationHover>().OnHoverStay();
            Send("click " + ObjectPath(menu.markerControl.btnPlay));
            Assert.True(Loaded("1_3"));
            NoExceptions();
        }

        [Fact]
        public void MenuTakesTheTourCustomColours()
        {
            // media.xml's numbers have a dot also where the machine's culture writes a comma.
            var culture = System.Threading.Thread.CurrentThread.CurrentCulture;
            System.Threading.Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo("de-DE");
            try { TheToursCustomColours(); }
            finally { System.Threading.Thread.CurrentThread.CurrentCulture = culture; }
        }

        private void TheToursCustomColours()
        {
            Start(media: TourMaker.OldMedia.Replace("<customColors active='false' />",
                "<customColors active='true'><colorEntry name='menuTextHighlighted' r='255' g='127.5' b='0' a='255' /></customColors>")
                .Replace("</tourSettings>", "<SpecificLocationButton enabled='true' r='0' g='0' b='255'>1_3</SpecificLocationButton></tourSettings>"));
            Assert.True(Loaded("1_1"));
            var menu = UnityEngine.Object.FindObjectOfType<lanroLia_MenuManager>();
            OpenMenu(menu);
            var yard = menu.getCurrentTextEntries().First(t => t.text == "Yard");
            yard.GetComponent<lanroLia_LocationHover>().OnHoverStay();
            Assert.Equal(new Color(1f, 0.5f, 0f), yard.color);
            // The colour the tour lacks is written back to media.xml with the changer's default.
            Assert.True(Run(() => File.ReadAllText(Path.Combine(tour, "media.xml")).Contains("name=\"menuText\"")));
            // The menu's button to the tour's chosen location, in its colour, loads it and closes the menu.
            var specific = UnityEngine.Object.FindObjectOfType<lanroLia_btnLoadSpecificLocation>();
            Assert.Equal(Color.blue, specific.GetComponent<UnityEngine.UI.Image>().color);
            Send("click " + ObjectPath(specific.gameObject));
            Assert.True(Loaded("1_3"));
            Assert.False(menu.panelControlOfLocationMenu.IsEnabled);
            NoExceptions();
        }
    }
}
