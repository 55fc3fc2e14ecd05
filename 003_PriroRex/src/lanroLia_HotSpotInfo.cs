/*
 * Plain data record for one hotspot that holds only public fields and runs no logic, so every
 * value is set by the code that builds it; the overlay media, slideshow and sound hotspot records
 * inherit these fields and add their own.
 */
using System.Collections.Generic;
using UnityEngine;

public class lanroLia_HotSpotInfo
{
	public enum IconType
	{
		fade,
		rotation,
		solid,
		automatic
	}

	public float scale;

	public float distance;

	public float pan;

	public float tilt;

	public string type;

	public string iconName;

	public IconType iconType;

	public IconVisiblity visiblity;

	public Color color;

	public string editorTextName;

	public int globalSpotID;

	public string headline;

	public string subheadline;

	public bool useWebSiteScrawler;

	public string websiteURL;

	public string stringWebsiteBefore;

	public string stringWebsiteAfter;

	public bool websitePasteInSubheadline;

	public float refreshRate;

	public string name;

	public int hotSpotIndex;

	public bool temporaryHotspot;

	public float startTime;

	public float endTime;

	public string newLocation;

	public float goalPan;

	public float goalTilt;

	public bool useCustomStartRotation;

	public int realtime3DChapter;

	public bool tourSpot;

	/// <summary>
	/// Created empty with each instance, so callers can add custom events straight away without
	/// creating the list first.
	/// </summary>
	public List<lanroLia_CustomEvent> allCustomEvents = new List<lanroLia_CustomEvent>();

	public Vector3 startPosition;

	public string type3D;

	public float emission;

	public float lookRadius;

	public float rotObjdistance;

	public float tiltRadius;

	public float rotationSpeed;

	public float closeRadius;

	public int modelIndex;

	public string runtimePath;

	public bool loadAtStart;

	public int ObjShaderIndex;

	/// <summary>
	/// Starts at 0.01 instead of the float default of 0, while ObjRotation and ObjPosition below
	/// start at the zero vector.
	/// </summary>
	public float ObjScale = 0.01f;

	public bool allowRotX;

	public bool allowRotY;

	public bool allowRotZ;

	public Vector3 ObjRotation = Vector3.zero;

	public Vector3 ObjPosition = Vector3.zero;
}
