/*
 * Chooses the tour server and client for the tour download menu, saves that choice in PlayerPrefs
 * and fetches the player licence. Start reads the saved settings and an optional cstmr.xml, then
 * takes one of four paths: a forced customer, complete saved settings, a saved id only, or the
 * default tour list. An online id lookup goes through DownloadServerData, which fills the menu
 * from the reply, saves it and starts InitTourMenu. DownloadpPlayerLicense writes the licence
 * fields into LicenseStore. The menu's host, listDirectoriesUrl and client are set before each
 * InitTourMenu start.
 */
using System.IO;
using System.Linq;
using System.Xml.Linq;
using BestHTTP;
using UnityEngine;
using UnityEngine.UI;

public class lanroLia_TourDownloadConfigurator : MonoBehaviour
{
    public lanroLia_TourDownloadMenu tourDownloadMenu;

    public Button enterIdButton;
    public Button vrSuiteButton;
    public Text ErrorText;
    public GameObject NoTours;
    public GameObject AddShortcutButton;
    public GameObject NoWifiWarning;
    public GameObject OfflineWarning;

    public bool showLanguageSelectorOnFirstStart = false;
    public lanroLia_LanguageSelector languageMenu;

    /// <summary>
    /// Set in the Inspector or by readCstmrXml. When true, Start uses the forced values below and
    /// ignores the saved settings.
    /// </summary>
    public bool forceCustomerId;
    public string forceCustomerFTPName = "MiteTra";
    public string forcedCustomerId = "jvv-fof";
    
    public static bool StartedATourOnce = false;

    void readCstmrXml()
    {
        // The file is looked for in the folder that contains the data folder, one level above
        // Application.dataPath.
        var cstmrPath = Path.GetDirectoryName(Application.dataPath) + "/cstmr.xml";
        Debug.Log("Checking for cstmrxml: " + Path.GetDirectoryName(Application.dataPath) + " -- " + cstmrPath);
        if (File.Exists(cstmrPath))
        {
            var xdoc = XDocument.Load(cstmrPath);
            if (xdoc.Root == null)
            {
                return;
            }

            // Forcing is switched on for any document with a root element. A missing cstmr_id or
            // cstmr_ftpname element keeps the Inspector value.
            forceCustomerId = true;

            var xdocAddress = xdoc.Root.Element("cstmr_id");
            if (xdocAddress != null)
            {
                forcedCustomerId = xdocAddress.Value;
            }

            xdocAddress = xdoc.Root.Element("cstmr_ftpname");
            if (xdocAddress != null)
            {
                forceCustomerFTPName = xdocAddress.Value;
            }
        }
    }

    // Use this for initialization
    void Start()
    {
        ErrorText.enabled = false;
        // An empty string means the setting was never saved. saveCurrentSetting writes all four
        // together.
        var cstmr_host = PlayerPrefs.GetString("cstmr_host", string.Empty);
        var cstmr_dirurl = PlayerPrefs.GetString("cstmr_directoriesUrl", string.Empty);
        var cstmr_client = PlayerPrefs.GetString("cstmr_client", string.Empty);
        var cstmr_id = PlayerPrefs.GetString("cstmr_id", string.Empty);

        // "-1" means no language has been saved.
        var lang = PlayerPrefs.GetString("cstmr_lang", "-1");

        readCstmrXml();

        if (languageMenu != null)
        {
            if (languageMenu.disableLanguageSelection)
            {
                languageMenu.gameObject.SetActive(false);
                languageMenu.languageButton.SetActive(false);
            }
            else
            {
                if (lang != "-1")
                {
                    languageMenu.SelectLanguage(lang, false);
                    languageMenu.showOnButtonUpdate = false;//make sure we don't have a dependency loop
                }
                else if (showLanguageSelectorOnFirstStart)
                {
                    // Only on a first start with no saved language, and only if enabled, is the
                    // language menu set to show itself.
                    languageMenu.showOnButtonUpdate = true;
                }
            }
        }

        Debug.Log("CustomerID: " + cstmr_id);

        // A forced customer skips the saved settings and the server lookup. The menu uses the
        // shared customers folder with the forced name, and the choice is saved before the menu
        // starts.
        if (forceCustomerId)
        {
            tourDownloadMenu.host = lanroLia_ShareTour.TOUR_SERVER_HTTP + "/Customers/";
            tourDownloadMenu.listDirectoriesUrl = lanroLia_ShareTour.TOUR_SERVER_HTTP + "/Customers/ListDirectories.php";
            tourDownloadMenu.client = forceCustomerFTPName;
            saveCurrentSetting(forcedCustomerId);
            StartCoroutine(tourDownloadMenu.InitTourMenu());
            StartCoroutine(DownloadpPlayerLicense(forcedCustomerId));
        }
        else if (cstmr_host != string.Empty && cstmr_dirurl != string.Empty && cstmr_client != string.Empty && cstmr_id != string.Empty && cstmr_id != "VR-Suite")
        {

            // All four saved values are present and the id is not "VR-Suite", so they are reused
            // without asking the server.
            tourDownloadMenu.host = cstmr_host;
            tourDownloadMenu.listDirectoriesUrl = cstmr_dirurl;
            tourDownloadMenu.client = cstmr_client;

            Debug.Log("Starting TourDownloadMenuRegularly");
            StartCoroutine(tourDownloadMenu.InitTourMenu());
            StartCoroutine(DownloadpPlayerLicense(cstmr_id));
        }
        else if (cstmr_id != string.Empty && cstmr_id != "VR-Suite")
        {
            // With only an id saved, the server is asked again when online. Offline, the menu
            // starts with whatever host values were saved, which may be empty.
            if (lanroLia_InternetConnectionCheck.HasInternetConnection())
            {
                DownloadCustomerInformation(cstmr_id);
            }
            else
            {
                tourDownloadMenu.host = cstmr_host;
                tourDownloadMenu.listDirectoriesUrl = cstmr_dirurl;
                tourDownloadMenu.client = cstmr_client;
                Debug.Log("Starting TourDownloadMenuRegularly");
                saveCurrentSetting(cstmr_id);
                StartCoroutine(DownloadpPlayerLicense(cstmr_id));
                StartCoroutine(tourDownloadMenu.InitTourMenu());
            }

        }
        else
        {
            // No saved id, or the "VR-Suite" id, falls back to the default tour list.
            showMiteTraOriginals();
        }

        // Enabled on every path, so an id can always be entered.
        enterIdButton.interactable = true;

        // Offline disables the suite button. Online but not on a local area network shows the
        // Wi-Fi warning instead.
        if (!lanroLia_InternetConnectionCheck.HasInternetConnection())
        {
            vrSuiteButton.interactable = false;
        }
        else if(isWifiOff())
        {
            NoWifiWarning.SetActive(true);
        }

        if (AddShortcutButton != null)
        {
            AddShortcutButton.SetActive(false);
        }

    }

    bool isWifiOff()
    {
        // Any reachability other than local area network counts as Wi-Fi off, including mobile
        // data and no connection.
        return Application.internetReachability != NetworkReachability.ReachableViaLocalAreaNetwork;
    }

    // Update is called once per frame
    void Update()
    {

    }

    public void showMiteTraOriginals()
    {
        Debug.Log("Show lanroLia Originals");
        tourDownloadMenu.host = lanroLia_ShareTour.TOUR_SERVER_HTTP + "/Customers/";
        tourDownloadMenu.listDirectoriesUrl = lanroLia_ShareTour.TOUR_SERVER_HTTP + "/Customers/ListDirectories.php";
        tourDownloadMenu.client = "MiteTra";
        ErrorText.text = string.Empty;
        ErrorText.enabled = false;
        // Saved under "VR-Suite", which Start treats as no customer, so the next start comes back
        // here.
        saveCurrentSetting("VR-Suite");

        StartCoroutine(DownloadpPlayerLicense("jvv-fof"));
        StartCoroutine(tourDownloadMenu.InitTourMenu());

        // Runs before the licence reply arrives, because the coroutine above paused at its yield.
        // A successful reply later overwrites this reset.
        LicenseStore.Instance.ResetLicense();
    }

    void saveCurrentSetting(string cstid)
    {
        PlayerPrefs.SetString("cstmr_host", tourDownloadMenu.host);
        PlayerPrefs.SetString("cstmr_directoriesUrl", tourDownloadMenu.listDirectoriesUrl);
        PlayerPrefs.SetString("cstmr_client", tourDownloadMenu.client);
        PlayerPrefs.SetString("cstmr_id", cstid);

        // Runs after the four values are set and before PlayerPrefs.Save writes them to disk.
        lanroLia_SceneManager.RefreshDataPath();

        PlayerPrefs.Save();
    }

    public void DownloadCustomerInformation(string cstid)
    {
        // Ids are compared in lower case. "demo" and "dem-o" open the default tour list.
        cstid = cstid.ToLower();
        if (cstid == "demo" || cstid == "dem-o")
        {
            showMiteTraOriginals();
        }
        else
        {
            // A six-character tag without a dash gets a dash after its third character, so
            // "abc123" becomes "abc-123".
            if (cstid.Length == 6 && !cstid.Contains("-"))
            {
                //transform tag into id
                string part1 = cstid.Substring(0, 3);
                string part2 = cstid.Substring(3);
                cstid = part1 + "-" + part2;
            }

            // Set before the lookup. DownloadServerData replaces them only when the reply names a
            // registered client.
            tourDownloadMenu.host = lanroLia_ShareTour.TOUR_SERVER_HTTP + "/Customers/";
            tourDownloadMenu.listDirectoriesUrl = lanroLia_ShareTour.TOUR_SERVER_HTTP + "/Customers/ListDirectories.php";
            tourDownloadMenu.client = "MiteTra";

            if (lanroLia_InternetConnectionCheck.HasInternetConnection())
            {
                StartCoroutine(DownloadServerData(cstid));
                StartCoroutine(DownloadpPlayerLicense(cstid));
            }
            else
            {
                // Offline, the id is saved with empty connection values. On the next online start,
                // Start finds only the id and runs the lookup again.
                ErrorText.text = "Offline";
                ErrorText.enabled = true;
                tourDownloadMenu.host = string.Empty;
                tourDownloadMenu.listDirectoriesUrl = string.Empty;
                tourDownloadMenu.client = string.Empty;
                saveCurrentSetting(cstid);
                StartCoroutine(tourDownloadMenu.InitTourMenu());
            }

        }

        Debug.Log("Dowloading Custom Info: " + cstid);

    }

    System.Collections.IEnumerator DownloadServerData(string cstid)
    {
        var basepath = lanroLia_ShareTour.TOUR_SERVER_HTTP + "/vrsuite/";

        Debug.Log("Downloading Server Data!");

        var url = basepath + "srvrdt.php";
        HTTPRequest request = HTTPHelper.GetDefaultHttpRequest(url, HTTPMethods.Post);

        request.AddField("cstmr", cstid);

        request.Send();

        // Yielding the request suspends the coroutine until the request completes.
        yield return request;

        if (HTTPHelper.HasError(request))
        {
            HTTPHelper.LogHttpRequestError(request);
        }
        else
        {
            ServerResponse rspns = parseResponse(request.Response.DataAsText);

            // A type of -1 shows the server's message in ErrorText and 1 means success. Any other
            // type changes nothing.
            if (rspns.ResponseType == -1)
            {
                //error
                Debug.Log("Error: " + rspns.ResponseMessage);
                ErrorText.text = rspns.ResponseMessage;
                ErrorText.enabled = true;
            }
            else if (rspns.ResponseType == 1)
            {
                //success
                if (rspns.XML.Element("cstmr").Value == string.Empty)
                {
                    // An empty cstmr element in a successful reply means the id is not registered,
                    // and the menu is not started.
                    ErrorText.enabled = true;
                    ErrorText.text = "Client ID is not registered.";
                    Debug.Log("Client not registered");
                }
                else
                {
                    ErrorText.text = string.Empty;
                    ErrorText.enabled = false;
                    // Host, list script and client come from the reply, and they are saved before
                    // the menu starts.
                    tourDownloadMenu.host = rspns.XML.Element("cstmrhost").Value;
                    tourDownloadMenu.listDirectoriesUrl = rspns.XML.Element("listdirscript").Value;
                    tourDownloadMenu.client = rspns.XML.Element("cstmr").Value;
                    saveCurrentSetting(cstid);
                    StartCoroutine(tourDownloadMenu.InitTourMenu());
                }
            }

        }
    }

    private ServerResponse parseResponse(string code)
    {
        var xmlResponse = new ServerResponse(code);

        return xmlResponse;
    }

    System.Collections.IEnumerator DownloadpPlayerLicense(string cstid)
    {
        var url = lanroLia_ShareTour.TOUR_SERVER_HTTP + "/vrsuite/getPlayerInformations.php";
        HTTPRequest request = HTTPHelper.GetDefaultHttpRequest(url, HTTPMethods.Post);

        request.AddField("cstid", cstid);

        request.Send();

        yield return request;

        if (HTTPHelper.HasError(request))
        {
            HTTPHelper.LogHttpRequestError(request);
        }
        else
        {
            ServerResponse rspns = parseResponse(request.Response.DataAsText);

            if (rspns.ResponseType == -1)
            {
                //error
                Debug.Log("Error: " + rspns.ResponseMessage);
                // An error reply clears the stored licence.
                LicenseStore.Instance.ResetLicense();
            }
            else if (rspns.ResponseType == 1)
            {
                //success

                int license;

                // A licence value that is not a number is stored as 0.
                if (!int.TryParse(rspns.XML.Element("license").Value, out license))
                {
                    license = 0;
                }

                LicenseStore.Instance.SetInt("License", license);

                // The remaining reply elements are copied unchanged into LicenseStore under fixed
                // keys.
                LicenseStore.Instance.SetString("SignedLicense", rspns.XML.Element("licenseTypeSigned").Value);
                LicenseStore.Instance.SetString("SignedSplash", rspns.XML.Element("splashHashSigned").Value);
                LicenseStore.Instance.SetString("SignedLogo", rspns.XML.Element("logoHashSigned").Value);
                LicenseStore.Instance.SetString("SvPublicKey", rspns.XML.Element("pk").Value);
                LicenseStore.Instance.SetString("svFtp", rspns.XML.Element("svftp").Value);
                LicenseStore.Instance.SetString("EditorPassword", rspns.XML.Element("editorPassword").Value);
                LicenseStore.Instance.SetString("dbid", rspns.XML.Element("dbid").Value);
                LicenseStore.Instance.SetString("clearname", rspns.XML.Element("clearname").Value);

                Debug.Log("Player License Downloaded: " + rspns.ResponseMessage);

            }
        }
    }
}
