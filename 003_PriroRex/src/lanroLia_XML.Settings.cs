/*
 * Reads, fills in and saves the application's settings, which live in an XML document at
 * //Settings/<category>/<name> and are written to settings.xml under rootPath. Both loadSetting
 * overloads and updateSetting call initDocs first if the documents are not yet initialized. They
 * resolve a setting through an XPath built from the category and name, and return an empty string
 * when the element is missing. loadAllSettings copies those strings into typed fields,
 * substituting defaults for absent or unparsable values and writing some corrected values back
 * through saveSettings. getAllSettingsAttributesForMenu first inserts missing defaults, then
 * describes each menu-editable setting with its current value and allowed choices.
 */
using System;
using System.Linq;
using System.Net.FtpClient;
using System.Xml;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Rect = UnityEngine.Rect;
using BestHTTP;
using System.Collections.Generic;

public partial class lanroLia_XML : MonoBehaviour {
    /// <summary>
    /// Builds the settings menu model, keyed by the label shown in the menu. Three elements are
    /// inserted with defaults before any value is read, so the menu entries that depend on them see
    /// a value. Each insertion is saved to disk at once.
    /// </summary>
    public Dictionary<string,object> getAllSettingsAttributesForMenu() {
        // loadSetting returns an empty string when the element is absent. In that case a
        // runtimeIDType element holding "noID" is appended under Parameters, which matches the
        // "Off" choice of the "Number in Menu" entry.
        if (loadSetting("Parameters", "runtimeIDType") == string.Empty) {
            XmlNode ParentNode = settingsDoc.SelectSingleNode("//Settings/Parameters");
            XmlNode newModelNode = settingsDoc.CreateNode(XmlNodeType.Element, "runtimeIDType", "");
            newModelNode.InnerText = "noID";
            ParentNode.AppendChild(newModelNode);
            saveSettings();
        }

        // Adds ActivateEditorMode with "doubleClick" when it reads as empty. loadAllSettings also
        // falls back to doubleClick for any other value.
        if (loadSetting("Parameters", "ActivateEditorMode") == string.Empty) {
            XmlNode ParentNode = settingsDoc.SelectSingleNode("//Settings/Parameters");
            XmlNode newModelNode = settingsDoc.CreateNode(XmlNodeType.Element, "ActivateEditorMode", "");
            newModelNode.InnerText = "doubleClick";
            ParentNode.AppendChild(newModelNode);
            saveSettings();
        }

        // Adds TourDeleteButton as "true" when it reads as empty. Under the "Presentation Safe
        // Mode" mapping below, "true" is shown as "off".
        if (loadSetting("Parameters", "TourDeleteButton") == string.Empty) {
            XmlNode ParentNode = settingsDoc.SelectSingleNode("//Settings/Parameters");
            XmlNode newModelNode = settingsDoc.CreateNode(XmlNodeType.Element, "TourDeleteButton", "");
            newModelNode.InnerText = "true";
            ParentNode.AppendChild(newModelNode);
            saveSettings();
        }

        // Each entry pairs a menu label with the XML element name, the value currently stored and
        // the category to write to. In allPossibleSettings the key is the stored value and the
        // value is the text shown. For example, GestureOffset "16" is displayed as "High", and
        // Presentation Safe Mode stores "false" when shown as "on". The Automatic Tour Start
        // choice stores DataTourPath with "data_" removed, so "data_demo" would be stored as
        // "demo". Entries built with isCustomButton carry no XML element; they only set a flag.
        Dictionary<string, object> avaiableSettingsAttributes = new Dictionary<string, object>() {
               {  "Conference Mode"     , new lanroLia_SettingsAttributesStruct("Conference Mode", "AutomaticStart", loadSetting("Parameters", "AutomaticStart"), "Parameters") { isInputField = false, allPossibleSettings=new Dictionary<string, string> { { "disabled", "Choose at Start" }, { "start", "Host Conference" }, { "join", "Join Conference" }, { "single", "Start Tour Alone" } } , toolTippHeadline = "Confernce", toolTippContent = "Recommended are 'Choose at Start' or 'Start Tour Alone'" } },
                {  "Conference Slideshow Sync"     , new lanroLia_SettingsAttributesStruct("Conference Slideshow Sync", "DefaultMultiUserSync", loadSetting("DefaultValues", "DefaultMultiUserSync"), "DefaultValues") { isInputField = false, allPossibleSettings=new Dictionary<string, string> { { "true", "true" }, { "false", "false" } } , toolTippHeadline = "Conference Slideshow Sync", toolTippContent = "Defines if slideshows should be synced in a multi user session." } },
                {  "Mirror via Web Receive"     , new lanroLia_SettingsAttributesStruct("Mirror via Web Receive", "SpectatorMode", loadSetting("Parameters", "SpectatorMode").ToLower(), "Parameters") { isInputField = false, allPossibleSettings=new Dictionary<string, string> { { "true", "Receive from Leader" }, {"false","Off"} } , toolTippHeadline = "Mirror via Web", toolTippContent = "Mirrors the view of the conference leader from one client to another." } },
		        {  "Start Editor"     , new lanroLia_SettingsAttributesStruct("Start Editor", "ActivateEditorMode", loadSetting("Parameters", "ActivateEditorMode"), "Parameters") { isInputField = false, allPossibleSettings=new Dictionary<string, string> { { "doubleClick", "2x space" }, { "quintupleClick", "10x space" }} , toolTippHeadline = "Start Editor", toolTippContent = "Defines how to activate the edit mode. On Gear VR use the back button." } },
                {  "Change Editor Password"     , new lanroLia_SettingsAttributesStruct() { isCustomButton = true, editorPassword=true , toolTippHeadline = "Editor Password", toolTippContent = "Be carefully! The password will be synced via internet and is directly valid for all Presentations. Contact us if you loose your password."} },
                {  "Your Name in Conference"     , new lanroLia_SettingsAttributesStruct("Your Name in Conference", "DefaultUsername", loadSetting("DefaultValues", "DefaultUsername"), "DefaultValues") { isInputField =true , toolTippHeadline = "Default Name", toolTippContent = "Your Usernaname. Shown under the Laserpointer." } },
                {  "Laserpointer & Guided Tour"     , new lanroLia_SettingsAttributesStruct("Laserpointer & Guided Tour", "DefaultLaserpointer", loadSetting("DefaultValues", "DefaultLaserpointer"), "DefaultValues") { isInputField = false, allPossibleSettings=new Dictionary<string, string> { { "false", "Off" }, { "true","On"}, { "GuidedTour","Guided Tour"} }, toolTippHeadline = "Laserpointer & Tour", toolTippContent = "On = a laserpointer is shown\nGuided Tour = an arrow helps to find the Guided Tour HotSpot" } },
                {  "Quality Setting"     , new lanroLia_SettingsAttributesStruct("Quality Setting", "QualitySetting", loadSetting("Parameters", "QualitySetting"), "Parameters") { isInputField = false, allPossibleSettings=new Dictionary<string, string> { { "low", "*" }, { "low1","**"},{ "low2","***"},{ "medium","****"},{ "high","*****"} }, toolTippHeadline = "Quality Settings", toolTippContent = "Choose between 5 predifined quality settings." } },
                {  "Show Welcome Text"     , new lanroLia_SettingsAttributesStruct() { isCustomButton = true, showWelcomeText=true , currentSetting = showInfoNotesAlways.ToString().ToLower(), settingName="Show Welcome Text" , 
                    allPossibleSettings = new Dictionary<string, string>() {
                    { "false", "Show Once" }, { "true","Always"},
                    },
                    toolTippHeadline = "Welcome Text",
                    toolTippContent = "Welcome Text on Location enter\nonce = only on first start\neverytime = on every start"
                }},
		{  "License & Logo Registration"     , new lanroLia_SettingsAttributesStruct() { isCustomButton = true, startLicense=true , toolTippHeadline = "License", toolTippContent = "Activates the licensing process."} },
		        {  "Picture Time"     , new lanroLia_SettingsAttributesStruct() { isCustomButton = true, isPictureTime=true , currentSetting = globalPictureTimeString, settingName="Picture Time", 
                    allPossibleSettings = new Dictionary<string, string>() {
                        { "2.0", "2.0 sec" }, { "3.5","3.5 sec"}, { "5.0","5.0 sec"}, { "7.0","7.0 sec"}, {"individual","Individual" }
                    }, toolTippHeadline = "Slideshow Duration", toolTippContent = "Sets the duration between the automatic change. For further options or for individual settings please see the documentation."
                }},
		{  "I Menu Response"     , new lanroLia_SettingsAttributesStruct("I Menu Response", "GestureOffset", loadSetting("Parameters", "GestureOffset"), "Parameters") { isInputField = false, allPossibleSettings=new Dictionary<string, string> { {"0","Off"}, {"6", "Low" }, { "16", "High"},{ "50", "Everytime" }}, toolTippHeadline = "I Menu Response", toolTippContent = "Defines how straight the head should be moved down to get the i button." } },
                {
                    "Number in Menu", new lanroLia_SettingsAttributesStruct("Number in Menu", "runtimeIDType", loadSetting("Parameters", "runtimeIDType"), "Parameters") {
                        isInputField = false,
                        allPossibleSettings = new Dictionary<string, string>() {
                            { "byCategory", "By Category" },
                            { "locationID", "Folder ID" },
                            { "allOver", "Continuous" },
                            { "noID", "Off" },
                        },
                        toolTippHeadline = "Number in Menu", toolTippContent = "1) off\n2) Continuous: numbering over all menu depths\n3) By Category: numbering starts over in each category\n4) Folder ID: shows the folder name"
                    }
                },
		{  "Presentation Safe Mode"     , new lanroLia_SettingsAttributesStruct("Presentation Safe Mode", "TourDeleteButton", loadSetting("Parameters", "TourDeleteButton"), "Parameters") { isInputField = false, allPossibleSettings=new Dictionary<string, string> { { "true", "off"  }, {"false","on"}  } , toolTippHeadline = "Presentation Safe Mode", toolTippContent = "Disables Editor functions in Launcher: available downloads, delete, duplicate, enter clientID, enter serial" }  },
		{  "Licenses & Privacy Policy"     , new lanroLia_SettingsAttributesStruct() { isCustomButton = true, licenses=true , toolTippHeadline = "Licenses", toolTippContent = "Show third party licenses"} },
                {  "Automatic Tour Start"     , new lanroLia_SettingsAttributesStruct("Automatic Tour Start", "automaticStartTour", loadSetting("Parameters", "automaticStartTour"), "Parameters") { isInputField = false, allPossibleSettings=new Dictionary<string, string> { { "", "Disabled" },  { lanroLia_SceneManager.DataTourPath.Replace("data_",""), "Enabled" }} , toolTippHeadline = "Automatic Tour Start", toolTippContent = "Start this tour without the launcher" } }
        };

        // The automaticStartTour element is created only after the dictionary was built. On the
        // first call its entry was therefore read as an empty string, which maps to "Disabled".
        // The new element is also stored empty, so the displayed choice stays the same.
        if (settingsDoc.SelectSingleNode("//Settings/Parameters/automaticStartTour")==null) {
            XmlNode ParentNode = settingsDoc.SelectSingleNode("//Settings/Parameters");
            XmlNode newModelNode = settingsDoc.CreateNode(XmlNodeType.Element, "automaticStartTour", "");
            newModelNode.InnerText = "";
            ParentNode.AppendChild(newModelNode);
            saveSettings();
        }
        // The returned dictionary holds values captured at this moment. Later changes to the XML
        // are not reflected in it until this method is called again.
        return avaiableSettingsAttributes;
    }

    /// <summary>
    /// Writes the whole in-memory settingsDoc to rootPath/settings.xml, replacing the file. Every
    /// default inserted elsewhere in this class reaches disk only through this call.
    /// </summary>
    void saveSettings() {
        Debug.Log("saving settings");
        Debug.Log(locationsDoc.Root);
        settingsDoc.Save(rootPath + "/settings.xml");
    }

    /// <summary>
    /// Overload that returns an attribute of the element instead of its text. It is used for the
    /// Webcams element, whose values are attributes. It returns an empty string both when the
    /// element is missing and when the element lacks the attribute.
    /// </summary>
    public string loadSetting(string category, string name, string attribute) {
        if (!initialized)
            initDocs();
        var node = settingsDoc.SelectSingleNode("//Settings/" + category + "/" + name);
        if (node == null)
        {
            // Names in this list are expected to be absent in some settings files, so a missing
            // element here is only a warning. Any other missing name is logged as an error. Both
            // cases return the same empty string.
            if (name == "DefaultHostIp" || name == "DefaultName" || name == "DefaultPassword" || category == "AutomaticHostServer" || name == "DefaultLaserpointer" || name == "ServerKey" || name == "browserURL2" || name == "browserURL1" || name == "ProxyServer" || name == "browserURL0" || name == "LockedButtonPanoMenu" || name == "GestureOffset" || name == "mouseInputActivate" || name == "mouseInputMaxSpeed" || name == "mouseInputAcceleration" || category == "AutomaticJoin")
                Debug.LogWarning("Entry not found: Cat: \"" + category + "\" Name: \"" + name + "\"");
            else
                Debug.LogError("Entry not found: Cat: \"" + category + "\" Name: \"" + name + "\"");
            return "";
        }
        else
        {
            var attrib = node.Attributes[attribute];
            if (attrib != null)
                return attrib.Value;
            else
                return "";
        }
    }


    /// <summary>
    /// Changes the element text in memory only and does not save the document. It returns true only
    /// when the element exists and the new text differs from the old. For example, passing the same
    /// value twice returns true the first time and false the second. A missing element is never
    /// created; false is returned instead.
    /// </summary>
    public bool updateSetting(string category, string name, string newValue) {
        if (!initialized)
            initDocs();
        var node = settingsDoc.SelectSingleNode("//Settings/" + category + "/" + name);
        if (node != null)
        if (node.InnerText != newValue) {
                node.InnerText = newValue;
                return true;
            }
        return false;
    }

    /// <summary>
    /// Main lookup, returning the element's inner text. Callers test for the empty string to detect
    /// a missing setting, so an empty element and an absent one look the same.
    /// </summary>
    public string loadSetting(string category, string name) {
        if (!initialized)
            initDocs();
        var node = settingsDoc.SelectSingleNode("//Settings/" + category + "/" + name);
        if (node == null)
        {
            // Optional settings are logged with plain Debug.Log when missing. This list is longer
            // than the one in the attribute overload and includes the three elements that
            // getAllSettingsAttributesForMenu adds on demand.
            if (name == "DefaultHostIp" || name == "DefaultName" || name == "DefaultPassword" || category == "AutomaticHostServer" || name == "RedDotAtStart" || name == "ServerKey" || name == "browserURL2" || name == "browserURL1" || name == "browserURL0" || name == "LockedButtonPanoMenu" || name == "GestureOffset" || name == "mouseInputActivate" || name == "mouseInputMaxSpeed" || name == "mouseInputAcceleration" || name == "ActivateEditorMode" || name == "AllowEscButton" || name == "TourDeleteButton" || name == "mouseLookSmoothingSpeed" || name == "mouseLookSpeed" || name == "runtimeIDType" || category == "AutomaticJoin" || name == "ShowTourButton" || name == "UseASW"  || name =="ShowBackToMenuButton" || name == "OVREyeAA" || name == "OVRTextureScale" || name == "CrosshairColliderSize" || name == "DoubleClickOpensMenu" || name == "useHttpServices" || name == "ShowFPS" || name == "automaticStartTour" || name=="CardboardMode")
                Debug.Log("Entry not found: Cat: \"" + category + "\" Name: \"" + name + "\"");
            else
            {
                Debug.LogError("Entry not found: Cat: \"" + category + "\" Name: \"" + name + "\"");
            }
            return "";
        }
        else
            return node.InnerText;
    }


    /// <summary>
    /// Populates the runtime fields from the settings document. Order matters: defaultHostIp,
    /// defaultName and defaultPassword must be read before the AutomaticStart block copies them.
    /// AutomaticStart must be handled before the spectatorMode override. Entries read with
    /// bool.Parse, int.Parse or float.Parse and no fallback throw on an empty or malformed value,
    /// so they must exist in the file.
    /// </summary>
    void loadAllSettings() {
        Debug.Log("Loading master server settings");
        // useCustomMasterServer must be present and exactly parse as a boolean, otherwise
        // bool.Parse throws before anything else is loaded.
        useCustom = bool.Parse(loadSetting("MasterServer", "useCustomMasterServer"));
        if (useCustom) {
            serverIp = loadSetting("MasterServer", "ip");
            port = int.Parse(loadSetting("MasterServer", "port"));
            facPort = int.Parse(loadSetting("MasterServer", "facilitatorPort"));
            // A stored ip equal to this literal is replaced, as are both ports, with the host from
            // the MASTER_SERVER_HOST environment variable (or the built-in name) and fixed ports.
            // The replacement happens only in memory; the file keeps the old value.
            if (serverIp == "203.0.113.10") {
                serverIp = Environment.GetEnvironmentVariable("MASTER_SERVER_HOST") ?? "masterserver.example";
                port = 23466;
                facPort = 50005;
                Debug.Log("MASTER SERVER SETTINGS: Found IP of OLD VRS Server, using masterserver.example instead.");
            }
        }   else {
            // Without a custom server, useCustom is still set to true so that the block below
            // applies the built-in server settings.
            useCustom = true;
            serverIp = Environment.GetEnvironmentVariable("MASTER_SERVER_HOST") ?? "masterserver.example";
            port = 23466;
            facPort = 50005;
        }
        
        bool result = false;
        // LanMode can only switch lanMode on here. A false or missing value leaves lanMode at
        // whatever it already held.
        if (!bool.TryParse(loadSetting("Parameters", "LanMode"), out result)) {
            result = false;
        }
        if (result) {
            lanMode = true;
        }
        // Master server and NAT facilitator addresses are pushed to Unity's networking only when
        // online and not in LAN mode. Otherwise the values are read but not applied.
        if (useCustom && !lanMode && lanroLia_InternetConnectionCheck.HasInternetConnection()) {
            UnityEngine.MasterServer.ipAddress = serverIp;
            UnityEngine.MasterServer.port = port;
            UnityEngine.Network.natFacilitatorIP = serverIp;
            UnityEngine.Network.natFacilitatorPort = facPort;
            Debug.Log("Master Server Settings Were Set!");
        }
        else if (useCustom) {
            Debug.Log("NO (!!) Master Server Settings Were Set, Because we are offline!");
        }

        string crosshairColliderSize = loadSetting("Parameters", "CrosshairColliderSize");
        // A missing CrosshairColliderSize gives 0.02. A present but non-numeric value throws from
        // float.Parse.
        if (crosshairColliderSize == string.Empty) {
            crosshairColliderSizeFloat = 0.02f;
        }
        else 
            crosshairColliderSizeFloat = float.Parse(loadSetting("Parameters", "CrosshairColliderSize"));
        

        string UseWatchdog = loadSetting("Parameters", "UseASW");
        // UseASW defaults to true when absent. When present it must be "true" or "false",
        // case-insensitive, or bool.Parse throws.
        useASWTrigger = true;
        if (UseWatchdog != string.Empty) {
            useASWTrigger = bool.Parse(UseWatchdog);
        } 

        if (!bool.TryParse(loadSetting("Parameters", "ShowFPS"), out showfpsCounter)) {
            showfpsCounter = false;
        }

        // CrosshairFadeDistance, CrosshairFadeSpeed, VRTapSensitivity and OculusMode have no
        // defaults. A missing element yields an empty string, and Parse throws on it.
        crosshairFadeDistance = float.Parse(loadSetting("Parameters", "CrosshairFadeDistance"));
        
        crosshairFadeSpeed = float.Parse(loadSetting("Parameters", "CrosshairFadeSpeed"));
        vrTapSensitivity = float.Parse(loadSetting("Parameters", "VRTapSensitivity"));

        oculusMode = int.Parse(loadSetting("Parameters", "OculusMode"));
        int cardboardModeTemp;
        // int.TryParse leaves 0 in the out variable on failure, so a missing CardboardMode results
        // in 0 either way.
        if (!int.TryParse(loadSetting("Parameters", "CardboardMode"), out cardboardModeTemp)) {
            cardboardMode = 0;
        }
        else {
            cardboardMode = cardboardModeTemp;
        }

        bool useHttpTemp;
        // useHttpServices defaults to true, so a missing element keeps HTTP services enabled.
        if (!bool.TryParse(loadSetting("Parameters", "useHttpServices"), out useHttpTemp)) {
            useHttpServices = true;
        }
        else {
            useHttpServices = useHttpTemp;
        }

        // forceSteamVR overrides whatever OculusMode the file contains. This line must follow the
        // read above.
        if (forceSteamVR) {
            oculusMode = 5;
        }

        if (!bool.TryParse(loadSetting("Parameters", "DoubleClickOpensMenu"), out DoubleClickOpensMenu)) {
            //Standard value
            DoubleClickOpensMenu = true;
        }

        // Same value set as the "I Menu Response" choices in the menu. It is used only to check
        // that the stored GestureOffset is one of them.
        Dictionary<string, string> gestureValues = new Dictionary<string, string>() { { "0", "Off" }, { "6", "Low" }, { "16", "High" }, { "50", "Everytime" } };

        if (!float.TryParse(loadSetting("Parameters", "GestureOffset"), out gestureOffset)) {
            //Standard value
            gestureOffset = 6.0f;
        }

        if (!float.TryParse(loadSetting("Parameters", "mouseLookSmoothingSpeed"), out mouseLookSmoothingSpeed)) {
            mouseLookSmoothingSpeed = 1.1f;
        }
        if (!float.TryParse(loadSetting("Parameters", "mouseLookSpeed"), out mouseLookSpeed)) {
            mouseLookSpeed = 100f;
        }
        // The float is converted back to text for the lookup. A stored "6.0" parses to 6 and
        // prints as "6", so it matches. A stored "10" has no key, so the file is rewritten to "6"
        // and saved. The in-memory gestureOffset stays 10 for this run.
        if (!gestureValues.ContainsKey(gestureOffset.ToString())) {
            XmlNode TourFileName2 = settingsDoc.SelectSingleNode("//Settings/Parameters/GestureOffset");
            TourFileName2.InnerText = "6";
            saveSettings();
        }

        string DefaultHostIpTemp = loadSetting("DefaultValues", "DefaultHostIp");
        // DefaultConferenceIp is used only when DefaultHostIp is missing or empty.
        if (DefaultHostIpTemp == string.Empty) {
            DefaultHostIpTemp = loadSetting("DefaultValues", "DefaultConferenceIp");
        }
        defaultHostIp = DefaultHostIpTemp;

        defaultName = loadSetting("DefaultValues", "DefaultUsername");
        defaultPassword = loadSetting("DefaultValues", "DefaultPassword");

        // The laserpointer setting has three forms. Empty means off. "true" or "false" is parsed
        // directly. "GuidedTour" fails bool.TryParse, which leaves redDotAtStart false, so the
        // branch then turns on both the red dot and the guided tour arrow. Any other text leaves
        // the red dot off and the arrow untouched.
        string redDotAtStartTemp = loadSetting("DefaultValues", "DefaultLaserpointer");
        if (redDotAtStartTemp == string.Empty) {
            redDotAtStart = false;
        }
        else if (!bool.TryParse(redDotAtStartTemp, out redDotAtStart)) {
            if (redDotAtStartTemp == "GuidedTour") {
                showGuidedTourArrow = true;
                redDotAtStart = true;
            }
        }

        serverKey = loadSetting("Parameters", "ServerKey");
        // An empty ServerKey falls back to the fixed name "defaultServerName".
        if (serverKey == string.Empty) serverKey = "defaultServerName";

        // Each of the three browser slots falls back to the same built-in URL when its element is
        // missing or empty.
        browserURLS[0] = loadSetting("Parameters", "browserURL0");
        if (browserURLS[0] == string.Empty) browserURLS[0] = "http://www.tourlauncher.example";

        browserURLS[1] = loadSetting("Parameters", "browserURL1");
        if (browserURLS[1] == string.Empty) browserURLS[1] = "http://www.tourlauncher.example";

        browserURLS[2] = loadSetting("Parameters", "browserURL2");
        if (browserURLS[2] == string.Empty) browserURLS[2] = "http://www.tourlauncher.example";


        // The three mouse input values are assigned only when present. When an element is missing,
        // its field keeps whatever it held before this call.
        string mouseInputActivateTemp = loadSetting("Parameters", "mouseInputActivate");
        if (mouseInputActivateTemp != string.Empty) {
            mouseInputActivate = bool.Parse(mouseInputActivateTemp);
        }
        string mouseInputMaxSpeedTemp = loadSetting("Parameters", "mouseInputMaxSpeed");
        if (mouseInputMaxSpeedTemp != string.Empty) {
            mouseInputMaxSpeed = float.Parse(mouseInputMaxSpeedTemp);
        }
        string mouseInputAccelerationTemp = loadSetting("Parameters", "mouseInputAcceleration");
        if (mouseInputAccelerationTemp != string.Empty) {
            mouseInputAcceleration = float.Parse(mouseInputAccelerationTemp);
        }
        if (!bool.TryParse(loadSetting("Parameters", "SingleMirrorMode"), out singleMirrorMode)) {
            singleMirrorMode = false;
        }


        // When CUSTOMFLAG is set, DefaultTourFolder is ignored and the fixed CUSTOMTOURFOLDER is
        // always used. Otherwise an empty setting means the "data" folder.
        if (!CUSTOMFLAG) {
            tourFolder = loadSetting("DefaultValues", "DefaultTourFolder");
            if (tourFolder == null || tourFolder == string.Empty) {
                tourFolder = "data";
            }
        }
        else {
            //start the predefined tour
            tourFolder = CUSTOMTOURFOLDER;
        }

        string LockedButtonPanoMenuTemp = loadSetting("Parameters", "LockedButtonPanoMenu");
        // Any non-empty LockedButtonPanoMenu both enables the locked button and supplies its
        // position, so the value must be numeric. An empty value leaves both fields as they were.
        if (LockedButtonPanoMenuTemp != string.Empty) {
            lockedButtonPanoMenu = true;
            lockedButtonPanoMenuPosition = float.Parse(LockedButtonPanoMenuTemp);
        }

        string isAutomatic = loadSetting("Parameters", "AutomaticStart");

        // With no AutomaticStart value, none of the conference fields below are touched. With any
        // value, the conference credentials are first copied from the defaults loaded above.
        if (isAutomatic != string.Empty) {
            conferenceName = loadSetting("DefaultValues", "DefaultConferenceName");
            conferencePassword = defaultPassword;
            conferenceIp = defaultHostIp;
            conferenceUsername = defaultName;
            // Both "start" and "single" host automatically. Only "start" registers online.
            // "single" runs locally and clears the conference name.
            if (isAutomatic == "start" || isAutomatic == "single") {

                automaticHostServer = true;
                if (isAutomatic == "start") {
                    registerOnline = true;
                    automaticStartSingle = false;
                }
                else if (isAutomatic == "single") {//Local only
                    registerOnline = false;
                    automaticStartSingle = true;
                    conferenceName = "";
                }
            }
            else if (isAutomatic == "ip") {
                autoJoin = true;
                ipJoin = false;
                automaticHostServer = false;
            }
            else if (isAutomatic == "join") {
                autoJoin = true;
                ipJoin = false;
                automaticHostServer = false;
            }
            else {
                autoJoin = false;
                ipJoin = false;
                automaticHostServer = false;
                registerOnline = false;
                automaticHostServer = false;
            }
        }

        bool debugOutputTemp;
        // debugForce always wins. Without it, DebugOutput must parse as true to enable output, and
        // a missing value means false.
        if (!debugForce) {
            if (!bool.TryParse(loadSetting("Parameters", "DebugOutput"), out debugOutputTemp)) {
                debugOutputTemp = false;
            }
        } else
            debugOutputTemp = true;

        debugOutput = debugOutputTemp;

        string loadingMode = loadSetting("Parameters", "LoadingMode");

        // The local string shadows the static field of the same name, which is why the field is
        // written with the class prefix. Matching is case-insensitive through ToUpper. An empty or
        // unknown value selects OnDemand.
        if (loadingMode.ToUpper() == "ONDEMAND") lanroLia_XML.loadingMode = lanroLia_SceneManager.LoadingMode.OnDemand;
        else if (loadingMode.ToUpper() == "PRELOAD") lanroLia_XML.loadingMode = lanroLia_SceneManager.LoadingMode.Preload;
        else if (loadingMode.ToUpper() == "INTELLIGENTONDEMAND") lanroLia_XML.loadingMode = lanroLia_SceneManager.LoadingMode.IntelligentOnDemand;
        else lanroLia_XML.loadingMode = lanroLia_SceneManager.LoadingMode.OnDemand;

        if (!bool.TryParse(loadSetting("Parameters", "PresentationNotes"), out presentationNotes)) {
            presentationNotes = false;
        }

        //Webcam source
        if (!bool.TryParse(loadSetting("Parameters", "Webcams", "enabled"), out webcamEnabled)) {
            webcamEnabled = false;
        }
        if (webcamEnabled) {
            // On a parse failure int.TryParse has already stored 0, so the explicit 720 replaces
            // it.
            if (!int.TryParse(loadSetting("Parameters", "Webcams", "resolution"), out webcamResolution)) {
                //Default webcamresolution
                lanroLia_XML.webcamResolution = 720;
            }

            int tWebcamId1 = -1;
            int tWebcamId2 = -1;

            // Resetting to -1 is needed because a failed int.TryParse writes 0 into the id, which
            // would otherwise read as a real device index. A missing id therefore stays -1.
            if (!int.TryParse(loadSetting("Parameters", "Webcams", "webcam1ID"), out tWebcamId1)) {
                tWebcamId1 = -1;
            }
            if (!int.TryParse(loadSetting("Parameters", "Webcams", "webcam2ID"), out tWebcamId2)) {
                tWebcamId2 = -1;
            }
            lanroLia_XML.webcamIds = new int[] { tWebcamId1, tWebcamId2 };
        }

        // An unparsable or missing DefaultMultiUserSync is treated as true and repaired in the
        // file. The element is created if absent, or its text is replaced. Both paths end in a
        // save, since createNodeUnderParent saves on its own.
        if (!bool.TryParse(loadSetting("DefaultValues", "DefaultMultiUserSync"), out LeadingMode)) {

            LeadingMode = true;
            XmlNode TourFileName3 = settingsDoc.SelectSingleNode("//Settings/DefaultValues/DefaultMultiUserSync");
            if (TourFileName3 == null) {
                createNodeUnderParent("//Settings/DefaultValues", "DefaultMultiUserSync", "true", string.Empty, string.Empty);
            }
            else {
                TourFileName3.InnerText = "true";
                saveSettings();
            }
        }

        if (!bool.TryParse(loadSetting("Parameters", "ShowTourButton"), out showTourButton)) {
            showTourButton = true;
        }
        if (!bool.TryParse(loadSetting("Parameters", "AllowEscButton"), out allowESCButton)) {
            allowESCButton = true;
        }

        if (!bool.TryParse(loadSetting("Parameters", "PersistentTourChange"), out persistentTourchange)) {
            persistentTourchange = false;
        }


        // Maps the stored numbering mode to the enum. Anything not recognized, including a missing
        // element, means noID.
        string runtimeIDType = loadSetting("Parameters", "runtimeIDType");

        if (runtimeIDType == "allOver")
            currentRunTimeIDType = lanroLia_XML.runtimeIDType.allOver;
        else if (runtimeIDType == "byCategory")
            currentRunTimeIDType = lanroLia_XML.runtimeIDType.byCategory;
        else if (runtimeIDType == "noID")
            currentRunTimeIDType = lanroLia_XML.runtimeIDType.noID;
        else if (runtimeIDType == "locationID")
            currentRunTimeIDType = lanroLia_XML.runtimeIDType.locationID;
        else
            currentRunTimeIDType = lanroLia_XML.runtimeIDType.noID;

        // Only "quintupleClick" selects the stricter activation. Every other value gives
        // doubleClick.
        string activateEditorMode = loadSetting("Parameters", "ActivateEditorMode");
        if (activateEditorMode == "doubleClick")
            currentActivateEditorMode = lanroLia_XML.activateEditorMode.doubleClick;
        else if (activateEditorMode == "quintupleClick")
            currentActivateEditorMode = lanroLia_XML.activateEditorMode.quintupleClick;
        else
            currentActivateEditorMode = lanroLia_XML.activateEditorMode.doubleClick;

        // A missing NetworkInterpolation is created as "0.04" and saved. The returned node is then
        // parsed like an existing one. A non-numeric existing value still falls back to 0.04 but
        // is not rewritten.
        var a = settingsDoc.SelectSingleNode("//Settings/Parameters/NetworkInterpolation");
        if (a == null)
        {
             a = createNodeUnderParent("//Settings/Parameters", "NetworkInterpolation", "0.04", string.Empty, string.Empty);
        }
        if (!float.TryParse(a.InnerText, out networkInterpolation))
        {
            networkInterpolation = 0.04f;
        }
       


        var aa=settingsDoc.SelectSingleNode("//Settings/Parameters/QualitySetting");
        if (aa == null) {
                createStandardQualitySettingNode();
            
        }
        string qualitySettings = loadSetting("Parameters", "QualitySetting");
        // "middle" is rewritten to "medium" in the file. The switch below still sees "middle" and
        // goes to the default branch, which also gives 1.5 and writes "medium" again.
        if (qualitySettings.Equals("middle", System.StringComparison.CurrentCultureIgnoreCase)) {
            aa.InnerText = "medium";
            saveSettings();
        }
        // Maps the five quality levels to a render scale. low is 1.0, low1 1.2, low2 1.3, medium
        // 1.5 and high 1.9, matching the one to five stars in the menu. Any other value is treated
        // as medium and saved that way.
        switch (qualitySettings) {
            case "low":
                VRRenderScale = 1f;
                break;
            case "low1":
                VRRenderScale = 1.2f;
                break;
            case "low2":
                VRRenderScale = 1.3f;
                break;
            case "medium":
                VRRenderScale = 1.5f;
                break;
            case "high":
                VRRenderScale = 1.9f;
                break;
            default:
                VRRenderScale = 1.5f;
                aa.InnerText = "medium";
                saveSettings();
                break;
        }
        // SpectatorMode is read from the file only on the first call. Later calls keep the
        // in-memory value, so a change made at runtime survives a reload of the settings.
        if (!alreadyInitSpectatorMode) {
            if (!bool.TryParse(loadSetting("Parameters", "SpectatorMode"), out spectatorMode)) {
                spectatorMode = false;
            }
            alreadyInitSpectatorMode = true;
            Debug.Log("Reading Spectator Mode: " + spectatorMode);
        }
        else {
            Debug.Log("Skipping spectator beacause this is a restart -Spectator is: " + spectatorMode);
        }

        // Spectator mode overrides the AutomaticStart outcome and forces online hosting, which is
        // why it comes after that block.
        if (spectatorMode) {
            automaticHostServer = true;
            registerOnline = true;
            automaticStartSingle = false;
        }

        if (!bool.TryParse(loadSetting("Parameters", "ShowBackToMenuButton"), out showBackToMenuButton)) {
            showBackToMenuButton = true;
        }


        // "none" gives 0 and "default" gives 1, compared case-insensitively. Every other value,
        // including an empty one from a missing element, gives 2.
        string deviceViewModeStr = loadSetting("CustomDeviceView", "mode");
        if (deviceViewModeStr.ToLower().Equals("none")) {
            customDeviceViewMode = 0;
        }
        else if (deviceViewModeStr.ToLower().Equals("default")) {
            customDeviceViewMode = 1;
        }
        else {
            customDeviceViewMode = 2;
        }
        if (!bool.TryParse(loadSetting("CustomDeviceView", "smoothing_enabled"), out customDeviceViewDoSmooth)) {
            customDeviceViewDoSmooth = true;
        }
        // Smoothing is on by default with a factor of 8 when the CustomDeviceView values are
        // missing or unparsable.
        if (!float.TryParse(loadSetting("CustomDeviceView", "smoothing_factor"), out customDeviceViewSmoothingValue)) {
            customDeviceViewSmoothingValue = 8.0f;
        }

    }

    public static void SetProxySettings(string ip, string port, string username, string password) {
        if (!ip.Contains("://"))
            ip = "http://" + ip;
        httpProxyURL = ip;
        httpProxyPort = port;
        httpProxyUsername = username;
        httpProxyPassword = password;

        Debug.Log("Use Proxy: " + httpProxyURL);
        if (useHTTPProxy) {
            Debug.Log("Using proxy: URL: " + httpProxyURL + " port: " + httpProxyPort + " username: " + httpProxyUsername);
            // With an empty username the proxy is set without credentials. Otherwise the username
            // and password are attached with AuthenticationTypes.Unknown.
            if (httpProxyUsername == string.Empty)
                BestHTTP.HTTPManager.Proxy = new HTTPProxy(new System.Uri(httpProxyURL + ":" + httpProxyPort));
            else
                BestHTTP.HTTPManager.Proxy = new HTTPProxy(new System.Uri(httpProxyURL + ":" + httpProxyPort), new BestHTTP.Authentication.Credentials(BestHTTP.Authentication.AuthenticationTypes.Unknown, httpProxyUsername, httpProxyPassword));
        }
    }

    /// <summary>
    /// Appends a new element with the given text under the node found by parentNodePath and saves
    /// at once. An attribute is added only when attributeName is non-empty. The new node is
    /// returned so the caller can read it immediately, as the NetworkInterpolation path does.
    /// </summary>
    private XmlNode createNodeUnderParent(string parentNodePath, string childNodeName, string value, string attributeName, string attributeValue) {
        XmlNode ParentNode = settingsDoc.SelectSingleNode(parentNodePath);
        XmlNode newModelNode = settingsDoc.CreateNode(XmlNodeType.Element, childNodeName, "");
        newModelNode.InnerText = value;
        ParentNode.AppendChild(newModelNode);
        if (attributeName != string.Empty) {

            // register the messageAttribute in the Attributes
            XmlAttribute modelMsgAttr = settingsDoc.CreateAttribute(attributeName);
            modelMsgAttr.Value = attributeValue;
            newModelNode.Attributes.Append(modelMsgAttr);
        }

        // save the changes
        saveSettings();
        return newModelNode;
    }

    /// <summary>
    /// Appends a QualitySetting element holding "medium" under Parameters and saves. It does not
    /// return the node, so callers cannot read it back from this call.
    /// </summary>
    void createStandardQualitySettingNode() {

        XmlNode ParentNode = settingsDoc.SelectSingleNode("//Settings/Parameters");
        XmlNode newModelNode = settingsDoc.CreateNode(XmlNodeType.Element, "QualitySetting", "");
        newModelNode.InnerText = "medium";
        ParentNode.AppendChild(newModelNode);
        saveSettings();
    }
}
