/*
 * Decides whether a tour should start without user choice and, if so, prepares its data folder and
 * loads the main menu scene. Start only warns, and only in one named scene, when the configured
 * automatic tour is missing. CheckForAutomaticTourStart gives a pending sync tour from
 * lanroLia_StartParameters precedence over the XML-configured tour, and returns whether a start
 * was triggered. AutoStartTour sets the shared lanroLia_XML tour fields before fading out with
 * startTour as the callback.
 */
using System.Diagnostics;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System;
using TMPro;
using UnityEngine.EventSystems;

public class lanroLia_AutomaticTourStarter : MonoBehaviour
{
     /// <summary>
     /// Must be assigned before Start runs, because Start uses it directly;
     /// CheckForAutomaticTourStart handles it being null.
     /// </summary>
     public lanroLia_LauncherXML launcherXML;

    // Use this for initialization
    void Start()
    {
        string targetTour = launcherXML.GetAutomaticTourName();

        // The missing-tour dialog is shown only in this scene; other scenes skip the check.
        if (SceneManager.GetActiveScene().name == "AdvDataDownloaderGearVR")
        {
            // An empty name means no automatic tour is configured, so there is nothing to warn
            // about.
            if (targetTour != string.Empty && launcherXML.autoStartTourExists == false)
            {
                Debug.Log("Automatic Tour is defined as \"" + targetTour + "\" but does not exist." );
                // The only button is "Ok", and the callback just logs when the left button is
                // pressed.
                lanroLia_UniversalUserRequest.Instance.Request(UpdateRequestResponse, "Autostart a Presentation"
                    , "The Presentation  \"" + targetTour + "\"  is set to start automatically, but this Presentation is not available.", null, "Ok", null);
            }
      
        }

    }

    public bool CheckForAutomaticTourStart()
    {
		Debug.Log ("lanroLia_AutomaticTourStarter:: CheckForAutomaticTourStart");

		// A sync tour handed over through start parameters wins over the XML setting. It is
		// cleared after use, so a later call falls through to the XML check.
		if (lanroLia_StartParameters.syncMediaTour!=string.Empty) 
		{
			Debug.Log ("syncMediaTour = " + lanroLia_StartParameters.syncMediaTour);
			AutoStartTour (lanroLia_StartParameters.syncMediaTour);
			lanroLia_StartParameters.syncMediaTour = string.Empty; // reset sync media tour parameter.
			return true;

		} 
		else if (launcherXML != null) 
		{
			string autoTourName = launcherXML.GetAutomaticTourName ();
			// Both a non-empty name and autoStartTourExists are required; an empty name reaches
			// the else branch and logs empty quotes.
			if (autoTourName != string.Empty && launcherXML.autoStartTourExists) {
				AutoStartTour (autoTourName);
				return true;
			} else {
				Debug.Log ("lanroLia_AutomaticTourStarter:: autoTourName \"" + autoTourName + "\" doesn't exists -> no automatic start tour");
			}
		} else {
			Debug.Log ("lanroLia_AutomaticTourStarter:: launcherXML doesn't exists -> no automatic start tour");
		
		}

		return false;
    }


    private void AutoStartTour(string tourName)
    {

		Debug.Log ("lanroLia_AutomaticTourStarter:: xml AutoStartTour: " + tourName);

        // Example: DataFilePath "/d" and tour "demo" give "/d/data_demo/media.xml" here and
        // "/d/data_demo/Input" below.
        string localPath = lanroLia_SceneManager.DataFilePath+"/data_"+tourName+ "/media.xml";

		string inputPath = lanroLia_SceneManager.DataFilePath +"/data_" + tourName + "/Input";
		// The Input folder is created first so the GetFiles call below always has a directory to
		// read.
		if (!Directory.Exists (inputPath)) 
		{
			Directory.CreateDirectory (inputPath);
		}

		// The tour stops only when there is neither a media.xml nor any file in Input. The folder
		// is then opened with backslash separators so media can be added, and startTour is never
		// reached.
		if(!System.IO.File.Exists(localPath) && Directory.GetFiles (inputPath).Length == 0)
		{
			DK_GearVRFade.FadeOut(null, "Input folder is empty. Please provide tour media.", false);
			Debug.Log ("inputPath: " + inputPath.Replace("/","\\"));
			Process.Start("explorer.exe", "/open," + inputPath.Replace("/","\\"));
			return;
		}

		Debug.Log ("START  TOUR");
        // These static fields are set before the fade so they already hold the chosen tour when
        // startTour loads MainMenu.
        lanroLia_XML.CUSTOMFLAG = true;
        lanroLia_XML.CUSTOMTOURFOLDER = "data_" +tourName;
        Debug.Log("Current Tour ID: " + tourName);
        lanroLia_XML.currentTourID = tourName;
        Debug.Log("DATAFOLDER:" + lanroLia_XML.CUSTOMTOURFOLDER);

        DK_GearVRFade.FadeOut(startTour, "Starting Tour", false);

    }

    private void UpdateRequestResponse( lanroLia_UniversalUserRequest.RequestButton button)
    {

        if (button == lanroLia_UniversalUserRequest.RequestButton.left)
        {
            UnityEngine.Debug.Log("Okay was pressed.");
        }

    }

    public void startTour()
    {
        // Runs as the fade-out callback; it flags that a tour was started, then loads the scene by
        // name.
        lanroLia_TourDownloadConfigurator.StartedATourOnce = true;
        SceneManager.LoadScene("MainMenu");
    }

}
