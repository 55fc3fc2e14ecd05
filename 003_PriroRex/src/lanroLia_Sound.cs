/*
 * Plays one audio file for a scene object. LoadSound sets a starting volume and starts the
 * loadSound coroutine, which reads the clip from the tour data folder, waits until the clip data
 * is loaded and starts playback. Update runs every frame: it shows or hides the child edit object
 * to match editor mode, restarts a looping clip that has stopped, and for positional sounds sets
 * the volume from how far the sound lies off the player's view direction. ChangePanoOnEnd must run
 * before loading finishes for the location switch to be scheduled, and Stop keeps Update from
 * restarting playback.
 */
using System.IO;
using UnityEngine;
using System.Collections;


public class lanroLia_Sound : MonoBehaviour
{
    AudioSource audioPlayer;
    /// <summary>
    /// Positional sounds fade with view angle in Update; everywhere is loaded without the 3D flag
    /// and forced to 2D; every other type gets volumeScale each frame.
    /// </summary>
    public audioType type = audioType.positional;
    /// <summary>
    /// Angle in degrees off the player's forward direction at which a positional sound reaches zero
    /// volume.
    /// </summary>
    public float maxAngle = 90;
    public bool loop = true;
    public float direction = 0;
    public float volumeScale = 1;
    public string path;
    public enum audioType { positional, everywhere, realtime,  oculusAudioSDK }
    /// <summary>
    /// Set only by Stop, and nothing in this class clears it.
    /// </summary>
    bool stopped = false;
    bool changePanoOnEnd = false;
    string panoOnEnd;

    Transform player;
    lanroLia_iPanoramaLoader panoramaLoader;
    lanroLia_SceneManager sceneManager;
    AudioClip ac;
    lanroLia_EditFunction edit;
    public bool dontDestroy = false;

	void Awake () 
    {
        audioPlayer = GetComponent<AudioSource>();
        audioPlayer.volume = 0;
        // Read once here, so later changes to ForwardDirection are not picked up.
        player = FindObjectOfType<lanroLia_UserMovement>().ForwardDirection;
        sceneManager = FindObjectOfType<lanroLia_SceneManager>();
        // Requires a lanroLia_UserMovement and a lanroLia_SceneManager in the scene; the loader is found by
        // interface on the scene manager object.
        panoramaLoader = (lanroLia_iPanoramaLoader) sceneManager.GetComponent(typeof(lanroLia_iPanoramaLoader));

        edit = GetComponentInChildren<lanroLia_EditFunction>();
    }

    public void LoadSound()
    {
        if (audioPlayer == null)
        {
            audioPlayer = GetComponent<AudioSource>();
        }

        switch (type)
        {
            case audioType.realtime:
                audioPlayer.volume = 0;
                break;

            default:
                audioPlayer.volume = (volumeScale);
                break;
        }
        // The second argument becomes GetAudioClip's 3D flag, which is true for every type except
        // everywhere. The random 5 to 50 ms delay runs before the player is stopped and the file
        // is read.
        StartCoroutine(loadSound(path,type != audioType.everywhere,Random.Range(0.005f,0.05f)));
    }

    public void ChangePanoOnEnd(bool changePanoOnEnd, string panoOnEnd)
    {
        this.changePanoOnEnd = changePanoOnEnd;
        this.panoOnEnd = panoOnEnd;
        // Looping is off while a location change is pending, so that the clip can reach its end.
        audioPlayer.loop = !changePanoOnEnd && loop;
    }

    IEnumerator loadSound(string path,bool realtime,float delay)
    {
        if (audioPlayer == null)
        {
            audioPlayer = GetComponent<AudioSource>();
        }

        yield return new WaitForSeconds(delay);
        audioPlayer.Stop();
        if (path.Length > 0)
        {
            string appPath = lanroLia_SceneManager.DataFilePath;
            string musicPath = appPath + "/" + lanroLia_SceneManager.DataTourPath + "/" + path;
            WWW www = new WWW("file://" + musicPath);

            yield return www;
            // An error is only logged; the code goes on and still assigns whatever clip
            // GetAudioClip returns.
            if (!string.IsNullOrEmpty(www.error))
            {
                Debug.LogError("WWW Error: " + www.error);
            }
            audioPlayer.clip = www.GetAudioClip(realtime);
            audioPlayer.clip.name = Path.GetFileNameWithoutExtension(musicPath);
            audioPlayer.loop = loop;
            while (audioPlayer.clip.loadState != AudioDataLoadState.Loaded)
            {
                yield return null;
            }
            if (changePanoOnEnd)
            {
                // Fires once after one full play of the clip, and only if ChangePanoOnEnd was set
                // before this point.
                Invoke("changePanoAfterTime", audioPlayer.clip.length);
            }
            if (type == audioType.everywhere)
            {
                // Update's default branch sets the volume back to volumeScale on its next run, so
                // 0.6 holds only until then.
                audioPlayer.volume = 0.6f;
                audioPlayer.spatialBlend = 0f;

                OSPAudioSource osp = GetComponent<OSPAudioSource>();
                if (osp != null)
                    Destroy(osp);
            }
            audioPlayer.Play();

            Debug.Log("Sound:" + musicPath);
        }
        else
        {
            audioPlayer.clip = null;
        }
    }

    /// <summary>
    /// Returns the signed angle of v2 from world forward, from -180 to 180 degrees. Cross(up,
    /// forward) is world right, so the sign follows v2's right side. Example: (1,0,1) gives +45 and
    /// (-1,0,1) gives -45. Mathf.Sign returns 1 for zero, so (0,0,-1) gives +180.
    /// </summary>
    public float calculateAnlge(Vector3 v2)
    {
        Vector3 v1_up = Vector3.forward;

        Vector3 v1_cross = Vector3.Cross(Vector3.up, v1_up);

        float angle = Vector3.Angle(v2, v1_up);

        float sign = Mathf.Sign(Vector3.Dot(v2, v1_cross));

        float signed_angle = sign * angle;
        return signed_angle;
    }

    /// <summary>
    /// Works the same as the one-argument overload, with v1 as the reference. The sign comes from
    /// the horizontal right of v1.
    /// </summary>
    public float calculateAnlge(Vector3 v1, Vector3 v2)
    {
        Vector3 v1_up = v1;

        Vector3 v1_cross = Vector3.Cross(Vector3.up, v1_up);
        float angle = Vector3.Angle(v2, v1_up);
        float sign = Mathf.Sign(Vector3.Dot(v2, v1_cross));
        float signed_angle = sign * angle;
        return signed_angle;
    }

    void changePanoAfterTime()
    {
        sceneManager.LoadNewLocation(panoOnEnd);
    }

	void Update () 
    {
        if (audioPlayer == null)
        {
            audioPlayer = GetComponent<AudioSource>();
        }

        if (edit != null)
        {
            if (LANROLIA_Editor.EditorMode)
            {
                if (!edit.gameObject.activeInHierarchy)
                {
                    edit.gameObject.SetActive(true);
                    edit.enterEditMode();
                }
            }
            else
            {
                if (edit.gameObject.activeInHierarchy)
                {
                    edit.gameObject.SetActive(false);
                }
            }
        }

        if (!stopped)
        {
            if (loop && !changePanoOnEnd)
            {
                // Restarts only a looping clip that has loaded; a clip waiting for a location
                // change is left to end.
                if (!audioPlayer.isPlaying && audioPlayer.clip != null && audioPlayer.clip.loadState == AudioDataLoadState.Loaded)
                {
                    audioPlayer.Play();
                }
            }
        }
         

        switch (type)
        {
            case audioType.positional:
                // Example: with maxAngle 90, a sound 45 degrees off the view gives dis 0.5 and a
                // volume of 0.5 × volumeScale. At 90 degrees or more, including behind the player,
                // the clamp holds the volume at 0.
                float angle = Mathf.Abs(calculateAnlge(player.forward, transform.position - player.position));

                float dis = angle / maxAngle;
                dis = Mathf.Clamp01(dis);

                audioPlayer.volume = (1 - dis) * (volumeScale * 1f);

                break;

            default:
                audioPlayer.volume = (volumeScale);
                break;

        }
	}

    public void Stop()
    {
        stopped = true;
        audioPlayer.Stop();
    }




}
