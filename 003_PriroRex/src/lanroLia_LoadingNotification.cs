/*
 * Shows a loading notification in front of the center camera by fading the alpha of a set of
 * renderers in or out in coroutines. Start parents it to the camera, starts a fade-out and hides
 * the notification object. activateLoadingNotification stops both fades before starting one, so
 * two fades never write the alpha at once.
 */
using UnityEngine;
using System.Collections;

public class lanroLia_LoadingNotification : MonoBehaviour {

	private lanroLia_CameraManager cameraManager;
	public Renderer[] loadingNotificationRenderers;
	public GameObject notification;
	bool animateTheNot = false;

	// Use this for initialization
	void Start () {
		cameraManager = FindObjectOfType<lanroLia_CameraManager> ();
		setLoadingNotoOnTheRightPosition ();
		activateLoadingNotification (false);
		notification.SetActive (false);
	}

	/// <summary>
	/// The argument of 1 is a fade rate, not a duration: alpha moves by Time.deltaTime times the
	/// rate each frame, so 1 takes about one second and 2 about half a second.
	/// </summary>
	public void activateLoadingNotification(bool activate){
		if (activate) {
			StopCoroutine ("FadeOut");
			StopCoroutine ("FadeIn");
			StartCoroutine ("FadeIn", 1F);	
		} else {
			StopCoroutine ("FadeOut");
			StopCoroutine ("FadeIn");
			StartCoroutine ("FadeOut", 1F);		
		}
	}

	// Update is called once per frame
	void Update () {

	}

	private void setLoadingNotoOnTheRightPosition(){
	
		transform.parent = cameraManager.CenterCamera.transform;
		// The notification follows the camera 6.5 units ahead of it.
		transform.localPosition = new Vector3 (0, 0, 6.5F);
	}


	IEnumerator FadeOut(float time){
		float t = 1F;

		while(t>0f)
		{
			t -= Time.deltaTime * time;
			foreach (Renderer r in loadingNotificationRenderers) {
				Color c = r.material.color;
				c.a = t;   
				r.material.color = c;
			}

			yield return null;
		}
		animateTheNot = false;
		notification.SetActive (false);
	}

	IEnumerator FadeIn(float time){
		animateTheNot = true;
		notification.SetActive (true);
		float t = 0F;

		while(t<1f)
		{
			t += Time.deltaTime * time;
			foreach (Renderer r in loadingNotificationRenderers) {
				Color c = r.material.color;
				c.a = t;   
				r.material.color = c;
			}
			yield return null;
		}
	}
}
