/// <summary>
/// Bit positions of the sharing unlocks in cpymngr's state byte (lanroLia_SceneManager.ST). The
/// seven flags of cpymngr.CheckLocalLicense and MTS.Unrestricted fill bits 0 to 7; these stand
/// above them, so no check of cpymngr sets them.
/// </summary>
public static class lanroLia_Unlock
{
    public const int Android = 8;
    public const int iOS = 9;
}
