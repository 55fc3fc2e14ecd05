/*
 * Lets the user leave spectator mode with Ctrl+W, or with a double click while the child button is
 * shown. Leaving clears the spectator flag, hides the button, disconnects the network, resets the
 * mono camera's rotation and loads the MainMenu scene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class lanroLia_DisableWebMirror : MonoBehaviour {
	public GameObject childButton;
	public Transform cameraMono;

	// Use this for initialization
	void Start () {
	}

	// Update is called once per frame
	void Update () {
	// && binds tighter than ||, so this reads as left or right Control held while W goes down this
	// frame.
	if(Input.GetKey(KeyCode.LeftControl) && Input.GetKeyDown(KeyCode.W) || Input.GetKey(KeyCode.RightControl) && Input.GetKeyDown(KeyCode.W)){
			if (lanroLia_XML.spectatorMode) {
				disableSpectatorMode();
			}
		}
		if (childButton.activeSelf && Input.GetMouseDoubleDown(0)) {
			Debug.Log("Disable spectator mode");
			if (lanroLia_XML.spectatorMode) {
				disableSpectatorMode();
			}
		}
	}

	public GameObject getChildButton() {
		return childButton;
	}

	public void disableSpectatorMode() {
			Debug.Log("Should disable Mirror Mode");
			lanroLia_XML.spectatorMode = false;
			childButton.SetActive(false);
			Network.Disconnect();
			cameraMono.localRotation = Quaternion.identity;
			SceneManager.LoadScene("MainMenu");
	}
}
