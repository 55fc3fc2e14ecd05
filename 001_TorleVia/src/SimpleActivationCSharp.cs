       /*
        * Keeps a per-device license record (user details plus one activation code per feature),
        * stores it as a small XML-like text file, and decides which features may run. LoadFile
        * reads the record once, from a shared folder or else the product's data folder, into the
        * static fields through the serialize setter. SaveFile writes the serialize getter's text
        * back to disk. IsRegistered compares each code with MD5 hashes of a device ID, the feature
        * name, a product name, flag suffixes and a fixed salt; it accepts four device/product
        * combinations and rejects expired time-limited codes. The SimpleActivation component draws
        * a registration window through SimpleInputBox for copying the record out, pasting a reply
        * in and editing codes, while OmniDrivers exposes the checks to other code.
        */
       using UnityEngine;
using System.Collections.Generic;
using System;
using System.Text;
using System.Text.RegularExpressions;
using System.Security.Cryptography;
namespace TorleVia {
public class SimpleActivation : MonoBehaviour {
	/// <summary>
	/// Collects the keys of every feature whose code is empty, then removes them in a second loop,
	/// because removing from a Dictionary while enumerating it throws.
	/// </summary>
	internal static void ClearUnusedFeatures() {
		List<string> todel = new List<string>();
		foreach (KeyValuePair<string,string> a in features) {
			if (a.Value == "") {
				todel.Add (a.Key);	
			}
		}
		foreach (string key in todel) {
			features.Remove (key);
		}
	}
	/// <summary>
	/// Per-row lists grown in GUICALLBACK to match the count of features; they are indexed by
	/// position in the features snapshot, not by key.
	/// </summary>
	private List<bool> featuresUsable = null;
	private List<string> featuresTrial = null;

	 string warning = "";
	
	static string userName = "Enter name here";
	static string organizationName = "Enter organization here";
	static string contactEmail = "email@email.com";
	/// <summary>
	/// Maps feature name to activation code and is shared by every instance and the static checks;
	/// an empty code means the feature was requested but never activated.
	/// </summary>
	static Dictionary<string, string> features = new Dictionary<string, string>();
	bool featuresGlobalUsable = true;
	string featuresGlobalTrial = "0";

	/// <summary>
	/// MD5 hex of the native access code, recomputed on every read; deviceIDUnicode below is the
	/// unhashed unicode variant and is accepted as a second device identity.
	/// </summary>
	static string deviceID {
		get {
			return ComputeMD5(NFDistorterInterfaceDLL.API.NFMemoryAccessCode());
		}
	}

	static string deviceIDUnicode {
		get {
			return NFDistorterInterfaceDLL.API.NFMemoryAccessCodeU();
		}
	}
	static string productPath = Application.persistentDataPath;

	static string _productName = null;
	/// <summary>
	/// Lazily set and then always returns the empty string, which GoalCode concatenates into the
	/// hash input.
	/// </summary>
	static string productName {
		get {
			if (_productName == null)
				_productName = "";
			return _productName;
		}
	}

	static string _productNameOld = null;
	/// <summary>
	/// Cached on first read: the persistent data folder's name, lower-cased, with apostrophes,
	/// underscores and slashes removed, so a folder "My_App's" gives "myapps". A fixed name is used
	/// if DirectoryInfo throws.
	/// </summary>
	static string productNameOld {
		get {
			if (_productNameOld == null)
			{
				try {
					_productNameOld = new System.IO.DirectoryInfo(productPath).Name.ToLowerInvariant().Replace ("'","").Replace ("_","").Replace ("/","").Replace("\\","");
				}
				catch {
					_productNameOld = "Omnity";
				}
			}
			return _productNameOld;
		}
	}
	/// <summary>
	/// Set before any read is tried, so LoadFile does its work at most once per run, even when both
	/// reads fail.
	/// </summary>
	static bool loaded = false;
	internal static void SaveFile() {
		// Removes the "company/product" and "unity.company.product" segments from the data path,
		// so the record lands in a folder shared across products, under a fixed vendor subfolder.
		string directory =  System.IO.Path.Combine (
			productPath.Replace(Application.companyName+"/" + Application.productName,"").Replace ("unity." + Application.companyName + "." + Application.productName,""), 
			System.IO.Path.Combine(
				"Mitebex",
				"Omnity"));
		System.IO.Directory.CreateDirectory(directory);
		string filename = System.IO.Path.Combine(directory, "MitebexLicense.xml");
		try {
			// A write failure is only logged; the in-memory record is left as it was.
			System.IO.File.WriteAllText(filename, serialize);	
		}
		catch (Exception e) {
			UnityEngine.Debug.LogError("Could not write to " + filename + " you may need to retry as admin. (" + e.Message + ")");	
		}
	}
	internal static void LoadFile() {
		if (!loaded) {
			loaded = true;
			string directory =  System.IO.Path.Combine (
				productPath.Replace(Application.companyName+"/" + Application.productName,"").Replace ("unity." + Application.companyName + "." + Application.productName,""), 
				System.IO.Path.Combine(
					"Mitebex",
					"Omnity"));
			System.IO.Directory.CreateDirectory(directory);
			string filename = System.IO.Path.Combine(directory, "MitebexLicense.xml");
			try {
				// Assigning to serialize parses the text into the static fields; fields absent
				// from the file keep their current values.
				serialize = System.IO.File.ReadAllText(filename);
				// Outside the editor, logs the path, user details and each feature's validity. The
				// IsRegistered call re-enters LoadFile, but loaded is already true, and since the
				// key exists nothing is added to features during the loop.
				if (!Application.isEditor) {
				try {
					System.Text.StringBuilder sb = new System.Text.StringBuilder ();
		
					sb.Append("MitebexLicense:");
					sb.Append(filename);
					sb.Append(System.Environment.NewLine);
		
					sb.Append("productName:");
					sb.Append(productName);
					sb.Append(System.Environment.NewLine);
		
					sb.Append("userName:");
					sb.Append(userName);
					sb.Append(System.Environment.NewLine);
		
					sb.Append("organizationName:");
					sb.Append(organizationName);
					sb.Append(System.Environment.NewLine);
		
					sb.Append("contactEmail:");
					sb.Append(contactEmail);
					sb.Append(System.Environment.NewLine);
		
					sb.Append("deviceID:");
					sb.Append(deviceID);
					sb.Append(System.Environment.NewLine);
		
					foreach (string key in features.Keys) {
						sb.Append("feature:");
						sb.Append(key);
			
				
						List<string> fs = new List<string>();
						fs.Add(key);
						if (IsRegistered(fs)) {
							sb.Append(":valid");
						}
						else {
							sb.Append(":invalid");
						}
						sb.Append(System.Environment.NewLine);
					}
		
					Debug.Log (sb.ToString());
					}
					catch {
					}
				}
			}
			catch (Exception e) {
				UnityEngine.Debug.LogWarning("Could not read common " + filename + " generating. (" + e.Message + ")");	
				
				// Fallback location: the product's own persistent data folder.
				filename = System.IO.Path.Combine(productPath, "MitebexLicense.xml");
				
				try {
					serialize = System.IO.File.ReadAllText(filename);
					
					if (!Application.isEditor) {
					try {
						System.Text.StringBuilder sb = new System.Text.StringBuilder ();
						
						sb.Append("MitebexLicense:");
						sb.Append(filename);
						sb.Append(System.Environment.NewLine);
						
						sb.Append("productName:");
						sb.Append(productName);
						sb.Append(System.Environment.NewLine);
						
						sb.Append("userName:");
						sb.Append(userName);
						sb.Append(System.Environment.NewLine);
						
						sb.Append("organizationName:");
						sb.Append(organizationName);
						sb.Append(System.Environment.NewLine);
						
						sb.Append("contactEmail:");
						sb.Append(contactEmail);
						sb.Append(System.Environment.NewLine);
						
						sb.Append("deviceID:");
						sb.Append(deviceID);
						sb.Append(System.Environment.NewLine);
						
						foreach (string key in features.Keys) {
							sb.Append("feature:");
							sb.Append(key);
							
							
							List<string> fs = new List<string>();
							fs.Add(key);
							if (IsRegistered(fs)) {
								sb.Append(":valid");
							}
							else {
								sb.Append(":invalid");
							}
							sb.Append(System.Environment.NewLine);
						}
						
						Debug.Log (sb.ToString());
					}
					catch {
					}
					}
				}
				catch (Exception e2) {
					UnityEngine.Debug.LogWarning("Could not read " + filename + " generating. (" + e2.Message + ")");	
					// Neither file could be read, so the current in-memory record, usually the
					// defaults, is written to the shared folder.
					SaveFile();		
				}
			}
		}
	}











	/// <summary>
	/// Returns a unless it is null or empty, so a pasted record with a blank field does not erase
	/// the existing value.
	/// </summary>
	private static string ApplyBetter(string a, string b) {
		if (a != null && a != "")
			return a;
		else
			return b;
	}
	/// <summary>
	/// Builds the record text: instructions, user fields, device ID, then one feature block per
	/// entry, with values inserted as they are.
	/// </summary>
	static string serialize {
		get {
System.Text.StringBuilder sb = new System.Text.StringBuilder();
		sb.AppendLine("<license>");
		sb.AppendLine("\t<instructions>" + instructions + "</instructions>");
		sb.AppendLine("\t<productName>" + productName + "</productName>");
		sb.AppendLine("\t<userName>" + userName + "</userName>");
		sb.AppendLine("\t<organizationName>" + organizationName + "</organizationName>");
		sb.AppendLine("\t<contactEmail>" + contactEmail + "</contactEmail>");
		sb.AppendLine("\t<deviceID>" + deviceID + "</deviceID>");
		foreach (KeyValuePair<string, string> key in features) {
			sb.AppendLine("\t<feature>");
			sb.AppendLine("\t\t<key>" + key.Key + "</key>");
			sb.AppendLine("\t\t<value>" + key.Value + "</value>");
			sb.AppendLine("\t</feature>");

		}
		sb.AppendLine("</license>");
		
		return sb.ToString();
		}
		// Only name, organization, email and feature codes are taken from the text; deviceID and
		// productName are compared, never assigned. Any exception ends parsing, and fields already
		// assigned stay set.
		set {
			try {
				userName = ApplyBetter (TryGetMatch ("userName", value), userName);
				organizationName = ApplyBetter (TryGetMatch ("organizationName", value), organizationName);
				contactEmail = ApplyBetter (TryGetMatch ("contactEmail", value), contactEmail);
				
				string warn = "";
				if (!VerifyMatch ("deviceID", deviceID, value)) {
					warn += "deviceID does not match application " + deviceID + System.Environment.NewLine;
				}
				if (!VerifyMatch ("productName", productName, value)) {
					warn += "productName does not match application " + productName + System.Environment.NewLine;
				}
				// Each feature block sets or replaces the code for its key; if TryGetMatches
				// returned null the foreach throws and the outer catch ends parsing.
				foreach (Match m in TryGetMatches( "feature",value)) {
					try {
						string ky = TryGetMatch("key", m.Value);
						string vl = TryGetMatch("value", m.Value);
						features[ky] = vl;
					}
					catch {
					}
				}
			}
			catch {
				
			}

		}
	}


	private static bool VerifyMatch(string tag, string goal, string value) {
		return goal == TryGetMatch (tag, value);
	}
	/// <summary>
	/// Greedy match without Singleline, so it takes the first opening tag through the last closing
	/// tag on one line; for "&lt;key&gt;A&lt;/key&gt;" it returns "A". Returns "" when the tag is
	/// absent or the pattern fails.
	/// </summary>
	private static string TryGetMatch(string tag, string value) {
		try {
			Regex reg = new Regex ("<" + tag + ">(.*)</" + tag + ">?");
			Match m = reg.Match (value);
			if (m.Success && m.Groups.Count >= 2) {
				return m.Groups [1].Value.Trim ();
			}
		} catch {
		}
		return "";
	}
	/// <summary>
	/// Singleline lets a block span lines, and the lazy .*? makes each feature block a separate
	/// match instead of one match from the first block to the last.
	/// </summary>
	private static MatchCollection TryGetMatches(string key, string value) {
		try {
			Regex reg = new Regex ("<" + key + ">(.*?)</" + key + ">?", RegexOptions.Singleline);
			return reg.Matches (value);
		} catch {
		}
		return null;
	}
	string instructions2a = "Enter your info above and press the copy button.";
	string instructions2b = "(Your info has been copied to the clipboard.) Please paste this into an email and send it to support@vendor.example";
	static string instructions = "Please send this to support@vendor.example";
	string instructions3 = "Please paste the activation code from the response email into the Activation field. An OK button will appear signifying that the code is successful.  You may need to restart...";
	string instructionsSuccess = "Success";
	/// <summary>
	/// Static, so once the record is copied the longer instruction text stays shown for the rest of
	/// the run.
	/// </summary>
	static bool copied = false;
	



public SimpleInputBox simpleInput;
	/// <summary>
	/// Creates the hidden input window and parents it to this object; Start relies on simpleInput
	/// existing by then.
	/// </summary>
	void Awake() {
				simpleInput = SimpleInputBox.Spawn ("Registration Screen", true);
				
				simpleInput.transform.parent = transform;
				
		}
		/// <summary>
		/// Runs inside SimpleInputBox's window on every OnGUI pass, within an already open
		/// horizontal group; each LINENext closes the current row and opens the next. Text fields
		/// write straight into the static fields.
		/// </summary>
		public void GUICALLBACK(Action drawOkCancel) {
			int x = 275;
			
				GUILayout.FlexibleSpace ();
				GUILayout.Label ("ProductName ");
				GUILayout.Label (productName, GUILayout.Width (x));
				SimpleInputBox.LINENext ();

				GUILayout.FlexibleSpace ();
				GUILayout.Label ("Organization ");
				organizationName = GUILayout.TextField (organizationName, GUILayout.Width (x));
				SimpleInputBox.LINENext ();

				GUILayout.FlexibleSpace ();
				GUILayout.Label ("Name ");
				userName = GUILayout.TextField (userName, GUILayout.Width (x));
				SimpleInputBox.LINENext ();

				GUILayout.FlexibleSpace ();
				GUILayout.Label ("deviceID ");
				GUILayout.Label (deviceID, GUILayout.Width (x));
				SimpleInputBox.LINENext ();


				GUILayout.FlexibleSpace ();
				GUILayout.Label ("Email ");
				contactEmail = GUILayout.TextField (contactEmail, GUILayout.Width (x));
				SimpleInputBox.LINENext ();
				SimpleInputBox.LINENext ();
				GUILayout.Label (copied ? instructions2b : instructions2a);
				// Copy and paste stay available while any feature code fails its check or carries
				// the disabled flag.
				if (!Registered() || AnyDisabled()) {
					SimpleInputBox.LINENext ();
					if (GUILayout.Button ("Copy to clipboard")) {
						ClipboardExtensions.CopyToClipboard (serialize);
						copied = true;
					}
					if (GUILayout.Button ("Paste from clipboard")) {
						try {
							// Set before the paste, so a restart is flagged even when the
							// clipboard read throws.
							_needRestart = true;
							serialize = ClipboardExtensions.CopyFromClipboard ();
						}
						catch {
						}
					}
				}
				else {
					SimpleInputBox.LINENext ();
					
					GUILayout.Label (instructionsSuccess);
				}
				SimpleInputBox.LINENext ();
				GUILayout.Label (instructions3);
				SimpleInputBox.LINENext ();
				// OK is offered only when every stored feature code passes its check.
				simpleInput.allowOK = Registered();
				drawOkCancel.Invoke ();

				SimpleInputBox.LINENext ();


				GUILayout.FlexibleSpace ();

				GUILayout.Label ("Feature ", GUILayout.Width (x));
				GUILayout.FlexibleSpace ();
				GUILayout.Label ("Code", GUILayout.Width (x));
				SimpleInputBox.LINENext ();
				
				// Snapshot of the pairs, so values can be reassigned by index inside the loop.
				List<KeyValuePair<string,string>> lst = new List<KeyValuePair<string,string>>(features);
				if (featuresUsable == null) {
					featuresUsable = new List<bool>();
				}
				if (featuresUsable.Count < features.Count) {
					int toAdd = features.Count - featuresUsable.Count;
				for (int i = 0; i < toAdd; i++) {
						featuresUsable.Add(true);
					}
				}
				// After the growth above, featuresUsable.Count is below features.Count only if
				// features shrank, and then featuresTrial is rebuilt.
				if (featuresTrial == null || featuresUsable.Count != features.Count) {
				featuresTrial = new List<string>();
				}
					if (featuresTrial.Count < features.Count) {
					int toAdd = features.Count - featuresTrial.Count;
					for (int i = 0; i < toAdd; i++) {
					featuresTrial.Add("0");
					}
					}
					
								
					for (int i = 0; i < features.Count; i++) {
					
					string editKey = lst[i].Value;
					
					string[] stuff = lst[i].Value.Split(new char[] {'!','-'});
					
					GUILayout.Label (lst[i].Key + " ", GUILayout.Width (x));
					GUILayout.FlexibleSpace();
					int warningspace = 0;
					
					
					editKey = GUILayout.TextField (editKey, GUILayout.Width (x));
							
					warningspace = 60;
					// Flags a restart whenever a code is edited in its field.
					_needRestart |= features[lst[i].Key] != editKey;
					features[lst[i].Key] = editKey;
					SimpleInputBox.LINENext ();
					GUILayout.FlexibleSpace();
					// Yellow marks a valid code with the disabled flag, green a valid one (with
					// days left if time-limited), red an expired or invalid one. contentColor is
					// reset to white afterwards so later widgets are not tinted.
					if (IsRegistered(lst[i].Key, editKey)) {
					if (IsFeatureDisabled(editKey)) {
					GUI.contentColor =Color.yellow;
					GUILayout.Label ("Valid, but disabled feature", GUILayout.Width (170 + warningspace));
					}
					else {
					GUI.contentColor =Color.green;
					
					if (IsTimeBomb(editKey) ) {
					GUILayout.Label ("Valid for " + TimeBombDaysLeft(editKey) + " days", GUILayout.Width (140 + warningspace));
					}
					else {
					GUILayout.Label ("Valid", GUILayout.Width (100 + warningspace));
					}
					}
						GUI.contentColor = Color.white;
					}
					else {
					GUI.contentColor = Color.red;
					if (IsTimeBomb(editKey) && TimeBombDaysLeft(editKey) <= 0) {
					GUILayout.Label ("Expired", GUILayout.Width (100 + warningspace));
					}
					else {
					GUILayout.Label ("Invalid", GUILayout.Width (100 + warningspace));
					}
					GUI.contentColor = Color.white;
					}
					SimpleInputBox.LINENext ();
					
					
					
			}
		}
		
		// Use this for initialization
		void Start () {
			// Hooks the drawing callback onto the window spawned in Awake.
			simpleInput.onGUICallback += GUICALLBACK;
		}
		/// <summary>
		/// True when every stored code passes, including when features is empty.
		/// </summary>
		public static bool Registered() {
		foreach (KeyValuePair<string,string> feature in features) {
			if (!IsRegistered(feature.Key, feature.Value)) {
				return false;
			}
		}
		return true;
	}
	public static bool AnyDisabled() {
		foreach (KeyValuePair<string,string> feature in features) {
			if (FeatureIsDisabled(feature.Key)) {
				return true;
			}
		}
		return false;
	}
	/// <summary>
	/// Set when codes change through paste or editing; read only through needRestart.
	/// </summary>
	static bool _needRestart = false;
		public static bool needRestart {
		get {
			return _needRestart;
		}
	}
	private const string timeBombToken = "-";
	private const string disabledFeatureToken = "!";
	/// <summary>
	/// Text after the first "-"; with no "-", IndexOf gives -1 and the whole key is returned.
	/// </summary>
	static string TimeBombString(string key) {
		return key.Substring(key.IndexOf ("-")+1);
	}
	/// <summary>
	/// Parses the suffix as UInt64, giving 0 on failure, and converts it with DateTime.FromBinary;
	/// a code made with 30 trial days today yields 30. A failed parse gives DateTime.MinValue, so
	/// the days left are negative.
	/// </summary>
	static Int32 TimeBombDaysLeft(string key) {
	UInt64 bin = 0;
	UInt64.TryParse (TimeBombString (key), out bin);
	DateTime x = DateTime.FromBinary ((Int64)bin);
	
	
	return x.Subtract (DateTime.Today).Days;
	}
	static bool TimeBombExploded(string key) {
	
	if (!IsTimeBomb (key))
	return false;
	return TimeBombDaysLeft (key) <= 0;
	}

	static bool IsFeatureDisabled(string key) {
	return key.Contains ("!");
	}
	static bool IsTimeBomb(string key) {
	return key.Contains ("-");
	}
	
	static string GoalCode(string id, string fn, string key) {
	
		return GoalCode (id, fn, key, productName);
	}

	/// <summary>
	/// Hashes id, feature name, product name, the flags taken from key and the salt, then appends
	/// those same flags in clear, giving "&lt;32 hex&gt;!-&lt;binary date&gt;". Because the flags
	/// come from the candidate key, GoalCode(key) == key holds only if the flags and expiry value
	/// were part of the hash; "!" must precede "-", the order BuildSerial uses.
	/// </summary>
	static string GoalCode (string id, string fn, string key, string pname)
	{
			
			string disabled = IsFeatureDisabled(key) ? "!": "";
			
			string canexplode =IsTimeBomb (key) ? "-" + TimeBombString (key) : "";
			
			return (
				ComputeMD5(
				id +
				fn +
				pname +
				disabled +
				canexplode +
				"LICENSE_SALT_PLACEHOLDER")
				+ disabled + canexplode);
	}

	/// <summary>
	/// Appends "!" when hasFeatureDisabled is set and "-" plus the binary form of today plus
	/// trialDays; a non-numeric or non-positive trialDays adds no expiry.
	/// </summary>
	static string BuildSerial(string baseSerial, string trialDays, bool hasFeatureDisabled) {
	Int64 trialTimeDays = 0;
	Int64.TryParse(trialDays, out trialTimeDays);
	if (hasFeatureDisabled) {
	baseSerial += "!";
	}
	if (trialTimeDays > 0) {
	baseSerial += "-" + ((UInt64)(DateTime.Today.AddDays(trialTimeDays)).ToBinary()).ToString();
	
	}
	return baseSerial;
	}
	static string GoalCodeAnsi(string fn, string key) {
		return GoalCode(deviceID, fn, key, productName);
	}
	static string GoalCodeUnicode(string fn, string key) {
		return GoalCode(deviceIDUnicode, fn, key, productName);
	}
	static string GoalCodeOldAnsi(string fn, string key) {
		return GoalCode(deviceID, fn, key, productNameOld);
	}
	static string GoalCodeOldUnicode(string fn, string key) {
		return GoalCode(deviceIDUnicode, fn, key, productNameOld);
	}
	/// <summary>
	/// Feature names in this list count as registered whatever their code.
	/// </summary>
	private static List<string> pr = new List<string> (new string[] {
			"OmniSpinner", "OmniMouse", "OmniCameraHelper", "EasyMultiDisplay", "HeartRateMonitor"
		});
	public static bool IsRegistered(List<string> featuresToCheck) {
			return IsRegistered(featuresToCheck,"");	
	}
	/// <summary>
	/// Loads the record first. Missing features are added with valueIfNotFound so they appear in
	/// the saved and copied record, and every feature is checked, with no early exit.
	/// </summary>
	public static bool IsRegistered(List<string> featuresToCheck, string valueIfNotFound) {
		bool isregistered = true;
		SimpleActivation.LoadFile();
				foreach (string feature in featuresToCheck) {
					
					// if it's not there, we need to add it, and then verify. So they can copy and paste.
					if (!features.ContainsKey(feature)) {
						features.Add(feature, valueIfNotFound);
						if (!IsRegistered(feature, features[feature])) {
							isregistered = false;
						}
					}
					else {
						if (!IsRegistered(feature, features[feature])) {
							isregistered = false;
						}
					}
				}
					return isregistered;
	}
	/// <summary>
	/// A feature with no stored code counts as disabled.
	/// </summary>
	internal static bool FeatureIsDisabled(string feature) {
		if (!features.ContainsKey(feature)) {
			return true;
		}
		return IsFeatureDisabled(features[feature]);
	}
	/// <summary>
	/// Accepts a code matching any combination of hashed or unicode device ID with the current or
	/// folder-derived product name, as long as its time limit has not run out.
	/// </summary>
	private static bool IsRegistered (string feature, string code)
	{
			return 

				pr.Contains(feature)  ||
				(
					(GoalCodeAnsi (feature, code) == code 
				|| GoalCodeUnicode (feature, code) == code 
				|| GoalCodeOldAnsi (feature, code) == code 
				|| GoalCodeOldUnicode (feature, code) == code)
					&& !TimeBombExploded (code));
	}
	
	
	/// <summary>
	/// Lowercase hex of the MD5 of the UTF-8 bytes, each byte padded to two digits, so the result
	/// is always 32 characters and the final PadLeft changes nothing.
	/// </summary>
	private static string ComputeMD5(String strToEncrypt)
	{
		UTF8Encoding ue = new UTF8Encoding();
		byte[] bytes = ue.GetBytes(strToEncrypt);
		
		// hash bytes
		MD5CryptoServiceProvider md5 = new MD5CryptoServiceProvider();
		byte[] hashBytes = md5.ComputeHash(bytes);
		
		// Convert the hash bytes to a string (base 16)
		String hashString = "";
		
		for (int i = 0; i < hashBytes.Length; i++)
		{
			hashString += System.Convert.ToString(hashBytes[i], 16).PadLeft(2, '0');
		}
		
		return hashString.PadLeft(32, '0');
	}
}

public static class OmniDrivers {
	/// <summary>
	/// True when any listed feature fails; as a side effect, missing features are added with empty
	/// codes.
	/// </summary>
	public static bool IncompatibleDrivers(List<string> test) {
		return !SimpleActivation.IsRegistered(test);

	}
	public static bool DisabledDrivers(string test) {
		return SimpleActivation.FeatureIsDisabled (test);
		
	}
	internal static bool DisabledDrivers(OmnityPluginsIDs test) {
		return SimpleActivation.FeatureIsDisabled (test.ToString ());
		
	}
	
	public static void ResetDrivers() {
		SimpleActivation.ClearUnusedFeatures ();
	}
	
	/// <summary>
	/// Passes the features and the three callbacks unchanged to ActivationClass.
	/// </summary>
	public static void CheckDriversAsynchronous(List<string> _features , Action _onAlreadyOK, Action _onOK, Action _onCancel) {
		ActivationClass.CheckActivationAsynchronous (_features,_onAlreadyOK,_onOK,_onCancel);
	}
}
}
