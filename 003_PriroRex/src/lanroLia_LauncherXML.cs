/*
 * Reads launcher settings from settings.xml in lanroLia_SceneManager.DataFilePath. Awake loads the
 * file into a static XDocument, then fills static fields for the Oculus mode and the custom device
 * view. GetAutomaticTourName later reads the auto-start tour from the same document. The loaders
 * do nothing unless LoadSettingsDocument found the file, so they must run after it, and without
 * the file every static keeps its initial value. Update quits the application when Escape is
 * pressed.
 */
using System.IO;
using System.Xml.Linq;
using UnityEngine;

public class lanroLia_LauncherXML : MonoBehaviour {

    private static XDocument settingsDoc = new XDocument();
    public bool settingsExists = false;
    public bool autoStartTour = false;
    public bool autoStartTourExists = false;
    public string automaticTourNodeName = "automaticStartTour";
    public string autoStartTourName = string.Empty;
    /// <summary>
    /// These values are static, so they are shared by every instance and are overwritten each time
    /// an instance's Awake finds the file.
    /// </summary>
    public static int oculusMode = 0;

    /**
     * 0 -> off
     * 1 -> standard
     * 2 -> custom
     */
    public static int customDeviceViewMode = 2;
    public static bool customDeviceViewDoSmooth = true;
    public static float customDeviceViewSmoothingValue = 8f;

    // Use this for initialization
    void Awake()
    {
        LoadSettingsDocument();

        LoadAllLauncherSettings();
    }

    // Update is called once per frame
    void Update()
    {
        if(Input.GetKeyDown(KeyCode.Escape))
        {
            Debug.Log("Quit launcher.");
            Application.Quit();
        }
    }

    private void LoadSettingsDocument()
    {
        string rootPath = lanroLia_SceneManager.DataFilePath;

        Debug.Log("Try to load \"settings.xml\" in rootPath: " + rootPath);

        if (File.Exists(rootPath + "/settings.xml"))
        {
            Debug.Log("settings.xml exists. Load to XmlDocument.");
            settingsDoc = XDocument.Load(rootPath + "/settings.xml");
            settingsExists = true;
        }
    }

    private void LoadAllLauncherSettings()
    {
        if (settingsExists)
        {
            // When the file exists, Settings, Parameters and OculusMode must all be present; a
            // missing one makes Element return null and .Value throws. A non-numeric value gives
            // 0.
            string oc = settingsDoc.Element("Settings").Element("Parameters").Element("OculusMode").Value;
            if (!int.TryParse(oc, out oculusMode))
            {
                oculusMode = 0;
            }
        }
        LoadCustomDeviceSettings();
    }
    public void LoadCustomDeviceSettings()
    {
        if (settingsExists)
        {
            // CustomDeviceView is optional, but when it is present, smoothing_enabled,
            // smoothing_factor and mode must all be present or .Value throws.
            XElement nodeCustomDeviceView = settingsDoc.Element("Settings").Element("CustomDeviceView");
            if (nodeCustomDeviceView != null)
            {
                string doSmooth = nodeCustomDeviceView.Element("smoothing_enabled").Value;
                // TryParse writes false or 0 into the out field when it fails, so the defaults
                // true and 8 are put back by hand.
                if (!bool.TryParse(doSmooth, out customDeviceViewDoSmooth))
                {
                    customDeviceViewDoSmooth = true;
                }

                string smoothFactor = nodeCustomDeviceView.Element("smoothing_factor").Value;
                // Parsed with the current culture's number format.
                if (!float.TryParse(smoothFactor, out customDeviceViewSmoothingValue))
                {
                    customDeviceViewSmoothingValue = 8f;
                }

                string cdvMode = nodeCustomDeviceView.Element("mode").Value;
                // Matching ignores case: none gives 0, default gives 1, and any other text, a
                // misspelling included, gives 2.
                if (cdvMode.ToLower().Equals("none"))
                {
                    customDeviceViewMode = 0;
                }
                else if (cdvMode.ToLower().Equals("default"))
                {
                    customDeviceViewMode = 1;
                }
                else
                {
                    customDeviceViewMode = 2;
                }
            }
        }
    }

    public string GetAutomaticTourName()
    {
        if (settingsExists)
        {
            XElement nodeAttr = settingsDoc.Element("Settings").Element("Parameters").Element(automaticTourNodeName);

            if (nodeAttr != null)
            {
                // autoStartTour becomes true whenever the node exists, even when its value is
                // empty.
                autoStartTour = true;

                if (!nodeAttr.Value.Equals(string.Empty))
                {
                    autoStartTourName = nodeAttr.Value;

                    Debug.Log("XML Node \"automaticStartTour\" exists. TourName is: " + autoStartTourName);

                    if (!autoStartTourName.Equals(string.Empty))
                    {
                        // Example: a value of demo checks DataFilePath/data_demo/. The name is
                        // returned whether or not that folder exists, and only autoStartTourExists
                        // records the result of the check.
                        if (Directory.Exists(lanroLia_SceneManager.DataFilePath+"/data_" + autoStartTourName + "/"))
                        {
                            Debug.Log("Tour folder of \"" + autoStartTourName + "\" exists.");
                            autoStartTourExists = true;
                        }
                        else
                        {
                            Debug.Log("Tour folder of \"" + autoStartTourName + "\" does not exist.");
                        }
                        return autoStartTourName;
                    }
                    else
                        Debug.Log("Automatic Start Tour Name is empty!");
                }
            }
            else
                Debug.LogWarning("Could not find node \"" + automaticTourNodeName + "\" in settings.xml");
        }
        // Returned when there is no settings file, no such node, or an empty value.
        return string.Empty;
    }
}
