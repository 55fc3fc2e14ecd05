/*
 * Ends a CameraPathAnimator run on this object. It stops the animator and detaches the animated
 * transform, then hands control back to that transform's CharacterController with gravity off in
 * lanroLia_UserMovement.
 */
using UnityEngine;

public class lanroLia_Path : MonoBehaviour {

	public Vector3 firstOrientation;
	public Vector3 lastOrientation;
	private lanroLia_TourManager tourManager;
	private bool onlyOnce = true;
	void Start () {
		tourManager = FindObjectOfType<lanroLia_TourManager>();
	}
	
	void Update () {
	
	}

	public void onlyOnceTemporaryFix () {
		onlyOnce = true;
	}

	public  void OnAnimationIsOver () {
		CameraPathAnimator cameraPathAnimator = GetComponent<CameraPathAnimator>();
		// Read before the animator's object is set to null, so the transform is still reachable
		// afterwards.
		Transform animationCameraTransform = cameraPathAnimator.animationObject;
		cameraPathAnimator.Stop();
		cameraPathAnimator.setAnimationObject(null);
		// Assumes any object with a CharacterController also has lanroLia_UserMovement.
		if(animationCameraTransform.GetComponent<CharacterController>() != null){
			animationCameraTransform.GetComponent<CharacterController>().enabled = true; 
			animationCameraTransform.GetComponent<lanroLia_UserMovement>().enableGravity = false;
		}
	}

}
