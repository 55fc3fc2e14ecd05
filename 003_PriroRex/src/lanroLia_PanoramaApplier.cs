/*
 * Switches what surrounds the viewer between panorama skybox meshes, an equirectangular picture on
 * two domes and a video on those domes, and sets each camera's layer flags to match. Objects come
 * in pairs, a main one and an S one, and most changes are applied to both. Start switches the
 * domes to the video and then the picture material and keeps the resulting instances, which later
 * switches reuse; the ApplyLocationGraphics overloads then clear the other display kind, set the
 * camera flags and load the new texture, skybox material or video path. Coroutines ramp brightness
 * or the alpha of a mask renderer.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
 
public class lanroLia_PanoramaApplier : MonoBehaviour {

	/// <summary>
	/// sbm comes from this object, sbms from the object named lanroLia_PanoramaWindowsStereo; both
	/// are looked up in Start, so calls before Start find them null.
	/// </summary>
	lanroLia_SkyboxMesh sbm;
	lanroLia_SkyboxMesh sbms;
	public GameObject VideoDome;
	public GameObject VideoDomeS;

	lanroLia_DomeMaterialController DomeMaterialCrtl;
	lanroLia_DomeMaterialController DomeMaterialCrtlS; 
	public Renderer videoDomeMaskRenderer;

	public Material monoMat;
	public Material picMonoMat;

	lanroLia_CameraManager cameraManager;

	lanroLia_MovieManager pMovie;
	lanroLia_SceneManager sceneManager;

	bool initialized = false;

	/// <summary>
	/// Dome material instances captured in Start; adjustVideoMaterial prefers them over the
	/// inspector templates, so textures set on them survive a switch. The video pair stays null
	/// without a movie manager.
	/// </summary>
	Material storeVideoMat;
	Material storeVideoMatS;

	Material storePicMat;
	Material storePicMatS;

	public Texture defaultTexture;

	public Shader UnlitTexture;


	
	float brightness = 1;
	float bSpeed = 1;
	float minBright = 0.2f;

	
	/// <summary>
	/// Only the main skybox mesh is toggled.
	/// </summary>
	public void activateSkybox(bool activate){
		sbm.activateSkyboxGameobjects(activate);
	}


	void Awake(){
		DomeMaterialCrtl = VideoDome.GetComponent<lanroLia_DomeMaterialController> ();
		DomeMaterialCrtlS = VideoDomeS.GetComponent<lanroLia_DomeMaterialController> ();
		cameraManager = FindObjectOfType<lanroLia_CameraManager> ();
	}

	/// <summary>
	/// Order matters: the video material is switched in and captured first, then the picture
	/// material, so the domes end up showing the picture material and both pairs are stored.
	/// Renderer.material returns the per-renderer instance, so the stored values are those
	/// instances.
	/// </summary>
	private void Start () {
		sceneManager = FindObjectOfType<lanroLia_SceneManager> ();
		sbm = GetComponent<lanroLia_SkyboxMesh> ();
		if (sbm == null) {
			Debug.LogError ("[Panorama Manager] No SkyboxMesh found!");
		}
		sbms = GameObject.Find ("lanroLia_PanoramaWindowsStereo").GetComponent<lanroLia_SkyboxMesh> ();
		if (sbms == null) {
			Debug.LogError ("[Panorama Manager] No Stereo SkyboxMesh found!");
		}


		// Taken from this object only when none is set; without it no video material is stored and
		// video requests only log an error.
		if( pMovie == null) pMovie = GetComponent<lanroLia_MovieManager>(); // auto-connect

		if (pMovie != null) {
			adjustVideoMaterial (MaterialType.panoramaVideo);

			pMovie.AddObjToRenderer (VideoDome);
			pMovie.AddObjToRenderer (VideoDomeS);
			pMovie.ActivateMaterialMapper (true);
			storeVideoMat = VideoDome.GetComponent<Renderer> ().material;
			storeVideoMatS = VideoDomeS.GetComponent<Renderer> ().material;
		}

		adjustVideoMaterial (MaterialType.equirectPanoramaMono);
		storePicMat = VideoDome.GetComponent<Renderer> ().material;

		storePicMatS = VideoDomeS.GetComponent<Renderer> ().material;

	}

	/// <summary>
	/// Chooses the stored instance when present, else the template (monoMat or picMonoMat) for both
	/// domes, then sets UVs. Mono types show the whole texture; the L types show half its height,
	/// main dome at offset 0.5 and S dome at 0, so a top-and-bottom frame puts its top half on the
	/// main dome and its bottom half on the S dome.
	/// </summary>
	void adjustVideoMaterial(MaterialType type){
		//adjust Video SPHERE Material
		if (type == MaterialType.panoramaVideo || type == MaterialType.panoramaVideoL){
			if (storeVideoMat) {
				DomeMaterialCrtl.SwitchMaterial (storeVideoMat);
				DomeMaterialCrtlS.SwitchMaterial (storeVideoMatS);
			}
			else {
				DomeMaterialCrtl.SwitchMaterial (monoMat);
				DomeMaterialCrtlS.SwitchMaterial (monoMat);
			}
		}  else if (type == MaterialType.equirectPanoramaMono || type == MaterialType.equirectPanoramaL){
			// video and mask material
			if (storePicMat) {
				DomeMaterialCrtl.SwitchMaterial (storePicMat);
				DomeMaterialCrtlS.SwitchMaterial (storePicMatS);
			}
			else {
				DomeMaterialCrtl.SwitchMaterial (picMonoMat);
				DomeMaterialCrtlS.SwitchMaterial (picMonoMat);
			}
		}
		// adjust video or image content uv:
		if (type == MaterialType.panoramaVideo ||type == MaterialType.equirectPanoramaMono ) { 
			VideoDome.GetComponent<Renderer> ().material.mainTextureScale 	= new Vector2 (1, 1);
			VideoDome.GetComponent<Renderer> ().material.mainTextureOffset 	= new Vector2 (0, 0);
			VideoDomeS.GetComponent<Renderer> ().material.mainTextureScale 	= new Vector2 (1, 1);
			VideoDomeS.GetComponent<Renderer> ().material.mainTextureOffset 	= new Vector2 (0, 0);
		} else if (type == MaterialType.panoramaVideoL || type == MaterialType.equirectPanoramaL){
			VideoDomeS.GetComponent<Renderer> ().material.mainTextureScale 	= new Vector2 (1, 0.5f);
			VideoDome.GetComponent<Renderer> ().material.mainTextureScale 	= new Vector2 (1, 0.5f);
			if (type == MaterialType.panoramaVideoL) {
				VideoDome.GetComponent<Renderer> ().material.mainTextureOffset = new Vector2 (0, 0.5f);
				VideoDomeS.GetComponent<Renderer> ().material.mainTextureOffset = new Vector2 (0f, 0f);
			} else {
				VideoDome.GetComponent<Renderer> ().material.mainTextureOffset = new Vector2 (0, 0.5f);
				VideoDomeS.GetComponent<Renderer> ().material.mainTextureOffset = new Vector2 (0f, 0f);
			}
		} 

	}

	/// <summary>
	/// Stops any video first. Skybox types assign m to a skybox mesh and clear the dome picture
	/// texture; equirect types delete the skybox meshes and give both picture materials a reference
	/// to m's texture rather than a copy.
	/// </summary>
	public void ApplyLocationGraphics(MaterialType type, Material m){
		// stop video
		// apply camera layers

		if (pMovie != null) {
			pMovie.Stop ();
		}


		if (type == MaterialType.panoramaMono) {
			cameraManager.handleCameraLayers (lanroLia_CameraManager.lanroLia_CameraType.mono, true, false, false, false, false);
			cameraManager.handleCameraLayers (lanroLia_CameraManager.lanroLia_CameraType.left, true, false, false, false, false);
			cameraManager.handleCameraLayers (lanroLia_CameraManager.lanroLia_CameraType.right, true, false, false, false, true);
			cameraManager.handleCameraLayers (lanroLia_CameraManager.lanroLia_CameraType.mirror, true, false, false, false, false);

			// remove texture
			storePicMat.mainTexture = null;
			storePicMatS.mainTexture = null;

			// apply probe
			sbm.skybox = m;
			sbm.InitSkyBoxMesh ();

		} else if (type == MaterialType.panoramaL) {
			cameraManager.handleCameraLayers (lanroLia_CameraManager.lanroLia_CameraType.mono, true, false, false, false, false);
			cameraManager.handleCameraLayers (lanroLia_CameraManager.lanroLia_CameraType.left, true, false, false, false, false);
			cameraManager.handleCameraLayers (lanroLia_CameraManager.lanroLia_CameraType.mirror, true, false, false, false, false);

			// remove texture
			storePicMat.mainTexture = null;
			storePicMatS.mainTexture = null;

			// apply probe
			sbm.skybox = m;
			sbm.InitSkyBoxMesh ();
		} else if (type == MaterialType.panoramaR) {
			// panoramaR touches only the right camera and the S skybox mesh, leaving the main mesh
			// and dome textures as they are.
			cameraManager.handleCameraLayers (lanroLia_CameraManager.lanroLia_CameraType.right, false, true, false,false, true);
			sbms.skybox = m;
			sbms.InitSkyBoxMesh ();
		} else if (type == MaterialType.equirectPanoramaMono) {
			cameraManager.handleCameraLayers (lanroLia_CameraManager.lanroLia_CameraType.mono, false, false, true, false, false);
			cameraManager.handleCameraLayers (lanroLia_CameraManager.lanroLia_CameraType.left, false, false, true, false, false);
			cameraManager.handleCameraLayers (lanroLia_CameraManager.lanroLia_CameraType.right, false, false, false, true, true);
			cameraManager.handleCameraLayers (lanroLia_CameraManager.lanroLia_CameraType.mirror, false, false, true, false, false);

			//remove probe
			sbm.DeleteOldMeshs (false);
			sbms.DeleteOldMeshs (false);

			// apply texture
			storePicMat.mainTexture = m.mainTexture;
			storePicMatS.mainTexture = m.mainTexture;
			// Re-applied after the texture so the domes switch back to the picture material with
			// this type's UVs.
			adjustVideoMaterial (type);

		} else if (type == MaterialType.equirectPanoramaL){
			cameraManager.handleCameraLayers (lanroLia_CameraManager.lanroLia_CameraType.mono, false, false, true, false, false);
			cameraManager.handleCameraLayers (lanroLia_CameraManager.lanroLia_CameraType.left, false, false, true, false, false);
			cameraManager.handleCameraLayers (lanroLia_CameraManager.lanroLia_CameraType.right, false, false, false, true, true);
			cameraManager.handleCameraLayers (lanroLia_CameraManager.lanroLia_CameraType.mirror, false, false, true, false, false);

			//remove probe
			sbm.DeleteOldMeshs (false);
			sbms.DeleteOldMeshs (false);

			// apply texture
			storePicMat.mainTexture = m.mainTexture;
			storePicMatS.mainTexture = m.mainTexture;
			adjustVideoMaterial (type);

		}
	}

	/// <summary>
	/// Playback starts in the same call. Volume is retried each frame until the player accepts it.
	/// </summary>
	public void ApplyLocationGraphics(MaterialType type, string path, bool enableSound = true){
		// remove probe
		sbm.DeleteOldMeshs (false);
		sbms.DeleteOldMeshs (false);

		// remove texture
		storePicMat.mainTexture = null;
		storePicMatS.mainTexture = null;

		// Still content is cleared before the video starts; panoramaVideo and panoramaVideoL
		// differ only in the right camera's flags.
		if (type == MaterialType.panoramaVideo) {
			cameraManager.handleCameraLayers (lanroLia_CameraManager.lanroLia_CameraType.mono, false, false, true, false, false);
			cameraManager.handleCameraLayers (lanroLia_CameraManager.lanroLia_CameraType.left, false, false, true, false, false);
			cameraManager.handleCameraLayers (lanroLia_CameraManager.lanroLia_CameraType.right, false, false, true, false, true);
			cameraManager.handleCameraLayers (lanroLia_CameraManager.lanroLia_CameraType.mirror, false, false, true, false, false);
		} else if  (type == MaterialType.panoramaVideoL){
			cameraManager.handleCameraLayers (lanroLia_CameraManager.lanroLia_CameraType.mono, false, false, true, false, false);
			cameraManager.handleCameraLayers (lanroLia_CameraManager.lanroLia_CameraType.left, false, false, true, false, false);
			cameraManager.handleCameraLayers (lanroLia_CameraManager.lanroLia_CameraType.right, false, false, false, true, true);
			cameraManager.handleCameraLayers (lanroLia_CameraManager.lanroLia_CameraType.mirror, false, false, true, false, false);
		}

		// Switches both domes to the video material and sets the mono or top-and-bottom UVs before
		// playback starts.
		adjustVideoMaterial (type);

		if (pMovie != null) {
			if (enableSound) {
				// Sound is either full volume or muted; there is no partial level.
				StartCoroutine (PlayPanoVideoAndSetVolume (1f, path));
			} else {
				StartCoroutine (PlayPanoVideoAndSetVolume (0f, path));
			}
			Debug.Log ("Pano Video try to play");
 		}
		else {
			Debug.LogError ("VIDEO PLAYER NOT FOUND!!!! ####");
		}
	}

	/// <summary>
	/// All flags off for every camera except the right camera's last flag, which every call in this
	/// class passes as true.
	/// </summary>
	public void hideAllLayers(){
		cameraManager.handleCameraLayers (lanroLia_CameraManager.lanroLia_CameraType.mono, false, false, false, false, false);
		cameraManager.handleCameraLayers (lanroLia_CameraManager.lanroLia_CameraType.left, false, false, false, false, false);
		cameraManager.handleCameraLayers (lanroLia_CameraManager.lanroLia_CameraType.right, false, false, false, false, true);
		cameraManager.handleCameraLayers (lanroLia_CameraManager.lanroLia_CameraType.mirror, false, false, false, false, false);
	}

	/// <summary>
	/// Play is called once; SetVolume is then retried each frame and the coroutine ends on its
	/// first true result, logging every frame until then.
	/// </summary>
	IEnumerator PlayPanoVideoAndSetVolume(float volume, string path){
		pMovie.Play (path);
		while (! pMovie.SetVolume (volume)) {
			Debug.Log ("movie not yet ready");
			yield return null;
		}
		Debug.Log ("Play Pano Video");
	}

	/// <summary>
	/// Same camera flags as the Material overload for the skybox types, minus the mirror camera,
	/// with no material or mesh changes; other types only stop the video.
	/// </summary>
	public void JustApplyCameras(MaterialType type){

		if (pMovie != null) {
			pMovie.Stop ();
		}

		if (type == MaterialType.panoramaMono) {
			cameraManager.handleCameraLayers (lanroLia_CameraManager.lanroLia_CameraType.mono, true, false, false, false, false);
			cameraManager.handleCameraLayers (lanroLia_CameraManager.lanroLia_CameraType.left, true, false, false, false, false);
			cameraManager.handleCameraLayers (lanroLia_CameraManager.lanroLia_CameraType.right, true, false, false, false, true);
		} else if (type == MaterialType.panoramaL) {

			cameraManager.handleCameraLayers (lanroLia_CameraManager.lanroLia_CameraType.mono, true, false, false, false, false);
			cameraManager.handleCameraLayers (lanroLia_CameraManager.lanroLia_CameraType.left, true, false, false, false, false);
		} else if (type == MaterialType.panoramaR) {
			cameraManager.handleCameraLayers (lanroLia_CameraManager.lanroLia_CameraType.right, false, true, false, false, true);
		}

	}

	public void PlayBackgroundSound(string backgroundMusic, string panoOnBackgroundEnd)
	{
	}

	/// <summary>
	/// Returns every material to defaultTexture: picture textures and picMonoMat's texture are
	/// destroyed, the video materials' and monoMat's are only detached. Because the picture
	/// materials share the texture given to ApplyLocationGraphics, clearing destroys that caller's
	/// texture too.
	/// </summary>
	public void ClearPanorama(){

		sbm.DeleteOldMeshs (true);
		sbms.DeleteOldMeshs (true);

		ClearMaterial (storePicMat, true);
		ClearMaterial (storePicMatS, true);

		if (storeVideoMat != null) ClearMaterial (storeVideoMat, false);
		if (storeVideoMatS != null) ClearMaterial (storeVideoMatS, false);

		ClearMaterial (picMonoMat, true);
		ClearMaterial (monoMat, false);
	}

	public void ClearMaterial(Material material, bool destroy = true) {
		// Materials already on defaultTexture are skipped, so the default is never destroyed and
		// repeated clears do nothing.
		if (material.mainTexture != defaultTexture) {
			if (destroy)
				Destroy (material.mainTexture);
			material.mainTexture = defaultTexture;
		}
	}

	// Update is called once per frame
	void Update () {
	
		// Polls the AudioSource every frame and starts its clip once loaded and not playing, so a
		// clip that stops is started again.
		if( GetComponent<AudioSource>().clip != null && !GetComponent<AudioSource>().isPlaying && GetComponent<AudioSource>().clip.isReadyToPlay )
		{
			Debug.Log ("clip playing");
			GetComponent<AudioSource>().Play();

		} else if (GetComponent<AudioSource>().clip != null && !GetComponent<AudioSource>().clip.isReadyToPlay ) {
			Debug.Log ("clip not ready");
		}
	}




	/// <summary>
	/// Both mask fades run at speed 2, so alpha moves between 0 and 0.4 in about 0.2 s, about 12
	/// frames at 60 fps; fadeVideoMaskOut and fadeVideoMaskIn start the same coroutines.
	/// </summary>
	public void fadePanoOutCo(){
		Debug.Log ("FADE PANO OUT");
		StartCoroutine (FadeOutVideo(2f));
		return;
	}
	public void fadePanoInCo(){
		Debug.Log ("FADE PANO ÍN");
		StartCoroutine (FadeInVideo(2f));
		return;
	}

	public void fadeVideoMaskOut(){
		StartCoroutine (FadeOutVideo(2f));
	}
	public void fadeVideoMaskIn(){
		StartCoroutine (FadeInVideo(2f));
	}
	/// <summary>
	/// Raises brightness from 0.4 toward 1 on both skybox meshes and both domes; at speed t it
	/// takes 0.6/t seconds, and the last value can pass 1 slightly.
	/// </summary>
	IEnumerator FadeIn (float time)
	{
		float index = 0.4f;
		while (index < 1)
		{
			index += Time.deltaTime * time;
			if (sbm != null) {
				sbm.adjustBightness (index);
				sbms.adjustBightness (index);
				}
			if (DomeMaterialCrtl != null) {
				DomeMaterialCrtl.adjustBightness (index);
				DomeMaterialCrtlS.adjustBightness (index);
				}
			yield return null;
		}
	}
	/// <summary>
	/// Raises the mask renderer's alpha from 0 and stops at the first value at or above 0.4;
	/// FadeInVideo runs the reverse, ending at or just below 0.
	/// </summary>
	IEnumerator FadeOutVideo (float time)
	{
		float index = 0f;
		while (index < 0.4f)
		{
			index += Time.deltaTime * time;
			Color currentColor = videoDomeMaskRenderer.material.color;
			currentColor.a =  index;
			videoDomeMaskRenderer.material.color = currentColor;
			yield return null;
		}
	}

	IEnumerator FadeInVideo (float time)
	{
		float index = 0.4f;
		while (index > 0f)
		{
			index -= Time.deltaTime * time;
			Color currentColor = videoDomeMaskRenderer.material.color;
			currentColor.a =  index;
			videoDomeMaskRenderer.material.color = currentColor;
			yield return null;
		}
	}

	/// <summary>
	/// Lowers brightness from 1 to just under 0.4; the domes are adjusted only when sbm is present.
	/// </summary>
	IEnumerator FadeOut (float time)
	{
		float index = 1f;
		while (index > 0.4f)
		{
			index -= Time.deltaTime * time;
			if (sbm != null) {
				sbm.adjustBightness (index);
				sbms.adjustBightness (index);
				DomeMaterialCrtl.adjustBightness (index);
				DomeMaterialCrtlS.adjustBightness (index);
			}
			yield return null;
		}
	}

}
