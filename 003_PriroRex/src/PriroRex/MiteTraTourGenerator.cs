/*
 * Builds and maintains the XML description of a panorama tour from a data folder whose subfolders
 * carry a number_number name. ScanDataFolder sorts those folders numerically and creates or
 * refreshes one location element per folder, with slideshow, 3D model, sound and video-control
 * entries taken from its files and subfolders. It then drops locations and hotspot links whose
 * folders are gone and repairs the start panorama id. Other public methods edit the same
 * XDocument: links between locations, 3D effects, icons, hotspot colour and value replacement.
 * Files and folders with characters outside a fixed set are renamed on disk before being
 * referenced.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml.Linq;
using System.Xml.XPath;
using System.IO;
using UnityEngine;
using UnityEngine.Networking;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace PriroRex
{
    class MiteTraTourGenerator
    {
        #region Singleton
        /// <summary>
        /// Created lazily on first read of Instance; the constructor is private, so this is the
        /// only instance.
        /// </summary>
        private static MiteTraTourGenerator instance;
        private Regex rgx;

        private MiteTraTourGenerator()
        {
            // Matches the first run of digits, underscore and digits anywhere in a name, since the
            // pattern is not anchored: "pano_3_12" gives group 1 = "3" and group 3 = "12", with
            // group 2 being the underscore.
            rgx = new Regex(@"(\d+)(_)(\d+)");
        }
        public static MiteTraTourGenerator Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new MiteTraTourGenerator();
                }
                return instance;
            }
        }
        #endregion
        public static string TourMarker = "Next: ";
        /// <summary>
        /// Only the last path segment is tested, so a full folder path and a bare id behave alike.
        /// A name needs a number_number run and no uppercase S anywhere; the scan and the sorting
        /// comparers reject only names ending in S, so "3_1Sx" passes those but fails here.
        /// </summary>
        public bool isValidLocationId(string pathOrId)
        {
            string dir = pathOrId;

            string id = Path.GetFileName(dir);

            if (!rgx.IsMatch(id) || (rgx.IsMatch(id) && (id.Contains("S"))))
            {
                return false;
            }
            return true;
        }
        public string[] SortLocationIdArray(string[] ids)
        {
            // Sorts the array in place and returns the same instance. Pattern-matching names that
            // do not end in "S" come first, ordered numerically by their first number, then by
            // their second; the other names follow in no set order.
            System.Array.Sort(ids, delegate (string dir1, string dir2)
            {
                // The comparer looks only at the last path segment, so full paths and bare ids
                // sort alike.
                dir1 = Path.GetFileName(dir1);
                dir2 = Path.GetFileName(dir2);

                bool isDir1Valid = rgx.IsMatch(dir1) && !dir1.EndsWith("S");
                bool isDir2Valid = rgx.IsMatch(dir2) && !dir2.EndsWith("S");

                if (isDir1Valid != isDir2Valid)
                {
                    // Only the sign of a comparer's result counts; -10 and 10 act as -1 and 1 and
                    // put the valid name first.
                    return isDir1Valid ? -10 : 10;
                }
                else if (!isDir1Valid)
                {
                    return 0;
                }
                GroupCollection r1 = rgx.Match(dir1).Groups;
                GroupCollection r2 = rgx.Match(dir2).Groups;
                // The two numbers of the first number_number sequence are compared as integers.
                // For example, "3_12" gives (3, 12), which sorts after "3_9", whereas plain string
                // order would put it before.
                int[] numbers1 = { Int32.Parse(r1[1].Value), Int32.Parse(r1[3].Value) };
                // A digit run beyond Int32.MaxValue, such as "99999999999_1", makes Int32.Parse
                // throw OverflowException, which Array.Sort wraps in an InvalidOperationException.
                int[] numbers2 = { Int32.Parse(r2[1].Value), Int32.Parse(r2[3].Value) };

                if (numbers1[0] < numbers2[0]) { return -1; }
                if (numbers1[0] > numbers2[0]) { return 1; }
                if (numbers1[1] < numbers2[1]) { return -1; }
                if (numbers1[1] > numbers2[1]) { return 1; }

                return 0;
            });
            return ids;

        }
        /// <summary>
        /// Reads Root/TourGeneratorDefaultValues/&lt;type&gt;/DefaultScale when scale is true, else
        /// DefaultDistance. The callers here pass slideshow, sound, location, location-tour and
        /// POI; if any of the three elements is absent, a NullReferenceException is thrown rather
        /// than a default returned.
        /// </summary>
        private string getDefaultValue(XDocument media, string type, bool scale)
        {
            XElement defaultValues = media.Root.Element("TourGeneratorDefaultValues");
            XElement element = defaultValues.Element(type);
            return element.Element((scale) ? "DefaultScale" : "DefaultDistance").Value;
        }
        private bool LoactionHasLocationHotspots(XElement root, string id)
        {
            XElement loc = root.GetElementByAttributeValue("location", "id", id);
            if (loc != null)
            {
                foreach (XElement hotspot in loc.Elements("hotspot"))
                {
                    if (hotspot.Element("location") != null)
                    {
                        return true;
                    }
                }
            }
            return false;
        }
        /// <summary>
        /// Same as the three-argument overload with no basename map, so new locations take their
        /// folder name as title.
        /// </summary>
        public void ScanDataFolder(XDocument xml, string dataPath)
        {
            ScanDataFolder(xml, dataPath, null);
        }
        /// <summary>
        /// targetFolderToBasename maps a folder name to the title a newly created location
        /// receives; it has no effect on folders that already have a location. Nothing happens if
        /// dataPath does not exist. Ids are appended to dataPath by plain concatenation further
        /// down, so dataPath has to end with a separator.
        /// </summary>
        public void ScanDataFolder(XDocument xml, string dataPath, Dictionary<string, string> targetFolderToBasename)
        {
            if (Directory.Exists(dataPath))
            {
                Regex rgx = new Regex(@"(\d+)(_)(\d+)");
                string[] dirs = Directory.GetDirectories(dataPath);
                // Same ordering as SortLocationIdArray, so valid ids are collected in ascending
                // numeric order and ids[0] is the lowest valid folder.
                System.Array.Sort(dirs, delegate (string dir1, string dir2)
                {
                    dir1 = Path.GetFileName(dir1);
                    dir2 = Path.GetFileName(dir2);

                    bool isDir1Valid = rgx.IsMatch(dir1) && !dir1.EndsWith("S");
                    bool isDir2Valid = rgx.IsMatch(dir2) && !dir2.EndsWith("S");

                    if (isDir1Valid != isDir2Valid)
                    {
                        return isDir1Valid ? -10 : 10;
                    }
                    else if (!isDir1Valid)
                    {
                        return 0;
                    }
                    GroupCollection r1 = rgx.Match(dir1).Groups;
                    GroupCollection r2 = rgx.Match(dir2).Groups;
                    int[] numbers1 = { Int32.Parse(r1[1].Value), Int32.Parse(r1[3].Value) };
                    int[] numbers2 = { Int32.Parse(r2[1].Value), Int32.Parse(r2[3].Value) };

                    if (numbers1[0] < numbers2[0]) { return -1; }
                    if (numbers1[0] > numbers2[0]) { return 1; }
                    if (numbers1[1] < numbers2[1]) { return -1; }
                    if (numbers1[1] > numbers2[1]) { return 1; }

                    return 0;
                });
                List<string> ids = new List<string>();
                foreach (string dir in dirs)
                {
                    // The id is the folder name up to its last dot, because
                    // GetFileNameWithoutExtension strips whatever follows it.
                    string folderName = Path.GetFileNameWithoutExtension(dir);
                    string basename = folderName;
                    if (targetFolderToBasename != null && targetFolderToBasename.ContainsKey(folderName))
                    {
                        basename = targetFolderToBasename[folderName];
                    }
                    // Folders without a number_number run, or ending in S, become no location and
                    // are not listed, so any location with their name is removed below.
                    if (rgx.IsMatch(folderName) && (!folderName.EndsWith("S")))
                    {
                        XElement existingLocation = xml.Root.GetElementByAttributeValue("location", "id", folderName);
                        if (existingLocation != null)
                        {
                            // An existing location keeps its stored title and category; its id,
                            // title and category attributes must all be present or the read
                            // throws.
                            LocationInfo li = new LocationInfo(existingLocation.Attribute("id").Value,
                            existingLocation.Attribute("title").Value,
                            existingLocation.Attribute("category").Value);
                            CreateOrUpdateLocationPartByFolder(xml.Root, li.id, li, dataPath);
                        }
                        else
                        {
                            // A new location is titled with the mapped basename or the folder
                            // name, and gets an empty category.
                            LocationInfo li = new LocationInfo(folderName, basename, string.Empty);
                            CreateOrUpdateLocationPartByFolder(xml.Root, li.id, li, dataPath);
                        }
                        ids.Add(folderName);
                    }
                }
                // Every location whose id has no valid folder is removed, including the realtime
                // location "1_0" unless a folder of that name exists, and then every hotspot that
                // links to an id outside the list.
                RemoveInvalidLocationsByList(xml, ids);
                RemoveInvalidHotspotsFromXML(xml, ids);
                // The first valid location id is only a fallback start scene. AddStartPanoramaId
                // applies it only when the stored start id is no longer valid.
                string firstPanoramaId = ids.Count > 0 ? ids[0] : "1_1";
                AddStartPanoramaId(xml.Root, firstPanoramaId, ids);
            }
        }
        /// <summary>
        /// Creates tourSettings as the root's first child, and startPanoramaId holding "1_1", when
        /// either is missing, then replaces the stored id if it is not among the valid ids. For
        /// example, a stored "4_1" whose folder is gone, with valid ids ["2_1", "3_1"], becomes
        /// "2_1"; with no valid ids the caller passes "1_1".
        /// </summary>
        private void AddStartPanoramaId(XElement root, string firstPanorama, List<string> allValidIds)
        {
            XElement settings = root.Element("tourSettings");
            if (settings == null)
            {
                settings = new XElement("tourSettings");
                root.AddFirst(settings);
            }
            XElement firstPanoramaId = settings.Element("startPanoramaId");
            if (firstPanoramaId == null)
            {
                firstPanoramaId = new XElement("startPanoramaId");
                firstPanoramaId.SetValue("1_1");
                settings.Add(firstPanoramaId);
            }
            if (firstPanoramaId.Value != null && !allValidIds.Contains(firstPanoramaId.Value))
            {
                firstPanoramaId.SetValue(firstPanorama);
                Debug.Log("Set First Panorama to: " + firstPanorama);
            }

        }
        public UnityEngine.Color GetTourHotspotColor(XDocument mediaXML)
        {
            // Without a tourColor element the colour 0, 90, 140 on a 0–255 scale is used. The
            // components are floats, so dividing by 255 below is not integer division: green 90
            // gives about 0.353. tourSettings must exist and red, green and blue must be integer
            // strings, or this throws.
            float r = 0f, g = 90f, b = 140f;
            XElement settings = mediaXML.Root.Element("tourSettings");
            if (settings.Element("tourColor") != null)
            {
                XElement elem = settings.Element("tourColor");
                r = Int32.Parse(elem.Attribute("red").Value);
                g = Int32.Parse(elem.Attribute("green").Value);
                b = Int32.Parse(elem.Attribute("blue").Value);
            }
            return new UnityEngine.Color(r / 255, g / 255, b / 255, 1);
        }
        public LocationInfo GetLocationInfo(XDocument xml, string id)
        {
            // title, category, backgroundMusic, pan, tilt and northCorrection are read without
            // null checks, so the location must carry them, as CreateLocation and
            // ForceUpdateLocation write them; dateUpId, dateDownId and panoOnBackgroundEnd fall
            // back to an empty string when absent.
            XElement location = xml.Root.LoadOrCreate("location", "id", id);
            LocationInfo info = new LocationInfo
            {
                id = id,
                name = location.Attribute("title").Value,
                category = location.Attribute("category").Value,
                background = location.Attribute("backgroundMusic").Value,
                pan = location.Attribute("pan").Value,
                tilt = location.Attribute("tilt").Value,
                northCorrection = location.Attribute("northCorrection").Value,
                dateUpId = (location.Attribute("dateUpId") != null) ? location.Attribute("dateUpId").Value : string.Empty,
                dateDownId = (location.Attribute("dateDownId") != null) ? location.Attribute("dateDownId").Value : string.Empty,
                OnBackgroundEnd = (location.Attribute("panoOnBackgroundEnd") != null) ? location.Attribute("panoOnBackgroundEnd").Value : string.Empty
            };
            return info;
        }
        public bool isPanoramaVideo(string dataPath, string id)
        {
            // The id "1_0" is never a video. Any other location counts as video when the top level
            // of its folder dataPath/id holds at least one .mp4 or .avi file; subfolders are not
            // searched.
            if (id == "1_0" || !Directory.Exists(dataPath + "/" + id + "/"))
            {
                return false;
            }
            if (Directory.GetFiles(dataPath + "/" + id + "/", "*.mp4").Length > 0)
            {
                return true;
            }
            else if (Directory.GetFiles(dataPath + "/" + id + "/", "*.avi").Length > 0)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// showVideoControls is a marker child without content; its presence alone turns the
        /// controls on, and Add360VideoControls and Remove360VideoControls toggle it. The location
        /// must exist, since Element is called on it without a null check.
        /// </summary>
        public bool HasPanoramaVideoControls(XDocument xml, string id)
        {
            XElement location = xml.Root.GetElementByAttributeValue("location", "id", id);
            return location.Element("showVideoControls") != null;
        }
        /// <summary>
        /// Looks for an effect3D child directly under the location with type3D lensFlare, the form
        /// Add3DFX writes; lens flares wrapped in hotspots are checked by
        /// has3DEffectsLensFlareHotspot instead.
        /// </summary>
        public bool HasLensfalareFX(XDocument xml, string id)
        {
            XElement location = xml.Root.GetElementByAttributeValue("location", "id", id);
            return location.DoesElementWithAttributeValueExist("effect3D", "type3D", "lensFlare");
        }
        /// <summary>
        /// Same lookup as HasLensfalareFX, for type3D snow.
        /// </summary>
        public bool HasSnowFX(XDocument xml, string id)
        {
            XElement location = xml.Root.GetElementByAttributeValue("location", "id", id);
            return location.DoesElementWithAttributeValueExist("effect3D", "type3D", "snow");
        }
        /// <summary>
        /// Unlike CreateLocation, every listed attribute is overwritten whether the location is new
        /// or not, and the title is stored as given. The volume attribute is neither set nor
        /// changed.
        /// </summary>
        public XElement ForceUpdateLocation(XElement parent, string id, string title, string category, string backgroundMusic, string pan, string tilt, string northCorrection, string dateUpId, string dateDownId, string onBackgroundEnd)
        {
            XElement location = parent.LoadOrCreate("location", "id", id);
            location.SetAttributeValue("title", title);
            location.SetAttributeValue("category", category);
            location.SetAttributeValue("id", id);
            location.SetAttributeValue("backgroundMusic", backgroundMusic);
            location.SetAttributeValue("pan", pan);
            location.SetAttributeValue("tilt", tilt);
            location.SetAttributeValue("northCorrection", northCorrection);
            location.SetAttributeValue("dateUpId", dateUpId);
            location.SetAttributeValue("dateDownId", dateDownId);
            location.SetAttributeValue("panoOnBackgroundEnd", onBackgroundEnd);
            return location;
        }
        public void RemoveInvalidLocationsByList(XDocument xml, List<string> validIds)
        {
            // Locations without an id attribute are kept. ToList takes a snapshot first, because
            // removing an element while enumerating the live Elements sequence would cut the
            // enumeration short.
            var locations = xml.Root.Elements("location");
            foreach (XElement location in locations.ToList())
            {
                if (location.Attribute("id") != null && !validIds.Contains(location.Attribute("id").Value))
                {
                    location.Remove();
                }
            }
        }
        public void RemoveInvalidLocationsByDataFolder(XDocument mediaXML, string dataPath)
        {
            // Locations are walked by index, re-reading Count and ElementAt each pass so the
            // sequence stays current after a removal, and the index steps back so the element that
            // shifts into the freed slot is checked. With A, B, C and B's folder missing, B is
            // removed at index 1, the index returns to 0, then 1 yields C. Every location needs an
            // id attribute.
            for (int locationIndex = 0; locationIndex < mediaXML.Root.Elements("location").Count(); locationIndex++)
            {
                var location = mediaXML.Root.Elements("location").ElementAt(locationIndex);
                string id = location.Attribute("id").Value;
                if (!Directory.Exists(dataPath + id + "/"))
                {
                    location.Remove();
                    locationIndex--;
                }
            }
        }
        public void RemoveInvalidHotspotsFromXML(XDocument xml, List<string> validIds)
        {
            // Descendants finds hotspots at any depth, so links in every location are checked.
            // Only hotspots whose location child names an id outside validIds are removed;
            // hotspots without a location child or id stay.
            var hotspots = xml.Root.Descendants("hotspot");
            foreach (XElement hotspot in hotspots.ToList())
            {
                XElement location = hotspot.Element("location");
                if (location != null && location.Attribute("id") != null && !validIds.Contains(location.Attribute("id").Value))
                {
                    hotspot.Remove();
                }
            }
        }
        private void RemoveOutdatedContent(string id, XElement location, string dataPath)
        {
            // Removes hotspots of one location whose media is gone, with the same index step-back
            // as RemoveInvalidLocationsByDataFolder. Slideshows need a folder, sounds and 3D
            // objects a file, found under dataPath or under the location folder dataPath+id. Other
            // hotspots are kept, and one whose check throws, such as on a missing url, path or
            // modelURL attribute, is removed.
            for (int i = 0; i < location.Elements("hotspot").Count(); i++)
            {
                bool deleteHotspot = true;
                XElement hotspot = location.Elements("hotspot").ElementAt(i);
                XElement child = null;
                try
                {
                    if ((child = hotspot.Element("slideshow")) != null)
                    {
                        string url = child.Attribute("url").Value;
                        // Slideshow urls written by CreateOrUpdateLocationPartByFolder are
                        // relative to the location folder, such as "Hall/", so they are usually
                        // found by the second test.
                        if (Directory.Exists(dataPath + "/" + url))
                        {
                            deleteHotspot = false;
                        }
                        else if (Directory.Exists(dataPath + id + "/" + url))
                        {
                            deleteHotspot = false;
                        }
                        else
                        {
                            Debug.LogError("SLIDESHOW HAS TO BE REMOVED: " + url);
                        }
                    }
                    else if ((child = hotspot.Element("sound")) != null)
                    {
                        string path = child.Attribute("path").Value;
                        // Sound paths written by the scan are bare file names, so they are found
                        // by the second test, dataPath+id+"/"+path.
                        if (File.Exists(dataPath + path))
                        {
                            deleteHotspot = false;
                        }
                        else if (File.Exists(dataPath + id + "/" + path))
                        {
                            deleteHotspot = false;
                        }
                    }
                    else if ((child = hotspot.Element("rotatable3DObject")) != null)
                    {
                        string modelsURL = child.Attribute("modelURL").Value;
                        // Model urls written by the scan are relative to dataPath, such as
                        // "3_1/Statue/model.obj", so the first Path.Combine test finds them.
                        if (File.Exists(System.IO.Path.Combine(dataPath,modelsURL)))
                        {
                            deleteHotspot = false;
                        }
                        else if (File.Exists(System.IO.Path.Combine(dataPath,id,modelsURL)))
                        {
                            deleteHotspot = false;
                        }
                        else
                        {
                            
                            Debug.LogError("Rotatable Object HAS TO BE REMOVED: " + modelsURL);
                        }
                    }
                    else
                    {
                        deleteHotspot = false;
                    }
                }
                catch (Exception)
                {
                    deleteHotspot = true;
                }
                if (deleteHotspot)
                {
                    hotspot.Remove();
                    i--;
                }
            }
        }
        public void AddOrDeleteIconsToXML(XDocument mediaXML, string dataPath)
        {
            XElement icons = mediaXML.Root.Element("icons");
            if (icons == null)
            {
                icons = new XElement("icons");
                mediaXML.Root.Add(icons);
            }
            if (Directory.Exists(dataPath + "\\icons"))
            {
                string[] folders = Directory.GetFiles(dataPath + "\\icons", "*.png");
                foreach (string folder in folders)
                {
                    if (!icons.DoesElementWithAttributeValueExist("icon", "path", "icons/"+Path.GetFileName(folder)))
                    {
                        XElement icon = new XElement("icon");
                        icon.SetAttributeValue("name", Path.GetFileNameWithoutExtension(folder));
                        icon.SetAttributeValue("path","icons/" +Path.GetFileName(folder));
                        icons.Add(icon);
                    }
                }
                var icons2 = icons.Elements("icon").ToList();
                foreach(XElement icon in icons2)
                {
                    XAttribute path = icon.Attribute("path");
                    string iconname = Path.GetFileNameWithoutExtension(path.Value);
                    bool foundicon = false;
                    foreach(string filename in folders)
                    {
                        string filebasename = Path.GetFileNameWithoutExtension(filename);
                        Debug.Log("ICON: Comparing: " + filebasename + " With xml name: " + iconname);
                        if (filebasename.Equals(iconname))
                        {
                            Debug.Log("ICON: Found him: " + iconname+"So stop looking");
                            foundicon = true;
                            break;
                        }
                    }
                    // For example, with only arrow.png on disk and entries arrow and door, door is
                    // removed and every hotspot with icon="door" gets icon="". Only base names are
                    // compared, so an entry with path icons/arrow.jpg also counts as found.
                    if(!foundicon)
                    {
                        Debug.Log("ICON: we haven't found icon: " +iconname +" So we delete it");
                        icon.Remove();
                        // The removed element is detached but still readable, so its name can be
                        // taken after Remove; every icon entry needs path and name attributes or
                        // this throws.
                        string toDeleteIconName = icon.Attribute("name").Value;
                        var locations = mediaXML.Root.Elements("location");
                        foreach (XElement location in locations)
                        {
                            // Only hotspots that are direct children of a location are searched.
                            var hotspots = location.Elements("hotspot");
                            foreach (XElement hotspot in hotspots)
                            {
                                XAttribute attr_icon = hotspot.Attribute("icon");
                                if (attr_icon != null)
                                {
                                    Debug.Log("ICON: Looking reference: " + attr_icon.Value+ " needs to be deleted: "+ toDeleteIconName);
                                    if (attr_icon.Value == toDeleteIconName)
                                    {
                                        attr_icon.Value = "";
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }
        public void AddRealtimeLocationToXML(XDocument mediaXML)
        {
            // CreatePartRealtimeLocation appends movement, usePanoramaFromLocation and
            // defaultPosition children on every call, so this check keeps them from doubling.
            if (!mediaXML.Root.DoesElementWithAttributeValueExist("location", "id", "1_0"))
            {
                CreatePartRealtimeLocation(mediaXML.Root);
            }
        }
        public void SetTourHotspotColor(XDocument mediaXML, UnityEngine.Color color)
        {
            // Inverse of GetTourHotspotColor: each component is scaled to 0–255 and rounded, so
            // 0.353 becomes 90. tourSettings must already exist; only tourColor is created when
            // absent.
            XElement settings = mediaXML.Root.Element("tourSettings");
            if (settings.Element("tourColor") == null)
            {
                settings.Add(new XElement("tourColor"));
            }
            XElement tourColor = settings.Element("tourColor");
            tourColor.SetAttributeValue("red", Mathf.RoundToInt(color.r * 255));
            tourColor.SetAttributeValue("green", Mathf.RoundToInt(color.g * 255));
            tourColor.SetAttributeValue("blue", Mathf.RoundToInt(color.b * 255));
        }
        public void Add3DFX(XDocument xml, string id, string fx)
        {
            XElement location = xml.Root.GetElementByAttributeValue("location", "id", id);
            // The effect3D sits directly in the location. type3D is set only when the returned
            // element has no attributes, so an existing effect of that type is left as it is.
            XElement effect = location.LoadOrCreate("effect3D", "type3D", fx);
            if (!effect.HasAttributes)
            {
                effect.SetAttributeValue("type3D", fx);
            }
        }
        public void Remove3DFX(XDocument xml, string id, string fx)
        {
            XElement location = xml.Root.GetElementByAttributeValue("location", "id", id);
            // Removes the matching location-level effect3D if one is found; the location itself
            // must exist.
            XElement effect = location.GetElementByAttributeValue("effect3D", "type3D", fx);
            if (effect != null)
            {
                effect.Remove();
            }

        }
        public void Add360VideoControls(XDocument xml, string id)
        {
            XElement location = xml.Root.GetElementByAttributeValue("location", "id", id);
            XElement controls = location.LoadOrCreate("showVideoControls");
        }
        public void Remove360VideoControls(XDocument xml, string id)
        {
            XElement location = xml.Root.GetElementByAttributeValue("location", "id", id);
            XElement controls = location.Element("showVideoControls");
            if (controls != null)
            {
                controls.Remove();
            }
        }
        private bool CreateLocation(out XElement location, XElement parent, string id, string title, string category, string backgroundMusic, string pan, string tilt, string northCorrection)
        {
            // Returns true when the location had no pan attribute, which is how a location counts
            // as new; it then gets every attribute, including empty date links and a volume of
            // "0.6". Otherwise only title, category and backgroundMusic are overwritten, and pan,
            // tilt, northCorrection and the rest keep their edited values.
            location = parent.LoadOrCreate("location", "id", id);
            if (location.Attribute("pan") == null) //When you don't find some of he neccesery attributes
            {
                // The stereo markers are stripped longest first; stripping "stereo" first would
                // leave a stray h or v, so "Hall stereoh" would become "Hall h" instead of "Hall
                // ". Titles of existing locations are not stripped.
                title = title.Replace("stereoh", string.Empty);
                title = title.Replace("stereov", string.Empty);
                title = title.Replace("stereo", string.Empty);
                location.SetAttributeValue("id", id);
                location.SetAttributeValue("title", title);
                location.SetAttributeValue("category", category);
                location.SetAttributeValue("pan", pan);
                location.SetAttributeValue("tilt", tilt);
                location.SetAttributeValue("backgroundMusic", backgroundMusic);
                location.SetAttributeValue("northCorrection", northCorrection);
                location.SetAttributeValue("dateUpId", string.Empty);
                location.SetAttributeValue("dateDownId", string.Empty);
                location.SetAttributeValue("panoOnBackgroundEnd", string.Empty);
                location.SetAttributeValue("volume", "0.6");
                return true;
            }
            location.SetAttributeValue("title", title);
            location.SetAttributeValue("category", category);
            location.SetAttributeValue("backgroundMusic", backgroundMusic);
            return false;
        }
        public XElement CreateOrUpdateLocationPartByFolder(XElement parent, string id, LocationInfo locationInfo, string dataPath)
        {
            //Background Sound
            string[] filePathsBackground = Directory.GetFiles(dataPath + id, "*bg.wav");
            // Builds or refreshes one location from its folder dataPath+id: background music, one
            // slideshow or 3D model hotspot per subfolder, one sound hotspot per other WAV file
            // and the video-controls marker, then prunes hotspots whose media are gone. Existing
            // hotspots are matched and reused, so a rescan does not duplicate them.
            string backgroundMusic = string.Empty;
            if (filePathsBackground.Length > 0)
            {

                // Only the first file matching *bg.wav is used. A name such as "Grüße bg.wav" is
                // renamed on disk to "Gruesse bg.wav" and stored under the new name; File.Move
                // throws if that name is already taken.
                if (IsInvalidFilename(Path.GetFileNameWithoutExtension(filePathsBackground[0])))
                {
                    backgroundMusic = RemoveSpecialCharacters(Path.GetFileNameWithoutExtension(filePathsBackground[0])) + Path.GetExtension(filePathsBackground[0]);
                    File.Move(filePathsBackground[0], (dataPath + id + "/" + backgroundMusic));
                }
                else
                {
                    backgroundMusic = Path.GetFileName(filePathsBackground[0]);
                }
            }


            XElement location;
            bool isNewLocation = CreateLocation(out location, parent, id, locationInfo.name, locationInfo.category, backgroundMusic, "0", "0", "0");

            //Slideshows
            float pan = 0f;
            // Pan values are in degrees: subfolder hotspots start at 0 and step by 20, wrapping at
            // 360, so the nineteenth lands on 0 again; sound hotspots start at 180.
            pan = 0f;

            String[] foldersInPanoramaFolder = Directory.GetDirectories(dataPath + id + "/");
            foreach (string folder in foldersInPanoramaFolder)
            {

                string slideShowFolder = Path.GetFileName(folder);
                string url = slideShowFolder;
                // The folder is renamed to its cleaned name and the later file listing uses the
                // new path, while the hotspot text keeps the original folder name. A trailing
                // separator is trimmed first so GetDirectoryName returns the parent and not the
                // folder itself.
                if (IsInvalidFilename(url))
                {
                    url = RemoveSpecialCharacters(url);
                    DirectoryInfo di = new DirectoryInfo(@folder);
                    string temp = folder;
                    if (folder[folder.Length - 1] == '/' || folder[folder.Length - 1] == '\\')
                    {
                        temp = folder.Remove(folder.Length - 1);
                    }
                    di.MoveTo(Path.GetDirectoryName(temp) + "/" + url);
                }
                Debug.Log("Check for 3D Model: " + folder);
                List<string> modelEndings = new List<string>()
                    {
                 "3D", "3DS", "3MF", "AC", "AMF","ASE","ASSBIN","ASSXML", "B3D", "BLEND", "BSP", "BVH", "COB","CSM",
                 "DAE", "DXF", "FBX", "GLTF", "HMP", "IRR","IRRMESH", "LWO", "LWS", "MD2", "MD3", "MD5", "MDC","MDL",
                 "MS3D", "NDO","NFF", "OBJ", "OFF", "OGEX", "PLY", "Q3D","Q3S", "RAW", "SCN", "SIB", "SMD", "STL", "TER",
                 "VTA", "X", "X3D ","XGL", "ZGL"
                };
                string[] dataFiles = Directory.GetFiles(Path.GetDirectoryName(folder.TrimEnd('/', '\\')) + "/" + url);
                string modelPath = string.Empty;
                foreach (string file in dataFiles)
                {
                    // The first file whose upper-cased extension is in the list wins, in the order
                    // GetFiles returns; only the subfolder's top level is searched.
                    if (modelEndings.Contains(Path.GetExtension(file).Replace(".", string.Empty).ToUpper()))
                    {
                        Debug.Log("3D Model: " + file);
                        // The path is made relative to dataPath, a leading separator is dropped
                        // and backslashes become slashes: dataPath+"3_1\Statue\model.obj" becomes
                        // "3_1/Statue/model.obj", the form RemoveOutdatedContent resolves with
                        // Path.Combine.
                        modelPath = file.Replace(dataPath, string.Empty);
                        Debug.Log("3D Datapath: " + dataPath);
                        if (modelPath[0] == '/' || modelPath[0] == '\\')
                            modelPath = modelPath.Remove(0, 1);
                        modelPath=modelPath.Replace(@"\", @"/");
                        break;
                    }
                }
                // A subfolder with a model becomes a 3D object hotspot; any other becomes a
                // slideshow whose url is the cleaned folder name plus "/".
                if (modelPath != string.Empty)
                {
                    CreateRotatable3DObjectSpot(location, pan.ToString(), "0", slideShowFolder, "1.0", "17.0", modelPath);
                }
                else
                {
                    XElement SlideShow = CreateSlideShowHotspot(location, pan.ToString(), "20", slideShowFolder, getDefaultValue(parent.Document, "slideshow", true), getDefaultValue(parent.Document, "slideshow", false), url + "/", "20.0", "3.75");
                }
                pan += 20.0f;
                pan %= 360.0f;
            }
            pan = 180f;
            //Audio
            string[] filePaths = Directory.GetFiles(dataPath + id, "*.wav");
            foreach (string audioDataFile in filePaths)
            {
                string name = Path.GetFileNameWithoutExtension(audioDataFile);
                string filePath = audioDataFile;
                // Names ending in bg are background music, handled above, and get no hotspot.
                if (name.EndsWith("bg"))
                {
                    continue;
                }

                // Same renaming as for the background file; the stored path is the bare file name
                // and the hotspot text the original base name.
                if (IsInvalidFilename(Path.GetFileNameWithoutExtension(audioDataFile)))
                {
                    filePath = RemoveSpecialCharacters(Path.GetFileNameWithoutExtension(audioDataFile)) + Path.GetExtension(audioDataFile);
                    File.Move(audioDataFile, (dataPath + id + "/" + filePath));
                }
                else
                {
                    filePath = Path.GetFileName(audioDataFile);
                }
                XElement Sound = CreateSoundHotspot(location, pan.ToString(), "20", name, getDefaultValue(parent.Document, "sound", true), getDefaultValue(parent.Document, "sound", false), filePath, "-1");
                pan += 20.0f;
                pan %= 360.0f;
            }
            //Show Videocontrols if only 360 Videos are in the folder and no cubemap exists
            List<string> files = new List<string>();
            string[] videoTypes = { "*.mp4", "*.avi" };
            foreach (string type in videoTypes)
            {
                files.AddRange(System.IO.Directory.GetFiles(dataPath + id, type));
            }

            // Controls are wanted when the folder holds an MP4 or AVI file and no 1.jpg. The
            // marker is added only to a location created in this call, so a marker removed
            // afterwards stays removed on rescans; when the condition fails, an existing marker is
            // removed.
            if (files.Count > 0 && !File.Exists(dataPath + id + "/" + "1.jpg"))
            {
                if (isNewLocation && location.Element("showVideoControls") == null)
                {
                    location.Add(new XElement("showVideoControls"));
                }
            }
            else if (location.Element("showVideoControls") != null)
            {
                location.Element("showVideoControls").Remove();
            }
            // Pruning runs last, after the renames, so paths written in this pass point at
            // existing files.
            RemoveOutdatedContent(id, location, dataPath);
            return location;
        }
        private XElement CreatePartRealtimeLocation(XElement parent)
        {
            XElement location;
            // Creates location "1_0" with movement allowed, gravity on, the panorama of location
            // "1_1" and a default position of 0, 5, -5. The children are appended without checks,
            // so the location must not exist yet.
            CreateLocation(out location, parent, "1_0", "00- Realtime 3D Test", string.Empty, string.Empty, "0", "0", "0");

            XElement movement = new XElement("movement");
            movement.SetAttributeValue("allow", "true");
            movement.SetAttributeValue("gravity", "true");
            location.Add(movement);
            location.Add(new XElement("usePanoramaFromLocation", "1_1"));

            XElement defaultPosition = new XElement("defaultPosition");
            defaultPosition.SetAttributeValue("x", "0");
            defaultPosition.SetAttributeValue("y", "5");
            defaultPosition.SetAttributeValue("z", "-5");
            location.Add(defaultPosition);

            return location;
        }
        // Returns the XElement of the Hotspot with the Child and the attribut of the Child. Or null if the Hotspot does not exist
        public XElement CheckForHotspot(XElement parent, string childElement, string attribute, string value, bool ignorCase)
        {
            return CheckForHotspot(parent, childElement, attribute, value, ignorCase, false);
        }
        public XElement CheckForHotspot(XElement parent, string childElement, string attribute, string value, bool ignorCase, bool containingIsEnugh)
        {
            // Returns the first hotspot in document order whose childElement has the attribute
            // equal to value, or containing it when containingIsEnugh is true. Both sides are
            // upper-cased, so the comparison is always case-insensitive. A child lacking the
            // attribute throws a NullReferenceException.
            foreach (XElement hotspot in parent.Elements("hotspot"))
            {
                XElement child = hotspot.Element(childElement);
                if (!containingIsEnugh && child != null && (child.Attribute(attribute).Value.ToUpper() == value.ToUpper()))
                {
                    return hotspot;
                }
                else if (containingIsEnugh && child != null && child.Attribute(attribute).Value.ToUpper().Contains(value.ToUpper()))
                {
                    return hotspot;
                }
            }
            return null;
        }
        public XElement CreateLocationHotspot(XElement parent, string pan, string tilt, string text, string goalId, bool tour)
        {
            // Uses no icon, visibility "visible" and iconType "auto".
            return CreateLocationHotspot(parent, pan, tilt, text, goalId, tour, string.Empty, "visible", "auto");
        }
        public XElement CreateLocationHotspot(XElement parent, string pan, string tilt, string text, string goalId, bool tour, string icon, string visibility, string iconType)
        {
            // Scale and distance come from the location-tour defaults for tour links and from the
            // location defaults otherwise; goal pan and tilt start at "0".
            return CreateLocationHotspot(parent, pan, tilt, text, getDefaultValue(parent.Document, (tour) ? "location-tour" : "location", true), getDefaultValue(parent.Document, (tour) ? "location-tour" : "location", false), goalId, "0", "0", tour, icon, visibility, iconType);
        }
        private XElement CreateLocationHotspot(XElement parent, string pan, string tilt, string text, string scaleH, string distanceH, string goalId, string goalPan, string goalTilt, bool tour, string icon, string visibility, string iconType)
        {
            // The hotspot is matched on its location child's id, so a second link to goalId reuses
            // the first hotspot instead of adding one; goal attributes are written only when the
            // location child has none.
            XElement hotspot = CreateHotspot(parent, pan, tilt, text, scaleH, distanceH, tour, icon, visibility, iconType, "location", "id", goalId);
            XElement location = hotspot.LoadOrCreate("location", "id", goalId);
            if (!location.HasAttributes)
            {
                location.SetAttributeValue("id", goalId);
                location.SetAttributeValue("goalPan", goalPan);
                location.SetAttributeValue("goalTilt", goalTilt);
            }
            return hotspot;
        }
        private XElement CreateSlideShowHotspot(XElement parent, string pan, string tilt, string text, string scaleH, string distanceH, string url, string distance, string scale)
        {
            // Slideshow hotspots are reused by url; the distance, scale, pictureTime 3, play and
            // pause and autostart values are written only when the slideshow child has no
            // attributes.
            XElement hotspot = CreateHotspot(parent, pan, tilt, text, scaleH, distanceH, "slideshow", "url", url, true);
            XElement slideshow = hotspot.LoadOrCreate("slideshow", "url", url, true, true);
            if (!slideshow.HasAttributes)
            {
                slideshow.SetAttributeValue("url", url);
                slideshow.SetAttributeValue("distance", distance);
                slideshow.SetAttributeValue("scale", scale);
                slideshow.SetAttributeValue("pictureTime", "3");
                slideshow.SetAttributeValue("playPauseEnabled", true);
                slideshow.SetAttributeValue("autoStart", true);
            }
            return hotspot;
        }
        private XElement CreateRotatable3DObjectSpot(XElement parent, string pan, string tilt, string text, string scaleH, string distanceH, string url)
        {
            Debug.Log("Create 3d model: " + url);
            // Matched on modelURL; a new model child gets a fixed set of placement, rotation and
            // scale attributes, while an existing one keeps its edited values.
            XElement hotspot = CreateHotspot(parent, pan, tilt, text, scaleH, distanceH, "rotatable3DObject", "modelURL", url, true);
            XElement model = hotspot.LoadOrCreate("rotatable3DObject", "modelURL", url, true, false);
            if (!model.HasAttributes)
            {
                model.SetAttributeValue("distance", 2f);
                model.SetAttributeValue("lookRadius", 15f);
                model.SetAttributeValue("tiltRadius", 15f);
                model.SetAttributeValue("rotationSpeed", 0.15f);
                model.SetAttributeValue("closeRadius", 40f);
                model.SetAttributeValue("modelIndex", 4);
                model.SetAttributeValue("modelURL", url);
                model.SetAttributeValue("shader", "0");
                model.SetAttributeValue("scale", "0.0018");
                model.SetAttributeValue("allowXRotation", "true");
                model.SetAttributeValue("allowYRotation", "true");
                model.SetAttributeValue("allowZRotation", "true");
                model.SetAttributeValue("posX", "1.5");
                model.SetAttributeValue("posY", "-1.5");
                model.SetAttributeValue("posZ", "0.0");
                model.SetAttributeValue("rotX", "0.0");
                model.SetAttributeValue("rotY", "0.0");
                model.SetAttributeValue("rotZ", "0.0");
            }
            return hotspot;
        }
        private XElement CreateSoundHotspot(XElement parent, string pan, string tilt, string text, string scaleH, string distanceH, string path, string falloff)
        {
            // Matched on path; a new sound child gets the given falloff and a volume of 0.6.
            XElement hotspot = CreateHotspot(parent, pan, tilt, text, scaleH, distanceH, "sound", "path", path, true);
            XElement sound = hotspot.LoadOrCreate("sound", "path", path, true, true);
            if (!sound.HasAttributes)
            {
                sound.SetAttributeValue("path", path);
                sound.SetAttributeValue("falloff", falloff);
                sound.SetAttributeValue("volume", 0.6f);
            }
            return hotspot;
        }
        private XElement CreateHotspot(XElement parent, string pan, string tilt, string text, string scaleH, string distanceH, string neededChild, string uniqueAttribute, string uniqueDesiredValue)
        {
            return CreateHotspot(parent, pan, tilt, text, scaleH, distanceH, neededChild, uniqueAttribute, uniqueDesiredValue, false);
        }
        private XElement CreateHotspot(XElement parent, string pan, string tilt, string text, string scaleH, string distanceH, string neededChild,
            string uniqueAttribute, string uniqueDesiredValue, bool ignorCase)
        {
            // The shorter overloads end in the fourteen-argument one with tour false, no icon,
            // visibility "visible" and iconType "auto", and ignorCase false unless given.
            return CreateHotspot(parent, pan, tilt, text, scaleH, distanceH, false, string.Empty, "visible", "auto", neededChild, uniqueAttribute, uniqueDesiredValue, ignorCase);
        }
        private XElement CreateHotspot(XElement parent, string pan, string tilt, string text, string scaleH, string distanceH,
            bool tour, string icon, string visibility, string iconType, string neededChild, string uniqueAttribute, string uniqueDesiredValue)
        {
            return CreateHotspot(parent, pan, tilt, text, scaleH, distanceH, tour, icon, visibility, iconType, neededChild, uniqueAttribute, uniqueDesiredValue, false);
        }
        private XElement CreateHotspot(XElement parent, string pan, string tilt)
        {
            // Always appends a new hotspot holding only pan and tilt, without looking for an
            // existing one.
            XElement hotspot = new XElement("hotspot");
            parent.Add(hotspot);
            hotspot.SetAttributeValue("pan", pan);
            hotspot.SetAttributeValue("tilt", tilt);
            return hotspot;
        }

        private XElement CreateHotspot(XElement parent, string pan, string tilt, string text, string scaleH, string distanceH,
            bool tour, string icon, string visibility, string iconType, string neededChild, string uniqueAttribute, string uniqueDesiredValue, bool ignorCase)
        {
            // An existing hotspot is returned unchanged, so its position and text survive rescans.
            // For slideshow and sound hotspots a containment match is enough, so a new url "Hall/"
            // reuses a hotspot whose url is "BigHall/".
            XElement hotspot = CheckForHotspot(parent, neededChild, uniqueAttribute, uniqueDesiredValue, ignorCase, (neededChild == "slideshow" || neededChild == "sound"));
            if (hotspot == null)
            {
                hotspot = new XElement("hotspot");
                parent.Add(hotspot);
                hotspot.SetAttributeValue("text", text);
                hotspot.SetAttributeValue("scaleH", scaleH);
                hotspot.SetAttributeValue("distanceH", distanceH);
                hotspot.SetAttributeValue("pan", pan.ToString());
                hotspot.SetAttributeValue("tilt", tilt.ToString());
                if (uniqueAttribute != "sound")
                {
                    hotspot.SetAttributeValue("tourHotspot", tour);
                    hotspot.SetAttributeValue("color", string.Empty);
                    hotspot.SetAttributeValue("icon", icon);
                    hotspot.SetAttributeValue("visibility", visibility);
                    // iconType is left out when empty.
                    if (iconType != string.Empty)
                    {
                        hotspot.SetAttributeValue("iconType", iconType);
                    }
                }
            }
            return hotspot;
        }
        public XElement CreateHotspotTextIsIdentifier(XElement parent, string pan, string tilt, string text)
        {
            // Points of interest are identified by their text alone and use the POI default scale
            // and distance.
            return CreateHotspotTextIsIdentifier(parent, pan, tilt, text, getDefaultValue(parent.Document, "POI", true), getDefaultValue(parent.Document, "POI", false));
        }
        private XElement CreateHotspotTextIsIdentifier(XElement parent, string pan, string tilt, string text, string scaleH, string distanceH)
        {
            // Attributes are set only when the hotspot has none, so an existing one with the same
            // text keeps its position.
            XElement hotspot = parent.LoadOrCreate("hotspot", "text", text);
            if (!hotspot.HasAttributes)
            {
                hotspot.SetAttributeValue("pan", pan);
                hotspot.SetAttributeValue("tilt", tilt);
                hotspot.SetAttributeValue("text", text);
                hotspot.SetAttributeValue("scaleH", scaleH);
                hotspot.SetAttributeValue("distanceH", distanceH);
                hotspot.SetAttributeValue("color", string.Empty);
            }
            return hotspot;
        }
        public void ReplaceValueInXML(XDocument xml, string tag, string attribute, string currentValue, string newValue)
        {
            // Replaces every occurrence of currentValue in the attribute of each tag element at
            // any depth, also inside longer values: replacing "3_1" with "3_2" turns "13_1" into
            // "13_2" as well. An empty currentValue makes String.Replace throw an
            // ArgumentException.
            var elements = xml.Root.Descendants(tag);
            foreach (XElement element in elements)
            {
                XAttribute attr = element.Attribute(attribute);
                if (attr != null && attr.Value.Contains(currentValue))
                {
                    attr.Value = attr.Value.Replace(currentValue, newValue);
                }
            }
        }
        public void RemoveTagWithChildTagValueFromXML(XDocument xml, string tag, string childtag, string attribute, string currentValue)
        {
            // Matches are exact. For example, tag hotspot, childtag location, attribute id and
            // value "2_1" drops every hotspot linking to 2_1; the snapshot list lets elements be
            // removed inside the loop.
            var elements = xml.Root.Descendants(tag).ToList();
            foreach (XElement element in elements)
            {
                XElement childelement = element.Element(childtag);
                if (childelement != null && childelement.Attribute(attribute) != null && childelement.Attribute(attribute).Value == currentValue)
                {
                    element.Remove();
                }
            }
        }
        /*location has lensfalareFX
         */
        public bool has3DEffectsLensFlareHotspot(XDocument xml, string id)
        {

            // Checks lens flares held inside hotspots, the form addHotspot3DType writes; every
            // hotspot is visited even after a match, and an effect3D without type3D throws.
            bool hasit = false;
            XElement location = xml.Root.GetElementByAttributeValue("location", "id", id);
            var hotspot = location.Elements("hotspot").InDocumentOrder();

            foreach (var p in hotspot)
            {
                XElement effect = p.Element("effect3D");
                if (effect != null && effect.Attribute("type3D").Value == "lensFlare")
                {
                    hasit = true;
                }

            }
            return hasit;
        }

        public void addHotspot3DType(XDocument xml, string id, string fx, float pan, float tilt)
        {
            XElement location = xml.Root.GetElementByAttributeValue("location", "id", id);
            // Appends a new hotspot at the given pan and tilt that carries an effect3D of type3D
            // lensFlare; nothing is looked up first, so each call adds one more.
            XElement effect = new XElement("effect3D");
            XAttribute effect_attribut = new XAttribute("type3D", "lensFlare");
            effect.Add(effect_attribut);
            var addeffect = CreateHotspot(location, pan.ToString(), tilt.ToString());
            addeffect.Add(effect);

        }

        public void removeHotspot3DType(XDocument xml, string id, string fx)
        {

            // Removes only the last lens flare hotspot in document order, since the loop keeps
            // overwriting its pick; a location without one is logged and left unchanged.
            XElement location = xml.Root.GetElementByAttributeValue("location", "id", id);
            XElement hotspotToRemove = null;
            var hotspot = location.Elements("hotspot").InDocumentOrder();
            foreach (var p in hotspot)
            {
                XElement effect = p.Element("effect3D");
                if (effect != null && effect.Attribute("type3D").Value == "lensFlare")
                {
                    hotspotToRemove = p;
                }

            }
            if (hotspotToRemove == null)
            {
                Debug.Log("Null at ID: " + id);

            }
            else
                hotspotToRemove.Remove();

        }
        public int checkTheTourLinkTypeOfHotspot(XDocument xml, string selfId, string currentId)
        {
            int tourLinkType = 0; // the hotspot is in both locations distinct

            // A missing currentId location also gives 0.
            if (locationHasAHotSpotToSpecificID(xml.Root, currentId, selfId))
            {
                tourLinkType = 1; // in current location is the hotspot for selected id. Self Id is currentId.
            }
            return tourLinkType;
        }

        public void removeHotspot(XDocument xml, string locationId, string toID)
        {
            // Removes only the last hotspot in locationId that links to toID, leaving earlier
            // ones; a location child without an id throws.
            XElement location = xml.Root.GetElementByAttributeValue("location", "id", locationId);
            XElement hotspotToRemove = null;
            var hotspot = location.Elements("hotspot").InDocumentOrder();
            foreach (var p in hotspot)
            {
                XElement connection = p.Element("location");
                if (connection != null && connection.Attribute("id").Value == toID)
                {
                    hotspotToRemove = p;
                }

            }
            if (hotspotToRemove != null)
                hotspotToRemove.Remove();

        }

        private bool locationHasAHotSpotToSpecificID(XElement root, string currenid, string toID)
        {
            // Returns false when no location currenid exists; otherwise true on the first hotspot
            // whose location child has id toID.
            XElement loc = root.GetElementByAttributeValue("location", "id", currenid);

            if (loc != null)
            {
                foreach (XElement hotspot in loc.Elements("hotspot"))
                {
                    if (hotspot.Element("location") != null && hotspot.Element("location").Attribute("id").Value == toID)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /*current location gets a location link
         */
        public void createLocationHotspotInSpecificLocation(XDocument xml, string locationId, string goalId, string pan, string tilt, string text, string scaleH, string distanceH, string goalPan, string goalTilt)
        {

            // Adds a link from locationId to goalId only, unless one already exists; the reverse
            // link needs a separate call. Tour flag, icon, visibility and iconType get the
            // CreateHotspot defaults, and goal attributes are set only on a fresh location child.
            XElement location = xml.Root.GetElementByAttributeValue("location", "id", locationId);




            if (locationHasAHotSpotToSpecificID(xml.Root, locationId, goalId))
            {
                return;

            }
            else
            {
                XElement hotspot = CreateHotspot(location, pan, tilt, text, scaleH, distanceH, "location", "id", goalId);
                XElement tourlocation = hotspot.LoadOrCreate("location", "id", goalId);
                if (!tourlocation.HasAttributes)
                {
                    tourlocation.SetAttributeValue("id", goalId);
                    tourlocation.SetAttributeValue("goalPan", goalPan);
                    tourlocation.SetAttributeValue("goalTilt", goalTilt);
                }
            }
        }
        public static bool IsInvalidFilename(string str)
        {
            // Returns true on the first character outside ASCII digits, ASCII letters, space and .
            // - _ @ & +; an empty string is valid. The set has to match RemoveSpecialCharacters so
            // a cleaned name never counts as invalid again.
            foreach (char c in str)
            {
                if (!((c >= '0' && c <= '9') || (c >= 'A' && c <= 'Z') || (c >= 'a' && c <= 'z') || c == ' ' || c == '.' || c == '-' || c == '_' || c == '@' || c == '&' || c == '+'))
                {
                    return true;
                }
            }
            return false;
        }
        public static string RemoveSpecialCharacters(string str)
        {
            // Keeps the characters IsInvalidFilename accepts, spells lowercase ä, ö, ü and ß as
            // ae, oe, ue and ss, and drops everything else, uppercase umlauts included: "Café
            // Grün!" becomes "Caf Gruen". A name made only of dropped characters becomes empty.
            StringBuilder sb = new StringBuilder();
            foreach (char c in str)
            {
                if ((c >= '0' && c <= '9') || (c >= 'A' && c <= 'Z') || (c >= 'a' && c <= 'z') || c == ' ' || c == '.' || c == '-' || c == '_' || c == '@' || c == '&' || c == '+')
                {
                    sb.Append(c);
                }
                else if (c == 228) // ä
                {
                    sb.Append("ae");
                }
                else if (c == 246) // ö
                {
                    sb.Append("oe");
                }
                else if (c == 252) // ü
                {
                    sb.Append("ue");
                }
                else if (c == 223) // ß
                {
                    sb.Append("ss");
                }
            }
            return sb.ToString();
        }
        public static System.Drawing.Bitmap ResizeImage(System.Drawing.Image image, int width, int height, bool keepAspect = false)
        {
            // With keepAspect, landscape images keep the requested width and derive the height,
            // others keep the height and derive the width: 4000×2000 at width 1024 gives height
            // 512. The caller owns the returned Bitmap and must dispose it; a width or height of 0
            // makes the Bitmap constructor throw.
            if (keepAspect)
            {
                float ratio;
                if (image.Width > image.Height)
                {
                    ratio = (float)image.Height / (float)image.Width;
                    height = (int)System.Math.Round(width * ratio);
                }
                else
                {
                    ratio = (float)image.Width / (float)image.Height;
                    width = (int)System.Math.Round(height * ratio);
                }
                Debug.Log("Keeping aspeact Ratio: Original: " + image.Width + " - " + image.Height + " -- New: " + width + " - " + height + " (" + ratio + ")");
            }
            var destRect = new System.Drawing.Rectangle(0, 0, width, height);
            var destImage = new System.Drawing.Bitmap(width, height);

            // Copies the source DPI so the resized bitmap keeps the same resolution metadata.
            // libgdiplus reports 0 dpi where GDI+ reports 96 (JPEGs without a density), and 0 is refused.
            if (image.HorizontalResolution > 0)
                destImage.SetResolution(image.HorizontalResolution, image.VerticalResolution);

            using (var graphics = System.Drawing.Graphics.FromImage(destImage))
            {
                // SourceCopy writes pixels without blending, so transparency is copied as is, and
                // the high-quality modes give bicubic resampling.
                graphics.CompositingMode = System.Drawing.Drawing2D.CompositingMode.SourceCopy;
                graphics.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.HighQuality;
                graphics.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;
                graphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;
                graphics.PixelOffsetMode = System.Drawing.Drawing2D.PixelOffsetMode.HighQuality;

                using (var wrapMode = new System.Drawing.Imaging.ImageAttributes())
                {
                    // TileFlipXY mirrors pixels beyond the edges while sampling, which keeps a
                    // faint border from appearing along the image edges.
                    wrapMode.SetWrapMode(System.Drawing.Drawing2D.WrapMode.TileFlipXY);
                    graphics.DrawImage(image, destRect, 0, 0, image.Width, image.Height, GraphicsUnit.Pixel, wrapMode);
                }
            }

            return destImage;
        }
    }
}
