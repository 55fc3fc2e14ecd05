/// <summary>
/// Bit positions in cpymngr's licence state byte (cpymngr.stt, lanroLia_SceneManager.ST), as
/// cpymngr.CheckLocalLicense sets them: 2 the licence is valid, 3 the logo and 4 the splash are
/// registered, 5 the device is unlocked for the editor, 6 the licence is invalid. No check of
/// cpymngr sets bit 7, so nothing is unrestricted.
/// </summary>
public enum MTS
{
    HasValidLicense = 2,
    HasUpToDateLogo = 3,
    HasUpToDateSplash = 4,
    Editor = 5,
    Locked = 6,
    Unrestricted = 7
}
