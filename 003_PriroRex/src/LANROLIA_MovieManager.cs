using UnityEngine;
using System.IO;

/// <summary>
/// This class managed the media player backend, and provides functions that can be triggered and used anywhere..
/// </summary>
public class lanroLia_MovieManager : MonoBehaviour {

	public GameObject AVProPrefab;
	public GameObject GearVRPrefab;
	public GameObject CardboardPrefab;
	public GameObject UMPReference;
	public GameObject AVProVideoPrefab;
	public VideoPlugins standalonePlayer;
	public VideoPlugins androidPlayer;
	public VideoPlugins iOSPlayer;
	private GameObject instance;
	public GameObject useOtherInstance;
	private bool initFlag = false;
	private lanroLia_iMovie usedMovieInstance;

	/// <summary>
	/// Which backend is used is chosen only from standalonePlayer in init. The android and iOS
	/// fields are not read here.
	/// </summary>
	public enum VideoPlugins
	{
		AVProVideo,
		AVProWindowsMedia,
		EasyMovieTexture,
		UMP
	}
	
	void Awake ()
	{
		//init U5MP DLL
		if (standalonePlayer == VideoPlugins.UMP) {
			UMPReference.SetActive (true);
		}

		init();
	}

	/// <summary>
	/// Inits the movie player backend as wished in Awake
	/// </summary>
	private void init()
	{
		// Every public call runs init first, so a failed setup is retried on each call, and once
		// it succeeds it is never done again.
		if (initFlag)
						return;

		if (usedMovieInstance != null)
						return;

		switch (standalonePlayer) {

				case VideoPlugins.AVProVideo:
						// If the prefab is unset, instance stays null and GetComponent throws. The
						// AVProWindowsMedia branch behaves the same way.
						if (AVProVideoPrefab != null) {
								instance = GameObject.Instantiate (AVProVideoPrefab);
								instance.transform.parent = this.transform;
						}
						lanroLia_AVProVideoMovie mAVProVideoPlayer = instance.GetComponent<lanroLia_AVProVideoMovie> (); 
						usedMovieInstance = mAVProVideoPlayer;
						usedMovieInstance.InitPlayer ();
						break;

				case VideoPlugins.AVProWindowsMedia:
						if (AVProPrefab != null) {
								instance = GameObject.Instantiate (AVProPrefab);
								instance.transform.parent = this.transform;
						}
						lanroLia_AVProWindowsMediaMovie mAVProWindowsMediaPlayer = instance.GetComponent<lanroLia_AVProWindowsMediaMovie> ();
						usedMovieInstance = mAVProWindowsMediaPlayer;
						usedMovieInstance.InitPlayer ();
						break;

				// UMP reuses the object already in the scene instead of instantiating a prefab.
				case VideoPlugins.UMP:
						UMPReference.SetActive (true);
						instance = UMPReference;
						lanroLia_WindowsUMPMoviePlayer mWUMPPlayer = instance.GetComponent<lanroLia_WindowsUMPMoviePlayer> ();
						usedMovieInstance = mWUMPPlayer;
						usedMovieInstance.InitPlayer();
						break;

				case VideoPlugins.EasyMovieTexture:
						// Without a Cardboard prefab, the player component is looked up on this
						// object itself.
						instance = this.gameObject;
						if (CardboardPrefab != null) {
								instance = GameObject.Instantiate (CardboardPrefab);
								instance.transform.parent = this.transform;
						}
						lanroLia_CardboardVideoPlayer mEasyMovieTexturePlayer = instance.GetComponent<lanroLia_CardboardVideoPlayer> (); 
						usedMovieInstance = mEasyMovieTexturePlayer;
						usedMovieInstance.InitPlayer();
						break;

				
		}

		// initFlag is set only once a player component was actually found.
		if (usedMovieInstance != null)
						initFlag = true;
		else
						Debug.LogError("UsedMovieInstance is still null!");

	}

	/// <summary>
	/// Continue playing after pause
	/// </summary>
	public void Play ()
	{
		// Each wrapper below does nothing, or returns a neutral default such as 0, 0f or false,
		// when no backend could be set up.
		init();
		if (usedMovieInstance == null)
			return;
		usedMovieInstance.Play ();
	}

	/// <summary>
	/// Pause playback
	/// </summary>
	public void Pause ()
	{
		init();
		if (usedMovieInstance == null)
			return;
		usedMovieInstance.Pause ();
	}

	/// <summary>
	/// Play the media at the defined path.
	/// Can be relative, or absolute.
	/// 
	/// The player will rescale automatically.
	/// Livestreams should be .m3u files. They consist of 2 lines one containing the filename, one the url.
	/// </summary>
	/// <param name="path">Path.</param>
	public void Play (string path)
	{
		init();
		if (usedMovieInstance == null)
			return;
		usedMovieInstance.Play (path, checkIfLivestream(path));
	}

	/// <summary>
	/// A path counts as a live stream only if its extension is exactly ".m3u", and the comparison
	/// is case sensitive. The second line of the file is taken as the stream URL.
	/// </summary>
	private LivestreamData checkIfLivestream(string path){
		LivestreamData livestreamData = new LivestreamData ();

		// The playlist is read synchronously on the calling thread.
		if (Path.GetExtension (path) == ".m3u") {
			string input = File.ReadAllText (path);
			// The split is on '\n' only, and a trailing '\r' from CRLF files is trimmed from the URL. A file
			// with fewer than two lines throws here.
			string[] data = input.Split ('\n');

			Debug.Log("Stream input: " + data[0]);

			livestreamData.url = data[1].TrimEnd ('\r');
			livestreamData.isValidStream = true;

		} else {
			livestreamData.isValidStream = false;
		}
		return livestreamData;
	}

	/// <summary>
	/// This class is used for describing all data wished from a live stream, this may include the filename, but i see no purpose there
	/// to have more data
	/// </summary>
	public class LivestreamData{
		public string url;
		public bool isValidStream;
	}

	
	/// <summary>
	/// Play the media at the defined path.
	/// Can be relative, or absolute.
	/// 
	/// The player will rescale automatically.
	/// Livestreams should be .m3u files. They consist of 2 lines one containing the filename, one the url.
	/// </summary>
	/// <param name="path">Path.</param>
	public void Play (Renderer obj,string path)
	{
		init();
		if (usedMovieInstance == null)
			return;
		usedMovieInstance.Play (obj, path, checkIfLivestream(path));
	}
	
	public void Loop (bool enable)
	{
		init();
		if (usedMovieInstance == null)
			return;
		usedMovieInstance.loop(enable);
	}

	/// <summary>
	/// Stop playback and go back to first frame
	/// </summary>
	public void Stop ()
	{
		init();
		if (usedMovieInstance == null)
			return;
		usedMovieInstance.Stop ();
	}

	/// <summary>
	/// Go back to starting position
	/// </summary>
	public void BackToStart(){
		init();
		if (usedMovieInstance == null)
			return;
		usedMovieInstance.BackToStart ();
	}
	
	
	/// <summary>
	/// Sets the time to the defined second amount
	/// </summary>
	/// <param name="time">Time in seconds</param>
	public void SetTime (float time)
	{
		init();
		if (usedMovieInstance == null)
			return;
		usedMovieInstance.SetTime (time);
	}
	
	/// <summary>
	/// Gets the current time in the player
	/// </summary>
	/// <returns>The time.</returns>
	public float GetTime ()
	{
		init();
		if (usedMovieInstance == null)
						return 0f;
		return usedMovieInstance.GetTime ();
	}

	/// <summary>
	/// Returns the duration if set and known
	/// </summary>
	/// <returns>Duration of currently loaded media file</returns>
	public float GetDuration(){
		init();
		if (usedMovieInstance == null)
			return 0f;
		return usedMovieInstance.GetDuration ();
	}
	
	/// <summary>
	/// Returns a boolean if the player is playing
	/// </summary>
	/// <returns><c>true</c>, if playing <c>false</c> otherwise.</returns>
	public bool isPlaying(){
		init();
		if (usedMovieInstance == null)
			return false;
		return usedMovieInstance.isPlaying ();
	}

	/// <summary>
	/// Sets the volume of the video.
	/// </summary>
	/// <returns><c>true</c>, if volume was set, <c>false</c> otherwise.</returns>
	/// <param name="volume">Volume.</param>
	public bool SetVolume (float volume)
	{
		init();
		if (usedMovieInstance == null)
						return false;
		return usedMovieInstance.SetVolume(volume);
	}

	/// <summary>
	/// Adds the object2d to render to the player instance, this disables the default rendering on the controller gameobject as the new object is used as a render target
	/// </summary>
	/// <param name="obj"> Object to render on </param>
	public void AddObjToRenderer(GameObject obj){
		init();
		if (usedMovieInstance == null)
						return;
		usedMovieInstance.AddObjToRenderer (obj);
	}

	/// <summary>
	/// Activates the material mapper.
	/// </summary>
	/// <param name="activate">If set to <c>true</c> activate.</param>
	public void ActivateMaterialMapper(bool activate){
		init();
		if (usedMovieInstance == null)
						return;
		usedMovieInstance.ActivateMaterialMapper (activate);
	}

	
}
