/*
 * Hands rotation of a lanroLia_RotatableR3DModel from free user movement to rotation control while
 * the left mouse button, pressed over this selectable, is held, and hands it back when the button
 * is released.
 */
using UnityEngine;

public class lanroLia_RotatableNoculusRotation : lanroLia_iSelectable {

	public lanroLia_RotatableR3DModel rotObject;

	public override void OnHoverLeave(){

	}

	public override void OnHoverStay(){
		if (Input.GetMouseButtonDown(0)){
				rotObject.userMovement.enableRotation = false;
				rotObject.userMovement.resetRotationValues();
				rotObject.activateRotationControl = true;
				rotObject.SetStartForward();
		}
	}

	// Use this for initialization
	void Start () {
	}

	// Update is called once per frame
	void Update () {
		// Checked every frame rather than only while hovering, so releasing the button anywhere
		// ends rotation control.
		if(Input.GetMouseButtonUp(0)){
			rotObject.activateRotationControl = false;
			rotObject.userMovement.enableRotation = true;
		}
	}
}
