using UnityEngine;
using UnityEngine.UI;

namespace Player
{
    /// <summary>The MainMenu scene's shared objects, for the parts that the job files add to it.</summary>
    public class MainMenuContext
    {
        public SceneBuilder b;
        public GameObject app, player, mono, hud, panorama, crosshair;
        public lanroLia_SceneManager sceneManager;
        public lanroLia_MovieManager movieManager;
        public lanroLia_HotspotFactory hotspotFactory;
        public lanroLia_MenuManager menuManager;
    }

    public static partial class Scenes
    {
        // Each job's file adds its own parts of the MainMenu scene.
        static partial void MainMenuHotspots(MainMenuContext ctx);
        static partial void MainMenuLicence(MainMenuContext ctx);
        static partial void MainMenuConference(MainMenuContext ctx);
        static partial void MainMenuExport(MainMenuContext ctx);
        static partial void MainMenuDevices(MainMenuContext ctx);
        static partial void MainMenuLogicAndEditor(MainMenuContext ctx);
        static partial void MainMenuMedia(MainMenuContext ctx);
        static partial void MainMenuShare(MainMenuContext ctx);

        private static Material Mat(string shader)
        {
            return new Material(Shader.Find(shader));
        }

        private static GameObject Dome(SceneBuilder b, string name, GameObject parent)
        {
            var dome = b.Make(name, parent);
            b.Add<MeshFilter>(dome).sharedMesh = new Mesh { name = "Sphere" };
            b.Add<MeshRenderer>(dome).sharedMaterial = Mat("Unlit/Texture");
            b.Add<lanroLia_DomeMaterialController>(dome);
            return dome;
        }

        /// <summary>The tour player.</summary>
        private static void MainMenu(SceneBuilder b)
        {
            var app = b.Make("app_folder");
            var xmlManager = b.Make("xml_manager", app);
            b.Add<lanroLia_XML>(xmlManager);

            // The viewer: movement, the camera rigs and the containers that follow the eyes.
            var player = b.Make("Player");
            player.tag = "Player";
            b.Add<CharacterController>(player);
            b.Add<lanroLia_UserMovement>(player);
            var mono = b.Make("CameraMono", player);
            mono.tag = "MainCamera";
            b.Add<Camera>(mono);
            var childrenC = b.Make("ChildrenCCam", app);
            var childrenL = b.Make("ChildrenLCam", app);
            var childrenR = b.Make("ChildrenRCam", app);
            var crosshairParent = b.Make("MonoCrosshairParent", mono);
            var ovrRig = b.Make("OVRCameraRig", player);
            b.Add<OVRManager>(b.Make("OVRManager", app));
            b.Add<lanroLia_CameraManager>(player, c =>
            {
                c.ovrCameraParent = ovrRig;
                c.monocamCameraParent = mono;
                c.ChildrenCCam = childrenC.transform;
                c.ChildrenLCam = childrenL.transform;
                c.ChildrenRCam = childrenR.transform;
                c.monoCrosshairParent = crosshairParent.transform;
            });

            var stereo = b.Make("lanroLia_PanoramaWindowsStereo", app);
            b.Add<lanroLia_SkyboxMesh>(stereo);
            var panorama = b.Make("lanroLia_PanoramaWindows", app);
            b.Add<lanroLia_SkyboxMesh>(panorama);
            b.Add<AudioSource>(panorama);
            var mask = b.Make("VideoDomeMask", app);
            var maskRenderer = b.Add<MeshRenderer>(mask);
            maskRenderer.sharedMaterial = Mat("Unlit/Transparent");
            var videoDome = Dome(b, "VideoDome", app);
            var videoDomeS = Dome(b, "VideoDomeS", app);
            b.Add<lanroLia_PanoramaApplier>(panorama, p =>
            {
                p.VideoDome = videoDome;
                p.VideoDomeS = videoDomeS;
                p.videoDomeMaskRenderer = maskRenderer;
                p.monoMat = Mat("Unlit/Texture");
                p.picMonoMat = Mat("Unlit/Texture");
                p.defaultTexture = Texture2D.blackTexture;
                p.UnlitTexture = Shader.Find("Unlit/Texture");
            });
            b.Add<lanroLia_HotspotFactory>(panorama);
            var ump = b.Make("UMP", app, false);
            b.Add<lanroLia_WindowsUMPMoviePlayer>(ump);
            b.Add<lanroLia_MovieManager>(panorama, m =>
            {
                m.standalonePlayer = lanroLia_MovieManager.VideoPlugins.UMP;
                m.UMPReference = ump;
            });

            // The gaze: crosshair, its executer and the fade in front of the eyes.
            var hud = b.Make("HUD", childrenC);
            var crosshair = b.AddWired<lanroLia_Crosshair>(b.Make("Crosshair", hud), c =>
            {
                c.noculusCrosshairParent = crosshairParent.transform;
                c.vrCrosshairParent = hud.transform;
            });
            // The crosshair's trigger meets the collider looked at (the physics stand-in's contact).
            Physics.gazeTrigger = b.Add<SphereCollider>(crosshair.gameObject, c => c.isTrigger = true);
            b.Add<LANROLIA_LoadOnElementHover>(crosshair.gameObject, h => h.ring = crosshair.GetComponent<Image>() ?? b.Add<Image>(b.Make("Ring", crosshair.gameObject)));
            b.AddWired<lanroLia_HotspotExecuter>(player, h =>
            {
                h.crosshair = crosshair.transform;
                h.noculusCrosshair = crosshair.transform;
            });
            var loading = b.AddWired<lanroLia_LoadingNotification>(b.Make("LoadingNotification", hud));
            var fadePane = b.Make("FadePane", hud);
            b.Add<MeshRenderer>(fadePane).sharedMaterial = Mat("Unlit/Transparent");
            b.AddWired<lanroLia_Fade>(b.Make("Fade", hud), f =>
            {
                f.fadeObject = fadePane;
                f.fadeCamera = mono.transform;
                f.loadingNotification = loading;
            });

            // The panels that fade in front of the viewer, each with its customizer.
            var locationMenu = b.Make("lanroLia_LocationMenu46", app);
            var menuManager = b.AddWired<lanroLia_MenuManager>(locationMenu);
            menuManager.markerControl = b.AddWired<lanroLia_MarkerControl>(b.Make("Marker", locationMenu), m => m.menuMan = menuManager);
            var marker = b.Make("CurrentLocationMarker", locationMenu);
            b.Add<Image>(marker);
            menuManager.currentLocationMarker = b.AddWired<lanroLia_CurrentLocationMarker>(marker);
            // The menu's button is the menu gesture's icon, which places it in the world: it sits beside
            // the menu, not in the panel that the menu scales to 0 while it is closed.
            b.AddWired<lanroLia_PanelControlLocationMenuCustomizer>(locationMenu, c =>
            {
                c.menuManager = menuManager;
                c.btnLocationMenu = b.Make("btnLocationMenu", app);
            });
            var locationPanel = b.AddWired<lanroLia_PanelControl>(locationMenu, p => p.menuManager = menuManager);
            menuManager.panelControlOfLocationMenu = locationPanel;
            var infoPane = b.Make("InfoPane", app);
            b.AddWired<lanroLia_PanelControlMainMenuCustomizer>(infoPane);
            var infoPanel = b.AddWired<lanroLia_PanelControl>(infoPane);

            b.AddWired<lanroLia_UseSceneLightingSettings>(panorama);
            b.AddWired<lanroLia_loadAssetbundleR3DScene>(panorama);
            var loaders = b.Make("ObjectLoader", app);
            b.Add<lanroLia_TriLibLoader>(loaders);
            b.Add<lanroLia_ObjectScaler>(loaders);
            b.Add<lanroLia_ObjectLoaderManager>(loaders, m => m.customShaders = new[] { Shader.Find("Standard"), Shader.Find("Lanrolia/Ambient"), Shader.Find("Lanrolia/Specular") });

            // Licence, splash, logic and the editor.
            var licence = b.Make("cpymngr", app);
            b.AddWired<PanoramaLicenseGate>(licence);
            var copyright = b.Make("CopyrightPanel", licence);
            b.AddWired<LicenseUi>(copyright);
            b.AddWired<lanroLia_PanelContolCopyrightCustomizer>(copyright, c => c.ccpyuiInstance = copyright.GetComponent<LicenseUi>());
            copyright.GetComponent<LicenseUi>().panelcontrol = b.AddWired<lanroLia_PanelControl>(copyright);
            b.AddWired<cpymngr>(licence);
            var splash = b.Make("Splashbox", app);
            b.AddWired<lanroLia_Splashbox>(splash, x => x.panelCrtl = b.AddWired<lanroLia_PanelControl>(splash));
            var slideshow = b.Make("SlideshowPanel", app);
            var slideInfo = b.Make("InfoPanel", slideshow);
            var slideScreen = b.Make("SlideshowManager", slideInfo);
            b.Add<MeshFilter>(slideScreen).sharedMesh = new Mesh { name = "Quad" };
            b.Add<MeshRenderer>(slideScreen).sharedMaterial = Mat("Unlit/Texture");
            var slideStereo = b.Make("StereoPanel", slideInfo);
            b.Add<MeshRenderer>(slideStereo).sharedMaterial = Mat("Unlit/Texture");
            var slideUmp = b.Make("SlideshowUMP", slideInfo, false);
            b.Add<lanroLia_WindowsUMPMoviePlayer>(slideUmp);
            b.Add<lanroLia_MovieManager>(b.Make("SlideshowMovie", slideInfo), m =>
            {
                m.standalonePlayer = lanroLia_MovieManager.VideoPlugins.UMP;
                m.UMPReference = slideUmp;
            });
            var slideManager = b.AddWired<lanroLia_SlideshowManager>(slideScreen, m => m.stereoPanel = slideStereo);
            var slideCustomizer = b.AddWired<lanroLia_PanelControlSlideshowCustomizer>(slideshow, c =>
            {
                c.infoPanel = slideInfo;
                c.SlideManager = slideManager;
                c.player = panorama.GetComponent<lanroLia_MovieManager>();
            });
            var slideshowPanel = b.AddWired<lanroLia_PanelControl>(slideshow);
            slideManager.PanelControlCustomizer = slideCustomizer;
            b.AddWired<lanroLia_GlobalCustomEventScript>(b.Make("GlobalCustomEvents", app), g => g.panelControlOfSlideshow = slideshowPanel);
            b.AddWired<lanroLia_Notification>(b.Make("Notification", hud));
            b.AddWired<lanroLia_UniversalUserRequest>(b.Make("UniversalUserRequest", hud));
            b.AddWired<lanroLia_ToolTip>(b.Make("ToolTip", hud), t =>
            {
                t.crosshair = crosshair.transform;
                t.noculusCrosshair = crosshair.transform;
            });
            var inputPanel = b.Make("InputPanel", app);
            var inputManager = b.AddWired<lanroLia_InputManager>(inputPanel);
            b.AddWired<lanroLia_InputPanelCustomizer>(inputPanel, c =>
            {
                c.inputManager = inputManager;
                c.locationMenuCustomizer = locationMenu.GetComponent<lanroLia_PanelControlLocationMenuCustomizer>();
            });
            inputManager.panelConrtol = b.AddWired<lanroLia_PanelControl>(inputPanel);
            var videoControls = b.Make("VideoControls", app);
            var videoPanel = b.AddWired<lanroLia_PanelControl>(videoControls);
            var scrollbarObject = b.Make("VideoScrollbar", videoControls);
            b.Add<BoxCollider>(scrollbarObject);
            var scrollbar = b.AddWired<LANROLIA_VideoScrollbarMenu>(scrollbarObject, v => v.panelControl = videoPanel);
            b.AddWired<lanroLia_PanelControlVideoControlCustomizer>(videoControls, c => c.videoScrollBar = scrollbar);
            b.AddWired<lanroLia_PanelControlFadeInOnDegree>(videoControls, f => f.pc = videoPanel);
            // Gestures, keys and the presentation notes.
            // The gesture and the tap read the viewer's movement beside them; the gesture's icon is the
            // location menu's button.
            b.AddWired<lanroLia_MenuGesture>(player, g =>
            {
                g.locationMenuControl = locationPanel;
                g.crosshair = crosshair.transform;
                g.icon = locationMenu.GetComponent<lanroLia_PanelControlLocationMenuCustomizer>().btnLocationMenu.transform;
                g.parentIcon = hud.transform;
            });
            b.Add<lanroLia_VRTap>(player);
            b.AddWired<lanroLia_LocationSelector>(b.Make("LocationSelector", app), l => l.panelControlOfLocationMenu = locationPanel);
            // The notes' rows, one row height apart (the scroller's font size 24, plus 6), and the row that slides in beside them.
            var notes = b.Make("PresentationNotes", hud);
            var noteRows = b.Make("Rows", notes);
            var noteTexts = new Text[3];
            for (int i = 0; i < noteTexts.Length; i++)
            {
                noteTexts[i] = Label(b, "Row" + i, noteRows);
                noteTexts[i].transform.localPosition = new Vector3(0, 30 - 30 * i, 0);
            }
            b.AddWired<lanroLia_MenuScrolling>(notes, s =>
            {
                s.textParent = noteRows.transform;
                s.TextsInOrder = noteTexts;
                s.ScrollInText = Label(b, "ScrollInText", notes);
            });
            var loadInfo = b.Make("LoadingInfo", hud);
            b.AddWired<lanroLia_LoadingInfoNot>(loadInfo);
            b.AddWired<lanroLia_ShowOptionalLoadingNot>(b.Make("OptionalLoadingNotification", hud), n => n.loadInfoNot = loadInfo);
            b.Add<lanroLia_CrosshairColliderSize>(crosshair.gameObject);
            b.AddWired<lanroLia_DataBase>(licence);
            b.AddWired<lanroLia_RegistrationProcess>(licence, r => r.cameraManager = player.GetComponent<lanroLia_CameraManager>());
            var cad = b.AddWired<lanroLia_IndustrailCADEffects>(b.Make("IndustrialCADEffects", app));
            b.AddWired<LANROLIA_Editor>(b.Make("Editor", app));

            b.AddWired<lanroLia_SceneManager>(panorama, m =>
            {
                m.panelControlOfLocationMenu = locationPanel;
                m.menuManagerOfLocationMenu = menuManager;
                m.panelCOntrolInfoPane = infoPanel;
                m.industrailCADEffects = cad;
            });
            menuManager.scene = panorama.GetComponent<lanroLia_SceneManager>();

            var ctx = new MainMenuContext
            {
                b = b, app = app, player = player, mono = mono, hud = hud, panorama = panorama, crosshair = crosshair.gameObject,
                sceneManager = panorama.GetComponent<lanroLia_SceneManager>(),
                movieManager = panorama.GetComponent<lanroLia_MovieManager>(),
                hotspotFactory = panorama.GetComponent<lanroLia_HotspotFactory>(),
                menuManager = menuManager,
            };
            MainMenuHotspots(ctx);
            MainMenuLicence(ctx);
            MainMenuConference(ctx);
            MainMenuExport(ctx);
            MainMenuDevices(ctx);
            MainMenuShare(ctx);
            MainMenuTourList(ctx);
            MainMenuLogicAndEditor(ctx);
            MainMenuMedia(ctx);
            EditorIconChangers(ctx);
            MainMenuButtons(ctx);
        }
    }
}
