/*
 * Holds one settings entry for the GUI: its labels, current value, category and flags, filled
 * either by the four-argument constructor or field by field.
 */
using System;
public class lanroLia_SettingsAttributesStruct {
    /// <summary>
    /// nameInGUI is stored in name; every field not set here keeps its default of null or false,
    /// including allPossibleSettings.
    /// </summary>
    public lanroLia_SettingsAttributesStruct(string nameInGUI, string settingName, string currentSetting, string category) {

        name = nameInGUI;
        this.currentSetting = currentSetting;
        this.category = category;
        this.settingName = settingName;
    }

    public lanroLia_SettingsAttributesStruct() {

    }

    public string name;
    public string currentSetting;
    public System.Collections.Generic.Dictionary<String, string> allPossibleSettings;
    public bool isInputField;
    public string category;
    public string settingName;
    public bool isCustomButton;
    public bool showWelcomeText;
    public bool isPictureTime;
    public bool startLicense;
    public bool isLicenseButton;
    public bool licenses;
    public string toolTippHeadline;
    public string toolTippContent;
    public bool editorPassword;
}
