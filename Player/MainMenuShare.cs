namespace Player
{
    public static partial class Scenes
    {
        /// <summary>
        /// Job 13: lanroLia_ShareTour, which shares the loaded tour with the tour server (the editor's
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
    }
}
