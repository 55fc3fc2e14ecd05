/*
 * Thin adapter that forwards lanroLia_iMovie calls to the MediaPlayerCtrl found on the same
 * GameObject, converting seconds to the player's milliseconds and back.
 */
using UnityEngine;
using System;

/// <summary>
/// lanroLia_iMovie implementation backed by a MediaPlayerCtrl on the same GameObject.
/// </summary>
public class lanroLia_CardboardVideoPlayer : MonoBehaviour, lanroLia_iMovie {
	MediaPlayerCtrl cbPlayer;
	Material currentMaterial;


	public void Play()
	{
		cbPlayer.PlayWhenReady();
	}

	void Start () 
	{
		// The other methods use cbPlayer, so they need Start to have run first.
		cbPlayer = GetComponent<MediaPlayerCtrl>();
	}

    public void Play(string path, lanroLia_MovieManager.LivestreamData streamData = null)
    {   
        if(streamData != null && streamData.isValidStream)
        {
            cbPlayer.Load(streamData.url);
        }
        else
        {
            cbPlayer.Load("file://" + path);
        }
		Play ();
	}

	public void Play(Renderer obj, string path, lanroLia_MovieManager.LivestreamData streamData = null)
	{
		Play(path, streamData);
	}

	public void Pause()
	{
		cbPlayer.Pause();
	}

	public void BackToStart()
	{
		cbPlayer.SeekTo(0);
	}

	public void SetTime(float time)
	{
		// Seconds become whole milliseconds by truncation: 2.5 gives 2500, and 1.2345 gives 1234.
		cbPlayer.SeekTo((int)(time*1000));
	}

	public float GetTime()
	{
		return (float)cbPlayer.GetSeekPosition()/1000f;
	}

	public float GetDuration()
	{
		return (float)cbPlayer.GetDuration()/1000f;
	}

	public void Stop()
	{
		// Stop is followed by UnLoad, so a later Play needs a path to load again.
		cbPlayer.Stop();
		cbPlayer.UnLoad();
	}

	public bool isPlaying()
	{
		return cbPlayer.GetCurrentState() == MediaPlayerCtrl.MEDIAPLAYER_STATE.PLAYING;
	}

	public void AddObjToRenderer(GameObject obj)
	{
		Debug.Log ("Object added: "+ obj.name+ "  mat: "+ obj.GetComponent<Renderer>().material.name);
		Material mat = obj.GetComponent<Renderer>().material;

		cbPlayer.AddMaterialToMapper( mat );

	}

	public void ActivateMaterialMapper(bool activate)
	{
	}

	public void loop(bool enable)
	{
		cbPlayer.m_bLoop = enable;
	}

	public bool SetVolume(float volume)
	{
		return cbPlayer.SetVolume (volume);
	}

	public void InitPlayer()
	{
	}
    
}
