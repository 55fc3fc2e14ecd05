/*
 * Lets the user copy a tour's data folder under a new name. activateButton runs only when no
 * download is active and no tour has been started. It fills the input panel with a suggested name
 * and fades it in. The input manager then passes the entered text to
 * receiveChangedInputContentAndCheckIfValid. That method validates the name, copies the whole
 * data_ folder tree, shows a confirmation and refreshes the download menu.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System.IO;

public class lanroLia_DuplicateTourReceiver : lanroLia_iInputPanelActivator
{
	public lanroLia_TourDownloadObject tourDownloadObject;
	public lanroLia_InputManager inputManager;
	public lanroLia_PanelControl panelControlOfInputPanel;

    private string headline = "";
    private string subheadline = "";

    public lanroLia_TourDownloadConfigurator tourDownloadConfigurator;
	public lanroLia_TourDownloadMenu tourDownloadMenu;

	void Awake ()
	{
		// Each collaborator is looked up by type in the scene. The panel control is read from the
		// input panel customizer's own GameObject, so it is set only when a customizer is found.
		inputManager = Object.FindObjectOfType<lanroLia_InputManager> ();
		var inputPanelCustomizer = GameObject.FindObjectOfType<lanroLia_InputPanelCustomizer> ();
		if (inputPanelCustomizer != null) {
			panelControlOfInputPanel = inputPanelCustomizer.gameObject.GetComponent<lanroLia_PanelControl> ();
		}
		tourDownloadConfigurator = GameObject.FindObjectOfType<lanroLia_TourDownloadConfigurator> ();

        tourDownloadMenu = GameObject.FindObjectOfType<lanroLia_TourDownloadMenu>();
    }

    // Use this for initialization
    void Start ()
	{
		
	}
	
	// Update is called once per frame
	void Update ()
	{
		
	}

	/// <summary>
	/// the concrete input panel class calls this activation when the panel is activated
	/// usually when someone pulls the trigger
	/// </summary>
	public override void activateButton ()
	{
		Debug.Log ("DuplicateTourReceiver: activateButton for " + this.tourDownloadObject.tourID);

		// This is a static flag on the menu class. While it is set, the input panel is not opened
		// and the error text is shown instead.
		if (lanroLia_TourDownloadMenu.isDownloading) {
			tourDownloadConfigurator.ErrorText.enabled = true;
			tourDownloadConfigurator.ErrorText.text = "This is not possible while a download is running.";
			return;
		}

		// startTour sets this static flag. Once it is set, duplicating is refused until the
		// application restarts.
		if (!lanroLia_TourDownloadConfigurator.StartedATourOnce) {
			string[] headlines = {"Please enter a name for the duplicate:"}; 
            // The counter is fixed at 2. For a tourID of "demo" the suggested name is "demo_2",
            // and nothing checks whether that name is already taken.
            int counter = 2;
            string default_prefix = tourDownloadObject.tourID + "_" + counter;
            string[] default_content = {default_prefix};

            // This receiver is passed as the target, so the input manager later calls
            // receiveChangedInputContentAndCheckIfValid with the single entered value.
            inputManager.init(headlines, default_content, this, lanroLia_InputManager.typeOfContent.normal, "Tour name contains invalid characters.");

            panelControlOfInputPanel.fadeIn ();
		}
		else {
			tourDownloadConfigurator.ErrorText.enabled = true;
			tourDownloadConfigurator.ErrorText.text = "A restart is required before switching to a different customer.";
		}
	}

	/// <summary>
	/// the concrete input panel class calls this activation when the user finishes with his input
	/// </summary>
	/// <returns><c>true</c>, if changed input content and check if valid was received, <c>false</c> otherwise.</returns>
	/// <param name="index">Index.</param>
	/// <param name="content">Content.</param>
	public override bool receiveChangedInputContentAndCheckIfValid (int index, string content)
	{
        Debug.Log("-----------------------------");
        Debug.Log("DuplicateTourReceiver: receiveChangedInputContentAndCheckIfValid");

        var new_name = content;

        if (!lanroLia_HelperMethods.IsValidTourName(new_name))
        {
            Debug.LogError("Invalid TourName: " + new_name);
            return false;
        }

        var originalID = tourDownloadObject.tourID;
        // Tours live in "data_" + ID folders under DataFilePath. For example, "demo_2" maps to
        // DataFilePath + "/data_demo_2".
        var originalPath = lanroLia_SceneManager.DataFilePath + "/data_" + tourDownloadObject.tourID;        
        var newPath = lanroLia_SceneManager.DataFilePath + "/data_" + new_name;

        Debug.Log("originalPath: " + originalPath);
        Debug.Log("clonePath: " + newPath);

        
        // The copy runs only when the target folder is absent and the name has no invalid
        // file-name characters.
        if (!Directory.Exists(newPath) && new_name.IndexOfAny(Path.GetInvalidFileNameChars()) == -1)
        {
            Debug.Log ("Folder valid: " + new_name);
            Debug.Log ("Create Folder: " + new_name);

            DirectoryInfo di = Directory.CreateDirectory (newPath);
            DirectoryCopy(originalPath, newPath, true);



            // The dialog offers only a center "Ok" button, and its response goes to
            // UpdateRequestResponse.
            lanroLia_UniversalUserRequest.Instance.Request(UpdateRequestResponse, "Tour clone created", 
                " The tour clone of \"" + tourDownloadObject.tourID + "\" was created and saved under the name " +
                " \"" + new_name + "\"", null, "Ok", null);


            tourDownloadMenu.RefreshMenu();
            Debug.Log("-----------------------------");
        }
        else if (Directory.Exists(new_name))
        {
            Debug.Log ("The folder \"" + new_name + "\" already exists!");
        }
        else if (tourDownloadObject.tourID == new_name)
        {
            Debug.Log("Folder INVALID: " + new_name);
            tourDownloadConfigurator.ErrorText.enabled = true;
            tourDownloadConfigurator.ErrorText.text = "A Tour with name \"" + new_name + "\" already exists!";
        }        
        else
        {
            // Every other rejection lands here, including a different name whose data_ folder
            // already exists.
            Debug.Log ("Folder INVALID: " + new_name);
            tourDownloadConfigurator.ErrorText.enabled = true;
            tourDownloadConfigurator.ErrorText.text = "The folder name \"" + new_name + "\" is not valid!";
        }


        // The method returns true for any name that passed IsValidTourName, even when no copy was
        // made. Those cases are reported only through the error text.
        return true;
	}

    /// <summary>
    /// Only the center button is offered by the request above, and pressing it just logs.
    /// </summary>
    private void UpdateRequestResponse(lanroLia_UniversalUserRequest.RequestButton button)
    {
        switch (button)
        {
            case lanroLia_UniversalUserRequest.RequestButton.left:
                break;
            case lanroLia_UniversalUserRequest.RequestButton.center:
                Debug.Log("Return to launcher");
                break;
            case lanroLia_UniversalUserRequest.RequestButton.right:
                break;
        }
    }

	public override void activateButton (string content)
	{

	}

	public override void inFadeOutCase ()
	{
	}

	void StartTour (string tourName)
	{
		Debug.Log ("START  TOUR");

		lanroLia_XML.CUSTOMFLAG = true;
		lanroLia_XML.CUSTOMTOURFOLDER = "data_" + tourName;
		Debug.Log ("Current Tour ID: " + tourName);
		lanroLia_XML.currentTourID = tourName;

		Debug.Log ("DATAFOLDER:" + lanroLia_XML.CUSTOMTOURFOLDER);

		DK_GearVRFade.FadeOut (startTour, "Starting Tour", false);

	}

	/// <summary>
	/// Setting this flag makes later activateButton calls refuse with the restart message.
	/// </summary>
	public void startTour ()
	{
		lanroLia_TourDownloadConfigurator.StartedATourOnce = true;
		UnityEngine.SceneManagement.SceneManager.LoadScene ("MainMenu");
	}
		
	/// <summary>
	/// Copies the files of each level first, then recurses into subfolders, creating each
	/// destination folder when it is missing. A missing source throws DirectoryNotFoundException.
	/// Because CopyTo is called with overwrite false, an existing destination file makes it throw.
	/// </summary>
	private static void DirectoryCopy (string sourceDirName, string destDirName, bool copySubDirs)
	{
		// Get the subdirectories for the specified directory.
		DirectoryInfo dir = new DirectoryInfo (sourceDirName);

		if (!dir.Exists) {
			throw new DirectoryNotFoundException (
				"Source directory does not exist or could not be found: "
				+ sourceDirName);
		}

		DirectoryInfo[] dirs = dir.GetDirectories ();
		// If the destination directory doesn't exist, create it. 
		if (!Directory.Exists (destDirName)) {
			Directory.CreateDirectory (destDirName);
		}

		// Get the files in the directory and copy them to the new location.
		FileInfo[] files = dir.GetFiles ();
		foreach (FileInfo file in files) {
			string temppath = Path.Combine (destDirName, file.Name);
			file.CopyTo (temppath, false);
		}

		// If copying subdirectories, copy them and their contents to new location. 
		if (copySubDirs) {
			foreach (DirectoryInfo subdir in dirs) {
				string temppath = Path.Combine (destDirName, subdir.Name);
				// Passing copySubDirs on keeps the copy recursive all the way down the tree.
				DirectoryCopy (subdir.FullName, temppath, copySubDirs);
			}
		}
	}
}
