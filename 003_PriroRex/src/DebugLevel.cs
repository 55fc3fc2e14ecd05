/// <summary>
/// Amount of debug output
/// </summary>
public enum DebugLevel
{
    /// <summary>
    /// Low is 0, so an unset DebugLevel field gives the lesser output.
    /// </summary>
    Low = 0,
    High = 1
}
