using System;
using System.Collections;
using System.IO;
using System.Linq;
using System.Reflection;
using CielaSpike;
using Player;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Tests
{
    /// <summary>Sharing the loaded tour with the tour server, behind the licence gate.</summary>
    [Collection("engine")]
    public class ShareTests : IDisposable
    {
        private readonly Host host = new Host();

        public ShareTests()
        {
            TestEngine.Init();
            EngineHost.Reset();
            PlayerPrefs.DeleteAll();
            lanroLia_SceneManager.RefreshDataPath();
        }

        public void Dispose()
        {
            EngineHost.Reset();
            TestEngine.Init();
            TourServerStandIn.Clear();
            typeof(lanroLia_ShareTour).GetField("currentTourList", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
            Environment.SetEnvironmentVariable("DEVICE_SYNC_FOLDER", null);
        }

        /// <summary>
        /// The share button's call stops at the gate ("Device is not unlocked."); the upload session that
        /// runs behind it sends the preview, data.zip, files.xml, media.xml and the account's settings.xml,
        /// which the server stores, and writes the served tour version; files.xml's size check; the cloud tour is deleted.
        /// </summary>
        [Fact]
        public void TheLoadedTourIsSharedThroughAnUploadSession()
        {
            string tour = TourMaker.Make(TestEngine.Root);
            BootUntilShown();
            EngineHost.exceptions.Clear();
            var share = lanroLia_ShareTour.Instance;
            Assert.NotNull(share);

            // The licence server refuses this device: sharing is not unlocked.
            share.ShareTour("demo");
            var info = lanroLia_Notification.instance.transform.Find("InfoBox/Text").gameObject;
            Assert.True(TestEngine.RunUntil(host, () => info.activeInHierarchy && info.GetComponent<UnityEngine.UI.Text>().text == "Device is not unlocked.", 100));

            // Behind the gate: the upload session for the customer "acme" (the HTTP services, the code's default).
            lanroLia_XML.useHttpServices = true;
            TourServerStandIn.Customer("acme");
            var upload = typeof(lanroLia_ShareTour).GetMethod("TourSessionUpload", BindingFlags.NonPublic | BindingFlags.Instance);
            share.StartCoroutineAsync((IEnumerator)upload.Invoke(share, new object[] { "127.0.0.1", "acme", "secret", "demo", false }));
            string served = Path.Combine(TourServerStandIn.Folder, "Customers", "acme", "demo");
            Assert.True(TestEngine.RunUntil(host, () => File.Exists(Path.Combine(tour, "tour.version")) && !File.Exists(Path.Combine(Path.GetDirectoryName(tour), "data.zip")), 3000), "the session finished");
            Assert.Empty(EngineHost.exceptions);

            Assert.Equal("1", File.ReadAllText(Path.Combine(served, "tour.version")));
            Assert.Equal("1", File.ReadAllText(Path.Combine(tour, "tour.version")));
            Assert.Contains("\"iOSSupported\": \"true\"", File.ReadAllText(Path.Combine(served, "metadata.json")));
            Assert.Equal(File.ReadAllText(Path.Combine(tour, "media.xml")), File.ReadAllText(Path.Combine(served, "media.xml")));
            Assert.True(new FileInfo(Path.Combine(served, "demo.jpg")).Length > 0, "the preview image");
            Assert.True(File.Exists(Path.Combine(TourServerStandIn.Folder, "Customers", "acme", "settings.xml")), "the account file");
            // The temporary files are gone; files.xml is left for the server copy of the next share.
            Assert.False(File.Exists(Path.Combine(Path.GetDirectoryName(tour), "data.zip")));
            Assert.False(File.Exists(Path.Combine(Path.GetDirectoryName(tour), "demo.jpg")));
            Assert.False(File.Exists(Path.Combine(tour, "files.xml")));

            Assert.True(new FileInfo(Path.Combine(served, "data.zip")).Length > 0, "data.zip");

            // files.xml lists the tour's files with their sizes: with the served copy back, nothing has
            // changed; a resized, a new and a removed file each count as a change.
            File.Copy(Path.Combine(served, "files.xml"), Path.Combine(tour, "files.xml"));
            Assert.Contains("path=\"/1_1/1.jpg\"", File.ReadAllText(Path.Combine(tour, "files.xml")));
            Assert.False(lanroLia_ShareTour.DidFileSizesChange(""));
            Assert.Empty(lanroLia_ShareTour.ChangedFiles);
            File.AppendAllText(Path.Combine(tour, "1_4", "roof.jpg"), "x");
            File.WriteAllText(Path.Combine(tour, "1_2", "note.txt"), "new");
            File.Delete(Path.Combine(tour, "1_3", "6.jpg"));
            File.WriteAllText(Path.Combine(tour, "cld.dat"), "not listed");
            Assert.True(lanroLia_ShareTour.DidFileSizesChange(""));
            Assert.Equal(new[] { "/1_2/note.txt", "/1_4/roof.jpg", "File not Found in Zip: /1_3/6.jpg" },
                lanroLia_ShareTour.ChangedFiles.OrderBy(f => f.StartsWith("File") ? 1 : 0).ThenBy(f => f, StringComparer.Ordinal));
            File.Delete(Path.Combine(tour, "files.xml"));
            Assert.True(lanroLia_ShareTour.DidFileSizesChange(""));
            Assert.Null(lanroLia_ShareTour.ChangedFiles);

            // The shared tour is deleted from the cloud through a session of its own.
            var delete = typeof(lanroLia_ShareTour).GetMethod("DeleteFile", BindingFlags.NonPublic | BindingFlags.Instance);
            share.StartCoroutineAsync((IEnumerator)delete.Invoke(share, new object[] { "127.0.0.1", "acme", "secret", "demo" }));
            Assert.True(TestEngine.RunUntil(host, () => !Directory.Exists(served), 3000), "the cloud tour is deleted");
            Assert.Empty(EngineHost.exceptions);
        }

        /// <summary>
        /// With the HTTP services off (the tour's settings.xml), the upload behind the gate goes over FTP to the
        /// account's server (TOUR_SERVER_FTP: pyftpdlib, whose home is the customer's served folder): data.zip,
        /// files.xml, media.xml, the iOS flag, the preview and the account's settings.xml, the upload lock removed
        /// at the end. The cloud tour list, refreshed, then shows the tour, and the launcher downloads it again.
        /// </summary>
        [Fact]
        public void TheTourIsSharedOverFtpListedAndDownloadedAgain()
        {
            string tour = TourMaker.Make(TestEngine.Root);
            byte[] image = File.ReadAllBytes(Path.Combine(tour, "1_1", "1.jpg"));
            TourServerStandIn.Customer("MiteTra");
            BootUntilShown();
            Assert.False(lanroLia_XML.useHttpServices);
            string media = File.ReadAllText(Path.Combine(tour, "media.xml"));
            EngineHost.exceptions.Clear();
            var share = lanroLia_ShareTour.Instance;
            var editor = UnityEngine.Object.FindObjectOfType<lanroLia_EditorAttributeSaver>();
            share.StartCoroutine(lanroLia_ShareTour.RefreshTourInfosFromCloud("MiteTra"));
            Assert.True(TestEngine.Run(host, () => lanroLia_ShareTour.GetLatestTourListFromCloud() != null, 10));
            Assert.Empty(editor.getAllPossibleToursFromServer());

            string served = Path.Combine(TourServerStandIn.Folder, "Customers", "MiteTra", "demo");
            using (TourServerStandIn.Ftp("MiteTra", "secret"))
            {
                // The account's FTP host (from the licence server's svFtp) is replaced by the setting.
                var upload = typeof(lanroLia_ShareTour).GetMethod("AsyncTourUpload", BindingFlags.NonPublic | BindingFlags.Instance);
                share.StartCoroutineAsync((IEnumerator)upload.Invoke(share, new object[] { "ftp.tourcloud.example", "MiteTra", "secret", "demo", false }));
                Assert.True(TestEngine.Run(host, () => File.Exists(Path.Combine(served, "demo.jpg")) && !File.Exists(Path.Combine(served, "UploadInProgress.lock")) &&
                    !File.Exists(Path.Combine(tour, "files.xml")) && !File.Exists(Path.Combine(Path.GetDirectoryName(tour), "demo.jpg")), 30), "the upload finished");
            }
            Assert.Empty(EngineHost.exceptions);
            Assert.Equal(media, File.ReadAllText(Path.Combine(served, "media.xml")));
            Assert.Contains("path=\"/1_1/1.jpg\" size=\"" + image.Length + "\"", File.ReadAllText(Path.Combine(served, "files.xml")));
            Assert.True(File.Exists(Path.Combine(served, "data.zip")) && File.Exists(Path.Combine(served, "iOS.supported")));
            Assert.Equal(File.ReadAllText(Path.Combine(Path.GetDirectoryName(tour), "settings.xml")),
                File.ReadAllText(Path.Combine(TourServerStandIn.Folder, "Customers", "MiteTra", "settings.xml")));
            Assert.False(File.Exists(Path.Combine(Path.GetDirectoryName(tour), "data.zip")));

            // The cloud tour list (the editor's share list) refreshed: the shared tour, iOS compatible.
            share.StartCoroutine(lanroLia_ShareTour.RefreshTourInfosFromCloud("MiteTra"));
            Assert.True(TestEngine.Run(host, () => editor.getAllPossibleToursFromServer().Count == 1, 10), "the list shows the tour");
            var listed = (lanroLia_ShareTour.CloudTourInfo)editor.getAllPossibleToursFromServer()["demo"];
            Assert.True(listed.IsIOSCompatible);

            // Another installation: the launcher lists the shared tour and downloads it.
            EngineHost.Reset();
            TestEngine.Init();
            Directory.Delete(Path.GetDirectoryName(tour), true);
            lanroLia_SceneManager.RefreshDataPath();
            lanroLia_TourDownloadMenu.isDownloading = false;
            lanroLia_TourDownloadConfigurator.StartedATourOnce = false;
            host.Boot();
            Assert.True(TestEngine.Run(host, () => GameObject.Find("Launcher/Menu/TourObject_demo") != null, 15), "the launcher lists the tour");
            TestEngine.Send(host, "click Launcher/Menu/TourObject_demo/DownloadArea");
            Assert.True(TestEngine.Run(host, () => File.Exists(tour + "/tour.version") && !File.Exists(tour + "/DownloadInProgress.lock"), 15), "the tour is installed");
            Assert.Equal(image, File.ReadAllBytes(Path.Combine(tour, "1_1", "1.jpg")));
            Assert.Equal(media, File.ReadAllText(Path.Combine(tour, "media.xml")));
            Assert.False(lanroLia_ShareTour.DidFileSizesChange(tour));
            Assert.Empty(EngineHost.exceptions);
        }

        /// <summary>
        /// Behind the share's gate (the same for a USB share), lanroLia_ShareViaUSB copies the tour, the settings and the
        /// preview for the customer and starts the device's transfer program (stubs/DeviceSync stands in for both):
        /// its progress lines show on the busy label until it has copied everything; the copy is removed after.
        /// </summary>
        [Fact]
        public void TheTourIsSentToADeviceByItsTransferProgram()
        {
            string tour = TourMaker.Make(TestEngine.Root);
            string repo = AppDomain.CurrentDomain.BaseDirectory;
            while (!File.Exists(Path.Combine(repo, "stubs/DeviceSync/DeviceSync.exe"))) repo = Path.GetDirectoryName(repo);
            foreach (string program in new[] { "tools/ios_sync/IOSSingleSync.exe", "tools/android_sync/PortableDevices.exe" })
            {
                Directory.CreateDirectory(Path.GetDirectoryName(Path.Combine(TestEngine.Root, program)));
                File.Copy(Path.Combine(repo, "stubs/DeviceSync/DeviceSync.exe"), Path.Combine(TestEngine.Root, program), true);
            }
            string device = Path.Combine(TestEngine.Root, "device");
            Environment.SetEnvironmentVariable("DEVICE_SYNC_FOLDER", device);
            BootUntilShown();
            EngineHost.exceptions.Clear();
            var usb = UnityEngine.Object.FindObjectOfType<lanroLia_ShareViaUSB>();
            var label = UnityEngine.Object.FindObjectOfType<lanroLia_Working>().display;
            var shown = new System.Collections.Generic.List<string>();
            Func<bool> finished = () =>
            {
                if (label.gameObject.activeInHierarchy && (shown.Count == 0 || shown[shown.Count - 1] != label.text)) shown.Add(label.text);
                int start = shown.IndexOf("Creating Tour folder");
                return start >= 0 && shown.IndexOf("Transfer finished", start) > start && !Directory.Exists(Path.Combine(Path.GetDirectoryName(tour), "temp_copy_files"));
            };
            usb.startTransfer("demo", "acme", lanroLia_ShareTour.shareType.usbIOS);
            Assert.True(TestEngine.Run(host, finished, 20), "the transfer finished: " + string.Join(" | ", shown));
            string sent = Path.Combine(device, "de.miteTra.VRSuiteCardboard", "Documents", "MiteTra", "acme");
            Assert.Equal(File.ReadAllBytes(Path.Combine(tour, "1_1", "1.jpg")), File.ReadAllBytes(Path.Combine(sent, "data_demo", "1_1", "1.jpg")));
            Assert.True(File.Exists(Path.Combine(sent, "settings.xml")) && File.Exists(Path.Combine(sent, "ImageCache", "_demo.jpg")));
            int files = Directory.GetFiles(sent, "*", SearchOption.AllDirectories).Length;
            Assert.Contains(shown, t => System.Text.RegularExpressions.Regex.IsMatch(t, @"^\d+\.\d% Copying file \d+ of " + files + "$"));

            // Android (GearVR): the other program, into that app's folder.
            shown.Clear();
            usb.startTransfer("demo", "acme", lanroLia_ShareTour.shareType.usbAndroidGearVR);
            Assert.True(TestEngine.Run(host, finished, 20), "the transfer finished: " + string.Join(" | ", shown));
            Assert.True(File.Exists(Path.Combine(device, "de.miteTra.VRSuiteGearVR", "acme", "data_demo", "media.xml")));
            Assert.Empty(EngineHost.exceptions);
        }
        /// <summary>
        /// The editor's share buttons (lanroLia_CreateAndShareNewTour): with the licence refusing, the share tab
        /// hides them (the demo notice). Shown (as for a licensed device), the cloud button shares at once; the USB
        /// button asks for the presentation name, then for the device (a smartphone, then Android), and shares the
        /// tour as an Android Cardboard tour. Both end at the share's own gate, before any transfer or upload.
        /// (A click waits for the notice's fade: one during a fade is ignored, as the panel does.)
        /// </summary>
        [Fact]
        public void TheShareButtonsAskForTheNameAndTheDeviceAndStopAtTheGate()
        {
            string tour = TourMaker.Make(TestEngine.Root);
            BootUntilShown();
            EngineHost.exceptions.Clear();
            if (UnityEngine.EventSystems.EventSystem.current == null)
                new GameObject("EventSystem").AddComponent<UnityEngine.EventSystems.EventSystem>();
            // The tour starts alone (its network object's dot is what the editor's start clears).
            TestEngine.StartTour(host);
            TestEngine.Send(host, "key LeftControl E");
            var notice = lanroLia_Notification.instance.GetComponent<lanroLia_PanelControl>();
            Assert.True(TestEngine.RunUntil(host, () => LANROLIA_Editor.EditorMode && !notice.IsEnabled, 1000), "Ctrl+E opens the editor, its notice closes");
            var menu = UnityEngine.Object.FindObjectOfType<lanroLia_MenuManager>();
            menu.panelControlOfLocationMenu.fadeIn();
            Assert.True(TestEngine.RunUntil(host, () => menu.panelControlOfLocationMenu.IsFadedIn && !menu.IsScrolling), "the menu opens");
            TestEngine.Send(host, "click " + PathOf(menu.transform.Find("EditorTabs/Share")));
            Assert.True(TestEngine.RunUntil(host, () => menu.demoVersionNotification.activeInHierarchy && !menu.IsScrolling, 300), "the share tab shows the demo notice");
            Assert.False(menu.usbShareTourDependendButtons.activeInHierarchy || menu.shareButtons.activeInHierarchy);

            // Shown as the menu shows them where the licence allows sharing (the share's own gate stays), the cloud
            // button shares the loaded tour at once: the gate's message, no name asked.
            var input = UnityEngine.Object.FindObjectOfType<lanroLia_InputManager>();
            var info = lanroLia_Notification.instance.transform.Find("InfoBox/Text").gameObject;
            menu.shareButtons.SetActive(true);
            menu.usbShareTourDependendButtons.SetActive(true);
            TestEngine.Send(host, "wait 1", "click " + PathOf(menu.shareButtons.transform.Find("CreateNewTour")));
            Assert.True(TestEngine.RunUntil(host, () => info.activeInHierarchy && info.GetComponent<UnityEngine.UI.Text>().text == "Device is not unlocked.", 2000), "the gate");
            Assert.False(input.panelConrtol.IsEnabled);
            Assert.True(TestEngine.RunUntil(host, () => !notice.IsEnabled, 1000), "the notice closes");

            // The USB button: the menu closes, the input panel asks for the presentation name.
            menu.panelControlOfLocationMenu.fadeIn();
            Assert.True(TestEngine.RunUntil(host, () => menu.panelControlOfLocationMenu.IsFadedIn && !menu.IsScrolling), "the menu opens");
            menu.usbShareTourDependendButtons.SetActive(true);
            var usb = menu.usbShareTourDependendButtons.transform.Find("ShareViaUSB");
            TestEngine.Send(host, "wait 1", "click " + PathOf(usb));
            Assert.True(TestEngine.RunUntil(host, () => input.panelConrtol.IsFadedIn && !menu.panelControlOfLocationMenu.IsEnabled, 300), "the input panel asks");
            Assert.Equal("Enter Presentation name:", input.headline.text);
            Assert.Equal("demo", input.inputField.text);
            TestEngine.Send(host, "text app_folder/InputPanel/inputField expo", "click app_folder/InputPanel/Submit");

            // The device dialog: a smartphone, then Android.
            var request = lanroLia_Notification.instance.transform.Find("RequestBox");
            var text = request.Find("Text").GetComponent<UnityEngine.UI.Text>();
            Assert.True(TestEngine.RunUntil(host, () => notice.IsFadedIn && notice.Status == 0 && request.gameObject.activeInHierarchy && text.text == "Please select your \ntarget device:", 100), "the device dialog: " + text.text);
            Assert.Equal(new[] { "Oculus Go/GearVR", "Smartphone/Tablet", "Help" },
                new[] { "Left", "Center", "Right" }.Select(n => request.Find(n + "/Text").GetComponent<UnityEngine.UI.Text>().text));
            TestEngine.Send(host, "click " + PathOf(request.Find("Center")));
            Assert.True(TestEngine.RunUntil(host, () => notice.IsFadedIn && notice.Status == 0 && request.gameObject.activeInHierarchy && text.text.StartsWith("Please select the \ntarget device type."), 600), "the smartphone's dialog: " + text.text);
            TestEngine.Send(host, "click " + PathOf(request.Find("Left")));
            Assert.True(TestEngine.RunUntil(host, () => info.activeInHierarchy && info.GetComponent<UnityEngine.UI.Text>().text == "Device is not unlocked.", 600), "the gate");
            Assert.Equal(lanroLia_ShareTour.shareType.usbAndroidCardboard, usb.GetComponent<lanroLia_CreateAndShareNewTour>().shareType);
            Assert.False(Directory.Exists(Path.Combine(Path.GetDirectoryName(tour), "temp_copy_files")));
            Assert.Empty(EngineHost.exceptions);
        }

        /// <summary>Starts the made tour and runs until its first location is shown in the main menu.</summary>
        private void BootUntilShown()
        {
            host.Boot();
            Assert.True(TestEngine.RunUntil(host, () => SceneManager.GetActiveScene().name == "MainMenu" &&
                UnityEngine.Object.FindObjectOfType<lanroLia_SceneManager>()?.getCurrentLocationId() == "1_1", 2000), "the tour is shown");
        }

        private static string PathOf(Transform t) => t.parent == null ? t.name : PathOf(t.parent) + "/" + t.name;
    }
}