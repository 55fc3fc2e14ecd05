/*
 * Component that, on wake, caps the frame rate at 60 and reads the native texture ID of its
 * renderer's main texture. It logs each step and mirrors it to debugText when ShowDebugInfo is on.
 * It also reports application pause changes, and StartTestSequence waits half a second before
 * loading a file and calling Play.
 */
using UnityEngine;
using System.Collections;
using System.Runtime.InteropServices;

public class GearVRMoviePlayer : MonoBehaviour
{
	public string movieRootLocation;
	private int nativeTextureID = 0;					// ID for the native movie surface texture

	public TextMesh debugText;
	public bool ShowDebugInfo = false;

	// Called once at startup to get the ID for the movie texture.
	void Awake()
	{
			Debug.Log("Awake");
		// debugText is only touched when ShowDebugInfo is set, so it may stay unassigned
		// otherwise.
		if(ShowDebugInfo)
		{
			debugText.text = "Awake";
		}
		Application.targetFrameRate = 60;

		// Without a material or main texture there is no ID to read, and nativeTextureID keeps its
		// default of 0.
		if (GetComponent<Renderer>().material == null || GetComponent<Renderer>().material.mainTexture == null) {
			Debug.LogError ("Can't GetNativeTextureID() for movie surface");
			if(ShowDebugInfo)
			{
				debugText.text = "Can't GetNativeTextureID() for movie surface";
			}
		} else {
			nativeTextureID = GetComponent<Renderer>().material.mainTexture.GetNativeTextureID();
			Debug.Log ("Movie Texture id: "+nativeTextureID);
			if(ShowDebugInfo)
			{
				debugText.text = "Movie Texture id: "+ nativeTextureID;
			}
		}
	}
    
    
	void VideoPlayerInit() {
		if (!startedVideo) 
		{
			
			startedVideo = true;
		}
		
	}
    
	void Start()
	{
        
	}
	
	bool startedVideo = false;

	void LoadAnotherMovie()
	{
		LoadFile("Trailers/Interstellar.mp4");
	}

	void OnApplicationPause(bool wasPaused)
	{
		Debug.Log ("OnApplicationPause: "+ wasPaused);

		if(ShowDebugInfo)
		{
			debugText.text = "OnApplicationPause: "+ wasPaused;
		}
	}

	/// <summary>
	/// Must be started with StartCoroutine; the half-second wait happens before the load.
	/// </summary>
	IEnumerator StartTestSequence()
	{
		if(ShowDebugInfo)
		{
			debugText.text = "Start Test Sequence";
		}
		yield return new WaitForSeconds(0.5f);
		
		LoadFile("kolor-fighter-aircraft-4k.mp4");
		Play();
	}

	public void LoadFile(string filename)
	{
	}

	public void Play()
	{
	}

	public void Pause()
	{
	}

	public void Stop()
	{
	}

	public float GetCurrentMovieLength()
	{
		return 0f;
	}
	
	//--------------------------------------------------------------------
	// DLL Imports
	//--------------------------------------------------------------------
	
	// Returns the native surface ID for this surface
	[DllImport ("OculusPlugin", EntryPoint="OVR_Media_Surface")]
	static extern System.IntPtr OVR_Media_Surface ( int surfaceTexId );
}
