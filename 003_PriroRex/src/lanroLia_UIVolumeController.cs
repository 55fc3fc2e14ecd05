using UnityEngine;

public class lanroLia_UIVolumeController : MonoBehaviour {

	public Transform soundIcon;
	public float maxPosition = 125;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	/// <summary>
	/// Moves the icon along local x: volume 0.5 with the default 125 gives x = 62.5.
	/// </summary>
	public void setVolume(float volume) {
		float voluminity;
		voluminity = volume * maxPosition;
		soundIcon.localPosition = new Vector3 (voluminity, 0, 0);
	}
}
