using UnityEngine;
using UnityEngine.UI;

namespace Player
{
    public static partial class Scenes
    {
        /// <summary>
        /// lanroLia_ShareTour, which shares the loaded tour with the tour server (the editor's
        /// attribute saver finds it below the app, so it is made before the editor parts). Sharing is
        /// gated by the Android/iOS unlock of cpymngr; with the licence server refusing, it says
        /// "Device is not unlocked.". lanroLia_Working is the HUD's busy label that it writes its steps to.
        /// lanroLia_ShareViaUSB (with the iOS and Android transfer programs it starts) sits on the same
        /// object, where lanroLia_ShareTour looks it up on waking.
        /// </summary>
        static partial void MainMenuShare(MainMenuContext ctx)
        {
            var share = ctx.b.Make("ShareTour", ctx.app);
            ctx.b.Add<lanroLia_ShareViaUSB>(share);
            ctx.b.Add<lanroLia_iOSUSBTransfer>(share);
            ctx.b.Add<lanroLia_AndroidUSBTransfer>(share);
            ctx.b.Add<lanroLia_ShareTour>(share);
            // The busy label that the share steps and the upload progress write to.
            ctx.b.AddWired<lanroLia_Working>(ctx.b.Make("Working", ctx.hud));
        }

        /// <summary>
        /// The share tab's buttons (lanroLia_CreateAndShareNewTour), made once the editor's attribute saver
        /// exists. They sit with the share tab's buttons (shareTourDependendButtons, shown with that tab); the
        /// menu shows the cloud buttons (shareButtons, when online) and the USB buttons only where the licence
        /// allows sharing. "shareButtons/CreateNewTour" shares the loaded tour under its folder's name at once;
        /// "usbShareTourDependendButtons/ShareViaUSB" (an Android USB type) asks for the presentation name on
        /// the input panel, then for the device (GearVR, or a smartphone: Android or iOS), and sends it.
        /// </summary>
        private static void ShareButtons(MainMenuContext ctx)
        {
            var b = ctx.b;
            var menu = ctx.menuManager;
            var inputPanel = ctx.app.transform.Find("InputPanel");
            menu.shareButtons.transform.SetParent(menu.shareTourDependendButtons.transform, false);
            menu.usbShareTourDependendButtons.transform.SetParent(menu.shareTourDependendButtons.transform, false);
            ShareButton(b, menu.shareButtons, "CreateNewTour", lanroLia_ShareTour.shareType.cloud, menu.editorAttributeSaver, inputPanel);
            ShareButton(b, menu.usbShareTourDependendButtons, "ShareViaUSB", lanroLia_ShareTour.shareType.usbAndroidGearVR, menu.editorAttributeSaver, inputPanel);
        }

        private static void ShareButton(SceneBuilder b, GameObject parent, string name, lanroLia_ShareTour.shareType type,
            lanroLia_EditorAttributeSaver saver, Transform inputPanel)
        {
            var button = b.Make(name, parent);
            b.Add<Image>(button);
            b.Add<BoxCollider>(button);
            var share = b.Add<lanroLia_CreateAndShareNewTour>(button, s =>
            {
                s.shareType = type;
                s.editorAttributeSaver = saver;
                s.inputManager = inputPanel.GetComponent<lanroLia_InputManager>();
                s.panelConrtolOfInputPanel = inputPanel.GetComponent<lanroLia_PanelControl>();
            });
            b.Add<Button>(button).onClick.AddListener(share.activateButton);
        }
    }
}
