using UnityEngine;

/// <summary>
/// This script enables the mirror camera. Without this, there is just a black texture. (see http://forum.unity3d.com/threads/camera-targettexture-does-not-update-anymore.432343/)
/// </summary>
public class lanroLia_MirrorModeFix : MonoBehaviour 
{
    private Camera mirrorCam;

	// Use this for initialization
	void Start () 
    {
        mirrorCam = GetComponent<Camera>();
	}
	
	// Update is called once per frame
	void Update () 
    {
		
	}

    /// <summary>
    /// Forces the camera back on every frame after other scripts run, so the mirror render texture
    /// keeps updating.
    /// </summary>
    void LateUpdate()
    {
        if (!mirrorCam.enabled) { mirrorCam.enabled = true; }
    }
}
