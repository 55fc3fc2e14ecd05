/*
 * Shows a branding mesh and its text at half alpha, then fades both out and deactivates the object
 * after lanroLia_RegistrationProcess.brandingTime. For realtime locations both renderers are
 * hidden instead. Re-enabling the object or calling manuallyStartFadingOutAfterTime restarts the
 * wait, since CancelInvoke drops any pending fade start.
 */
using System.Collections;
using UnityEngine;

public class lanroLia_Branding : MonoBehaviour {

	public Renderer textRenderer;
	private lanroLia_SceneManager sceneManager;

	/// <summary>
	/// Relies on Awake having set sceneManager; Unity runs Awake before the first OnEnable on the
	/// same object.
	/// </summary>
	void OnEnable () {
		if (sceneManager.getCurrentLocationType() == LocationType.realtime) {
			GetComponent<Renderer>().enabled = false;
			textRenderer.enabled =false;
		}else {
			GetComponent<Renderer>().enabled = true;
			textRenderer.enabled =true;
			setAlpha (0.5f);
			CancelInvoke("startFadingOut");
			Invoke ("startFadingOut", lanroLia_RegistrationProcess.brandingTime);
		}
	}

	public void manuallyStartFadingOutAfterTime () {
		setAlpha (0.5f);
		CancelInvoke("startFadingOut");
		Invoke ("startFadingOut", lanroLia_RegistrationProcess.brandingTime);
	}
	
	void OnDisable () {
		StopCoroutine("FadeOut");
	}

	void startFadingOut () {
		if (gameObject.activeSelf) {
			StopCoroutine("FadeOut");
			StartCoroutine("FadeOut", 1f);
		}
	}
	void Awake () {
		sceneManager = FindObjectOfType<lanroLia_SceneManager>();
	}

	void setAlpha (float alpha){
		                  
		var newColor = textRenderer.material.color;
		newColor.a = alpha;
		textRenderer.material.color = newColor;
		
		newColor = GetComponent<Renderer>().material.color;
		newColor.a = alpha;
		GetComponent<Renderer>().material.color = newColor;
	}
	
	/// <summary>
	/// Alpha falls from 0.5 by fadingSpeed per second, so at speed 1 the fade takes about half a
	/// second before the object turns itself off.
	/// </summary>
	IEnumerator FadeOut(float fadingSpeed) {
		float index = 0.5f;
		
		while(index >= 0){
			
			index -= Time.deltaTime * fadingSpeed;
			
			var newColor = textRenderer.material.color;
			newColor.a = index;
			textRenderer.material.color = newColor;
			
			newColor = GetComponent<Renderer>().material.color;
			newColor.a = index;
			GetComponent<Renderer>().material.color = newColor;
			
			yield return null;
		}
		gameObject.SetActive(false);
	}
}
