/*
 * Drives the panorama licensing UI: for a location id it asks PanoramaLicenseGate whether the
 * location is licensed and shows or hides the branding overlay with the reasons. A buy flow then
 * reads a six-character user id, has lanroLia_DataBase verify it and price the panoramas, collects
 * keys and prices, shows the buy menu, and hands the chosen keys back to lanroLia_DataBase for
 * registration. Replies arrive asynchronously, so flags such as isTheCurrentPriceAlreadyCalculated
 * and the count numberOfPanosThatAreNotRegistered decide when pricing is complete. Md5Sum builds
 * the keys that identify panoramas to the server.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

public class lanroLia_RegistrationProcess : MonoBehaviour
{
    public lanroLia_CameraManager cameraManager;

    /// <summary>
    /// Both parents are set to the center camera in Start; vrCameraParent places the registration
    /// panel in VR.
    /// </summary>
    private GameObject vrCameraParent;
    private GameObject nonVRCameraParent;

    public lanroLia_XML p4Dxml;

    public GameObject Branding;
    public GameObject userInputField;
    private string currentPanoramaFileString;
    private string currentLocationID;
    public TextMesh userInputText;
    public lanroLia_CustomTextbox customTextBox;
    public lanroLia_btnSetFocus buttonSetFocusOnTextBox;
    private bool userInputState;
    public GameObject buyMenu;
    private lanroLia_DataBase dataBase;
    private float currentPrice;
    private string currentPanoramaKey;
    private bool isTheCurrentPriceAlreadyCalculated;
    private float currentPriceOfAllPanos;
    public TextMesh buyOnePano;
    public TextMesh buyAllPano;
    public GameObject safetyState;
    public TextMesh safetyOrderButtonText;
    /// <summary>
    /// Hash key to price for every panorama priced in the current batch; addInPanoAndPriceTable
    /// fills it and registerPano sends its entries.
    /// </summary>
    private Dictionary<string, float> collectedPanosThatAreNotRegisteredAndPrice = new Dictionary<string, float>();
    private int userID;
    private int numberOfPanosThatAreNotRegistered;
    public GameObject buttonAbort;
    private bool activateOnlyOnePano;
    /// <summary>
    /// Starts true and is set by checkRegistrationOfCurrentPano; closeMenu and startBuyProcess read
    /// it.
    /// </summary>
    private bool currentPanoramaIsActivated = true;
    public GameObject loadingNotification;
    public TextMesh notificationText;
    public GameObject buttonSingle;
    public TextMesh numberOfMultiPanos;
    public GameObject buttonMulti;
    public GameObject buttonOK;
    private bool isThePriceOfAllPanosCalculated;
    /// <summary>
    /// Static, so every instance shares it; 13 at start and raised to 13000 by afterTimeIsOver.
    /// </summary>
    public static float brandingTime = 13f;
    private bool firstTimeMenu = true;

    private PanoramaLicenseGate pnrmunlckr;
    lanroLia_SceneManager sceneManager;
    public lanroLia_PanelControl BuyMenuPanel;

    void Awake()
    {
        // The license gate lives on the same GameObject and is fetched in Awake, before any check
        // runs.
        pnrmunlckr = GetComponent<PanoramaLicenseGate>();
    }

    // Use this for initialization
    void Start()
    {
        if (cameraManager == null)
        {
            Debug.LogError("Camera Manager  must be set in Inspector!");
        }

        vrCameraParent = cameraManager.CenterCamera.gameObject;
        nonVRCameraParent = cameraManager.CenterCamera.gameObject;
        sceneManager = FindObjectOfType<lanroLia_SceneManager>();
        resetAllTimerDependendValues();
        dataBase = GetComponent<lanroLia_DataBase>();
        putRegistrationTextOnRightPosition();
    }

    /// <summary>
    /// Sets brandingTime back to 13 and schedules afterTimeIsOver in 180 seconds; each call
    /// schedules another invoke without cancelling earlier ones.
    /// </summary>
    public void resetAllTimerDependendValues()
    {
        brandingTime = 13;
        Invoke("afterTimeIsOver", 180f);
    }

    void afterTimeIsOver()
    {
        brandingTime = 13000;
    }

    // Update is called once per frame
    void Update()
    {
        // The A key opens the buy menu only when lanroLia_SceneManager.LC is 72 and at least one
        // of the two cpymngr.Get checks passes; otherwise a notification says why.
        if (Input.GetKeyDown(KeyCode.A))
        {
            if (lanroLia_SceneManager.LC != 72)
            {
                lanroLia_Notification.Info("Menu only available in Agency Licenses.");
            }
            else if (!cpymngr.Get(lanroLia_SceneManager.ST, 5) && !cpymngr.Get(lanroLia_SceneManager.ST, 6))
            {
                lanroLia_Notification.Info("Please enter your serial first.");
            }
            else
            {
                BuyMenuPanel.fadeIn();
            }

        }

        // Once exactly six characters are typed the id is checked; clearing userInputState keeps
        // the check from repeating on later frames.
        if (userInputState && userInputText.text.Length == 6)
        {
            customTextBox.leaveFocus();
            loadingNotification.SetActive(true);
            notificationText.text = "The id is beeing checked. Please wait...";
            Debug.Log("GAMEOBJECT IST:         " + loadingNotification.activeSelf);
            checkUserID();
            userInputState = false;
        }
    }

    private void putRegistrationTextOnRightPosition()
    {
    }

    /// <summary>
    /// Loads the slideshow from the Advertisement folder in StreamingAssets with an empty animation
    /// table and fades its panel in.
    /// </summary>
    void showAdv(int phaseAdvID)
    {
        Dictionary<int, string> panelAnimationsContent = new Dictionary<int, string>();


        lanroLia_PanelControlSlideshowCustomizer actualControl = FindObjectOfType<lanroLia_PanelControlSlideshowCustomizer>();
        lanroLia_PanelControl controlPanelControl = actualControl.GetComponent<lanroLia_PanelControl>();

        actualControl.loadSlideshowLocal(Path.Combine(Application.streamingAssetsPath, "Advertisement/"), 20, false, 0, panelAnimationsContent, null, false, 3.75f, null, false, false, string.Empty, string.Empty);
        Debug.Log("ADV: " + Path.Combine(Application.streamingAssetsPath, "Advertisment/"));

        controlPanelControl.fadeIn();
    }

    /// <summary>
    /// A licensed location hides the overlay; an unlicensed one shows it with the text chosen
    /// below.
    /// </summary>
    public void checkRegistrationOfCurrentPano(string locationID)
    {
        Branding.SetActive(false);
        if (pnrmunlckr.ValidatePanorama(locationID))
        {
            currentPanoramaIsActivated = true;
            closeMenu();
        }            
        else
        {
            currentPanoramaIsActivated = false;
            openMenu();
            TextMesh text = Branding.GetComponentInChildren<TextMesh>();

            if (lanroLia_SceneManager.LC != 0 && !lanroLia_SceneManager.DemoMode)
            {
                text.text = "These features or locations are" + Environment.NewLine +
                            "not included in your license:" + Environment.NewLine;
                
                bool locationBranding = false;

                // Every reason from the gate is listed; any reason containing "Location" enables
                // the licensing hint for LC 72.
                foreach (var cause in pnrmunlckr.BrandingReason)
                {
                    text.text += "   - " + cause + Environment.NewLine;
                    if (cause.Contains("Location"))
                        locationBranding = true;
                }

                if (lanroLia_SceneManager.LC == 72 && locationBranding)
                {
                    text.text += "Press A to license this location.";
                }
            }
            else
            {
                // When LC is 0 or demo mode is on, the overlay only says Demo Version.
                text.text = "Demo Version";

                // showAd is invoked by name after half a second, so renaming that method breaks
                // the call.
                if(pnrmunlckr.CheckIfAdvShouldBeShown())
                    Invoke("showAd", 0.5f);
            }
        }
    }

    public void showAd()
    {
        showAdv(0);
    }

    void openMenu()
    {
        Branding.SetActive(true);
        userInputField.SetActive(false);
        buyMenu.SetActive(false);
        safetyState.SetActive(false);
    }

    /// <summary>
    /// The overlay stays visible while the current panorama is not activated; every other panel and
    /// notification is hidden.
    /// </summary>
    public void closeMenu()
    {
        if (!currentPanoramaIsActivated)
        {
            Branding.SetActive(true);
        }
        else
        {
            Branding.SetActive(false);
        }

        buttonAbort.SetActive(false);
        buyMenu.SetActive(false);
        userInputField.SetActive(false);
        safetyState.SetActive(false);
        buttonOK.SetActive(false);
        loadingNotification.SetActive(false);
    }

    public void checkHowManyPanosAreNotRegisteredAndCalculatePrices(int userID)
    {
    }


    /// <summary>
    /// Totals the batch only once, guarded by isThePriceOfAllPanosCalculated, and only after the
    /// current panorama's price has been set or the panorama is already activated; then it opens
    /// the buy menu.
    /// </summary>
    public void calculateFinalPrice(Dictionary<string, float> prices)
    {
        if (isTheCurrentPriceAlreadyCalculated || currentPanoramaIsActivated)
        {
            if (!isThePriceOfAllPanosCalculated)
            {
                isThePriceOfAllPanosCalculated = true;
                foreach (KeyValuePair<string, float> pano in prices)
                {
                    currentPriceOfAllPanos = pano.Value + currentPriceOfAllPanos;
                }

                loadingNotification.SetActive(false);
                startBuyProcess();
            }
        }
        else
        {
            calculateFinalPrice(prices);
        }
    }

    public void setCurrentPrice(float price)
    {
        currentPrice = price;
        isTheCurrentPriceAlreadyCalculated = true;
    }

    public void setCurrentPanoramaKey(string key)
    {
        currentPanoramaKey = key;
    }

    /// <summary>
    /// Keys are hashes, so a repeated key replaces its price without raising Count. The total is
    /// computed when Count reaches numberOfPanosThatAreNotRegistered, for example on the third
    /// distinct key when three are expected.
    /// </summary>
    public void addInPanoAndPriceTable(string key, float price)
    {
        collectedPanosThatAreNotRegisteredAndPrice[key] = price;
        Debug.Log("KEY IST WIEDER ZURÜCK " + key);
        Debug.Log("Geaddet: " + numberOfPanosThatAreNotRegistered + " wirklich in Tabelle " + collectedPanosThatAreNotRegisteredAndPrice.Count);
        if (numberOfPanosThatAreNotRegistered == collectedPanosThatAreNotRegisteredAndPrice.Count)
        {
            calculateFinalPrice(collectedPanosThatAreNotRegisteredAndPrice);
            
        }
    }

    public void registerSuccessfullyOver()
    {
    }

    /// <summary>
    /// A single purchase sends the current key as a non-bundle, last key; a multi purchase sends
    /// every batch entry as a bundle and marks only the final one as last, so three entries go out
    /// with last flags false, false, true.
    /// </summary>
    public void registerPano()
    {
        if (activateOnlyOnePano)
        {
            Debug.Log("Register: " + currentPanoramaKey + " ; " + currentPrice + " ; " + currentLocationID);
            dataBase.addPanoramaKey(userID.ToString(), currentPanoramaKey, currentPrice.ToString(), false, true);
        }
        else
        {
            int counter = 0;

            foreach (KeyValuePair<string, float> pano in collectedPanosThatAreNotRegisteredAndPrice)
            {
                counter++;

                if (counter == collectedPanosThatAreNotRegisteredAndPrice.Count)
                {
                    dataBase.addPanoramaKey(userID.ToString(), pano.Key, pano.Value.ToString(), true, true);
                }
                else
                {
                    dataBase.addPanoramaKey(userID.ToString(), pano.Key, pano.Value.ToString(), true, false);
                }
            }
        }
    }


    /// <summary>
    /// In VR the panel is moved to the camera, turned to its yaw only, and pushed 10 units along
    /// its own forward axis so it appears in front of the viewer.
    /// </summary>
    void startRegistrationProcess()
    {
        if (cameraManager.isVRModeActiv())
        {
            transform.position = vrCameraParent.transform.position;
            transform.eulerAngles = new Vector3(transform.eulerAngles.x, vrCameraParent.transform.eulerAngles.y, transform.eulerAngles.z);
            transform.Translate(new Vector3(0, 0, 10));
        }

        userInputField.gameObject.SetActive(true);
        Branding.SetActive(false);
        userInputState = true;
    }

    /// <summary>
    /// Shows the error notice with an abort button and reopens id entry.
    /// </summary>
    public void wrongUser()
    {
      

        customTextBox.DeActivate();
        closeMenu();
        loadingNotification.SetActive(true);
        buttonAbort.SetActive(true);
        notificationText.text = "Wrong ID or no internet connection";
        startRegistrationProcess();
    }


    /// <summary>
    /// Runs only while the loading notice is shown; int.Parse throws on input that is not a number.
    /// </summary>
    void checkUserID()
    {
        if (loadingNotification.activeSelf)
        {
            userInputState = false;
            userID = int.Parse(userInputText.text);
            Debug.Log("USERIDWIRDGESCHECKT");
            dataBase.checkIfUserExists(userID);
            CancelInvoke("checkUserID");
        }

    }

    /// <summary>
    /// The single button appears only when the current panorama is not activated, and the multi
    /// button only when more than one panorama is collected.
    /// </summary>
    public void startBuyProcess()
    {
        userInputField.SetActive(false);
        Branding.SetActive(false);
        buttonAbort.SetActive(true);
        buyMenu.SetActive(true);

        if (currentPanoramaIsActivated)
        {
            buttonSingle.SetActive(false);
        }
        else
        {
            buttonSingle.SetActive(true);
            buyOnePano.text = "Activate this location: " + this.currentPrice.ToString("n2") + " €";
        }

        if (collectedPanosThatAreNotRegisteredAndPrice.Count <= 1)
        {
            buttonMulti.SetActive(false);
        }
        else
        {
            buttonMulti.SetActive(true);
            numberOfMultiPanos.text = collectedPanosThatAreNotRegisteredAndPrice.Count.ToString() + " x";
            buyAllPano.text = "Activate all new locations: " + this.currentPriceOfAllPanos.ToString("n2") + " €";
        }
    }

    public void showSafetyStateForOnePano()
    {
        buyMenu.SetActive(false);
        safetyState.SetActive(true);
        safetyOrderButtonText.text = "Order for " + this.currentPrice.ToString("n2") + " € now";
        // registerPano reads this flag to choose between the one key and the whole batch.
        activateOnlyOnePano = true;
    }

    public void showSafetyStateForMultiPano()
    {
        buyMenu.SetActive(false);
        safetyState.SetActive(true);
        safetyOrderButtonText.text = "Order for " + this.currentPriceOfAllPanos.ToString("n2") + " € now";
        activateOnlyOnePano = false;
    }

    /// <summary>
    /// Builds a panorama key as the MD5 of the string plus either the location id, for free keys,
    /// or a fixed salt, for paid keys, written as lowercase hex. Free keys get the "Free_" prefix
    /// that addPanoramaKey uses to skip them.
    /// </summary>
    public string Md5Sum(string strToEncrypt, bool freeOne, string locID)
    {
        if (freeOne)
        {
            strToEncrypt = strToEncrypt + (locID);
        }
        else
        {
            strToEncrypt = strToEncrypt +"YOUR_KEY_SALT";
        }

        UTF8Encoding ue = new UTF8Encoding();
        byte[] bytes = ue.GetBytes(strToEncrypt);

        MD5CryptoServiceProvider md5 = new MD5CryptoServiceProvider();
        byte[] hashBytes = md5.ComputeHash(bytes);

        // Convert the hash bytes to a string (base 16)
        string hashString = string.Empty;

        for (int i = 0; i < hashBytes.Length; i++)
        {
            // Each byte becomes two hex digits, so 10 becomes "0a" and the 16 hash bytes give 32
            // characters.
            hashString += Convert.ToString(hashBytes[i], 16).PadLeft(2, '0');
        }
        if (freeOne)
        {
            return "Free_"+hashString.PadLeft(32, '0');
        }
        return hashString.PadLeft(32, '0');

    }
}
