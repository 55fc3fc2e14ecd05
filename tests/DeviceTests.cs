using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using Player;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.XR;
using Xunit;

namespace Tests
{
    /// <summary>The camera rigs, the viewer's movement, the global Input class, gestures, the device scripts.</summary>
    [Collection("engine")]
    public class DeviceTests : IDisposable
    {
        private readonly Host host = new Host();
        // The settings that a tour's settings.xml sets on lanroLia_XML's statics, as they were before.
        private readonly Dictionary<FieldInfo, object> settings = typeof(lanroLia_XML).GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic)
            .Where(f => !f.IsInitOnly && !f.IsLiteral).ToDictionary(f => f, f => f.GetValue(null));

        public DeviceTests()
        {
            TestEngine.Init();
            EngineHost.Reset();
            PlayerPrefs.DeleteAll();
            lanroLia_SceneManager.RefreshDataPath();
            lanroLia_XML.forceSteamVR = false;
            XRSettings.requestedDevices.Clear();
            global::Input.allowInput = true;
        }

        public void Dispose()
        {
            EngineHost.Reset();
            foreach (var f in settings) f.Key.SetValue(null, f.Value);
            global::Input.allowInput = true;
        }

        /// <summary>A player folder below root: settings.xml with the headset setting, a demo tour of two loose images.</summary>
        private static void MakeTour(string root, int oculusMode, bool menuGestures = false)
        {
            string settings = TourMaker.Settings("OnDemand", "allOver", oculusMode: oculusMode);
            // A double click opens the menu.
            if (menuGestures) settings = settings.Replace("<DoubleClickOpensMenu>false<", "<DoubleClickOpensMenu>true<");
            TourMaker.LooseImages(TourMaker.Make(root, media: null, withLocations: false, settings: settings));
        }

        /// <summary>Starts the program on the made tour and runs it until the camera manager has set up its rig.</summary>
        private lanroLia_CameraManager StartTour(int oculusMode, bool menuGestures = false)
        {
            MakeTour(TestEngine.Root, oculusMode, menuGestures);
            host.Boot();
            lanroLia_CameraManager cm = null;
            Assert.True(TestEngine.RunUntil(host, () => SceneManager.GetActiveScene().name == "MainMenu"
                && (cm = UnityEngine.Object.FindObjectOfType<lanroLia_CameraManager>()) != null && cm.CamerasEnabled, 900), "the tour starts");
            TestEngine.RunUntil(host, () => false, 10);
            return cm;
        }

        private void Hold(KeyCode key, int frames)
        {
            for (int i = 0; i < frames; i++)
            {
                UnityEngine.Input.PressKeys(key);
                host.Frame();
            }
        }

        [Fact]
        public void WithNoHeadsetTheTourShowsTheMonoViewThatTheDevicesFollow()
        {
            var cm = StartTour(0);
            var mono = GameObject.Find("Player/CameraMono");
            Assert.Equal(lanroLia_CameraManager.screenModes.RegularMode, cm.mode);
            Assert.False(lanroLia_CameraManager.IsVRModeActiv);
            Assert.Same(mono.transform, cm.CenterCamera);
            Assert.Same(mono.transform, cm.ChildrenCCam.parent);
            Assert.True(mono.activeSelf);
            Assert.False(cm.cardboardCameraParent.activeSelf || cm.viveCameraParent.activeSelf || cm.ovrCameraParent.activeSelf);

            // OnCameraModeSet reached the camera copy: it took the mono camera as its source and copied it once.
            var copy = cm.customDeviceView.cameraCopy;
            Assert.Same(mono.GetComponent<Camera>(), copy.source);
            Assert.Same(copy.GetComponent<Camera>(), copy.target);
            Assert.False(cm.customDeviceView.gameObject.activeSelf);

            // Without an Oculus headset the gestures remove themselves; outside VR the gaze module is off.
            Assert.Null(UnityEngine.Object.FindObjectOfType<lanroLia_Gestures>());
            Assert.Null(UnityEngine.Object.FindObjectOfType<lanroLia_ComplexGesture>());
            Assert.False(GameObject.Find("app_folder/EventSystem").GetComponent<VRInputModule>().enabled);

            // Keys turn the viewer (E) and move it (W) where the location allows walking (a realtime
            // location; a panorama keeps it in place); PageDown recenters (nothing to do in mono).
            var player = cm.transform;
            Vector3 start = player.position;
            Hold(KeyCode.W, 10);
            Assert.Equal(start, player.position);
            cm.enableMovement(true);
            Vector3 forward = mono.transform.forward;
            Hold(KeyCode.W, 30);
            Assert.InRange(Vector3.Distance(start + forward * 0.5f, player.position), 0f, 0.01f);
            float yaw = player.eulerAngles.y;
            Hold(KeyCode.E, 30);
            Assert.InRange(Mathf.DeltaAngle(yaw, player.eulerAngles.y), 0.9f, 1.1f);
            Hold(KeyCode.PageDown, 1);
            Assert.Empty(EngineHost.exceptions);
        }

        [Theory]
        [InlineData(1, lanroLia_CameraManager.screenModes.RegularMode, "CameraMono", null)]
        [InlineData(2, lanroLia_CameraManager.screenModes.oculusMode, "CenterEyeAnchor", "Oculus")]
        [InlineData(3, lanroLia_CameraManager.screenModes.cardboardMode, "GvrCenter", "cardboard")]
        public void TheSettingsPickTheRig(int oculusMode, lanroLia_CameraManager.screenModes mode, string centerEye, string device)
        {
            // The inactivity reset of a tour's media.xml (inactivityReset: a second, location 1_2).
            lanroLia_XML.inactivityResetTime = 1f;
            lanroLia_XML.inactivityResetLocation = "1_2";
            var cm = StartTour(oculusMode);
            Assert.True(mode == cm.mode, "DBG " + lanroLia_XML.oculusMode + " " + lanroLia_SceneManager.DataFilePath + " " + File.Exists(lanroLia_SceneManager.DataFilePath + "/settings.xml") + " " + lanroLia_XML.spectatorMode + " " + lanroLia_XML.forceSteamVR);
            Assert.Equal(centerEye, cm.CenterCamera.name);
            Assert.Same(cm.CenterCamera, cm.ChildrenCCam.parent);
            Assert.Equal(oculusMode != 1, lanroLia_CameraManager.IsVRModeActiv);
            Assert.Equal(oculusMode != 1, GameObject.Find("app_folder/EventSystem").GetComponent<VRInputModule>().enabled);
            // The device is asked for and fails to load: XR stays off.
            Assert.Equal(device == null ? new string[0] : new[] { device }, XRSettings.requestedDevices.ToArray());
            Assert.False(XRSettings.enabled);
            if (mode == lanroLia_CameraManager.screenModes.cardboardMode)
            {
                // Through lanroLia_iVRCamera: the Google VR rig's eyes, head rotation left to its SDK.
                var rig = cm.cardboardCameraParent.GetComponent<lanroLia_iVRCamera>();
                Assert.Same(rig.CLeft(), cm.LeftCamera);
                Assert.Same(rig.CRight(), cm.RightCamera);
                Assert.False(cm.GetComponent<lanroLia_UserMovement>().enableRotation);
            }
            // The high-quality mirror (mode 2 of the settings) shows only with the Oculus rig.
            Assert.Equal(mode == lanroLia_CameraManager.screenModes.oculusMode, cm.customDeviceView.gameObject.activeSelf);
            if (mode == lanroLia_CameraManager.screenModes.oculusMode)
            {
                // With the Oculus rig, the headset put on again after more than the idle time loads the reset location.
                TestEngine.Send(host, "headset off", "wait 90", "headset on");
                Assert.True(TestEngine.RunUntil(host, () => lanroLia_SceneManager.currentId == "1_2", 300), "the inactivity reset loads its location");
            }
            Assert.Empty(EngineHost.exceptions);
        }

        /// <summary>
        /// -SteamVRSupport, as the player's command line gives it: OpenVR answers that no headset is there;
        /// quit while the video location plays ends the program at once.
        /// </summary>
        [Fact]
        public void SteamVRSupportFromTheCommandLineMeetsNoHeadset()
        {
            string root = Path.Combine(TestEngine.Root, "steamvr");
            TourMaker.Make(root);
            var start = new ProcessStartInfo("mono", "--debug \"" + Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Player.exe") + "\" -SteamVRSupport --root \"" + root + "\"")
            {
                UseShellExecute = false,
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
            };
            start.EnvironmentVariables["MONO_IOMAP"] = "all";
            var output = new System.Text.StringBuilder();
            Func<string> text = () => { lock (output) return output.ToString(); };
            bool ended;
            using (var run = Process.Start(start))
            {
                run.OutputDataReceived += (sender, e) => { lock (output) output.AppendLine(e.Data); };
                run.BeginOutputReadLine();
                run.StandardInput.Write("wait 300\nkey Alpha5\nwait 120\nkey PageDown\nwait 10\nquit\n");
                run.StandardInput.Close();
                ended = run.WaitForExit(40000);
                if (!run.HasExited) run.Kill();
                run.WaitForExit();
            }
            string log = text();
            Assert.Contains("OpenVR: Init failed: Init_HmdNotFound (no headset present).", log);
            Assert.Contains("OCULUS MODE: SteamVR is VR mode: True", log);
            Assert.Contains("Init camera copy", log);
            Assert.Contains("Pano Video try to play", log);
            Assert.True(ended, "the program ends on quit");
            Assert.DoesNotContain("\nException:", log);
        }

        /// <summary>The global Input class: double presses per call site, axes as one-shot presses, the input switch.</summary>
        [Fact]
        public void TheInputClassFindsDoublePressesAndAxisPresses()
        {
            Func<bool> doubleM = () => global::Input.GetKeyDoubleDown(KeyCode.M);
            Func<bool> mouseDouble = () => global::Input.GetMouseDoubleDown(0);
            Func<bool> press = () => UnityEngine.Input.GetKeyDown(KeyCode.M);
            Func<KeyCode, Func<bool>, bool> pressed = (key, check) =>
            {
                UnityEngine.Input.PressKeys(key);
                bool r = check();
                EngineHost.RunFrame();
                return r;
            };
            Assert.False(pressed(KeyCode.M, doubleM)); // the first press
            Thread.Sleep(100);
            Assert.True(pressed(KeyCode.M, doubleM)); // within a second
            Thread.Sleep(100);
            Assert.True(pressed(KeyCode.M, doubleM)); // a third press pairs with the second
            Assert.False(pressed(KeyCode.M, () => global::Input.GetKeyDoubleDown(KeyCode.M))); // another call site keeps its own time
            Thread.Sleep(1050);
            Assert.False(pressed(KeyCode.M, doubleM)); // over a second
            Assert.False(pressed(KeyCode.Mouse0, mouseDouble));
            Thread.Sleep(350);
            Assert.False(pressed(KeyCode.Mouse0, mouseDouble)); // the mouse has 0.3 s
            Thread.Sleep(100);
            Assert.True(pressed(KeyCode.Mouse0, mouseDouble));

            // An axis is down once while held at full, again only after it fell back; up once when it falls.
            Func<bool> down = () => global::Input.GetAxisDown("Vertical");
            Func<bool> up = () => global::Input.GetAxisUp("Vertical");
            var downs = new List<bool>();
            var ups = new List<bool>();
            foreach (bool held in new[] { false, true, true, false, true })
            {
                if (held) UnityEngine.Input.PressKeys(KeyCode.W);
                downs.Add(down());
                ups.Add(up());
                EngineHost.RunFrame();
            }
            Assert.Equal(new[] { false, true, false, false, true }, downs);
            Assert.Equal(new[] { false, false, false, true, false }, ups);

            // With input switched off only Return passes the key-down helpers.
            global::Input.allowInput = false;
            UnityEngine.Input.PressKeys(KeyCode.M, KeyCode.Return, KeyCode.W);
            Assert.False(global::Input.GetKeyDown(KeyCode.M) || global::Input.GetKey(KeyCode.W) || global::Input.GetAxis("Vertical") != 0f);
            Assert.True(global::Input.GetKeyDown(KeyCode.Return));
            global::Input.allowInput = true;
            EngineHost.RunFrame();
        }

        /// <summary>A double click toggles the location menu (settings.xml's DoubleClickOpensMenu); F12 forces the debug log.</summary>
        [Fact]
        public void ADoubleClickOpensTheMenuAndF12TheDebugLog()
        {
            StartTour(0, menuGestures: true);
            var menu = UnityEngine.Object.FindObjectOfType<lanroLia_MenuManager>().panelControlOfLocationMenu;
            TestEngine.Send(host, "key Mouse0", "wait 30", "key Mouse0");
            Assert.False(menu.IsEnabled);
            TestEngine.Send(host, "key Mouse0", "key Mouse0");
            Assert.True(TestEngine.RunUntil(host, () => menu.IsFadedIn, 300), "a double click opens the menu");
            Hold(KeyCode.F12, 1);
            Assert.True(lanroLia_XML.debugForce);
            Assert.Empty(EngineHost.exceptions);
        }

        /// <summary>
        /// The menu button is the menu gesture's icon: it shows while the viewer looks down, opens the
        /// location menu, and after the menu closes shows and opens it again, with the multi-user menu on it.
        /// </summary>
        [Fact]
        public void LookingDownShowsTheMenuButtonAgainAfterTheMenuCloses()
        {
            var cm = StartTour(0, menuGestures: true);
            var menu = UnityEngine.Object.FindObjectOfType<lanroLia_MenuManager>().panelControlOfLocationMenu;
            var button = menu.GetComponent<lanroLia_PanelControlLocationMenuCustomizer>().btnLocationMenu;
            var view = GameObject.Find("Player/CameraMono").transform;
            Assert.Same(button.transform, cm.GetComponent<lanroLia_MenuGesture>().icon);
            var mu = button.GetComponent<LANROLIA_MUMenu>();
            // The tour's start switches the gesture on (here a conference's, for the multi-user menu).
            TestEngine.StartTour(host, "StartServer");
            Assert.True(TestEngine.RunUntil(host, () => !button.GetComponent<Collider>().enabled, 60), "the button is hidden while the viewer looks ahead");
            for (int round = 0; round < 2; round++)
            {
                view.localRotation = Quaternion.Euler(25.5f, 0f, 0f);
                Assert.True(TestEngine.RunUntil(host, () => button.GetComponent<Collider>().enabled, 120), "looking down shows the button, round " + round);
                // Out along the look down, shown; the crosshair's arrival opens the multi-user menu with its
                // buttons on; the location menu's opening closes it again.
                Assert.InRange(Vector3.Distance(button.transform.position, view.position), 4f, 6f);
                TestEngine.Send(host, "look app_folder/btnLocationMenu", "wait 2");
                Assert.True(mu.MUMenu.activeSelf && mu.buttons.All(x => x.GetComponent<Collider>().enabled));
                TestEngine.Send(host, "key Mouse0", "look none");
                Assert.True(TestEngine.RunUntil(host, () => menu.IsFadedIn && !mu.MUMenu.activeSelf, 300), "the button opens the menu");
                Assert.False(button.GetComponent<Collider>().enabled);
                view.localRotation = Quaternion.identity;
                menu.fadeOut();
                Assert.True(TestEngine.RunUntil(host, () => !menu.IsEnabled, 300), "the menu closes");
            }
            Assert.Empty(EngineHost.exceptions);
        }

        /// <summary>
        /// The phone launcher's customer id field: while it has focus a typed digit is not the launcher's
        /// Keypad 3 (licence panel), after its edit the key works again; in a VR mode (here SteamVR from
        /// the command line's flag) a press on it opens the input panel, whose submitted text lands in it.
        /// </summary>
        [Fact]
        public void AFocusedFieldKeepsTheKeysAndInVRAPressOpensTheKeyboard()
        {
            string data = Path.Combine(TestEngine.Root, "VR-Suite");
            if (Directory.Exists(data)) Directory.Delete(data, true);
            TourServerStandIn.Clear();
            TourServerStandIn.Customer("MiteTra");
            lanroLia_TourDownloadMenu.isDownloading = false;
            Func<bool> launcher = () => GameObject.Find("Launcher/Menu") != null && GameObject.Find("Launcher/RefreshingTourList") == null;
            Scenes.phoneBuild = true;
            host.Boot();
            Assert.True(TestEngine.Run(host, launcher, 15), "the phone launcher is up");
            var licence = UnityEngine.Object.FindObjectOfType<LicenseUiLauncher>().transform;
            TestEngine.Send(host, "click Launcher/EnterCustomerId", "click Launcher/CustomerIdInput/Panel/CustomerId", "key Keypad3", "wait 30");
            Assert.Equal(0f, licence.localScale.y);
            TestEngine.Send(host, "text Launcher/CustomerIdInput/Panel/CustomerId 3", "key Keypad3");
            Assert.True(TestEngine.Run(host, () => licence.localScale.y > 0, 10), "after the edit Keypad 3 opens the licence panel");

            lanroLia_XML.forceSteamVR = true;
            Scenes.phoneBuild = true;
            host.Boot();
            Assert.True(TestEngine.Run(host, launcher, 15), "the phone launcher is up in VR");
            Assert.True(lanroLia_CameraManager.IsVRModeActiv);
            TestEngine.Send(host, "click Launcher/EnterCustomerId");
            var field = GameObject.Find("Launcher/CustomerIdInput/Panel/CustomerId");
            UnityEngine.EventSystems.ExecuteEvents.Execute(field, new UnityEngine.EventSystems.PointerEventData(UnityEngine.EventSystems.EventSystem.current),
                UnityEngine.EventSystems.ExecuteEvents.pointerDownHandler);
            var keyboard = UnityEngine.Object.FindObjectOfType<lanroLia_InputManager>();
            Assert.True(TestEngine.Run(host, () => keyboard.panelConrtol.IsFadedIn, 10), "the press opens the input panel");
            TestEngine.Send(host, "text InputPanel/Keyboard/InputField xyz-999", "key Return", "wait 2");
            Assert.Equal("xyz-999", field.GetComponent<InputField>().text);
            TestEngine.Send(host, "click Launcher/CustomerIdInput/Panel/Ok");
            var error = GameObject.Find("Launcher/ErrorText").GetComponent<Text>();
            Assert.True(TestEngine.Run(host, () => error.text == "Client ID is not registered.", 15));
            Assert.Empty(EngineHost.exceptions);
        }

        /// <summary>The device test scripts and the Android helpers, followed to the stand-ins they end at.</summary>
        [Fact]
        public void TheDeviceScriptsAndAndroidHelpersMeetNoDevice()
        {
            new GameObject("OVRManager").AddComponent<OVRManager>();
            var go = new GameObject("Devices");
            go.SetActive(false);
            var material = new Material(Shader.Find("Unlit/Texture")) { mainTexture = Texture2D.whiteTexture };
            var trackedCamera = go.AddComponent<SteamVR_TestTrackedCamera>();
            trackedCamera.material = material;
            trackedCamera.target = go.transform;
            go.AddComponent<SteamVR_TrackedObject>().index = SteamVR_TrackedObject.EIndex.Device1;
            var thrower = go.AddComponent<SteamVR_TestThrow>();
            thrower.prefab = new GameObject("Ball");
            go.AddComponent<ViveInputTester>();
            go.AddComponent<OVRResetOrientation>();
            go.SetActive(true); // OnEnable: the headset has no camera, so the tracked camera switches itself off again
            Assert.False(trackedCamera.enabled);
            Assert.Null(material.mainTexture);
            var spinner = new GameObject("Spinner").AddComponent<SampleSceneSpinScript>();
            var cursor = new GameObject("WaitCursor").AddComponent<OVRWaitCursor>();
            var path = new[] { new GameObject("P0").transform, new GameObject("P1").transform };
            path[1].position = new Vector3(10f, 0f, 0f);
            var onPath = new GameObject("OnPath").AddComponent<PutOnPathExample>();
            onPath.path = path;
            onPath.percentage = 0.5f;
            var pathCam = new GameObject("PathCam").AddComponent<PathCam>();
            pathCam.path_cam = path;
            pathCam.cam = new GameObject("Cam");
            pathCam.target = path[1].gameObject;
            pathCam.info_fps_current = new GameObject("Fps").AddComponent<TextMesh>();
            var logs = new List<string>();
            Application.LogCallback log = (text, trace, type) => logs.Add(text);
            Application.logMessageReceived += log;
            try
            {
                UnityEngine.Input.PressKeys(KeyCode.T);
                for (int i = 0; i < 60; i++)
                {
                    EngineHost.RunFrame();
                    typeof(SteamVR_TestThrow).GetMethod("FixedUpdate", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(thrower, null);
                }

                // No controller touches the trigger, nothing is thrown; the wait cursor turns 60 degrees a second.
                Assert.Null(GameObject.Find("Ball(Clone)"));
                Assert.InRange(cursor.transform.eulerAngles.z, 299f, 301f);
                Assert.InRange(spinner.transform.localPosition.magnitude, 1.49f, 1.51f);
                Assert.Equal(5f, onPath.transform.position.x, 3);
                Assert.InRange(pathCam.cam.transform.position.x, 0.01f, 1f);
                Assert.DoesNotContain(logs, l => l.StartsWith("VR Trigger"));

                // The Android bridge has no device: the helpers end on their error paths.
                lanroLia_XML.debugOutput = true;
                new AndroidNativeDownload();
                new AndroidNativeNotification { Title = "T", Description = "D" }.Show();
                var icon = new GameObject("AddIcon");
                icon.AddComponent<BoxCollider>();
                var button = icon.AddComponent<Button>();
                icon.AddComponent<Text>().text = "Add";
                icon.AddComponent<lanroLia_NativeAddLauncherIcon>().AddLauncerIcon();
                Assert.True(button.interactable);
                Assert.Contains("AndroidNativeDownload :: ERROR IN CONSTRUCTOR ", logs);
                Assert.Contains("AndroidNativeNotification :: ERROR IN METHOD SHOW", logs);
                Assert.Equal(2, logs.Count(l => l.StartsWith("AndroidNativeNotification :: ERROR")));
                Assert.Contains("JNI: Init'd AndroidJavaClass with null ptr!", Assert.ThrowsAny<Exception>(() => new AndroidRestartApp()).Message);
                Assert.Contains("JNI", Assert.ThrowsAny<Exception>(() => go.AddComponent<AndroidJarTest>().callShareApp()).Message);
            }
            finally
            {
                Application.logMessageReceived -= log;
            }
            Assert.Empty(EngineHost.exceptions);
        }
    }
}
