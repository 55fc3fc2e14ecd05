/*
 * Each frame, logs when the TriggerSubmit axis reports going down or up; Start does nothing.
 */
using UnityEngine;

public class ViveInputTester : MonoBehaviour
{

	void Start ()
	{
	
	}

	void Update ()
	{
		if (Input.GetAxisDown ("TriggerSubmit")) {
			Debug.Log ("VR Trigger down.");
		}

		if (Input.GetAxisUp ("TriggerSubmit")) {
			Debug.Log ("VR Trigger up.");
		}
	}
}
