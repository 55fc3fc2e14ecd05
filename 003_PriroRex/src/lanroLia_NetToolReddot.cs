/*
 * Gives each user a pointer dot that follows the view direction (VR) or the mouse (desktop) on a
 * sphere around the origin, and mirrors the other users' dots. The local dot is toggled by
 * localReddotSpawn, from the Reddot button or once at startup, and while it is active a coroutine
 * streams its pose to the other peers about every 0.034 seconds. Remote dots are kept in
 * dotInstances keyed by user id, with their location ids in dotPanos; they are created on first
 * contact, moved through a smoothing component and hidden while they are at another location. In
 * single mode the same code runs without network calls.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class lanroLia_NetToolReddot : lanroLia_NetworkFunction, lanroLia_iCustomColorReceiver {

    public GameObject reddot;
    public float distance = 18f;

    private GameObject instance;
    private lanroLia_SceneManager panoMan;
    private lanroLia_CameraManager camMan;
    private lanroLia_NetworkPlayerManager netPlayer;
    private bool movingReddot;
    /// <summary>
    /// Dot objects keyed by user id: the remote dots and, while enabled, the local dot under this
    /// user's own guid.
    /// </summary>
    private Dictionary<string, GameObject> dotInstances;
    /// <summary>
    /// Last reported location per remote user; the local spawn code adds no entry for this user's
    /// own guid.
    /// </summary>
    private Dictionary<string, string> dotPanos;
    private lanroLia_UserMovement fc;
    private bool isEnabled = false;
    /// <summary>
    /// One-shot request, handled in the first Update that passes the network check.
    /// </summary>
    private bool spawnRedDotAtStart = false;

    private bool isSending = false;
	 
	public Color cUser = Color.white;
	public Color cLeader = Color.white;
    public bool customSpawnedTrigger = false;
    private bool manSpawned = false;
    /// <summary>
    /// Set when the first remote dot is spawned; until then the per-frame visibility pass is
    /// skipped.
    /// </summary>
    private bool notAlone = false;

    private lanroLia_ReddotBehavior myLocalReddot = null;

    public static lanroLia_NetToolReddot Instance { get; private set; }
	
	public bool IsEnabled{
		get{
			return isEnabled;
		}
	}

    void Awake() {
        Instance = this;
        netPlayer = GetComponent<lanroLia_NetworkPlayerManager>();
        panoMan = FindObjectOfType<lanroLia_SceneManager>();
        camMan = FindObjectOfType<lanroLia_CameraManager>();
        fc = FindObjectOfType<lanroLia_UserMovement>();

        dotInstances = new Dictionary<string, GameObject>();
        dotPanos = new Dictionary<string, string>();
    }

    void Start()
    {
        //in network mode, the behavior depends on the mode
        if (lanroLia_NetworkMenu.isSingle)
        {
            // Single mode follows the configured start option; in network mode every non-spectator
            // starts with a dot.
            spawnRedDotAtStart = lanroLia_XML.redDotAtStart;
        }
        else
        {
            spawnRedDotAtStart = !lanroLia_XML.spectatorMode;
        }
    }

    // Update is called once per frame
    void Update() {

        if (!lanroLia_NetworkManager.isLife && !lanroLia_NetworkMenu.isSingle)
            return;

        // A remote dot is visible only while its owner's recorded location equals this viewer's
        // location. Only keys of dotPanos are visited, so a dot without an entry there is not
        // touched.
        if(notAlone){
            foreach (string guid in dotPanos.Keys)
            {
                bool b = panoMan.getCurrentLocationId().Equals(dotPanos[guid]);

                foreach (Renderer r in dotInstances[guid].GetComponentsInChildren<Renderer>())
                    r.enabled = b;
            }
        }

        //INPUT CODE for MOUSE and SIXSENSE

        //Start reddot action, place and movement
        if (Input.GetButtonDown("Reddot") || (movingReddot && isEnabled && instance == null)) {
            // Every branch ends in the toggle. If the local object vanished while still enabled
            // and moving, the toggle sees isEnabled true and switches the tool off, notifying the
            // peers.
            if (instance == null) {
				manSpawned = true;
                localReddotSpawn();
            }
			else if(instance != null && manSpawned == false){
				manSpawned = false;
				localReddotSpawn();
			}
			else if(instance != null && manSpawned == true){
				manSpawned = false;
				localReddotSpawn();
			}
        }

        if(spawnRedDotAtStart)
        {
            localReddotSpawn();
            spawnRedDotAtStart = false;
        }

        //Reddot movement
        if (movingReddot && instance != null)
        {
            // Same placement as on spawn: unit direction times distance from the origin, faced
            // toward the origin and tilted 90 degrees about world X.
            Vector3 pos;
            if (camMan.isVRModeActiv())
            {
                pos = fc.ForwardDirection.forward * distance;
            }
            else
            {
                pos = fc.ForwardDirection.GetComponent<Camera>().ScreenPointToRay(Input.mousePosition).direction * distance;
            }

            instance.transform.position = pos;
            instance.transform.LookAt(Vector3.zero);
            instance.transform.Rotate(90, 0, 0, Space.World);

            // Streaming starts from the drag loop, and isSending keeps it to a single coroutine.
            if (!isSending && !lanroLia_NetworkMenu.isSingle)
                StartCoroutine(UpdateNetwork());
        }
    }

    IEnumerator UpdateNetwork() {
        isSending = true;
        // About 29 updates per second (1 / 0.034) until the network goes down or the dot is
        // switched off; clearing isSending afterwards lets a later drag restart it.
        while (lanroLia_NetworkManager.isLife && (movingReddot && instance != null)) {
            GetComponent<NetworkView>().RPC("moveReddot", RPCMode.Others, lanroLia_NetworkMenu.guid, instance.transform.position, instance.transform.rotation, panoMan.getCurrentLocationId(), lanroLia_NetworkMenu.playerName);
            yield return new WaitForSeconds(0.034f);
        }
        isSending = false;
    }

    [RPC]
    public void moveReddot(string id, Vector3 pos, Quaternion rot, string panoId, string playerName) {
        // Known senders only get new smoothing targets and location. An unknown sender gets a full
        // spawn, so a peer that missed the original spawnReddot still builds the dot from the
        // first movement update.
        if (dotInstances.ContainsKey(id))
        {
            lanroLia_NetworkSmoothing sm = dotInstances[id].GetComponent<lanroLia_NetworkSmoothing>();
            sm.Position = pos;
            sm.Rotation = rot;
            dotPanos[id] = panoId;
        }
        else {
            spawnReddot(id, pos, rot, panoId, playerName);
        }
    }

    [RPC]
    public void spawnReddot(string id, Vector3 pos, Quaternion rot, string pano, string playerName)
    {
        notAlone = true;
        // An existing dot for the id is destroyed and both entries removed first, since the Add
        // calls below would throw on a duplicate key.
        if (dotInstances.ContainsKey(id))
        {
            Destroy(dotInstances[id]);
            dotInstances.Remove(id);
            dotPanos.Remove(id);

        }
        GameObject reddotInstance = Instantiate(reddot, pos, rot) as GameObject;     
        dotInstances.Add(id, reddotInstance);
        dotPanos.Add(id, pano);

        // The color is fixed at spawn from the sender's leader status; later changes are applied
        // by OnLeaderChanged.
        if (netPlayer.isLeader(id))
            reddotInstance.GetComponentInChildren<lanroLia_ReddotBehavior>().GetComponent<Renderer>().material.color = cLeader;
        else
            reddotInstance.GetComponentInChildren<lanroLia_ReddotBehavior>().GetComponent<Renderer>().material.color = cUser;
        reddotInstance.GetComponentInChildren<TextMesh>().text = playerName;
    }

    [RPC]
    public void destroyReddot(string id) {
        if (dotInstances.ContainsKey(id))
        {
            Destroy(dotInstances[id]);
            dotInstances.Remove(id);
            dotPanos.Remove(id);
        }
    }

    public lanroLia_ReddotBehavior GetMyLocalReddot()
    {
        return myLocalReddot;
    }
	
	public void localReddotSpawn(){

        // Toggle: when off, spawn and announce the dot; when on, destroy it and announce removal.
        if (!isEnabled)
        {
            isEnabled = true;
            if (instance != null)
            {
                Destroy(instance);
                instance = null;
            }

            lanroLia_UserMovement movement = FindObjectOfType<lanroLia_UserMovement>();
            Vector3 pos;
            if (camMan.isVRModeActiv())
            {
                pos = movement.ForwardDirection.forward * distance;
            }
            else
            {
                pos = movement.ForwardDirection.GetComponent<Camera>().ScreenPointToRay(Input.mousePosition).direction * distance;
            }

            instance = Instantiate(reddot, pos, Quaternion.identity) as GameObject;
            instance.transform.LookAt(Vector3.zero);
            instance.transform.Rotate(90, 0, 0, Space.World);
            instance.GetComponentInChildren<TextMesh>().text = lanroLia_NetworkMenu.playerName;

            // In single mode the local dot always takes the leader color.
            if (netPlayer.IsLeader || lanroLia_NetworkMenu.isSingle)
                instance.GetComponentInChildren<lanroLia_ReddotBehavior>().GetComponent<Renderer>().material.color = cLeader;
            else
                instance.GetComponentInChildren<lanroLia_ReddotBehavior>().GetComponent<Renderer>().material.color = cUser;

            myLocalReddot = instance.GetComponentInChildren<lanroLia_ReddotBehavior>();
            // Marks the dot as driven by this user; movingReddot starts the per-frame drag in
            // Update.
            myLocalReddot.userControlled = true;
            movingReddot = true;

            Debug.Log("Spawned reddot");

            if (!lanroLia_NetworkMenu.isSingle)
                GetComponent<NetworkView>().RPC("spawnReddot", RPCMode.Others, lanroLia_NetworkMenu.guid, instance.transform.position, instance.transform.rotation, panoMan.getCurrentLocationId(), lanroLia_NetworkMenu.playerName);

            // Dictionary.Add throws if this guid is already a key, so the removal paths must clear
            // it before the next spawn.
            dotInstances.Add(lanroLia_NetworkMenu.guid, instance);
        }
            
        else
        {
            movingReddot = false;
            isEnabled = false;
            Destroy(instance);
            instance = null;
            //remove local
            if (dotInstances.ContainsKey(lanroLia_NetworkMenu.guid))
                dotInstances.Remove(lanroLia_NetworkMenu.guid);
            if (dotPanos.ContainsKey(lanroLia_NetworkMenu.guid))
                dotPanos.Remove(lanroLia_NetworkMenu.guid);

            if (!lanroLia_NetworkMenu.isSingle)
                GetComponent<NetworkView>().RPC("destroyReddot", RPCMode.Others, lanroLia_NetworkMenu.guid);
        }
    }
	
	/// <summary>
	/// Turns the local dot off like the toggle's off branch, but does nothing when it is already
	/// off instead of turning it on.
	/// </summary>
	public void destroyLocal(){
		if(isEnabled)
		{
			movingReddot = false;
			isEnabled = false;
			Destroy(instance);
			instance = null;
			//remove local
			if (dotInstances.ContainsKey(lanroLia_NetworkMenu.guid))
				dotInstances.Remove(lanroLia_NetworkMenu.guid);
			if (dotPanos.ContainsKey(lanroLia_NetworkMenu.guid))
				dotPanos.Remove(lanroLia_NetworkMenu.guid);
			
			if (!lanroLia_NetworkMenu.isSingle)
				GetComponent<NetworkView>().RPC("destroyReddot", RPCMode.Others, lanroLia_NetworkMenu.guid);
		}
	}

    public override void playerConnected(string id) {
    }

    public override void PlayerDisconnected(string id) {
        // RPCMode.All also runs destroyReddot on this peer, so the departed user's dot is removed
        // here as well.
        GetComponent<NetworkView>().RPC("destroyReddot", RPCMode.All, id);
    }

    /// <summary>
    /// A null or unknown id for either the old or the new leader just skips that recolor step.
    /// </summary>
    public override void OnLeaderChanged(string old, string leader) {
        //if leader changed, give the old leader the user color and mark the new leader with the leader color
        try{
            if (old != null && dotInstances.ContainsKey(old))
            {
                dotInstances[old].GetComponentInChildren<lanroLia_ReddotBehavior>().GetComponent<Renderer>().material.color = cUser;
            }
        }catch(System.Collections.Generic.KeyNotFoundException)
        {
            Debug.Log("Key: \"" + old + "\" was not present.");
        }
        
        if (leader != null && dotInstances.ContainsKey(leader))
        {
            dotInstances[leader].GetComponentInChildren<lanroLia_ReddotBehavior>().GetComponent<Renderer>().material.color = cLeader;
        }
    }

    public override void serverStarted() {

    }

    public void checkForLeaderColors() {
    }

    public Transform getDotInstance(string gui)
    {
        if(gui != null && dotInstances.ContainsKey(gui))
        {
            return dotInstances[gui].transform;
        }
        return null;
    }

    public float calculateAnlge(Vector3 v1, Vector3 v2)
    {
        // Get the vector perpendicular to v1 on the horizontal plane e.g. rotate it 90deg
        Vector3 v3 = v1;
        // The cross product of up and v1 points to v1's right in the horizontal plane. With v1 =
        // (0,0,1), v4 = (1,0,0); then v2 = (1,0,0) gives +90 and v2 = (-1,0,0) gives -90.
        // Mathf.Sign returns 1 for zero, so v2 along or opposite v1 gives 0 or +180.
        Vector3 v4 = Vector3.Cross(Vector3.up, v3);

        // Get the angle between v2 and v3 (always a positive number)
        float angle = Vector3.Angle(v2, v3);

        // Determine if the angle is positive by calculating the dot product between v2 and v4
        float sign = Mathf.Sign(Vector3.Dot(v2, v4));

        // returns a signed angle between -180 and +180
        return sign * angle;
    }

    public bool sameLocation(string idA, string idB)
    {
        Debug.Log("Location from " + idA + " and " + idB);
        // False when either user has no recorded location.
        if (dotPanos.ContainsKey(idA) && dotPanos.ContainsKey(idB))
        {
            return dotPanos[idA] == dotPanos[idB];
        }
        return false;
    }
	
	public bool sameLocationAs(string otherId){
		if(otherId != null && dotPanos.ContainsKey(otherId)){
			// Compares this viewer's current location with the other user's last reported one.
			return panoMan.getCurrentLocationId().Equals(dotPanos[otherId]);
		}
		return false;
	}
    public string getLocationIdFromUser(string otherId){
        if (otherId != null && dotPanos.ContainsKey(otherId))
        {
            return dotPanos[otherId];
        }
        return null;
    }

    public GameObject getInstanceFromUser(string otherId)
    {
        if (otherId != null && dotInstances.ContainsKey(otherId))
        {
            return dotInstances[otherId];
        }
        return null;
    }

    public void SetCustomColor(string textureName, Color color)
    {
        // Only the exact name laserpointer_leader sets the leader color, and any other name sets
        // the user color. Dots that already exist keep their color until they are respawned or
        // recolored.
        if (textureName.Equals("laserpointer_leader"))
        {
            this.cLeader = color;
        }
        else
        {
            this.cUser = color;
        }
    }

    // Position information
    public struct RayHit
    {
        public Vector3 point;
        public Vector3 normal;
        public bool hit;
    }
}
