/*
 * Holds the static settings of lanroLia_XML and the methods that move tour locations between
 * categories and positions. The settings are static fields, so all instances and other classes
 * read and write one shared copy. The reordering methods find locations in locationsDoc, move them
 * with ChangeLocationOrder_Move, and rewrite their slash-separated category attribute. They then
 * call saveTour and resetLocationList, so each change is written before the location list is
 * rebuilt.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Xml;
using System.Xml.Linq;

using UnityEngine.Networking;

#pragma warning disable 618

public partial class lanroLia_XML : MonoBehaviour
{

    public enum runtimeIDType { allOver, byCategory, locationID, noID }
    public enum activateEditorMode { doubleClick, quintupleClick }

    public static bool CUSTOMFLAG = false;
    public static string CUSTOMTOURFOLDER = string.Empty;
    public static bool SOFTRESTARTTRIGGER = false;


    /// <summary>
    /// settingsDoc is private and static, so all instances of the class share one XmlDocument.
    /// </summary>
    private static System.Xml.XmlDocument settingsDoc = new System.Xml.XmlDocument();
    public static int facPort = 6666;
    public static bool useCustom = false; public static string serverIp = "127.0.0.1";
    public static int port = 6666, serverPort = 6666, updBroadcastPort = 6667; public static float crosshairFadeDistance = 3.0f;
    public static float crosshairFadeSpeed = 4.0f; public static bool useHttpServices = true; public static bool forceSteamVR = false; public static int oculusMode = 0; public static int cardboardMode = -1;
    public static bool skipServer = false; public static bool simpleHotspotNavigation = false; public static float vrTapSensitivity = 250.0f; public static bool lanMode = false;
    public static string tourFolder = string.Empty;
    public static string currentTourID = string.Empty;
    /// <summary>
    /// The array starts with three null entries.
    /// </summary>
    public static string[] browserURLS = new string[3];
    public static string startPanoramaId = "1_1";
    public static float inactivityResetTime = -1.0f;
    /// <summary>
    /// Static initializers run in text order, so this field takes "1_1" once at startup, and later
    /// changes to startPanoramaId do not carry over to it.
    /// </summary>
    public static string inactivityResetLocation = startPanoramaId;
    public static Dictionary<string, lanroLia_FullInfoNotesStruct> infoNotesDictionary = new Dictionary<string, lanroLia_FullInfoNotesStruct>();
    public static bool debugOutput = false;
    public static bool debugForce = false; public static bool webcamEnabled = false; public static int webcamResolution = 720;

    public static Dictionary<string, string> id2List = new Dictionary<string, string>();

    public static float VRRenderScale = 1.8f;

    public static bool spectatorMode = false;
    private static bool alreadyInitSpectatorMode = false;

    public static bool showGuidedTourArrow = false;

    public static bool showfpsCounter = false;

    public static float maxAlphaOfHotspots = 0.7f;
    public static float maxAlphaOfSlideshowSpots = 0.7f;
    public static bool LeadingMode = false;


    public static bool allowESCButton = true;
    public static bool DoubleClickOpensMenu = true;

    //proxies
    public static bool useHTTPProxy = false;
    public static string httpProxyURL = string.Empty;
    public static string httpProxyPort = string.Empty;
    public static string httpProxyUsername = string.Empty;
    public static string httpProxyPassword = string.Empty;



    public static float laserpointerSize = 1.0f;
    public static int customDeviceViewMode = 1;

    /// <summary>
    /// Matches the default that the 138 to 139 patch writes into tourSettings.
    /// </summary>
    public static float crosshairSize = 0.0375f;

    public static activateEditorMode currentActivateEditorMode = activateEditorMode.doubleClick; public static runtimeIDType currentRunTimeIDType = runtimeIDType.byCategory;
    //debug!!!
    public static bool CHECKINPUTFOLDER = false; public static bool RESCANDATAFODLER = false;













    //CustomColor 
    public static bool useCustomColors = false;

    public static bool hideAllHotspotsTexts = false, hideAllSlideshowTexts = false;

    public static bool useASWTrigger = true;

    /// <summary>
    /// Serializable lets Unity serialize the struct and show it in the editor when it is used as a
    /// field of a serialized object.
    /// </summary>
    [System.Serializable]
    public struct NamedUICustomColor
    {
        public string name;
        public lanroLia_CustomColorChanger customColorChanger;
    }

    //CustomUI
    public static bool useCustomTextures = false;


    public static bool load3DModelsAtStart = true;







    public void InitAllVars()
    {

    }

    public struct HotspotTargetInfo
    {
        public string sourceLocationId;
        public int hotspotIndex;
        public float targetPan;
        public float targetTilt;
    }


    /// <summary>
    /// For each location that getElementsOfLocationsWithContainsACategoryName returns, moves the
    /// category segment named currentCategoryName, together with every segment after it, under the
    /// prefix categoryPath + newName. Example: category "A/B/C" with currentCategoryName "B",
    /// categoryPath "X/" and newName "N" gives "X/N/B/C".
    /// </summary>
    public void createCategoryWithCategory(string categoryPath, string newName, string currentCategoryName)
    {
        List<XElement> locations = getElementsOfLocationsWithContainsACategoryName(currentCategoryName);

        string newPrefix = categoryPath + newName;

        int i, j;
        string categoryClear;
        for (i = locations.Count - 1; i >= 0; i--)
        {
            categoryClear = string.Empty;
            string[] subCategories = locations[i].Attribute("category").Value.Split('/');

            bool beginWriteSubCats = false;
            // Collection starts at the first segment equal to currentCategoryName and keeps all
            // later segments; if no segment matches, categoryClear stays empty and the category
            // becomes the prefix alone.
            foreach (string currentElementCategory in subCategories)
            {
                if (currentElementCategory == currentCategoryName)
                {
                    beginWriteSubCats = true;
                }
                if (beginWriteSubCats)
                {
                    categoryClear = categoryClear + "/" + currentElementCategory;
                }
            }

            string newCategoryName = newPrefix + categoryClear;

            // With an empty prefix, the result starts with the "/" placed before the first kept
            // segment, as in "/B/C", and this step cuts it to "B/C".
            if (newCategoryName.Length > 0 && newCategoryName[0] == '/')
            {
                newCategoryName = newCategoryName.Remove(0, 1);
            }

            locations[i].Attribute("category").Value = newCategoryName;
        }

        // The tour is saved before resetLocationList rebuilds the list from the changed document.
        saveTour();
        resetLocationList();

    }


    /// <summary>
    /// Works like createCategoryWithCategory, except that the new prefix is
    /// getCategoryPathBeforePath(toCategoryPath) and each affected location is also placed after
    /// the location found for toCategoryPath.
    /// </summary>
    public void putCategoryAfterCategory(string categoryPath, string toCategoryPath, string currentCategoryName)
    {
        List<XElement> locations = getElementsOfLocationsWithContainsACategoryName(currentCategoryName);

        XElement toLocation = getElementOfLocationWithSpecificCategoryPath(toCategoryPath);

        string newPrefix = getCategoryPathBeforePath(toCategoryPath);
        string toId = toLocation.Attribute("id").Value;

        int i, j;
        string categoryClear;
        // The moves run from the last location to the first against the same target; if
        // ChangeLocationOrder_Move inserts right after the target, this order keeps the moved
        // locations in their former relative order.
        for (i = locations.Count - 1; i >= 0; i--)
        {
            ChangeLocationOrder_Move(locations[i].Attribute("id").Value, toId);


            categoryClear = string.Empty;
            string[] subCategories = locations[i].Attribute("category").Value.Split('/');

            bool beginWriteSubCats = false;
            foreach (string currentElementCategory in subCategories)
            {
                if (currentElementCategory == currentCategoryName)
                {
                    beginWriteSubCats = true;
                }


                if (beginWriteSubCats)
                {
                    categoryClear = categoryClear + "/" + currentElementCategory;
                }
            }

            string newCategoryName = newPrefix + categoryClear;

            if (newCategoryName.Length > 0 && newCategoryName[0] == '/')
            {
                newCategoryName = newCategoryName.Remove(0, 1);
            }

            locations[i].Attribute("category").Value = newCategoryName;
           

        }

        saveTour();
        resetLocationList();


    }



    /// <summary>
    /// Moves fromID after toAfterID and copies the target's category onto it, so the moved location
    /// joins the target's group; the tour is saved after the move and again after the category
    /// change.
    /// </summary>
    public void putLocationAfterAnother(string fromID, string toAfterID)
    {
        ChangeLocationOrder_Move(fromID, toAfterID);
        saveTour();


        XElement fromLocation = PriroRex.XElementExtension.GetElementByAttributeValue(locationsDoc.Root, "location", "id", fromID);
        XElement toAfterLocation = PriroRex.XElementExtension.GetElementByAttributeValue(locationsDoc.Root, "location", "id", toAfterID);

        // Both ids must exist, and both locations must carry a category attribute.
        fromLocation.Attribute("category").Value = toAfterLocation.Attribute("category").Value;


        saveTour();

        resetLocationList();
    }

    /// <summary>
    /// Places the location after the one found for categoryPath and gives it the category that
    /// getCategoryPathBeforePath returns for that path, the same prefix putCategoryAfterCategory
    /// uses; a single saveTour covers both changes.
    /// </summary>
    public void putLocationAfterAnotherCategory(string fromID, string categoryPath)
    {
        XElement toLocation = getElementOfLocationWithSpecificCategoryPath(categoryPath);

        ChangeLocationOrder_Move(fromID, toLocation.Attribute("id").Value);       


        XElement fromLocation = PriroRex.XElementExtension.GetElementByAttributeValue(locationsDoc.Root, "location", "id", fromID);

        fromLocation.Attribute("category").Value = getCategoryPathBeforePath(categoryPath);

        saveTour();



        resetLocationList();
    }

















}
