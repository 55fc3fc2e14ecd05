/*
 * Keeps spectators' cameras following a leader over Unity networking. On the leader,
 * SyncToSpectators sends the centre camera pose and the current location ID to every spectator
 * through the ShareMyState RPC every 0.05 seconds. On a spectator, ShareMyState either updates the
 * pose that syncSpectatorMode eases the camera toward, or starts loading the leader's location and
 * holds the pose until OnLocationChanged snaps the camera to it. Update raises onSpectatorIdle
 * when no RPC has arrived for idleTime seconds, and the next RPC raises onSpectatorBack.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// used for: keep user in sync with leader in network tour
/// </summary>
public class lanroLia_LeaderSpectator : MonoBehaviour, lanroLia_OnLocationChangeListener {

	private lanroLia_NetToolReddot reddots;
	private lanroLia_NetworkPlayerManager playerMan;
	private lanroLia_SceneManager sceneMan;
	private lanroLia_CameraManager camMan;
	private Transform mycamera;
	private NetworkView networkview;
	private lanroLia_NetworkManager netMan;

	public GameObject disableWebMirrorButton;
	private lanroLia_DisableWebMirror disableWebmirror;

	/// <summary>
	/// Set by Update and cleared by ShareMyState, so each idle or back event fires once per
	/// transition.
	/// </summary>
	private bool isIdle = false;
	public UnityEngine.Events.UnityEvent	onSpectatorIdle;
	public UnityEngine.Events.UnityEvent	onSpectatorBack;

	/// <summary>
	/// The location this spectator was last told to load; while that load runs it can differ from
	/// the scene manager's current location.
	/// </summary>
	private string assumedLocation = "";

	/// <summary>
	/// The last* pair is the target that syncSpectatorMode eases toward; the new* pair holds a pose
	/// received during a location load until OnLocationChanged applies it.
	/// </summary>
	private Quaternion lastrecivedRot = Quaternion.identity;
	private Vector3 lastrecievedPos = Vector3.zero;
	private Quaternion newrecivedRot = Quaternion.identity;
	private Vector3 newrecievedPos = Vector3.zero;

	public float smoothing = 0.04f;
	private float lastSyncTime = -1f;
	private float idleTime = 10f;

	void Start () {
		reddots = GetComponent<lanroLia_NetToolReddot> ();
		playerMan = GetComponent<lanroLia_NetworkPlayerManager> ();
		sceneMan = FindObjectOfType<lanroLia_SceneManager> ();
		camMan = FindObjectOfType<lanroLia_CameraManager> ();
		netMan = FindObjectOfType<lanroLia_NetworkManager> ();
		networkview = GetComponent<NetworkView> ();
		disableWebmirror = FindObjectOfType<lanroLia_DisableWebMirror> ();

		// Overwrites any button assigned in the inspector.
		disableWebMirrorButton = disableWebmirror.getChildButton ();

		lastSyncTime = Time.realtimeSinceStartup;

		// A spectator with no CameraMono object removes this component and returns, so no listener
		// or coroutine is registered.
		if (lanroLia_XML.spectatorMode) {
			GameObject go = GameObject.Find("CameraMono");
			if(go != null) {
				mycamera = go.transform;
			}
			else{
				Destroy(this);
				return;
			}
		}

		sceneMan.AddOnLocationChangeListener (this);
		assumedLocation = sceneMan.getCurrentLocationId ();
		// The value from lanroLia_XML replaces the inspector value and is used as the lerp factor per
		// step.
		smoothing = lanroLia_XML.networkInterpolation;
		if (lanroLia_XML.spectatorMode) {
			StartCoroutine ("ShowAndHideAfter10Seconds");
			StartCoroutine("syncSpectatorMode");
		}
		else{
            Debug.Log("Starting Spectator sync");

			StartCoroutine ("SyncToSpectators");
		}
	}

	/// <summary>
	/// rpc method: sharing my state to all others (location, pos, rot of camera)
	/// </summary>
	/// <param name="position">Position.</param>
	/// <param name="rotation">Rotation.</param>
	/// <param name="location">Location.</param>
	[RPC]
	public void ShareMyState(Vector3 position, Quaternion rotation, string location) {
		if (isIdle)
		{
			isIdle = false;
            onSpectatorBack.Invoke();
			
		}
		lastSyncTime = Time.realtimeSinceStartup;
		// A new location starts a load, and the pose waits in new* until the load finishes.
		if(assumedLocation != location) {
			Debug.Log ("ShareMyState: not at location: "+location);
			sceneMan.LoadNewLocation(location, false, true, false, rotation, position);
			assumedLocation = location;
			newrecievedPos = position;
			newrecivedRot = rotation;
		}
		else {
			// Same assumed location: if the load has finished, the pose becomes the easing target;
			// otherwise it replaces the pending pose.
			if(sceneMan.getCurrentLocationId () == location) {
				lastrecievedPos =  position;
				lastrecivedRot =  rotation;
			}
			else {
				newrecievedPos = position;
				newrecivedRot = rotation;
			}
		}
	}

	void Update () {
        if (lanroLia_XML.spectatorMode)
        {
            if (!isIdle)
            {
                
                // Example: if the last RPC came at 20 s and idleTime is 10, the idle event fires
                // on the first frame after 30 s.
                if (Time.realtimeSinceStartup > lastSyncTime + idleTime)
                {
                    Debug.Log("INVOKING IDLE ACTION!");
                    onSpectatorIdle.Invoke();
                    isIdle = true;
                }
                else
                {
                    Debug.Log("Idle: " + (Time.realtimeSinceStartup - lastSyncTime) + " - " + idleTime);
                }
            }
        }
	}

	/// <summary>
	/// coroutine (network): syncs the new (interpolated) transform values to camera
	/// (called only with spectators)
	/// </summary>
	IEnumerator syncSpectatorMode() {

		
		while(lanroLia_XML.spectatorMode) {
            Debug.Log("Syncinc camera: " + mycamera.transform.name + " rotation " + Quaternion.Lerp (mycamera.rotation, lastrecivedRot, smoothing));
            
			// Each step moves the camera a smoothing fraction of the remaining distance; with 0.04
			// the camera covers 4% of the gap per step. The wait lasts at least one frame, so the
			// step rate cannot exceed the frame rate.
			mycamera.position = Vector3.Lerp(mycamera.position, lastrecievedPos, smoothing);
			mycamera.rotation = Quaternion.Lerp (mycamera.rotation, lastrecivedRot, smoothing);
			yield return new WaitForSeconds(0.01f);
		}
		yield return null;
	}

    /// <summary>
    ///     synchronize participants to leaders position
    /// </summary>
    /// <returns>IEnumerator</returns>
	IEnumerator SyncToSpectators() {
		yield return new WaitForSeconds(0.5f);

		
		bool breaking = false;
		while(!breaking) {
			yield return new WaitForSeconds(0.05f);
			// Polling continues on non-leaders, so sending starts as soon as this player becomes
			// leader.
			if (playerMan.IsLeader){
				Transform mainCamera = camMan.CenterCamera;
				foreach(string id in playerMan.GetSpectators()) {
					NetworkPlayer player = netMan.getNetworkPlayer(id);
					networkview.RPC("ShareMyState", player, mainCamera.position, mainCamera.rotation, sceneMan.getCurrentLocationId()); 
				}
			}
		}
        Debug.Log("I quit informing spectators");
	}

    /// <summary>
    /// coroutine: shows hide button for 10 seconds
    /// </summary>
    /// <returns>IEnumerator</returns>
	IEnumerator ShowAndHideAfter10Seconds() {

		disableWebMirrorButton.SetActive (true);
		// The button stays visible for 15 seconds, then hides.
		yield return new WaitForSeconds (15);
		disableWebMirrorButton.SetActive (false);
	}

    /// <summary>
    /// currently does nothing
    /// </summary>
    public void DisableWebMirror()
    {
    }

	/// <summary>
	/// used for: nothing at the moment
	/// </summary>
	public void OnBeforeLocationChange() {
	}

	/// <summary>
	/// used for: Update Location (pos and rot of cam)
	/// </summary>
	public void OnLocationChanged() {
		if (lanroLia_XML.spectatorMode) {
			// Copying the pending pose into last* as well stops the easing coroutine from pulling
			// the camera back toward a pose from the previous location.
			mycamera.position = newrecievedPos;
			mycamera.rotation = newrecivedRot;
			lastrecievedPos = newrecievedPos;
			lastrecivedRot = newrecivedRot;
		}
	}
}
