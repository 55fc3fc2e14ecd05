/*
 * Manages the app's license state: it checks signed values kept in LicenseStore and
 * EncryptedPlayerPrefs against a server public key and exchanges them with PHP endpoints under
 * basepath through BestHTTP POST requests. The results go into the bit flags in state and the
 * level in cpylv, and the panorama unlock, buy and validate methods read both. On Start the local
 * check runs first and a refresh coroutine follows. The activation, refresh and hash-update paths
 * store the server's new signed values and then rerun CheckLocalLicense so that state matches what
 * is stored. Location files are identified by a salted MD5 of their first 40 KiB, and those hashes
 * are sent to the server or compared with the id2 list held by lanroLia_XML.
 */
using BestHTTP;
using CielaSpike;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml.Linq;
using RSACryption;
using UnityEngine;

/// <summary>
/// Using a separate Handler should give more freedom to design in the future.
/// </summary>
public class cpymngrLauncher : MonoBehaviour
{

    /// <summary>
    /// Found in Awake. It supplies the location id list and the id2 list of unlocked hashes that
    /// the unlock, buy and validate methods read and rewrite.
    /// </summary>
    lanroLia_XML xml;

    // bool used to be able to skip refresh on instant.
    public bool instantCheck = true;
    // base path of the php stuff.
    string basepath = lanroLia_ShareTour.TOUR_SERVER_HTTP+"/vrsuite/";

    /// <summary>
    /// Maps a location id to the file whose hash identifies that location.
    /// </summary>
    PanoramaLicenseGate panoramaunlocker;

    /// <summary>
    /// Used only by nlcks, which hands its string straight to this object.
    /// </summary>
    private lcns lc;

    /// <summary>
    /// Written only by checkForDemo, which runs at the end of every CheckLocalLicense.
    /// </summary>
    public bool DemoMode { get; private set; }
	/// <summary>
	/// Verified license level. It is set from the stored license only when its signature verifies,
	/// and set to 0 on a failed check or a reset. The value 72 switches the unlock and validate
	/// methods to their agency path.
	/// </summary>
	int cpylv = 0;
	bool showedHashWarnings = false;

	// Byte to set license stuff.
	// MAPPING
	//
	// Bit 0 = Is working
	// Bit 1 = Server contacted
	// Bit 2 = Validated by server
	// Bit 3 = Logo Ok
	// Bit 4 = Splash Ok
	// Bit 5 = Device License Ok
	// Bit 6 = License NOT Ok
	byte state;

	/// <summary>
	/// Awake runs before Start, so every reference CheckLocalLicense and the coroutines need is
	/// resolved before the first check.
	/// </summary>
	void Awake(){
		xml = FindObjectOfType<lanroLia_XML> ();
        lc = new lcns();
        panoramaunlocker = GetComponent<PanoramaLicenseGate>();
		cpyUI = GetComponentInChildren<LicenseUiLauncher> ();
		DemoMode = false;
	}

	LicenseUiLauncher cpyUI;

	// Use this for initialization
	void Start () {
		// With instantCheck off, nothing runs at boot, and the license is only checked when
		// another component calls one of the public entry points.
		if (instantCheck) {
			CheckLocalLicense ();
			BestHTTP.HTTPManager.Setup();
			//Refresh on Boot.
			StartCoroutine (RefreshLicense ());
		}
        
    }


    public List<int> nlcks(string t) {
        return lc.lc(t);
    }

    public string ClearName {
        get {
            // Returns "-1"-free text from the store, or "-" when nothing is stored. This is the
            // server's clear name, not the level label that clrnm builds from cpylv.
            return LicenseStore.Instance.GetString("clearname", "-");
        }
    }

    public string cid {
        get {

            // Returns null when no customer id has been stored; only ActivateLicense and
            // RefreshLicense write it.
            return LicenseStore.Instance.GetString("cstid",null);
        }
    }

	public string DeviceID{
		// Stays empty until CheckLocalLicense first stores the device identifier.
		get{return EncryptedPlayerPrefs.GetString ("DeviceId", string.Empty); }
	}

    /// <summary>
    /// Needed to determine if the app should run as Demo. Also used for special Licenses / Customers.
    /// </summary>
    /// <param name="sId"></param>
    private void checkForDemo(string sId)
    {
        try
        {
            // int.Parse throws on an empty, null or non-numeric dbid, and the catch below then
            // clears DemoMode. For example, a store with no dbid gives "", so the app is not in
            // demo mode.
            int iD = int.Parse(sId);
            // A verified device license (bit 5) always overrides the demo ids.
            if (Get(state,5))
                DemoMode = false;
            else
            {
                int[] demoArray = { 51, 63 ,47};
                // Example: dbid "63" with bit 5 clear sets DemoMode to true, while dbid "64" sets
                // it to false.
                DemoMode = demoArray.Contains(iD);
            }
        }
        catch
        {
            DemoMode = false;
        }
    }

    /// <summary>
    /// Checks the locally stored license data.
    /// </summary>
    void CheckLocalLicense(){
        // With no license file, the method only starts a player license download and returns, so
        // state and cpylv keep their values. The download reruns this check once it has stored a
        // non-empty dbid.
        if(!LicenseStore.Instance.LicenseFileExists()){
            StartCoroutine(DownloadpPlayerLicense("jvv-fof"));
            return;
        }
		string myDeviceId = EncryptedPlayerPrefs.GetString ("DeviceId", string.Empty);
        string signedDeviceLicense = EncryptedPlayerPrefs.GetString ("SignedDeviceLicense", string.Empty);
        
        // The key is stored as base64 and decoded with Encoding.Default. An empty stored value
        // decodes to an empty key, which is handled just below.
        string pubKey = Encoding.Default.GetString (Convert.FromBase64String(LicenseStore.Instance.GetString ("SvPublicKey", string.Empty)));
        
        int license = LicenseStore.Instance.GetInt ("License", 0);
        string signedLicense = LicenseStore.Instance.GetString ("SignedLicense", string.Empty);
        string signedSplash = LicenseStore.Instance.GetString ("SignedSplash", string.Empty);
        string signedLogo = LicenseStore.Instance.GetString ("SignedLogo", string.Empty);
        string dbid = LicenseStore.Instance.GetString("dbid", string.Empty);

        // On first run the platform device identifier is stored and read back, and state is
        // cleared so that flags from nothing earlier carry over.
        if (myDeviceId.Equals (string.Empty)) {
			EncryptedPlayerPrefs.SetString ("DeviceId", SystemInfo.deviceUniqueIdentifier);
			myDeviceId = EncryptedPlayerPrefs.GetString ("DeviceId", string.Empty);
			Debug.Log ("Saved device id: " + myDeviceId);
			state = 0x00;
		}
		// ResetLocalLicenses zeroes state and cpylv, and bit 6 is then set, so state ends as 0x40
		// (64) and the device, logo and splash checks are skipped.
		if (pubKey == string.Empty){
			Debug.Log("Public Key is empty, reset License");
			ResetLocalLicenses ();
			// if no Pk is provided, just disable the license.
			Set(ref state,6,true);
			return;
		} else {
			// only do the license file part if we have a public key.

			// If license in PlayerPrefs and license not empty
			if (license != 0 && signedLicense != string.Empty) {
				// Then we'll check if its valid with the public key.
				if (cpycrypt.Verify (license + string.Empty, signedLicense, pubKey, true)) {
					// Only a verified signature over the level's decimal text, such as "9", clears
					// bit 6 and sets cpylv.
					Set(ref state,6,false);
					Debug.Log ("VALID LICENSE IN FILE");
					cpylv = license;
				} else {
					// A bad signature marks the license as not OK and drops the level to 0.
					Set(ref state,6,true);
					Debug.LogWarning ("INVALID LICENSE IN FILE");
					cpylv = 0;
				}
			}else{
				// license is forced to 0 so the device string below is built with 0. cpylv keeps
				// whatever value it had before.
				license = 0;
				Debug.Log("License or Signed License not set in File. ");
			}
		}

		// If DeviceLicense is not empty and License in File is not Empty!
		if (signedDeviceLicense != string.Empty && pubKey != string.Empty) {
            // The device signature covers the device id joined to the level by the fixed
            // separator, for example "abc" + separator + "9". Changing either the device or the
            // level makes the stored signature fail.
            string dlic = cstring(myDeviceId, license);
			if (cpycrypt.Verify (dlic, signedDeviceLicense, pubKey, true)) {
				Set(ref state,5,true);
				Debug.Log ("VALID DEVICELICENSE FOUND!!!! License Type = " + cpylv);
			} else {
				// A failed device signature also wipes the stored signed device license, so the
				// next check takes the else branch below until the server sends a new one.
				Set(ref state,5,false);
				ResetLocalDeviceLicense ();
				Debug.Log("DEVICELICENSE INVALID!");
				Debug.Log("Device is locked.");
			}
		} else {
			Debug.Log("Device is locked.");
			Set(ref state,5,false);
		}

        // Folder of the current tour's data, where logo.png and splash.png are expected.
        string fullCurrentDataPath = lanroLia_SceneManager.DataFilePath + "/" + lanroLia_SceneManager.DataTourPath;

		// Bit 3 is set only when a signature is stored, the file exists and the signature verifies
		// the file's salted hash. Every other case clears it.
		if (signedLogo != string.Empty && System.IO.File.Exists(fullCurrentDataPath+"/logo.png")) {
            string logoHash = calchash (fullCurrentDataPath+"/logo.png",false);
			if (cpycrypt.Verify (logoHash, signedLogo, pubKey, true)) {
				Set	(ref state,3,true);
				Debug.Log ("VALID LOGO HASH");
			} else {
				Set	(ref state,3,false);
				Debug.LogWarning ("INVALID!!! LOGO HASH");
			}
		} else {
			Set	(ref state,3,false);
			Debug.LogWarning ("INVALID!!! NO LOGO FOUND");
		}

		// Same rule as the logo, applied to bit 4 and splash.png.
		if (signedSplash != string.Empty && System.IO.File.Exists(fullCurrentDataPath+"/splash.png")) {
            string splashHash = calchash (fullCurrentDataPath+"/splash.png",false);
			if (cpycrypt.Verify (splashHash, signedSplash, pubKey, true)) {
				Set	(ref state,4,true);
				Debug.Log("VALID SPLASH HASH");
			} else {
				Set	(ref state,4,false);
				Debug.LogWarning("INVALID!!! SPLASH HASH");
			}
		} else {
			Set	(ref state,4,false);
			Debug.LogWarning("INVALID!!! NO SPLASH FOUND");
		}

        // Runs last because checkForDemo reads bit 5, which is only final at this point.
        checkForDemo(dbid);
        // state prints as a decimal number. For example, bits 3, 4 and 5 set give 8 + 16 + 32 =
        // 56.
        Debug.Log ("License: " + cpylv + " State: " + state);
	}

	void Update(){

		// Pressing keypad 0 starts the hash upload with no callback.
		if (Input.GetKeyDown (KeyCode.Keypad0)) {
			StartCoroutine (UpdateHashValues ());
		}
	}

	public void UpdateLogoAndSplash(System.Action actionAfterTry = null){
		// The callback runs only after the server accepts the new hashes. It is not called when a
		// file is missing or the request fails.
		StartCoroutine (UpdateHashValues (actionAfterTry));
	}

	public void AL(string serial, IResponseHandler responseHandler){
		// With a verified device license, the old device is released first. Both coroutines start
		// in the same frame, and StartCoroutine returns without waiting for the release to finish.
		if (Get (state, 5)) {
			// On after the other only!
			StartCoroutine(ReleaseLicense(false, null));
		}
        // The activation request is sent whether or not a release was started.
        StartCoroutine(ActivateLicense(serial, responseHandler));
	}



	/// <summary>
	/// If Tour is Switched from Editor to Viewer
	/// </summary>
	public void SwitchToViewer(){
		// True because next call is license refresh.
		StartCoroutine(ReleaseLicense(true));
	}

    /// <summary>
    /// Deletes Offline License Register and states.
    /// </summary>
    public void RL(){
        // Public entry to the full local reset.
        ResetLocalLicenses();
    }

	/// <summary>
	/// Sets or clears one bit of a byte passed by reference. Example: 0x20 with pos 6 set to true
	/// gives 0x60, and 0x60 with pos 5 set to false gives 0x40.
	/// </summary>
	public static void Set(ref byte aByte, int pos, bool value)
	{
		if (value)
		{
			aByte = (byte)(aByte | (1 << pos));
		}
		else
		{
			aByte = (byte)(aByte & ~(1 << pos));
		}
	}

	/// <summary>
	/// Example: Get(0x60, 5) is true and Get(0x40, 5) is false.
	/// </summary>
	public static bool Get(byte aByte, int pos)
	{
		// becomes true if there are any on bits (1) where the mask has an on bit;
		// becomes false if there are not any on bits (1) where the mask has an on bit;
		return ((aByte & (1 << pos)) != 0);
	}

	#region HELPER METHODS
	/// <summary>
	/// Cleans char ids from http response.
	/// </summary>
	/// <returns>The ServerResponse.</returns>
	/// <param name="code">Code.</param>
	private ServerResponse parseResponse(string code){
		// Only wraps the response text. Reading the type, message and XML is left to
		// ServerResponse.
		return new ServerResponse (code);
	}

    string cstring(string did, int l)
    {
 
        // Builds the exact text the device license signature must cover. The separator and the
        // decimal level must match the server's format byte for byte.
        return did + "_______________@_____________" + l;
    }


	#endregion

	/// <summary>
	/// Calcs the hash of a string.
	/// </summary>
	/// <returns>The hash.</returns>
	/// <param name="file">String to be hashed.</param>
	private string calchashstring (string file)
	{
		// MD5 of the string's Encoding.Default bytes, returned as 32 lowercase hex characters.
		byte[] bytesToHash = Encoding.Default.GetBytes (file);

		var md5 = new System.Security.Cryptography.MD5CryptoServiceProvider();
		byte[] hash = md5.ComputeHash(bytesToHash);

		StringBuilder ret = new StringBuilder();
		for (int i=0; i<hash.Length; ++i) {
			ret.Append (hash[i].ToString("x2"));
		}

		return ret.ToString();
	}

	/// <summary>
	/// Calculates the salted MD5 hash of the beginning of a file.
	/// </summary>
	/// <returns>The hash.</returns>
	/// <param name="filepath">Filepath.</param>
    private string calchash(string filepath, bool dontInformUserAboutIssues = false){
        // A missing file returns the sentinel "-1" instead of a hash. UpdateHashValues compares
        // against it, and callers that don't check send or compare "-1" as a hash.
        if(!File.Exists(filepath)){
            // An empty path gets its own log message, and no user notification is shown for it.
            if (filepath != string.Empty) {
                if (!dontInformUserAboutIssues)
                    lanroLia_Notification.Warning("A needed File was not found. Please See Output Log.");
                Debug.LogError("Late Error: File to Hash, was not found: " + filepath);
            } else {
                Debug.LogError("Late Error: File to Hash, was not found. A location directory probably got deleted.");
            }
            return "-1";

        }
		// Only the first 40960 bytes are hashed. A shorter file, or a Read that returns fewer
		// bytes, leaves the rest of the buffer zero, so the hash always covers exactly 40960
		// bytes.
		byte[] bytesToHash = new byte[1024*40];

        try {
            using (FileStream fs = new FileStream(filepath, FileMode.Open, FileAccess.Read)){
                fs.Read(bytesToHash, 0, bytesToHash.Length);
                fs.Close();
            }
        }
        catch (UnauthorizedAccessException ex)
        {
            // Only an access error is caught. Hashing then goes on over the all-zero buffer, and
            // any other IO exception reaches the caller.
            lanroLia_Notification.Warning(ex.Message);
            Debug.Log(ex.Message);
        }

		// The buffer's base64 text has the decoded server public key appended before hashing, so a
		// new key changes every file hash and makes stored signatures over old hashes fail.
		string bth = System.Convert.ToBase64String (bytesToHash);
		string pubKey = Encoding.Default.GetString (Convert.FromBase64String(LicenseStore.Instance.GetString ("SvPublicKey", string.Empty)));
		byte[] bytesToHashSalty = Encoding.Default.GetBytes (bth + pubKey);

		var md5 = new System.Security.Cryptography.MD5CryptoServiceProvider();
		byte[] hash = md5.ComputeHash(bytesToHashSalty);

		StringBuilder ret = new StringBuilder();
		for (int i=0; i<hash.Length; ++i) {
			ret.Append (hash[i].ToString("x2"));
		}

		return ret.ToString();
	}

    
    /// <summary>
    /// Sends this device's id and the serial to the activation endpoint. On success it replaces
    /// every stored license value, rechecks, and reloads customer data.
    /// </summary>
    IEnumerator ActivateLicense(string serial, IResponseHandler responseHandler){
		string myDeviceId = EncryptedPlayerPrefs.GetString ("DeviceId", string.Empty);
		Debug.Log ("myDeviceID:" + myDeviceId);
		string url = basepath+"deviceactivation.php";
		// An empty device id is only logged; the request is still sent with it.
		if(myDeviceId == string.Empty){
			Debug.LogError("DeviceIDIsEmpty");
		}


        HTTPRequest request = HTTPHelper.GetDefaultHttpRequest(url, HTTPMethods.Post);
        request.AddField("uid", myDeviceId);
        request.AddField("serial", serial);
        request.Send();
        // Yielding on the request as a coroutine waits until BestHTTP has finished it, either with
        // a response or an error.
        yield return StartCoroutine(request);
        if(HTTPHelper.HasError(request)){
            lanroLia_Notification.Warning("Server Connection failed.");
            HTTPHelper.LogHttpRequestError(request);
        }else{
            ServerResponse cpyResponse = parseResponse(request.Response.DataAsText);
            // The server's -1 answer wipes all local license data and zeroes state.
            if (cpyResponse.ResponseType == -1){
					Debug.Log("Error: " + cpyResponse.ResponseMessage);
					ResetLocalLicenses();
            }
			else if (cpyResponse.ResponseType == 1){
                int license = 0;

				// A non-numeric level is stored as 0. Each Element lookup below expects the
				// element to exist, because Value on a missing element throws.
				if (!int.TryParse(cpyResponse.XML.Element("license").Value, out license))
				{
					license = 0;
				}

				// The signed device license and the validation time go to EncryptedPlayerPrefs,
				// while the other values go to LicenseStore.
				EncryptedPlayerPrefs.SetString ("SignedDeviceLicense", cpyResponse.XML.Element("deviceLicense").Value);

				EncryptedPlayerPrefs.SetString("LastValidated", System.DateTime.Now.ToString ());

                LicenseStore.Instance.SetInt ("License", license);

				LicenseStore.Instance.SetString ("SignedLicense", cpyResponse.XML.Element("licenseTypeSigned").Value);

				LicenseStore.Instance.SetString ("SignedSplash", cpyResponse.XML.Element("splashHashSigned").Value);

				LicenseStore.Instance.SetString ("SignedLogo", cpyResponse.XML.Element("logoHashSigned").Value);

				LicenseStore.Instance.SetString ("SvPublicKey", cpyResponse.XML.Element ("pk").Value);

				LicenseStore.Instance.SetString ("svFtp", cpyResponse.XML.Element ("svftp").Value);

                LicenseStore.Instance.SetString ("EditorPassword", cpyResponse.XML.Element ("editorPassword").Value);

                LicenseStore.Instance.SetString ("dbid", cpyResponse.XML.Element("dbid").Value);

                LicenseStore.Instance.SetString ("cstid", cpyResponse.XML.Element("cstid").Value);

                LicenseStore.Instance.SetString ("clearname", cpyResponse.XML.Element("clearname").Value);

                
                string cpkCheck = calchashstring ("lanroLia__" + cpyResponse.XML.Element("dbid").Value);

				Debug.Log("License Activated: "+ cpyResponse.ResponseMessage);
				// Bits 1 and 2 are set before the recheck, which keeps them unless it finds an
				// empty device id or an empty key, both of which zero state.
				Set(ref state,1,true);
                Set(ref state, 2, true);

				CheckLocalLicense();
                // Uses the cstid just received, not a value read back from the store.
                LoadClientData(cpyResponse.XML.Element("cstid").Value);
            }

            // The handler gets every parsed response, including type -1, but is skipped when the
            // transport itself failed.
            if (responseHandler != null)
            {
				Debug.Log ("Handle response in launcher.");
                responseHandler.HandleResponse(cpyResponse);
            }
        }
    }

    public void LoadClientData(string clientID)
    {
        Debug.Log("Load ClientID from Launcher: " + clientID);

        // settings.xml is removed first so that the customer information downloaded next starts
        // from no local settings.
        System.IO.File.Delete(lanroLia_SceneManager.DataFilePath + "/settings.xml");

        

        lanroLia_TourDownloadConfigurator cpyTourDLConfig = FindObjectOfType<lanroLia_TourDownloadConfigurator>();

        cpyTourDLConfig.DownloadCustomerInformation(clientID);    
    }

    /// <summary>
    /// Used when no license file exists. It posts only a customer id and stores the player license
    /// values, but no device license, cstid or validation time.
    /// </summary>
    IEnumerator DownloadpPlayerLicense(string cstid, IResponseHandler responseHandler = null){
		string url = basepath +"getPlayerInformations.php";

        HTTPRequest request = HTTPHelper.GetDefaultHttpRequest(url, HTTPMethods.Post);

        request.AddField("cstid", cstid);

        request.Send();
        yield return StartCoroutine(request);
        if(HTTPHelper.HasError(request)){
            lanroLia_Notification.Warning("Server Connection failed.");
            HTTPHelper.LogHttpRequestError(request);
        }else{
            ServerResponse cpyResponse = parseResponse(request.Response.DataAsText);
            if (cpyResponse.ResponseType == -1){
                    Debug.Log("Error: " + cpyResponse.ResponseMessage);
                    ResetLocalLicenses();
            }
            else if (cpyResponse.ResponseType == 1){
                int license = 0;

                if (!int.TryParse(cpyResponse.XML.Element("license").Value, out license))
                {
                    license = 0;
                }

                LicenseStore.Instance.SetInt ("License", license);

                LicenseStore.Instance.SetString ("SignedLicense", cpyResponse.XML.Element("licenseTypeSigned").Value);

                LicenseStore.Instance.SetString ("SignedSplash", cpyResponse.XML.Element("splashHashSigned").Value);

                LicenseStore.Instance.SetString ("SignedLogo", cpyResponse.XML.Element("logoHashSigned").Value);

                LicenseStore.Instance.SetString ("SvPublicKey", cpyResponse.XML.Element ("pk").Value);

                LicenseStore.Instance.SetString ("svFtp", cpyResponse.XML.Element ("svftp").Value);

                LicenseStore.Instance.SetString ("EditorPassword", cpyResponse.XML.Element ("editorPassword").Value);

                LicenseStore.Instance.SetString ("dbid", cpyResponse.XML.Element("dbid").Value);

                LicenseStore.Instance.SetString ("clearname", cpyResponse.XML.Element("clearname").Value);

                
                string cpkCheck = calchashstring ("lanroLia__" + cpyResponse.XML.Element("dbid").Value);

                Debug.Log("Player License Downloaded: "+ cpyResponse.ResponseMessage);
                // An empty dbid skips the recheck, leaving state as it was.
                if (cpyResponse.XML.Element ("dbid").Value.Length > 0) {
                    CheckLocalLicense ();
                } else {
                    Debug.Log("Player License seemd good but was empty, not refreshing local license.");
                }
            }

            if (responseHandler != null)
            {
                responseHandler.HandleResponse(cpyResponse);
            }
        }
    }

	/// <summary>
	/// Tells the server to free this device's seat. When instantRefresh is true, a license refresh
	/// follows the server's answer.
	/// </summary>
	IEnumerator ReleaseLicense(bool instantRefresh, IResponseHandler responseHandler = null){
		string myDeviceId = EncryptedPlayerPrefs.GetString ("DeviceId", string.Empty);
		string dbid = LicenseStore.Instance.GetString("dbid", "-1");
        Debug.Log ("RELEASE: " + myDeviceId+" my db: "+dbid);
		string url = basepath +"releasedevice.php";
		// No request is sent without a device id or a stored dbid ("-1" is the default for a
		// missing one), and then no refresh follows either.
		if(myDeviceId == string.Empty || dbid == "-1"){
				Debug.LogError("DeviceIDIsEmpty or DBID is -1");
		}else{


            HTTPRequest request = HTTPHelper.GetDefaultHttpRequest(url, HTTPMethods.Post);

            request.AddField("uid", myDeviceId);
            request.AddField("dbid", dbid);

            request.Send();
            yield return StartCoroutine(request);
            if(HTTPHelper.HasError(request)){
                HTTPHelper.LogHttpRequestError(request);
            }else{
                ServerResponse cpyResponse = parseResponse(request.Response.DataAsText);
				
				if (cpyResponse.ResponseType == -1){
                    Debug.Log("Error: " + cpyResponse.ResponseMessage);
					lanroLia_Notification.Warning("Database Connection Failed");
                }
                else if (cpyResponse.ResponseType == 1){
					Debug.Log("Deletion Succesfull: " + cpyResponse.ResponseMessage);
                }

				// The refresh runs after any parsed response, but not after a transport error.
				if (instantRefresh) {
					StartCoroutine(RefreshLicense());
				}
            }
        }
	}

    public void RefreshLicenseNow(IResponseHandler responseHandler = null)
    {
        // Public entry to the refresh, with an optional handler for a successful result.
        StartCoroutine(RefreshLicense(responseHandler));
    }

	// Refreshes the License information.
	IEnumerator RefreshLicense(IResponseHandler responseHandler = null){
        Debug.Log("Refreshing License!");
        // "-1" marks that no dbid is stored, and then the refresh stops before any request is
        // made.
        string dbid = LicenseStore.Instance.GetString("dbid", "-1");
        string myDeviceId = EncryptedPlayerPrefs.GetString("DeviceId", string.Empty);

        if(dbid == "-1"){
            Debug.Log("No License found in file, or license file does not exist. Cancel Refresh!");
            yield break;
        }

        string url = basepath + "validatelicense.php";

        HTTPRequest request = HTTPHelper.GetDefaultHttpRequest(url, HTTPMethods.Post);

        request.AddField("uid", myDeviceId);
        request.AddField("dbid", dbid);


        Debug.Log ("Customer id: " + dbid + " uid: " + myDeviceId);
        // Bit 1 is set before sending, even if the request then fails. A failure only clears bit
        // 2.
        Set(ref state, 1, true);

        request.Send();
        yield return StartCoroutine(request);
        if(HTTPHelper.HasError(request)){
            HTTPHelper.LogHttpRequestError(request);
            Set(ref state, 2, false);
        }else{
            ServerResponse cpyResponse = parseResponse(request.Response.DataAsText);
            if (cpyResponse.ResponseType == -1){
                Debug.Log("Error: " + cpyResponse.ResponseMessage);
                ResetLocalLicenses();
            }
            else if (cpyResponse.ResponseType == 1){

                int license = 0;

                if (!int.TryParse(cpyResponse.XML.Element("license").Value, out license))
                {
                    license = 0;
                }

                // An empty device license from the server clears the local one, so the recheck
                // below clears bit 5 and the device counts as locked.
                if (cpyResponse.XML.Element ("deviceLicense").Value != string.Empty) {
                    EncryptedPlayerPrefs.SetString ("SignedDeviceLicense", cpyResponse.XML.Element ("deviceLicense").Value);

                    EncryptedPlayerPrefs.SetString ("LastValidated", System.DateTime.Now.ToString ());
                } else {
                    // lets be save and clear local Device License, so it will not get
                    // used to circumvent a wrongly set license or copy protection.
                    ResetLocalDeviceLicense ();
                }

                LicenseStore.Instance.SetInt ("License", license);

				LicenseStore.Instance.SetString ("SignedLicense", cpyResponse.XML.Element("licenseTypeSigned").Value);

				LicenseStore.Instance.SetString ("SignedSplash", cpyResponse.XML.Element("splashHashSigned").Value);

				LicenseStore.Instance.SetString ("SignedLogo", cpyResponse.XML.Element("logoHashSigned").Value);

				LicenseStore.Instance.SetString ("SvPublicKey", cpyResponse.XML.Element ("pk").Value);

				LicenseStore.Instance.SetString ("svFtp", cpyResponse.XML.Element ("svftp").Value);

                LicenseStore.Instance.SetString ("EditorPassword", cpyResponse.XML.Element ("editorPassword").Value);

                LicenseStore.Instance.SetString ("dbid", cpyResponse.XML.Element("dbid").Value);

                LicenseStore.Instance.SetString ("cstid", cpyResponse.XML.Element("cstid").Value);

                Debug.Log("Customer ID: " + cpyResponse.XML.Element("cstid").Value);

                LicenseStore.Instance.SetString ("clearname", cpyResponse.XML.Element("clearname").Value);


                // There was a hash check from server here, i donno why.
                string cpkCheck = calchashstring ("lanroLia__" + cpyResponse.XML.Element("dbid").Value);





                Debug.Log("License Verified: "+ cpyResponse.ResponseMessage);
                // Bit 2 is set before the recheck so the verified state survives into it.
                Set(ref state,2,true);

                CheckLocalLicense();

                // Unlike ActivateLicense, the handler here only sees successful responses.
                if (responseHandler != null)
                {
                    responseHandler.HandleResponse(cpyResponse);
                }
            }

        }
    }

	/// <summary>
	/// Updates the hashs with the server.
	/// Only called in editor "Keypad0" hotkey manual call,
	/// after license has set up the hash. This is automated in
	/// the Editor.
	/// </summary>
	/// <returns>The hash values.</returns>
	private IEnumerator UpdateHashValues(System.Action actionAfterTry = null){
		// Hashes logo.png and splash.png, sends both to the server and stores the server's
		// signatures for them. The logo is then uploaded so that the server copy matches the new
		// hash.
		string dbid = LicenseStore.Instance.GetString("dbid", "-1");

        string setPath = lanroLia_SceneManager.DataFilePath + "/" + lanroLia_SceneManager.DataTourPath; 

        // true suppresses the user notification. A missing file still returns "-1", and the check
        // below then skips the request and the callback.
        string hashSplash = calchash (setPath + "/splash.png", true);
		string hashLogo = calchash (setPath + "/logo.png",true);

        if (hashLogo != "-1" && hashSplash != "-1") {
            Debug.Log ("cpy: "+hashSplash + "_________" + hashLogo);

            string myDeviceId = EncryptedPlayerPrefs.GetString ("DeviceId", string.Empty);
            string url = basepath +"clienthashdata.php";


            HTTPRequest request = HTTPHelper.GetDefaultHttpRequest(url, HTTPMethods.Post);

            request.AddField ("uid", myDeviceId);
            request.AddField ("dbid", dbid);
            request.AddField ("lh", hashLogo);
            request.AddField ("sh", hashSplash);
            request.Send ();
            yield return StartCoroutine(request);

            if (HTTPHelper.HasError (request)) {
                lanroLia_Notification.Warning (request.Exception.Message);
                lanroLia_Notification.Warning ("Please contact us regarding this issue.");
                HTTPHelper.LogHttpRequestError(request);
            } else {
                ServerResponse cpyResponse = parseResponse (request.Response.DataAsText);

                // Every negative type is shown to the user, but only -1 wipes the local licenses.
                if (cpyResponse.ResponseType < 0) {
                    lanroLia_Notification.Warning (cpyResponse.ResponseMessage);
                    Debug.Log ("Error: " + cpyResponse.ResponseMessage);
                    lanroLia_Notification.Warning ("Please contact us regarding this issue.");
                    if (cpyResponse.ResponseType == -1) {
                        ResetLocalLicenses ();
                    }
                } else if (cpyResponse.ResponseType == 1) {
                    LicenseStore.Instance.SetString ("SignedSplash", cpyResponse.XML.Element("splashHashSigned").Value);

                    LicenseStore.Instance.SetString ("SignedLogo", cpyResponse.XML.Element("logoHashSigned").Value);
                    Debug.Log ("Logo Hashes Updated: " + cpyResponse.ResponseMessage);
                    CheckLocalLicense ();
                    // The upload runs as a CielaSpike async coroutine. The callback on the next
                    // line fires right after it starts, not after the upload completes.
                    this.StartCoroutineAsync(UploadLogoFile());
                    if (actionAfterTry != null)
                        actionAfterTry();
                }
            }
        }

	}

	/// <summary>
	/// after hash update is done, we should upload the new Logo.png file so it's consistent
	/// with the hashfile.
	/// </summary>
	IEnumerator UploadLogoFile(){
		// Reads from the store and shows the working icon happen on the Unity main thread. The
		// blocking FTP upload runs after JumpBack on a background thread.
		yield return Ninja.JumpToUnity;
        string svftp = LicenseStore.Instance.GetString("svFtp", null);
        
			if(svftp != null){
			// svFtp must be in the form server:user:password with at least three colon-separated
			// parts; any further parts are ignored.
			string[] ftpdata = svftp.Split(':');
			string server = ftpdata [0];
			string username = ftpdata [1];
			string password = ftpdata[2];
			// calc a Make a password if none provided.
			if(password == string.Empty){
				string pubKey = Encoding.Default.GetString (Convert.FromBase64String(LicenseStore.Instance.GetString ("SvPublicKey", string.Empty)));
				System.Security.Cryptography.MD5CryptoServiceProvider x = new System.Security.Cryptography.MD5CryptoServiceProvider();
				StringBuilder ret = new StringBuilder();
				byte[] bs = x.ComputeHash(System.Text.Encoding.Default.GetBytes(pubKey));

				for (int i = 0; i < bs.Length; i++)
				{
					ret.Append(bs[i].ToString("x2"));
				}
				password = ret.ToString();
			}
				lanroLia_Working.ShowWorkingIcon ("Uploading Logo File",true);
			yield return Ninja.JumpBack;
			Debug.Log ("Uploading Logo File");
			bool logoresult = lanroLia_FTPUploader.Upload (lanroLia_SceneManager.DataFilePath + "/" + lanroLia_SceneManager.DataTourPath + "/logo.png", server, username, password, null, false);
				yield return Ninja.JumpToUnity;
			// A failed upload is reported, but the stored signatures just written are kept.
			if (!logoresult) {
				Debug.LogError ("Error Uploading Logo.");
					lanroLia_Notification.Warning ("Error Uploading Logo.");
			}

				// The icon is hidden only inside this branch, and it was only shown inside it too.
				lanroLia_Working.WorkIsDone ();
		}
	}




    #region Helpers

    /// <summary>
    /// Resets all locally saved licenses and the license state.
    /// </summary>
    void ResetLocalLicenses (){
		// Clears the device license, asks LicenseStore to reset its values, and zeroes both the
		// level and every state bit.
		ResetLocalDeviceLicense ();
		LicenseStore.Instance.ResetLicense ();
		cpylv = 0;
		state = 0x00;
	}

	/// <summary>
	/// Resets all local device licenses (but doesn't remove anything!)
	/// </summary>
	static void ResetLocalDeviceLicense(){
		// Overwrites the two values with empty strings instead of deleting them, which
		// CheckLocalLicense treats the same as missing.
		EncryptedPlayerPrefs.SetString ("SignedDeviceLicense", string.Empty);
		EncryptedPlayerPrefs.SetString ("LastValidated", string.Empty);
	}

    #endregion

    /// <summary>
    /// Checks if panoramas can be unlocked.
    /// if yes, does unlock over LoD. if not removes Lod.
    /// Also checks if the panorama is used by server.
    /// i.E. server can deactivate a building.
    /// </summary>
    private void unlockAllPanoramas() {
        // For every level except 72, each location's file hash goes into the id2 list. For 72, the
        // server's signed hashes are downloaded instead. License failures are logged here and
        // never reach the caller.
        try {

			Debug.Log("Will Unlock all Panoramas");
			string[] ids = xml.getIdList();

			if (cpylv != 72) {
                lanroLia_Working.ShowWorkingIcon("Unlocking Locations", false, false);
				// Bit 0 marks unlocking work in progress and is cleared when the loop ends.
				Set(ref state,0,true);
                #region unlockper location
                foreach (string id in ids) {

                    // SKip the starting location because it must always be shown.
                    if (id == "1_0")
                        continue;

                    string cpyLoc = panoramaunlocker.GetAssocitatedFile (id);

                    if (cpyLoc == null || cpyLoc == string.Empty) {
                        lanroLia_Notification.DelayedWarning ("Location file for " + id + " was not found.");
                        Debug.LogError ("cpyprtn: " + id + " invalid location, no files found");
                        continue;
                    }

                    string cpyPanoHash = unlockPanorama (cpyLoc);

                    // Hashes are added without an id and only when the same value isn't already
                    // present, so repeated runs don't grow the list.
                    if(!lanroLia_XML.id2List.ContainsValue(cpyPanoHash)){
                        xml.addOneID2(string.Empty, cpyPanoHash);
                        Debug.Log("added: " + id + ":" + cpyPanoHash);
                    }
                    
                }
				Set(ref state,0,false);
                lanroLia_Working.WorkIsDone();
				#endregion

			} else {
                // Agency Type, Global license.
                if (Get(state,5) && !Get (state, 6)) {
                    #region agency

                    // MULTI Bundle.

                    Dictionary<string, string> uhDict = GetToBeUnlckedDictionary();
					// Download PIDs uhDict that may be Unlocked
					// PID = asset ida
					// UH = UniqueHash

					StartCoroutine(downloadLicensedLocationLicenses(uhDict));

					#endregion
				} else {
					// The agency path needs bit 5 set and bit 6 clear. The exception thrown here
					// is caught below and only logged.
					if(!Get (state, 5))
						throw new InvalidLicenseException ("The Device is not unlocked");
					else
						throw new InvalidLicenseException ("The provided License is invalid");
				}
			}
		}catch(InvalidLicenseException iex){
            Debug.Log ("cpyprtn: License is not valid for unlocking Panoramas: " + iex.Message);
        }catch(System.NotImplementedException nie){
			Debug.Log ("cpyprtn: License is not valid for unlocking Panoramas: " + nie.Message);
        }
    }


	/// <summary>
	/// Sends the location hashes in "download" mode and replaces the id2 list with the signed
	/// hashes the server returns.
	/// </summary>
	private IEnumerator downloadLicensedLocationLicenses(Dictionary<string, string> hashs){
            lanroLia_Working.ShowWorkingIcon("Downloading License", false, false);
            Set(ref state, 0, true);
            string dbid = LicenseStore.Instance.GetString("dbid", "-1");

			string myDeviceId = EncryptedPlayerPrefs.GetString ("DeviceId", string.Empty);

			string url = basepath +"agencyunlock.php";


            HTTPRequest request = HTTPHelper.GetDefaultHttpRequest(url, HTTPMethods.Post);

            request.AddField("uid", myDeviceId);

            request.AddField("m", "download");

            request.AddField("dbid", dbid);

            // Shuffle Multiple Hashs!

            foreach(string s in hashs.Keys){
                // hid[] and h[] are filled in the same loop, so the n-th id pairs with the n-th
                // hash.
                request.AddField("hid[]", s);
                request.AddField("h[]", hashs[s]);
            }

            // Licenses are larger in bundle.
            request.Timeout = TimeSpan.FromSeconds(60);
            request.Send();
            yield return StartCoroutine(request);

            if (HTTPHelper.HasError(request)){
                lanroLia_Notification.Warning(request.Exception.Message);
                HTTPHelper.LogHttpRequestError(request);
            }else{
                ServerResponse cpyResponse = parseResponse(request.Response.DataAsText);
                    if (cpyResponse.ResponseType == -1){
                        Debug.Log("Error: " + cpyResponse.ResponseMessage);
                        lanroLia_Notification.Warning(cpyResponse.ResponseMessage);
                }
                else if (cpyResponse.ResponseType == 1){

                        // On success the whole id2 list is cleared before the server's entries are
                        // added. A -1 answer leaves it untouched.
                        xml.clearID2s();

                        IEnumerable<XElement> panoLicenses = cpyResponse.XML.Elements("panoramaLicense");
                            foreach (XElement ide in panoLicenses){
                                string lhas = ide.Value;

                                // Each panoramaLicense element gives the location id in its id
                                // attribute and the signed hash as its text.
                                xml.addOneID2(ide.Attribute("id").Value, lhas);
                            }


                        Debug.Log("Downloaded existing Licenses: "+ cpyResponse.ResponseMessage);
                    }
				}
            // Bit 0 and the working icon are cleared after every outcome, including a failed
            // request.
            Set (ref state, 0, false);
            lanroLia_Working.WorkIsDone();
    }

    public void GetLicensingInformations(IResponseHandler responseHandler){
        // Needs bit 5 set and bit 6 clear. With no location to price, no request is made and the
        // handler is never called.
        if (Get (state, 5) && !Get (state, 6)) {
            Dictionary<string, string> uhDict = GetToBeUnlckedDictionary();


            if (uhDict.Count > 0) {
                StartCoroutine (downloadLicensingInformation (uhDict, responseHandler));
            }
        }
    }

    /// <summary>
    /// Builds a map from location id to salted file hash, skipping "1_0" and any location whose
    /// file is missing. A repeated id from the list would make Add throw.
    /// </summary>
    Dictionary<string,string> GetToBeUnlckedDictionary(){
        string[] ids = xml.getIdList();
        Dictionary<string,string> hashDictionary = new Dictionary<string, string> ();

        foreach (string id in ids) {

            // SKip the starting location because it must always be shown.
            if (id == "1_0")
                continue;

            string cpyLoc = panoramaunlocker.GetAssocitatedFile(id);

            // A null path also ends up here, because File.Exists returns false for null.
            if (cpyLoc == string.Empty || !System.IO.File.Exists(cpyLoc)) {
                Debug.LogError("cpyprtn: " + id + " invalid location, no files found. Please check files or consider a sync.");
                lanroLia_Notification.Warning("Location file for " + id + " was not found.");
                continue;
            }
                string cpyPanoHash = calchash(cpyLoc);

                hashDictionary.Add(id, cpyPanoHash);
        }
        return hashDictionary;
    }

	/// <summary>
	/// Same request as the download, in "pricing" mode, plus the current location id. The handler
	/// is only called for type 1, so it must not be null then.
	/// </summary>
	private IEnumerator downloadLicensingInformation(Dictionary<string, string> toBeUnlocked, IResponseHandler responseHandler){
        string dbid = LicenseStore.Instance.GetString("dbid", "-1");

        string myDeviceId = EncryptedPlayerPrefs.GetString ("DeviceId", string.Empty);

        string url = basepath +"agencyunlock.php"; 

        HTTPRequest request = HTTPHelper.GetDefaultHttpRequest(url, HTTPMethods.Post);

        request.AddField("uid", myDeviceId);

        request.AddField("m", "pricing");

        request.AddField("dbid", dbid);

        request.AddField ("cid", lanroLia_SceneManager.currentId);

        // Shuffle Multiple Hashs!

        foreach(string s in toBeUnlocked.Keys){
            request.AddField("hid[]", s);
            request.AddField("h[]", toBeUnlocked[s]);
        }

        request.Send();
        yield return StartCoroutine(request);

        if (HTTPHelper.HasError(request))
        {
            HTTPHelper.LogHttpRequestError(request);
        }
        else
        {
            ServerResponse cpyResponse = parseResponse(request.Response.DataAsText);
            if (cpyResponse.ResponseType == -1)
            {
                Debug.Log("Error: " + cpyResponse.ResponseMessage);
            }
            else if (cpyResponse.ResponseType == 1)
            {
                    Debug.Log("Downloaded License Pricing: " + cpyResponse.ResponseMessage);
					responseHandler.HandleResponse(cpyResponse);
            }
        }

    }

    /// <summary>
    /// Buys the license of the current location.
    /// </summary>
    /// <param name="responseHandler">The Response Handler that handles the server response after the location license has been bought.</param>
    public void buyCurrentLocationLicense(IResponseHandler responseHandler){
        // Stays empty when the current location already has an id2 entry, and the buy request is
        // still sent with no hashes.
        Dictionary<string, string> uhDict = new Dictionary<string, string> ();
        // lets check a couple of prerequesites first!
        string curLocId = lanroLia_SceneManager.currentId;

        //  Skip Starting location.
        if (curLocId == "1_0") {
            return;
        }

        string cpyLoc = panoramaunlocker.GetAssocitatedFile(curLocId);

        if (cpyLoc == string.Empty) {
            Debug.LogError ("cpyprtn: " + curLocId + " invalid location, no files found");
            return;
        }
        if (!lanroLia_XML.id2List.ContainsKey (curLocId)) {
            string cpyPanoHash = calchash(cpyLoc);
            uhDict.Add(curLocId, cpyPanoHash);
        }
        StartCoroutine(buyLicensses(uhDict, responseHandler));
    }


    public void buyAllLocationLicenses(IResponseHandler responseHandler){
        Dictionary<string, string> uhDict = GetToBeUnlckedDictionary ();

        StartCoroutine (buyLicensses (uhDict, responseHandler));
    }

    /// <summary>
    /// Sends the hashes in "buy" mode. On success it replaces the id2 list with the returned signed
    /// hashes and passes the response to the handler.
    /// </summary>
    private IEnumerator buyLicensses(Dictionary<string, string> toBeUnlocked, IResponseHandler responseHandler){
        Set(ref state, 0, true);
        string dbid = LicenseStore.Instance.GetString("dbid", "-1");

        string myDeviceId = EncryptedPlayerPrefs.GetString ("DeviceId", string.Empty);

        string url = basepath +"agencyunlock.php";


        HTTPRequest request = HTTPHelper.GetDefaultHttpRequest(url, HTTPMethods.Post);

        request.AddField("uid", myDeviceId);

        request.AddField("m", "buy");

        request.AddField("dbid", dbid);

        request.AddField ("cid", lanroLia_SceneManager.currentId);

        // Shuffle Multiple Hashs!

        foreach(string s in toBeUnlocked.Keys){
            request.AddField("hid[]", s);
            request.AddField("h[]", toBeUnlocked[s]);
        }

        request.Send();
        yield return StartCoroutine(request);

        if (HTTPHelper.HasError(request)){
            HTTPHelper.LogHttpRequestError(request);
            lanroLia_Notification.Warning ("Server Error");
        }else{

            ServerResponse cpyResponse = parseResponse(request.Response.DataAsText);
            if (cpyResponse.ResponseType == -1){
                Debug.Log("Error: " + cpyResponse.ResponseMessage);
            }
            else if (cpyResponse.ResponseType == 1){

                // Clears everything first, so the list holds only what this answer contains.
                xml.clearID2s();

                IEnumerable<XElement> panoLicenses = cpyResponse.XML.Elements("panoramaLicense");
                foreach (XElement ide in panoLicenses){
                    string lhas = ide.Value;

                    xml.addOneID2(ide.Attribute("id").Value, lhas);
                }


                Debug.Log("Bought License Information: "+ cpyResponse.ResponseMessage);
				responseHandler.HandleResponse(cpyResponse);
            }
        }

        // Bit 0 is cleared after every outcome.
        Set (ref state, 0, false);
    }




    #region deprecated

    /// <summary>
    /// For levels other than 72, returns the file's salted hash only when bit 5 is set and bit 6 is
    /// clear. Otherwise it throws an exception that names which check failed.
    /// </summary>
    private string unlockPanorama(string file){
        if (cpylv != 72) {
			if (Get (state, 5) && !Get (state, 6)) {
				if (File.Exists (file)) {
					return calchash (file);
				} else {
					throw new FileNotFoundException ("A File that is supposed to be unlocked was not found. File: " + file);
				}
			}else{
				if (!Get (state, 5))
					throw new InvalidLicenseException ("The Device is not unlocked");
				else
					throw new InvalidLicenseException ("The provided License is invalid");
			}
		}else
			throw new System.NotImplementedException("Agency License Copy Protection is not implemented in this Method.");
    }
    #endregion

    /// <summary>
    /// Validates the entered password
    /// </summary>
    /// <param name="enteredPassword">The password the user entered.</param>
    /// <returns></returns>
    public bool ValidateEdiorPassword(string enteredPassword){
        // The stored editor password is a server signature, so the entered text is checked by
        // verifying that signature with the public key.
        string pubKey = Encoding.Default.GetString (Convert.FromBase64String(LicenseStore.Instance.GetString ("SvPublicKey", string.Empty)));
        string sPass = LicenseStore.Instance.GetString ("EditorPassword", string.Empty);
        return cpycrypt.Verify (enteredPassword, sPass, pubKey, true);
    }

    /// <summary>
    /// Validates the panorama.
    /// </summary>
    /// <returns><c>true</c>, if panorama was validated, <c>false</c> otherwise.</returns>
    /// <param name="id">Identifier.</param>
    public bool validatePanorama(string id){
        string cpyLoc = panoramaunlocker.GetAssocitatedFile (id);

        // A null, empty or missing file path makes validation fail, with a warning.
        if (cpyLoc == string.Empty || !System.IO.File.Exists(cpyLoc)) {
                // If it's not in database, return false. nothing to unlock.
                lanroLia_Notification.Warning ("Location file for " + id + " was not found.");
                Debug.LogError ("Early Error ValidatePanorama: File to Hash, was not found for Location: " + id);
                return false;
        }

		if (cpylv != 72) {
            // For levels other than 72, the file's hash only has to appear among the id2 values,
            // under any id.
            return lanroLia_XML.id2List.ContainsValue(simpleValidatePanorama (cpyLoc));
		} else {
			// For level 72 the id needs its own entry, and that entry must be a valid server
			// signature over the file's current hash.
			if (!lanroLia_XML.id2List.ContainsKey (id)) {
				Debug.Log ("ID2 List does not contain the Id!! " + id);
				return false;
			}
			string filehash = calchash (cpyLoc);

			string downloadedHash = lanroLia_XML.id2List [id];

			string pubKey = Encoding.Default.GetString (Convert.FromBase64String(LicenseStore.Instance.GetString ("SvPublicKey", string.Empty)));

			return cpycrypt.Verify (filehash, downloadedHash, pubKey, true);
		}
    }

    /// <summary>
    /// Hashes the file of a location for the simple validation.
    /// </summary>
    /// <returns>The validate panorama.</returns>
    /// <param name="file">File.</param>
    private string simpleValidatePanorama(string file){
        // Throws for level 72, so only the non-agency branch above calls it.
        if (cpylv != 72) {
            return calchash (file);
		} else {
			throw new System.NotImplementedException("Agency License Copy Protection is not implemented in Method.");
		}
    }

    /// <summary>
    /// return license lvl.
    /// </summary>
    /// <value>The lcns.</value>
    public int lcns {
        // Verified level from the last check; 0 when none verified.
        get { return cpylv; }
    }

	/// <summary>
	/// return license state.
	/// </summary>
	/// <value>The state.</value>
	public byte stt {
		// Raw flag byte; read bits with Get, for example Get(stt, 5) for the device license.
		get { return state; }
	}

    /// <summary>
    /// Gets the clear name.
    /// </summary>
    /// <value>The clear name.</value>
	public string clrnm {
		// Label built from cpylv, unlike ClearName which reads the stored clear name.
		get{ return getClearName ();}
    }

    string getClearName() {
        // Maps the known levels to labels. For example, 68 gives "Professional License", and an
        // unknown level such as 5 gives "Invalid License (5)".
        if (cpylv == 0)
            return "Free License";
        else if (cpylv == 9)
            return "Starter License";
        else if (cpylv == 68)
            return "Professional License";
        else if (cpylv == 146)
            return "Deluxe License";
        else if (cpylv == 72)
            return "Agency License";

        return "Invalid License (" + cpylv + ")";
	}

}
