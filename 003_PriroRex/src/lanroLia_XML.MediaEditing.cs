/*
 * Edits the tour held in the in-memory XDocument locationsDoc and writes it back to media.xml
 * under setPath. Most public setters find a location by its id attribute, rewriting short numeric
 * ids to the "1_N" form. They then pick a hotspot by its index among that location's hotspot
 * children in document order, change or add attributes and elements, and call saveTour, usually
 * only when a value really changed. saveTour runs spotIDChecker and orderMediaXML before writing,
 * so every save also moves the top-level sections into a fixed order. Category helpers build and
 * search a nested Dictionary tree and the allCategoryPaths list, and CopyLocationDirectories moves
 * numbered location folders into another directory under new numbers.
 */
using PriroRex;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml.Linq;
using UnityEngine;

public partial class lanroLia_XML : MonoBehaviour
{
    /// <summary>
    /// Clears the three autostart flags (join, host server, single start); nothing in this method
    /// turns them back on.
    /// </summary>
    public void TempoarilyDisableAutostarts()
    {
        autoJoin = false;
        automaticHostServer = false;
        automaticStartSingle = false;
    }

    /// <summary>
    /// This function saves the current state of the in-memory XML into a xml file (media.xml)
    /// </summary>
    private void saveTour()
    {
        // spotIDChecker runs first and orderMediaXML second, so whatever they change in
        // locationsDoc is part of the written file.
        spotIDChecker();
        orderMediaXML();
        // XElement.ToString writes the root indented but without an XML declaration, and
        // WriteAllText replaces any existing media.xml in setPath.
        System.IO.File.WriteAllText(setPath + "/media.xml", locationsDoc.Root.ToString());
    }


    /// <summary>
    /// This function orders the current in-memory XML file
    /// </summary>
    private void orderMediaXML()
    {
        // Order the main tags (icons, tourSettings, TourGeneratorDefaultValues, id2list, location(s))
        XElement tourGeneratorDefaultValues = locationsDoc.Root.Element("TourGeneratorDefaultValues");
        XElement tourSettings = locationsDoc.Root.Element("tourSettings");
        XElement icons = locationsDoc.Root.Element("icons");
        XElement id2list = locationsDoc.Root.Element("id2list");

        // Both of the next two blocks use AddFirst, so the one added last ends up first. The
        // resulting root order is tourSettings, icons, the remaining children such as the location
        // elements, then TourGeneratorDefaultValues and id2list. Absent sections are skipped.
        if (icons != null)
        {
            // Remove detaches the element before it is re-added, so it is moved; adding an element
            // that still has a parent would put a copy in the root instead.
            icons.Remove();
            locationsDoc.Root.AddFirst(icons);
        }
        if (tourSettings != null)
        {
            tourSettings.Remove();
            locationsDoc.Root.AddFirst(tourSettings);
        }
        if (tourGeneratorDefaultValues != null)
        {
            tourGeneratorDefaultValues.Remove();
            // LastNode is read after the Remove above, so this appends at the very end; it needs
            // the root to still hold at least one node, otherwise LastNode is null.
            locationsDoc.Root.LastNode.AddAfterSelf(tourGeneratorDefaultValues);
        }
        if (id2list != null)
        {
            id2list.Remove();
            locationsDoc.Root.LastNode.AddAfterSelf(id2list);
        }
    }

    /// <summary>
    /// Function returns a string with the target id, this is usefull for the camera as it moves via the thumbnailcaroussel
    /// </summary>
    /// <param name="id">This is the current location id</param>
    /// <param name="offset">The relative value to the id that indicates if you want the next or the previous id</param>
    /// <returns>The other id</returns>
    private string getOtherId(string id, int offset)
    {
        string[] idList = getIdList();
        int currIndex = getCurrentIndex(id);
        // Example with ids [a, b, c]: id b with offset 1 gives c, offset -1 gives a, and offset 2
        // reaches index 3, which gives "-1". An id missing from the list is treated as index 0
        // through getCurrentIndex.
        if (currIndex + offset < idList.Length)
        {
            if (currIndex + offset >= 0)
            {
                return idList[currIndex + offset];
            } else
            {
                return "-1";
            }
        } else
        {
            return "-1";
        }
    }

    /// <summary>
    /// Function to get the element in the current id list from a specific id
    /// </summary>
    /// <param name="id">The id you want to have the element from</param>
    /// <returns>Int which can be used to access the element</returns>
    private int getCurrentIndex(string id)
    {
        // Linear search with ordinal string equality. A missing id returns 0, which cannot be told
        // apart from a match at the first position.
        string[] idList = getIdList();
        for (int i = 0; i < idList.Length; i++)
        {
            if (idList[i] == id)
            {
                return i;
            }
        }
        return 0;
    }

    /// <summary>
    /// Get the default value of a specific property in the model
    /// </summary>
    /// <param name="type">The model you want the value from</param>
    /// <param name="scale">Is it the scale that you want or the distance</param>
    /// <returns>String of the value</returns>
    private string getDefaultValue(String type, bool scale)
    {
        // Reads TourGeneratorDefaultValues/{type}/DefaultScale or DefaultDistance. A missing
        // section, type element or value element throws NullReferenceException. The callers in
        // this file ask for the types POI, POITwoRows and location.
        XElement tourGeneratorDefaultValues = locationsDoc.Root.Element("TourGeneratorDefaultValues");
        XElement typeElement = tourGeneratorDefaultValues.Element(type);
        return typeElement.Element((scale ? "DefaultScale" : "DefaultDistance")).Value;
    }

    /// <summary>
    /// Check if it has any appearences in the primitiv way 
    /// (XML)
    /// </summary>
    private bool LoactionHasLocationHotspots(XElement root, string id)
    {
        // A location counts as linked when any of its hotspot children holds a nested location
        // element; hotspots without one, such as POI or sound hotspots, are ignored. An unknown id
        // gives false.
        XElement location = root.GetElementByAttributeValue("location", "id", id);
        if(location != null)
        {
            foreach (XElement hotspot in location.Elements("hotspot"))
            {
                if(hotspot.Element("location") != null)
                {
                    return true;
                }
            }
        }
        return false;
    }

    private string getNextId(XDocument tourSetup, string id, int offset)
    {
        // Walks the location elements of the document passed in, not locationsDoc, in document
        // order. The sequence is queried again on every access.
        for (int i = 0; i < tourSetup.Root.Elements("location").Count(); i++)
        {
            string locationID = tourSetup.Root.Elements("location").ElementAt(i).Attribute("id").Value;
            //If this is the id given from the method is the same as the "next" id in this case the one giong throug the loop we get the location title
            if (locationID == id)
            {
                try
                {
                    // ElementAt throws ArgumentOutOfRangeException for a negative index or one
                    // past the end. The catch below turns offsets beyond either end into "-1", for
                    // example offset -1 on the first location.
                    if (tourSetup.Root.Elements("location").ElementAt(i + offset) != null)
                    {
                        return tourSetup.Root.Elements("location").ElementAt(i + offset).Attribute("id").Value;
                    } else
                    {
                        return "-1";
                    }
                } catch (ArgumentOutOfRangeException e)
                {
                    return "-1";
                }
            }
        }
        // Reached when the id occurs in no location.
        return "-1";
    }

    /// <summary>
    ///  Gets the hotspot from one location to a specific goal id
    ///  This method is used from the UI when we need to chnage the visibility type of the location hotspot
    /// </summary>
    /// <returns>XElement of the hotspot with the two ids</returns>
    private XElement getHotspotElementByTwoIds(string locationId, string goalId)
    {
        // Returns the first hotspot, in document order, of the location with locationId whose
        // nested location element has the id goalId. Returns null when no such location or hotspot
        // exists. Hotspots without a nested location are skipped.
        XElement currentHotspot = null;
        IEnumerable<XElement> locations = locationsDoc.Root.Elements("location");

        foreach (XElement location in locations)
        {
            if (locationId == location.Attribute("id").Value)
            {

                IEnumerable<XElement> hotspots = location.Elements("hotspot").InDocumentOrder();
                foreach (XElement hotspotCurrent in hotspots)
                {
                    XElement locationFromInside = hotspotCurrent.Element("location");
                    if (locationFromInside != null)
                    {
                        // Every nested location element must carry an id attribute, or this
                        // comparison throws.
                        if (locationFromInside.Attribute("id").Value == goalId)
                        {
                            return hotspotCurrent;
                        }
                    }
                }
            }
        }
        return currentHotspot;
    }

    /// <summary>
    /// Returns the visibility attribute of the given element itself, or null when the element is
    /// null or has no such attribute.
    /// </summary>
    private XAttribute getVisiblityAttributeOfHotspot(XElement location)
    {
        if (location != null)
        {
            XAttribute visibleProperty = location.Attribute("visibility");
            if (visibleProperty != null)
            {
                return visibleProperty;
            }
        }
        return null;
    }

    /// <summary>
    /// Get all hotspots in this tour that lead to a specific location
    /// </summary>
    /// <returns>List of hotspots as XElements</returns>
    private List<XElement> getAllHotspotsThatLeadTo(string locationId)
    {
        // Collects hotspots from every location, the target itself included, whose nested location
        // element has exactly the given id. The comparison is ordinal, so "5" and "1_5" are
        // different targets here.
        List<XElement> possibleHotSpots = new List<XElement>();

        IEnumerable<XElement> locations = locationsDoc.Root.Elements("location");
        foreach (XElement location in locations)
        {
            string myId = location.Attribute("id").Value;
            if (myId.Length < 3)
            {
                myId = "1_" + int.Parse(myId);
            }
            IEnumerable<XElement> hotspots = location.Elements("hotspot").InDocumentOrder();
            foreach (XElement hotspotCurrent in hotspots)
            {
                XElement locationFromInside = hotspotCurrent.Element("location");
                if (locationFromInside != null)
                {
                    string locationId2 = locationFromInside.Attribute("id").Value;
                    if (locationId2.Equals(locationId))
                    {
                        possibleHotSpots.Add(hotspotCurrent);
                    }
                }
            }
        }
        return possibleHotSpots;
    }

    /// <summary>
    /// Puts the separator before every entry, so the result starts with it: ["a","b"] with "/"
    /// gives "/a/b". An empty array gives an empty string.
    /// </summary>
    private string createStringOfArry(string[] stringArray, string seperator)
    {
        string allCategoryPathsAsString = string.Empty;
        foreach (string s in stringArray)
        {
            allCategoryPathsAsString += seperator + s;
        }
        return allCategoryPathsAsString;
    }

    private List<XElement> getElementsOfLocationsWithContainsACategoryName(string categoryName)
    {
        List<XElement> foundLocations = new List<XElement>();

        IEnumerable<XElement> locations = locationsDoc.Root.Elements("location");
        Debug.Log("Categorypath:  " + categoryName);

        foreach (XElement location in locations)
        {
            // Substring match on the category attribute: searching "cat" also returns locations in
            // "cat1/x" or "mycat". Locations without a category attribute are skipped.
            if ((location.Attribute("category") != null) && location.Attribute("category").Value.Contains(categoryName))
            {
                foundLocations.Add(location);
            }
        }
        return foundLocations;
    }

    /// <summary>
    /// Joins the segments with "/" and strips the trailing one, so ["a","b"] becomes "a/b/" and
    /// then "a/b". The array needs at least one entry; an empty one makes Remove get index -1 and
    /// throw ArgumentOutOfRangeException.
    /// </summary>
    private string GetSpecificCategoryPathAsOneString(string[] CurrentCategoryPath)
    {
        string wholeString = string.Empty;
        foreach (var item in CurrentCategoryPath)
        {
            wholeString += item + "/";
        }
        wholeString = wholeString.Remove(wholeString.Length - 1, 1);
        return wholeString;
    }

    /// <summary>
    /// Gets the element from the XML with a specific category
    /// </summary>
    private XElement getElementOfLocationWithSpecificCategoryPath(string categoryPath)
    {
        XElement findLocations = null;

        // First pass: exact match of the category attribute against the whole path, taking the
        // first hit in document order.
        IEnumerable<XElement> locations = locationsDoc.Root.Elements("location");
        Debug.Log("Categorypath:  " + categoryPath);

        foreach (XElement location in locations)
        {
            if ((location.Attribute("category") != null) && location.Attribute("category").Value == categoryPath)
            {
                findLocations = location;
                break;
            }
        }
        // Fallback when no location sits directly in this category. It takes the first entry in
        // allCategoryPaths that starts with the same segments and uses the location filed under
        // that deeper path. Example: "a" has no direct location but allCategoryPaths holds
        // ["a","b"], so the location with category "a/b" is returned.
        if (findLocations == null)
        {
            string thumbnailGoalPath = string.Empty;
            string[] myCategoryArray = categoryPath.Split('/');
            Debug.Log("Location is null so we need to look at next depth: " + myCategoryArray[0]);
            foreach (string[] array in allCategoryPaths)
            {
                bool findNextLocation = true;
                Debug.Log("Seize of current: " + array.Length + " myself: " + myCategoryArray.Length);
                // Shorter stored paths cannot extend this one, and the length check also keeps
                // array[i] in range in the loop below.
                if (array.Length >= myCategoryArray.Length)
                {
                    //This for loop ensures that it is the correct way we are moving
                    for (int i = 0; i < myCategoryArray.Length; i++)
                    {
                        Debug.Log("MyCategoryPath: " + myCategoryArray[i] + " Should be equel to " + array[i]);
                        if (myCategoryArray[i] != array[i])
                        {
                            findNextLocation = false;
                            break;
                        }
                    }
                    if (findNextLocation)
                    {
                        thumbnailGoalPath = GetSpecificCategoryPathAsOneString(array);
                        break;
                    }
                }
            }

            // Second pass uses the derived deeper path. The result stays null when no location
            // matches it either.
            foreach (XElement location in locations)
            {
                if ((location.Attribute("category") != null) && location.Attribute("category").Value == thumbnailGoalPath)
                {
                    findLocations = location;
                    break;
                }
            }
        }

        return findLocations;
    }

    /// <summary>
    /// This method returns the category path that we are currently standing in
    /// In example, if we are in cat/cat1 it will return cat
    /// </summary>
    private string getCategoryPathBeforePath(string oldCategoryPath)
    {
        // Drops the last segment: "cat/cat1/cat2" gives "cat/cat1". A path with a single segment
        // gives an empty string.
        string pathBeforeMyOwn = string.Empty;
        string[] categorys = oldCategoryPath.Split('/');
        if (categorys.Length <= 1)
        {
            return pathBeforeMyOwn;
        }
        int i = 0;
        foreach (string cat in categorys)
        {
            // Only the first Length-1 segments are appended. i advances only inside this branch,
            // which is enough because the last segment is simply skipped.
            if (i < categorys.Length - 1)
            {
                if (i == 0)
                {
                    pathBeforeMyOwn = cat;
                }
                else
                {
                    pathBeforeMyOwn += "/" + cat;
                }
                i++;
            }
        }
        return pathBeforeMyOwn;
    }

    /// <summary>
    /// This method creates a nested tree structure of Dictionary objects
    /// This is used for COMPO and the map
    /// </summary>
    private void generateDictionary(string[] path, string locationID)
    {
        // Walks and extends the nested tree rooted at allOrderedCategoryEntries. Each non-empty
        // path segment is a Dictionary level, and the location id becomes a leaf key with a null
        // value. Example: path ["a","b"] and id "1_3" give root["a"]["b"]["1_3"] = null.
        Dictionary<string, object> dic = allOrderedCategoryEntries;
        for (int i = 0; i < path.Length; i++)
        {
            // Empty segments, such as those from splitting a path with a leading or doubled "/",
            // are skipped, so ["", "a"] files the location under "a".
            if (path[i] != String.Empty)
            {
                // Check if the entry already exists
                if (!dic.ContainsKey(path[i]))
                {
                    Dictionary<string, object> newDic = new Dictionary<string, object>();
                    // The path array is recorded when a new level is created. This is the list
                    // that the fallback search in getElementOfLocationWithSpecificCategoryPath
                    // scans.
                    allCategoryPaths.Add(path);
                    dic.Add(path[i], newDic);
                    dic = newDic;
                }
                else
                {
                    // Contains compares string arrays by reference, so this skips only the very
                    // same array instance, not another array with equal segments.
                    if (!allCategoryPaths.Contains(path))
                    {
                        allCategoryPaths.Add(path);
                    }
                    dic = (Dictionary<string, object>)dic[path[i]];
                }
            }
        }

        // Adding the location to the end of the node
        dic.Add(locationID, null);
    }

    private Dictionary<string, object> getCategoryDictionary(String[] path)
    {
        // Descends through existing levels only, so any segment that is not a key throws
        // KeyNotFoundException. Unlike generateDictionary, empty segments are not skipped, and an
        // empty path returns the root.
        Dictionary<string, object> dic = getAllOrderedCategoryEntries();
        for (int i = 0; i < path.Length; i++)
        {
            dic = (Dictionary<string, object>)dic[path[i]];
        }

        return dic;
    }

    private void CopyLocationDirectories(string source, string target)
    {
        // Moves numbered location folders from source into target. They are renumbered after the
        // highest number already in target so the names do not collide.
        int currentHighestNr = 0;
        string[] targetDirectories = Directory.GetDirectories(target, "*_*");
        targetDirectories = PriroRex.MiteTraTourGenerator.Instance.SortLocationIdArray(targetDirectories);

        // Matches names of the form digits_digits, such as 1_12. Companion folders ending in "S",
        // such as 1_12S, pass the "*_*" listing filter but are rejected here.
        Regex nrPattern = new Regex("^([0-9])+_([0-9])+$");

        foreach (string dir3 in targetDirectories)
        {
            string folder = Path.GetFileName(dir3);

            if (nrPattern.IsMatch(folder))
            {
                string number = folder.Split('_')[1];
                int num = int.Parse(number);
                if (currentHighestNr < num)
                {
                    currentHighestNr = num;
                }
            }
        }

        // Example: target holds 1_3 and 1_7, so numbering starts at 8. Source folders 1_1 and 1_2,
        // if SortLocationIdArray returns them in that order, become 1_8 and 1_9; the part before
        // the underscore is kept. An empty target starts at 1.
        currentHighestNr++;
        int otherNumbers = currentHighestNr;

        string[] sourceDirectories = Directory.GetDirectories(source, "*_*");
        sourceDirectories = PriroRex.MiteTraTourGenerator.Instance.SortLocationIdArray(sourceDirectories);
        var targetDirs = new DirectoryInfo(target);

        foreach (string dir2 in sourceDirectories)
        {
            string folder = Path.GetFileName(dir2);

            if (nrPattern.IsMatch(folder))
            {
                string folderName = folder.Split('_')[0] + "_" + otherNumbers;

                // Each folder is copied and then deleted from source. A folder with the same name
                // plus "S" goes along under the new name plus "S".
                CopyFilesRecursively(new DirectoryInfo(dir2), targetDirs.CreateSubdirectory(folderName));
                Directory.Delete(dir2, true);
                if(Directory.Exists(dir2 + "S"))
                {
                    CopyFilesRecursively(new DirectoryInfo(dir2 + "S"), targetDirs.CreateSubdirectory(folderName + "S"));
                    Directory.Delete(dir2 + "S", true);
                }

                otherNumbers++;
            }
        }
    }

    public void createCategoryWithLocation(string category, string id)
    {
        IEnumerable<XElement> locations = locationsDoc.Root.Elements("location");
        // Sets the category of every location with this id. The location must already have a
        // category attribute, otherwise this throws. The tour is saved once after the loop, and
        // resetLocationList runs after that.
        foreach (XElement location in locations)
        {
            if (location.Attribute("id").Value == id)
            {
                location.Attribute("category").Value = category;
            }
        }
        saveTour();
        resetLocationList();
    }

    public void addPOI(string locationId, string headline, string subheadline, string panNew, string tiltNew)
    {
        IEnumerable<XElement> locations = locationsDoc.Root.Elements("location");

        foreach (XElement location in locations)
        {
            string myId = location.Attribute("id").Value;
            // Ids under three characters are treated as plain numbers and rewritten to the "1_N"
            // form on both sides, so "5", "05" and "1_5" all match. A short id that is not a
            // number makes int.Parse throw FormatException.
            if (myId.Length < 3)
            {
                myId = "1_" + int.Parse(myId);
            }
            if (locationId.Length < 3)
            {
                locationId = "1_" + int.Parse(locationId);
            }
            string locationIdToFind = myId;
            // Every location needs a title attribute here, because it is read for the log before
            // the id comparison.
            string title = location.Attribute("title").Value;
            Debug.Log("Location: " + locationIdToFind + " " + title);

            //If title is the one we need
            if (locationIdToFind.Equals(locationId))
            {
                // Add it
                XElement myXElement = new XElement("hotspot");
                XAttribute panAttribute = new XAttribute("pan", panNew);
                XAttribute tiltAttribute = new XAttribute("tilt", tiltNew);

                XAttribute textAttribute = new XAttribute("text", string.Empty);
                XAttribute iconAttribute = new XAttribute("icon", "poi");
                string DefaultValueType;
                //If it is a headline and a subheadline or only one or the other
                if (subheadline == string.Empty)
                {
                    DefaultValueType = "POI";
                } else
                {
                    DefaultValueType = "POITwoRows";
                }
                XAttribute sizeAttribute = new XAttribute("scaleH", getDefaultValue(DefaultValueType, true));
                XAttribute distanceAttributeScale = new XAttribute("distanceH", getDefaultValue(DefaultValueType, false));

                // The new hotspot gets pan, tilt, an empty text, icon "poi", scaleH and distanceH,
                // and holds a poi element with headline and subheadline. It is appended after the
                // location's existing hotspots, so its index equals their former count.
                myXElement.Add(panAttribute, tiltAttribute, textAttribute, iconAttribute, sizeAttribute, distanceAttributeScale);

                XElement myPoiElement = new XElement("poi");
                XAttribute headlineAttribute = new XAttribute("headline", headline);
                XAttribute subheadlineAttribute = new XAttribute("subheadline", subheadline);
                myPoiElement.Add(headlineAttribute, subheadlineAttribute);

                myXElement.Add(myPoiElement);

                location.Add(myXElement);

                // There is no break, so the tour is saved once per matching location; with unique
                // ids that is a single save.
                saveTour();
            }
        }
    }

    public void deletePOI(string locationId, int hotspotIndex)
    {
        IEnumerable<XElement> locations = locationsDoc.Root.Elements("location");

        foreach (XElement location in locations)
        {
            string myId = location.Attribute("id").Value;
            if (myId.Length < 3)
            {
                myId = "1_" + int.Parse(myId);
            }
            if (locationId.Length < 3)
            {
                locationId = "1_" + int.Parse(locationId);
            }
            string locationIdToFind = myId;
            string title = location.Attribute("title").Value;
            Debug.Log("Location: " + locationIdToFind + " " + title);

            //If title is the one we need
            if (locationIdToFind.Equals(locationId))
            {
                // hotspotIndex counts every hotspot child of the location in document order,
                // whatever its kind, the same index the other setters use. An index out of range
                // removes nothing and saves nothing.
                IEnumerable<XElement> hotspots = location.Elements("hotspot").InDocumentOrder();
                int myIndex = 0;
                foreach (XElement hotspot in hotspots)
                {
                    if (myIndex == hotspotIndex)
                    {
                        Debug.Log("Deleting POI");
                        hotspot.Remove();
                        saveTour();
                        // Breaking right after Remove means the lazy Elements enumeration is not
                        // continued over the changed tree.
                        break;
                    }
                    myIndex++;
                }
                // Only the first location with the id is processed.
                break;
            }
        }
    }

    public void createOrDeleteLensFlare(string locationId, bool activate, float pan, float tilt)
    {
        // A lensFlare 3D hotspot is added only if none exists and removed only if one exists.
        // Repeated calls do nothing, and the tour is saved only when it changed.
        bool has3DEffectsFlare = miteTraTourGenerator.has3DEffectsLensFlareHotspot(locationsDoc, locationId);
        if (activate)
        {
            if (!has3DEffectsFlare)
            {
                miteTraTourGenerator.addHotspot3DType(locationsDoc, locationId, "lensFlare", pan, tilt);
                saveTour();
            }
        }
        else
        {
            if (has3DEffectsFlare)
            {
                miteTraTourGenerator.removeHotspot3DType(locationsDoc, locationId, "lensFlare");
                saveTour();
            }
        }
    }

    /// <summary>
    /// Create or delete hotspot connection from selfID to currentID
    /// </summary>
    public bool createOrDeleteHotspotConnection(string selfID, string currentID, int linkType, float pan, float tilt)
    {
        bool saveTheTour = false;
        // Nothing happens unless the requested link type differs from the one loadHotSpotLinkTyp
        // reports. The return value tells the caller whether the tour was rewritten.
        if (linkType != loadHotSpotLinkTyp(selfID, currentID))
        {
            if (linkType == 0)
            {
                miteTraTourGenerator.removeHotspot(locationsDoc, currentID, selfID);
            }
            else if (linkType == 1)
            {
                // pan and tilt are formatted with the invariant culture so the file always uses
                // "." as decimal separator: 12.5 stays "12.5" even under a locale that writes
                // "12,5". Scale and distance come from the "location" defaults.
                miteTraTourGenerator.createLocationHotspotInSpecificLocation(locationsDoc, currentID, selfID, pan.ToString(CultureInfo.InvariantCulture), tilt.ToString(CultureInfo.InvariantCulture), getTitleByID(selfID), getDefaultValue("location", true), getDefaultValue("location", false), "0", "0");
            }
            else if (linkType == 2)
            {
            }
            // This runs for any type that differs, including 2 and unknown values. Those change no
            // element but still save and return true.
            saveTheTour = true;
            saveTour();
        }
        else
        {
            saveTheTour = false;
        }
        return saveTheTour;
    }

    public void setPlayPauseEnabledOfSlideshow(string locationId, int hotspotIndex, bool automaticSlideshow)
    {
        IEnumerable<XElement> locations = locationsDoc.Root.Elements("location");

        foreach (XElement location in locations)
        {
            string myId = location.Attribute("id").Value;
            if (myId.Length < 3)
            {
                myId = "1_" + int.Parse(myId);
            }
            if (locationId.Length < 3)
            {
                locationId = "1_" + int.Parse(locationId);
            }
            string locationIdToFind = myId;
            string title = location.Attribute("title").Value;

            //If title is the one we need
            if (locationIdToFind.Equals(locationId))
            {
                IEnumerable<XElement> hotspots = location.Elements("hotspot").InDocumentOrder();
                int myIndex = 0;
                foreach (XElement hotspot in hotspots)
                {
                    if (myIndex == hotspotIndex)
                    {
                        XElement slideshowElement = hotspot.Element("slideshow");
                        // The hotspot must have a slideshow child. A missing playPauseEnabled
                        // attribute is added with the default before the comparison.
                        XAttribute playPauseEnabled = slideshowElement.Attribute("playPauseEnabled");
                        if (playPauseEnabled == null)
                        {
                            playPauseEnabled = new XAttribute("playPauseEnabled", "true");
                            //By default it is always true
                            slideshowElement.Add(playPauseEnabled);
                        }
                        if (bool.Parse(playPauseEnabled.Value) != automaticSlideshow)
                        {
                            // bool.ToString gives "True" or "False", so it is lowercased to the
                            // stored form. Example: attribute absent and automaticSlideshow false,
                            // so it is added as "true", differs, becomes "false" and the tour is
                            // saved. For true, the added attribute stays in memory until a later
                            // save.
                            playPauseEnabled.Value = automaticSlideshow.ToString().ToLower();
                            saveTour();
                        }

                        break;
                    }
                    myIndex++;
                }
                break;
            }
        }
    }

    /// <summary>
    /// This method is called when the user changes the name of the slideshow group
    /// </summary>
    public void setSlideshowName(string locationId, int hotspotIndex, string newName)
    {
        IEnumerable<XElement> locations = locationsDoc.Root.Elements("location");

        foreach (XElement location in locations)
        {
            string myId = location.Attribute("id").Value;
            if (myId.Length < 3)
            {
                myId = "1_" + int.Parse(myId);
            }
            if (locationId.Length < 3)
            {
                locationId = "1_" + int.Parse(locationId);
            }
            string locationIdToFind = myId;
            string title = location.Attribute("title").Value;
            Debug.Log("Location: " + locationIdToFind + " " + title);

            //If title is the one we need
            if (locationIdToFind.Equals(locationId))
            {
                IEnumerable<XElement> hotspots = location.Elements("hotspot").InDocumentOrder();
                int myIndex = 0;
                foreach (XElement hotspot in hotspots)
                {
                    if (myIndex == hotspotIndex)
                    {
                        // The slideshow name is stored in the hotspot's text attribute, which must
                        // exist. An unchanged name skips the save.
                        XAttribute textAttribute = hotspot.Attribute("text");
                        if (textAttribute.Value != newName)
                        {
                            textAttribute.Value = newName;
                            saveTour();
                        }
                        break;
                    }
                    myIndex++;
                }
                break;
            }
        }
    }

    public void setHeadlineAndSubheadlineOfPOI(string locationId, int hotspotIndex, string headline, string subheadline)
    {
        IEnumerable<XElement> locations = locationsDoc.Root.Elements("location");

        foreach (XElement location in locations)
        {
            string myId = location.Attribute("id").Value;
            if (myId.Length < 3)
            {
                myId = "1_" + int.Parse(myId);
            }
            if (locationId.Length < 3)
            {
                locationId = "1_" + int.Parse(locationId);
            }
            string locationIdToFind = myId;
            string title = location.Attribute("title").Value;
            Debug.Log("Location: " + locationIdToFind + " " + title);

            //If title is the one we need
            if (locationIdToFind.Equals(locationId))
            {
                IEnumerable<XElement> hotspots = location.Elements("hotspot").InDocumentOrder();
                int myIndex = 0;
                foreach (XElement hotspot in hotspots)
                {
                    if (myIndex == hotspotIndex)
                    {
                        // Both attributes are compared first so that changing headline and
                        // subheadline together costs one save. The hotspot needs a poi child
                        // carrying both attributes.
                        bool saveNeccesary = false;
                        XElement poiElement = hotspot.Element("poi");
                        XAttribute headlineAttribute = poiElement.Attribute("headline");
                        XAttribute subheadlineAttribute = poiElement.Attribute("subheadline");
                        if (headlineAttribute.Value != headline)
                        {
                            headlineAttribute.Value = headline;
                            saveNeccesary = true;
                        }
                        if (subheadlineAttribute.Value != subheadline)
                        {
                            subheadlineAttribute.Value = subheadline;
                            saveNeccesary = true;
                        }
                        if (saveNeccesary)
                        {
                            saveTour();
                        }
                        break;
                    }
                    myIndex++;
                }
                break;
            }
        }
    }

    public bool setVolumeOfBackgroundSound(string locationId, float volume)
    {
        bool hasChanged = false;
        IEnumerable<XElement> locations = locationsDoc.Root.Elements("location");

        UnityEngine.Debug.Log("CHANGE VOLUME: " + locationId + " to " + volume);

        foreach (XElement location in locations)
        {

            string myId = location.Attribute("id").Value;
            if (myId.Length < 3)
            {
                myId = "1_" + int.Parse(myId);
            }
            if (locationId.Length < 3)
            {
                locationId = "1_" + int.Parse(locationId);
            }

            string locationIdToFind = myId;
            string title = location.Attribute("title").Value;
            Debug.Log("Location: " + locationIdToFind + " " + title);

            //If title is the one we need
            if (locationIdToFind.Equals(locationId))
            {
                XAttribute volumeAttribute = location.Attribute("volume");
                // The float is compared by its invariant string. This throws if the location has no
                // volume attribute.
                if (volumeAttribute.Value != volume.ToString(CultureInfo.InvariantCulture))
                {
                    // Because the comparison is textual, a stored "0.50" and a volume of 0.5 count
                    // as different, so the attribute is rewritten as "0.5" and the tour is saved.
                    volumeAttribute.Value = volume.ToString(CultureInfo.InvariantCulture);
                    saveTour();
                    hasChanged = true;
                }
                break;
            }
        }
        // True only when the attribute was changed and saved; an unknown id leaves it false.
        return hasChanged;
    }

    public bool setVolumeOfSound(string locationId, int hotspotIndex, float volume)
    {
        bool hasChanged = false;
        IEnumerable<XElement> locations = locationsDoc.Root.Elements("location");

        foreach (XElement location in locations)
        {
            string myId = location.Attribute("id").Value;
            if (myId.Length < 3)
            {
                myId = "1_" + int.Parse(myId);
            }
            if (locationId.Length < 3)
            {
                locationId = "1_" + int.Parse(locationId);
            }
            string locationIdToFind = myId;
            string title = location.Attribute("title").Value;
            //If title is the one we need
            if (locationIdToFind.Equals(locationId))
            {
                IEnumerable<XElement> hotspots = location.Elements("hotspot").InDocumentOrder();
                int myIndex = 0;
                foreach (XElement hotspot in hotspots)
                {
                    if (myIndex == hotspotIndex)
                    {
                        XElement soundElement = hotspot.Element("sound");
                        // The hotspot must contain a sound element with a volume attribute. The
                        // value is compared and stored as invariant-culture text, as for the
                        // background volume.
                        XAttribute volumeAttribute = soundElement.Attribute("volume");
                        if (volumeAttribute.Value != volume.ToString(CultureInfo.InvariantCulture))
                        {
                            volumeAttribute.Value = volume.ToString(CultureInfo.InvariantCulture);
                            saveTour();
                            hasChanged = true;
                        }
                        break;
                    }
                    myIndex++;
                }
                break;
            }
        }
        return hasChanged;
    }

    public void setVisibilityOfSlideshow(string locationId, int hotspotIndex, String visibleType)
    {
        IEnumerable<XElement> locations = locationsDoc.Root.Elements("location");

        foreach (XElement location in locations)
        {
            string myId = location.Attribute("id").Value;
            if (myId.Length < 3)
            {
                myId = "1_" + int.Parse(myId);
            }
            if (locationId.Length < 3)
            {
                locationId = "1_" + int.Parse(locationId);
            }
            string locationIdToFind = myId;
            string title = location.Attribute("title").Value;

            //If title is the one we need
            if (locationIdToFind.Equals(locationId))
            {
                IEnumerable<XElement> hotspots = location.Elements("hotspot").InDocumentOrder();
                int myIndex = 0;
                foreach (XElement hotspot in hotspots)
                {
                    if (myIndex == hotspotIndex)
                    {
                        XAttribute visibleProperty = hotspot.Attribute("visibility");
                        // A missing visibility attribute is first added empty. An empty
                        // visibleType therefore adds it without saving, while any other value is
                        // then set and saved.
                        if (visibleProperty == null)
                        {
                            visibleProperty = new XAttribute("visibility", string.Empty);
                            hotspot.Add(visibleProperty);
                        }
                        if (visibleProperty.Value != visibleType)
                        {
                            visibleProperty.Value = visibleType;
                            saveTour();
                        }
                        break;
                    }
                    myIndex++;
                }
                break;
            }
        }
    }

    /// <summary>
    /// Helper method to change the visibility of the locationhotspot
    /// </summary>
    private void changeVisibilityOfOneHotspot(XElement location, String visibleType)
    {
        // A null element is ignored. A missing attribute is created with the requested value and
        // saved, and an existing one is saved only when its value differs.
        if (location != null)
        {
            XAttribute visibleProperty = location.Attribute("visibility");
            if (visibleProperty == null)
            {
                visibleProperty = new XAttribute("visibility", visibleType);
                location.Add(visibleProperty);
                saveTour();
            }
            else if (visibleProperty.Value != visibleType)
            {
                visibleProperty.Value = visibleType;
                saveTour();
            }
        }
    }

    public void setVisbilityTypeOfHotspot(string currentLocId, string goalID, int visibilty)
    {
        // Maps 1 to visible, 0 to hidden and 2 to onHoverOnly. Any other number keeps the empty
        // string, which is then written as the visibility.
        string visibilityString = string.Empty;
        if (visibilty == 1)
        {
            visibilityString = "visible";
        } else if (visibilty == 0)
        {
            visibilityString = "hidden";
        } else if (visibilty == 2)
        {
            visibilityString = "onHoverOnly";
        }

        // Only the first hotspot in currentLocId that leads to goalID is changed. When there is
        // none, the null result makes the next call do nothing.
        XElement hotspotOfTwoIds = getHotspotElementByTwoIds(currentLocId, goalID);
        changeVisibilityOfOneHotspot(hotspotOfTwoIds, visibilityString);
    }

    public void setLocationName(string locationId, string newLocationName)
    {
        IEnumerable<XElement> locations = locationsDoc.Root.Elements("location");

        foreach (XElement location in locations)
        {
            if (locationId == location.Attribute("id").Value)
            {
                // The old title is kept so that hotspot labels still showing it can be updated
                // before the save.
                string oldName = location.Attribute("title").Value;
                location.Attribute("title").Value = newLocationName;

                updateLocationHotspotsWithNewLocationName(locationId, oldName, newLocationName);

                // Runs once per location with this id. The labels are updated before saveTour so
                // they are written in the same file write as the new title.
                saveTour();
                resetLocationList();
            }
        }
    }

    private void updateLocationHotspotsWithNewLocationName(string locationId, string oldName, string newName)
    {
        // Only hotspot texts equal to the old name change, so a hotspot with its own label is left
        // as it is. This method does not save; setLocationName saves afterwards. Targets are
        // matched by exact id, as getAllHotspotsThatLeadTo compares ids ordinally.
        List<XElement> hotspots = getAllHotspotsThatLeadTo(locationId);

        foreach (XElement hotspot in hotspots)
        {
            XAttribute textAttribute = hotspot.Attribute("text");
            if (textAttribute != null)
            {
                if (textAttribute.Value.Equals(oldName))
                {
                    textAttribute.Value = newName;
                }
            }
        }
    }
}
