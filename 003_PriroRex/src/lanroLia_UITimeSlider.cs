/*
 * Shows the playback position as a 0–1 slider value plus an m:ss label, measured against a
 * duration in seconds.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Video;




public class lanroLia_UITimeSlider : MonoBehaviour {

	public Slider slider;
	public Text progresstext;
	public float currentProgess;
	private float duration = 180; // seconds
	public lanroLia_SlideshowManager slideShowManager;

	public float Duration {
		get {
			return duration;
		}
		set {
			this.duration = value;
			// Changing the duration resets the display to 0:00.
			changeTimeValue(0f);
		}
	}


	void Start () {
		
	}
	void Update () {
	
	}

	public void changeTimeValue (float seconds) {
		
		if (duration > 0) {
			// With duration 180 and 75 seconds, factor 0.4167 gives time 75 and the label "1:15".
			// Values past the duration clamp to 1, and a duration of zero or less only logs.
			float factor = seconds / duration;
			changeProgressWithFactor (Mathf.Clamp01(factor));
		} else {
			Debug.Log("Duration is less or zero "+duration);	
		}
	}

	public void changeProgressWithFactor (float factor) {
		float time = factor * duration;



		int minutes = (int)(time / 60f);
		int seconds = (int)(time % 60f);
		Debug.Log ("Time Is: " + time + " Duration is: " + duration);
			
		progresstext.text = String.Format("{0,1:0}:{1,2:00}",minutes,seconds) ; // display the current time 
		slider.value = factor;
	}

	public void OnSliderValueChanged () {

	}
}
