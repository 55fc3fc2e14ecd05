using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using Player;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    /// <summary>The launcher and the update check, issue report and scraped value, against the tour server stand-in.</summary>
    [Collection("engine")]
    public class LauncherTests : IDisposable
    {
        private readonly Host host = new Host();
        private readonly string data = Path.Combine(TestEngine.Root, "VR-Suite");

        public LauncherTests()
        {
            TestEngine.Init();
            EngineHost.Reset();
            TourServerStandIn.Clear();
            TourServerStandIn.Customer("MiteTra");
            PlayerPrefs.DeleteAll();
            lanroLia_SceneManager.RefreshDataPath();
            if (Directory.Exists(data)) Directory.Delete(data, true);
            lanroLia_TourDownloadMenu.isDownloading = false;
            lanroLia_TourDownloadConfigurator.StartedATourOnce = false;
            lanroLia_XML.debugOutput = false;
        }

        public void Dispose()
        {
            lanroLia_XML.CUSTOMFLAG = false;
            lanroLia_XML.CUSTOMTOURFOLDER = string.Empty;
            EngineHost.Reset();
            lanroLia_XML.debugOutput = false;
        }

        [Fact]
        public void TheLauncherDownloadsATourAndStartsIt()
        {
            TourServerStandIn.Tour("MiteTra", "Alpha");
            TourServerStandIn.Tour("MiteTra", "Beta");
            Boot();
            Assert.Equal(new[] { "Alpha", "Beta" }, Listed());
            Send("click Launcher/Menu/TourObject_Alpha/DownloadArea");
            string tour = Path.Combine(data, "data_Alpha");
            Assert.True(Run(() => File.Exists(tour + "/tour.version") && !File.Exists(tour + "/DownloadInProgress.lock")), "the tour is installed");
            Assert.Equal("1", File.ReadAllText(tour + "/tour.version"));
            Assert.True(File.Exists(tour + "/1_0/1.jpg") && File.Exists(tour + "/media.xml") && !File.Exists(tour + "/data.zip"));
            Assert.False(lanroLia_ShareTour.DidFileSizesChange(tour));

            // The next start shows Alpha installed; starting it loads the tour player with it.
            host.Boot();
            Assert.True(Run(() => Tour("Alpha") != null && Tour("Alpha").IsInstalled));
            Assert.Empty(EngineHost.exceptions);
            Send("click Launcher/Menu/TourObject_Alpha/InstalledArea/Start");
            Assert.True(Run(() => SceneManager.GetActiveScene().name == "MainMenu"), "the tour starts");
            Assert.Equal("data_Alpha", lanroLia_XML.CUSTOMTOURFOLDER);
        }

        [Fact]
        public void TheDefaultDataPackageArrives()
        {
            string package = Path.Combine(TestEngine.Root, "package");
            Directory.CreateDirectory(package);
            File.WriteAllText(Path.Combine(package, "media.xml"), "<config />");
            Directory.CreateDirectory(Path.Combine(TourServerStandIn.Folder, "Tours"));
            ZipUtil.Zip(Path.Combine(TourServerStandIn.Folder, "Tours/data.zip"), package, Path.Combine(package, "media.xml"));
            // The phone (Cardboard) launcher shows the data downloader a moment after start, in portrait.
            Boot(false, cardboard: true);
            Assert.True(Run(() => GameObject.Find("Launcher/DataDownloader/Download") != null));
            Assert.Equal(ScreenOrientation.Portrait, Screen.orientation);
            Send("click Launcher/DataDownloader/Download");
            var status = GameObject.Find("Launcher/DataDownloader/Status").GetComponent<Text>();
            Assert.True(Run(() => status.text == "Done."), "the package arrives");
            Assert.True(File.Exists(Path.Combine(data, "data/media.xml")));
            Assert.True(GameObject.Find("Launcher/DataDownloader/Restart").GetComponent<Button>().interactable);
            Assert.Empty(EngineHost.exceptions);

            // Four taps into the lower right corner within a second quit; three don't.
            UnityEngine.Input.mousePosition = new Vector3(Screen.width - 10, 10, 0);
            try
            {
                Send("key Mouse0", "key Mouse0", "key Mouse0");
                Assert.False(EngineHost.quitRequested);
                Send("key Mouse0");
                Assert.True(EngineHost.quitRequested, "the fourth tap quits");
            }
            finally
            {
                UnityEngine.Input.mousePosition = new Vector3(Screen.width / 2f, Screen.height / 2f, 0);
            }
        }

        [Fact]
        public void ATypedCustomerIdShowsThatCustomersTours()
        {
            TourServerStandIn.Customer("abc-123");
            TourServerStandIn.Tour("abc-123", "Harbour");
            // The VR launcher asks on the input panel's keyboard.
            Boot(false);
            Send("click Launcher/EnterCustomerId", "wait 40", "text Launcher/InputPanel/Keyboard/InputField abc123", "key Return");
            Assert.True(Run(() => Tour("Harbour") != null));
            Assert.Equal("abc-123", PlayerPrefs.GetString("cstmr_id", ""));
            Assert.Equal(Path.Combine(TestEngine.Root, "abc-123"), lanroLia_SceneManager.DataFilePath);

            // The phone launcher has a panel with a field.
            Boot(cardboard: true);
            Send("click Launcher/EnterCustomerId", "text Launcher/CustomerIdInput/Panel/CustomerId xyz-999", "click Launcher/CustomerIdInput/Panel/Ok");
            var error = GameObject.Find("Launcher/ErrorText").GetComponent<Text>();
            Assert.True(Run(() => error.text == "Client ID is not registered."));
            Assert.Empty(EngineHost.exceptions);
        }

        [Fact]
        public void LocalToursAreCreatedDuplicatedAndDeleted()
        {
            Boot(false);
            Send("click Launcher/CreateTour", "wait 40", "text Launcher/InputPanel/Keyboard/InputField Mine", "key Return");
            Assert.True(Run(() => Directory.Exists(Path.Combine(data, "data_Mine/Input")) && Tour("Mine") != null));
            Assert.Equal("Create the Presentation \"Mine\"", GameObject.Find("Launcher/Request/Headline").GetComponent<Text>().text);
            Send("click Launcher/Request/Left", "wait 40");

            // The copy of a tour with a location but no preview.jpg gets its preview from the location's folder.
            TourMaker.Cube(Path.Combine(data, "data_Mine", "1_1"), System.Drawing.Color.Red);
            Send("click Launcher/Menu/TourObject_Mine/InstalledArea/Duplicate", "wait 40", "key Return");
            Assert.True(Run(() => Directory.Exists(Path.Combine(data, "data_Mine_2/Input")) && Tour("Mine_2") != null));
            Assert.True(Run(() => File.Exists(Path.Combine(data, "ImageCache", "_Mine_2.jpg"))), "the preview is made");
            Send("click Launcher/Request/Center", "wait 40");

            Send("click Launcher/Menu/TourObject_Mine_2/InstalledArea/Delete", "click Launcher/Request/Left");
            Assert.True(Run(() => !Directory.Exists(Path.Combine(data, "data_Mine_2")) && Listed().SequenceEqual(new[] { "Mine" })));
            Assert.Empty(EngineHost.exceptions);
        }

        /// <summary>After the download the files must match the server's files.xml; an abort removes what came.</summary>
        [Fact]
        public void TheDownloadCheckRemovesAFailedOrAbortedTour()
        {
            TourServerStandIn.Tour("MiteTra", "Bad");
            TourServerStandIn.Put("Customers/MiteTra/Bad/files.xml", "\ufeff<data><file path=\"/1_0/1.jpg\" size=\"64\" /><file path=\"/readme.txt\" size=\"999\" /></data>");
            TourServerStandIn.Tour("MiteTra", "Big", bytes: 400000);
            Boot();
            Send("click Launcher/Menu/TourObject_Bad/DownloadArea");
            var warning = UnityEngine.Object.FindObjectOfType<lanroLia_TourDownloadMenu>().NotEnoughSpaceWarningText;
            Assert.True(Run(() => warning.text.StartsWith("File validation after download failed") &&
                !Directory.Exists(Path.Combine(data, "data_Bad")) && !lanroLia_TourDownloadMenu.isDownloading), "the tour is removed");
            Assert.Contains("/readme.txt", lanroLia_ShareTour.ChangedFiles);

            var big = Tour("Big");
            var status = big.DownloadingStatus;
            Send("click Launcher/Menu/TourObject_Big/DownloadArea");
            Assert.True(Run(() => status.text.EndsWith("%") && status.text != "0%"), "the download runs");
            // (The input's click can't name an object with a space, as the code names the one downloading.)
            Click(big.DownloadStatusArea.gameObject);
            Assert.False(lanroLia_TourDownloadMenu.isDownloading);
            Assert.False(Directory.Exists(Path.Combine(data, "data_Big")));
            Assert.True(big.DownloadArea.gameObject.activeInHierarchy, "it can be downloaded again");
            Assert.Empty(EngineHost.exceptions);
        }

        /// <summary>Six tours a page; a language shows the tours of that language (by their language, or a "___XX" name) and those without one.</summary>
        [Fact]
        public void TheListComesInPagesAndTheLanguageFilterKeepsTheChosenLanguage()
        {
            foreach (string name in new[] { "Alpha", "Delta___DE", "Eps___EN", "Kappa" })
                TourServerStandIn.Tour("MiteTra", name);
            TourServerStandIn.Tour("MiteTra", "Beta", "{\"language\": \"_DE\"}");
            TourServerStandIn.Tour("MiteTra", "Gamma", "{\"language\": \"_EN\"}");
            TourServerStandIn.Tour("MiteTra", "Zeta", "{\"language\": \"_DE_EN\"}");
            Boot();
            var page = GameObject.Find("Launcher/Page").GetComponent<Text>();
            Assert.Equal(new[] { "Alpha", "Beta", "Delta", "Eps", "Gamma", "Kappa" }, Listed());
            Assert.Equal("1/2", page.text);
            Send("click Launcher/PageRight");
            Assert.True(Run(() => page.text == "2/2" && Listed().SequenceEqual(new[] { "Zeta" })));
            Send("click Launcher/PageLeft");
            Assert.True(Run(() => page.text == "1/2" && Listed().Length == 6));

            Assert.NotNull(GameObject.Find("Launcher/Language"));
            Send("click Launcher/Language");
            Assert.NotNull(GameObject.Find("Launcher/LanguageMenu/DE"));
            Assert.NotNull(GameObject.Find("Launcher/LanguageMenu/EN"));
            Assert.Null(GameObject.Find("Launcher/LanguageMenu/FR"));
            Send("click Launcher/LanguageMenu/DE");
            Assert.True(Run(() => Listed().SequenceEqual(new[] { "Alpha", "Beta", "Delta", "Kappa" })));
            Assert.Equal("Deutsch", GameObject.Find("Launcher/Language/Label").GetComponent<Text>().text);
            Assert.Equal("DE", PlayerPrefs.GetString("cstmr_lang", ""));
            Send("click Launcher/Language", "click Launcher/LanguageMenu/All");
            Assert.True(Run(() => Listed().Length == 6 && GameObject.Find("Launcher/Language/Label").GetComponent<Text>().text == "All"));

            // A refresh while the list is still being built replaces that build: the page holds each tour once.
            var menu = UnityEngine.Object.FindObjectOfType<lanroLia_TourDownloadMenu>();
            menu.RefreshMenu();
            menu.RefreshMenu();
            Assert.False(Run(() => Listed().Length > 6, 5), string.Join(",", Listed()));
            Assert.Equal(6, Listed().Length);
            Assert.Empty(EngineHost.exceptions);
        }

        /// <summary>files.xml against the tour folder: sizes as decimal strings, paths from the folder, the program's own files left out.</summary>
        [Fact]
        public void TheFilesXmlComparisonFindsChangedMissingAndNewFiles()
        {
            string tour = Path.Combine(TestEngine.Root, "compare");
            if (Directory.Exists(tour)) Directory.Delete(tour, true);
            Directory.CreateDirectory(Path.Combine(tour, "1_0"));
            File.WriteAllText(Path.Combine(tour, "1_0/1.jpg"), "12345");
            File.WriteAllText(Path.Combine(tour, "readme.txt"), "abc");
            foreach (string own in new[] { "media.xml", "tour.version", "DownloadInProgress.lock", "data.zip" })
                File.WriteAllText(Path.Combine(tour, own), "x");
            Func<string, bool> changed = files =>
            {
                File.WriteAllText(Path.Combine(tour, "files.xml"), "<data>" + files + "</data>");
                return lanroLia_ShareTour.DidFileSizesChange(tour);
            };

            Assert.False(changed("<file path=\"/1_0/1.jpg\" size=\"5\" /><file path=\"/readme.txt\" size=\"3\" /><file path=\"/Thumbs.db\" size=\"1\" />"));
            Assert.Empty(lanroLia_ShareTour.ChangedFiles);
            Assert.True(changed("<file path=\"/1_0/1.jpg\" size=\"05\" /><file path=\"/readme.txt\" size=\"3\" />"));
            Assert.Equal(new[] { "/1_0/1.jpg" }, lanroLia_ShareTour.ChangedFiles);
            Assert.True(changed("<file path=\"/1_0/1.jpg\" size=\"5\" /><file path=\"/readme.txt\" size=\"3\" /><file path=\"/2_0/1.jpg\" size=\"7\" />"));
            Assert.Equal(new[] { "File not Found in Zip: /2_0/1.jpg" }, lanroLia_ShareTour.ChangedFiles);
            Assert.True(changed("<file path=\"/1_0/1.jpg\" size=\"5\" />"));
            Assert.Equal(new[] { "/readme.txt" }, lanroLia_ShareTour.ChangedFiles);
            File.Delete(Path.Combine(tour, "files.xml"));
            Assert.True(lanroLia_ShareTour.DidFileSizesChange(tour));
            Assert.Null(lanroLia_ShareTour.ChangedFiles);
        }

        [Fact]
        public void TheUpdateCheckTheIssueReportAndAScrapedValue()
        {
            TourServerStandIn.Put("vrsuite/cv.dat", "1.7.0-1900");
            Boot(false);
            var version = GameObject.Find("Launcher/Version").GetComponent<Text>();
            Assert.True(Run(() => version.text.EndsWith(" UPDATE AVAILABLE: 1.7.0-1900")));

            // The tour player: the advanced POI shows the value that it cuts from a page; F4 sends the output log in debug mode.
            // A second one reads a page that is missing at first, then lacks its end marker: it keeps asking.
            string scraped = " stringBeforeElement='&lt;b&gt;' stringAfterElement='&lt;/b&gt;' pasteInSubheadline='true' refreshRate='0.2'";
            TourMaker.Make(TestEngine.Root, media: TourMaker.OldMedia.Replace("subheadline='of the hall'", "subheadline='of the hall' websiteURL='" +
                TourServerStandIn.Address + "/reports.html'" + scraped).Replace("<hotspot text='board'", "<hotspot text='page' pan='120' tilt='0'><poi headline='Page' subheadline='-' websiteURL='" +
                TourServerStandIn.Address + "/page.html'" + scraped + " /></hotspot><hotspot text='board'"));
            host.Boot();
            Func<string, string> shownBy = name => UnityEngine.Object.FindObjectsOfType<lanroLia_AdvancedPOI>().FirstOrDefault(p => p.name == name)?.SubHeadline;
            Func<string> shown = () => shownBy("POIADV board");
            Assert.True(Run(() => shown() == "0"), "the POI shows the value");
            Func<int> pageRequests = () => TourServerStandIn.Requests.Count(r => r == "GET /page.html");
            int missing = pageRequests();
            TourServerStandIn.Put("page.html", "<b>7 and no end");
            Assert.True(Run(() => pageRequests() > missing + 1), "the page is asked for again");
            TourServerStandIn.Put("page.html", "<b>7</b>");
            Assert.True(Run(() => shownBy("POIADV page") == "7"), "the page's value arrives");
            string reports = Path.Combine(TourServerStandIn.Folder, "reports");
            lanroLia_XML.debugOutput = false;
            Send("key F4");
            Assert.False(Directory.Exists(reports), "outside debug mode F4 sends nothing");
            lanroLia_XML.debugOutput = true;
            Send("key F4");
            Assert.True(Run(() => Directory.Exists(reports) && Directory.GetFiles(reports).Length == 1), "the report arrives");
            string report = File.ReadAllText(Directory.GetFiles(reports)[0]);
            Assert.Contains("error_message: Issue Report!", report);
            Assert.Contains("version: 1.6.0-1780", report);
            Assert.Contains("Send a http request: ", report);
            Assert.True(Run(() => shown() == "1"), "the value is refreshed");
            Assert.Empty(EngineHost.exceptions);
        }

        /// <summary>Keypad 3 opens the launcher's licence panel, locked (the licence server refuses); F12 forces debug mode for the next tour.</summary>
        [Fact]
        public void TheLauncherKeysOpenTheLicencePanelAndForceDebugMode()
        {
            Boot(false);
            var ui = UnityEngine.Object.FindObjectOfType<LicenseUiLauncher>();
            Assert.Equal(0f, ui.transform.localScale.y);
            Send("key Keypad3");
            Assert.True(Run(() => ui.transform.localScale.y > 0 && ui.unlocker.activeSelf && !ui.locker.activeSelf), "the panel opens locked");
            Assert.False(lanroLia_XML.debugForce);
            Send("key F12");
            Assert.True(lanroLia_XML.debugForce);
            Assert.Empty(EngineHost.exceptions);
        }

        /// <summary>Starts the program (scene 0, the online check; a Cardboard build's boot goes to its phone launcher) and waits for the launcher's tour list.</summary>
        private void Boot(bool withTours = true, bool cardboard = false)
        {
            Scenes.phoneBuild = cardboard;
            host.Boot();
            Assert.True(Run(() => GameObject.Find("Launcher/Menu") != null && GameObject.Find("Launcher/RefreshingTourList") == null &&
                (withTours ? Listed().Length > 0 : GameObject.Find("Launcher/NoToursFound") != null)), "the launcher is up");
        }

        private void Send(params string[] commands)
        {
            TestEngine.Send(host, commands);
        }

        /// <summary>Runs frames until the condition holds (at most a few seconds of real time).</summary>
        private bool Run(Func<bool> condition, double seconds = 15)
        {
            return TestEngine.Run(host, condition, seconds);
        }

        private static void Click(GameObject go)
        {
            ExecuteEvents.Execute(go, new PointerEventData(EventSystem.current), ExecuteEvents.pointerClickHandler);
        }

        private static lanroLia_TourDownloadObject Tour(string name)
        {
            var go = GameObject.Find("Launcher/Menu/TourObject_" + name);
            return go == null ? null : go.GetComponent<lanroLia_TourDownloadObject>();
        }

        /// <summary>The tours that the menu shows, in order.</summary>
        private static string[] Listed()
        {
            var menu = GameObject.Find("Launcher/Menu");
            if (menu == null) return new string[0];
            return Enumerable.Range(0, menu.transform.childCount).Select(i => menu.transform.GetChild(i).GetComponent<lanroLia_TourDownloadObject>())
                .Where(t => t != null && t.gameObject.activeInHierarchy).Select(t => t.tourID).ToArray();
        }
    }
}
