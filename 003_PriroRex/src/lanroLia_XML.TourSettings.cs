/*
 * Reads the tour's settings section and location list from the already loaded `locationsDoc`,
 * copies the values into fields of the shared `lanroLia_XML` object, and writes some defaults back
 * through `saveTour`. `loadTourSettings` is the main path: it reads each optional setting, falls
 * back to a default when one is missing, and ends by loading info notes, persistent save data and
 * then the gamification item bar. The item bar merges XML item definitions with
 * `lanroLia_SaveData`, so save data must be loaded before it runs. The remaining methods handle
 * web slideshow registration, the stored tour version, custom UI colors, the location id/title and
 * category indexes, and writes to the separate settings store.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Xml.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public partial class lanroLia_XML : MonoBehaviour
{
    /// <summary>
    /// Registers a web directory with the slideshow downloading tool for each slideshow that has a
    /// `weburl` attribute. Slideshows without `weburl` are walked past. Every location needs an
    /// `id` attribute and every slideshow a `url` attribute.
    /// </summary>
    void FindAllWebSlideshows()
    {
        // The tool is looked up only on the first call and kept in the field for later calls.
        if(slideshowTool==null)
        {
            slideshowTool = FindObjectOfType<lanroLia_SlideshowDownloadingTool>();
        }
        IEnumerable<XElement> locationNodes=locationsDoc.Root.Elements("location");
        foreach(XElement locationNode in locationNodes)
        {
            string roomID=locationNode.Attribute("id").Value;
            IEnumerable<XElement> hotspotNodes=locationNode.Elements("hotspot");
            foreach(XElement hotspotNode in hotspotNodes)
            {
                IEnumerable<XElement> slideshowNodes = hotspotNode.Elements("slideshow");
                foreach(XElement slideshowNode in slideshowNodes)
                {
                    string slideshowPath=slideshowNode.Attribute("url").Value;
                    // Drops the last character of the url, so "gallery/" becomes "gallery" before
                    // the folder path is built.
                    slideshowPath=slideshowPath.Remove(slideshowPath.Length-1);
                    // A bare folder name is made relative to its room. For example, url "gallery/"
                    // in location "3_2" becomes "3_2/gallery", and "3_2/gallery/" is what the tool
                    // receives on the next step.
                    if(!slideshowPath.Contains("/"))
                    {
                        slideshowPath=roomID+"/"+slideshowPath;
                    }
                    XAttribute urlAtt = slideshowNode.Attribute("weburl");
                    if(urlAtt!=null)
                    {
                        string webpath=urlAtt.Value;
                        slideshowTool.AddWebDirectory(webpath, slideshowPath+"/");
                    }
                }
            }
        }
    }

    /// <summary>
    /// Ensures the settings section has a `vrsVersion` entry and raises it to the editor version
    /// when the comparison asks for it. The tour is saved every time, even when nothing changed.
    /// This throws if `tourSettings` is missing.
    /// </summary>
    void setTourVersionNumber()
    {
        XElement tourSettings=locationsDoc.Root.Element("tourSettings");
        XElement tourVersionNumberElement=tourSettings.Element("vrsVersion");

        lanroLia_Version editor_version=new lanroLia_Version("1.6.0-1780");
        if(tourVersionNumberElement==null)
        {
            // A tour with no version entry is stamped with the editor version before the
            // comparison, so that comparison then sees equal strings.
            tourVersionNumberElement=new XElement("vrsVersion",editor_version.getString());
            tourSettings.Add(tourVersionNumberElement);
        }
        // The stored value is replaced only when `compareVersion` of the literal against the
        // stored text returns -1. Other results leave the file's version as it is.
        if(lanroLia_Version.compareVersion("1.6.0-1780", tourVersionNumberElement.Value)==-1)
        {
            Debug.Log("Updated Version: "+editor_version.getString());
            tourVersionNumberElement.Value=editor_version.getString();
        }
        saveTour();
    }

    //============LOADING TOUR SETTINGS================
    void loadTourSettings()
    {
        // When the settings section is missing, this method changes nothing. The info notes, save
        // data and gamification module are then not loaded either.
        XElement tourSettings=locationsDoc.Root.Element("tourSettings");
        if(tourSettings!=null)
        {
            //Global Picture Time aka. leave hotspots time per default
            XElement globalPictureTimeElement=tourSettings.Element("globalPictureTime");
            // A missing picture time is added as "3.5" and saved at once, so the file carries the
            // default from then on.
            if(globalPictureTimeElement==null)
            {
                globalPictureTimeElement=new XElement("globalPictureTime","3.5");
                tourSettings.Add(globalPictureTimeElement);
                saveTour();
            }
            // The raw text is kept in both branches. Only the literal "individual" turns the
            // global time off; any other text, including a non-number, counts as a global time.
            if(globalPictureTimeElement.Value=="individual")
            {
                useGlobalPictureTime=false; // Use the automatic hotspot times
                globalPictureTimeString=globalPictureTimeElement.Value;
            }
            else
            {
                globalPictureTimeString=globalPictureTimeElement.Value;
                useGlobalPictureTime=true;
            }
            // hotspotButton transparency
            XElement disableTransparencyElement=tourSettings.Element("disableTransparencyOfHotspotButtons");
            if(disableTransparencyElement!=null)
            {
                bool disableTransparency=false;
                // An unparsable value leaves the flag false, which gives the 0.7 alpha. If the
                // element is absent, `maxAlphaOfHotspots` keeps whatever value it had.
                Boolean.TryParse(disableTransparencyElement.Value, out disableTransparency);
                if(disableTransparency)
                {
                    maxAlphaOfHotspots=1f;
                }
                else
                {
                    maxAlphaOfHotspots=0.7f;
                }
            }
            // slideshowButton transparency
            XElement disableTransparencySlideshowElement=tourSettings.Element("disableTransparencyOfSlideshowButtons");
            if(disableTransparencySlideshowElement!=null)
            {
                bool disableTransparencySlideshow=false;
                Boolean.TryParse(disableTransparencySlideshowElement.Value,out disableTransparencySlideshow);
                if(disableTransparencySlideshow)
                {
                    maxAlphaOfSlideshowSpots=1f;
                }
                else
                {
                    maxAlphaOfSlideshowSpots=0.7f;
                }
            }
            // slideshow Headline Text
            if(tourSettings.Element("hideAllSlideshowTexts")!=null)
            {
                // `Boolean.Parse` accepts only true/false (any case, surrounding spaces allowed)
                // and throws on anything else. The rest of the load is then aborted.
                hideAllSlideshowTexts=Boolean.Parse(tourSettings.Element("hideAllSlideshowTexts").Value);
            }
            else
            {
                hideAllSlideshowTexts=false;
            }
            // hotspot Headline Text
            if(tourSettings.Element("hideAllHotspotTexts")!=null)
            {
                hideAllHotspotsTexts=Boolean.Parse(tourSettings.Element("hideAllHotspotTexts").Value);
            }
            else
            {
                hideAllHotspotsTexts=false;
            }
            // A missing element, or text that TryParse rejects, both end as true. The TryParse
            // failure writes false into the field first, and the next line overwrites it.
            if(tourSettings.Element("preload3DModels")==null || !Boolean.TryParse(tourSettings.Element("preload3DModels").Value, out load3DModelsAtStart))
            {
                load3DModelsAtStart=true;
            }
            // Custom Crosshair/Laserpointer Size
            if(tourSettings.Element("crosshairSize")!=null)
            {
                // The invariant culture makes "1.5" parse with a dot on any device locale. Without
                // the element, the size keeps its previous value.
                crosshairSize=float.Parse(tourSettings.Element("crosshairSize").Value, CultureInfo.InvariantCulture);
            }
            if(tourSettings.Element("laserpointerSize")!=null)
            {
                laserpointerSize=float.Parse(tourSettings.Element("laserpointerSize").Value, CultureInfo.InvariantCulture);
            }
            // A new settings object is created on every load, so `saveAllValues` keeps the class
            // default unless the child element is present.
            clSettings=new CustomLogicSettings();
            XElement customLogicElement = tourSettings.Element("customLogicSettings");
            if(customLogicElement!=null && customLogicElement.Element("saveAllValues")!=null)
            {
                clSettings.saveAllValues=Boolean.Parse(customLogicElement.Element("saveAllValues").Value);
            }

            //set automatic panorama change preferences
            XElement automaticPanoChange=tourSettings.Element("automaticPanoChange");
            if(automaticPanoChange!=null)
            {
                // Once the element exists, both `enabled` and `panoTime` are required. A missing
                // attribute throws a NullReferenceException.
                changeAutoPano=Boolean.Parse(automaticPanoChange.Attribute("enabled").Value);
                panoTime=float.Parse(automaticPanoChange.Attribute("panoTime").Value, CultureInfo.InvariantCulture);
            }

            // set the textback alpha value
            XElement textBackgroundElement=tourSettings.Element("textBackgroundAlpha");
            if(textBackgroundElement!=null)
            {
                textBackgroundAlpha=float.Parse(textBackgroundElement.Value, CultureInfo.InvariantCulture);
            }
            else
            {
                textBackgroundAlpha=0.6f;
            }

            // set background music
            XElement backgroundMusicNode=tourSettings.Element("globalBackgroundSound");
            if(backgroundMusicNode!=null)
            {
                // Volume is read on the same invariant scale as the other numbers. Looping is
                // forced on, and `LoadSound` runs only after path, volume and loop are set.
                backgroundSound.path=backgroundMusicNode.Attribute("url").Value;
                backgroundSound.volumeScale=float.Parse(backgroundMusicNode.Attribute("volume").Value, CultureInfo.InvariantCulture);
                backgroundSound.loop=true;
                backgroundSound.LoadSound();
            }
            XElement customUI=tourSettings.Element("customUI");
            if(customUI!=null)
            {
                XElement customColors=customUI.Element("customColors");
                // When `customUI` exists, both the `customColors` and `customTextures` children
                // with an `active` attribute are required.
                useCustomColors =Boolean.Parse(customColors.Attribute("active").Value);
                XElement customTextures=customUI.Element("customTextures");
                useCustomTextures = Boolean.Parse(customTextures.Attribute("active").Value);
            }
            //set the start panorama
            XElement startLocationElement=tourSettings.Element("startPanoramaId");
            if(startLocationElement!=null)
            {
                startPanoramaId=startLocationElement.Value;
            }
            else
            {
                // With no configured start panorama, the id "1_1" is used.
                startPanoramaId="1_1";
            }

            //specificLocationButtonSettings
            XElement specificLocationElement=tourSettings.Element("SpecificLocationButton");
            if(specificLocationElement!=null)
            {
                showLoadSpecificLocationButton=Boolean.Parse(specificLocationElement.Attribute("enabled").Value);
                XAttribute rAtt=specificLocationElement.Attribute("r");
                XAttribute gAtt=specificLocationElement.Attribute("g");
                XAttribute bAtt=specificLocationElement.Attribute("b");
                // Only `r` is checked. When it is present, `g` and `b` must be present too, and
                // each channel is given on a 0–255 scale. For example, r=255 gives 1.0.
                if(rAtt==null)
                {
                    loadSpecificPanoBtnColor=new Color(87f/255f, 197f/255f, 161f/255f);
                }
                else
                {
                    loadSpecificPanoBtnColor=new Color(float.Parse(rAtt.Value, CultureInfo.InvariantCulture)/255f,float.Parse(gAtt.Value, CultureInfo.InvariantCulture)/255f,float.Parse(bAtt.Value, CultureInfo.InvariantCulture)/255f);
                }
                // The target id is the element's text, not an attribute. The else branch leaves
                // `specificLocationID` untouched.
                specificLocationID=specificLocationElement.Value;
            }
            else
            {
                loadSpecificPanoBtnColor = new Color(87f / 255f, 197f / 255f, 161f / 255f);
                showLoadSpecificLocationButton=false;
            }

			//load inactivity reset settings

			XElement inactivityResetNode = tourSettings.Element ("inactivityReset");
			if (inactivityResetNode != null) {
				// The `enabled` parse sits outside the try, so an invalid flag throws out of the
				// whole load. Only the threshold and location reads fall back.
				bool inactivityReset = Boolean.Parse (inactivityResetNode.Attribute ("enabled").Value);
				if (inactivityReset) {
					try {
						// If the threshold parses but `reset_location` is missing, the catch still
						// sets the time to -1. `inactivityResetLocation` keeps its earlier value.
						inactivityResetTime = float.Parse (inactivityResetNode.Attribute ("idle_threshold").Value, CultureInfo.InvariantCulture);
						inactivityResetLocation = inactivityResetNode.Attribute ("reset_location").Value;
                    } catch
                    {
                        Debug.LogError("InactivityReset - Tag in TourSettings Section contains invalid Data. Ignoring Values.");
                        inactivityResetTime=-1f;
                    }
                } else {
					// -1 is the value stored both for a disabled reset and for invalid data.
					// Without the element, both fields are left as they were.
					inactivityResetTime = -1;
				}
			}
            XElement automaticStartElement=tourSettings.Element("AutomaticStart");
            String automaticStartAttribute=string.Empty;
            if(automaticStartElement!=null)
            {
                automaticStartAttribute=automaticStartElement.Value;
                // Any non-empty value first resets the conference fields to the defaults. Then:
                // "start" hosts and registers online; "single" hosts offline with an empty
                // conference name; "join" sets `autoJoin` and clears hosting; any other text
                // clears `autoJoin`, hosting and online registration.
                if(automaticStartAttribute!=string.Empty)
                {
                    conferenceName=loadSetting("DefaultValues","DefaultConferenceName");
                    conferencePassword=defaultPassword;
                    conferenceIp=defaultHostIp;
                    conferenceUsername=defaultName;
                    if(automaticStartAttribute=="start" || automaticStartAttribute=="single")
                    {
                        automaticHostServer=true;
                        if(automaticStartAttribute=="start")
                        {
                            registerOnline=true;
                            automaticStartSingle=false;
                        }
                        else if(automaticStartAttribute=="single")
                        {
                            //start in single player mode
                            registerOnline=false;
                            automaticStartSingle=true;
                            conferenceName=string.Empty;
                        }
                    }
                    else if(automaticStartAttribute=="join")
                    {
                        // The join branch does not touch `registerOnline`, and the start and
                        // single branches do not touch `autoJoin`. Those fields keep their earlier
                        // values in those cases.
                        autoJoin=true;
                        automaticHostServer=false;
                    }
                    else
                    {
                        autoJoin=false;
                        automaticHostServer=false;
                        registerOnline=false;
                        automaticHostServer=false;
                    }              
                }
              // The warning is logged whenever the element exists, including when its text is
              // empty and nothing was changed.
              Debug.LogWarning("OVERWRITING SETTINGS AUTOMATICSTART: new value -> "+automaticStartAttribute);
            }
            XElement defaultLaserpointerElement=tourSettings.Element("DefaultLaserpointer");
            if(defaultLaserpointerElement!=null)
            {
                string defaultLaserpointer=defaultLaserpointerElement.Value;
                if(defaultLaserpointer==string.Empty)
                {
                    redDotAtStart=false;
                }
                else if(!Boolean.TryParse(defaultLaserpointer, out redDotAtStart) && defaultLaserpointer=="GuidedTour")
                {
                    showGuidedTourArrow = true;
                    redDotAtStart=true;
                }
                Debug.LogWarning("OVERWRITING SETTINGS DEFAULTLASERPOINTER: new value -> "+defaultLaserpointer);
            }
            XElement gestureOffsetElement=tourSettings.Element("GestureOffset");
            // `float.TryParse` assigns its out argument even on failure. Unparsable text sets
            // `gestureOffset` to 0 without a warning, while a missing element leaves it untouched.
            if (gestureOffsetElement != null && float.TryParse(gestureOffsetElement.Value, NumberStyles.Float, CultureInfo.InvariantCulture, out gestureOffset)) {
                Debug.LogWarning("OVERWRITING SETTINGS GESTURE OFFSET: new value -> " + gestureOffset);
            }          
            loadInfoNotes();
            // Save data has to be loaded here, before the gamification module, because that module
            // reads and fills the level and item save dictionaries.
            lanroLia_SaveData.Load();
            loadGamificationModule();
        }
    }

    /// <summary>
    /// Builds the item bar's level information and per-level item maps from the `gamification`
    /// section. Each item's state is merged with `lanroLia_SaveData`. This throws if `tourSettings`
    /// is missing, or if `gamification` exists without an `itemBar` child.
    /// </summary>
    public void loadGamificationModule()
    {
        XElement tourSettings=locationsDoc.Root.Element("tourSettings");
        XElement gamificationElement=tourSettings.Element("gamification");
        if(gamificationElement!=null)
        {
            XElement itemBarNode=gamificationElement.Element("itemBar");
            if(Boolean.Parse(itemBarNode.Attribute("active").Value))
            {
                Dictionary<string, Dictionary<int, lanroLia_ItemBar.Item>> itemsFromXML=new Dictionary<string,Dictionary<int, lanroLia_ItemBar.Item>>();
                IEnumerable<XElement> levelNodes=itemBarNode.Elements("level");
                // The level info map is rebuilt on every call. A repeated level `id` in the XML
                // makes the `Add` below throw.
                lanroLia_ItemBar.Instance.levelInfos=new Dictionary<string, lanroLia_ItemBar.LevelInfo>();
                foreach(XElement levelNode in levelNodes)
                {
                    List<lanroLia_ItemBar.Item> items=new List<lanroLia_ItemBar.Item>();
                    IEnumerable<XElement> itemNodes=levelNode.Elements("item");

                    //level info
                    lanroLia_ItemBar.LevelInfo levelInfo=new lanroLia_ItemBar.LevelInfo();
                    // The level `time` must be an integer string. For example, "300" fits, while
                    // "300.5" throws.
                    levelInfo.time=Int32.Parse(levelNode.Attribute("time").Value);
                    levelInfo.allCustomEvents=loadCustomEventsIfTheyExist(levelNode);
                    //add to level info to level dictionary
                    lanroLia_ItemBar.Instance.levelInfos.Add(levelNode.Attribute("id").Value, levelInfo);
                    //if no save data about level time is found, make new save data with full time
                    if(!lanroLia_SaveData.levelSaveData.ContainsKey(levelNode.Attribute("id").Value))
                    {
                        lanroLia_ItemBar.LevelSaveData levelSaveData=new lanroLia_ItemBar.LevelSaveData();
                        levelSaveData.timeLeft=levelInfo.time;
                        levelSaveData.status=lanroLia_ItemBar.LevelStatus.running;
                        lanroLia_SaveData.levelSaveData.Add(levelNode.Attribute("id").Value, levelSaveData);
                    }

                    foreach(XElement itemNode in itemNodes)
                    {
                        Debug.Log("Found item");
                        lanroLia_ItemBar.Item newItem=new lanroLia_ItemBar.Item();
                        newItem.slot=Int32.Parse(itemNode.Attribute("slot").Value);
                        newItem.allCustomEvents=loadCustomEventsIfTheyExist(itemNode);
                        // An item with `customIcon` needs no other icon attributes. Otherwise
                        // `iconDefault`, `iconFound` and `iconTimeOver` are all required, and the
                        // item starts as not found.
                        if(itemNode.Attribute("customIcon")!=null)
                        {
                            newItem.status=lanroLia_ItemBar.ItemStatus.customIcon;
                            newItem.customIconName=itemNode.Attribute("customIcon").Value;
                        }
                        else
                        {
                            newItem.iconDefault=itemNode.Attribute("iconDefault").Value;
                            newItem.iconFound=itemNode.Attribute("iconFound").Value;
                            newItem.iconTimeOver=itemNode.Attribute("iconTimeOver").Value;
                            newItem.status=lanroLia_ItemBar.ItemStatus.notFound;
                        }

                        // Check save data if item state should be restored
                        if (!lanroLia_SaveData.itemsSaveData.ContainsKey(levelNode.Attribute("id").Value)) {
                            lanroLia_SaveData.itemsSaveData.Add(levelNode.Attribute("id").Value, new Dictionary<int, lanroLia_ItemBar.ItemSaveData>());
                        }
                        // if no save data is present for item, create some
                        lanroLia_ItemBar.ItemSaveData itemSaveData;
                        // An item slot seen for the first time gets save data seeded from the XML
                        // status and icon name, and the save file is written once per such new
                        // item.
                        if(!lanroLia_SaveData.itemsSaveData[levelNode.Attribute("id").Value].ContainsKey(newItem.slot))
                        {
                            itemSaveData=new lanroLia_ItemBar.ItemSaveData();
                            itemSaveData.status=newItem.status;
                            itemSaveData.customIconName=newItem.customIconName;
                            lanroLia_SaveData.itemsSaveData[levelNode.Attribute("id").Value].Add(newItem.slot, itemSaveData);
                            lanroLia_SaveData.Save();
                        }
                        else   // if save data is available use it
                        {
                            Debug.Log("Item from save data: Level: " + levelNode.Attribute("id").Value + " slot: "+ newItem.slot + " status " + lanroLia_SaveData.itemsSaveData[levelNode.Attribute("id").Value][newItem.slot].status);
                            itemSaveData=lanroLia_SaveData.itemsSaveData[levelNode.Attribute("id").Value][newItem.slot];
                        }
                        // Status and custom icon name always come from the save data, so a saved
                        // found item stays found even if the XML changes. The default, found and
                        // time-over icon names always come from the XML.
                        newItem.status=itemSaveData.status;
                        newItem.customIconName=itemSaveData.customIconName;
                        items.Add(newItem);
                    }
                    // The per-level map is rebuilt from the collected list. Two items with the
                    // same `slot` in one level make the `Add` throw.
                    itemsFromXML[levelNode.Attribute("id").Value]=new Dictionary<int, lanroLia_ItemBar.Item>();
                    foreach(lanroLia_ItemBar.Item item in items)
                    {
                        itemsFromXML[levelNode.Attribute("id").Value].Add(item.slot, item);
                    }
                }
                // The item bar's map is replaced only after every level has been read, and only
                // when the item bar is active.
                lanroLia_ItemBar.Instance.itemsFromXML = itemsFromXML;
            }
        }
    }
    //==========COLOR SETTINGS=============
    public void addCustomColorAttribute(lanroLia_CustomColorChanger customColorChanger)
    {
        XElement tourSettings=locationsDoc.Root.Element("tourSettings");
        XElement customUI=tourSettings.Element("customUI");
        if(customUI!=null)
        {
            XElement customColorsNode=customUI.Element("customColors");
            IEnumerable<XElement> colorNodes=customColorsNode.Elements("colorEntry");
            bool alreadyExists=false;
            foreach(XElement colorNode in colorNodes)
            {
                string name=colorNode.Attribute("name").Value;
                if(name==customColorChanger.textureName)
                {
                    alreadyExists=true;
                    break;
                }
            }
            if(!alreadyExists)
            {
                XElement colorEntry=new XElement("colorEntry");
                XAttribute name=new XAttribute("name", customColorChanger.textureName);
                Color color = customColorChanger.getColor();
                // A fully transparent color is stored as opaque. Channels are written on a 0–255
                // scale, so 0.5 becomes "127.5", and alpha 0 becomes 255.
                if(color.a==0f)
                {
                    color.a=1f;
                }
                XAttribute r=new XAttribute("r",color.r*255f);
                XAttribute g=new XAttribute("g",color.g*255f);
                XAttribute b=new XAttribute("b",color.b*255f);
                XAttribute a=new XAttribute("a",color.a*255f);
                colorEntry.Add(name);
                colorEntry.Add(r);
                colorEntry.Add(g);
                colorEntry.Add(b);
                // The alpha attribute is written only for changers that use alpha, and
                // `getCustomColor` reads it under the same condition.
                if(customColorChanger.useAlpha)
                {
                    colorEntry.Add(a);
                }
                customColorsNode.Add(colorEntry);
                saveTour();
            }
        }
    }
    /// <summary>
    /// Returns the stored color for the changer's texture name, with each channel divided back down
    /// from 0–255. For example, r "127.5" gives 0.5. When `customUI` is missing or no entry
    /// matches, the result is the all-zero default `Color`.
    /// </summary>
    public Color getCustomColor(lanroLia_CustomColorChanger colorChanger)
    {
        XElement tourSettings=locationsDoc.Root.Element("tourSettings");
        XElement customUI=tourSettings.Element("customUI");
        Color c=new Color();
        if(customUI!=null)
        {
            XElement customColorsNode=customUI.Element("customColors");
            IEnumerable<XElement> colorNodes=customColorsNode.Elements("colorEntry");
            foreach(XElement colorNode in colorNodes)
            {
                string name=colorNode.Attribute("name").Value;
                if(name==colorChanger.textureName)
                {
                    float r=float.Parse(colorNode.Attribute("r").Value, CultureInfo.InvariantCulture)/255;
                    float g=float.Parse(colorNode.Attribute("g").Value, CultureInfo.InvariantCulture)/255;
                    float b=float.Parse(colorNode.Attribute("b").Value, CultureInfo.InvariantCulture)/255;
                    float a=1f;
                    if(colorChanger.useAlpha)
                    {
                        // A changer that uses alpha needs an `a` attribute on its entry. Otherwise
                        // alpha stays 1.
                        a=float.Parse(colorNode.Attribute("a").Value, CultureInfo.InvariantCulture)/255;
                    }
                    c=new Color(r,g,b,a);
                    break;
                }
            }
        }
        return c;
    }

    /// <summary>
    /// Maps each location id to its title. `Dictionary.Add` throws on a repeated id, and also on a
    /// second call if `allIDSAndTitles` was not cleared in between. Each location needs a `title`
    /// attribute.
    /// </summary>
    private void collectAllIDSAndTitles()
    {
        IEnumerable<XElement> locationsDocNodes=locationsDoc.Root.Elements("location");
        foreach(XElement locNode in locationsDocNodes)
        {
            allIDSAndTitles.Add(locNode.Attribute("id").Value, locNode.Attribute("title").Value);
        }
    }

    /// <summary>
    /// Builds the category tree. First it maps each location id to its `category` path, or to an
    /// empty string when the attribute is missing. Then it passes each split path with its id to
    /// `generateDictionary`.
    /// </summary>
    private void orderAllCategoryEntries()
    {
        Dictionary<string, string> allIDSAndCategories;
        allIDSAndCategories=new Dictionary<string, string>();
        IEnumerable<XElement> locationsDocNodes=locationsDoc.Root.Elements("location");
        foreach(XElement locNode in locationsDocNodes)
        {
            XAttribute categoryAttribute=locNode.Attribute("category");
            if(categoryAttribute!=null)
            {
                allIDSAndCategories.Add(locNode.Attribute("id").Value, categoryAttribute.Value);
            }
            else 
            {
                allIDSAndCategories.Add(locNode.Attribute("id").Value, string.Empty);
            }
        }

        string[] rootElement=new string[0];
        // An empty path is added before any location path, as the entry for the top level.
        allCategoryPaths.Add(rootElement);
        foreach(KeyValuePair<string,string> idAndCat in allIDSAndCategories)
        {
            // "Tours/Outdoor" splits into ["Tours","Outdoor"]. An empty category splits into a
            // single empty string, not into an empty array.
            string[] splittedCategories=idAndCat.Value.Split('/');
            generateDictionary(splittedCategories, idAndCat.Key);
        }
        // This runs once, after every location has been passed to `generateDictionary`.
        createAllRuntimeIDDictonary();
    }
        /// <summary>
        /// The static key is set first, so it stays in memory even when writing to the settings
        /// store fails.
        /// </summary>
        public void SetServerKey(string serverKey)
    {
        lanroLia_XML.serverKey=serverKey;
        setSettingsNode("Parameters","ServerKey", serverKey);
    }
    /// <summary>
    /// Saves the settings store only when `updateSetting` reports success, and returns that result.
    /// </summary>
    public bool setSettingsNode(string category, string name, string value)
    {
        bool success=false;
        if(updateSetting(category, name, value))
        {
            success=true;
            saveSettings();
        }
        return success;
    }
}
