using UnityEngine;
using UnityEngine.UI;

namespace Player
{
    /// <summary>The scenes that the code loads, in build order, each built from the project's components.</summary>
    public static partial class Scenes
    {
        public static readonly string[] BuildOrder = { "StartUp", "AdvDataDownloaderGearVR", "AdvDataDownloader", "MainMenu" };

        /// <summary>StartUp as the phone build has it (the start's --phone): forceCardboard, into the phone launcher.</summary>
        public static bool phoneBuild;

        public static void Register()
        {
            EngineHost.sceneNames.Clear();
            EngineHost.sceneNames.AddRange(BuildOrder);
            EngineHost.sceneBuilder = Build;
        }

        public static bool Build(string name)
        {
            var b = new SceneBuilder();
            switch (name)
            {
                case "StartUp":
                    StartUp(b);
                    break;
                case "AdvDataDownloaderGearVR":
                case "AdvDataDownloader":
                    Launcher(b);
                    break;
                case "MainMenu":
                    MainMenu(b);
                    break;
                default:
                    if (!BundleScene(b, name)) return false;
                    break;
            }
            b.Finish();
            return true;
        }

        internal static Text Label(SceneBuilder b, string name, GameObject parent)
        {
            return b.Add<Text>(b.Make(name, parent));
        }

        internal static InputField Field(SceneBuilder b, string name, GameObject parent)
        {
            return b.Add<InputField>(b.Make(name, parent));
        }

        /// <summary>Scene 0: the start-up checks, then the launcher or a tour.</summary>
        private static void StartUp(SceneBuilder b)
        {
            var startUpObject = b.Make("StartUp");
            var launcherXml = b.Add<lanroLia_LauncherXML>(startUpObject, x => x.enabled = false);
            var tourStarter = b.Add<lanroLia_AutomaticTourStarter>(startUpObject, t => t.launcherXML = launcherXml);
            b.Add<lanroLia_StartParameters>(b.Make("StartParameters"));
            b.Add<lanroLia_InternetConnectionCheck>(b.Make("InternetConnectionCheck"));

            var canvas = b.Make("Canvas");
            var checkPanel = b.Make("ConnectionCheckPanel", canvas);
            Label(b, "Text", checkPanel).text = "Checking the connection...";
            var issue = b.Make("ConnectionIssue", canvas, false);
            var issueText = Label(b, "IssueText", issue);
            b.Add<lanroLia_StartupConnectionIssue>(issue, i => i.issueText = issueText);
            var mobile = b.Make("MobileDataWarning", canvas, false);
            Label(b, "Text", mobile).text = "You are connected through mobile data.";

            var proxy = b.Make("ProxySettings", canvas, false);
            var proxySettings = b.Add<lanroLia_ProxySettings>(proxy);
            proxySettings.server = Field(b, "Server", proxy);
            proxySettings.port = Field(b, "Port", proxy);
            proxySettings.username = Field(b, "Username", proxy);
            proxySettings.password = Field(b, "Password", proxy);
            b.Add<Button>(b.Make("ConnectViaProxy", proxy)).onClick.AddListener(proxySettings.ConnectViaProxy);
            b.Add<Button>(b.Make("ProceedWithStartup", proxy)).onClick.AddListener(proxySettings.ProceedWithStartup);

            var startUp = b.Add<lanroLia_StartUp>(startUpObject, s =>
            {
                s.tourStarter = tourStarter;
                s.forceCardboard = phoneBuild;
                s.ConnectionCheckPanel = checkPanel;
                s.ConnectionIssue = issue;
                s.MobileDataWarning = mobile;
                s.proxySettings = proxySettings;
            });
            proxySettings.startUp = startUp;
            Fader(b, canvas);
        }

        /// <summary>
        /// The fade overlay that DK_GearVRFade.FadeOut and FadeIn drive between scenes; its message
        /// sits on the canvas given, else on the overlay, and shows only while faded out.
        /// </summary>
        internal static void Fader(SceneBuilder b, GameObject canvas)
        {
            var fade = b.Make("GearVRFade");
            var pane = b.Make("FadePane", fade);
            b.Add<MeshRenderer>(pane).sharedMaterial = new Material(Shader.Find("Unlit/Transparent"));
            var text = b.Add<TextMesh>(b.Make("FadeText", fade));
            var message = Label(b, "FadeMessage", canvas ?? fade);
            b.Add<DK_GearVRFade>(fade, f =>
            {
                f.fadeObject = pane;
                f.textMesh = text;
                f.images = new Image[0];
                f.texts = new[] { message };
                f.message = message;
            });
        }
    }
}
