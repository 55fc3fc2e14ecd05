/*
 * Receives collision and trigger callbacks but acts on none of them.
 */
using UnityEngine;

public class LANROLIA_DeactivateLocationText : MonoBehaviour {

	void Start () {
	}
	
	void Update () {
	
	}

	void OnCollisionEnter(Collision collidingObject)
	{
		
	}

	void OnTriggerEnter(Collider collidingObject)
	{
	
	}
}
