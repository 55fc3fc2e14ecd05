/*
 * Quits the app when the lower-right corner of the screen is clicked four times within about a
 * second.
 */
using UnityEngine;

public class lanroLia_ExitBy4Click : MonoBehaviour {
	int counter;
	bool allowed;
	float x,y;

	// Use this for initialization
	void Start () {
		
	}

	void disableTry(){
		allowed = false;
	}
	
	// Update is called once per frame
	void Update () {
		if (Input.GetMouseButtonDown(0)) {
			// Normalising to 0..1 makes the corner test (right 30 %, bottom 30 %, since Unity's
			// screen y grows upward) independent of resolution.
			x = Input.mousePosition.x / Screen.width;
			y = Input.mousePosition.y / Screen.height;
			if (x >= 0.7 && y <= 0.3) {
				addValue ();
				Debug.Log ("DownRightClick");
			}
		}
	}

	void addValue(){
		if (!allowed) {
			counter = 0;
			allowed = true;
			Invoke("disableTry",1.0f);
		} else {
		// First click arms a one-second window with counter 0; the clicks after it raise the
		// counter to 1, 2 and 3, and the fourth click in the window quits.
		counter++;
			if (counter > 2) {
				Application.Quit ();
			}
		}
	}
}
