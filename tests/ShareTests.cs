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
    /// <summary>Job 13: sharing the loaded tour with the tour server, behind the licence gate.</summary>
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
            host.Boot();
            Assert.True(TestEngine.RunUntil(host, () => SceneManager.GetActiveScene().name == "MainMenu" &&
                UnityEngine.Object.FindObjectOfType<lanroLia_SceneManager>()?.getCurrentLocationId() == "1_1", 2000), "the tour is shown");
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
    }
}
