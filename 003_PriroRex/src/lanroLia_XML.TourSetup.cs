using System;
using System.Collections;
using System.Collections.Generic;
using System.Net.FtpClient;
using System.Xml.Linq;
using System.IO;
using System.Globalization;
using PriroRex;
using UnityEngine;
using UnityEngine.UI;

// Main data controller of XML and the setup 
// XML file and the locations.
public partial class lanroLia_XML : MonoBehaviour
{
    #region Setups

    /// <summary>
    /// Sets up the Location or VR Hotspots by Setups.
    /// </summary>
    /// <param name="h">
    /// The location XML string
    /// </param>
    /// <param name="hsi">
    /// The <see cref="lanroLia_HotSpotInfo"/>.
    /// </param>
    private void AssignScaleAndDistanceSetup(XElement h, lanroLia_HotSpotInfo hsi)
    {
        float scale;
        // A present and parseable scaleH is used as it stands; the empty block keeps the parsed
        // value.
        if (h.Attribute("scaleH") != null && float.TryParse(h.Attribute("scaleH").Value, NumberStyles.Float, CultureInfo.InvariantCulture, out scale)) { }
        else
        {
            // A scaleH that is missing or does not parse falls back to 1, but only a missing one
            // is written back; a present value that does not parse stays in the file unchanged.
            scale = 1f;
            if (h.Attribute("scaleH") == null)
            {
                XAttribute sdfh = new XAttribute("scaleH", "1");
                h.Add(sdfh);
                // Each missing attribute causes its own save, so a hotspot that lacks both scaleH
                // and distanceH writes the tour twice.
                saveTour();
            }    
        }
        hsi.scale = scale;

        float distancec;
        if (h.Attribute("distanceH") != null && float.TryParse(h.Attribute("distanceH").Value, NumberStyles.Float, CultureInfo.InvariantCulture, out distancec)) { }
        else
        {
            // Same rule as for the scale: a missing or unparseable distanceH gives 17, and only a
            // missing attribute is added to the document with that value.
            distancec = 17;
            if (h.Attribute("distanceH") == null)
            {
                XAttribute sdfh = new XAttribute("distanceH", "17");
                h.Add(sdfh);
                saveTour();
            }   
        }
        hsi.distance = distancec;
    }

    /// <summary>
    /// Sets up the Location or VR Hotspots by Pan and Tilt
    /// </summary>
    /// <param name="h">
    /// The location XML String
    /// </param>
    /// <param name="hsi">
    /// The <see cref="lanroLia_HotSpotInfo"/>.
    /// </param>
    private static void AssignPositionSetup(XElement h, lanroLia_HotSpotInfo hsi)
    {
        // Pan is stored with its sign flipped, so a stored pan of 30 gives hsi.pan -30. Both
        // attributes must be present and parse, or this throws.
        hsi.pan = -float.Parse(h.Attribute("pan").Value, CultureInfo.InvariantCulture);
        hsi.tilt = float.Parse(h.Attribute("tilt").Value, CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// Sets up the icons for the location and VR Hotspots.
    /// </summary>
    /// <param name="h">
    /// The location XML string
    /// </param>
    /// <param name="hsi">
    /// The <see cref="lanroLia_HotSpotInfo"/>.
    /// </param>
    private static void AssignIconSetup(XElement h, lanroLia_HotSpotInfo hsi)
    {
        if (h.Attribute("icon") != null)
        {
            hsi.iconName = h.Attribute("icon").Value;
        }

        if (h.Attribute("iconType") != null)
        {
            var iconType = h.Attribute("iconType").Value;
            switch (iconType)
            {
                case "rotation":
                    hsi.iconType = lanroLia_HotSpotInfo.IconType.rotation;
                    break;

                case "fade":
                    hsi.iconType = lanroLia_HotSpotInfo.IconType.fade;
                    break;

                case "solid":
                    hsi.iconType = lanroLia_HotSpotInfo.IconType.solid;
                    break;

                // An unknown iconType value becomes automatic, the same as a missing attribute.
                default:
                    hsi.iconType = lanroLia_HotSpotInfo.IconType.automatic;
                    break;
            }
        }
        else
        {
            hsi.iconType = lanroLia_HotSpotInfo.IconType.automatic;
        }

        // An empty color attribute leaves hsi.color at whatever it held before.
        if (h.Attribute("color") != null && h.Attribute("color").Value != string.Empty)
        {
            hsi.color = lanroLia_Tools.GetColorFromString(h.Attribute("color").Value);
        }
    }

    #endregion

    #region Getters
    public Color GetTourHotspotColor()
    {
        return miteTraTourGenerator.GetTourHotspotColor(locationsDoc);
    }


    private void createAllPatcherClasses()
    {
        // The order of this list is the upgrade order; a new patcher has to go at the end, after
        // the one whose new version is its old version, or a document gets patched out of
        // sequence.
        var p = new lanroLia_Patch48To98();
        allPatcherClasses.Add(p);
        var p2 = new lanroLia_Patch98To125();
        allPatcherClasses.Add(p2);
        var p3 = new lanroLia_Patch125To127();
        allPatcherClasses.Add(p3);
        var p4 = new lanroLia_Patch127To128();
        allPatcherClasses.Add(p4);
        var p5 = new lanroLia_Patch128To129();
        allPatcherClasses.Add(p5);
        var p6 = new lanroLia_Patch129TO130();
        allPatcherClasses.Add(p6);
        var p7 = new lanroLia_Patch130To131();
        allPatcherClasses.Add(p7);
        var p8 = new lanroLia_Patch131To132();
        allPatcherClasses.Add(p8);
        var p9 = new lanroLia_Patch132To133();
        allPatcherClasses.Add(p9);
        var p10 = new lanroLia_Patch133To134();
        allPatcherClasses.Add(p10);
        var p11 = new lanroLia_Patch134To135();
        allPatcherClasses.Add(p11);
        var p12 = new lanroLia_Patch135To136();
        allPatcherClasses.Add(p12);
        var p13 = new lanroLia_Patch136To137();
        allPatcherClasses.Add(p13);
        var p14 = new lanroLia_Patch137To138();
        allPatcherClasses.Add(p14);
        var p15 = new lanroLia_Patch138To139();
        allPatcherClasses.Add(p15);
        var p16 = new lanroLia_Patch139To140();
        allPatcherClasses.Add(p16);

    }

    #region PublicMethods


    /// <summary>
    /// Patches the old XML Setup to fit the new on
    /// </summary>
    private void patchTheXMLIfNeeded()
    {
        bool needSave = false;
        // Each call adds another full set of patchers to allPatcherClasses, so a second call in
        // the same run would walk every patch step twice.
        createAllPatcherClasses();
        
        // The version is read once, before any patch runs, so the comparison below does not see
        // the version entries that each patcher writes into the document.
        int curVersion = getMediaXMLVersion();
        Debug.Log("CurrentMediaVersion: " + curVersion);
        foreach (var patcher in allPatcherClasses)
        {
            // Patchers run in list order and each runs only when the version read at the start is
            // below its target, so a document already at a given version skips the earlier
            // patchers and runs every later one in one pass.
            if (curVersion < patcher.newVersionNumber)
            {
                patcher.patch(locationsDoc);
                patcher.updateMediaVersionEntry(locationsDoc);
                Debug.Log("Running Patcher for Version: " + patcher.oldVersionNumber + " to " + patcher.newVersionNumber);
                needSave = true;
            }
        }

        if (needSave)
            saveTour();
    }




    /// <summary>
    /// Fades out system and loads xml
    /// </summary>
    private void chageTourAfterFade()
    {
        // The flag is set before level 0 is loaded, so the reloaded scene can tell a tour change
        // apart from a cold start.
        SOFTRESTARTTRIGGER = true;
        Application.LoadLevel(0);
    }

    /// <summary>
    /// Changes the tour by a path input.
    /// </summary>
    /// <param name="path">
    /// The path to the input
    /// </param>
    public void ChangeTour(string path, bool loadInstant)
    {
        // The tour change is saved to the settings only when persistentTourchange is set.
        ChangeTour(path, loadInstant, persistentTourchange);
    }

    public void ChangeTour(string path, bool loadInstant, bool persistent)
    {
        // Change setting value DefaultTourFolder on file system        
        bool valueChanged = updateSetting("DefaultValues", "DefaultTourFolder", path);
        // A started tour's folder outranks DefaultTourFolder, so scene 0 starts the new tour by name, as syncProject does.
        if (valueChanged && loadInstant && path.StartsWith("data_")) lanroLia_StartParameters.syncMediaTour = path.Substring("data_".Length);

        // Save settings if changed successfully, and if persistency is demanded
        if (valueChanged && persistent)
        {
            saveSettings();
            if (loadInstant)
            fade.FadeOut(chageTourAfterFade, 1, false);
        }
        else if (!valueChanged)
        {
            lanroLia_Notification.Warning("Error: Could not change tour.");
        }
        else if (!persistent)
        {
            // When the change is not persistent, the setting is changed but not saved before the
            // reload.
            if (loadInstant)
            fade.FadeOut(chageTourAfterFade,1, false);
        }
    }


    // Clears the ID2 list
    public void clearID2s()
    {
        // Delete the ID2 list
        var id2list = locationsDoc.Root.Element("id2list");
        // The old list is dropped and replaced with an empty one, so the XML and id2List are both
        // empty afterwards.
        if (id2list != null) id2list.Remove();

        // Create an empty ID2 list
        var id2listNew = new XElement("id2list");
        locationsDoc.Root.Add(id2listNew);

        // Empty the local ID2 list
        id2List.Clear();

        // Save the tour to disk
        saveTour();
    }

    // Collects all ID2 values from the XML
    // Execute on opening the XML file
    private void collectAllID2s()
    {
        // Get the ID2 list form the XML
        var id2list = locationsDoc.Root.Element("id2list");

        // In case there is no ID2 list yet, create an empty one
        if (id2list == null)
        {
            id2list = new XElement("id2list");
            // The list is added under the "config" element, while it is read from Root; the two
            // are the same only when the root element is named config.
            locationsDoc.Element("config").Add(id2list);
        }

        // Get all ID2 entries from the XML
        IEnumerable<XElement> id2entriesXML = id2list.Elements("id2");

        // Add each ID2, if not added yet
        foreach (var entry in id2entriesXML)
        {
            // Increase the counter for every entry
            id2Counter++;


            // If this ID2 is not in the runtime list, add it
            XAttribute attID = entry.Attribute("id");
            // An entry with an id attribute is keyed by that id. An entry without one is keyed by
            // the running counter and is skipped when its hash is already a value in the list.
            if ((attID != null && !id2List.ContainsKey(attID.Value)) ||
                (attID == null && !id2List.ContainsValue(entry.Value)))
            {
                // Checks if the id attribute exists
                if (attID != null)
                {
                    id2List.Add(attID.Value, entry.Value);
                }
                else
                {
                    id2List.Add(id2Counter.ToString(), entry.Value);
                }
            }
        }
    }

    // Adds one ID2, if it is not already in the ID2 list
    public void addOneID2(string id, string hash)
    {
        // If this ID2 is not in the runtime list, add it
        if ((id != string.Empty && !id2List.ContainsKey(id)) ||
            (id == string.Empty && !id2List.ContainsValue(hash)))
        {
            // Create an ID2 element
            var id2new = new XElement("id2", hash);

            // In case of a non-empty "id": Add this as XML attribute, too
            if (id != string.Empty)
            {
                id2new.SetAttributeValue("id", id);
            }

            // Add the ID2 to the ID2 list in the XML
            locationsDoc.Root.Element("id2list").Add(id2new);

            // Increase the ID2 counter
            id2Counter += 1;

            // Add the ID2 to the runtime list, too
            if (id != string.Empty)
            {
                id2List.Add(id, hash);
            }
            else
            {
                // The counter has already been incremented, so the generated key follows on from
                // the count of entries seen so far.
                id2List.Add(id2Counter.ToString(), hash);
            }
        }

        // Save the tour XML
        saveTour();
    }
    #endregion

    /// <summary>
    /// Parses the Loading Info notes.
    /// </summary>
    private void loadInfoNotes()
    {

        // Load showInfoNote (section loadingInfoNotesSettings)
        XElement tourSettings = locationsDoc.Root.Element("tourSettings");
        // tourSettings is taken to exist; a document without it throws here.
        XElement loadingInfoNotesSettings = tourSettings.Element("loadingInfoNotesSettings");
        if (loadingInfoNotesSettings != null)
        {
            var allLoadingInfonNotes = loadingInfoNotesSettings.Elements("loadingInfoNote");

            // enabled, scale, time and headDistance must all be present and parse, or loading
            // throws.
            showInfoNote = Boolean.Parse(loadingInfoNotesSettings.Attribute("enabled").Value);
            scaleForLoadingNotification = float.Parse(loadingInfoNotesSettings.Attribute("scale").Value, CultureInfo.InvariantCulture);
            timeForLoadingNotification = float.Parse(loadingInfoNotesSettings.Attribute("time").Value, CultureInfo.InvariantCulture);
            distanceForLoadingNotification = float.Parse(loadingInfoNotesSettings.Attribute("headDistance").Value, CultureInfo.InvariantCulture);

            // Pick up new attribute, and create it, if not found
            XAttribute showAlwaysAtt = loadingInfoNotesSettings.Attribute("showAlways");
            // Older documents lack showAlways. It is added as false and saved so that later reads
            // and changeShowWelcomeText find it.
            if (showAlwaysAtt == null)
            {
                showAlwaysAtt = new XAttribute("showAlways", false);
                loadingInfoNotesSettings.Add(showAlwaysAtt);
                saveTour();
            }
            showInfoNotesAlways = Boolean.Parse(showAlwaysAtt.Value);


            // Each note is keyed by locID, so a later note with the same locID replaces an earlier
            // one.
            foreach (var infoNote in allLoadingInfonNotes)
            {
                // create new entry
                if (!infoNotesDictionary.ContainsKey(infoNote.Attribute("locID").Value))
                {
                    Debug.Log("LoadingInfoNote: " + infoNote.Attribute("text").Value);

                    var fullInfoNotesStruct = new lanroLia_FullInfoNotesStruct(infoNote.Attribute("text").Value,
                        Boolean.Parse(infoNote.Attribute("enabled").Value));

                    infoNotesDictionary.Add(infoNote.Attribute("locID").Value, fullInfoNotesStruct);
                }
                else
                    // Update
                {
                    string locationId = infoNote.Attribute("locID").Value;
                    var fullInfoNotesStruct = new lanroLia_FullInfoNotesStruct(infoNote.Attribute("text").Value,
                        Boolean.Parse(infoNote.Attribute("enabled").Value));

                    infoNotesDictionary[locationId] = fullInfoNotesStruct;

                }
            }
        }
        else
        {
            showInfoNote = false;
        }
    }


    /// <summary>
    /// Creates or changes infonote inputs
    /// </summary>
    /// <param name="active">
    /// The input of the check toggle
    /// </param>
    /// <param name="id">
    /// The input of the id
    /// </param>
    /// <param name="content">
    /// The content of the whole notes.
    /// </param>
    public void createOrDeleteWelcomeText(bool active, string id, string content)
    {
        // Find section in Dom which as the tour settings.
        XElement tourSettings = locationsDoc.Root.Element("tourSettings");
        XElement loadingInfoNotesSettings = tourSettings.Element("loadingInfoNotesSettings");

        if (loadingInfoNotesSettings == null)
        {
            // If not found we will create this.
            loadingInfoNotesSettings = new XElement("loadingInfoNotesSettings");

            // A newly created section gets defaults for every attribute loadInfoNotes parses
            // except showAlways, which loadInfoNotes adds on its next read.
            XAttribute enables = new XAttribute("enabled", "true");
            XAttribute distance = new XAttribute("headDistance", "100");
            XAttribute time = new XAttribute("time", "1.5");
            XAttribute scale = new XAttribute("scale", "0.5");

            loadingInfoNotesSettings.Add(enables, distance, time, scale);

            // Add to the tour settings
            tourSettings.Add(loadingInfoNotesSettings);
        }

        // Wants to activate a InfoNote
        if (active)
        {
            var allLoadingInfonNotes = loadingInfoNotesSettings.Elements("loadingInfoNote");

            // For every child element with the name loadingInfoNote
            foreach (var infoNote in allLoadingInfonNotes)
            {
                // If id already exits than just change the text inside . 
                if (infoNote.Attribute("locID").Value == id)
                {
                    infoNote.Attribute("text").Value = content;
                    infoNote.Attribute("enabled").Value = "true";
                    saveTour();
                    resetLocationInfoNotes();

                    return;
                }
            }

            // Add and create a new Element of Info Notes
            XElement tmpInfoNote = new XElement("loadingInfoNote");
            XAttribute idNote = new XAttribute("locID", id);
            XAttribute ontentNode = new XAttribute("text", content);
            XAttribute enable = new XAttribute("enabled", "true");
            tmpInfoNote.Add(idNote);
            tmpInfoNote.Add(ontentNode);
            tmpInfoNote.Add(enable);
            loadingInfoNotesSettings.Add(tmpInfoNote);
            saveTour();
            resetLocationInfoNotes();
        }
        else
        {
            var allLoadingInfonNotes = loadingInfoNotesSettings.Elements("loadingInfoNote");

            // For every child element with the name loadingInfoNote
            foreach (var infoNote in allLoadingInfonNotes)
            {
                // Deactivating only clears the enabled flag, and nothing happens when no note has
                // this id. All matching notes are disabled, and the tour is saved once for each
                // match.
                if (infoNote.Attribute("locID").Value == id)
                {
                    infoNote.Attribute("enabled").Value = "false";

                    saveTour();
                    resetLocationInfoNotes();
                }
            }
        }
    }

    /// <summary>
    /// Changes the showWelcomText.
    /// </summary>
    /// <param name="newSetting">
    /// The new Setting. true or false in a string
    /// </param>
    /// <returns>
    /// True if is saved sucessfull in the data
    /// False if not
    /// </returns>
    public bool changeShowWelcomeText(string newSetting)
    {
        bool rt = false;

        // Find section in Dom which as the world settings.
        XElement tourSettings = locationsDoc.Root.Element("tourSettings");
        XElement loadingInfoNotesSettings = tourSettings.Element("loadingInfoNotesSettings");
        if (loadingInfoNotesSettings != null)
        {
            var newSettingAtt = loadingInfoNotesSettings.Attribute("showAlways");

            // Only an actual change is saved and reloaded; the same value returns false. This
            // throws when showAlways is missing.
            if (newSettingAtt.Value != newSetting)
            {
                newSettingAtt.Value = newSetting;
                saveTour();
                rt = true;
                resetLocationInfoNotes();
            }
        }


        return rt;
    }

    /// <summary>
    /// Resets the location's text information notificiations.
    /// </summary>
    private void resetLocationInfoNotes()
    {
        // The dictionary is cleared first, so notes removed from the XML do not survive the
        // reload.
        infoNotesDictionary.Clear();
        loadInfoNotes();
        showOptionalLoadingNot.resetLoadingNotification();
    }

    #endregion

    #region XML Setup

    /// <summary>
    /// Initializes the Setup XML string with default values, or
    /// copies existing values to a new Setup XML string
    /// </summary>
    /// <returns>
    /// The initial Setup XML string.
    /// </returns>
    private XDocument InitEmptySetupXML()
    {
        // tourSetup always starts null here, so a new document with a config root is always built,
        // and every section below is created with defaults.
        XDocument tourSetup = null;

        if (tourSetup == null) { tourSetup = new XDocument(); }
        if (tourSetup.Root == null) { tourSetup.Add(new XElement("config")); }

        // Load or create section "TourGeneratorDefaultValues" (Scale and Distance settings)
        XElement t = tourSetup.Root.LoadOrCreate("TourGeneratorDefaultValues");
        {
            // Create if not existing
            if (t.Element("location") == null)
            {
                XElement l = new XElement("location");
                l.Add(new XElement("DefaultScale", "0.25"));
                l.Add(new XElement("DefaultDistance", "6"));
                t.Add(l);
            }

            if (t.Element("location-tour") == null)
            {
                XElement l = new XElement("location-tour");
                l.Add(new XElement("DefaultScale", "0.3"));
                l.Add(new XElement("DefaultDistance", "6"));
                t.Add(l);
            }

            if (t.Element("slideshow") == null)
            {
                XElement ss = new XElement("slideshow");
                ss.Add(new XElement("DefaultScale", "1.2"));
                ss.Add(new XElement("DefaultDistance", "10"));
                t.Add(ss);
            }

            if (t.Element("POI") == null)
            {
                XElement poi = new XElement("POI");
                poi.Add(new XElement("DefaultScale", "0.3"));
                poi.Add(new XElement("DefaultDistance", "6"));
                t.Add(poi);
            }

            if (t.Element("sound") == null)
            {
                XElement sound = new XElement("sound");

                sound.Add(new XElement("DefaultScale", "1.753"));
                sound.Add(new XElement("DefaultDistance", "17.3"));

                t.Add(sound);
            }

            if (t.Element("rotatable3DObject") == null)
            {
                XElement rotatable3DObject = new XElement("rotatable3DObject");

                // This is the only default written from a number rather than a string; the XML
                // text is still "1".
                rotatable3DObject.Add(new XElement("DefaultScale", 1));
                rotatable3DObject.Add(new XElement("DefaultDistance", "17"));

                t.Add(rotatable3DObject);
            }
        }

        // Load or create section "tourSettings"
        XElement s = tourSetup.Root.LoadOrCreate("tourSettings");
        {
            // The defaults are written only into an empty tourSettings section; a section with any
            // child is left as it is.
            if (!s.HasElements)
            {
                // Special setting: Automatic Panorama change
                XElement a = new XElement("automaticPanoChange");
                a.SetAttributeValue("enabled", "false");
                a.SetAttributeValue("panoTime", "1.4");
               
                // New documents start at media version 128, so only the patchers whose new version
                // is above 128 act on them.
                XElement mediaVersion = new XElement("mediaVersion","128");
                // Special setting: Map color
                XElement c = new XElement("tourColor");
                c.SetAttributeValue("red", 0);
                c.SetAttributeValue("green", 90);
                c.SetAttributeValue("blue", 140);

                // Special setting: Start pano id
                XElement p = new XElement("startPanoramaId", "1_1");

                // Add everything one by one
                s.Add(p);
                s.Add(a);
                s.Add(c);
                s.Add(mediaVersion);
            }
        }

        // Return initial XML
        return tourSetup;
    }
   

    #endregion

    #region Helper Methods

    /// <summary>
    /// Checks the filenamess recursively for invalid charackters.
    /// </summary>
    /// <param name="source">
    /// The source folder for checking
    /// </param>
    private static void CheckFilenamessRecursivelyForInvalidCharackters(DirectoryInfo source)
    {
        // First, rename all invalid directory names under this folder
        foreach (DirectoryInfo directory in source.GetDirectories())
        {
            // Directories are renamed before recursing, and the DirectoryInfo then points to the
            // new path, so the recursion walks the renamed folder.
            if (PriroRex.MiteTraTourGenerator.IsInvalidFilename(directory.Name))
            {
                string cleanedName = PriroRex.MiteTraTourGenerator.RemoveSpecialCharacters(directory.Name);
                Debug.Log("Cleaner: Renaming " + directory.Name + " to " + cleanedName);

                string d = directory.FullName;
                // A trailing separator is trimmed first so that GetDirectoryName returns the
                // parent rather than the folder itself.
                if (d.EndsWith("/") || d.EndsWith(@"\")) d = d.Remove(d.Length - 1);
                directory.MoveTo(Path.GetDirectoryName(d) + "/" + cleanedName);
            }

            // Second, process all subdirectories
            CheckFilenamessRecursivelyForInvalidCharackters(directory);
        }

        // Process all files directly under this folder
        foreach (FileInfo file in source.GetFiles())
        {
            string filenameOnly = Path.GetFileName(file.FullName);

            // Delete unreadable system created hidden files
            if ( filenameOnly.StartsWith(".") || filenameOnly.Equals("Thumbs.db"))
            {
                Debug.Log("Cleaner: Deleting " + file.Name);
                file.Delete();
            } else if (PriroRex.MiteTraTourGenerator.IsInvalidFilename(Path.GetFileNameWithoutExtension(file.FullName)))
            {
                 // Rename all remaining invalid file names
                 string cleanedFileName = PriroRex.MiteTraTourGenerator.RemoveSpecialCharacters(Path.GetFileNameWithoutExtension(file.FullName)) + Path.GetExtension(file.FullName);
                Debug.Log("Cleaner: Renaming " + file.Name + " to " +cleanedFileName );

                // Rename in gile system
                file.MoveTo(System.IO.Path.Combine(file.DirectoryName, cleanedFileName));
            }
        }

    }

    /// <summary>
    /// Copies files and folders recursively from the source folder to the target folder.
    /// </summary>
    /// <param name='source'>
    /// Source folder.
    /// </param>
    /// <param name='target'>
    /// Target folder.
    /// </param>
    private static void CopyFilesRecursively(DirectoryInfo source, DirectoryInfo target)
    {
        // Process all subdirectories, create them in target too and process the subdirs recursively
        foreach (DirectoryInfo dir in source.GetDirectories())
            CopyFilesRecursively(dir, target.CreateSubdirectory(dir.Name));

        // Process all files directly under this folder
        foreach (FileInfo file in source.GetFiles())
            file.CopyTo(Path.Combine(target.FullName, file.Name));
    }

    /// <summary>
    /// As the name says forces the App to add the next and back links if they are not avaible
    /// </summary>
    /// <param name="tourSetup">
    /// The <see cref="XDocument"/>.
    /// </param>
    private void  ForceAddNextBack(XDocument tourSetup)
    {
        int addedHotspots = 0;
        float angle = 0;
        foreach (XElement hotspot in tourSetup.Root.Elements("location"))
        {
            // The angle resets for every location, so the next link sits at pan 0 and the previous
            // link at 20, or the previous link at 0 when there is no next link.
            angle = 0;
            string currentID = hotspot.Attribute("id").Value;
            // Links are added only to locations that have no location hotspots, so existing
            // navigation is left as it is.
            if (!LoactionHasLocationHotspots(tourSetup.Root, currentID))
            {
                string nextID = getNextId(tourSetup, currentID, +1);
                string prevID = getNextId(tourSetup, currentID, -1);

                // getNextId returns "-1" when there is no neighbour in that direction.
                if (nextID != "-1")
                {
                    XElement el = tourSetup.Root.GetElementByAttributeValue("location", "id", nextID);
                    if (el != null)
                    {
                        PriroRex.MiteTraTourGenerator.Instance.CreateLocationHotspot(hotspot, angle.ToString(), "-15", el.Attribute("title").Value, nextID, true);
                        Debug.Log("ADDED NEXT HOTSPOT");
                        angle = (angle + 20) % 360;
                        addedHotspots++;
                    }
                }

                if (prevID != "-1")
                {
                    XElement el = tourSetup.Root.GetElementByAttributeValue("location", "id", prevID);
                    if (el != null)
                    {
                        PriroRex.MiteTraTourGenerator.Instance.CreateLocationHotspot(hotspot, angle.ToString(), "-15", el.Attribute("title").Value, prevID, false); 
                        angle = (angle + 20) % 360;
                        Debug.Log("ADDED LAST HOTSPOT");
                        addedHotspots++;
                    }
                }
            }
        }

    }
    /// <summary>
    /// Gets the Visibilty type of a hotspot for runtime
    /// </summary>
    /// <param name="currentLocId">
    /// The current Location ID
    /// </param>
    /// <param name="goalID">
    /// The goal ID
    /// </param>
    /// <returns>
    /// The visibilty type.
    /// </returns>
    public string getVisbilityTypeOfHotspot(string currentLocId,string goalID)
    {
        XElement hsis = getHotspotElementByTwoIds(currentLocId, goalID);
        XAttribute vis = getVisiblityAttributeOfHotspot(hsis);
        // A hotspot without a visibility attribute counts as visible.
        if (vis == null)
        {
            return "visible";
        }

        return vis.Value;
    }


    /// <summary>
    /// Returns the hotspottype of a hotspot if its connecting a staic or rotatable type.
    /// </summary>
    /// <param name="selfID">
    /// The self element id of the hotspot
    /// </param>
    /// <param name="currentID">
    /// The current id of the goal
    /// </param>
    /// <returns>
    /// The value link type
    /// </returns>
    public int loadHotSpotLinkTyp(string selfID, string currentID)
    {
        return miteTraTourGenerator.checkTheTourLinkTypeOfHotspot(locationsDoc, selfID, currentID);
    }
    /// <summary>
    /// Gets the hotspotname if there is one
    /// </summary>
    /// <param name="currentID">
    /// The current Element
    /// </param>
    /// <param name="loadID">
    /// The load ID
    /// </param>
    /// <returns>
    /// The hotspotname
    /// </returns>
    public string getHotspotname( string currentID, string loadID)
    {
        string rt = string.Empty;
        IEnumerable<XElement> loc = locationsDoc.Root.Elements("location");
        foreach (XElement l in loc)
        {
            if (currentID.Equals(l.Attribute("id").Value))
            {
                var hls = l.Elements("hotspot").InDocumentOrder();
                // When several hotspots link to loadID, the text of the last one in document order
                // wins, and an empty string means no match.
                foreach (var h in hls)
                {
                    var locationElement = h.Element("location");
                    if (locationElement != null && locationElement.Attribute("id").Value == loadID)
                    {
                        rt = h.Attribute("text").Value;
                    }
                }
            }
        }
        return rt;
    }

    private void createAllRuntimeIDDictonary()
    {
        // By category (or without IDs): number the locations of each category path
        if (currentRunTimeIDType == runtimeIDType.byCategory || currentRunTimeIDType == runtimeIDType.noID)
        {
            // The numbering starts at 1 again for every category path. Only entries with a null
            // value are numbered and counted, and a location found under several paths keeps the
            // number from the last path.
            foreach (var catPath in allCategoryPaths)
            {
                int runCounter = 1;


                var catDict = getCategoryDictionary(catPath);
                foreach (var pair in catDict)
                {
                    if (pair.Value == null)
                    {
                        if (!allIDSAndLocationIndexNumbers.ContainsKey(pair.Key))
                        {
                            allIDSAndLocationIndexNumbers.Add(pair.Key, runCounter.ToString());
                        }
                        else
                        {
                            allIDSAndLocationIndexNumbers[pair.Key] = runCounter.ToString(); 
                        }
                        runCounter++;
                    }
                }
            }
        }
        else if (currentRunTimeIDType == runtimeIDType.allOver)
        {
            string[] getID = getIdList();
            int runCounter = 1;
            foreach (String idIterator in getID)
            {
                // Add throws on an ID already present, so this branch and the next expect a
                // dictionary without those IDs.
                allIDSAndLocationIndexNumbers.Add(idIterator, runCounter.ToString());
                runCounter++;
            }      
        }
        else if (currentRunTimeIDType == runtimeIDType.locationID)
        {
            string[] locationIDs = getIdList();
            foreach (String idIterator in locationIDs)
            {
                allIDSAndLocationIndexNumbers.Add(idIterator, idIterator);
            }
        }

        // For the collider setting
        // We need to ad the editor ids. So the com. script can find the id if a old or new version of the xml file is loaded!
        string[] editorID = getIdList();
        foreach (String idIterator in editorID)
        {
            allIDSAndLocationEditorNumbers.Add(idIterator, idIterator);
        }
    }


    /// <summary>
    /// Gets the runtime ID of a location
    /// </summary>
    /// <param name="locID">
    /// The location's ID
    /// </param>
    /// <returns>
    /// The runtime location id.
    /// </returns>
    public string getRuntimeIDOfLocation(string locID)
    {

        if (currentRunTimeIDType == runtimeIDType.noID)
        {
            // With noID the numbers are still built but never returned.
            return string.Empty;
        }

        // The indexer throws for an ID not collected in createAllRuntimeIDDictonary.
        return allIDSAndLocationIndexNumbers[locID];
    }


    /// <summary>
    /// Gets the runtime ID of a location
    /// </summary>
    /// <param name="locID">
    /// The location's ID
    /// </param>
    /// <returns>
    /// The runtime location id.
    /// </returns>
    public string getRuntimeIDOfLocationEditor(string locID)
    {
        return allIDSAndLocationEditorNumbers[locID];
    }

    public Dictionary<string,object> getLocationListWithHotspotConnection(string currentLocID)
    {
        Dictionary<string, object> rt = new Dictionary<string, object>();
        IEnumerable<XElement> loc = locationsDoc.Root.Elements("location");
        foreach (XElement l in loc)
        {
            if (l.Attribute("id").Value == currentLocID)
            {
                IEnumerable<XElement> hls = l.Elements("hotspot");
                foreach (XElement h in hls)
                {
                    var locationElement = h.Element("location");
                    if (locationElement != null)
                    {
                        // Two hotspots leading to the same location make Add throw.
                        rt.Add(locationElement.Attribute("id").Value, null);
                    }
                }
            }
        }
        return rt;
    }

    public void putCategoryAfterLocation(string categoryPath,string toID,string currentCategoryName)
    {
        List<XElement> ls = getElementsOfLocationsWithContainsACategoryName(currentCategoryName);

        XElement toEl = locationsDoc.Root.GetElementByAttributeValue("location", "id", toID);
        string toPath = toEl.Attribute("category").Value;
        int i = ls.Count - 1;
        // Locations are moved from the last to the first, each right after toID, so they end up
        // after toID in their original order.
        for (int pos = i; pos >= 0; pos--)
        {

            ChangeLocationOrder_Move(ls[pos].Attribute("id").Value, toID);
            string tempString = string.Empty;

            // The path is kept from the first segment equal to currentCategoryName onward. For
            // example, "A/B/C" moved for "B" under toPath "X" becomes "X/B/C".
            string[] splitedCat = ls[pos].Attribute("category").Value.Split('/');
            bool startwrite = false;
            foreach (string s in splitedCat)
            {
                if (s == currentCategoryName)
                {
                    startwrite = true;
                }
                if (startwrite)
                {
                    tempString = tempString + "/" + s;
                }
            }

            //could be dangerous as we dont check what is inside the string but its for start quit save at least
            string tempString2 = toPath + tempString;
            if (tempString2.Length > 0)
            {
                // With an empty toPath the joined path would start with "/", so that character is
                // removed.
                if (tempString2[0] == '/')
                {
                    tempString2 = tempString2.Remove(0, 1);
                }
            }
            ls[pos].Attribute("category").Value = tempString2;
        }

        saveTour();
        resetLocationList();

    }

    #endregion
}
