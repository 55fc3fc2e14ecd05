/*
 * Shows the progress of the first registered tour download on a ring and a label, but only while
 * the camera pitch is between 27 and 270 degrees. Once that download reports installed, it is
 * dropped from the list and the next one is shown.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class lanroLia_ProgressText : MonoBehaviour {

	public Transform cameraRotation;
	public Image loadingCircle;
	public Image background;
	public Text progress;
	List<lanroLia_TourDownloadObject> allTourDownloadObjects = new List<lanroLia_TourDownloadObject>();
	public bool IsOneOrMoreDownloadRunning
	{
		get{
			return allTourDownloadObjects.Count>0;
		}
	}

	public void addDownloadObject(lanroLia_TourDownloadObject tourObject){
		allTourDownloadObjects.Add (tourObject);
	}

	public void deleteDownloadObject(lanroLia_TourDownloadObject tourObject){
		allTourDownloadObjects.Remove (tourObject);
	}


	void Update () {
		if (allTourDownloadObjects.Count > 0) {
			if ( cameraRotation.localRotation.eulerAngles.x >= 27f && cameraRotation.localRotation.eulerAngles.x <= 270f) {

				if(!allTourDownloadObjects[0].IsInstalled)
				{
					// Values from 100 to 199 show "Inst." and 200 or more show "Valid.";
					// fillAmount takes percent times 0.01, so 50 gives 0.5 and anything from 100
					// up fills the ring.
					int progressPercentage = (int) allTourDownloadObjects [0].progressPercentage;
					if (progressPercentage < 100) {
						progress.text = progressPercentage.ToString ();
					} else {
						if (progressPercentage < 200) {
							progress.text = "Inst.";
						} else {
							progress.text = "Valid.";
						}
					}

					background.enabled = true;
					loadingCircle.fillAmount = allTourDownloadObjects [0].progressPercentage * 0.01f;
				}else{
					hideProgress ();
					allTourDownloadObjects.Remove (allTourDownloadObjects[0]);
				}

			}else{
				hideProgress ();
			}
		} else {
			hideProgress ();
		}
	}

	void hideProgress(){
		// Writes only when something is visible, so repeated calls while hidden change nothing.
		if (loadingCircle.fillAmount != 0 || background.enabled) {
			progress.text = string.Empty;
			background.enabled = false;
			loadingCircle.fillAmount = 0f;
		}
	}
}
