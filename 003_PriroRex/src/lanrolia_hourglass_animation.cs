/*
 * Rotates a UI hourglass image through one eased full turn per cycle, with a 1.5 s pause before
 * each turn, while the object is enabled. Enabling starts the coroutine and disabling stops it,
 * and the stored handle keeps a second one from starting.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class lanroLia_Hourglass_Animation : MonoBehaviour {
	public Image hourglassImage;
	Coroutine animationRoutine;
	Vector3 initRotation = Vector3.zero;

	// Use this for initialization
	void Start () {
		initRotation = hourglassImage.transform.rotation.eulerAngles;
	}


	void OnEnable(){
		StartAnimation ();
	}

	void OnDisable(){
		StopAnimation ();
	}

	public void StartAnimation(){
		if (animationRoutine == null) {
			animationRoutine = StartCoroutine (hourGlassAnimation ());
		}
	}

	public void StopAnimation(){
		if (animationRoutine != null) {
			StopCoroutine (animationRoutine);
			// Clearing the handle lets the next OnEnable start a fresh coroutine.
			animationRoutine = null;
		}
	}

	IEnumerator hourGlassAnimation(){
		hourglassImage.transform.rotation = Quaternion.Euler (initRotation);
		while (true) {
			yield return new WaitForSeconds (1.5f);
			float i = 0.0f;
			// i grows by elapsed seconds, so each turn takes about one second; SmoothStep maps it
			// to 0..360 degrees, starting and ending slowly.
			while (i < 1.0f) {
				hourglassImage.transform.rotation = Quaternion.Euler (initRotation.x, initRotation.y, initRotation.z - Mathf.SmoothStep (0.0f, 360.0f, i));
				yield return new WaitForEndOfFrame ();
				i += Time.deltaTime;
			}
		}
	}
}
