/// <summary>
/// Unity display a camera renders to
/// </summary>
public enum OmniDisplayTarget
{
    /// <summary>
    /// Each value is the zero-based display index, one less than its ordinal name. For example,
    /// UnityDisplay_2nd is 1.
    /// </summary>
    UnityDisplay_1st = 0,
    UnityDisplay_2nd = 1,
    UnityDisplay_3rd = 2,
    UnityDisplay_4th = 3,
    UnityDisplay_5th = 4,
    UnityDisplay_6th = 5,
    UnityDisplay_7th = 6,
    UnityDisplay_8th = 7,
    UnityDisplay_9th = 8,
    UnityDisplay_10th = 9,
    UnityDisplay_11th = 10,
    UnityDisplay_12th = 11
}

/// <summary>
/// Window mode of the application
/// </summary>
public enum OmnityFullScreenMode
{
    /// <summary>
    /// ApplicationDefault is 0, so an unset field falls back to it.
    /// </summary>
    ApplicationDefault = 0,
    FullScreenUnity = 1,
    Borderless = 2,
    BorderlessTopMost = 3,
    WindowedWithBorder = 4
}

/// <summary>
/// Ids of the plugins
/// </summary>
public enum OmnityPluginsIDs
{
    /// <summary>
    /// Ids are grouped in spaced ranges with gaps. Keep existing numbers unchanged, since casts
    /// from stored integers rely on them.
    /// </summary>
    PaintMorph = 1000,
    BiclopsBlender = 1001,
    EdgeBlender = 1002,
    GlobeUniformity = 1003,
    SDMCalibration = 1004,
    SDMCalibrationOrthographic = 1005,
    SDMCalibrationStereoTwoPass = 1006,
    OmnitySDMScreenManager = 1007,
    FOVNormalization = 1010,
    OmniSpinner = 1011,
    CustomObjLoader = 1020,
    OmniVioso = 1030,
    OmniMouse = 2000,
    LinkComponents = 3000,
    StereoCombiner = 3001,
    OmniCameraHelper = 3010,
    OmniSpout = 3500,
    OmniVR = 3600,
    OmniPlayerClipMapper = 4001,
    ClipMapperSDM = 4002,
    CobraHelper = 5000,
    EasyMultiDisplay = 100000,
    EasyMultiDisplay3 = 100003,
    HeartRateMonitor = 100010,
    SphereRenderingExtensions = 100020,
    SDMCalibrationStereoOrthoPerspective = 100021
}

/// <summary>
/// Lens type of a projector
/// </summary>
public enum OmnityProjectorType
{
    FisheyeFullDome = 0,
    FisheyeTruncated = 1,
    /// <summary>
    /// There is no member for 2, so casting 2 gives an unnamed lens type.
    /// </summary>
    Rectilinear = 3
}

/// <summary>
/// Shape of the projection screen
/// </summary>
public enum OmnityScreenShapeType
{
    SphereSection = 0,
    Plane = 1,
    Custom = 2,
    CustomApplicationLoaded = 3,
    Cylinder = 4,
    CustomFile = 5,
    CustomFileFlipNormals = 6
}

/// <summary>
/// Eye a camera renders for
/// </summary>
public enum OmnityTargetEye
{
    /// <summary>
    /// None is -1, which makes Both the value of an unset field (0).
    /// </summary>
    None = -1,
    Both = 0,
    Left = 1,
    Right = 2
}

/// <summary>
/// Phase of the frame in which an update runs
/// </summary>
public enum OmnityUpdatePhase
{
    /// <summary>
    /// NONE is 0, so an unset phase means no update phase.
    /// </summary>
    NONE = 0,
    Update = 1,
    LateUpdate = 2,
    EndOfFrame = 3
}
