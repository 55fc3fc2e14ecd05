using UnityEngine;
using System.Collections.Generic;

public class lanroLia_WebcamMenu : MonoBehaviour {

	// To prevent endless toggling
	private bool blockAxis;

	// Used for enabling and disabling
	public List<GameObject> webcamPlanes;

	// State of visibility
	private bool isEnabled;

	// For First init
	private bool disableOnStart = true;

	/// <summary>
	/// Replaces any inspector list with the child LANROLIA_Webcam objects, then hides them because
	/// disableOnStart is true.
	/// </summary>
	void Start(){
		this.webcamPlanes = new List<GameObject>();
		LANROLIA_Webcam[] aPSH = this.GetComponentsInChildren <LANROLIA_Webcam>();
		foreach(LANROLIA_Webcam pshs in aPSH){
			this.webcamPlanes.Add(pshs.gameObject);
		}
		this.Trigger(!this.disableOnStart);


	}

	/// <summary>
	/// A push past 0.5 in either direction toggles once. The axis must return within 0.3 of centre
	/// before the next toggle.
	/// </summary>
	void Update () {
		if (Input.GetAxis ("DigiHorz") > 0.5f && !blockAxis) {
			this.Trigger(!isEnabled);
			this.blockAxis = true;
		} else if(Input.GetAxis ("DigiHorz") < -0.5f && !blockAxis) {
			this.Trigger(!isEnabled);
			this.blockAxis = true;
		} else if (Mathf.Abs(Input.GetAxis ("DigiHorz")) < 0.3f) {
			this.blockAxis = false;
		}
	}

	public void Trigger(bool enable){

		foreach(GameObject obj in this.webcamPlanes){
			if(obj != null) {
				obj.SetActive(enable);
			}
		}
		isEnabled = enable;
	}
}
