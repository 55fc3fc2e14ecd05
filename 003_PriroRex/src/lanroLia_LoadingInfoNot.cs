/*
 * Shows a two-line notification from lanroLia_XML.infoNotesDictionary that trails a fixed anchor
 * point and faces the camera. Five seconds after each reInit it fades out and deactivates itself.
 */
using UnityEngine;
using UnityEngine.UI;

public class lanroLia_LoadingInfoNot : MonoBehaviour {

	public TextMesh[] allTexts;
	public Outline[] allOutlines;
	private bool isFadingOut;
	float time;
	public float smoothingFactor = 8.0f;
	private Transform emptyHelperObject;
	private Transform currentCamera;

	void Start () {
		time = lanroLia_XML.timeForLoadingNotification;

		// The helper is placed at this object's own pose under it, then moved to the original
		// parent, and this object is detached. The helper keeps the designed placement while this
		// object follows it in world space.
		emptyHelperObject = Instantiate (new GameObject ("EmptyHelperObject")).transform;
		emptyHelperObject.parent = transform;
		emptyHelperObject.localPosition = Vector3.zero;
		emptyHelperObject.localRotation = Quaternion.identity;
		emptyHelperObject.parent = transform.parent;

		transform.parent = null;

		currentCamera = FindObjectOfType<lanroLia_CameraManager> ().getCurrentCamera ().transform;

		if (lanroLia_XML.showInfoNote == true) {
		}
	}

    public void reInit (string locID)
    {   
        // locID must be a key in the dictionary. Content "Loading_Please wait" becomes "Loading"
        // and "Please wait"; any parts after a second underscore are dropped.
        if (lanroLia_XML.infoNotesDictionary[locID].content.Contains ("_")) {
            allTexts [0].text = lanroLia_XML.infoNotesDictionary [locID].content.Split ('_') [0];
            allTexts [1].text = lanroLia_XML.infoNotesDictionary [locID].content.Split ('_') [1];
        } else {
            allTexts [0].text = lanroLia_XML.infoNotesDictionary [locID].content;
            allTexts [1].text = string.Empty;
        }
		// A pending or running fade is cancelled first, so each call restarts the five-second
		// countdown at full opacity.
		CancelInvoke ("startFadingOut");
		StopCoroutine ("FadeOut");
		setAlpha (1);
		Invoke ("startFadingOut", 5f);
    }

	void Update () {
		// t is Time.deltaTime × 8, so at 60 frames per second the object covers about 13% of the
		// remaining distance each frame.
		transform.position = Vector3.Slerp (transform.position, emptyHelperObject.position, Time.deltaTime * smoothingFactor);

		transform.LookAt (currentCamera);
	}

	void OnEnable() {
	}

	void OnDisable() {
		StopCoroutine ("FadeOut");
	}

	public void startFadingOut() {
		if (gameObject.activeSelf == true) {
			StopCoroutine ("FadeOut");
			// Started by name so that StopCoroutine("FadeOut") can stop it. At speed 1, alpha
			// falls from 1 to below 0 in about one second.
			StartCoroutine ("FadeOut", 1f);
			isFadingOut = true;
		}
	}

	void setAlpha(float alpha) {
		foreach (var item in allTexts) {
			Color colorTemp = item.color;
			colorTemp.a = alpha;
			item.color = colorTemp;
		}

		foreach (var item in allOutlines) {
			Color colorTemp = item.effectColor;
			colorTemp.a = alpha;
			item.effectColor = colorTemp;
		}
	}

	System.Collections.IEnumerator FadeOut (float fadingSpeed) {
		float count = 1;
		while (count >= 0) {
			count -= Time.deltaTime * fadingSpeed;
			setAlpha (count);
			yield return null;
		}
		isFadingOut = false;
		gameObject.SetActive (false);
	}
}
