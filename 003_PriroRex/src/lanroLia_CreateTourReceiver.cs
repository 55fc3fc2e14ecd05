/*
 * Input-panel receiver that creates a new tour from a typed name. activateButton opens the name
 * prompt unless a download is running or a tour was already started. A valid name gets a data_
 * folder with an Input subfolder, which is opened in explorer, and a three-button request is
 * shown. Choosing Start writes the tour selection into lanroLia_XML, fades out and loads MainMenu.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System.IO;



public class lanroLia_CreateTourReceiver : lanroLia_iInputPanelActivator {

	public lanroLia_InputManager inputManager;
	public lanroLia_PanelControl panelConrtolOfInputPanel;

	private string headline;
	private string subheadline;

	public lanroLia_TourDownloadConfigurator tourDownloadConfigurator;

	public lanroLia_TourDownloadMenu tourDownloadMenu;

	private string createdTourName = string.Empty;

	// Use this for initialization
	void Start () {

	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public override void activateButton()
	{
		Debug.Log("CreateTourReceiver: activateButton");
		
		// The running-download check comes first, so its message takes priority over the restart
		// message.
		if (lanroLia_TourDownloadMenu.isDownloading)
		{
			tourDownloadConfigurator.ErrorText.enabled = true;
			tourDownloadConfigurator.ErrorText.text = "This is not possible while a download is running.";
			return;
		}

		if (!lanroLia_TourDownloadConfigurator.StartedATourOnce)
		{
			string[] tit = { "Please enter new Tour name:" };
			string[] text = {string.Empty};
			// One title with one empty starting value gives a single input; the last argument is
			// an error text passed to the panel.
			inputManager.init (tit, text, this, lanroLia_InputManager.typeOfContent.normal, "Tour name contains invalid characters.");
			panelConrtolOfInputPanel.fadeIn();
		}
		else
		{
			tourDownloadConfigurator.ErrorText.enabled = true;
			tourDownloadConfigurator.ErrorText.text = "A restart is required before switching to a different customer.";
		}
	}







	public override bool receiveChangedInputContentAndCheckIfValid(int index, string content)
	{
		Debug.Log("-----------------------------");
		Debug.Log("CreateTourReceiver: receiveChangedInputContentAndCheckIfValid");

		// Only this check returns false; every later branch returns true, including the one for an
		// existing folder.
		if (!lanroLia_HelperMethods.IsValidTourName(content))
		{
			tourDownloadConfigurator.ErrorText.enabled = true;
			tourDownloadConfigurator.ErrorText.text = "The folder name \"" + content + "\" ist not valid!";
			return false;
		}

		// For content "Rome" this gives DataFilePath + "/data_Rome", the same folder name that
		// StartTour writes into CUSTOMTOURFOLDER.
		string folderPath = lanroLia_SceneManager.DataFilePath + "/data_" + content;
		Debug.Log ("folderPath: "+folderPath);
		if ( ! Directory.Exists(folderPath) &&
		    content.IndexOfAny(Path.GetInvalidFileNameChars()) == -1)
		{


			Debug.Log ("Folder valid: "+content);
			Debug.Log ("Create Folder: " + content);
			// Stored before the request is shown, because the Start branch of
			// UpdateRequestResponse reads it later to pick the tour.
			createdTourName = content;
			DirectoryInfo folder = Directory.CreateDirectory (folderPath);
			if (!Directory.Exists(folderPath+"/Input"))
			{
				folder = Directory.CreateDirectory (folderPath+"/Input");
			}


			lanroLia_UniversalUserRequest.Instance.Request (
				UpdateRequestResponse,
				"Create the Presentation \""+content+"\"",
				"Please copy media files into the \"Input\" folder and then press \"Start\"",
				"Cancel",
				"Help",
				"Start");



			Debug.Log("Open Folder in explorer: "+ folder.FullName);

			System.Diagnostics.Process.Start("explorer.exe", "/open,"+folder.FullName);

			tourDownloadMenu.RefreshMenu();

			tourDownloadConfigurator.ErrorText.enabled = false;
			Debug.Log("-----------------------------");
		}
		else
		{
			if (Directory.Exists(folderPath))
			{
				Debug.Log ("A Tour with name \""+content+"\" already exists!");
				
				tourDownloadConfigurator.ErrorText.enabled = true;
				tourDownloadConfigurator.ErrorText.text = "A Tour with name \"" + content + "\" already exists!";
			}
			else
			{
				Debug.Log ("Folder INVALID: "+content);	
			}
			// Cleared on failure, so createdTourName holds a name only when its folder was just
			// created here.
			createdTourName = string.Empty;
		}

		return true;
	}


	void UpdateRequestResponse(lanroLia_UniversalUserRequest.RequestButton button)
	{
		// This handler treats left as Cancel, center as Help, which opens a web page, and right as
		// Start.
		if (button == lanroLia_UniversalUserRequest.RequestButton.left)
		{
			Debug.Log("Cancel -> Return to launcher.");
			tourDownloadConfigurator.ErrorText.enabled = false;
		}
		else if (button == lanroLia_UniversalUserRequest.RequestButton.center)
		{
			Debug.Log("Help");
			Application.OpenURL("http://www.mediatours.example/wiki/en/media-importing.html");
		} 
		else if (button == lanroLia_UniversalUserRequest.RequestButton.right)
		{
			Debug.Log("Start");
			StartTour(createdTourName);
		}
	}

	public override void activateButton(string content)
	{
	}

	public override void inFadeOutCase()
	{
	}



	void StartTour(string tourName)
	{
        

		Debug.Log("START  TOUR");
        
		// The static tour selection in lanroLia_XML is set before the fade, so it is in place when
		// startTour loads MainMenu.
		lanroLia_XML.CUSTOMFLAG = true;

		lanroLia_XML.CUSTOMTOURFOLDER = "data_" + tourName;

		Debug.Log("Current Tour ID: " + tourName);
		lanroLia_XML.currentTourID = tourName;

		Debug.Log("DATAFOLDER:" + lanroLia_XML.CUSTOMTOURFOLDER);

        DK_GearVRFade.FadeOut(startTour, "Starting Tour");
	}

	public void startTour()
	{
		// Set just before the scene load; from then on both input receivers' activateButton refuse
		// to open their panels.
		lanroLia_TourDownloadConfigurator.StartedATourOnce = true;
		SceneManager.LoadScene("MainMenu");
	}
}
