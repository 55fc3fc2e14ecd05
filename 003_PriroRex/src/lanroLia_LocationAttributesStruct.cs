/*
 * Plain data holder for a location's menu attributes, filled field by field by loadLocAttributes.
 */
using UnityEngine;


public class lanroLia_LocationAttributesStruct
{
    public string selfLocID;
    public bool lensFlaire;
    public bool isVideoPanorama;
    public bool videoControls;
    public bool showHeadline;
    public string headline;
    public string subheadline;
    public string locatioNumber;
    public string name;
    public bool isCategory;
    public string categoryName;
    public string categoryPath;


    /// <summary>
    /// Sets the seven core attributes; name, number and category fields keep their defaults.
    /// </summary>
    public lanroLia_LocationAttributesStruct(string selfLocID, bool lensFlaire, bool isVideoPanorama, bool videoControls, bool showHeadline, string headline, string subheadline) {
        this.selfLocID = selfLocID;
        this.lensFlaire = lensFlaire;
        this.isVideoPanorama = isVideoPanorama;
        this.videoControls = videoControls; // Only valid for videos
        this.showHeadline = showHeadline;
        this.headline = headline;
        this.subheadline = subheadline;
    }

    /// <summary>
    /// Leaves every field at its default so callers can fill them one by one.
    /// </summary>
    public lanroLia_LocationAttributesStruct() { }


}
