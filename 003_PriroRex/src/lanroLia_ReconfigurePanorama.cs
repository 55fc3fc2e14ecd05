using UnityEngine;

/// <summary>
/// Only holds serialized references; Start and Update do nothing.
/// </summary>
public class lanroLia_ReconfigurePanorama : MonoBehaviour {
	
	public string SetFolderName = "pics";
	public string startWith = "1_1";
	public GameObject VideoDome;
	public GameObject VideoDomeS = null;
	public bool dontLoadHotspots = false;
	public AVProWindowsMediaMovie movieManager;

	lanroLia_PanoramaApplier pm;
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
	}
}
