/*
 * Edits the tour XML held in locationsDoc in place: category renames, video controls, a location's
 * start view and north correction, hotspot positions and targets, tour-hotspot flags, hotspot
 * names, the global picture time, hotspot icon cycling and location order. Most methods walk the
 * root "location" elements and compare ids after padding short ids to the "1_<n>" form. Hotspots
 * are picked either by their index in document order or by the id in their nested "location"
 * element, which names the location they lead to. Edits are written out through saveTour;
 * changeNorthCorrection calls both relative helpers with saveConfig false and saves once at the
 * end.
 */
using PriroRex;
using System;
using System.Globalization;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using System.Xml.Linq;
using UnityEngine.UI;
using System.Drawing;  // dll, need reference
using System.Net.FtpClient;
using UnityEngine.Networking;
using UnityEngine;
using System.Xml.XPath;
using UnityEngine.Events;
using UnityEngine.EventSystems;

public partial class lanroLia_XML : MonoBehaviour {

    /// <summary>
    /// Replaces the old name where it is a whole part of the category path, so renaming "Hall"
    /// leaves "Hallway" as it is.
    /// </summary>
    public void setCategoryName(string oldCategoryName, string newCategoryName) {
        // Splits each category path on '/' and swaps only exact parts, so renaming "Hall" to
        // "Lobby" turns "Floor/Hall/Hallway" into "Floor/Lobby/Hallway".
        List<XElement> locationsToChange = getElementsOfLocationsWithContainsACategoryName(oldCategoryName);
        foreach (XElement locationElement in locationsToChange) {
            string categoryString = locationElement.Attribute("category").Value;
            string changedStringCategory = string.Join("/", categoryString.Split('/').Select(part => part == oldCategoryName ? newCategoryName : part).ToArray());
            locationElement.Attribute("category").Value = changedStringCategory;
        }
        // One save after every matching location is rewritten, then the location list is reset.
        saveTour();
        resetLocationList();
    }

    public void setShowVideoControls(string locationId, bool activate) {
        // The current state is read first, so saveTour only runs when the requested state differs;
        // asking for the state that already exists does nothing.
        bool hasPanoramaVideoControls = miteTraTourGenerator.HasPanoramaVideoControls(locationsDoc, locationId);
        if (activate) {
            if (!hasPanoramaVideoControls) {
                miteTraTourGenerator.Add360VideoControls(locationsDoc, locationId);
                saveTour();
            }
        } else {
            if (hasPanoramaVideoControls) {
                miteTraTourGenerator.Remove360VideoControls(locationsDoc, locationId);
                saveTour();
            }
        }
    }

    public void changeStartRotation(string locationId, float startPan, float startTilt) {
        IEnumerable<XElement> locList = locationsDoc.Root.Elements("location");

        foreach (var loc in locList) {
            string id = loc.Attribute("id").Value;

            // Ids under three characters are parsed as integers and prefixed, so "7" and "07" both
            // become "1_7"; a short non-numeric id such as "ab" throws a FormatException, and
            // longer ids are compared unchanged.
            if (id.Length < 3) {
                id = "1_" + int.Parse(id);
            }
            // locationId is padded on the first pass only; afterwards its length is at least three
            // and the check no longer fires.
            if (locationId.Length < 3) {
                locationId = "1_" + int.Parse(locationId);
            }

            // In some cases the location-ids must be integers - then just change this method
            var oneLocationId = id;
            string title = loc.Attribute("title").Value;
            Debug.Log("Location: " + oneLocationId + " " + title);

            // The first match takes the new start pan and tilt and ends the loop.
            if (oneLocationId.Equals(locationId)) {
                loc.SetAttributeValue("pan", startPan);
                loc.SetAttributeValue("tilt", startTilt);
                break;
            }
        }
        // Saves even when no location matched.
        saveTour();
    }

    public void changeNorthCorrection(string locationId, float northCorrection) {
        IEnumerable<XElement> locList = locationsDoc.Root.Elements("location");
        // Stays 0 when no location matches, so the hotspot shift below is then the full new value.
        float prevNorthCorrection = 0;
        foreach (var loc in locList) {
            string id = loc.Attribute("id").Value;

            if (id.Length < 3) {
                id = "1_" + int.Parse(id);
            }
            if (locationId.Length < 3) {
                locationId = "1_" + int.Parse(locationId);
            }

            // In some cases the location-ids must be integers - then just change this method
            var oneLocationId = id;
            string title = loc.Attribute("title").Value;
            Debug.Log("Location: " + oneLocationId + " " + title);

            if (oneLocationId.Equals(locationId)) {
                // save old northcorrection to calculate difference
                if (loc.Attribute("northCorrection") != null && float.TryParse(loc.Attribute("northCorrection").Value, NumberStyles.Float, CultureInfo.InvariantCulture, out prevNorthCorrection)) {
                }
                else {
                    prevNorthCorrection = 0;
                }

                loc.SetAttributeValue("northCorrection", northCorrection);

                break;
            }
        }

        //turn all hotspot positions by northCorrection pan 360°
        changeHotspotsPositionRelative(locationId, northCorrection - prevNorthCorrection, 0, false);

        // turn all target rotations of hotspots with the same angles
        changeHotspotTargertRotationRelative(locationId, northCorrection - prevNorthCorrection, 0, false); // minus because the value stays the same if not changed

        saveTour();
    }

    /// <summary>
    /// Unlike the other lookups, this scans the hotspots of all locations and changes those whose
    /// target id equals locationId, not the hotspots inside that location.
    /// </summary>
    public void changeHotspotTargertRotationRelative(string locationId, float pan, float tilt, bool saveConfig) {
        IEnumerable<XElement> locList = locationsDoc.Root.Elements("location");

        foreach (var loc in locList) {
            // Short ids are padded as "1_<n>" before matching, on both sides.
            if (locationId.Length < 3) {
                locationId = "1_" + int.Parse(locationId);
            }

            // In some cases the location-ids must be integers - then just change this method
            IEnumerable<XElement> hList = loc.Elements("hotspot").InDocumentOrder();

            foreach (var h in hList) {
                XElement locationElement = h.Element("location");
                // Hotspots without a nested location element have no target and are skipped.
                if (locationElement != null) { // no location Element then no target so no rotation necessary
                    string id = locationElement.Attribute("id").Value;
                    if (id.Length < 3) {
                        id = "1_" + int.Parse(id);
                    }
                    if (id == locationId) {
                        XAttribute goalPanAttribute = locationElement.Attribute("goalPan");
                        XAttribute goalTiltAttribute = locationElement.Attribute("goalTilt");

                        // A missing goalPan or goalTilt counts as 0 before the shift is applied.
                        float goalPan = 0;
                        float goalTilt = 0;
                        if (goalPanAttribute != null) {
                            goalPan = float.Parse(goalPanAttribute.Value, CultureInfo.InvariantCulture);
                        }
                        if (goalTiltAttribute != null) {
                            goalTilt = float.Parse(goalTiltAttribute.Value, CultureInfo.InvariantCulture);
                        }

                        // Turn around 360 is the same, so no value over 360 necessary
                        goalPan -= pan; // Rechts + Links -
                        goalTilt += tilt; // Unten + Oben -

                        // C# % keeps the sign, so results stay between -360 and 360: goalPan 10
                        // with pan 40 becomes -30 and is stored as -30, not 330.
                        locationElement.SetAttributeValue("goalPan", goalPan % 360);
                        locationElement.SetAttributeValue("goalTilt", goalTilt % 360);
                    }
                }
            }

            // When saveConfig is true, saveTour runs once per location visited, after its hotspots
            // are handled.
            if (saveConfig) {
                saveTour();
            }
        }
    }

    /// <summary>
    /// Shifts every hotspot inside the matching location by the given pan and tilt; the first match
    /// ends the loop.
    /// </summary>
    public void changeHotspotsPositionRelative(string locationId, float pan, float tilt, bool saveConfig) {
        IEnumerable<XElement> locList = locationsDoc.Root.Elements("location");

        foreach (var loc in locList) {
            string id = loc.Attribute("id").Value;

            if (id.Length < 3) {
                id = "1_" + int.Parse(id);
            }
            if (locationId.Length < 3) {
                locationId = "1_" + int.Parse(locationId);
            }

            // In some cases the location-ids must be integers - then just change this method
            var oneLocationId = id;


            if (oneLocationId.Equals(locationId)) {
                IEnumerable<XElement> hList = loc.Elements("hotspot").InDocumentOrder();

                foreach (var h in hList) {
                    // Each hotspot must carry pan and tilt attributes in invariant-culture form; a
                    // missing one throws a NullReferenceException.
                    float h_pan = float.Parse(h.Attribute("pan").Value, CultureInfo.InvariantCulture);
                    float h_tilt = float.Parse(h.Attribute("tilt").Value, CultureInfo.InvariantCulture);

                    // Turn around 360 is the same, so no value over 360 necessary
                    h_pan -= pan;  // Negative because I don't need the relative value but the absolute value from start position when checking corrections
                    Debug.Log("new pan:" + pan);
                    h_tilt += tilt;

                    // Same signed modulo as the target rotation: pan 10 shifted by 30 is stored as
                    // -20.
                    h.SetAttributeValue("pan", h_pan % 360);
                    h.SetAttributeValue("tilt", h_tilt % 360);

                }
                // Saves only for a match with saveConfig true; changeNorthCorrection passes false
                // and saves once itself.
                if (saveConfig) {
                    saveTour();
                }

                break;
            }
        }
    }

    /// <summary>
    /// Sets an absolute goal view for one hotspot, picked by zero-based position among the
    /// location's hotspot elements.
    /// </summary>
    public void changeLocationHotspotTargetRotation(string locationId, int hotspotIndex, float pan, float tilt) {
        IEnumerable<XElement> locList = locationsDoc.Root.Elements("location");


        foreach (var loc in locList) {
            string id = loc.Attribute("id").Value;

            if (id.Length < 3) {
                id = "1_" + int.Parse(id);
            }
            if (locationId.Length < 3) {
                locationId = "1_" + int.Parse(locationId);
            }

            // In some cases the location-ids must be integers - then just change this method
            var oneLocationId = id;
            string title = loc.Attribute("title").Value;

            if (oneLocationId.Equals(locationId)) {
                IEnumerable<XElement> hList = loc.Elements("hotspot").InDocumentOrder();

                int currentHotspotCount = 0;
                foreach (var h in hList) {
                    // Counts past earlier hotspots: with hotspotIndex 2, the first two are skipped
                    // and the third is changed.
                    if (currentHotspotCount != hotspotIndex) {
                        currentHotspotCount += 1;
                        continue;
                    }
                    //if not 360 hotspot
                    XElement locationElement = h.Element("location");
                    // The chosen hotspot must contain a location element; one without a target
                    // would throw here.
                    locationElement.SetAttributeValue("goalPan", pan);
                    locationElement.SetAttributeValue("goalTilt", tilt);
                    break;
                }
                // Saves once the location is found, even if the index was past the last hotspot
                // and nothing changed.
                saveTour();
                break;
            }
        }
    }

    // old method with only 2 paramters
    public void changeHotspotPosition(string locationId, int hotspotIndex, float pan, float tilt) {
        // Scale 0 means only pan and tilt are written; distanceH and scaleH stay as they are.
        changeHotspotPosition(locationId, hotspotIndex, pan, tilt, 0, 0);
    }

    public void changeHotspotPosition(string locationId, int hotspotIndex, float pan, float tilt, float scale, float distance) {
        IEnumerable<XElement> locList = locationsDoc.Root.Elements("location");


        foreach (var loc in locList) {
            string id = loc.Attribute("id").Value;

            if (id.Length < 3) {
                id = "1_" + int.Parse(id);
            }
            if (locationId.Length < 3) {
                locationId = "1_" + int.Parse(locationId);
            }

            // In some cases the location-ids must be integers - then just change this method
            var oneLocationId = id;
            string title = loc.Attribute("title").Value;
            Debug.Log("Location: " + oneLocationId + " " + title);

            if (oneLocationId.Equals(locationId)) {
                IEnumerable<XElement> hList = loc.Elements("hotspot").InDocumentOrder();

                int currentHotspotCount = 0;
                foreach (var h in hList) {
                    if (currentHotspotCount != hotspotIndex) {
                        currentHotspotCount += 1;
                        continue;
                    }
                    h.SetAttributeValue("pan", pan);
                    h.SetAttributeValue("tilt", tilt);

                    // Distance and scale are written only with a non-zero scale; SetValue needs
                    // distanceH and scaleH to exist already on the hotspot.
                    if (scale != 0) {
                        h.Attribute("distanceH").SetValue(distance);
                        h.Attribute("scaleH").SetValue(scale);
                    }

                    break;
                }
                saveTour();
                break;
            }
        }
    }

    /// <summary>
    /// Ids are compared exactly here, with no "1_" padding, so currentID and loadID must match the
    /// stored form.
    /// </summary>
    public bool changeIfTOurHotspot(string currentID, string loadID, bool active) {
        IEnumerable<XElement> locList = locationsDoc.Root.Elements("location");
        bool somethingChanged = false;
        foreach (var loc in locList) {
            string id = loc.Attribute("id").Value;


            // In some cases the location-ids must be integers - then just change this method
            var loaction_id_in_file = id;

            if (currentID.Equals(loaction_id_in_file)) {
                IEnumerable<XElement> hList = loc.Elements("hotspot").InDocumentOrder();

                foreach (var h in hList) {
                    XElement hotspotLocation = h.Element("location");
                    if (hotspotLocation != null) { // no goal or target hotspot
                        string goalHotspotId = hotspotLocation.Attribute("id").Value;
                        // Only hotspots in location currentID that lead to loadID get the flag set
                        // to active.
                        if (goalHotspotId == loadID) {
                            //check if exists else add
                            XAttribute tourHotSpotAttrib = h.Attribute("tourHotspot");
                            if (tourHotSpotAttrib == null) {
                                // Stored as lowercase "true" or "false"; the check below ignores
                                // case, so an existing "True" counts as unchanged when active is
                                // true.
                                tourHotSpotAttrib = new XAttribute("tourHotspot", active.ToString().ToLower());
                                h.Add(tourHotSpotAttrib);
                                somethingChanged = true;
                            }
                            else {
                                // check if id or loaction_id_in_file need change
                                if (tourHotSpotAttrib.Value.ToUpper() != active.ToString().ToUpper()) {
                                    tourHotSpotAttrib.Value = active.ToString().ToLower();
                                    somethingChanged = true;
                                }
                            }
                        }

                    }
                }
            }
        }

        // After a change, every other hotspot in the same location is reset to false, whatever the
        // value of active. Example: location A links to B and C; flagging A→B as true sets C's
        // flag to false.
        if (somethingChanged) {
            IEnumerable<XElement> locListViceVersa = locationsDoc.Root.Elements("location");
            foreach (var loc in locListViceVersa) {
                string id = loc.Attribute("id").Value;
                if (currentID.Equals(id)) {
                    IEnumerable<XElement> hList = loc.Elements("hotspot").InDocumentOrder();

                    foreach (var h in hList) {
                        XElement hotspotLocation = h.Element("location");
                        if (hotspotLocation != null) {
                            string hotspotId = hotspotLocation.Attribute("id").Value;
                            if (hotspotId != loadID) {
                                //check if exists else add
                                XAttribute tourHotSpotAttrib = h.Attribute("tourHotspot");
                                if (tourHotSpotAttrib == null) {
                                    // XAttribute writes the bool in lowercase XML form, "false",
                                    // the same form the first pass uses.
                                    tourHotSpotAttrib = new XAttribute("tourHotspot", false);
                                    h.Add(tourHotSpotAttrib);
                                }
                                else {
                                    // bool.Parse accepts "true" or "false" in any case; any other
                                    // stored text throws a FormatException.
                                    if (bool.Parse(tourHotSpotAttrib.Value)) {
                                        // check if id or loaction_id_in_file need change
                                        tourHotSpotAttrib.SetValue(false);
                                    }
                                }
                            }
                        }

                    }
                }
            }

        }

        // One save covers both passes; the return value tells the caller whether anything was
        // written.
        if (somethingChanged) {
            saveTour();

        }

        return somethingChanged;
    }

    /// <summary>
    /// Renames every hotspot in location currentID that leads to loadID; ids are compared exactly,
    /// without padding.
    /// </summary>
    public bool changeHotspotname(string currentID, string loadID, string newHotspotName) {
        bool somethingChanged = false;
        IEnumerable<XElement> locList = locationsDoc.Root.Elements("location");

        foreach (var loc in locList) {
            string id = loc.Attribute("id").Value;


            if (currentID.Equals(id)) {
                IEnumerable<XElement> hList = loc.Elements("hotspot").InDocumentOrder();

                foreach (var h in hList) {
                    XElement hotspotLocation = h.Element("location");
                    if (hotspotLocation != null) { // no goal or target hotspot
                        string goalHotspotId = hotspotLocation.Attribute("id").Value;
                        if (goalHotspotId == loadID) {
                            //check if exists else add
                            if (h.Attribute("text").Value != newHotspotName) {
                                h.Attribute("text").Value = newHotspotName;
                                somethingChanged = true;

                                saveTour();
                            }
                        }

                    }
                }
            }
        }

        return somethingChanged;
    }


    public bool changePictureTime(string newSetting) {
        bool somethingChanged = false;

        // Nothing happens without a tourSettings element, but when it exists a globalPictureTime
        // child must exist too.
        XElement tourSettingsElement = locationsDoc.Root.Element("tourSettings");
        if (tourSettingsElement != null) {
            XElement globalPictureTimeSetting = tourSettingsElement.Element("globalPictureTime");
            // The setting is compared and stored as raw text; true is returned only when a
            // different value was saved.
            if (globalPictureTimeSetting.Value != newSetting) {
                globalPictureTimeSetting.Value = newSetting;
                somethingChanged = true;
                saveTour();
            }
        }



        return somethingChanged;
    }

    /// <summary>
    /// Moves one hotspot's icon to the next entry from getAllIcons, wrapping around, with an empty
    /// name as an extra step for no icon.
    /// </summary>
    public void switchThroughIconDicHotspot(int hotspotIndex, string locationId) {
        IEnumerable<XElement> locList = locationsDoc.Root.Elements("location");
        XElement hotspotElement = null;

        foreach (var loc in locList) {
            string id = loc.Attribute("id").Value;

            if (id.Length < 3) {
                id = "1_" + int.Parse(id);
            }
            if (locationId.Length < 3) {
                locationId = "1_" + int.Parse(locationId);
            }

            // In some cases the location-ids must be integers - then just change this method
            var oneLocationId = id;
            string title = loc.Attribute("title").Value;
            Debug.Log("Location: " + oneLocationId + " " + title);

            if (oneLocationId.Equals(locationId)) {
                IEnumerable<XElement> hList = loc.Elements("hotspot").InDocumentOrder();

                int currentHotspotCount = 0;
                foreach (var h in hList) {
                    if (currentHotspotCount != hotspotIndex) {
                        currentHotspotCount += 1;
                        continue;
                    }


                    hotspotElement = h;
                    break;
                }
                // Saves as soon as the location is found, before any icon change.
                saveTour();
                break;
            }
        }

        // If the location or index is not found, hotspotElement is still null and this throws a
        // NullReferenceException.
        string hotspotIconName = hotspotElement.Attribute("icon").Value;
        Dictionary<string, string> iconsDic = getAllIcons();
        // Adds the empty "no icon" step at the end of the cycle; Dictionary.Add throws if
        // getAllIcons already holds an empty key.
        iconsDic.Add(string.Empty, string.Empty);
        int i = 0;
        bool changeToNext = false;
        bool circleIfNecessary = false;
        // Uses the dictionary's enumeration order. With icons a and b plus the empty entry: a goes
        // to b, b goes to "", and "" wraps to a. An icon name not in the dictionary leaves the
        // hotspot unchanged.
        foreach (var element in iconsDic) {
            Debug.Log("Comparing Icons: " + hotspotIconName + " new Icon " + element.Key);
            if (changeToNext) {
                // change icon
                hotspotElement.Attribute("icon").Value = element.Key;
                saveTour();
                break;
            }

            if (element.Key == hotspotIconName) {
                if (i == iconsDic.Count - 1) { // because case is run through two items in one run so the end must be circled early on
                    circleIfNecessary = true;
                    break;
                }
                changeToNext = true;
            }
            i += 1;
        }

        // last item reached -> circle to the top
        if (circleIfNecessary) {
            // Only the first entry is written before the break, which gives the wrap-around to the
            // start of the cycle.
            foreach (var element in iconsDic) {
                // change icon
                hotspotElement.Attribute("icon").Value = element.Key;
                saveTour();
                break;
            }
        }
    }


    #region general helper functions
    /// <summary>
    /// Moves a location element to just after another one, or to the front when insertAfterId is
    /// null. It returns false if an element is not found and true when the ids are equal, with
    /// nothing moved. It does not save, so the caller must persist the new order.
    /// </summary>
    bool ChangeLocationOrder_Move(string idToBeMoved, string insertAfterId) {
        if (idToBeMoved != insertAfterId) {
            if (insertAfterId == null) {
                // insert at first position
                XElement elementToMove = PriroRex.XElementExtension.GetElementByAttributeValue(locationsDoc.Root, "location", "id", idToBeMoved);
                if (elementToMove == null) {
                    return false;
                }
                // Removing first keeps one node: in LINQ to XML, adding an element that still has
                // a parent adds a copy.
                elementToMove.Remove();
                // AddFirst puts the location before every child of the root, including any
                // non-location element such as tourSettings.
                locationsDoc.Root.AddFirst(elementToMove);
            }
            else {
                XElement elementToMove = PriroRex.XElementExtension.GetElementByAttributeValue(locationsDoc.Root, "location", "id", idToBeMoved);
                XElement referenceElement = PriroRex.XElementExtension.GetElementByAttributeValue(locationsDoc.Root, "location", "id", insertAfterId);
                if (elementToMove == null || referenceElement == null) {
                    return false;
                }
                elementToMove.Remove();
                referenceElement.AddAfterSelf(elementToMove);
            }
        }
        return true;
    }
    #endregion
}
