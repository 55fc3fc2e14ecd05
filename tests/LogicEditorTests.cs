using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using System.Xml.Linq;
using Player;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Tests
{
    /// <summary>Tour logic and the in-tour editor on a made tour, through the MainMenu scene.</summary>
    [Collection("engine")]
    public class LogicEditorTests : IDisposable
    {
        private readonly Host host = new Host();
        private readonly string data = Path.Combine(TestEngine.Root, "VR-Suite");
        private string Tour { get { return Path.Combine(data, "data_demo"); } }
        private readonly List<string> log = new List<string>();
        private readonly Application.LogCallback onLog;

        public LogicEditorTests()
        {
            TestEngine.Init();
            EngineHost.Reset();
            PlayerPrefs.DeleteAll();
            lanroLia_SceneManager.RefreshDataPath();
            if (Directory.Exists(data)) Directory.Delete(data, true);
            ForgetSaveData();
            lanroLia_XML.debugOutput = true;
            onLog = (message, stack, type) => { lock (log) log.Add(message); };
            Application.logMessageReceived += onLog;
        }

        public void Dispose()
        {
            Application.logMessageReceived -= onLog;
            Physics.lookTarget = null;
            EngineHost.Reset();
            ForgetSaveData();
            lanroLia_XML.debugOutput = false;
        }

        /// <summary>What a new process starts with: no save data in memory.</summary>
        private static void ForgetSaveData()
        {
            lanroLia_SaveData.clVariables = new Dictionary<string, string>();
            lanroLia_SaveData.itemsSaveData = new Dictionary<string, Dictionary<int, lanroLia_ItemBar.ItemSaveData>>();
            lanroLia_SaveData.levelSaveData = new Dictionary<string, lanroLia_ItemBar.LevelSaveData>();
        }

        // ---- the made tour ----

        private const string TourSettings = @"
    <startPanoramaId>1_1</startPanoramaId>
    <automaticPanoChange enabled='false' panoTime='1.4' />
    <tourColor red='0' green='90' blue='140' />
    <mediaVersion>140</mediaVersion>
    <customUI><customColors active='false' /><customTextures active='false' /></customUI>
    <hideAllHotspotTexts>false</hideAllHotspotTexts>
    <hideAllSlideshowTexts>false</hideAllSlideshowTexts>
    <crosshairSize>0.0375</crosshairSize>
    <globalPictureTime>3.5</globalPictureTime>";

        private static string Location(string id, string title, string spots)
        {
            return "<location id='" + id + "' title='" + title + "' category='halls' pan='0' tilt='0' backgroundMusic='' northCorrection='0' volume='0.6'>" + spots + "</location>";
        }

        private static string Link(int spotId, string to, string events = "")
        {
            return "<hotspot text='to " + to + "' scaleH='0.3' distanceH='6' pan='90' tilt='-15' color='' icon='' visibility='visible' iconType='auto' hideText='false' spotID='" + spotId + "'>"
                + "<location id='" + to + "' goalPan='0' goalTilt='0' />" + events + "</hotspot>";
        }

        private static string Universal(int spotId, string events)
        {
            return "<hotspot text='' scaleH='0.3' distanceH='6' pan='0' tilt='0' color='' icon='' visibility='visible' iconType='auto' hideText='true' spotID='" + spotId + "'>" + events + "</hotspot>";
        }

        private static string Event(string type, string function, string condition = "")
        {
            return "<event type='" + type + "' function='" + System.Security.SecurityElement.Escape(function) + "' condition='" + System.Security.SecurityElement.Escape(condition) + "' />";
        }

        /// <summary>The player folder of TourMaker (its settings and cube pictures) with this tour's media.xml and icons.</summary>
        private void MakeTour(string extraSettings, string icons, params string[] locations)
        {
            TourMaker.Make(TestEngine.Root, "OnDemand", media: "<config><tourSettings>" + TourSettings + extraSettings + "</tourSettings><icons>" + icons + "</icons>"
                + string.Join("", locations) + "<id2list />"
                + "<TourGeneratorDefaultValues><POITwoRows><DefaultScale>0.3</DefaultScale><DefaultDistance>6</DefaultDistance></POITwoRows></TourGeneratorDefaultValues></config>");
            foreach (var icon in XElement.Parse("<icons>" + icons + "</icons>").Elements("icon"))
                TourMaker.Image(Path.Combine(Tour, icon.Attribute("path").Value), System.Drawing.Color.DarkGreen, 16, 16, ImageFormat.Png);
        }

        // ---- running ----

        private void Send(params string[] commands)
        {
            foreach (var c in commands) host.Enqueue(c);
        }

        private bool Run(Func<bool> condition, int frames = 900)
        {
            return TestEngine.RunUntil(host, condition, frames);
        }

        private bool Logged(string text)
        {
            lock (log) return log.Any(l => l.Contains(text));
        }

        private static string Scene { get { return SceneManager.GetActiveScene().name; } }

        private void Start()
        {
            EngineHost.Reset();
            host.Boot();
            Assert.True(Run(() => Scene == "MainMenu" && lanroLia_SceneManager.Instance != null && lanroLia_SceneManager.Instance.getCurrentLocationId() == "1_1"), "the tour starts");
            Run(() => false, 30);
        }

        /// <summary>The run's exceptions, but the splash's (its network menu is the conference part's).</summary>
        private static IEnumerable<Exception> Exceptions()
        {
            return EngineHost.exceptions.Where(e => !e.StackTrace.Contains("lanroLia_Splashbox"));
        }

        private static GameObject Spot(int id)
        {
            return UnityEngine.Object.FindObjectsOfType<MonoBehaviour>().OfType<lanroLia_iSpot>()
                .Where(s => s.GlobalSpotID == id).Select(s => ((MonoBehaviour)s).gameObject).FirstOrDefault();
        }

        // ---- tour logic ----

        [Fact]
        public void TourLogicRunsFromTheHotspotsAndItsSaveDataComesBack()
        {
            using (var broker = new Broker())
            using (var listener = new PostListener())
            {
                string icons = "<icon name='gem' path='icons/gem.png' /><icon name='gemFound' path='icons/gemFound.png' /><icon name='gemLost' path='icons/gemLost.png' />";
                string item = "iconDefault='gem' iconFound='gemFound' iconTimeOver='gemLost'";
                string gamification = "<gamification><itemBar active='true'><level id='L1' time='300'>"
                    + Event("onItemCollected", "setValue(found,$%numberOfItemsCollected(L1)%$)")
                    + "<item slot='1' " + item + " /><item slot='7' " + item + " /></level></itemBar></gamification>";
                string logic = Universal(5,
                    Event("onLoad", "createVariable(points,0)")
                    + Event("onLoad", "enableItemBar(true,L1)")
                    + Event("onClick", "setValue(points,points+1)")
                    + Event("onClick", "collectItem(1)", "points == 1")
                    + Event("onClick", "quitApplication()", "points == 5")
                    + Event("onClick", "showNotification(Score: points)")
                    + Event("onClick", "changeVisibility(hidden,1)", "$%itemCollected(1)%$ == True")
                    + Event("onClick", "changeIcon(gemFound)")
                    + Event("onClick", "sendPostRequest(" + listener.Url + ",points,points*10)", "points == 1")
                    + Event("onClick", "mqtt_publish(127.0.0.1," + broker.Port + ",vrs,tour/result,points)", "points == 1")
                    + Event("onClick", "saveValue(points)")
                    + Event("onClick", "loadLocation(1_2)", "points >= 2"));
                string end = Universal(6, Event("onClick", "quitApplication()", "found == 1"));
                MakeTour(gamification, icons,
                    Location("1_1", "hall", Link(1, "1_2") + logic),
                    Location("1_2", "court", Link(2, "1_1") + end));

                Start();
                Assert.True(lanroLia_ItemBar.Instance.gameObject.activeSelf, "onLoad opens the item bar");
                Assert.Equal("0/2", lanroLia_ItemBar.Instance.itemsCollectedText.text);

                Send("look UniversalSpot(Clone)", "wait 2", "key Mouse0");
                Assert.True(Run(() => Logged("Score: 1"), 100), "the notification shows the variable");
                // The link is hidden, the spot shows the icon of a find.
                Assert.Equal(IconVisiblity.Hidden, Spot(1).GetComponent<lanroLia_PanelButton>().Visiblity);
                Assert.Same(lanroLia_SceneManager.Instance.getIcon("gemFound").mainTexture, Spot(5).GetComponent<Renderer>().material.mainTexture);

                // The second click loads 1_2.
                Send("wait 5", "key Mouse0");
                Assert.True(Run(() => lanroLia_SceneManager.Instance.getCurrentLocationId() == "1_2"), "the click loads 1_2");
                Assert.Equal(lanroLia_ItemBar.ItemStatus.found, lanroLia_ItemBar.Instance.getStatusOfItem(1));
                Assert.Equal(lanroLia_ItemBar.ItemStatus.notFound, lanroLia_ItemBar.Instance.getStatusOfItem(7));
                Assert.Equal("1/2", lanroLia_ItemBar.Instance.itemsCollectedText.text);
                Assert.True(listener.Wait(), "the POST arrives");
                Assert.Equal("points=10", listener.Body);
                Assert.Equal("1", broker.Subscribe("tour/result"));

                // The spot at 1_2 quits, as the level's onItemCollected counted one item.
                Send("look UniversalSpot(Clone)", "wait 2", "key Mouse0");
                Assert.True(Run(() => EngineHost.quitRequested), "quitApplication quits");
                Assert.True(File.Exists(Path.Combine(Tour, "cld.dat")), "cld.dat is written");

                // The next start reads cld.dat: the saved variable and the found item come back.
                ForgetSaveData();
                Start();
                Assert.Equal("2", lanroLia_SaveData.clVariables["points"]);
                Assert.Equal(lanroLia_ItemBar.ItemStatus.found, lanroLia_ItemBar.Instance.getStatusOfItem(1));
                Assert.Equal("1/2", lanroLia_ItemBar.Instance.itemsCollectedText.text);
                Assert.Empty(Exceptions());
            }
        }


        // ---- the condition rules ----

        /// <summary>Runs the events one after the other through the global script, as a level's events run.</summary>
        private static Dictionary<string, string> RunEvents(params lanroLia_CustomEvent[] events)
        {
            lanroLia_XML.clSettings = new CustomLogicSettings();
            var script = new GameObject("GlobalCustomEvents").AddComponent<lanroLia_GlobalCustomEventScript>();
            var sender = new lanroLia_ItemBar.LevelInfo { allCustomEvents = events.ToList() };
            script.OnBtnEventReceived(sender, lanroLia_CustomEvent.EventType.onLoad);
            return (Dictionary<string, string>)typeof(lanroLia_GlobalCustomEventScript)
                .GetField("allVariables", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(script);
        }

        private static Dictionary<string, string> Variables()
        {
            return (Dictionary<string, string>)typeof(lanroLia_GlobalCustomEventScript)
                .GetField("allVariables", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(lanroLia_GlobalCustomEventScript.Instance);
        }

        private static lanroLia_CustomEvent On(string function, string condition = "")
        {
            return new lanroLia_CustomEvent("onLoad", function, condition);
        }

        [Fact]
        public void ConditionsGateTheActionsAndVariablesAreTextSubstitutions()
        {
            var v = RunEvents(
                On("createVariable(points,2)"),
                On("createVariable(points,7)"),                       // never overwrites
                On("setValue(bonus,points*3+1)"),
                On("setValue(won,yes)", "points == 2"),
                On("setValue(lost,yes)", "points == 3"),
                On("setValue(odd,yes)", "points"),                    // not True or False: skipped
                On("setValue(gap,,5)"),                               // empty slots vanish
                On("setValue(text,hello world)"),                     // no expression: the text itself
                On("setValue(future,yes)", "$%currentSystemTime()%$ > $%date(2020,1,1)%$"),
                On("setValue(pointsMax,9)"),
                On("setValue(mix,pointsMax)"),                        // "points" inside "pointsMax" is replaced first
                On("round(ratio,1)"));
            Assert.Equal("2", v["points"]);
            Assert.Equal("7", v["bonus"]);
            Assert.Equal("yes", v["won"]);
            Assert.False(v.ContainsKey("lost"));
            Assert.False(v.ContainsKey("odd"));
            Assert.Equal("5", v["gap"]);
            Assert.Equal("hello world", v["text"]);
            Assert.Equal("yes", v["future"]);
            Assert.Equal("2Max", v["mix"]);
            Assert.Equal("0", v["ratio"]);
            Assert.Throws<ArgumentException>(() => RunEvents(On("noSuchFunction(1)")));
        }


        // ---- the item bar's level rules ----

        [Fact]
        public void TheItemBarsLevelsCountFindsEndOnTimeAndStopWhenDone()
        {
            string icons = "<icon name='gem' path='icons/gem.png' /><icon name='gemFound' path='icons/gemFound.png' /><icon name='gemLost' path='icons/gemLost.png' />";
            string item = "iconDefault='gem' iconFound='gemFound' iconTimeOver='gemLost'";
            string gamification = "<gamification><itemBar active='true'>"
                + "<level id='L1' time='300'>" + Event("onLevelEnd", "setValue(ended,L1)")
                + "<item slot='1' " + item + ">" + Event("onClick", "setValue(clicked,1)") + "</item><item slot='3' " + item + " /><item slot='9' customIcon='gem' /></level>"
                + "<level id='L2' time='1'>" + Event("onLevelEnd", "setValue(ended,L2)") + "<item slot='1' " + item + " /></level>"
                + "</itemBar></gamification>";
            MakeTour(gamification, icons, Location("1_1", "hall", Universal(5, Event("onLoad", "enableItemBar(true,L1)"))));
            Start();
            var bar = lanroLia_ItemBar.Instance;
            var level = lanroLia_SaveData.levelSaveData;

            // Slots 1-6 go left, the others right, 2.5 apart; a custom icon does not count.
            Assert.Equal(new Vector3(-5f, 0f, 0f), bar.originLeft.GetChild(1).localPosition);
            Assert.Equal(new Vector3(5f, 0f, 0f), bar.originRight.GetChild(0).localPosition);
            Assert.Equal("0/2", bar.itemsCollectedText.text);

            // A click on a slot runs its events; a find slides the side panels out.
            Send("click ItemBar/OriginLeft/Item(Clone)");
            Run(() => false, 2);
            Assert.Equal("1", Variables()["clicked"]);
            Assert.False(bar.sidePanelsFadedIn);
            bar.collectItem(1);
            Assert.True(bar.sidePanelsFadedIn && bar.leftPanel.gameObject.activeSelf);
            bar.removeItem(1);
            Assert.Equal(lanroLia_ItemBar.ItemStatus.notFound, bar.getStatusOfItem(1));
            bar.collectItem(1);
            bar.collectItem(3);
            Assert.Equal("2/2", bar.itemsCollectedText.text);
            Assert.Equal(lanroLia_ItemBar.LevelStatus.allCollected, level["L1"].status);
            Assert.False(bar.isCurrentLevelRunning());
            bar.removeItem(3);                                     // a finished level keeps its finds
            Assert.Equal(lanroLia_ItemBar.ItemStatus.found, bar.getStatusOfItem(3));
            Assert.Equal(lanroLia_ItemBar.ItemStatus.customIcon, bar.getStatusOfItem(9));
            int leftL1 = level["L1"].timeLeft;
            Assert.InRange(leftL1, 290, 300);

            // L2's second runs out: what was not found is over, and finds come too late.
            bar.Init("L2");
            Assert.True(Run(() => level["L2"].status == lanroLia_ItemBar.LevelStatus.timeOver, 300), "L2's time runs out");
            Assert.Equal(lanroLia_ItemBar.ItemStatus.timeOver, bar.getStatusOfItem(1));
            bar.collectItem(1);
            Assert.Equal(lanroLia_ItemBar.ItemStatus.timeOver, bar.getStatusOfItem(1));
            Assert.Equal(0, bar.getTimeOfItemBar("L2"));
            Assert.Equal(leftL1, bar.getTimeOfItemBar("L1"));

            // resetLevelData starts L2 again from the tour's settings.
            bar.resetLevelData("L2");
            Assert.Equal(lanroLia_ItemBar.LevelStatus.running, level["L2"].status);
            Assert.Equal(1, level["L2"].timeLeft);
            Assert.Empty(Exceptions());
        }


        // ---- editor ----

        private XElement Media { get { return XDocument.Load(Path.Combine(Tour, "media.xml")).Root; } }

        private XElement MediaSpot(int id)
        {
            return Media.Descendants("hotspot").First(h => h.Attribute("spotID").Value == id.ToString());
        }

        /// <summary>The editor clears the guided-tour dot of the network object, which the tour's start (the main menu's StartSingle) makes.</summary>
        private void NetworkObject()
        {
            if (UnityEngine.Object.FindObjectOfType<lanroLia_NetToolReddot>() == null)
                TestEngine.StartTour(host);
        }

        [Fact]
        public void TheEditorMovesAndSavesTheToursObjects()
        {
            MakeTour("", "", Location("1_1", "hall", Link(1, "1_2") + Universal(5, "")), Location("1_2", "court", Link(2, "1_1")),
                Location("1_3", "annex", Link(3, "1")).Replace("'halls'", "'hallsway'"));
            Start();
            NetworkObject();
            Send("key LeftControl E");
            Assert.True(Run(() => LANROLIA_Editor.EditorMode, 10), "Ctrl+E opens the editor");
            Assert.Single(Directory.GetFiles(Path.Combine(Tour, "backup")));

            // Gazing at the universal spot, Return picks it up, it follows the view and is saved where it lands.
            // The viewer turns its head (the start has no command for that).
            UnityEngine.Object.FindObjectOfType<lanroLia_CameraManager>().monoCrosshairParent.rotation = Quaternion.Euler(-10f, 40f, 0f);
            Send("look UniversalSpot(Clone)", "wait 2", "key Return", "wait 5");
            Run(() => false, 10);
            Vector3 view = LANROLIA_Editor.Instance.CameraRotation;
            Assert.NotEqual(0f, view.y, 1);
            Assert.Equal(-view.y, float.Parse(MediaSpot(5).Attribute("pan").Value), 3);
            Assert.Equal(view.x, float.Parse(MediaSpot(5).Attribute("tilt").Value), 3);

            // The start rotation helper saves the view as the location's start.
            Send("look StartRotationView(Clone)", "wait 2", "key Return", "wait 5");
            Run(() => false, 10);
            XElement hall = Media.Elements("location").First(l => l.Attribute("id").Value == "1_1");
            Assert.Equal(-view.y, float.Parse(hall.Attribute("pan").Value), 3);

            // The target rotation helper of the link from 1_2 saves the view as that link's goal.
            Send("look HotspotTargetRotation(Clone)", "wait 2", "key Return", "wait 5");
            Run(() => false, 10);
            XElement back = MediaSpot(2).Element("location");
            Assert.Equal(-view.y, float.Parse(back.Attribute("goalPan").Value), 3);
            Assert.Equal(view.x, float.Parse(back.Attribute("goalTilt").Value), 3);

            // The north marker turns the location's north by the view's pan.
            Send("look app_folder/NorthCorrection", "wait 2", "key Return", "wait 5");
            Run(() => false, 10);
            Assert.Equal(-view.y % 360, float.Parse(Media.Elements("location").First().Attribute("northCorrection").Value), 3);
            // A link that names the hall by its short id turns with it.
            Assert.Equal(view.y % 360, float.Parse(MediaSpot(3).Element("location").Attribute("goalPan").Value), 3);

            // The menu editor: the name buttons, the headline button and the add-POI button ask through the input panel.
            var menu = UnityEngine.Object.FindObjectOfType<lanroLia_MenuManager>();
            var tabs = UnityEngine.Object.FindObjectOfType<lanroLia_SwitchEditorStates>();
            var input = UnityEngine.Object.FindObjectOfType<lanroLia_InputManager>();
            if (UnityEngine.EventSystems.EventSystem.current == null)
                new GameObject("EventSystem").AddComponent<UnityEngine.EventSystems.EventSystem>();
            menu.panelControlOfLocationMenu.fadeIn();
            string[] Shown() => menu.getCurrentTextEntries().Where(t => t.gameObject.activeSelf).Select(t => t.text).ToArray();
            string Entry(string title) => PathOf(menu.getCurrentTextEntries().First(t => t.gameObject.activeSelf && t.text == title).gameObject);
            void Shows(params string[] titles)
            {
                Assert.True(Run(() => host.Idle && !menu.IsScrolling && Shown().SequenceEqual(titles), 100), string.Join(",", Shown()) + " instead of " + string.Join(",", titles));
            }
            void Click(string path) => Send("click " + path, "wait 2");
            void Open(string click)
            {
                Click(click);
                Assert.True(Run(() => input.panelConrtol.IsFadedIn, 300), "the input panel fades in for " + click);
            }
            void Answer(params string[] answers)
            {
                foreach (string answer in answers)
                    Send("text app_folder/InputPanel/inputField " + answer, "click app_folder/InputPanel/Submit", "wait 2");
                Assert.True(Run(() => host.Idle && global::Input.allowInput, 300), "the input panel closes after " + string.Join(",", answers));
            }
            void Ask(string title, string button, params string[] answers)
            {
                Send("look " + Entry(title), "wait 5");
                Open(Entry(title) + "/EditorAttributes(Clone)/" + button);
                Answer(answers);
            }
            Assert.True(Run(() => menu.panelControlOfLocationMenu.IsFadedIn && !menu.IsScrolling), "the menu opens");
            Shows("hall", "court");
            Ask("hall", "Location/LocationRow/Headline", "Welcome to the hall", "");
            Ask("court", "Location/LocationRow/Name/Button/Changer", "courtyard");
            Shows("hall", "courtyard");

            // The spots tab: a POI needs a headline; it is added where the view points.
            Click(PathOf(tabs.allObjects[2].gameObject));
            Shows();
            Open(PathOf(menu.spotDependendButtons) + "/AddPOI");
            Send("text app_folder/InputPanel/inputField ", "click app_folder/InputPanel/Submit", "wait 2");
            Assert.True(Run(() => input.failedMessage.text == "Empty headline", 10), "an empty headline is refused");
            Answer("Board", "of the hall");
            Shows("Board");
            XElement poi = Media.Elements("location").First().Elements("hotspot").Last();
            Assert.Equal("of the hall", poi.Element("poi").Attribute("subheadline").Value);
            Assert.Equal(-view.y, float.Parse(poi.Attribute("pan").Value), 3);

            // The hotspots tab: the filter shows only the locations that this one links to; the link's name button renames it.
            Click(PathOf(tabs.allObjects[1].gameObject));
            Shows("hall", "courtyard");
            Click(PathOf(menu.hotSpotDependendButtons) + "/HotspotFilter");
            Shows("courtyard");
            Ask("courtyard", "Hotspot/ChangeName/Button/Changer", "To the court");

            // The categories' page: halls is renamed; in it, hall is dragged into a new category.
            Click(PathOf(tabs.allObjects[0].gameObject));
            Shows("hall", "courtyard");
            Click(PathOf(menu.categoryBackButton));
            Shows("halls", "hallsway");
            Ask("halls", "Location/CategoryRow/Name/Button/Changer", "rooms");
            Shows("hall", "courtyard");                           // the menu opens the current location's category again
            Send("look " + Entry("hall"), "wait 5");
            Click(Entry("hall") + "/EditorAttributes(Clone)/Location/LocationRow/Drag");
            Assert.True(Run(() => host.Idle && lanroLia_MenuManager.CurrentTypeOfList == lanroLia_MenuManager.TypeOfList.dropLocationList && !menu.IsScrolling, 30), "the drag starts the drop list");
            Open(PathOf(menu.dropLocDependendButtons) + "/CreateCategory");
            Answer("wing");
            Shows("wing", "courtyard");

            // The attribute saver's other changes (the drop list's reordering: the next test): volume, settings (a restart applies them), visibility, video controls.
            var saver = menu.editorAttributeSaver;
            saver.setVolumeOfBackgroundSound("1_2", 0.25f);
            saver.setSettingAttribute("Parameters", "ShowFPS", "true");
            saver.setVisibilityTypeOfPossibleHotsspots("1_2", "1_1", 2);
            saver.setShowVideoControls("1_1", true);               // its button shows for video locations only
            Run(() => false, 10);
            var locations = Media.Elements("location").ToList();
            Assert.NotNull(locations[0].Element("showVideoControls"));
            Assert.Equal("courtyard", locations[1].Attribute("title").Value);
            Assert.Equal(new[] { "rooms/wing", "rooms", "hallsway" }, locations.Select(l => l.Attribute("category").Value));
            Assert.Equal("0.25", locations[1].Attribute("volume").Value);
            Assert.Equal("To the court", MediaSpot(1).Attribute("text").Value);
            Assert.Equal("onHoverOnly", MediaSpot(1).Attribute("visibility").Value);
            var note = Media.Element("tourSettings").Element("loadingInfoNotesSettings").Element("loadingInfoNote");
            Assert.Equal(new[] { "1_1", "Welcome to the hall" }, new[] { note.Attribute("locID").Value, note.Attribute("text").Value });
            Assert.Equal("true", XDocument.Load(Path.Combine(data, "settings.xml")).Root.Element("Parameters").Element("ShowFPS").Value);
            Assert.True(saver.restartnecessaryButton.activeSelf, "a changed setting shows the restart button");

            Send("key LeftControl E");
            Assert.True(Run(() => !LANROLIA_Editor.EditorMode, 10), "Ctrl+E closes the editor");
            // The restart button loads the start scene, which starts the tour again.
            Send("click " + PathOf(saver.restartnecessaryButton));
            Assert.True(Run(() => Scene == "StartUp", 10), "the restart loads the start scene");
            Assert.True(Run(() => Scene == "MainMenu" && lanroLia_SceneManager.Instance != null && lanroLia_SceneManager.Instance.getCurrentLocationId() == "1_1"), "the tour starts again");
            Assert.Empty(Exceptions());
        }


        private static string Spot(int spotId, float pan, string content)
        {
            return "<hotspot text='spot " + spotId + "' scaleH='0.5' distanceH='6' pan='" + pan + "' tilt='0' color='' icon='' visibility='visible' iconType='auto' hideText='false' spotID='" + spotId + "'>" + content + "</hotspot>";
        }

        private static string PathOf(GameObject go)
        {
            return go.transform.parent == null ? go.name : PathOf(go.transform.parent.gameObject) + "/" + go.name;
        }

        [Fact]
        public void EachEditFunctionPicksUpItsObjectAndSavesWhereItLands()
        {
            MakeTour("", "", Location("1_1", "hall", Link(1, "1_2")
                + Spot(2, 40, "<poi headline='' subheadline='' />")
                + Spot(3, 80, "<poi headline='Board' subheadline='of the hall' />")
                + Spot(4, 120, "<sound path='ping.wav' falloff='30' volume='0.5' />")
                + Spot(5, 160, "<slideshow url='slides/' distance='5' scale='1' />")
                + Spot(6, 200, "<rotatable3DObject distance='8' lookRadius='20' tiltRadius='20' rotationSpeed='1' closeRadius='5' modelIndex='0' />")
                + Spot(7, 240, "<effect3D type3D='lensFlare' />")),
                Location("1_2", "court", Link(8, "1_1")));
            Start();
            NetworkObject();
            Send("key LeftControl E");
            Assert.True(Run(() => LANROLIA_Editor.EditorMode, 10), "Ctrl+E opens the editor");
            var head = UnityEngine.Object.FindObjectOfType<lanroLia_CameraManager>().monoCrosshairParent;

            // For each object: the viewer turns its head, gazes at it and presses Return; the object follows the view and is saved there.
            var picks = new (int spot, GameObject handle)[]
            {
                (2, UnityEngine.Object.FindObjectOfType<lanroLia_POIEdit>().gameObject),
                (1, Spot(1)),
                (3, UnityEngine.Object.FindObjectOfType<lanroLia_advPOIEdit>().gameObject),
                (4, UnityEngine.Object.FindObjectOfType<lanroLia_SoundEdit>().gameObject),
                (5, Spot(5)),
                (6, UnityEngine.Object.FindObjectOfType<lanroLia_RotatableObjectEdit>().gameObject),
                (7, UnityEngine.Object.FindObjectOfType<lanroLia_EffectEdit>().gameObject),
            };
            var pans = new Dictionary<int, string>();
            float turn = 10f;
            foreach (var pick in picks)
            {
                turn += 25f;
                head.rotation = Quaternion.Euler(-5f, turn, 0f);
                Vector3 view = LANROLIA_Editor.Instance.CameraRotation;
                Send("look " + PathOf(pick.handle), "wait 2", "key Return", "wait 5");
                Run(() => false, 10);
                Assert.Equal(-view.y, float.Parse(MediaSpot(pick.spot).Attribute("pan").Value), 2);
                Assert.Equal(view.x, float.Parse(MediaSpot(pick.spot).Attribute("tilt").Value), 3);
                pans[pick.spot] = MediaSpot(pick.spot).Attribute("pan").Value;
            }
            // A POI follows the view only while it is picked up.
            Assert.All(pans, p => Assert.Equal(p.Value, MediaSpot(p.Key).Attribute("pan").Value));
            // The overlay's corners: J marks where the view points, U lays out the mesh with an overlay point on each corner.
            foreach (float y in new[] { 0f, 30f, 30f, 0f })
            {
                head.rotation = Quaternion.Euler(y == 0f ? -20f : 20f, y, 0f);
                Send("key J", "wait 1");
                Run(() => false, 3);
            }
            Send("key U", "wait 2");
            Run(() => false, 3);
            Assert.True(Logged("Created Mesh"), "U lays out the overlay");
            // A point picked up follows the view at the overlay's distance; I lays out the mesh again and logs its media.xml line.
            var corner = UnityEngine.Object.FindObjectOfType<lanroLia_OverlaymediaPointEdit>().transform.parent.GetChild(0);
            head.rotation = Quaternion.Euler(-30f, -10f, 0f);
            Vector3 at = LANROLIA_Editor.Instance.CameraRotation;
            Send("look " + PathOf(corner.gameObject), "wait 2", "key Return", "wait 3", "key I", "wait 2");
            Run(() => false, 15);
            Vector3 expected;
            lanroLia_Tools.SphericalToCartesian(275f, at.y, at.x, out expected);
            Assert.True(Vector3.Distance(expected, corner.position) < 0.01f, corner.position + " " + expected);
            Assert.True(Logged("<overlaymedia path=\"\" p1=\"" + corner.position.x + ", " + corner.position.y + ", " + corner.position.z + "\""), "the overlay's line holds the moved corner");

            // Two corners are a rectangle's opposite corners.
            head.rotation = Quaternion.Euler(-20f, 0f, 0f);
            Send("key J", "wait 1");
            head.rotation = Quaternion.Euler(20f, 30f, 0f);
            Send("key J", "wait 1", "key U", "wait 2");

            Send("key LeftControl E");
            Assert.True(Run(() => !LANROLIA_Editor.EditorMode, 10), "Ctrl+E closes the editor");
            Assert.Empty(Exceptions());
        }

        [Fact]
        public void TheMenuEditorListsReorderByDragAndChangeSettingsAndVolume()
        {
            MakeTour("", "", Location("1_1", "hall", Link(1, "1_2") + Spot(3, 120, "<sound path='ping.wav' falloff='30' volume='0.5' />")),
                Location("1_2", "court", Link(2, "1_1")), Location("1_3", "roof", "").Replace("halls", "upper"));
            Start();
            NetworkObject();
            Send("key LeftControl E");
            Assert.True(Run(() => LANROLIA_Editor.EditorMode, 10), "Ctrl+E opens the editor");
            var menu = UnityEngine.Object.FindObjectOfType<lanroLia_MenuManager>();
            menu.panelControlOfLocationMenu.fadeIn();
            Assert.True(Run(() => menu.panelControlOfLocationMenu.IsFadedIn && !menu.IsScrolling), "the menu opens");
            string[] Shown() => menu.getCurrentTextEntries().Where(t => t.gameObject.activeSelf).Select(t => t.text).ToArray();
            string Entry(string title) => PathOf(menu.getCurrentTextEntries().First(t => t.gameObject.activeSelf && t.text == title).gameObject);
            string[] Order() => Media.Elements("location").Select(l => l.Attribute("id").Value).ToArray();
            Assert.Equal(new[] { "hall", "court" }, Shown());

            // The gaze on hall shows its drag button; in the drop list, court's "drop here" puts hall after court.
            Send("look " + Entry("hall"), "wait 2", "click " + Entry("hall") + "/EditorAttributes(Clone)/Location/LocationRow/Drag", "wait 2");
            Assert.True(Run(() => lanroLia_MenuManager.CurrentTypeOfList == lanroLia_MenuManager.TypeOfList.dropLocationList && !menu.IsScrolling, 30), "the drag starts the drop list");
            Assert.Equal("hall, ", menu.LocationSwitchPositionDrag1.locationText.text);
            Send("look " + Entry("court"), "wait 2", "click " + Entry("court") + "/EditorAttributes(Clone)/Drop/LocationDrop/DropHere", "wait 2");
            Assert.True(Run(() => lanroLia_MenuManager.CurrentTypeOfList == lanroLia_MenuManager.TypeOfList.editorLocationlist && !menu.IsScrolling, 30), "the drop ends the drop list");
            Assert.Equal(new[] { "1_2", "1_1", "1_3" }, Order());
            Assert.Equal(new[] { "court", "hall" }, Shown());
            // The lens flare button beside court's entry.
            Send("look " + Entry("court"), "wait 2", "click " + Entry("court") + "/EditorAttributes(Clone)/Location/LocationRow/LensFlare", "wait 2");
            Run(() => false, 6);
            Assert.Equal("lensFlare", Media.Elements("location").First().Descendants("effect3D").Single().Attribute("type3D").Value);

            // On the categories' page, halls is dragged after upper.
            Send("click " + PathOf(menu.categoryBackButton));
            Assert.True(Run(() => !menu.IsScrolling && Shown().SequenceEqual(new[] { "halls", "upper" }), 60), string.Join(",", Shown()));
            Send("look " + Entry("halls"), "wait 2", "click " + Entry("halls") + "/EditorAttributes(Clone)/Location/CategoryRow/DragCategory", "wait 2");
            Assert.True(Run(() => lanroLia_MenuManager.CurrentTypeOfList == lanroLia_MenuManager.TypeOfList.dropLocationList && !menu.IsScrolling, 30), "the category's drag starts the drop list");
            Send("look " + Entry("upper"), "wait 2", "click " + Entry("upper") + "/EditorAttributes(Clone)/Drop/CategoryDrop/DropHere", "wait 2");
            Assert.True(Run(() => lanroLia_MenuManager.CurrentTypeOfList == lanroLia_MenuManager.TypeOfList.editorLocationlist && !menu.IsScrolling, 30), "the drop ends the drop list");
            Assert.Equal(new[] { "1_3", "1_2", "1_1" }, Order());
            Assert.Equal(new[] { "upper", "halls" }, Shown());

            // The settings tab: a row's toggle steps to its next value, an input row asks for its value; settings.xml keeps both.
            var tabs = UnityEngine.Object.FindObjectOfType<lanroLia_SwitchEditorStates>();
            Send("click " + PathOf(tabs.allObjects[3].gameObject));
            Assert.True(Run(() => !menu.IsScrolling && Shown().Contains("Laserpointer & Guided Tour"), 60), string.Join(",", Shown()));
            Send("click " + Entry("Laserpointer & Guided Tour") + "/EditorAttributes(Clone)/Settings/Toggle", "wait 2");
            Run(() => false, 5);
            XElement Value(string name) => XDocument.Load(Path.Combine(data, "settings.xml")).Root.Element("DefaultValues").Element(name);
            Assert.Equal("true", Value("DefaultLaserpointer").Value);
            if (UnityEngine.EventSystems.EventSystem.current == null)
                new GameObject("EventSystem").AddComponent<UnityEngine.EventSystems.EventSystem>();
            Send("click " + Entry("Your Name in Conference") + "/EditorAttributes(Clone)/Settings/Input", "wait 2");
            var inputPanel = UnityEngine.Object.FindObjectOfType<lanroLia_InputManager>().GetComponent<lanroLia_PanelControl>();
            Assert.True(Run(() => inputPanel.IsFadedIn, 300), "the input panel fades in");
            Send("text app_folder/InputPanel/inputField guide", "click app_folder/InputPanel/Submit", "wait 2");
            Run(() => false, 5);
            Assert.Equal("guide", Value("DefaultUsername").Value);

            // The spots tab: the sound's volume slider saves the volume.
            Assert.True(Run(() => global::Input.allowInput, 300), "the input panel closes");
            Send("click " + PathOf(tabs.allObjects[2].gameObject));
            Assert.True(Run(() => !menu.IsScrolling && Shown().Contains("1_1/ping.wav"), 60), string.Join(",", Shown()));
            Send("slide " + Entry("1_1/ping.wav") + "/EditorAttributes(Clone)/Slideshow/SoundRow/Volume 0.25");
            Run(() => false, 5);
            Assert.Equal("0.25", MediaSpot(3).Element("sound").Attribute("volume").Value);
            Assert.Empty(Exceptions());
        }

        [Fact]
        public void TheClickCombinationAsksForTheEditorPasswordAndEachOpeningKeepsABackup()
        {
            MakeTour("", "", Location("1_1", "hall", Link(1, "1_2") + Universal(5, "")), Location("1_2", "court", Link(2, "1_1")));
            File.WriteAllText(Path.Combine(data, "settings.xml"), TourMaker.Settings("OnDemand", "allOver").Replace("doubleClick", "quintupleClick"));
            // 26 backups already: each opening adds one and drops the oldest.
            string backup = Path.Combine(Tour, "backup");
            Directory.CreateDirectory(backup);
            for (int i = 0; i < 26; i++)
            {
                string file = Path.Combine(backup, "media_old" + i.ToString("D2") + ".backup");
                File.WriteAllText(file, "<config />");
                File.SetCreationTime(file, DateTime.Now.AddDays(-30 + i));
                File.SetLastWriteTime(file, DateTime.Now.AddDays(-30 + i));
            }
            try
            {
                Start();
                NetworkObject();
                // The input field is selected through the event system, which the devices part makes.
                if (UnityEngine.EventSystems.EventSystem.current == null)
                    new GameObject("EventSystem").AddComponent<UnityEngine.EventSystems.EventSystem>();
                for (int i = 0; i < 10; i++) Send("key Space", "wait 3");
                var input = UnityEngine.Object.FindObjectOfType<lanroLia_InputManager>();
                Assert.True(Run(() => input.headline.text == "Please enter Editor password:", 100), "ten presses ask for the password");
                Assert.False(LANROLIA_Editor.EditorMode);
                var inputPanel = input.GetComponent<lanroLia_PanelControl>();
                Assert.True(Run(() => inputPanel.IsFadedIn, 300), "the input panel fades in");
                Run(() => false, 2);
                // The editor password of this device (after the licence check has answered).
                LicenseStore.Instance.SetString("EditorPasswordLocal", "secret");

                Send("text app_folder/InputPanel/inputField guess", "click app_folder/InputPanel/Submit");
                Run(() => false, 5);
                Assert.False(LANROLIA_Editor.EditorMode);
                Assert.Equal("Wrong Password", input.failedMessage.text);

                Send("text app_folder/InputPanel/inputField secret", "click app_folder/InputPanel/Submit");
                Assert.True(Run(() => LANROLIA_Editor.EditorMode, 10), "the password opens the editor");
                var files = Directory.GetFiles(backup).Select(Path.GetFileName).ToList();
                Assert.Equal(26, files.Count);
                Assert.DoesNotContain("media_old00.backup", files);
                Assert.Contains(files, f => f.StartsWith("media_20"));

                // Unlocked, the combination toggles the editor without asking again; each opening backs up once more.
                Assert.True(Run(() => global::Input.allowInput, 300), "the panel closes and gives the keys back");
                for (int i = 0; i < 2; i++) Send("key Space", "wait 3");
                Assert.True(Run(() => !LANROLIA_Editor.EditorMode, 20), "two presses close it");
                Assert.Empty(Exceptions());
            }
            finally
            {
                LicenseStore.delFile();
                LicenseStore.Instance.LoadDocument();
            }
        }

        // ---- outside services ----

        /// <summary>An HTTP listener on 127.0.0.1 that keeps the first POST's body.</summary>
        private sealed class PostListener : IDisposable
        {
            private readonly HttpListener http = new HttpListener();
            private readonly ManualResetEventSlim got = new ManualResetEventSlim();
            public readonly string Url;
            public string Body;

            public PostListener()
            {
                int port = FreePort();
                Url = "http://127.0.0.1:" + port + "/logic";
                http.Prefixes.Add("http://127.0.0.1:" + port + "/");
                http.Start();
                http.BeginGetContext(OnRequest, null);
            }

            private void OnRequest(IAsyncResult result)
            {
                try
                {
                    var context = http.EndGetContext(result);
                    if (context.Request.HttpMethod == "POST")
                    {
                        using (var reader = new StreamReader(context.Request.InputStream)) Body = reader.ReadToEnd();
                        got.Set();
                    }
                    context.Response.StatusCode = 200;
                    using (var w = new StreamWriter(context.Response.OutputStream)) w.Write("ok");
                }
                catch (Exception) { }
            }

            public bool Wait() { return got.Wait(10000); }

            public void Dispose() { http.Close(); }
        }

        /// <summary>Debian's mosquitto on 127.0.0.1, started as a child for the test.</summary>
        private sealed class Broker : IDisposable
        {
            private readonly Process process;
            public readonly int Port = FreePort();

            public Broker()
            {
                process = Process.Start(new ProcessStartInfo("mosquitto", "-p " + Port) { UseShellExecute = false, RedirectStandardError = true, RedirectStandardOutput = true });
                for (int i = 0; i < 100; i++)
                {
                    try { using (new TcpClient("127.0.0.1", Port)) return; }
                    catch (SocketException) { Thread.Sleep(50); }
                }
            }

            /// <summary>What a subscriber to the topic receives (the retained message).</summary>
            public string Subscribe(string topic)
            {
                var sub = Process.Start(new ProcessStartInfo("mosquitto_sub", "-h 127.0.0.1 -p " + Port + " -t " + topic + " -C 1 -W 10")
                    { UseShellExecute = false, RedirectStandardOutput = true });
                string line = sub.StandardOutput.ReadLine();
                sub.WaitForExit(10000);
                return line;
            }

            public void Dispose()
            {
                if (!process.HasExited) process.Kill();
                process.WaitForExit(5000);
            }
        }

        private static int FreePort()
        {
            var l = new TcpListener(IPAddress.Loopback, 0);
            l.Start();
            int port = ((IPEndPoint)l.LocalEndpoint).Port;
            l.Stop();
            return port;
        }
    }
}
