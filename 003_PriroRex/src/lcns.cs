using System.Collections.Generic;

/// <summary>
/// The licence levels that allow a feature (see cpymngr.clrnm: 9 Starter, 68 Professional, 146
/// Deluxe, 72 Agency). The free level 0 allows none, and a feature that isn't listed is allowed by
/// no level.
/// </summary>
public class lcns
{
    public List<int> lc(string feature)
    {
        switch (feature)
        {
            case "NOADVERTISMENTS":
                return new List<int> { 9, 68, 146, 72 };
            case "MULTIUSER":
            case "TOUR_ARROW":
            case "STEREOSCOPIC":
            case "CSTM_LogoSplash":
                return new List<int> { 68, 146, 72 };
            case "MU_SYNC":
                return new List<int> { 146, 72 };
            default:
                return new List<int>();
        }
    }
}
