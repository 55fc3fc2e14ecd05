using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Video;

/// <summary>
/// interface to implement a custom panorama loader
/// </summary>
public interface lanroLia_iPanoramaLoader
{
    /// <summary>
    /// init something if needed
    /// </summary>
    void Init();

    /// <summary>
    /// Create the panorama pairing for every location (method GetLocationList() in LocationManager)
    /// </summary>
    void PreparePanoramaList();

    /// <summary>
    /// Return <code>LocationType</code> of the panorama 
    /// </summary>
    /// <param name="id"> loaction id</param>
    /// <returns></returns>
    LocationType getLocationType(string id);

    /// <summary>
    /// Prepare the material for one panorama.
    /// </summary>
    /// <param name="id">location id url</param>
    /// <param name="urgent">
    /// if is true load the material immediately, so the loading has an higher priority.
    /// The default value is true. The value is false if the function is called by the panorama loader
    /// for the adjacent panorama.
    /// </param>
    /// <returns></returns>
    IEnumerator prepareMaterial(string id, bool urgent = true);

    /// <summary>
    /// Check if the panorama path is prepared
    /// </summary>
    /// <param name="id">location id</param>
    /// <returns></returns>
    bool IsPanoramaPrepared(string id);

    /// <summary>
    /// Retrieve the material for a specific location (used by the Retro renderer)
    /// </summary>
    /// <returns>The material.</returns>
    /// <param name="id">Location ID</param>
    Material getMaterial(string id);

    /// <summary>
    /// return the panorama path of the id
    /// </summary>
    /// <param name="id"></param>
    /// <returns></returns>
    string getLocationParameter(string id);

    /// <summary>
    /// load all icons for the current scene
    /// </summary>
    void loadAllIcons();

    /// <summary>
    /// get a specific material for the current scene
    /// </summary>
    /// <param name="iconName"> string icon name</param>
    /// <returns></returns>
    Material getIcon(string iconName);
}
