using UnityEngine;

/// <summary>
/// Scenes of the application
/// </summary>
public enum Scene
{
    /// <summary>
    /// Values follow declaration order from 0, so reordering changes the number each scene casts
    /// to.
    /// </summary>
    StartUp,
    GearVRLauncher,
    CardboardLauncher,
    MainMenuDefault
};


/// <summary>
/// Loctaion types a background location can have.
/// </summary>
public enum LocationType
{
    /// <summary>
    /// This enum shares only 0 with MaterialType. For example, panoramaVideo is 2 here but 3 there,
    /// so casting between them changes the type.
    /// </summary>
    panoramaMono = 0,                     // normal panorama 2D lat/lon
    panoramaStereo = 1,                   // 3D lat/lon
    panoramaVideo = 2,                    // 2D lat/lon video
    panoramaVideoStereo = 3,              // 3D lat/lon video
    panoramaEquirect = 4,                 //360 equirectangular
    panoramaEquirectStereo = 5,           //3D stereo equirectangular
    realtime = 6                          // realtime 3D object
}

/// <summary>
/// Types to describe the material type
/// </summary>
public enum MaterialType
{
    panoramaMono = 0,                     // normal panorama 2D lat/lon
    panoramaL = 1,                        // Left Cardboard Panorama
    panoramaR = 2,                        // Right Cardboard Panorama
    panoramaVideo = 3,                    // Panorama Video
    panoramaVideoL = 4,                   // Left Cardboard Video
    panoramaVideoR = 5,                   // Right Cardboard Video
    equirectPanoramaL = 6,                 // Left 360 Cardboard Panorama
    equirectPanoramaR = 7,                 // Right 360 Cardboard Panorama
    equirectPanoramaMono = 8                 // Mono 360 Panorama
}
