/*
 * Provides UI actions for scene events (a close prompt, the Oculus quit confirmation, a scene
 * reload) and static helpers for reading the clipboard and for tour names.
 */
using UnityEngine.SceneManagement;
using UnityEngine;
using System.Text.RegularExpressions;

public class lanroLia_HelperMethods : MonoBehaviour {
	public UnityEngine.Events.UnityEvent[]allButtonUnityEventsCloseWindow;

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}

	public void showCloseMenu() {
		Debug.Log("lanroLia_HelperMethods :: showCloseMenu");
		lanroLia_Notification.Request("Do you want to close the Presentation?", new string[] { "Open Oculus Home" }, allButtonUnityEventsCloseWindow);
	}

	public void showConfirmQuit() {
		Debug.Log("lanroLia_HelperMethods :: showConfirmQuit");
                OVRPlugin.ShowUI(OVRPlugin.PlatformUI.ConfirmQuit);
	}

	public void restart() {
		Debug.Log("lanroLia_HelperMethods :: restart App");
		Debug.LogError("lanroLia_HelperMethods :: Restart not implemented for this platform");
		// Reloads the scene at build index 0 rather than restarting the process.
		SceneManager.LoadScene(0);
	}

	public static string Clipboard {
		get { return GUIUtility.systemCopyBuffer; }
	}

	public static string GetTourNameFromDataFolder(string dataFolder) {
		// Removes every occurrence, not just a prefix: "data_a_data_b" becomes "a_b".
		return dataFolder.Replace("data_", string.Empty);
	}

	public static bool IsValidTourName(string tourname) {
		// Allows only ASCII letters, digits, underscore and space, at least one character: "My
		// Tour_2" passes, "tour-1" and "" fail.
		var regex = new Regex("^([a-zA-Z_ 0-9]+)$");
		return regex.IsMatch(tourname);
	}
}
