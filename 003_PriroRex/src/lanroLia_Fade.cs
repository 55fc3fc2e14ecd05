/*
 * Drives a full-screen fade pane parented to the centre camera by animating its material alpha in
 * a coroutine. FadeOut raises alpha toward a target to cover the view and can then run a callback;
 * FadeIn lowers alpha to zero and hides the renderer. Each public entry stops running coroutines
 * first, so a new fade replaces any fade in progress. Awake starts fully covered and clears the
 * view when StartFade is set.
 */
using UnityEngine;
using System;
using System.Collections;

public class lanroLia_Fade : MonoBehaviour {
	public GameObject fadeObject;
	private Mesh mesh;
	private Renderer mr;
	private Action methodAfterFadeOut;

	public Transform fadeCamera;
	public bool StartFade = true;
	public lanroLia_LoadingNotification loadingNotification;

	void Awake(){
		// Requires a lanroLia_CameraManager in the scene; the pane is moved under its centre
		// camera so it follows the view.
		fadeCamera = GameObject.FindObjectOfType<lanroLia_CameraManager>().CenterCamera.transform;
		fadeObject.name = "FadePane";
		fadeObject.transform.parent = fadeCamera;
		fadeObject.transform.localPosition = Vector3.zero;//after the change of parent need to set again local pos, because unity sets the same position as the case object
		lanroLia_SetSortingLayer sortingLayer = fadeObject.AddComponent<lanroLia_SetSortingLayer>();
		sortingLayer.layerName = "Fade";
		fadeObject.transform.localRotation = Quaternion.Euler(0,0,0);
		mr = fadeObject.GetComponent<Renderer> ();
		if (StartFade) { 
			setAlphaOfFadeBox (1);
			StopAllCoroutines ();
			StartCoroutine (Fade(false, 0.0f, 2.0f, false,null));
		}
	}


	/// <summary>
	/// thisIsAFadeIn true raises alpha up to alpha (the covering direction used by FadeOut); false
	/// lowers it to 0 and disables the renderer. fadeTime is a rate per second, not a duration:
	/// with 2.0 a fully covered pane clears in about 0.5 s.
	/// </summary>
	public System.Collections.IEnumerator Fade(bool thisIsAFadeIn, float alpha = 0.0f, float fadeTime = 2.0f, bool withLoadingNotification = false, System.Action methodAfterFadeOut = null, bool fadeInstant = false){
		// Called with the flag on every fade, including false.
		loadingNotification.activateLoadingNotification(withLoadingNotification);
		Debug.Log("Fade: " + thisIsAFadeIn + " instant: " + fadeInstant);


		if (!fadeInstant) {
			float index = mr.material.color.a;

			if (thisIsAFadeIn) {
				mr.enabled = true;
			}
			// The loop ends one step past the target, so the exact end value is set after it.
			while (thisIsAFadeIn && index <= alpha || (!thisIsAFadeIn && index >= 0)) {
				index += Time.deltaTime * fadeTime * (thisIsAFadeIn ? 1 : -1);
				setAlphaOfFadeBox (index);
				yield return null;
			}
			if (!thisIsAFadeIn) {
				setAlphaOfFadeBox (0);
				mr.enabled = false;
			} else {
				setAlphaOfFadeBox (alpha);
			}
		} else {
			// An instant fade always clears the pane, whichever direction was asked for.
			mr.enabled = false;
			setAlphaOfFadeBox(0);
		}
		if (thisIsAFadeIn && methodAfterFadeOut != null) {
			methodAfterFadeOut();
		}
	}

	public void FadeIn(bool fadeInstant = false){
		StopAllCoroutines ();
		StartCoroutine (Fade(false, 0.0f, 2.0f, false,null, fadeInstant));
	}

	public void FadeOut(){
		FadeOut(null, 1.0f, false);
	}

	public void FadeOut(System.Action methodAfterFadeOut, float alpha, bool withLoadingNotification){
		StopAllCoroutines ();
		StartCoroutine (Fade(true, alpha, 2.0f, withLoadingNotification, methodAfterFadeOut));
	}

	private void setAlphaOfFadeBox(float index){
		Color colour = mr.material.color;
		colour.a = index;
		mr.material.color = colour;

	}
}
