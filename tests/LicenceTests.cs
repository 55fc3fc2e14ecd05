using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using Player;
using RSACryption;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The licences in the tour player: the licence server stand-in refuses everything and the purchase
    /// host answers unpaid, so every flow ends locked (a free licence) and says why.
    /// </summary>
    [Collection("engine")]
    public class LicenceTests : IDisposable
    {
        private readonly Host host = new Host();
        private readonly string data = Path.Combine(TestEngine.Root, "VR-Suite");
        private readonly List<string> log = new List<string>();
        private const string Refusal = "The licence server refuses this device.";

        // The public key of a public root certificate (ISRG Root X1): no one here holds its private half.
        private const string ForeignKey =
            "-----BEGIN PUBLIC KEY-----\n" +
            "MIICIjANBgkqhkiG9w0BAQEFAAOCAg8AMIICCgKCAgEAregkc/QUN/ObnitXKByH\nvty33ziQjG485legePd1wqL+9Wpu9gBPKNveaIZsRJO2sWP9FBJrvx/S6jGbIX7R\n" +
            "Mzy6SPXded+zuP8S8SGaS8GKhnFpSmZmbI9+PHC/rSkiBvPkwOaAruJLj7eZfpQD\nn9NHl3yZSCNT6DiuTwpvgy7RSVeMgHS22i/QOI17A3AhG3XyMDz6j67d2mOr6xZP\n" +
            "wo4RS37PC+j/tXcu9LJ7SuBMEiUMcI0DKaDhUyTsE9nuGb8Qs0qMP4mjYVHerIcH\nlPRjcewu4m9bmIHhiVw0eWx27zuQYnnm26SaLybF0BDhDt7ZEI4W+7f3qPfH5QIH\n" +
            "mI82CJXn4jeWDTZ1nvsOcrEdm7wD+UkF2IHdBbQq1kHprAF2lQoP2N/VvRIfNS8o\nF2zSmMGoCWR3bkc3us6sWV5onX9y1onFBkEpPlk+3Sb1JMkRp1qjTEAfRqGZtac6\n" +
            "UW6GO559cqcSBXhZ7T5ReBULA4+N0C8Fsj57ShxLcwUS/Mbq4FATfEOTdLPKdOeO\nHwEI0DDUW3E2tAe6wTAwXEi3gjuYpn1giqKjKYLMur2DBBuigwNBodYF8RvCtvCo\n" +
            "fIY7RqhIKojcdpp2vx9qpT0Zj+s482TeyCsNCij/99viFULUItAnXeF5/hjncIit\nTubZizrG3SdRbv+8ZPUzQ08CAwEAAQ==\n" +
            "-----END PUBLIC KEY-----\n";

        public LicenceTests()
        {
            TestEngine.Init();
            EngineHost.Reset();
            TourServerStandIn.Clear();
            PlayerPrefs.DeleteAll();
            lanroLia_SceneManager.RefreshDataPath();
            if (Directory.Exists(data)) Directory.Delete(data, true);
            Directory.CreateDirectory(data);
            LicenseStore.Instance.ResetLicense();
            lanroLia_SplashScreen.localTexture = null;
            lanroLia_SplashScreen.appPath = null;
            Application.logMessageReceived += Logged;
        }

        public void Dispose()
        {
            Application.logMessageReceived -= Logged;
            EngineHost.Reset();
            LicenseStore.Instance.ResetLicense();
            lanroLia_XML.debugOutput = false;
            lanroLia_XML.LeadingMode = false;
            lanroLia_XML.showGuidedTourArrow = false;
        }

        private void Logged(string message, string stack, LogType type)
        {
            lock (log) log.Add(message);
        }

        private bool Logs(string text)
        {
            lock (log) return log.Any(l => l.Contains(text));
        }

        private static bool Asked(string path)
        {
            return TourServerStandIn.Requests.Contains("POST " + path);
        }

        private bool Run(Func<bool> condition, int frames = 600)
        {
            return TestEngine.RunUntil(host, condition, frames);
        }

        /// <summary>A player folder with a tour of two loose images, started as the start does it.</summary>
        private void StartTour(string logoAndSplash = null)
        {
            string tour = Path.Combine(data, "data_demo");
            Directory.CreateDirectory(Path.Combine(tour, "Input"));
            File.WriteAllText(Path.Combine(data, "connectionCheck.ignore"), "");
            var dir = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory);
            while (!File.Exists(Path.Combine(dir.FullName, "data", "tour-settings.xml"))) dir = dir.Parent;
            File.Copy(Path.Combine(dir.FullName, "data", "tour-settings.xml"), Path.Combine(data, "settings.xml"), true);
            foreach (var (name, color) in new[] { ("hall_red", System.Drawing.Color.Red), ("hall_green", System.Drawing.Color.Green) })
                Picture(Path.Combine(tour, "Input", name + ".jpg"), color, ImageFormat.Jpeg);
            if (logoAndSplash != null)
                foreach (string name in new[] { "logo.png", "splash.png" })
                    Picture(Path.Combine(tour, name), System.Drawing.Color.Blue, ImageFormat.Png);
            host.Boot();
            Assert.True(Run(() => SceneManager.GetActiveScene().name == "MainMenu" && lanroLia_SceneManager.currentId == "1_1"),
                "the tour starts: " + SceneManager.GetActiveScene().name + " " + lanroLia_SceneManager.currentId + "\n" + string.Join("\n", log.Skip(Math.Max(0, log.Count - 30))) + string.Join("\n", EngineHost.exceptions));
        }

        private static void Picture(string path, System.Drawing.Color color, ImageFormat format)
        {
            using (var bmp = new Bitmap(64, 32))
            {
                using (var g = System.Drawing.Graphics.FromImage(bmp)) g.Clear(color);
                bmp.Save(path, format);
            }
        }

        private static T Find<T>() where T : UnityEngine.Object
        {
            return UnityEngine.Object.FindObjectOfType<T>();
        }

        /// <summary>No exception, but the splash box's: it opens the network menu, which the conference job adds to the scene.</summary>
        private static void NoExceptions()
        {
            Assert.Empty(EngineHost.exceptions.Where(e => !e.ToString().Contains("lanroLia_Splashbox+<SplashActions>")));
        }

        private static void AssertLockedFreeLicence(cpymngr mngr)
        {
            Assert.Equal(0, mngr.lcns);
            Assert.Equal("Free License", mngr.clrnm);
            Assert.False(cpymngr.Get(mngr.stt, (int)MTS.HasValidLicense));
            Assert.False(cpymngr.Get(mngr.stt, (int)MTS.Editor));
            Assert.False(mngr.DemoMode);
        }

        [Fact]
        public void WithoutALicenceFileTheStartAsksForOneAndIsRefused()
        {
            StartTour();
            var mngr = Find<cpymngr>();
            Assert.True(Run(() => Logs("Error: " + Refusal)), "the server's refusal is logged");
            Assert.True(Asked("/vrsuite/getPlayerInformations.php"));
            Assert.True(Logs("No License found in file, or license file does not exist. Cancel Refresh!"));
            Assert.False(Asked("/vrsuite/validatelicense.php"));
            Assert.False(LicenseStore.Instance.LicenseFileExists());
            AssertLockedFreeLicence(mngr);
            // The splash and the logo fall back to the program's own pictures; the editor password is refused.
            Assert.Equal("invalidTexture", lanroLia_SplashScreen.localTexture.name);
            Assert.Equal("invalidTexture", GameObject.Find("Logo").GetComponent<UnityEngine.UI.Image>().sprite.texture.name);
            Assert.True(Logs("License does not contain splash: True"));
            Assert.False(lanroLia_SceneManager.VerifyEditorPassword("secret"));
            NoExceptions();
        }

        [Fact]
        public void ALicenceFileThatDoesNotVerifyLeavesTheProgramLocked()
        {
            // A file that claims a Professional licence, signed with nothing the key can verify.
            LicenseStore.Instance.SetString("SvPublicKey", Convert.ToBase64String(Encoding.Default.GetBytes(ForeignKey)));
            LicenseStore.Instance.SetInt("License", 68);
            LicenseStore.Instance.SetString("SignedLicense", Convert.ToBase64String(new byte[512]));
            LicenseStore.Instance.SetString("dbid", "4711");
            LicenseStore.Instance.SetString("EditorPassword", "open sesame");
            StartTour();
            var mngr = Find<cpymngr>();
            Assert.True(Logs("INVALID LICENSE IN FILE"));
            Assert.True(Run(() => Logs("Error: " + Refusal)), "the refreshing server refuses");
            Assert.True(Asked("/vrsuite/validatelicense.php"));
            Assert.False(LicenseStore.Instance.LicenseFileExists());
            AssertLockedFreeLicence(mngr);
            Assert.False(lanroLia_SceneManager.VerifyEditorPassword("open sesame"));
            NoExceptions();
        }

        [Fact]
        public void TheLicencePanelReportsTheRefusalAndStaysLocked()
        {
            StartTour("logo and splash");
            var mngr = Find<cpymngr>();
            var ui = Find<LicenseUi>();
            Assert.True(Run(() => Asked("/vrsuite/getPlayerInformations.php") && Logs("Error: " + Refusal)));

            host.Enqueue("key Keypad3");
            Assert.True(Run(() => ui.unlocker.activeSelf && !ui.locker.activeSelf), "the panel opens locked");
            host.Enqueue("text serialInput 0123456789abcdef0123456789abcdef");
            host.Enqueue("click app_folder/cpymngr/CopyrightPanel/submitButton");
            Run(() => host.Idle);
            Assert.True(Run(() => ui.message.text == "Error: " + Refusal), "the panel shows the refusal");
            Assert.True(Asked("/vrsuite/deviceactivation.php"));
            Assert.True(ui.unlocker.activeSelf && !ui.locker.activeSelf);
            Assert.True(ui.submitButton.enabled, "a serial can be submitted again");
            AssertLockedFreeLicence(mngr);

            // Refreshing the logo and splash registration is refused as well.
            ui.UpdateHashSplashLogo();
            Assert.True(Run(() => Asked("/vrsuite/clienthashdata.php") && log.Count(l => l == "Error: " + Refusal) >= 3));
            ui.disableLicense();
            ui.SwitchBetweenViewerAndEditor();
            Assert.True(ui.unlocker.activeSelf && !ui.locker.activeSelf);
            Assert.False(Asked("/vrsuite/releasedevice.php"), "a viewer has no device to release");
            AssertLockedFreeLicence(mngr);
            NoExceptions();
        }

        [Fact]
        public void TheGateBrandsALockedLocationAndShowsTheAdvertEverySecondChange()
        {
            StartTour();
            var gate = Find<PanoramaLicenseGate>();
            var registration = Find<lanroLia_RegistrationProcess>();
            // Without a valid licence the tour runs as the free version: no location is branded, and
            // the advert comes with every second location change.
            Assert.True(gate.ValidatePanorama("1_1"));
            Assert.Equal(new[] { false, true, false, true }, Enumerable.Range(0, 4).Select(i => gate.CheckIfAdvShouldBeShown()).ToArray());

            // A licence that the server had validated but that is locked: every feature the tour
            // uses, and the location itself, are branding reasons.
            State(Find<cpymngr>(), MTS.HasValidLicense, MTS.Locked);
            lanroLia_XML.LeadingMode = true;
            lanroLia_XML.showGuidedTourArrow = true;
            Assert.False(gate.ValidatePanorama("1_1"));
            Assert.Equal(new[] { "WebMirror Mode", "Guided Tour", "Location 1_1" }, gate.BrandingReason);

            // On the location check the watermark appears over the location: a free licence says demo.
            registration.checkRegistrationOfCurrentPano("1_1");
            Assert.True(registration.Branding.activeSelf);
            Assert.Equal("Demo Version", registration.Branding.GetComponentInChildren<TextMesh>().text);
            Assert.True(registration.Branding.GetComponent<Renderer>().enabled);

            // The location licence panel waits for prices that a locked device never asks for.
            var buyUi = Find<cpybuyui>();
            registration.BuyMenuPanel.fadeIn();
            Run(() => false, 30);
            Assert.True(buyUi.loading.activeSelf && !buyUi.buying.activeSelf);
            Assert.False(Asked("/vrsuite/agencyunlock.php"));
            NoExceptions();
        }

        [Fact]
        public void TheRegistrationShowsThePriceAndThePurchaseHostRefusesTheUnpaidOrder()
        {
            TourServerStandIn.Put("billing/123456.json", "{\"price\": 12.5, \"discount\": 0.1, \"stepOne\": 5, \"stepTwo\": 10, \"panosNow\": 0}");
            StartTour();
            var registration = Find<lanroLia_RegistrationProcess>();
            var confirm = registration.buttonOK.GetComponent<lanroLia_btnConfirmBuy>();
            string location = Find<PanoramaLicenseGate>().GetAssocitatedFile("1_2");

            // The host prices the location for the buyer, and the order button shows the price.
            Find<lanroLia_DataBase>().calculateTheCurrentPriceAndDiscount(123456, File.ReadAllText(location), true, "1_2");
            Assert.True(Run(() => Logs("S_12.5_0.1_0_5_10_0")), "the host answers the prices");
            registration.buttonSingle.GetComponent<lanroLia_btnRegisterOnePano>().Command();
            Assert.True(Run(() => registration.safetyOrderButtonText.text == "Order for 12.50 € now"), registration.safetyOrderButtonText.text);

            // Ordering without a buyer's id is refused, and the id is asked for.
            confirm.Command();
            Assert.True(Run(() => registration.notificationText.text == "Wrong ID or no internet connection"));
            Assert.True(registration.userInputField.activeSelf);
            registration.customTextBox.setText("123456");
            Assert.True(Run(() => TourServerStandIn.Requests.Count(r => r == "POST /LANROLIA/checkPrices.php") == 2), "the id is checked");

            // The buyer's order reaches the host, which answers unpaid: the location stays locked.
            int asked = TourServerStandIn.Requests.Count(r => r == "POST /LANROLIA/registerPano.php");
            registration.notificationText.text = string.Empty;
            confirm.Command();
            Assert.True(Run(() => registration.notificationText.text == "Wrong ID or no internet connection"));
            Assert.Equal(asked + 1, TourServerStandIn.Requests.Count(r => r == "POST /LANROLIA/registerPano.php"));
            Assert.True(Logs("F_unpaid: the order of " + registration.Md5Sum(File.ReadAllText(location), false, "1_2") + " for 12.5 EUR is not paid"));
            Assert.False(File.Exists(Path.Combine(TourServerStandIn.Folder, "billing/123456.registered")));

            // The abort button (a gaze and a click) closes the registration menu without buying.
            Assert.True(registration.buttonAbort.activeSelf, "the abort button shows");
            TestEngine.Send(host, "look app_folder/cpymngr/" + registration.buttonAbort.name, "wait 2", "key Mouse0", "look none");
            Assert.True(Run(() => !registration.buttonAbort.activeSelf && !registration.loadingNotification.activeSelf), "the menu closes");
            Assert.False(registration.buyMenu.activeSelf || registration.userInputField.activeSelf || registration.safetyState.activeSelf);
            AssertLockedFreeLicence(Find<cpymngr>());
            NoExceptions();
        }

        /// <summary>Sets cpymngr's state bits, as the server's answers would.</summary>
        private static void State(cpymngr mngr, params MTS[] bits)
        {
            byte state = 0;
            foreach (MTS bit in bits) cpymngr.Set(ref state, (int)bit, true);
            typeof(cpymngr).GetField("state", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(mngr, state);
        }

        [Fact]
        public void TheLicenceFileIsEncryptedAndReadBack()
        {
            Assert.Equal(Path.GetFullPath(data), Path.GetFullPath(lanroLia_SceneManager.DataFilePath));
            string file = Path.Combine(lanroLia_SceneManager.DataFilePath, "lanrolia.slf");
            LicenseStore.Instance.SetString("clearname", "Tour Agency");
            LicenseStore.Instance.SetFloat("ratio", 1.5f);
            Assert.True(File.Exists(file));
            Assert.DoesNotContain("Tour Agency", File.ReadAllText(file));
            LicenseStore.Instance.LoadDocument();
            Assert.Equal("Tour Agency", LicenseStore.Instance.GetString("clearname", "-"));
            Assert.Equal(1.5f, LicenseStore.Instance.GetFloat("ratio", 0));
            Assert.Equal(7, LicenseStore.Instance.GetInt("clearname", 7));

            // A file that isn't the program's reads as an empty licence; a reset deletes it.
            File.WriteAllText(file, "not a licence");
            LicenseStore.Instance.LoadDocument();
            Assert.Equal("-", LicenseStore.Instance.GetString("clearname", "-"));
            LicenseStore.Instance.ResetLicense();
            Assert.False(File.Exists(file));
        }

        [Fact]
        public void ASignatureThatTheKeyDidNotMakeIsRefused()
        {
            var random = new System.Random(14);
            foreach (int length in new[] { 512, 256, 16 })
            {
                var signature = new byte[length];
                random.NextBytes(signature);
                Assert.False(cpycrypt.Verify("68", Convert.ToBase64String(signature), ForeignKey, true));
            }
            Assert.ThrowsAny<Exception>(() => cpycrypt.Verify("68", Convert.ToBase64String(new byte[512]), "not a key", true));
        }
    }

    internal static class PurchaseHostStart
    {
        /// <summary>Before any test touches the program: lanroLia_DataBase reads the purchase host's address once per process.</summary>
        [System.Runtime.CompilerServices.ModuleInitializer]
        internal static void PointThePurchaseHostAtTheStandIn()
        {
            Environment.SetEnvironmentVariable("PURCHASE_HOST_HTTP", TourServerStandIn.Address);
        }
    }
}
