/*
 * Keeps this device's license status and uses it to decide which panorama locations may be shown.
 * It reads signed values from `LicenseStore` and `EncryptedPlayerPrefs` and verifies them against
 * the server public key. The results go into the bit-flag byte `state` and into `cpylv`, which
 * gate location unlocking, demo mode and the logo and splash checks. Server coroutines for
 * activation, refresh, release, hash registration and location purchase write fresh fields into
 * the store, and most of them then rerun `CheckLocalLicense` so the flags follow the newest data.
 * Locations are checked by hashing their associated file against the ID/hash list held by
 * `lanroLia_XML`, and level 72 uses server-signed per-location values instead.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Text;
using BestHTTP;
using System.Security.Cryptography;
using CielaSpike;
using System;
using System.Linq;
using System.IO;
using System.Xml.Linq;
using System.Collections.Generic;
using RSACryption;
using UnityEngine.Events;

/// <summary>
/// Will Manage the License. Get Customer Information, Set Customer Editor Password.
/// </summary>
public class cpymngr:MonoBehaviour
{
	/// <summary>
	/// Scene XML component found in `Awake`. It supplies the location ID list and receives
	/// per-location unlock hashes through `addOneID2` and `clearID2s`.
	/// </summary>
	lanroLia_XML xml;
	/// <summary>
	/// Maps a location ID to the file whose hash identifies that location. It is used by every
	/// unlock, purchase and validation path.
	/// </summary>
	PanoramaLicenseGate panoramaunlocker;
	/// <summary>
	/// Helper instance used only by `nlcks`.
	/// </summary>
	lcns lc;
	/// <summary>
	/// Verified license level. It is set only in `CheckLocalLicense` when the level signature
	/// verifies, set to 0 on a failed signature, and reset by `ResetLocalLicenses`. `getClearName`
	/// maps it to a display name.
	/// </summary>
	int cpylv;
	/// <summary>
	/// Once true, the "graphic is not registered" warnings are not shown again on later runs of
	/// `CheckLocalLicense`. A missing logo or splash file also sets it, so a missing file gives no
	/// such warning.
	/// </summary>
	bool showedHashWarnings;
	/// <summary>
	/// Bit flags as listed in the `CheckLocalLicense` summary, changed only through `Set` and
	/// `Get`. Bit 0 also works as a busy marker, raised around unlocking, downloading and buying
	/// location licenses.
	/// </summary>
	byte state;

	LicenseUi cpyUI;

	/// <summary>
	/// When false, `Start` does nothing, so neither the local check nor `HTTPManager.Setup` runs
	/// until another caller starts them.
	/// </summary>
	public bool instantCheck = true;

	/// <summary>
	/// Every server endpoint below is this prefix plus a php script name.
	/// </summary>
	string basepath = lanroLia_ShareTour.TOUR_SERVER_HTTP+"/vrsuite/";

	/// <summary>
	/// Resolves the sibling and child components before `Start` uses them. `DemoMode` stays false
	/// until `checkForDemo` runs at the end of `CheckLocalLicense`.
	/// </summary>
	void Awake()
	{
		xml = FindObjectOfType<lanroLia_XML> ();
		lc = new lcns ();
		panoramaunlocker = GetComponent<PanoramaLicenseGate> ();
		cpyUI = GetComponentInChildren<LicenseUi> ();
		DemoMode = false;
	}

	public bool DemoMode{ get; private set;}

	/// <summary>
	/// The local check runs first, so the flags reflect stored data at once. `HTTPManager.Setup`
	/// runs before `RefreshLicense` sends its request, and the refresh then overwrites the stored
	/// fields with the server's answer.
	/// </summary>
	void Start()
    {
		if (instantCheck)
        {
				CheckLocalLicense ();
				HTTPManager.Setup ();
				StartCoroutine (RefreshLicense ());
        }
	}

	/// <summary>
	/// Forwards the string to the `lcns` helper and returns its list unchanged.
	/// </summary>
	public List<int> nlcks(string t)
	{
		return lc.lc (t);
	}

	/// <summary>
	/// Customer display name as stored from the last server response, or "-" when none was stored.
	/// This differs from `clrnm`, which is derived from the license level.
	/// </summary>
	public string ClearName{
		get{ 
			return LicenseStore.Instance.GetString ("clearname", "-");
		}
	}

	/// <summary>
	/// Customer ID from the store, or null if no activation or refresh has stored one.
	/// </summary>
	public string cid{
		get{ 
				return LicenseStore.Instance.GetString ("cstid", null);
		}
	}

	//calls internal device id
	public string DeviceID{
		// Empty until the first run of `CheckLocalLicense` stores the platform's unique device
		// identifier.
		get{ return EncryptedPlayerPrefs.GetString ("DeviceId", string.Empty); }
	}

	/// <summary>
	/// Demo mode applies only while bit 5 (device unlocked) is clear and the stored dbid parses to
	/// one of three fixed IDs. For example, dbid "63" with bit 5 clear gives true, and the same
	/// dbid with bit 5 set gives false. An empty or non-numeric dbid makes `int.Parse` throw, which
	/// the catch turns into false.
	/// </summary>
	void checkForDemo(string sId)
	{
		try{
			int id = int.Parse (sId);
			if (Get (state, 5)) {
				DemoMode = false;	//Demomode will be set to false when client has unlocked a file. His own files will be shown
			} else {
				int[] demoIDs = new int[3]{ 51, 63,47 };
				DemoMode = demoIDs.Contains (id);
			}
		}catch{
			DemoMode = false;
		}
	}

	/// <summary>
	/// This merhtod initialized the local state. Device has license Local device licenses are read, checked and assigned to a "state"
	/// state abstracts the following information:
	/// State Flags:
	/// Contacted			= 0
	/// DeviceLicensedValid = 1
	/// LicenseValid 		= 2
	/// LogoValid 			= 3
	/// SplashValid 		= 4
	/// DeviceUnlcoked		= 5
	/// invaldLicense       = 6
	/// </summary>
	void CheckLocalLicense()
	{
        //if has not downloaded license, download agency license data
        if (!LicenseStore.Instance.LicenseFileExists())
        {
            // With no license file yet, a player license is fetched under a fixed identifier and
            // the method returns. The download coroutine calls this method again once it receives
            // a non-empty dbid, so the checks below run only when stored data exists.
            StartCoroutine(DownloadpPlayerLicense("jvv-fof"));
            return;
        }

		//local license signed
		string id = EncryptedPlayerPrefs.GetString ("DeviceId", string.Empty);
		// Written by `ActivateLicense` and `RefreshLicense`. It is a server signature over the
		// device ID joined with the license level.
		string localLicenseSigned = EncryptedPlayerPrefs.GetString ("SignedDeviceLicense", string.Empty);

		//get pk
		string pk =  Encoding.Default.GetString(System.Convert.FromBase64String(LicenseStore.Instance.GetString ("SvPublicKey", string.Empty)));

		//set license
		int lv = LicenseStore.Instance.GetInt ("License", 0);
		// Server signatures over the license level text, the splash hash and the logo hash, all
		// checked with `pk` below.
		string vsSigLic = LicenseStore.Instance.GetString ("SignedLicense", string.Empty);
		string vsSigSplsh = LicenseStore.Instance.GetString ("SignedSplash", string.Empty);
		string vsSigLogo = LicenseStore.Instance.GetString ("SignedLogo", string.Empty);
        // The dbid doubles as the demo identifier passed to `checkForDemo` at the end.
        string demo = LicenseStore.Instance.GetString("dbid", string.Empty);

		// On first run the device identifier is stored, then read back through the encrypted prefs
		// so `id` matches what later requests send. Clearing `state` here starts the flags from
		// nothing.
		if (id.Equals(string.Empty))
        {
			EncryptedPlayerPrefs.SetString ("DeviceId", SystemInfo.deviceUniqueIdentifier);
			id = EncryptedPlayerPrefs.GetString ("DeviceId", string.Empty);
			Debug.Log ("Saved device id: " + id);

            state = 0;
		}

		// Without a public key nothing can be verified. `ResetLocalLicenses` zeroes `state`, so
		// the result is only bit 6 set, a value of 64.
		if (pk == string.Empty)
        {
			Debug.Log ("Public Key is empty, reset License");
			ResetLocalLicenses ();
			Set (ref state, 6, true);
			return;
		}

		// The signature covers the decimal text of the level, so level 68 is verified against
		// "68". If the level is 0 or no signature is stored, `lv` becomes 0 for the device check
		// below, and `cpylv` keeps whatever value it already had.
		if(lv != 0 && vsSigLic != string.Empty)
        {
			if (cpycrypt.Verify ("" + lv, vsSigLic, pk, true))
            {
				Set (ref state, 6, false);
                Debug.Log("VALID LICENSE IN FILE");
                cpylv = lv;
			}
            else
            {
				Set (ref state, 6, true);
                Debug.LogWarning("INVALID LICENSE IN FILE");
                cpylv =0;
			}
		}
        else
        {
			lv = 0;
            Debug.Log("License or Signed License not set in File. ");
		}

		if (localLicenseSigned != string.Empty && pk != string.Empty)
        {
			// The device signature binds this device ID to the level used above. A signature
			// issued for another device, or for another level, fails here.
			string customString = cstring (id, lv);
			if (cpycrypt.Verify (customString, localLicenseSigned, pk, true))
            {
				Set(ref state, 5, true);
				Debug.Log ("VALID DEVICELICENSE FOUND!!!! License Type = " + cpylv);

				// All panoramas are unlocked only for a valid, non-zero level. Level 72 also needs
				// bit 2, which is set only after `ActivateLicense` or a successful
				// `RefreshLicense`, because its unlock path asks the server.
				if (!Get (state, 6) && cpylv != 0) {
					if (cpylv != 72 || Get (state, 2)) {
						unlockAllPanoramas ();
					}
				}
			} else {
				// A failed device signature also erases the stored one, so the next start treats
				// the device as locked without trying it again.
				Set (ref state, 5, false);
				ResetLocalDeviceLicense ();
				Debug.Log ("DEVICELICENSE INVALID!");
                Debug.Log("Device is locked.");
			}
		}else{
            Debug.Log("Device is locked.");
			Set (ref state, 5, false);
		}

		// Logo and splash are expected as fixed file names inside the current tour's data folder.
		string IOPath = lanroLia_SceneManager.DataFilePath + "/" + lanroLia_SceneManager.DataTourPath;
		// Bit 3 is set only when a signed logo hash is stored, the file exists, and the file's
		// current hash verifies. Any later change to `logo.png` clears the bit on the next check.
		if (vsSigLogo != string.Empty && File.Exists (IOPath + "/logo.png")) {
			string logoHashCurrent = calchash (IOPath + "/logo.png");
			if (cpycrypt.Verify (logoHashCurrent, vsSigLogo, pk, true)) {
				Set (ref state, 3, true);
				Debug.Log ("VALID LOGO HASH");
			} else {
				Set (ref state, 3, false);
				Debug.LogWarning ("INVALID!!! LOGO HASH");
			}
		}else{
			Set (ref state, 3, false);
			Debug.LogWarning ("INVALID!!! NO LOGO FOUND");
			// A missing file, as opposed to a mismatching one, sets the flag that suppresses the
			// registration warnings further down.
			if (!File.Exists (IOPath + "/logo.png"))
				showedHashWarnings = true;
		}

		// Same three-part test as for the logo, applied to `splash.png` and bit 4.
		if (vsSigSplsh != string.Empty && File.Exists (IOPath + "/splash.png")) {
			string splashHashCurrent = calchash (IOPath + "/splash.png");
			if (cpycrypt.Verify (splashHashCurrent, vsSigSplsh, pk, true)) {
				Set (ref state, 4, true);
				Debug.Log ("VALID SPLASH HASH");
			} else {
				Set (ref state, 4, false);
				Debug.LogWarning ("INVALID!!! SPLASH HASH");
			}
		} else {
			Set (ref state, 4, false);
			Debug.LogWarning ("INVALID!!! NO SPLASH FOUND");
			if (!File.Exists (IOPath + "/splash.png"))
				showedHashWarnings = true;
		}

		// Outside level 72, each "not registered" warning appears only on an unlocked device and
		// only if the `LCL` key returns true. After this block the flag stops repeats.
		if (cpylv != 72 && !showedHashWarnings) {
			if (!Get (state, 4) && Get (state, 5)) {
				if(lanroLia_SceneManager.LCL ("CSTM_LogoSplash"))
					lanroLia_Notification.DelayedWarning ("Splash graphic is not registered, yet");
			}
			if (!Get (state, 3) && Get (state, 5)) {
				if(lanroLia_SceneManager.LCL ("CSTM_LogoSplash"))
					lanroLia_Notification.DelayedWarning ("Logo graphic is not registered, yet");
			}
			showedHashWarnings = true;
		} else if (cpylv == 72 && Get (state, 5)) {
			if (!Get (state, 3) || !Get (state, 4)) {
				StartCoroutine (UpdateHashValues ());
				Set (ref state, 3, true);
				Set (ref state, 4, true);
			}
		}
		// Runs last, because demo mode depends on the final value of bit 5.
		checkForDemo (demo);
		Debug.Log ("License: " + cpylv + " State: " + state);
	}

	private void Update()
    {
		// Keypad 0 starts a re-registration of the logo and splash hashes with the server.
		if (Input.GetKeyDown (KeyCode.Keypad0)) {
			StartCoroutine (UpdateHashValues ());
		}
	}

	/// <summary>
	/// The callback runs only when the server accepted the hashes, not on a missing file or a
	/// failed request.
	/// </summary>
	public void UpdateLogoAndSplash(System.Action actionAfterTry = null)
	{
		StartCoroutine (UpdateHashValues (actionAfterTry));
	}

	/// <summary>
	/// On an already unlocked device, the release request is started before the activation. Both
	/// coroutines send in the same frame, and activation does not wait for the release response.
	/// </summary>
	public void AL(string serial, IResponseHandler responseHandler)
	{
		if (Get (state, 5)) {
			StartCoroutine (ReleaseLicense());
		}

		StartCoroutine(ActivateLicense(serial, responseHandler));
	}

	/// <summary>
	/// Releases this device's seat, then reloads the license from the server so the flags show the
	/// released state.
	/// </summary>
	public void SwitchToViewer()
	{
		StartCoroutine (ReleaseLicense (true));
	}

	/// <summary>
	/// Clears all local license data and flags, with no server call.
	/// </summary>
	public void RL(){
		ResetLocalLicenses ();
	}

	#region Internal Helper Functions

	/// <summary>
	/// For example, starting from 0, `Set(ref s, 5, true)` gives 32. `Set(ref s, 6, true)` then
	/// gives 96, and `Set(ref s, 5, false)` leaves 64. Positions are meant to be 0–7, since the
	/// result is cut to a byte.
	/// </summary>
	public static void Set(ref byte aByte, int pos, bool value){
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
	/// True when the bit at `pos` is set. For example, `Get(96, 6)` is true and `Get(96, 0)` is
	/// false.
	/// </summary>
	public static bool Get(byte aByte, int pos){
		return  !((aByte &  (1 << pos)) == 0);
	}

	/// <summary>
	/// Joins the device ID and level with a fixed separator, such as the device ID, the separator,
	/// then "68". This must match the text the server signed for the device license check to pass.
	/// </summary>
	string cstring(string did, int l){
		return did + "_______________@_____________" + l;
	}

	/// <summary>
	/// Wraps raw response text. `ResponseType` 1 means success and -1 an error throughout this
	/// class.
	/// </summary>
	ServerResponse parseResponse(string code){
		return new ServerResponse (code);
	}

	/// <summary>
	/// Builds a local response with the given code. `ActivateLicense` uses it to report a
	/// customer-ID mismatch as -1.
	/// </summary>
	ServerResponse parseResponse(int code, string message)
	{
		return new ServerResponse (code, message);
	}

	/// <summary>
	/// MD5 of the string's bytes in `Encoding.Default`, returned as 32 lowercase hex characters. It
	/// is used for the XML server key and matches the hex format of `calchash`.
	/// </summary>
	string calchashstring(string file)
	{
		byte[] bytes = Encoding.Default.GetBytes (file);
		MD5CryptoServiceProvider md5 = new MD5CryptoServiceProvider ();
		byte[] hash = md5.ComputeHash (bytes);
		StringBuilder encoded = new StringBuilder ();
		for (int i = 0; i < hash.Length; i++)
			encoded.Append (hash [i].ToString ("x2"));

		return encoded.ToString ();
	}

	/// <summary>
	/// Hashes a file for the logo, splash and location checks. The first 40 KiB buffer is read,
	/// with unread space left as zeros, then base64-encoded. The decoded server public key is
	/// appended and MD5 is taken as lowercase hex. Because the key is part of the input, a new
	/// public key changes every file hash, and all stored signatures must then be renewed.
	/// </summary>
	string calchash(string filepath, bool dontInformUserAboutIssues = false)
	{
		if (!File.Exists (filepath))
        {
            // An empty path is logged as a deleted location directory. The user warning is
            // suppressed when `dontInformUserAboutIssues` is true.
            if(filepath != string.Empty)
            {
                if(!dontInformUserAboutIssues)
                  lanroLia_Notification.Warning("A needed File was not found. Please See Output Log.");
                Debug.LogError("Late Error: File to Hash, was not found: " + filepath);
            }
            else
            {
                Debug.LogError("Late Error: File to Hash, was not found. A location directory probably got deleted.");
            }

            // "-1" is the marker `UpdateHashValues` checks before contacting the server.
            return "-1";
        }

        byte[] stream = new byte[40*1024];
        try
        {
            using (FileStream fs = new FileStream(filepath, FileMode.Open, FileAccess.Read))
            {
                fs.Read(stream, 0, stream.Length);
                fs.Close();
            }
        }
        catch (System.UnauthorizedAccessException e) {
			lanroLia_Notification.Warning(e.Message);
            Debug.Log(e.Message);
        }

        string base64E = Convert.ToBase64String(stream);

        string publicKey = Encoding.Default.GetString(System.Convert.FromBase64String(LicenseStore.Instance.GetString ("SvPublicKey", string.Empty)));

		//append and convert
		byte[] bytes = Encoding.Default.GetBytes (base64E + publicKey);

		//hash
		MD5CryptoServiceProvider md5 = new MD5CryptoServiceProvider ();
		byte[] hash = md5.ComputeHash (bytes);

		//take hash return encoded
		StringBuilder encoded = new StringBuilder ();
		for (int i = 0; i < hash.Length; i++)
			encoded.Append (hash [i].ToString ("x2"));

		return encoded.ToString ();
	}

	#endregion

	#region Functions

	/// <summary>
	/// Posts the device ID and serial to the activation script. On success the server's customer ID
	/// must match the one stored in plain `PlayerPrefs`. Only then are all license fields stored,
	/// bits 1 and 2 set and the local check rerun. The handler receives the result, including a
	/// local -1 on mismatch, but it is not called when the request itself fails.
	/// </summary>
	IEnumerator ActivateLicense(string serial, IResponseHandler responseHandler)
	{
		//customer info
		string myDeviceId = EncryptedPlayerPrefs.GetString ("DeviceId", string.Empty);

		string url = basepath + "deviceactivation.php";

		// An empty device ID is only logged, and the request is still sent with an empty uid.
		if (myDeviceId == string.Empty) {
			Debug.LogError ("DeviceIDIsEmpty");
		}

		HTTPRequest request = HTTPHelper.GetDefaultHttpRequest (url, 
			                      HTTPMethods.Post);

		request.AddField ("uid", myDeviceId);
		request.AddField ("serial", serial);

		request.Send ();
		yield return StartCoroutine (request);

		if (HTTPHelper.HasError (request)) {
			//handle yourselves
			lanroLia_Notification.Warning("Server Connection failed.");
			HTTPHelper.LogHttpRequestError (request);//move on
			yield break;
		}

		ServerResponse result = parseResponse (request.Response.DataAsText);
		if (result.ResponseType == -1) {
			Debug.Log ("Error: " + result.ResponseMessage);
			ResetLocalLicenses ();
		} else if (result.ResponseType == 1) {
			// With no stored customer ID this reads as an empty string, so any non-empty server
			// customer ID counts as a mismatch.
			string lastCstId = PlayerPrefs.GetString ("cstmr_id");
			string newCsdId = result.XML.Element ("cstid").Value;

			if (lastCstId != (newCsdId)) {
				Debug.LogWarning ("Current customerID: " + lastCstId);
				Debug.LogWarning ("Serial customerID: " + newCsdId);

				// On mismatch nothing is stored. The handler sees -1 with this message instead of
				// the server's reply.
				result = parseResponse (-1, "ClientID does not match serial number.");
			}else{
				//Save customer id directly for next start
				PlayerPrefs.SetString("cstmr_id", result.XML.Element("cstid").Value);

				//refresh lanrolia tour path def in lanroLia_SceneManager
				lanroLia_SceneManager.RefreshDataPath();

				//Download other info from database
				LicenseStore.Instance.LoadDocument();

				//get license
				int license;
				// A non-numeric license value is stored as level 0, which gives no unlock.
				if (!int.TryParse (result.XML.Element ("license").Value, out license)) {
					license = 0;
				}

				// The device license is kept in encrypted prefs, apart from the store, so
				// `ResetLocalDeviceLicense` can clear it alone.
				EncryptedPlayerPrefs.SetString ("SignedDeviceLicense", result.XML.Element ("deviceLicense").Value);
				EncryptedPlayerPrefs.SetString ("LastValidated", DateTime.Now.ToString ());
				LicenseStore.Instance.SetInt ("License", license);
				LicenseStore.Instance.SetString ("SignedLicense", result.XML.Element ("licenseTypeSigned").Value);
				LicenseStore.Instance.SetString ("SignedSplash", result.XML.Element ("splashHashSigned").Value);
				LicenseStore.Instance.SetString ("SignedLogo", result.XML.Element ("logoHashSigned").Value);
				LicenseStore.Instance.SetString ("SvPublicKey", result.XML.Element ("pk").Value);
				LicenseStore.Instance.SetString ("svFtp", result.XML.Element ("svftp").Value);
				LicenseStore.Instance.SetString ("EditorPassword", result.XML.Element ("editorPassword").Value);
				LicenseStore.Instance.SetString ("dbid", result.XML.Element ("dbid").Value);
				LicenseStore.Instance.SetString ("cstid", result.XML.Element ("cstid").Value);
				LicenseStore.Instance.SetString ("clearname", result.XML.Element ("clearname").Value);

				// The XML server key is the MD5 hex of a fixed prefix plus the dbid, so it changes
				// whenever the dbid does.
				string xmlKey = calchashstring ("lanroLia__" + result.XML.Element ("dbid").Value);
				FindObjectOfType<lanroLia_XML> ().SetServerKey (xmlKey);
				Debug.Log ("License Activated: " + result.ResponseMessage);

				// Bits 1 and 2 are set before the rerun so the level 72 unlock condition in
				// `CheckLocalLicense` can pass.
				Set (ref state, 1, true);
				Set (ref state, 2, true);

				CheckLocalLicense ();
			}
		}

		if (responseHandler != null) {
			Debug.Log ("Handle response.");
			responseHandler.HandleResponse (result);
		}
	}

	void UpdateRequestResponse(lanroLia_UniversalUserRequest.RequestButton button)
	{
		if (button == lanroLia_UniversalUserRequest.RequestButton.center) {
			
		} else if (button == lanroLia_UniversalUserRequest.RequestButton.right) {

		}
	}

	/// <summary>
	/// Fetches the license data tied to an identifier and stores the same fields as activation,
	/// except the device license and customer ID, so the device stays locked. The local check
	/// reruns only for a non-empty dbid.
	/// </summary>
	IEnumerator DownloadpPlayerLicense(string cstid, IResponseHandler responseHandler = null)
	{
		string url = basepath + "getPlayerInformations.php";

		HTTPRequest request = HTTPHelper.GetDefaultHttpRequest(url, HTTPMethods.Post);

		//name of data is cstid because it originally intended to activate license with that
		//so some logic within the license script may call the string cstid.
		request.AddField("cstid", cstid);

		request.Send();
		yield return StartCoroutine(request);

		if (HTTPHelper.HasError(request))
        {
			//handle yourselves
			lanroLia_Notification.Warning("Server Connection failed.");
			HTTPHelper.LogHttpRequestError( request);//move on
			yield break;
		}
            

		ServerResponse result = parseResponse(request.Response.DataAsText);
		if (result.ResponseType == -1)
        {
			Debug.Log("Error: " + result.ResponseMessage);
			ResetLocalLicenses();
		}
        else if(result.ResponseType == 1)
        {
            //get license
            int license;
            // A non-numeric level falls back to 0, as in activation.
            if (!int.TryParse(result.XML.Element("license").Value, out license))
            {
                license = 0;
            }

            LicenseStore.Instance.SetInt("License", license);
            LicenseStore.Instance.SetString("SignedLicense", result.XML.Element("licenseTypeSigned").Value);
            LicenseStore.Instance.SetString("SignedSplash", result.XML.Element("splashHashSigned").Value);
            LicenseStore.Instance.SetString("SignedLogo", result.XML.Element("logoHashSigned").Value);
            LicenseStore.Instance.SetString("SvPublicKey", result.XML.Element("pk").Value);
            LicenseStore.Instance.SetString("svFtp", result.XML.Element("svftp").Value);
            LicenseStore.Instance.SetString("EditorPassword", result.XML.Element("editorPassword").Value);
            LicenseStore.Instance.SetString("dbid", result.XML.Element("dbid").Value);
            LicenseStore.Instance.SetString("clearname", result.XML.Element("clearname").Value);

            string xmlKey = calchashstring("lanroLia__" + result.XML.Element("dbid").Value);
            FindObjectOfType<lanroLia_XML>().SetServerKey(xmlKey);
            Debug.Log("Player License Downloaded: " + result.ResponseMessage);
			// An empty dbid means the server had nothing for this identifier. Skipping the rerun
			// stops `CheckLocalLicense` from going straight back here while the store holds no
			// usable data.
			if (result.XML.Element ("dbid").Value.Length > 0) {
				CheckLocalLicense ();
			}
			else
			{
				Debug.Log ("Player License seemd good but was empty, not refreshing local license.");
			}
        }

		if (responseHandler != null)
			responseHandler.HandleResponse (result);
	}


	/// <summary>
	/// Asks the server to free this device's seat for the stored dbid. Local data is not cleared
	/// here. When `instantRefresh` is set, the following refresh applies the server's new view. A
	/// failed request returns before that refresh.
	/// </summary>
	IEnumerator ReleaseLicense(bool instantRefresh = false, IResponseHandler responseHandler = null)
	{
		//customer info
		string myDeviceId = EncryptedPlayerPrefs.GetString ("DeviceId", string.Empty);
		string dbid = LicenseStore.Instance.GetString ("dbid", "-1");

		Debug.Log ("RELEASE: " + myDeviceId + " my db: " + dbid);

		string url = basepath + "releasedevice.php";

		// The default "-1" means no dbid was stored. Without it or a device ID, nothing is sent.
		if (myDeviceId == string.Empty || dbid == "-1") {
			Debug.LogError ("DeviceIDIsEmpty or DBID is -1");
			yield break;
		}

		HTTPRequest request = HTTPHelper.GetDefaultHttpRequest(url, HTTPMethods.Post);

		request.AddField ("uid", myDeviceId);
		request.AddField ("dbid", dbid);
		request.Send ();
		yield return StartCoroutine(request);

		if (HTTPHelper.HasError (request)) {
			HTTPHelper.LogHttpRequestError(request);//move on
			yield break;
		}



		ServerResponse result = parseResponse (request.Response.DataAsText);
		if (result.ResponseType == -1) {
			Debug.Log ("Error: " + result.ResponseMessage);
			lanroLia_Notification.Warning ("Database Connection Failed");
		} else if (result.ResponseType == 1) {
			Debug.Log ("Deletion Succesfull: " + result.ResponseMessage);
		}

		// The refresh also runs after an error response, but not after a failed request.
		if (instantRefresh) {
			StartCoroutine (RefreshLicense ());
		}
	}

    /// <summary>
    /// Public entry for a server refresh. The handler is called only on success.
    /// </summary>
    public void RefreshLicenseNow(IResponseHandler responseHandler = null)
    {
        StartCoroutine(RefreshLicense(responseHandler));
    }

    /// <summary>
    /// Revalidates the stored license with the server. The stored fields are overwritten and the
    /// local check is rerun, so the flags follow the server.
    /// </summary>
    IEnumerator RefreshLicense(IResponseHandler responseHandler = null)
    {
        Debug.Log("Refreshing License!");
        string dbid = LicenseStore.Instance.GetString("dbid", "-1");
        string myDeviceId = EncryptedPlayerPrefs.GetString("DeviceId", string.Empty);

        // "-1" is the store default, so a device that never received license data skips the
        // request.
        if (dbid == "-1")
        {
            Debug.Log("No License found in file, or license file does not exist. Cancel Refresh!");
            yield break;
        }


        string url = basepath + "validatelicense.php";

        HTTPRequest request = HTTPHelper.GetDefaultHttpRequest(url, HTTPMethods.Post);

        request.AddField("uid", myDeviceId);
        request.AddField("dbid", dbid);
        Debug.Log("Customer id: " + dbid + " uid: " + myDeviceId);

        // Bit 1 is set as soon as a validation request is about to be sent, whatever its outcome.
        Set(ref state, 1, true);

        request.Send();
        yield return StartCoroutine(request);

        if (HTTPHelper.HasError(request))
        {
            HTTPHelper.LogHttpRequestError(request);//move on
            // On a failed connection the stored data is kept and only bit 2 is cleared. Local
            // verification still unlocks most levels, but level 72 also needs bit 2.
            Set(ref state, 2, false);
            yield break;
        }


        ServerResponse result = parseResponse(request.Response.DataAsText);
        Debug.Log(request.Response.DataAsText);
        if (result.ResponseType == -1)
        {
            Debug.Log("Error: " + result.ResponseMessage);
            // An error response wipes all local license data and flags.
            ResetLocalLicenses();
        }
        else if (result.ResponseType == 1)
        {
            //get license
            int license;
            if (!int.TryParse(result.XML.Element("license").Value, out license))
                license = 0;


            // An empty device license from the server locks this device. The stored one is
            // cleared, and the rerun below then sets bit 5 to false.
            if (result.XML.Element("deviceLicense").Value != string.Empty)
            {
                //save device license
                EncryptedPlayerPrefs.SetString("SignedDeviceLicense", result.XML.Element("deviceLicense").Value);
                EncryptedPlayerPrefs.SetString("LastValidated", DateTime.Now.ToString());
            }
            else
            {
                ResetLocalDeviceLicense();
            }

            LicenseStore.Instance.SetInt("License", license);
            LicenseStore.Instance.SetString("SignedLicense", result.XML.Element("licenseTypeSigned").Value);
            LicenseStore.Instance.SetString("SignedSplash", result.XML.Element("splashHashSigned").Value);
            LicenseStore.Instance.SetString("SignedLogo", result.XML.Element("logoHashSigned").Value);
            LicenseStore.Instance.SetString("SvPublicKey", result.XML.Element("pk").Value);
            LicenseStore.Instance.SetString("svFtp", result.XML.Element("svftp").Value);
            LicenseStore.Instance.SetString("EditorPassword", result.XML.Element("editorPassword").Value);
            LicenseStore.Instance.SetString("dbid", result.XML.Element("dbid").Value);
            LicenseStore.Instance.SetString("cstid", result.XML.Element("cstid").Value);
            Debug.Log("Customer ID: " + result.XML.Element("cstid").Value);
            Debug.Log("Customer ID: " + result.XML.ToString());
            LicenseStore.Instance.SetString("clearname", result.XML.Element("clearname").Value);


            string id2key = calchashstring("lanroLia__" + result.XML.Element("dbid").Value);
            FindObjectOfType<lanroLia_XML>().SetServerKey(id2key);
            Debug.Log("License Verified: " + result.ResponseMessage);

            // Bit 2 is set before the rerun, so level 72 unlocking can proceed inside
            // `CheckLocalLicense`.
            Set(ref state, 2, true);
            CheckLocalLicense();

            if (responseHandler != null)
                responseHandler.HandleResponse(result);
        }
    }

    /// <summary>
    /// Registers the current logo and splash hashes with the server. The server returns new
    /// signatures, and the local check then verifies them. Nothing is sent unless both files exist,
    /// because `calchash` returns "-1" for a missing file. The callback runs only after a
    /// successful response.
    /// </summary>
    IEnumerator UpdateHashValues(System.Action actionAfterTry = null)
    {
        //customer info
        string dbid = LicenseStore.Instance.GetString("dbid", "-1");
        string setPath = lanroLia_SceneManager.DataFilePath + "/" + lanroLia_SceneManager.DataTourPath;
        string hashSplash = calchash(setPath + "/splash.png", true);
        string hashLogo = calchash(setPath + "/logo.png", true);

        if (hashLogo != "-1" && hashSplash != "-1")
        {
            Debug.Log("cpy: " + hashSplash + "_________" + hashLogo);

            string myDeviceId = EncryptedPlayerPrefs.GetString("DeviceId", string.Empty);

            string url = basepath + "clienthashdata.php";

            HTTPRequest request = HTTPHelper.GetDefaultHttpRequest(url, HTTPMethods.Post);

            request.AddField("uid", myDeviceId);
            request.AddField("dbid", dbid);
            request.AddField("lh", hashLogo);
            request.AddField("sh", hashSplash);
            request.Send();
            yield return StartCoroutine(request);

            if (HTTPHelper.HasError(request))
            {
                lanroLia_Notification.Warning(request.Exception.Message);
                lanroLia_Notification.Warning("Please contact us regarding this issue.");
                HTTPHelper.LogHttpRequestError(request);//move on
                yield break;
            }


            ServerResponse result = parseResponse(request.Response.DataAsText);
            // Any negative response type is reported to the user, and only -1 also wipes local
            // license data.
            if (result.ResponseType < 0)
            {
                lanroLia_Notification.Warning(result.ResponseMessage);
                Debug.Log("Error: " + result.ResponseMessage);
                lanroLia_Notification.Warning("Please contact us regarding this issue.");

                if (result.ResponseType == -1)
                {
                    ResetLocalLicenses();
                }
            }
            else if (result.ResponseType == 1)
            {
                //we only need the graphics hash
                LicenseStore.Instance.SetString("SignedSplash", result.XML.Element("splashHashSigned").Value);
                LicenseStore.Instance.SetString("SignedLogo", result.XML.Element("logoHashSigned").Value);
                Debug.Log("Logo Hashes Updated: " + result.ResponseMessage);

                CheckLocalLicense();

                // Starts the logo upload as a background coroutine, so the FTP transfer does not
                // block the frame. The callback below does not wait for the upload.
                this.StartCoroutineAsync(UploadLogoFile());

                if (actionAfterTry != null)
                    actionAfterTry();
            }
        }
    }

    //this is going to upload logofile. this is actually the wrong location, but somehow fits there....
    IEnumerator UploadLogoFile()
    {
        // Store access and the working icon run on the main thread first. The coroutine then moves
        // to a background thread for the upload and back for the result.
        yield return Ninja.JumpToUnity;

        string svftp = LicenseStore.Instance.GetString("svFtp", null);

        if (svftp != null)
        {
            // The FTP setting is read as three colon-separated parts: server, user and password,
            // in that order.
            string[] ftpdata = svftp.Split(':');
            string server = ftpdata[0];
            string username = ftpdata[1];
            string password = ftpdata[2];

            // An empty password part is replaced by the MD5 hex of the decoded public key.
            if (password == string.Empty)
            {
                //password is derived from the public key
                string publicKey = Encoding.Default.GetString(Convert.FromBase64String(LicenseStore.Instance.GetString("SvPublicKey", string.Empty)));
                MD5CryptoServiceProvider md5 = new MD5CryptoServiceProvider();
                StringBuilder encoded = new StringBuilder();
                byte[] hash = md5.ComputeHash(Encoding.Default.GetBytes(publicKey));
                for (int i = 0; i < hash.Length; i++)
                    encoded.Append(hash[i].ToString("x2"));
                password = encoded.ToString();
            }

            lanroLia_Working.ShowWorkingIcon("Uploading Logo File", true);

            // Only the FTP upload runs off the main thread. The code switches back before touching
            // notifications or the working icon.
            yield return Ninja.JumpBack;
            //upload logo file
            Debug.Log("Uploading Logo File");
            bool logoresult = lanroLia_FTPUploader.Upload(lanroLia_SceneManager.DataFilePath + "/" + lanroLia_SceneManager.DataTourPath + "/logo.png", server, username, password, null, false);

            yield return Ninja.JumpToUnity;

            if (!logoresult)
            {
                Debug.LogError("Error Uploading Logo.");
                lanroLia_Notification.Warning("Error Uploading Logo.");
            }

            lanroLia_Working.WorkIsDone();
        }
    }

	#region Device Proeprty Change Functions

	/// <summary>
	/// Clears the device license, the stored license data, the level and every state bit. Callers
	/// that need bit 6 set it afterwards.
	/// </summary>
	void ResetLocalLicenses()
	{
		ResetLocalDeviceLicense ();
		LicenseStore.Instance.ResetLicense ();
		cpylv = 0;

		state = 0;
	}

	/// <summary>
	/// Clears only the encrypted device license and its validation time. The store's license data
	/// stays.
	/// </summary>
	static void ResetLocalDeviceLicense()
	{
		EncryptedPlayerPrefs.SetString ("SignedDeviceLicense", string.Empty);
		EncryptedPlayerPrefs.SetString ("LastValidated", string.Empty);
	}

	#endregion

	#region Imporant Work Method

	/// <summary>
	/// Called from `CheckLocalLicense` for a valid, non-zero level. For non-72 levels each location
	/// except "1_0" is hashed locally and added to the ID list. For level 72 the signed entries are
	/// fetched from the server, and only on an unlocked device with a valid license. License and
	/// not-implemented exceptions are logged, not passed on.
	/// </summary>
	private void unlockAllPanoramas()
	{
		try{
			Debug.Log ("Will Unlock all Panoramas");
			string[] idlLst = xml.getIdList ();

            if (cpylv != 72)
            {
                lanroLia_Working.ShowWorkingIcon("Unlocking Locations", false);
                // Bit 0 marks the unlock as in progress until the loop ends.
                Set(ref state, 0, true);

                foreach (string id in idlLst)
                {
                    // "1_0" is skipped here and in the other location loops in this class.
                    if (id == "1_0") continue;
                    string f = panoramaunlocker.GetAssocitatedFile(id);
                    if (f == null || f == string.Empty)
                    {
                        lanroLia_Notification.DelayedWarning("Location file for " + id + " was not found.");
                        Debug.LogError("cpyprtn: " + id + " invalid location, no files found");
                        continue;
                    }
                    string idHash = unlockPanorama(f);
                    // A hash already in the list is not added again, so rerunning
                    // `CheckLocalLicense` creates no duplicate entries. Entries added here have an
                    // empty ID as key.
                    if (!lanroLia_XML.id2List.ContainsValue(idHash))
                    {
                        xml.addOneID2(string.Empty, idHash);
                        Debug.Log("added: " + id + ":" + idHash);
                    }
                }

                Set(ref state, 0, false);
                lanroLia_Working.WorkIsDone();
            }
            else
            {
                if (Get(state, 5) && !Get(state, 6))
                {
                    Dictionary<string, string> toBeUnlocked = GetToBeUnlckedDictionary();

                    // The download coroutine replaces the ID list with server-signed values that
                    // `validatePanorama` checks for level 72.
                    StartCoroutine(downloadLicensedLocationLicenses(toBeUnlocked));
                }
                else if(!Get(state, 5))
                {
                    throw new InvalidLicenseException("The Device is not unlocked");
                }
                else
				{
					throw new InvalidLicenseException("The provided License is invalid");
				}

            }

		}catch(InvalidLicenseException ile){
			Debug.Log ("cpyprtn: License is not valid for unlocking Panoramas: " + ile.Message);
		}catch(NotImplementedException nie){
			Debug.Log ("cpyprtn: License is not valid for unlocking Panoramas: " + nie.Message);
		}
    }

    /// <summary>
    /// Posts location IDs and file hashes in "download" mode, as parallel `hid[]` and `h[]` fields
    /// in the dictionary's order, with a 60-second timeout. On success all existing entries are
    /// cleared and replaced by the server's signed value for each location ID. Bit 0 and the
    /// working icon are cleared on every path that reaches the end.
    /// </summary>
    IEnumerator downloadLicensedLocationLicenses(Dictionary<string, string> hashs)
    {
        lanroLia_Working.ShowWorkingIcon("Downloading License", false);
        Set(ref state, 0, true);

        string dbid = LicenseStore.Instance.GetString("dbid", "-1");
        string myDeviceId = EncryptedPlayerPrefs.GetString("DeviceId", string.Empty);
        string url = basepath + "agencyunlock.php";

        HTTPRequest request = HTTPHelper.GetDefaultHttpRequest(url, HTTPMethods.Post);

        request.AddField("uid", myDeviceId);
        request.AddField("m", "download");
        request.AddField("dbid", dbid);

        foreach(string key in hashs.Keys)
        {
            request.AddField("hid[]", key);
            request.AddField("h[]", hashs[key]);
        }

        request.Timeout = TimeSpan.FromSeconds(60);
        request.Send();
        yield return StartCoroutine(request);

        if (HTTPHelper.HasError(request))
        {
            lanroLia_Notification.Warning(request.Exception.Message);
            HTTPHelper.LogHttpRequestError(request);//move on
        }
        else
        {

            ServerResponse result = parseResponse(request.Response.DataAsText);
            if (result.ResponseType == -1)
            {
                Debug.Log("Error: " + result.ResponseMessage);
                lanroLia_Notification.Warning(result.ResponseMessage);
            }
            else if (result.ResponseType == 1)
            {

                xml.clearID2s();
                foreach (XElement id2elmt in result.XML.Elements("panoramaLicense"))
                {
                    string hsh = id2elmt.Value;
                    xml.addOneID2(id2elmt.Attribute("id").Value, hsh);
                }

                Debug.Log("Downloaded existing Licenses: " + result.ResponseMessage);
            }
        }

        Set(ref state, 0, false);
        lanroLia_Working.WorkIsDone();
    }

    /// <summary>
    /// Asks for pricing only on an unlocked device with a valid license, and only if at least one
    /// location file was found. Otherwise the handler is never called.
    /// </summary>
    public void GetLicensingInformations(IResponseHandler responseHandler)
    {
        if (Get(state, 5) && !Get(state, 6))
        {
            Dictionary<string, string> toBeUnlocked = GetToBeUnlckedDictionary();
            if (toBeUnlocked.Count > 0)
                StartCoroutine(downloadLicensingInformation(toBeUnlocked, responseHandler));
        }
    }

    /// <summary>
    /// Builds an ID-to-hash map of every location with an existing file, except "1_0". Missing
    /// files are reported and left out. Each ID must appear once in the list, since
    /// `Dictionary.Add` throws on a repeated key.
    /// </summary>
    Dictionary<string, string> GetToBeUnlckedDictionary()
    {

        string[] idList = xml.getIdList();
        Dictionary<string, string> toBeUnlocked = new Dictionary<string, string>();

        foreach (string id in idList)
        {
            if (id == "1_0") continue;
            string f = panoramaunlocker.GetAssocitatedFile(id);
            if (f == string.Empty || !File.Exists(f))
            {
                Debug.LogError("cpyprtn: " + id + " invalid location, no files found. Please check files or consider a sync.");
                lanroLia_Notification.Warning("Location file for " + id + " was not found.");
            }
            else
            {
                string idHash = calchash(f);
                toBeUnlocked.Add(id, idHash);
            }
        }

        return toBeUnlocked;
    }

    /// <summary>
    /// Same field layout as the download request, but in "pricing" mode and with the current
    /// location ID added. The handler is called only on a successful response.
    /// </summary>
    IEnumerator downloadLicensingInformation(Dictionary<string, string> toBeUnlocked, IResponseHandler responseHandler)
    {
        string dbid = LicenseStore.Instance.GetString("dbid", "-1");
        string myDeviceId = EncryptedPlayerPrefs.GetString("DeviceId", string.Empty);
        string url = basepath + "agencyunlock.php";

        HTTPRequest request = HTTPHelper.GetDefaultHttpRequest(url, HTTPMethods.Post);

        request.AddField("uid", myDeviceId);
        request.AddField("m", "pricing");
        request.AddField("dbid", dbid);
        request.AddField("cid", lanroLia_SceneManager.currentId);

        foreach (string key in toBeUnlocked.Keys)
        {
            request.AddField("hid[]", key);
            request.AddField("h[]", toBeUnlocked[key]);
        }

        request.Send();
        yield return StartCoroutine(request);

        if (HTTPHelper.HasError(request))
        {
            HTTPHelper.LogHttpRequestError(request);//move on
        }
        else
        {
            ServerResponse result = parseResponse(request.Response.DataAsText);
            if (result.ResponseType == -1)
            {
                Debug.Log("Error: " + result.ResponseMessage);
            }
            else if (result.ResponseType == 1)
            {
                Debug.Log("Downloaded License Pricing: " + result.ResponseMessage);
                responseHandler.HandleResponse(result);
            }
        }
    }

    /// <summary>
    /// Buys a license for the current location only. "1_0" and locations without a file stop here.
    /// A location already keyed in the ID list is left out, so the purchase request is then sent
    /// with no hashes.
    /// </summary>
    public void buyCurrentLocationLicense(IResponseHandler responseHandler)
    {
        Dictionary<string, string> toBeUnlocked = new Dictionary<string, string>();

        string id = lanroLia_SceneManager.currentId;

        if (id == "1_0") return;
        string f = panoramaunlocker.GetAssocitatedFile(id);
        if (f == string.Empty)
        {
            Debug.LogError("cpyprtn: " + id + " invalid location, no files found");
            return;
        }

        //if not unlocked begin
        if (!lanroLia_XML.id2List.ContainsKey(id))
        {
            string idHash = calchash(f);
            toBeUnlocked.Add(id, idHash);
        }

        // The request is sent even when the map is empty.
        StartCoroutine(buyLicensses(toBeUnlocked, responseHandler));
    }

    /// <summary>
    /// Buys licenses for every location whose file was found, whether or not it is already
    /// unlocked.
    /// </summary>
    public void buyAllLocationLicenses(IResponseHandler responseHandler)
    {
        Dictionary<string, string> toBeUnlocked = GetToBeUnlckedDictionary();

        StartCoroutine(buyLicensses(toBeUnlocked, responseHandler));
    }

    /// <summary>
    /// Posts the purchase in "buy" mode with the current location ID. On success the whole ID list
    /// is replaced by the server's signed per-location values, and the handler is called. Bit 0 is
    /// cleared at the end on every path.
    /// </summary>
    IEnumerator buyLicensses(Dictionary<string, string> toBeUnlocked, IResponseHandler responseHandler)
    {
        Set(ref state, 0, true);

        string dbid = LicenseStore.Instance.GetString("dbid", "-1");
        string myDeviceId = EncryptedPlayerPrefs.GetString("DeviceId", string.Empty);
        string url = basepath + "agencyunlock.php";

        HTTPRequest request = HTTPHelper.GetDefaultHttpRequest(url, HTTPMethods.Post);

        request.AddField("uid", myDeviceId);
        request.AddField("m", "buy");
        request.AddField("dbid", dbid);
        request.AddField("cid", lanroLia_SceneManager.currentId);

        foreach (string key in toBeUnlocked.Keys)
        {
            request.AddField("hid[]", key);
            request.AddField("h[]", toBeUnlocked[key]);
        }

        request.Send();
        yield return StartCoroutine(request);

        if (HTTPHelper.HasError(request))
        {
            HTTPHelper.LogHttpRequestError(request);//move on
            lanroLia_Notification.Warning("Server Error");
        }
        else
        {

            ServerResponse result = parseResponse(request.Response.DataAsText);
            if (result.ResponseType == -1)
            {
                Debug.Log("Error: " + result.ResponseMessage);
            }
            else if (result.ResponseType == 1)
            {
                xml.clearID2s();
                foreach (XElement id2elmt in result.XML.Elements("panoramaLicense"))
                {
                    string lcp = id2elmt.Value;
                    xml.addOneID2(id2elmt.Attribute("id").Value, lcp);
                }


                Debug.Log("Bought License Information: " + result.ResponseMessage);
                responseHandler.HandleResponse(result);
            }
        }

        Set(ref state, 0, false);
    }

	/// <summary>
	/// Returns the file hash used as a location's unlock entry. It throws for level 72, for a
	/// locked device, for an invalid license and for a missing file.
	/// </summary>
	string unlockPanorama(string file)
	{
		if (cpylv != 72) {
			if (Get (state, 5) && !Get (state, 6)) {
				if (File.Exists (file))
				{
					//take hash return encoded
					return calchash (file);
				}else{
					throw new FileNotFoundException ("A File that is supposed to be unlocked was not found. File: " + file);
				}
			} else if(!Get(state, 5)) {
				throw new InvalidLicenseException("The Device is not unlocked");
			}else{
				throw new InvalidLicenseException ("The provided License is invalid");
			}
		}else{
			throw new NotImplementedException ("Agency License Copy Protection is not implemented in this Method.");
		}
	}

	#endregion

	#endregion

	/// <summary>
	/// Accepts the server-stored password, a device-only password saved when the server could not
	/// be reached, or the date-derived backup password.
	/// </summary>
	public bool ValidateEdiorPassword(string enteredPassword)
	{
		string s = LicenseStore.Instance.GetString ("EditorPassword", string.Empty);
		string sLocal = LicenseStore.Instance.GetString ("EditorPasswordLocal", null);
		return enteredPassword.Equals(s) || (sLocal != null && enteredPassword.Equals(sLocal)) || enteredPassword.Equals(getBackupPassword());
	}


	#region Editor Coroutines

	/// <summary>
	/// Builds the backup password from the local clock. The day, the month and day multiplied by
	/// year are joined as digits, and each digit d becomes letter (d + day) mod 26. For example,
	/// digit 7 on day 25 gives index 32 mod 26 = 6, which is 'g'. The password has one letter per
	/// digit and changes daily.
	/// </summary>
	string getBackupPassword()
	{
		DateTime d = DateTime.Now;
		string day = d.Day.ToString();
		string mon = d.Month.ToString();
		string comb = (d.Day * d.Year).ToString();
		string dmy = day + mon + comb;
		string pw = string.Empty;
		char[] letters = "abcdefghijklmnopqrstuvwxyz".ToCharArray();
		foreach(char c in dmy){
			int ndig = int.Parse (c.ToString ());
			pw += letters [(ndig + d.Day) % letters.Length];
		}

		return pw;
	}

	/// <summary>
	/// Starts the server update with no response handler.
	/// </summary>
	public void SetEditorPassword(string password)
	{
		
		StartCoroutine(SetEditorPasswordAsync (password));
	}

	/// <summary>
	/// Returns the server-side password only, not the device-only one.
	/// </summary>
	public string GetOnlineEditorPassword()
	{
		return LicenseStore.Instance.GetString ("EditorPassword", string.Empty);
	}

	/// <summary>
	/// Sends the new password under key "epw" for the stored dbid. On success the password echoed
	/// by the server is stored for all devices. If the server cannot be reached, the user may store
	/// it as a device-only password that `ValidateEdiorPassword` also accepts.
	/// </summary>
	IEnumerator SetEditorPasswordAsync(string editorPassword, IResponseHandler responseHandler = null)
	{
		//customer info
		string dbid = LicenseStore.Instance.GetString ("dbid", "-1");
		string myDeviceId = EncryptedPlayerPrefs.GetString ("DeviceId", string.Empty);

		string url = basepath + "customerconfig.php";

		if (myDeviceId == string.Empty) {
			Debug.LogError ("DeviceIDIsEmpty");
		}

		HTTPRequest request = HTTPHelper.GetDefaultHttpRequest(url, 
			HTTPMethods.Post);

		request.AddField ("uid", myDeviceId);
		request.AddField ("dbid", dbid);
		request.AddField ("key", "epw");
		request.AddField ("value", editorPassword);

		request.Send ();
		yield return StartCoroutine(request);

        if (HTTPHelper.HasError(request))
        {
            HTTPHelper.LogHttpRequestError(request);//move on

            UnityEvent setLocal = new UnityEvent();
            setLocal.AddListener(() => {
                lanroLia_Notification.Warning("Your local(!) editor password was changed.");
                LicenseStore.Instance.SetString("EditorPasswordLocal", editorPassword);
            });

            UnityEvent noChange = new UnityEvent();
            noChange.AddListener(() => {
                lanroLia_Notification.Info("Editor password was not changed.");
            });

            // The button order matches the event order: "yes" saves the device-only password and
            // "no" keeps the current one.
            lanroLia_Notification.Request("Coudln't connect to server to change the password on all devices. Do you want to change it on this device only?", new string[2]{ "yes", "no" }, new UnityEvent[2] { setLocal, noChange });
            yield break;
        }

	
		ServerResponse result = parseResponse (request.Response.DataAsText);
		if (result.ResponseType == -1) {
			Debug.Log ("Error: " + result.ResponseMessage);
			lanroLia_Notification.Warning ("Editor password was not changed for all devices, server responded:  " + result.ResponseMessage);
		} else if (result.ResponseType == 1) {
			// The stored value comes from the server reply, not from the argument.
			LicenseStore.Instance.SetString ("EditorPassword", result.XML.Element ("editorPassword").Value);
			lanroLia_Notification.Info ("Editor password was changed for all devices.");
		}   

        if (responseHandler != null)
			responseHandler.HandleResponse (result);
	}
	#endregion

	/// <summary>
	/// Checks whether a location may be shown. Below level 72 the file's hash only has to match
	/// some value in the ID list, whatever its key. For level 72 the entry keyed by this location
	/// ID must verify, with the public key, as a signature over the file's current hash.
	/// </summary>
	public bool validatePanorama(string id)
	{
		string fileToHash = panoramaunlocker.GetAssocitatedFile (id);

        if(fileToHash == string.Empty || !File.Exists(fileToHash))
        {
            lanroLia_Notification.Warning("Location file for " + id + " was not found.");
            Debug.LogError("Early Error ValidatePanorama: File to Hash, was not found for Location: " + id);
            return false;
        }

        if (cpylv != 72)
        {
            string idHash = simpleValidatePanorama(fileToHash);
            return lanroLia_XML.id2List.ContainsValue(idHash);
        }
        else
        {
            // A level 72 location must have its own downloaded entry. A hash stored under another
            // ID does not count.
            if (!lanroLia_XML.id2List.ContainsKey(id))
            {
                Debug.Log ("ID2 List does not contain the Id!! " + id);
                return false;
            }

            string fileHsh = calchash(fileToHash);
            string remoteHsh = lanroLia_XML.id2List[id];
            string skey = Encoding.Default.GetString(Convert.FromBase64String(LicenseStore.Instance.GetString("SvPublicKey", string.Empty)));

            return (cpycrypt.Verify(fileHsh, remoteHsh, skey, true));
        }
	}

	/// <summary>
	/// Local hash check used by `validatePanorama` below level 72. Level 72 throws here, and
	/// `validatePanorama` never calls it at that level.
	/// </summary>
	string simpleValidatePanorama (string file)
	{
		if (cpylv != 72) {
			//take hash return encoded
			return calchash (file);
		}else{
			throw new NotImplementedException ("Agency License Copy Protection is not implemented in Method.");
		}
	}


	/// <summary>
	/// Read-only view of the verified level.
	/// </summary>
	public int lcns{ get { return cpylv; } }

	/// <summary>
	/// Read-only copy of the state flag byte.
	/// </summary>
	public byte stt{ get { return state; } }

	public string clrnm{ get { return getClearName (); } }

	/// <summary>
	/// Maps the five known level values to names. Any other value, including a level that failed to
	/// verify elsewhere, shows as "Invalid License (n)".
	/// </summary>
	string getClearName()
	{
		if (cpylv == 0)
			return "Free License";
		else if(cpylv == 9)
			return "Starter License";
		else if(cpylv == 68)
			return "Professional License";
		else if(cpylv == 146)
			return "Deluxe License";
		else if(cpylv == 72)
			return "Agency License";
		return "Invalid License (" + cpylv + ")";
	}
}
