using UnityEngine;
using UnityEngine.UI;

namespace Player
{
    public static partial class Scenes
    {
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
            b.Add<lanroLia_CameraManager>(player, c =>
            {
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
            b.AddWired<lanroLia_PanelControlLocationMenuCustomizer>(locationMenu, c => c.menuManager = menuManager);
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
            var slideManager = b.AddWired<lanroLia_SlideshowManager>(b.Make("SlideshowManager", slideshow));
            b.AddWired<lanroLia_PanelControlSlideshowCustomizer>(slideshow, c =>
            {
                c.SlideManager = slideManager;
                c.player = panorama.GetComponent<lanroLia_MovieManager>();
            });
            var slideshowPanel = b.AddWired<lanroLia_PanelControl>(slideshow);
            b.AddWired<lanroLia_GlobalCustomEventScript>(b.Make("GlobalCustomEvents", app), g => g.panelControlOfSlideshow = slideshowPanel);
            b.AddWired<lanroLia_Notification>(b.Make("Notification", hud));
            b.AddWired<lanroLia_UniversalUserRequest>(b.Make("UniversalUserRequest", hud));
            b.AddWired<lanroLia_ToolTip>(b.Make("ToolTip", hud));
            b.AddWired<LANROLIA_Editor>(b.Make("Editor", app));

            b.AddWired<lanroLia_SceneManager>(panorama, m =>
            {
                m.panelControlOfLocationMenu = locationPanel;
                m.menuManagerOfLocationMenu = menuManager;
                m.panelCOntrolInfoPane = infoPanel;
            });
            menuManager.scene = panorama.GetComponent<lanroLia_SceneManager>();
        }
    }
}
