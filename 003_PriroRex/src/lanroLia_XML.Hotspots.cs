/*
 * Builds the runtime hotspot list for one tour location from the XML held in locationsDoc.
 * loadHotspots finds each location element whose normalised id matches and walks its hotspot
 * children in document order. For each hotspot it picks a kind from the first child found among
 * location, slideshow, sound, effect3D, realtimeLocation and rotatable3DObject, falling back to a
 * plain hotspot. It then fills a lanroLia_HotSpotInfo or a subclass through the shared
 * Assign*Setup helpers, and appends the location's overlay media after all hotspots. The small
 * attribute readers supply defaults for absent or unparsable values, while attributes read
 * directly through .Value must exist or the call throws; only the overlay media loop catches
 * errors.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Xml.Linq;
using System.Globalization;
using PriroRex;

public partial class lanroLia_XML : MonoBehaviour
{
    /// <summary>
    /// Loads the hotspots.
    /// </summary>
    /// <returns>The hotspots.</returns>
    /// <param name="id">Identifier.</param>
	public List<lanroLia_HotSpotInfo> loadHotspots(string id)
	{
		//load all hotspots with ID
		List<lanroLia_HotSpotInfo> loadedHotspots = new List<lanroLia_HotSpotInfo>();

		// Returns an empty list when no location matches id. Every matching location contributes,
		// so locations sharing one normalised id merge their hotspots into the same list.
		IEnumerable<XElement> locations = locationsDoc.Root.Elements("location");

		foreach(XElement loc in locations)
		{
			string idString = loc.Attribute("id").Value;
			// Ids shorter than three characters are taken as bare numbers and rewritten to the
			// "1_" form: "07" becomes "1_7" and "12" becomes "1_12". A short id that isn't an
			// integer makes int.Parse throw, which aborts the whole load.
			if( idString.Length < 3 )
			{
				idString = "1_" + int.Parse( idString );
			}
			// The requested id is normalised the same way so both sides compare in one form; after
			// the first pass it is already at least three characters long and stays unchanged.
			if( id.Length < 3 )
			{
				id = "1_" + int.Parse( id );
			}
			string locString = idString;
			string folderName = loc.Attribute("title").Value + loc.Attribute("id").Value;
			// Ordinal, case-sensitive comparison of the two normalised strings.
			if (locString.Equals(id))
			{
				IEnumerable<XElement> hotspotsXML = loc.Elements("hotspot").InDocumentOrder();
				
				// i counts every hotspot element of the location, whatever its kind, so
				// hotSpotIndex is the element's position among its hotspot siblings, starting at
				// 0.
				int i = 0;
                // Parse hotspots
				foreach(XElement h in hotspotsXML)
				{

					// Only one kind is used per hotspot: the if-chain below tests these children
					// in this order, so a hotspot with both a location and a slideshow child
					// becomes a location jump.
					XElement jumpLoc = h.Element("location");
					XElement slideshow = h.Element("slideshow");
					XElement sound = h.Element("sound");
					XElement effect3D = h.Element("effect3D");
					XElement realtimeLocation = h.Element("realtimeLocation");
					XElement rotatableObj3D = h.Element("rotatable3DObject");
					XElement overlayMedia = h.Element( "overlaymedia" );
	

					if (jumpLoc != null)
					{
						lanroLia_HotSpotInfo hsi = new lanroLia_HotSpotInfo();
						
						// spotID must be present and an integer; otherwise the exception leaves
						// loadHotspots and no list is returned.
						hsi.globalSpotID = int.Parse(h.Attribute("spotID").Value);
                        hsi.allCustomEvents = loadCustomEventsIfTheyExist(h);

						hsi.hotSpotIndex = i;
						
						AssignPositionSetup(h, hsi);
						AssignScaleAndDistanceSetup(h, hsi);
                        AssignTextSetup(h, hsi);
						AssignIconSetup(h, hsi);
						AssignVisibilitySetup(h,hsi);
						
						// chapter is optional; when missing, realtime3DChapter keeps its initial
						// value.
						if( jumpLoc.Attribute("chapter") != null )
						{
							hsi.realtime3DChapter = int.Parse( jumpLoc.Attribute("chapter").Value );
						}
						hsi.type = "location";
						
						float xAxisRot;
						float yAxisRot;
						int defaultRotation = 0;
						// defaultRotation counts how many of goalPan and goalTilt were missing or
						// unparsable; each such value is taken as 0 before the adjustment further
						// down.
						if (jumpLoc.Attribute("goalPan") == null || !float.TryParse(jumpLoc.Attribute("goalPan").Value, NumberStyles.Float, CultureInfo.InvariantCulture, out xAxisRot))
						{
							xAxisRot = 0.0f;
							defaultRotation++;
						}
						
						if (jumpLoc.Attribute("goalTilt") == null || !float.TryParse(jumpLoc.Attribute("goalTilt").Value , NumberStyles.Float, CultureInfo.InvariantCulture, out yAxisRot))
						{
							yAxisRot = 0.0f;
							defaultRotation++;
						}
						
						bool tourSpot = false;
						// tourHotspot and hideText both fall back to false when missing or not a
						// valid bool.
						if( h.Attribute("tourHotspot") == null )
						{
							tourSpot = false;
						}
						else if (!bool.TryParse ( h.Attribute("tourHotspot").Value , out tourSpot)) {
							tourSpot = false;
						}
						
						bool hideText = false;
						if (h.Attribute("hideText") == null)
						{
							hideText = false;
						}
						else if (!bool.TryParse(h.Attribute("hideText").Value, out hideText)) {
							hideText = false;
						}
						
						// AssignTextSetup already ran above, so name holds the text here; with
						// hideText set the name stays empty and gets no marker.
						if (tourSpot && !hideText)
						{
							//the text  will be set in the middle of flyover text that is overlayed onto the file.
							hsi.name = MiteTraTourGenerator.TourMarker+hsi.name;
						}
						hsi.tourSpot = tourSpot;
						
						// Stored values are shifted: pan gains 90 and tilt is negated, so goalPan
						// 30 and goalTilt 10 become 120 and -10, and two missing values become 90
						// and 0.
						xAxisRot+=90;
						yAxisRot*=-1;
						hsi.goalPan = xAxisRot;
						hsi.goalTilt = yAxisRot;
						
						// A custom start rotation is skipped only when both values fell back; one
						// usable value is enough to enable it, with the other left at its default.
						if(defaultRotation == 2)
						{
							hsi.useCustomStartRotation = false;
						}
						else
						{
							hsi.useCustomStartRotation = true;
						}
						
						// The jump target is normalised with the same short-id rule as the
						// location ids, so "3" is stored as "1_3".
						string jumpLocationID = jumpLoc.Attribute("id").Value;
						if(jumpLocationID.Length < 3)
						{
							jumpLocationID = "1_" + int.Parse(jumpLocationID);
						}
						hsi.newLocation = jumpLocationID;
                        // hideAllHotspotsTexts clears the name after the tour marker was added, so
                        // it overrides both the text and the marker.
                        if( hideAllHotspotsTexts )
                        {
                            hsi.name = string.Empty;
                        }
						loadedHotspots.Add(hsi);
					}
					else if (slideshow != null)
					{
						lanroLia_HotSpotInfoSlideshow hsi = new lanroLia_HotSpotInfoSlideshow();
						hsi.globalSpotID = int.Parse(h.Attribute("spotID").Value);
                        hsi.allCustomEvents = loadCustomEventsIfTheyExist(h);

						hsi.hotSpotIndex = i;
						
						AssignPositionSetup(h, hsi);

                        AssignIconSetup(h, hsi);
                        AssignTextSetup(h, hsi);
                        AssignVisibilitySetup(h, hsi);
                        AssignScaleAndDistanceSetup(h, hsi);

                        // AssignSlideSpots looks up the slideshow child of h again; it is known to
                        // exist in this branch.
                        AssignSlideSpots(h, hsi);

                        
						hsi.type = "slideshow";
					
						// url is required; a slideshow without it throws.
						string slideshowURL = slideshow.Attribute("url").Value;
						
                        if( slideshow.Attribute("showNextAndBackButton") != null )
                        {
                            // Boolean.Parse throws on anything but true or false (in any letter
                            // case), unlike the TryParse reads further down; when the attribute is
                            // absent, showNextAndBackButton keeps its initial value.
                            hsi.showNextAndBackButton = Boolean.Parse( slideshow.Attribute("showNextAndBackButton").Value );
                        }
                        if( slideshow.Attribute("closable") != null )
                        {
                            hsi.closable = Boolean.Parse( slideshow.Attribute("closable").Value );
                        }
                        else
                        {
                            hsi.closable = true;
                        }

						// slideshowURL will often have a / on the end, so remove it. 
						if (slideshowURL.EndsWith("/"))
						{
							slideshowURL = slideshowURL.Remove(slideshowURL.Length-1);
						}
                        
						// A bare folder name is taken as relative to the location folder: "pics/"
						// becomes "pics", then "1_5/pics", stored as "1_5/pics/". A value such as
						// "a/b/" only loses and regains its trailing slash.
						if (!slideshowURL.Contains ("/")) {
								
							slideshowURL = locString+"/"+slideshowURL;
						}
						hsi.slideshowFolder = slideshowURL+"/";
						// distance is required and parsed with the invariant culture, so "2.5"
						// reads the same whatever the system locale.
						hsi.panelDistance = float.Parse( slideshow.Attribute("distance").Value, CultureInfo.InvariantCulture );
						
						float scale;
						// A missing or unreadable scale gives 1. Only when the attribute is
						// missing is scale="1" added to the slideshow element and saveTour called,
						// so loading can change the stored tour; an unparsable value is left as it
						// is in the XML.
						if (slideshow.Attribute("scale") == null || !float.TryParse(slideshow.Attribute("scale").Value, NumberStyles.Float, CultureInfo.InvariantCulture, out scale)) {
							scale = 1.0f;
							
							if( slideshow.Attribute("scale") == null ){
								XAttribute scaleAttribute  = new XAttribute("scale", "1");
								slideshow.Add( scaleAttribute);						
								saveTour();
							}
						}
						hsi.panelScale = scale;
						
						// Defaults when missing or unreadable: autoStart false, pictureTime 3 and
						// automaticSlideshow true, the last one read from playPauseEnabled.
						if (slideshow.Attribute("autoStart") == null || !bool.TryParse(slideshow.Attribute("autoStart").Value, out hsi.autoStart )) {
							hsi.autoStart = false;
						}
						
						if (slideshow.Attribute("pictureTime") == null || !float.TryParse(slideshow.Attribute("pictureTime").Value, NumberStyles.Float, CultureInfo.InvariantCulture, out hsi.pictureTime )) {
							hsi.pictureTime = 3.0f;
						}
						
						if (slideshow.Attribute("playPauseEnabled") == null || !bool.TryParse(slideshow.Attribute("playPauseEnabled").Value, out hsi.automaticSlideshow )) {
							hsi.automaticSlideshow = true;
						}
						IEnumerable<XElement> browsers = slideshow.Elements("browser");
						foreach (XElement bElem in browsers) 
						{
							// Each browser element needs url and an integer position; the position
							// is the key passed to browserURLS.Add.
							string url = bElem.Attribute("url").Value;
							// if it includes local url calls then replace with the correct path for all computers.
							if( url.Contains("local.page:") )
							{
								url = "file:///" + setPath  + url.Replace("local.page:",string.Empty);
							}
							
							hsi.browserURLS.Add(int.Parse (bElem.Attribute("position").Value), url);
						}
						
						// go to location
						if( slideshow.Attribute("goToLoc") != null )
						{
							// With goToLoc set, loadLocButtonText is required as well; goToLoc is
							// stored as given, without short-id normalisation.
							hsi.showLoadLocButton = true;
							hsi.loadLocID = slideshow.Attribute("goToLoc").Value;
							hsi.loadLocButtonText = slideshow.Attribute("loadLocButtonText").Value;
						}else
						{
							hsi.showLoadLocButton = false;
						}
						if( slideshow.Attribute("autoOpenSlideshow") != null )
						{
							// Boolean.Parse throws on an invalid value here; a missing attribute
							// gives false.
							hsi.autoOpenSlideshow = Boolean.Parse( slideshow.Attribute("autoOpenSlideshow").Value );
						}
						else
						{
							hsi.autoOpenSlideshow = false;
						}
	
						
						
						
                        // Slideshows use their own hideAllSlideshowTexts flag rather than the one
                        // for location jumps.
                        if( hideAllSlideshowTexts )
                        {
                            hsi.name = string.Empty;
                        }
						loadedHotspots.Add(hsi);
					}
					else if (sound != null)
					{
						
						// Audio hotspots get no custom events, text, icon or visibility setup
						// here; the sound element itself is read by AssignSoundParameters, which
						// is given the normalised location id.
						lanroLia_HotSpotInfoSound hsi = new lanroLia_HotSpotInfoSound();
						hsi.globalSpotID = int.Parse(h.Attribute("spotID").Value);
						
						hsi.hotSpotIndex = i;

						AssignPositionSetup(h, hsi);
						AssignScaleAndDistanceSetup( h, hsi );
						
						hsi.AssignSoundParameters(h, locString);

						hsi.type = "audio";

						loadedHotspots.Add((lanroLia_HotSpotInfo) hsi);
					}
					else if (effect3D != null)
					{
						
						// Effect hotspots get no position, scale, text or icon setup; only type3D
						// and, depending on it, an emission rate or a pan and tilt.
						lanroLia_HotSpotInfo hsi = new lanroLia_HotSpotInfo();
						hsi.globalSpotID = int.Parse(h.Attribute("spotID").Value);
						
						hsi.hotSpotIndex = i;
						
						hsi.type = "effect3D";
						hsi.type3D = effect3D.Attribute("type3D").Value;

						if(hsi.type3D.Equals("snow") || hsi.type3D.Equals("leaves")){
							// emission is required for snow and leaves and ignored for any other
							// type3D.
							hsi.emission = float.Parse( effect3D.Attribute("emission").Value, CultureInfo.InvariantCulture );
						}
						
						// this one requires different positioning setting values.
						if( hsi.type3D.Equals("lensFlare") ){
							// Lens flares read pan and tilt directly from the hotspot, with pan
							// negated: pan 40 is stored as -40.
							hsi.pan = -float.Parse(h.Attribute("pan").Value, CultureInfo.InvariantCulture);			
							hsi.tilt = float.Parse(h.Attribute("tilt").Value, CultureInfo.InvariantCulture);
						}

						loadedHotspots.Add(hsi);
					}
					else if (realtimeLocation != null)
					{
						lanroLia_HotSpotInfo hsi = new lanroLia_HotSpotInfo();
						
						hsi.globalSpotID = int.Parse(h.Attribute("spotID").Value);
						
						hsi.hotSpotIndex = i;
						
						AssignPositionSetup(h, hsi);
						AssignScaleAndDistanceSetup(h, hsi);
						AssignTextSetup(h, hsi);
						
						hsi.type = "realtimeLocation";
						
						// name is required and stored as newLocation without the short-id rewrite
						// used for location jumps.
						string jumpLocationID = realtimeLocation.Attribute("name").Value;
						
						hsi.newLocation = jumpLocationID;
						
						// A position child is required or the attribute reads throw; if any of x,
						// y or z is missing, startPosition keeps its initial value rather than
						// taking partial values.
						XElement pos3DXML = realtimeLocation.Element("position");
						
						XAttribute x = pos3DXML.Attribute("x");
						XAttribute y = pos3DXML.Attribute("y");
						XAttribute z = pos3DXML.Attribute("z");
						
						
						if( x != null && y != null && z != null )
						{
							hsi.startPosition = new Vector3( float.Parse( x.Value, CultureInfo.InvariantCulture ),
					                                float.Parse( y.Value, CultureInfo.InvariantCulture ),
					                                float.Parse( z.Value, CultureInfo.InvariantCulture ));
						}
						
						loadedHotspots.Add(hsi);
					}
					else if( rotatableObj3D != null )
					{
						lanroLia_HotSpotInfo hsi = new lanroLia_HotSpotInfo();

						hsi.globalSpotID = int.Parse(h.Attribute("spotID").Value);

						hsi.hotSpotIndex = i;

						AssignPositionSetup(h, hsi);
						AssignScaleAndDistanceSetup(h, hsi);
						AssignVisibilitySetup(h, hsi);
						AssignTextSetup(h, hsi);

						hsi.type = "rotatable3DObject";
	
						// These four numbers and modelIndex are required and throw when missing or
						// invalid; the three rotation flags default to true when missing or not
						// valid bools.
						hsi.rotObjdistance = float.Parse(rotatableObj3D.Attribute("distance").Value, CultureInfo.InvariantCulture);

						hsi.lookRadius = float.Parse(rotatableObj3D.Attribute("lookRadius").Value, CultureInfo.InvariantCulture);
						hsi.tiltRadius = float.Parse(rotatableObj3D.Attribute("tiltRadius").Value, CultureInfo.InvariantCulture);
						hsi.rotationSpeed = float.Parse(rotatableObj3D.Attribute("rotationSpeed").Value, CultureInfo.InvariantCulture);
						hsi.closeRadius = float.Parse(rotatableObj3D.Attribute("closeRadius").Value, CultureInfo.InvariantCulture);
						hsi.modelIndex = Int32.Parse(rotatableObj3D.Attribute("modelIndex").Value);
						hsi.allowRotX = GetAttributeFromXElement(rotatableObj3D, "allowXRotation", true);
						hsi.allowRotY = GetAttributeFromXElement(rotatableObj3D, "allowYRotation", true);
						hsi.allowRotZ = GetAttributeFromXElement(rotatableObj3D, "allowZRotation", true);
						// This kind skips AssignIconSetup and takes the icon attribute as raw
						// text, empty when missing.
						hsi.iconName = GetAttributeFromXElement(h, "icon", string.Empty);

						//custom 3d model parameters
						if(rotatableObj3D.Attribute("modelURL") != null){
							hsi.runtimePath = rotatableObj3D.Attribute("modelURL").Value;
							
                            // The extra reads happen only when modelURL is given: scale defaults
                            // to 0.01, the shader index to 0, and each missing or bad rotation or
                            // position part to 0.
                            if( rotatableObj3D.Attribute("scale") == null || !float.TryParse(rotatableObj3D.Attribute("scale").Value, NumberStyles.Float, CultureInfo.InvariantCulture, out hsi.ObjScale))
                            {
                                hsi.ObjScale = 0.01f;
                            }

							//position, rot, scale, shader
							hsi.ObjRotation = GetVector3FromAttributes(rotatableObj3D, "rotX", "rotY", "rotZ");											
							if( rotatableObj3D.Attribute("shader") == null || !int.TryParse(rotatableObj3D.Attribute("shader").Value, out hsi.ObjShaderIndex))
							{
                                hsi.ObjShaderIndex = 0;
							}
							hsi.ObjPosition = GetVector3FromAttributes(rotatableObj3D, "posX", "posY", "posZ");
							
							Debug.Log("3D Model: " + hsi.loadAtStart );
						}else{
							// runtimePath is empty when no modelURL is given.
							hsi.runtimePath = string.Empty;
						}
						
						loadedHotspots.Add(hsi);
					}
					else // Hotspot
					{
                        // Fallback for hotspots with none of the kind children: a POI when a poi
                        // child exists, otherwise a universal spot.
                        lanroLia_HotSpotInfo hsi = new lanroLia_HotSpotInfo();

						hsi.globalSpotID = int.Parse(h.Attribute("spotID").Value);
						hsi.allCustomEvents = loadCustomEventsIfTheyExist( h );
						hsi.hotSpotIndex = i;
						
						AssignPositionSetup(h, hsi);
						AssignScaleAndDistanceSetup(h, hsi);
						AssignIconSetup(h, hsi);

						// AssignTextSetup isn't used here, so hideText has no effect and
						// editorTextName isn't set; without text the name is "poi" plus a random
						// integer from 0 to 4999, which differs on each load.
						if (h.Attribute("text") != null)
						{
                            hsi.name = h.Attribute("text").Value;
						}else{
                            hsi.name = "poi" + UnityEngine.Random.Range(0,5000);
                        }

                        if (h.Element("poi") != null)
                        {
                            XElement poi = h.Element("poi");
                			if (poi.Attribute ("headline") != null) {
								hsi.headline = poi.Attribute ("headline").Value;
							}
                			if (poi.Attribute ("subheadline") != null) {
								hsi.subheadline = poi.Attribute ("subheadline").Value;
							}
							
                            // A websiteURL turns on the scraper fields, and then
                            // stringBeforeElement, stringAfterElement and pasteInSubheadline are
                            // required; refreshRate keeps its initial value when missing.
                            if (poi.Attribute("websiteURL") != null)
                            {
                                Debug.Log("useWebsite scrwaler");
                                hsi.useWebSiteScrawler = true;
                                hsi.websiteURL = poi.Attribute("websiteURL").Value;
                                hsi.stringWebsiteBefore = poi.Attribute("stringBeforeElement").Value;
                                hsi.stringWebsiteAfter = poi.Attribute("stringAfterElement").Value;
                                hsi.websitePasteInSubheadline = bool.Parse(poi.Attribute("pasteInSubheadline").Value);

                                if( poi.Attribute("refreshRate") != null )
                                {
                                    hsi.refreshRate = float.Parse(poi.Attribute("refreshRate").Value, CultureInfo.InvariantCulture);
                                }
                            }
                            else
                            {
                                hsi.useWebSiteScrawler = false;
                            }
							
                            hsi.type = "POI";
                        }else
                        {
                            // Visibility is read only for universal spots, not for POIs.
                            AssignVisibilitySetup(h, hsi);
                            hsi.type = "UniversalSpot";
                        }

						loadedHotspots.Add(hsi);
					}
					// Incremented for every hotspot element, including kinds that set no position
					// or text.
					i++;
				}
				// overlaymedia
				IEnumerable<XElement> overlaymedia = loc.Elements("overlaymedia").InDocumentOrder();
				// Overlay media entries are appended after all hotspots of the location and get no
				// hotSpotIndex. Each one is parsed inside its own try, so a broken entry is logged
				// and skipped while the rest still load, whereas a hotspot error aborts the whole
				// call.
				foreach( XElement p in overlaymedia )
				{
					try{
						lanroLia_HotSpotInfoOverlaymedia hsi = new lanroLia_HotSpotInfoOverlaymedia();
						
						hsi.globalSpotID = int.Parse( p.Attribute("spotID").Value );
						
						string path = p.Attribute("path").Value;
						// path is joined to the normalised location id, so path "clip.mp4" at
						// location "1_5" gives "1_5/clip.mp4".
						hsi.mediaPath = locString + "/" + path;

						// enabledOnStart defaults to true when missing or not a valid bool.
						if( p.Attribute("enabledOnStart") == null || !bool.TryParse(p.Attribute("enabledOnStart").Value, out hsi.enabledOnStart))
						{
							hsi.enabledOnStart = true;
						}

						// All four corner attributes are required; they go to AddCorner in order
						// p1 to p4.
						string p1String = p.Attribute("p1").Value;
						string p2String = p.Attribute("p2").Value;
						string p3String = p.Attribute("p3").Value;
						string p4String = p.Attribute("p4").Value;
						
                        hsi.allCustomEvents = loadCustomEventsIfTheyExist(p);
						
						hsi.AddCorner( p1String );
						hsi.AddCorner( p2String );
						hsi.AddCorner( p3String );
						hsi.AddCorner( p4String );

						hsi.type ="overlaymedia";
						
						loadedHotspots.Add( (lanroLia_HotSpotInfo) hsi);
					}catch( Exception e){
						Debug.LogError("Invalid OverlayMedia configuration, see Details below:" );
						Debug.LogException(e);
					}
				}
			}
		}
		return loadedHotspots;
	}

    /// <summary>
    /// Returns the raw attribute text, or defaultValue when the attribute is missing; an empty
    /// attribute yields an empty string, not the default.
    /// </summary>
    private string GetAttributeFromXElement(XElement xElement, string attributeName, string defaultValue)
    {
        string result = defaultValue;
        if (xElement.Attribute(attributeName) != null)
        {
            result = xElement.Attribute(attributeName).Value;
        }
        return result;
    }

    /// <summary>
    /// TryParse writes false into result when it fails, so the default must be restored afterwards;
    /// without that a bad value would read as false even when the default is true.
    /// </summary>
    private bool GetAttributeFromXElement(XElement xElement, string attributeName, bool defaultValue)
    {
        bool result = defaultValue;
        if (xElement.Attribute(attributeName) == null || !Boolean.TryParse(xElement.Attribute(attributeName).Value, out result))
        {
            result = defaultValue;
        }
        return result;
    }

    /// <summary>
    /// Uses Single.TryParse with the current culture's number format, unlike the invariant-culture
    /// parses elsewhere in this file; missing or unreadable values give defaultValue.
    /// </summary>
    private float GetAttributeFromXElement(XElement xElement, string attributeName, float defaultValue)
    {
        float result = defaultValue;
        if (xElement.Attribute(attributeName) == null || !Single.TryParse(xElement.Attribute(attributeName).Value, out result))
        {
            result = defaultValue;
        }
        return result;
    }

    /// <summary>
    /// Each axis falls back to 0 on its own, so rotX="45" with rotY and rotZ missing gives (45, 0,
    /// 0); the parse uses the invariant culture.
    /// </summary>
    public Vector3 GetVector3FromAttributes(XElement element, string xAttName, string yAttName, string zAttName)
    {
		Vector3 result = Vector3.zero;
        float x = 0f;
        float y = 0f;
        float z = 0f;

        if (element.Attribute(xAttName) == null || !float.TryParse(element.Attribute(xAttName).Value, NumberStyles.Float, CultureInfo.InvariantCulture, out x))
        {
            x = 0f;
        }
        if (element.Attribute(yAttName) == null || !float.TryParse(element.Attribute(yAttName).Value, NumberStyles.Float, CultureInfo.InvariantCulture, out y))
        {
            y = 0f;
        }
        if (element.Attribute(zAttName) == null || !float.TryParse(element.Attribute(zAttName).Value, NumberStyles.Float, CultureInfo.InvariantCulture, out z))
        {
            z = 0f;
        }

        result.x = x;
        result.y = y;
        result.z = z;

		return result;
    }

    /// <summary>
    /// Each event element needs type, function and condition. A type listing several names
    /// separated by commas yields one event per name sharing function and condition, so
    /// "enter,exit" gives two events; parts are not trimmed, so "enter, exit" gives " exit".
    /// Returns an empty list when there are no event children.
    /// </summary>
    public List<lanroLia_CustomEvent> loadCustomEventsIfTheyExist(XElement parentElement)
    {
        List<lanroLia_CustomEvent> result = new List<lanroLia_CustomEvent>();

        IEnumerable<XElement> eventList = parentElement.Elements("event");
        foreach (XElement eventElement in eventList)
        {
            string eventString = eventElement.Attribute("type").Value;
            if (!eventString.Contains(","))
            {
                lanroLia_CustomEvent newEvent = new lanroLia_CustomEvent(eventString, eventElement.Attribute("function").Value, eventElement.Attribute("condition").Value);
                result.Add(newEvent);
            }
            else
            {
                string[] multipleConditions = eventString.Split(',');
                foreach (string event_type in multipleConditions)
                {
                    lanroLia_CustomEvent newEvent = new lanroLia_CustomEvent(event_type, eventElement.Attribute("function").Value, eventElement.Attribute("condition").Value);
                    result.Add(newEvent);                    
                }
            }                        
        }

        return result;
    }

    // Applies the text attribute of a hotspot onto a lanroLia_HotSpotInfo
    static void AssignTextSetup(XElement h, lanroLia_HotSpotInfo hsi)
    {
        // A missing or invalid hideText counts as false. name is emptied when hidden while
        // editorTextName always keeps the text; without a text attribute neither field is touched.
        bool hideText = false;
        if (h.Attribute("hideText") == null || !bool.TryParse(h.Attribute("hideText").Value, out hideText))
        {
            hideText = false;
        }
        if (h.Attribute("text") != null)
        {
            if (hideText)
            {
                hsi.name = string.Empty;
            }
            else
            {
                hsi.name = h.Attribute("text").Value;
            }
            hsi.editorTextName = h.Attribute("text").Value;
        }
    }

    #region SlideSpots

    // Load the slidespots inside an hotspot
    public void AssignSlideSpots(XElement hotspot, lanroLia_HotSpotInfoSlideshow hotspotInfoSlideShow)
    {
        // The hotspot must have a slideshow child or this throws; without slidespots nothing is
        // added. Sound, icon and text slidespots are appended grouped by kind in that order, not
        // in document order across kinds.
        XElement slideSpots = hotspot.Element("slideshow").Element("slidespots");
        if (slideSpots != null)
        {
            //sounds
            IEnumerable<XElement> soundSlideSpotList = slideSpots.Elements("slidespot_sound");
            foreach (XElement soundSlideSpotElement in soundSlideSpotList)
            {
                lanroLia_HotSpotInfoSlideshow.SlideShowSpotInfo soundSlideSpot = new lanroLia_HotSpotInfoSlideshow.SlideShowSpotInfo();
                soundSlideSpot.slideSpotType = lanroLia_HotSpotInfoSlideshow.SlideShowSpotInfo.SlideSpotType.sound;

                // We accept bad parameters for location, no need to throw an exception
                if (!float.TryParse(soundSlideSpotElement.Attribute("posx").Value, NumberStyles.Float, CultureInfo.InvariantCulture, out soundSlideSpot.posX)) soundSlideSpot.posX = 0f;
                // The attributes themselves must still exist, since .Value on a missing one
                // throws; only unreadable text falls back.
                if (!float.TryParse(soundSlideSpotElement.Attribute("posy").Value, NumberStyles.Float, CultureInfo.InvariantCulture, out soundSlideSpot.posY)) soundSlideSpot.posY = 0f;

                // If scale can't be read, revert to 1
                if (!float.TryParse(soundSlideSpotElement.Attribute("scale").Value, NumberStyles.Float, CultureInfo.InvariantCulture, out soundSlideSpot.scale)) soundSlideSpot.scale = 1f;
                // The other attributes must be present, so we let the exception jump
                soundSlideSpot.correspondingFile = soundSlideSpotElement.Attribute("corresponding_file").Value;                
                // icon and sound_file are required like corresponding_file.
                soundSlideSpot.icon = soundSlideSpotElement.Attribute("icon").Value;
                soundSlideSpot.soundFile = soundSlideSpotElement.Attribute("sound_file").Value;

                //load custom events
                soundSlideSpot.allCustomEvents = loadCustomEventsIfTheyExist(soundSlideSpotElement);

                if (soundSlideSpotElement.Attribute("on_end") != null)
                {
                    // on_end is lowercased and stored as given otherwise; no value is checked
                    // against a known set here.
                    string endBehavior = soundSlideSpotElement.Attribute("on_end").Value.ToLower();                    
                    soundSlideSpot.OnEnd = endBehavior;
                }
                else
                {
                    // "nothing" setting to preserve backwards compatibility with older samples
                    soundSlideSpot.OnEnd = "nothing";
                }

                // autostart and pauseAllOtherSounds keep their initial values when missing and
                // become false when present but not valid bools.
                if (soundSlideSpotElement.Attribute("autostart") != null && !bool.TryParse(soundSlideSpotElement.Attribute("autostart").Value, out soundSlideSpot.autostart)) soundSlideSpot.autostart = false;
                if (soundSlideSpotElement.Attribute("pauseAllOtherSounds") != null && !bool.TryParse(soundSlideSpotElement.Attribute("pauseAllOtherSounds").Value, out soundSlideSpot.pauseAllOtherSounds)) soundSlideSpot.pauseAllOtherSounds = false;
                if (soundSlideSpotElement.Attribute("visibility") != null)
                {
                    string visibilityString = soundSlideSpotElement.Attribute("visibility").Value.ToLower();
                    // The value is lowercased first, so "Hidden" becomes "hidden"; any other
                    // value, such as "onHoverOnly", becomes "visible".
                    if (visibilityString != "hidden" && visibilityString != "gone") visibilityString = "visible";
                    soundSlideSpot.visibility = visibilityString;
                }
                else
                {
                    soundSlideSpot.visibility = "visible";
                }
                if (soundSlideSpotElement.Attribute("iconClick") != null)
                {
                    soundSlideSpot.iconClick = soundSlideSpotElement.Attribute("iconClick").Value;
                }
                if (soundSlideSpotElement.Attribute("toggleID") != null)
                {
                    soundSlideSpot.toggleID = soundSlideSpotElement.Attribute("toggleID").Value;
                }
                if (soundSlideSpotElement.Attribute("onlyOnce") != null)
                {
                    // Boolean.Parse throws on a value that isn't true or false; when missing,
                    // onlyOnce keeps its initial value.
                    soundSlideSpot.onlyOnce = Boolean.Parse(soundSlideSpotElement.Attribute("onlyOnce").Value);
                    Debug.Log("only once: " + soundSlideSpot.onlyOnce);
                }

                hotspotInfoSlideShow.slideSpots.Add(soundSlideSpot);
            }

            // Icons
            IEnumerable<XElement> iconSlideSpotList = slideSpots.Elements("slidespot_icon");
            foreach (XElement iconSlideSpotElement in iconSlideSpotList)
            {
                lanroLia_HotSpotInfoSlideshow.SlideShowSpotInfo iconSlideSpot = new lanroLia_HotSpotInfoSlideshow.SlideShowSpotInfo();
                // Icon slidespots share the position, scale, file, icon, click, toggle, event and
                // onlyOnce reads of sound slidespots, without the sound-only fields.
                iconSlideSpot.slideSpotType = lanroLia_HotSpotInfoSlideshow.SlideShowSpotInfo.SlideSpotType.icon;

                // We accept bad parameters for location, no need to throw an exception
                if (!float.TryParse(iconSlideSpotElement.Attribute("posx").Value, NumberStyles.Float, CultureInfo.InvariantCulture, out iconSlideSpot.posX)) iconSlideSpot.posX = 0f;
                if (!float.TryParse(iconSlideSpotElement.Attribute("posy").Value, NumberStyles.Float, CultureInfo.InvariantCulture, out iconSlideSpot.posY)) iconSlideSpot.posY = 0f;

                // If scale can't be read, revert to 1
                if (!float.TryParse(iconSlideSpotElement.Attribute("scale").Value, NumberStyles.Float, CultureInfo.InvariantCulture, out iconSlideSpot.scale)) iconSlideSpot.scale = 1f;

                // The other attributes must be present, so we let the exception jump
                iconSlideSpot.correspondingFile = iconSlideSpotElement.Attribute("corresponding_file").Value;
                iconSlideSpot.icon = iconSlideSpotElement.Attribute("icon").Value;

                if (iconSlideSpotElement.Attribute("iconClick") != null)
                {
                    iconSlideSpot.iconClick = iconSlideSpotElement.Attribute("iconClick").Value;
                }
                if (iconSlideSpotElement.Attribute("toggleID") != null)
                {
                    iconSlideSpot.toggleID = iconSlideSpotElement.Attribute("toggleID").Value;
                }

				//load custom events
                iconSlideSpot.allCustomEvents = loadCustomEventsIfTheyExist(iconSlideSpotElement);

                if (iconSlideSpotElement.Attribute("onlyOnce") != null)
                {
                    iconSlideSpot.onlyOnce = Boolean.Parse(iconSlideSpotElement.Attribute("onlyOnce").Value);
                }

                hotspotInfoSlideShow.slideSpots.Add(iconSlideSpot);
            }
            
            //text
            IEnumerable<XElement> textSlideSpotList = slideSpots.Elements("slidespot_text");
            foreach (XElement textSlideSpotElement in textSlideSpotList)
            {
                lanroLia_HotSpotInfoSlideshow.SlideShowSpotInfo textSlideSpot = new lanroLia_HotSpotInfoSlideshow.SlideShowSpotInfo();
                // Text slidespots add text, fontsize and textcolor to the fields that icon
                // slidespots read.
                textSlideSpot.slideSpotType = lanroLia_HotSpotInfoSlideshow.SlideShowSpotInfo.SlideSpotType.text;

                // We accept bad parameters for location, no need to throw an exception
                if (!float.TryParse(textSlideSpotElement.Attribute("posx").Value, NumberStyles.Float, CultureInfo.InvariantCulture, out textSlideSpot.posX)) textSlideSpot.posX = 0f;
                if (!float.TryParse(textSlideSpotElement.Attribute("posy").Value, NumberStyles.Float, CultureInfo.InvariantCulture, out textSlideSpot.posY)) textSlideSpot.posY = 0f;

                // If scale can't be read, revert to 1
                if (!float.TryParse(textSlideSpotElement.Attribute("scale").Value, NumberStyles.Float, CultureInfo.InvariantCulture, out textSlideSpot.scale)) textSlideSpot.scale = 1f;

                // The other attributes must be present, so we let the exception jump
                textSlideSpot.correspondingFile = textSlideSpotElement.Attribute("corresponding_file").Value;
                textSlideSpot.icon = textSlideSpotElement.Attribute("icon").Value;

                if (textSlideSpotElement.Attribute("iconClick") != null)
                {
                    textSlideSpot.iconClick = textSlideSpotElement.Attribute("iconClick").Value;
                }
                if (textSlideSpotElement.Attribute("toggleID") != null)
                {
                    textSlideSpot.toggleID = textSlideSpotElement.Attribute("toggleID").Value;
                }

				//load custom events
                textSlideSpot.allCustomEvents = loadCustomEventsIfTheyExist(textSlideSpotElement);
                
                if (textSlideSpotElement.Attribute("onlyOnce") != null)
                {
                    textSlideSpot.onlyOnce = Boolean.Parse(textSlideSpotElement.Attribute("onlyOnce").Value);
                }

                if (textSlideSpotElement.Attribute("text") != null)
                {
                    textSlideSpot.text = textSlideSpotElement.Attribute("text").Value;
                }

                // fontsize must exist; an unreadable value gives 12.
                if (!float.TryParse(textSlideSpotElement.Attribute("fontsize").Value, NumberStyles.Float, CultureInfo.InvariantCulture, out textSlideSpot.fontsize)) textSlideSpot.fontsize = 12f;                

                // A missing or empty textcolor is skipped, leaving textcolor at its initial value.
                if (textSlideSpotElement.Attribute("textcolor") != null && textSlideSpotElement.Attribute("textcolor").Value != string.Empty)
                {
                    textSlideSpot.textcolor = lanroLia_Tools.GetColorFromString(textSlideSpotElement.Attribute("textcolor").Value);
                }

                hotspotInfoSlideShow.slideSpots.Add(textSlideSpot);
            }           
        }        
    }
    #endregion

    // Applies the visibility attribute onto a lanroLia_HotSpotInfo
    static private void AssignVisibilitySetup(XElement loc, lanroLia_HotSpotInfo hsi)
    {
        // A missing visibility gives Visible; a present value goes through
        // convertVisibilityStringToEnum.
        if (loc.Attribute("visibility") != null)
        {
            string visibility = loc.Attribute("visibility").Value;
            hsi.visiblity = convertVisibilityStringToEnum(visibility);
        }
        else
        {
            hsi.visiblity = IconVisiblity.Visible;
        }
    }

    /// <summary>
    /// Exact, case-sensitive match against four strings; anything else, such as "Hidden" or "gone",
    /// maps to Visible.
    /// </summary>
    public static IconVisiblity convertVisibilityStringToEnum(string visible)
    {
        IconVisiblity iconVisibility = IconVisiblity.Visible;
        if (visible.Equals("visible"))
        {
            iconVisibility = IconVisiblity.Visible;
        }
        else if (visible.Equals("hidden"))
        {
            iconVisibility = IconVisiblity.Hidden;
        }
        else if (visible.Equals("onHoverOnly"))
        {
            iconVisibility = IconVisiblity.OnHover;
        }
        else if( visible.Equals("textOnHover") )
        {
            iconVisibility = IconVisiblity.TextOnHover;
        }

        return iconVisibility;
    }
}
