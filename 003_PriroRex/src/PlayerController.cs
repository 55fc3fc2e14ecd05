/*
 * Pushes the Rigidbody along its own forward and right axes from the Vertical and Horizontal
 * inputs on each physics step.
 */
using UnityEngine;

public class PlayerController : MonoBehaviour {

	public float move_speed = 1.0f;

	void FixedUpdate () {

		var moveForward = Input.GetAxis("Vertical");
		var moveRight = Input.GetAxis("Horizontal");

		if( moveForward != 0.0f || moveRight != 0.0f ){
			// Normalizing gives any nonzero input full strength: fixedDeltaTime 0.02 and
			// move_speed 1 give an acceleration of 2000.
			Vector3 force = Vector3.Normalize((transform.right * moveRight) + (transform.forward * moveForward)) * Time.fixedDeltaTime * move_speed * 100000;
			GetComponent<Rigidbody>().AddForce(force, ForceMode.Acceleration);
		}
	}
}
