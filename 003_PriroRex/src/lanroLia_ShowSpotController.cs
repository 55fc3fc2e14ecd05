/*
 * On each Command, turns the linked LANROLIA_ShowSpot one frame's step left or right, then
 * switches its automatic rotation off and updates its button.
 */
using UnityEngine;

public class LANROLIA_ShowSpotController: lanroLia_Execute {

	public enum rotateDirection{
		left, right 
	}
	public rotateDirection rotation = rotateDirection.left;
	public LANROLIA_ShowSpot showSpot;
	
	void Start () {
	}
	
	void Update () {
	
	}

	public override void Command(){
		if(rotation == rotateDirection.left){
			showSpot.setAutomaticRotation(false);
			showSpot.rotateObjectLeft();
		}
		if(rotation == rotateDirection.right){
			showSpot.setAutomaticRotation(false);
			showSpot.rotateObjectRight();
		}
	
	}
}
