/// <summary>
/// How the end points of a spline are handled
/// </summary>
public enum eEndPointsMode
{
    /// <summary>
    /// AUTO is 0, the value an unset field takes.
    /// </summary>
    AUTO = 0,
    AUTOCLOSED = 1,
    EXPLICIT = 2
}

/// <summary>
/// How the orientation along a spline is computed
/// </summary>
public enum eOrientationMode
{
    NODE = 0,
    TANGENT = 1
}

/// <summary>
/// What happens at the end of a spline
/// </summary>
public enum eWrapMode
{
    /// <summary>
    /// ONCE is 0, so an unset wrap mode does not loop.
    /// </summary>
    ONCE = 0,
    LOOP = 1
}
