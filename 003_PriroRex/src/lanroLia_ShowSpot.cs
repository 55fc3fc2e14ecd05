/*
 * Spins objectHolder about its up axis, either automatically each frame while automaticRotation is
 * on or while V or N is held. B toggles the automatic mode. A renderer shows the pause texture
 * during automatic rotation and the play texture otherwise.
 */
using UnityEngine;

public class LANROLIA_ShowSpot : MonoBehaviour {

	public GameObject objectHolder;
	/// <summary>
	/// Degrees per second for manual turns; automatic turns use 11, which at 60 fps is about 0.18
	/// degrees per frame.
	/// </summary>
	private float rotationSpeed = 16;
	private float autoRotationSpeed = 11; 
	private bool automaticRotation = true;
	public Texture2D play;
	public Texture2D pause;
	public Renderer btnPlayPause; 
	void Start () {

	}
	
	void Update () {
		if (automaticRotation) {
			autoRotateObjectRight();
		}
		if (Input.GetKeyDown(KeyCode.B)){
			startOrStopRotation();
		}
		if (Input.GetKey (KeyCode.V)) {
			rotateObjectLeft();
			// Holding V or N turns automatic rotation off without refreshing the button texture;
			// only setAutomaticRotation and startOrStopRotation refresh it.
			if(automaticRotation){
				automaticRotation = false;
			}
		}
		if (Input.GetKey (KeyCode.N)) {
			rotateObjectRight();
			if(automaticRotation){
				automaticRotation = false;
			}
		}

	}
	
	public void autoRotateObjectRight () {
		objectHolder.transform.Rotate(Vector3.up, -(Time.deltaTime*autoRotationSpeed));
	}

	public void rotateObjectLeft () {
		objectHolder.transform.Rotate(Vector3.up, Time.deltaTime*rotationSpeed);
	}

	public void rotateObjectRight () {
		objectHolder.transform.Rotate(Vector3.up, -(Time.deltaTime*rotationSpeed));
	}
	
	public void setAutomaticRotation (bool activated) {
		automaticRotation = activated;
		refreshPlayAndPauseButton();
	}
	
	public void startOrStopRotation () {
		if (automaticRotation) {
			automaticRotation = false;
		}else {
			automaticRotation = true;
		}
		refreshPlayAndPauseButton();
	}

	public void refreshPlayAndPauseButton(){
		if (automaticRotation) {
			btnPlayPause.material.mainTexture = pause;
		}else {
			btnPlayPause.material.mainTexture = play;
		}
	}
	
}
