// Stand-in for the Oculus Integration (OVRPlugin, the native runtime's wrapper): no runtime and no
// headset here, so the system UI can't be shown.
public static class OVRPlugin
{
    public enum PlatformUI
    {
        None = -1,
        ConfirmQuit = 1,
        GlobalMenuTutorial = 2
    }

    /// <summary>Shows the runtime's system UI; there is no runtime, so it fails.</summary>
    public static bool ShowUI(PlatformUI ui) { return false; }
}
