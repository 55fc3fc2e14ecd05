/*
 * A plain value struct that holds one location's parameters in public fields, with no logic of its
 * own.
 */
using UnityEngine;

/// <summary>
/// Structure to read all parameters between <pano></pano> and stores it to one variable.
/// </summary>
public struct lanroLia_LocationInfo
{
    public string id;
    public string backgroundMusic;
    public float volume;
    public string panoOnBackgroundEnd;
    public string category;
    public Vector3 startRotation;
    /// <summary>
    /// notes is an array reference, so copies of this struct share the same array.
    /// </summary>
    public string[] notes;
    public string name;
    public float northCorrection;
    public string DateUpId;
    public string DateDownId;
    public bool pauseOnEnd;
    public bool realtime3d;
    public bool allowMovement;
    public bool gravity;
    public string usePanoramaFromId;
    public Vector3 startPosition;
    /// <summary>
    /// A default instance of this struct has exists false, null strings and zero vectors.
    /// </summary>
    public bool exists;
    public bool showVideoControls;
    public bool loadLocAfterVideoEnd;

    public bool goalKeepCurrentRotation;
    public bool goalFadeInstant;
    public Vector3 goalLocStartRotation;

    public string loadLocID;


}
