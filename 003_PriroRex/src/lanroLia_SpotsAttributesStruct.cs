/*
 * Plain data holder for a spot's attributes. The fields are grouped into general ones, timer
 * values for toggle buttons, and volume and background flag for 3D sounds.
 */
using UnityEngine;

public class lanroLia_SpotsAttributesStruct {

	#region Type of spot enum
	public enum TypeOfSpot
	{
		slideshow,
		infoSpot,
        sound3D
	}
	#endregion

	#region public vars
	public TypeOfSpot typeOfSpot;
    public string locationId;
    public int hotspotIndex;
    public string name;
    public string subheadline;
    public int visibilityType;
    public bool showVideoControls;

    //for the toggle button
    public bool isTimerDependend;
    public float time1;
    public float time2;
    #endregion

    #region sound3D public vars
    public float volume;
    public bool isBackgroundSound;
    #endregion
}
