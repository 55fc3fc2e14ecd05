/*
 * lanroLia_iMovie implementation that shows video by setting movieTexture as the main texture of
 * registered materials. InitPlayer must run first, because it creates the material list and reads
 * the texture's native ID. AddObjToRenderer collects materials, and a path-based Play marks a
 * video as loaded. The aVideoIsLoaded flag keeps the other controls idle, or returning 0 or false,
 * until then.
 */
using UnityEngine;
using System.Runtime.InteropServices;
using System.Collections.Generic;
using System;

/// <summary>
/// lanroLia_iMovie implementation that plays by putting movieTexture onto every registered material.
/// </summary>
public class lanroLia_GearVRMoviePlayer : MonoBehaviour, lanroLia_iMovie {
	public string movieRootLocation;
	private int nativeTextureID = 0;					// ID for the native movie surface texture
	
	public TextMesh debugText;
	public bool ShowDebugInfo = false;
	
	
	
private bool aVideoIsLoaded = false;
	
	private bool startedVideo = false;

	public Texture movieTexture;
	
	public Texture defaultTexture;
	
	List<Material> assigendMaterials;
	
	private bool videoPaused;

	string blankMovie;

    bool dontExecuteThis;
    lanroLia_CameraManager camMan;
    void Awake()
    {
        camMan = FindObjectOfType<lanroLia_CameraManager>();

        // Needs a lanroLia_CameraManager in the scene, because FindObjectOfType returns null when
        // there is none.
        dontExecuteThis = camMan.mode == lanroLia_CameraManager.screenModes.cardboardMode;

        blankMovie = lanroLia_SceneManager.DataFilePath + "/black.mp4";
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
	
	void OnApplicationPause(bool wasPaused)
	{
		Debug.Log ("OnApplicationPause: "+ wasPaused);
		
		if(ShowDebugInfo)
		{
			debugText.text = "OnApplicationPause: "+ wasPaused;
		}
	}
	
	void loadFile(string filename)
	{
		// Setting this flag is what lets Play(), Pause, seeking, timing and Stop act.
		aVideoIsLoaded = true;
	}

    void startToPlay()
	{
	}
	
	void pausePlayer()
	{
	}
	
	public void JustStopPlayer()
	{
	}
	
	float getCurrentMovieLength()
	{
		return 0f;
	}

	float getCurrentProgress()
	{
		return 0f;
	}

	void seekTo(float time)
	{
	}
	
	void unloadMovie()
	{
	}
	
	//--------------------------------------------------------------------
	// DLL Imports
	//--------------------------------------------------------------------
	
	// Returns the native surface ID for this surface
	[DllImport ("OculusPlugin", EntryPoint="OVR_Media_Surface")]
	static extern System.IntPtr OVR_Media_Surface ( int surfaceTexId );




	public void Play()
	{
		// Play without a path only resumes an already loaded video; before any load it returns at
		// once.
		if (!aVideoIsLoaded) {
			return;
		}

		ActivateMaterialMapper(true);
		startToPlay ();
	}

	public void Play(string path, lanroLia_MovieManager.LivestreamData streamData = null)
	{
		loadFile(path);
		ActivateMaterialMapper(true);
		startToPlay ();
	}

	/// <summary>
	/// Unlike Play(path), this overload leaves the materials' textures as they are.
	/// </summary>
	public void Play(Renderer obj, string path, lanroLia_MovieManager.LivestreamData streamData = null)
	{
		loadFile (path);
		startToPlay ();
	}

	public void Pause()
	{
		if (!aVideoIsLoaded) {
			return;
		}
		
		pausePlayer();
	}
	
	public void BackToStart()
	{
		if (!aVideoIsLoaded) {
			return;
		}
		SetTime(0f);
	}
	
	public void Stop()
	{
		if (!aVideoIsLoaded) {
			return;
		}
		// After this, a new Play(path) is needed before the other controls respond again.
		aVideoIsLoaded = false;
		JustStopPlayer ();
		unloadMovie ();
	}

	public void SetTime(float time) 
	{
		if (!aVideoIsLoaded) {
			return;
		}
		seekTo(time);
	}

	public float GetTime() 
	{
		if (!aVideoIsLoaded) {
			return 0f;
		}
		return getCurrentProgress ();
	}

	public float GetDuration() 
	{
		if (!aVideoIsLoaded) {
			return 0f;
		}

		return getCurrentMovieLength ();
	}

	public bool isPlaying()
	{
		if (!aVideoIsLoaded) {
			return false;
		}

		// Once a video is loaded, videoPaused decides the result; while it is false, a loaded
		// video counts as playing.
		return !videoPaused;
	}

	public void AddObjToRenderer(GameObject obj)
	{
		// Renderer.material returns this renderer's own material instance, so each object
		// registers its own copy, and Contains keeps the same instance from being added twice.
		Material mat = obj.GetComponent<Renderer>().material;
		if (!assigendMaterials.Contains(mat))
		{
			assigendMaterials.Add( mat );
		}
	}

	public void ActivateMaterialMapper(bool activate)
	{
		foreach (Material mat in assigendMaterials) // it might tkae a while until OVR Media is going to get initialized, so here we assign it later and not in Awake or Start!
		{
			// Passing false changes no material; the texture is only ever assigned here, never
			// removed.
			if(activate)
			{
			mat.mainTexture = movieTexture;
			}
		}
	}

	public void InitPlayer()
	{
		Debug.Log("Awake");
		if(ShowDebugInfo)
		{
			debugText.text = "Awake";
		}

		// AddObjToRenderer and ActivateMaterialMapper need this list; a second InitPlayer call
		// starts an empty list and drops earlier materials.
		assigendMaterials = new List<Material>();

		// movieTexture must be assigned before InitPlayer, because its native ID is read here.
		nativeTextureID = movieTexture.GetNativeTextureID(); 
		Debug.Log ("Movie Texture id: "+nativeTextureID);
		if(ShowDebugInfo)
		{
			debugText.text = "Movie Texture id: "+ nativeTextureID;
		}

	}


	public void loop (bool enable)
	{
	}

	public bool SetVolume(float volume)
	{
		return false;
	}
}
