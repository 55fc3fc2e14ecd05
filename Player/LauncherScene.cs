using System.IO;
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Player
{
    public static partial class Scenes
    {
        /// <summary>The settings that the build ships in StreamingAssets, copied when a customer's own are missing or broken.</summary>
        public const string DefaultSettings =
            "<?xml version=\"1.0\" encoding=\"utf-8\"?>\n<Settings>\n  <Parameters>\n    <OculusMode>0</OculusMode>\n" +
            "    <TourDeleteButton>true</TourDeleteButton>\n    <useHttpServices>true</useHttpServices>\n  </Parameters>\n</Settings>\n";

        /// <summary>
        /// The launcher ("AdvDataDownloaderGearVR", and "AdvDataDownloader" for Cardboard): the camera rig,
        /// the customer id, the pages of cloud and local tours with their language filter, one
        /// lanroLia_TourDownloadObject per tour (from a template), creating a tour, the licence panel, the
        /// default data package, the version check, the user request dialog and the fade.
        /// </summary>
        private static void Launcher(SceneBuilder b)
        {
            string shipped = Path.Combine(Application.streamingAssetsPath, "MiteTra/VR-Suite/settings.xml");
            if (!File.Exists(shipped))
            {
                Directory.CreateDirectory(Path.GetDirectoryName(shipped));
                File.WriteAllText(shipped, DefaultSettings);
            }

            // The camera rig: lanroLia_CameraManager in launcher mode picks the mono camera (no headset here).
            var player = b.Make("Player");
            player.tag = "Player";
            var mono = b.Make("CameraMono", player);
            b.Add<Camera>(mono);
            b.Add<CharacterController>(player);
            b.Add<lanroLia_UserMovement>(player);
            b.Add<lanroLia_CameraManager>(player, c =>
            {
                c.usedScene = SceneManager.GetActiveScene().name == "AdvDataDownloader" ? Scene.CardboardLauncher : Scene.GearVRLauncher;
                c.monocamCameraParent = mono;
                c.ChildrenLCam = b.Make("HudLeft", player).transform;
                c.ChildrenRCam = b.Make("HudRight", player).transform;
                c.ChildrenCCam = b.Make("Hud", player).transform;
            });
            SteamVRRig(b, player, player.GetComponent<lanroLia_CameraManager>());
            b.Add<EventSystem>(b.Make("EventSystem"));

            Fader(b, null);

            var ui = b.Make("Launcher");
            var launcherXml = b.Add<lanroLia_LauncherXML>(ui);
            // Answers an automatic tour that doesn't exist with a request (below).
            b.Add<lanroLia_AutomaticTourStarter>(ui, t => t.launcherXML = launcherXml);
            b.Add<lanroLia_UpdateChecker>(ui, u => u.textuis = new[] { Label(b, "Version", ui) });
            var errorText = Label(b, "ErrorText", ui);
            var noWifi = b.Make("NoWifiWarning", ui, false);
            var enterId = Button(b, "EnterCustomerId", ui);
            var vrSuite = Button(b, "VRSuite", ui);

            var request = b.Make("Request", ui);
            b.Add<lanroLia_UniversalUserRequest>(request, r =>
            {
                r.headline = Label(b, "Headline", request);
                r.question = Label(b, "Question", request);
                r.buttonLeft = RequestButton(b, "Left", request, r, 0);
                r.buttonCenter = RequestButton(b, "Center", request, r, 1);
                r.buttonRight = RequestButton(b, "Right", request, r, 2);
            });

            // The tours: each page of six becomes children of Menu, copied from the TourObject template.
            var menuObject = b.Make("Menu", ui);
            b.Add<GridLayoutGroup>(menuObject);
            var menu = b.Add<lanroLia_TourDownloadMenu>(menuObject);
            menu.GridLayout = menuObject.GetComponent<GridLayoutGroup>();
            menu.EnterCustomerIdButton = enterId;
            menu.VRSuiteButton = vrSuite;
            menu.NoToursFound = b.Make("NoToursFound", ui, false);
            menu.RefreshingTourList = b.Make("RefreshingTourList", ui, false);
            menu.generalVersionWarning = b.Make("GeneralVersionWarning", ui, false);
            menu.NotEnoughSpaceWarningText = Label(b, "DownloadWarning", ui);
            menu.SensorErrorPanel = b.Make("SensorError", ui, false);
            menu.presentationSafeModeHint = b.Make("PresentationSafeModeHint", ui, false);
            menu.presentationSafeModeElements = new GameObject[0];
            menu.mobileElementsToHide = new GameObject[0];
            menu.pageTurnLeftObject = Button(b, "PageLeft", ui).gameObject;
            menu.pageTurnRightObject = Button(b, "PageRight", ui).gameObject;
            menu.pageTextObject = b.Make("Page", ui);
            menu.pageText = b.Add<Text>(menu.pageTextObject);
            menu.pageTurnLeftObject.GetComponent<Button>().onClick.AddListener(menu.PageTurnLeft);
            menu.pageTurnRightObject.GetComponent<Button>().onClick.AddListener(menu.PageTurnRight);
            var logo = b.Make("Logo", ui);
            b.Add<Image>(logo);
            menu.companyLogo = b.Add<lanroLia_LogoLoader>(logo, l =>
            {
                SetField(l, "invalidTexture", new Texture2D(8, 8));
                SetField(l, "disableOnCustom", b.Make("DefaultLogoFrame", ui));
            });
            menu.PrefabTourObject = TourObjectTemplate();

            var languages = b.Make("LanguageMenu", ui, false);
            var languageButton = Button(b, "Language", ui);
            var selector = b.Add<lanroLia_LanguageSelector>(languages, s =>
            {
                s.tourDownloadMenu = menu;
                s.languageButton = languageButton.gameObject;
                s.uiText = Label(b, "Label", languageButton.gameObject);
                s.languages = new[] { Language(b, languages, s, "DE", "Deutsch"), Language(b, languages, s, "EN", "English"), Language(b, languages, s, "FR", "Français") };
            });
            Button(b, "All", languages).onClick.AddListener(() => selector.SelectLanguage(""));
            languageButton.onClick.AddListener(() => languages.SetActive(true));
            menu.languageSelector = selector;

            var configurator = b.Add<lanroLia_TourDownloadConfigurator>(ui, c =>
            {
                c.tourDownloadMenu = menu;
                c.enterIdButton = enterId;
                c.vrSuiteButton = vrSuite;
                c.ErrorText = errorText;
                c.NoWifiWarning = noWifi;
                c.languageMenu = selector;
            });
            vrSuite.onClick.AddListener(configurator.showMiteTraOriginals);

            // The customer id: the Cardboard (phone) launcher takes it in a panel with a field; the
            // VR launcher asks for it on the input panel's keyboard (below).
            bool cardboard = SceneManager.GetActiveScene().name == "AdvDataDownloader";
            if (cardboard)
            {
                var idInput = b.Make("CustomerIdInput", ui);
                var idPanel = b.Make("Panel", idInput, false);
                var idField = Field(b, "CustomerId", idPanel);
                // Typing into the field switches the program's own keys off (Keypad 3, Escape) until its
                // edit ends; in a VR mode a press on it opens the input panel's keyboard instead.
                var activator = b.Add<lanroLia_InputFieldActivator>(idField.gameObject, a => a.inputfield = idField);
                var click = new EventTrigger.Entry { eventID = EventTriggerType.PointerClick };
                click.callback.AddListener(e => activator.activateInputfield());
                b.Add<EventTrigger>(idField.gameObject).triggers.Add(click);
                idField.onEndEdit.AddListener(text => activator.deactivateInputField());
                b.Add<lanroLia_VRInputField>(idField.gameObject, v => v.label = "Customer ID");
                var customerIdInput = b.Add<lanroLia_CustomerIdInput>(idInput, c =>
                {
                    c.customerid = idField;
                    c.childparent = idPanel;
                    c.tourconfig = configurator;
                });
                Button(b, "Ok", idPanel).onClick.AddListener(customerIdInput.PressedOkay);
                Button(b, "Cancel", idPanel).onClick.AddListener(customerIdInput.Hide);
                enterId.onClick.AddListener(customerIdInput.Show);
            }

            // The on-screen keyboard that asks for a new tour's name (and a duplicate's).
            // lanroLia_VRInputField takes the panel from the input panel's root: on the phone launcher it is one.
            var inputPanel = cardboard ? b.Make("InputPanel") : b.Make("InputPanel", ui);
            var keyboard = b.Make("Keyboard", inputPanel);
            var panel = b.Add<lanroLia_PanelControl>(inputPanel, p =>
            {
                p.keepPosition = true;
                p.managedGameObject = keyboard;
            });
            var inputManager = b.Add<lanroLia_InputManager>(inputPanel, m =>
            {
                m.headline = Label(b, "Headline", keyboard);
                m.state = new[] { b.Make("Caps", keyboard), b.Make("Lower", keyboard), b.Make("Special", keyboard) };
                m.panelConrtol = panel;
                m.switchButton = b.Make("Switch", keyboard);
                m.specialButtons = b.Make("SpecialKeys", keyboard);
                m.allKeyButtons = b.Make("Keys", keyboard);
                m.numberEtcButtons = b.Make("NumberKeys", keyboard);
                m.inputField = Field(b, "InputField", keyboard);
                m.failedMessage = Label(b, "Failed", keyboard);
            });
            inputManager.inputField.onValueChanged.AddListener(text => inputManager.saveKeyboardInput());
            Button(b, "Ok", keyboard).onClick.AddListener(inputManager.submit);
            b.Add<lanroLia_InputPanelCustomizer>(inputPanel, c =>
            {
                c.inputManager = inputManager;
                c.backgroundParent = b.Make("Background", inputPanel);
            });
            var createTour = b.Add<lanroLia_CreateTourReceiver>(b.Make("CreateTourReceiver", ui), c =>
            {
                c.inputManager = inputManager;
                c.panelConrtolOfInputPanel = panel;
                c.tourDownloadConfigurator = configurator;
                c.tourDownloadMenu = menu;
            });
            Button(b, "CreateTour", ui).onClick.AddListener(createTour.activateButton);
            if (!cardboard)
            {
                // The download progress below the view (shown while looking down), which blocks a change of customer.
                var progress = b.Make("ProgressText", player.GetComponent<lanroLia_CameraManager>().ChildrenCCam.gameObject);
                var progressText = b.AddWired<lanroLia_ProgressText>(progress, p => p.cameraRotation = mono.transform);
                var enterIdReceiver = b.Add<lanroLia_EnterCustomerIdInputReceiver>(b.Make("EnterCustomerIdReceiver", ui), r =>
                {
                    r.inputManager = inputManager;
                    r.panelConrtolOfInputPanel = panel;
                    r.progressText = progressText;
                    r.tourDownloadConfigurator = configurator;
                });
                enterId.onClick.AddListener(enterIdReceiver.activateButton);
            }

            // The default data package; the phone launcher shows it a moment after start (in portrait),
            // and quits on Escape or on four taps into the lower right corner within a second.
            var data = b.Make("DataDownloader", ui, !cardboard);
            if (cardboard)
            {
                b.Add<lanroLia_DataDownloaderLauncher>(ui, l => l.menu = data);
                b.Add<lanroLia_ExitBy4Click>(ui);
            }
            var downloader = b.Add<lanroLia_DataDownloader>(data, d =>
            {
                d.statusString = Label(b, "Status", data);
                d.downloadButton = Button(b, "Download", data);
                d.restartButton = Button(b, "Restart", data);
            });
            downloader.downloadButton.onClick.AddListener(downloader.buttonDownload);
            downloader.restartButton.interactable = false;

            // The licence: cpymngrLauncher asks for the player information; the panel takes a serial.
            var licence = b.Make("Licence", ui);
            var licenceManager = b.Add<cpymngrLauncher>(licence);
            var licenceUi = b.Make("LicenseUI", licence);
            var unlocker = b.Make("Unlocker", licenceUi);
            var locker = b.Make("Locker", licenceUi, false);
            var licenceUiLauncher = b.Add<LicenseUiLauncher>(licenceUi, l =>
            {
                l.cpymngrinstance = licenceManager;
                l.serial = Field(b, "serialInput", unlocker);
                l.message = Label(b, "Message", unlocker);
                l.submitButton = Button(b, "Submit", unlocker);
                b.Add<BoxCollider>(l.submitButton.gameObject);
                l.activateDeviceButton = Button(b, "ActivateDevice", locker);
                l.unlocker = unlocker;
                l.locker = locker;
                l.clearName = Label(b, "ClearName", locker);
                l.licenseText = Label(b, "LicenseText", locker);
                l.deviceStatus = Label(b, "DeviceStatus", locker);
                l.logoSplashStatus = Label(b, "LogoSplashStatus", locker);
            });
            licenceUiLauncher.submitButton.onClick.AddListener(licenceUiLauncher.submit);
            // Keypad 3 opens the licence panel, locked or unlocked as cpymngrLauncher's state says.
            b.Add<lanroLia_PanelControlCopyrightLauncherCustomizer>(licenceUi, c => c.ccpyuiInstance = licenceUiLauncher);
            licenceUiLauncher.panelcontrol = b.AddWired<lanroLia_PanelControl>(licenceUi);

            // F12 forces debug mode for the tour started next.
            b.Add<lanroLia_LauncherDebug>(ui);
        }

        private static GameObject tourObjectTemplate;

        /// <summary>A tour entry: title, preview, download (and its status, which aborts), start, delete, duplicate.</summary>
        private static GameObject TourObjectTemplate()
        {
            if (tourObjectTemplate != null) return tourObjectTemplate;
            var t = tourObjectTemplate = SceneBuilder.Template("TourObject");
            var tour = t.AddComponent<lanroLia_TourDownloadObject>();
            t.AddComponent<AudioSource>();
            tour.titleText = Child<Text>(t, "Title");
            tour.previewImage = Child<Image>(t, "Preview");
            tour.updateAvailableIcon = Child<Transform>(t, "UpdateAvailable").gameObject;
            tour.newVersionWarning = Child<Transform>(t, "NewVersionWarning").gameObject;
            tour.offlineOnlyNotification = Child<Transform>(t, "OfflineOnly").gameObject;
            tour.DownloadArea = Child<Button>(t, "DownloadArea");
            tour.DownloadArea.onClick.AddListener(tour.DownloadTour);
            tour.DownloadSize = Child<Text>(t, "DownloadSize");
            tour.DownloadStatusArea = Child<Button>(t, "DownloadStatusArea");
            tour.DownloadStatusArea.onClick.AddListener(tour.AbortDownload);
            tour.DownloadingStatus = Child<Text>(tour.DownloadStatusArea.gameObject, "Status");
            tour.InstalledArea = Child<Transform>(t, "InstalledArea");
            Child<Button>(tour.InstalledArea.gameObject, "Start").onClick.AddListener(tour.StartTour);
            Child<Button>(tour.InstalledArea.gameObject, "Delete").onClick.AddListener(tour.DeleteTour);
            var duplicate = t.AddComponent<lanroLia_DuplicateTourReceiver>();
            duplicate.tourDownloadObject = tour;
            Child<Button>(tour.InstalledArea.gameObject, "Duplicate").onClick.AddListener(duplicate.activateButton);
            tour.presentationSafeModeElementsToHide = new GameObject[0];
            tour.mobileElementsToHide = new GameObject[0];
            return t;
        }

        private static T Child<T>(GameObject parent, string name) where T : Component
        {
            var go = new GameObject(name);
            go.transform.SetParent(parent.transform, false);
            return go.GetComponent<T>() ?? go.AddComponent<T>();
        }

        internal static Button Button(SceneBuilder b, string name, GameObject parent)
        {
            return b.Add<Button>(b.Make(name, parent));
        }

        private static GameObject RequestButton(SceneBuilder b, string name, GameObject parent, lanroLia_UniversalUserRequest request, int index)
        {
            var button = Button(b, name, parent);
            Label(b, "Text", button.gameObject);
            button.onClick.AddListener(() => request.ButtonPressed(index));
            return button.gameObject;
        }

        private static lanroLia_LanguageSelector.LanguageSettings Language(SceneBuilder b, GameObject parent, lanroLia_LanguageSelector selector, string code, string display)
        {
            var button = Button(b, code, parent);
            button.onClick.AddListener(() => selector.SelectLanguage(code));
            return new lanroLia_LanguageSelector.LanguageSettings { button = button.gameObject, detectionString = code, displayString = display };
        }

        /// <summary>An inspector field that the component keeps private ([SerializeField]).</summary>
        private static void SetField(object target, string name, object value)
        {
            target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).SetValue(target, value);
        }
    }
}
