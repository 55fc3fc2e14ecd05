using UnityEngine;
using UnityEngine.EventSystems;

namespace Player
{
    public static partial class Scenes
    {
        /// <summary>The SteamVR rig: one eye transform drives both eyes; the two eye cameras keep the layer masks.</summary>
        internal static void SteamVRRig(SceneBuilder b, GameObject player, lanroLia_CameraManager cameraManager)
        {
            var vive = b.Make("[CameraRig]", player);
            var viveRender = b.Add<SteamVR_Render>(b.Make("SteamVR", vive));
            var viveHead = b.Make("Camera (head)", vive);
            var viveEye = Eye(b, "Camera (eye)", viveHead);
            cameraManager.viveCameraParent = vive;
            cameraManager.viveRender = viveRender;
            cameraManager.viveCenterTransform = viveEye.transform;
            cameraManager.leftViveCamera = Eye(b, "Camera (left)", viveEye).GetComponent<Camera>();
            cameraManager.rightViveCamera = Eye(b, "Camera (right)", viveEye).GetComponent<Camera>();
            cameraManager.blackSkybox = Texture2D.blackTexture;
        }

        /// <summary>A camera object under parent, inactive until its rig is chosen.</summary>
        private static GameObject Eye(SceneBuilder b, string name, GameObject parent)
        {
            var eye = b.Make(name, parent);
            b.Add<Camera>(eye);
            return eye;
        }

        /// <summary>
        /// The rigs that lanroLia_CameraManager chooses between (the Oculus rig's anchors,
        /// Cardboard through lanroLia_VRCameraGoogle, SteamVR), the custom device view that copies
        /// the chosen camera, the head gestures, the gaze input module. The mono rig, the OVR rig
        /// and OVRManager are the core's.
        /// </summary>
        static partial void MainMenuDevices(MainMenuContext ctx)
        {
            var b = ctx.b;
            var cameraManager = ctx.player.GetComponent<lanroLia_CameraManager>();

            // The Oculus rig's eye anchors, by the paths that enableOculusMode looks up.
            var tracking = b.Make("TrackingSpace", cameraManager.ovrCameraParent);
            Eye(b, "LeftEyeAnchor", tracking);
            Eye(b, "RightEyeAnchor", tracking);
            Eye(b, "CenterEyeAnchor", tracking);

            // Cardboard: the Google VR rig, taken over through lanroLia_iVRCamera.
            var cardboard = b.Make("GvrCameraRig", ctx.player);
            var gvrHead = b.Make("GvrHead", cardboard);
            b.Add<GvrHeadset>(b.Make("GvrHeadset", cardboard));
            var gvrLeft = Eye(b, "GvrLeftEye", gvrHead);
            var gvrRight = Eye(b, "GvrRightEye", gvrHead);
            var gvrCenter = b.Make("GvrCenter", gvrHead);
            b.Add<lanroLia_VRCameraGoogle>(cardboard, g =>
            {
                g.leftCamera = gvrLeft;
                g.rightCamera = gvrRight;
                g.ccenter = gvrCenter;
            });
            cameraManager.cardboardCameraParent = cardboard;

            SteamVRRig(b, ctx.player, cameraManager);

            // The desktop mirror: a camera that copies the chosen center camera once its mode is set.
            var deviceView = b.Make("CustomDeviceView", ctx.app);
            b.Add<Camera>(deviceView);
            var copy = b.Add<lanroLia_CameraCopy>(deviceView, c =>
            {
                c.cameraManager = cameraManager;
                c.mode = lanroLia_CameraCopy.CameraCopyMode.OnceAtStart;
            });
            cameraManager.customDeviceView = b.Add<lanroLia_CustomDeviceView>(deviceView, v => v.cameraCopy = copy);
            // The mirror's camera is kept on, else its render texture stays black.
            b.Add<lanroLia_MirrorModeFix>(deviceView);

            // Head gestures: each ComplexGesture lists its steps; they run with an Oculus headset only.
            var gestures = b.Make("Gestures", ctx.app);
            b.Add<lanroLia_Gestures>(gestures);
            b.Add<lanroLia_GestureDoubleNodRight>(gestures);
            b.Add<lanroLia_GestureDoubleNodLeft>(gestures);

            // The gaze input module of the event system: a long enough gaze submits in VR modes.
            var eventSystem = b.Make("EventSystem", ctx.app);
            b.Add<EventSystem>(eventSystem);
            b.Add<VRInputModule>(eventSystem, m => m.corssahair = ctx.crosshair);

            // The menu button is the menu gesture's icon: looking down fades it in and enables its
            // collider again (the button opens the menu only when fully shown and is switched off
            // while the menu is open); the multi-user menu sits on it, opened as the crosshair reaches
            // the button and faded out with it, which frees the Lead/Follow/Laser buttons again.
            var gesture = ctx.player.GetComponent<lanroLia_MenuGesture>();
            // The tour's start (the network menu's OnTourStart: single, host or join) switches the gesture on.
            ctx.app.GetComponentInChildren<lanroLia_NetworkMenu>(true).OnTourStart.AddListener(() => gesture.enabled = true);

            // A double click toggles the location menu (settings.xml's DoubleClickOpensMenu); F12 forces the debug log.
            b.Add<lanroLia_DoubleClick>(ctx.app, d => d.pcFadeIn = ctx.menuManager.panelControlOfLocationMenu);
            b.Add<lanroLia_ActivateDebugMode>(ctx.app);
        }
    }
}
