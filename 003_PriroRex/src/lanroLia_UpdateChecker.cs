/*
 * Shows the built-in version string on each text in textuis, then fetches the latest identifier
 * from the tour server. When the server reports a newer one, it appends an update notice and turns
 * the texts red.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class lanroLia_UpdateChecker : MonoBehaviour {

	public Text[] textuis;

	// Use this for initialization
	void Start () {
		string identifier = "1.6.0-1780";
	
Debug.Log ("Virtual Reality Suite by miteTra. Application Version "+identifier);
		lanroLia_Version currentVersion = new lanroLia_Version (identifier);
		foreach (Text textui in textuis) {
			textui.text = "v. "+currentVersion.display +" (#" + currentVersion.build + ")";
		}
		Debug.Log("VERSION: v. "+currentVersion.display +" (#" + currentVersion.build + ")");
		StartCoroutine(DownloadLatestVersion (lanroLia_ShareTour.TOUR_SERVER_HTTP + "/vrsuite/cv.dat"));
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	IEnumerator DownloadLatestVersion(string address)
	{
		
		// Kept equal to the identifier in Start; only this copy is compared with the server's.
		string identifier = "1.6.0-1780";

		// Create a Request object with the address

		BestHTTP.HTTPRequest request = HTTPHelper.GetDefaultHttpRequest(address, BestHTTP.HTTPMethods.Get,null);
		request.Send();
		// Wait while the request finish
		yield return request;
	
		// Check the response
		if (request.Response != null) {
			if( !HTTPHelper.HasError( request ) ) {
				string latestIdentifier = request.Response.DataAsText;
				Debug.Log("Update check received: "+latestIdentifier);
				// A positive result from compareVersionBuildNr marks the server identifier as an
				// update. No response, or an error response, leaves the texts unchanged.
				if (lanroLia_Version.compareVersionBuildNr(identifier, latestIdentifier) > 0) {
					Debug.Log ("VRS Latest: "+latestIdentifier);
					foreach (Text textui in textuis) {
						
						textui.text += " UPDATE AVAILABLE: "+latestIdentifier;
						textui.color = new Color (0.8f,0,0);
					}
				}
			}else {
				
				Debug.Log("Update check failed: "+request.Response.DataAsText);
			}
		}
	}

}
