/*
 * Boots the application. Awake sets logging and screen resolution and reads a forced SteamVR flag
 * from the command line. Start loads the matching VR device, then either opens the proxy settings
 * panel or runs the internet check. The check result goes to HandleResult, which retries once,
 * shows the issue or mobile-data panel, or calls BootVRS to pick the first scene. Pressing Escape
 * twice, or a connectionCheck.ignore file in the data folder, skips the check and boots offline.
 */
using System;
using System.Collections;
using System.IO;
using System.Xml.Linq;
using BestHTTP;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.XR;
using Valve.VR;

public class lanroLia_StartUp : MonoBehaviour
{
	public lanroLia_AutomaticTourStarter tourStarter;

	public GameObject ConnectionCheckPanel;

	public GameObject ConnectionIssue;

	public GameObject MobileDataWarning;

	public lanroLia_ProxySettings proxySettings;

	public bool forceBootIntoPanorama;

	public bool forceBootIntoVRDownloader;

	/// <summary>
	/// Set after the first failed check or after an abort, so that a later offline result shows the
	/// issue panel instead of retrying.
	/// </summary>
	private bool firstCheckWasFailue;

	public bool forceProxyWindow;

	public bool forceSteamVRSupport;

	public bool forceCardboard;

	private void Awake()
	{
		HTTPManager.Logger.Level = BestHTTP.Logger.Loglevels.All;
		Debug.Log("StartUP AWAKE");
		XRSettings.enabled = true;
		if (Screen.fullScreen)
		{
			// Takes the last entry of Screen.resolutions; if the list were empty, this index would
			// throw.
			Resolution resolution = Screen.resolutions[Screen.resolutions.Length - 1];
			Debug.Log("Trying to get native resolution, setting: " + resolution.width + "x" + resolution.height);
			Screen.SetResolution(resolution.width, resolution.height, fullscreen: true);
		}
		string[] commandLineArgs = Environment.GetCommandLineArgs();
		for (int i = 0; i < commandLineArgs.Length; i++)
		{
			Debug.Log("ARG " + i + ": " + commandLineArgs[i]);
			// The flag can be set in the Inspector or by passing -SteamVRSupport on the command
			// line.
			if (commandLineArgs[i] == "-SteamVRSupport")
			{
				forceSteamVRSupport = true;
			}
		}
		if (forceSteamVRSupport)
		{
			Debug.Log("Forcing SteamVR support!");
			lanroLia_XML.forceSteamVR = true;
		}
	}

	private IEnumerator Start()
	{
		Application.runInBackground = true;
		if (forceSteamVRSupport)
		{
			XRSettings.LoadDeviceByName("OpenVR");
			EVRInitError error = EVRInitError.None;
			OpenVR.Init(ref error, EVRApplicationType.VRApplication_Scene);
		}
		else
		{
			if (OVRManager.isHmdPresent)
			{
				Debug.Log("Loading OCULUS VR DEVICE");
				XRSettings.LoadDeviceByName("Oculus");
			}
			Debug.Log("OPEN VR SHUTDOWN: ");
		}
		// Waits for the end of the frame after choosing the VR device, before reading the proxy
		// settings.
		yield return new WaitForEndOfFrame();
		// The proxy panel is shown when the stored flag is set, it is forced or proxy.xml enables it.
		// Otherwise the connection check starts at once.
		lanroLia_XML.useHTTPProxy = EncryptedPlayerPrefs.GetInt("enc_proxyEnabled", 0) != 0 || forceProxyWindow;
		if (!lanroLia_XML.useHTTPProxy)
		{
			setProxySettingsFromXML();
		}
		if (lanroLia_XML.useHTTPProxy)
		{
			proxySettings.gameObject.SetActive(value: true);
		}
		else
		{
			StartConnectionCheck();
		}
	}

	public void StartConnectionCheck()
	{
		HTTPManager.Setup();
		string path = Path.Combine(lanroLia_SceneManager.DataFilePath, "connectionCheck.ignore");
		Debug.Log("Connection Check: " + path);
		// The marker file only needs to exist; its content is never read.
		if (!File.Exists(path))
		{
			lanroLia_InternetConnectionCheck.CheckNow(HandleResult);
		}
		else
		{
			abortInternetConnectionCheckAndStartBooting();
		}
		Debug.Log("--- ROOT FILE PATH: " + lanroLia_SceneManager.RootFilePath);
		Debug.Log("--- DATA FILE PATH: " + lanroLia_SceneManager.DataFilePath);
	}

	private void Update()
	{
		// A double Escape press lets the user skip a slow check and boot offline.
		if (Input.GetKeyDoubleDown(KeyCode.Escape))
		{
			abortInternetConnectionCheckAndStartBooting();
		}
	}

	public void setProxySettingsFromXML()
	{
		XDocument xDocument = null;
		// If the file is missing, useHTTPProxy is left unchanged. If it exists, it must hold a
		// Parameters/ProxyServer element with an enabled attribute, or the lookup throws.
		if (File.Exists(lanroLia_SceneManager.DataFilePath + "/proxy.xml"))
		{
			xDocument = XDocument.Load(lanroLia_SceneManager.DataFilePath + "/proxy.xml");
		}
		else
		{
			return;
		}
		XElement xElement = xDocument.Element("Parameters").Element("ProxyServer");
		// Any value other than true or false turns the proxy off.
		if (!bool.TryParse(xElement.Attribute("enabled").Value, out lanroLia_XML.useHTTPProxy))
		{
			lanroLia_XML.useHTTPProxy = false;
		}
	}

	public void abortInternetConnectionCheckAndStartBooting()
	{
		Debug.Log("Abort internet connection check");
		lanroLia_InternetConnectionCheck.stopCheck();
		// Marking the check as failed means a result that arrives after the abort cannot trigger
		// another retry.
		firstCheckWasFailue = true;
		BootVRS(online: false);
	}

	public void HandleResult(bool online, string callbackTag, string callbackMessage)
	{
		Debug.Log("StarUp Online: " + online);
		// Offline once: check again. Offline twice: show the issue panel. Online over carrier
		// data: show the warning and wait. Otherwise: boot.
		if (!online && !firstCheckWasFailue)
		{
			firstCheckWasFailue = true;
			Debug.LogError("lanroLia_StartUp: First internet check failed, trying one more time before booting offline");
			lanroLia_InternetConnectionCheck.CheckNow(HandleResult);
		}
		else if (!online)
		{
			ConnectionIssue.SetActive(value: true);
			UnityEngine.Object.FindObjectOfType<lanroLia_StartupConnectionIssue>().SetIssueText(callbackTag, callbackMessage);
			ConnectionCheckPanel.SetActive(value: false);
		}
		else if (isMobileDataConnection())
		{
			MobileDataWarning.SetActive(value: true);
			ConnectionCheckPanel.SetActive(value: false);
		}
		else
		{
			// online is always true at this point.
			BootVRS(online);
		}
	}

	private bool isMobileDataConnection()
	{
		if (Application.internetReachability == NetworkReachability.ReachableViaCarrierDataNetwork)
		{
			return true;
		}
		return false;
	}

	public void BootVRS(bool online)
	{
		HTTPManager.Logger.Level = BestHTTP.Logger.Loglevels.Warning;
		// An offline boot runs in LAN mode.
		lanroLia_XML.lanMode = !online;
		Debug.Log("Lan mode: " + lanroLia_XML.lanMode);
		// The force flags are checked in this order, so the first one that is true wins.
		if (forceBootIntoPanorama)
		{
			Debug.Log("Loading Scene, FORCING MainMenu");
			SceneManager.LoadScene("MainMenu");
		}
		else if (forceBootIntoVRDownloader)
		{
			Debug.Log("Loading Scene, FORCING AdvDataDownloaderGearVR");
			SceneManager.LoadScene("AdvDataDownloaderGearVR");
		}
		else if (forceCardboard)
		{
			Debug.Log("Loading Scene, FORCING AdvDataDownloader (CARDBOARD)");
			SceneManager.LoadScene("AdvDataDownloader");
		}
		else if (!tourStarter.CheckForAutomaticTourStart())
		{
			Debug.Log("Loading Scene");
			SceneManager.LoadScene("AdvDataDownloaderGearVR");
		}
	}
}
