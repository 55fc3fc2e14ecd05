/*
 * Places one shared marker on a sphere of radius distance around the world origin, in the
 * direction the user looks (VR) or the mouse points (desktop). Holding the Marker button spawns
 * and drags the local marker, and releasing it sends the final pose and location to the other
 * peers. A later press removes the marker, and that release tells the peers to remove theirs.
 * Peers apply these through spawnMarker and destroyMarker, a newly connected player is sent the
 * current marker, and each frame the marker is shown only while the viewer is at the location
 * where it was placed.
 */
using UnityEngine;

public class lanroLia_NetToolMarker : lanroLia_NetworkFunction {

    public GameObject marker;
    public float distance = 18f;

    private GameObject instance;
    private lanroLia_SceneManager panoMan;
    private lanroLia_CameraManager camMan;
    private lanroLia_NetworkManager netMan;
    private string pano;
    /// <summary>
    /// True while the button is held after spawning; it drives the per-frame drag below and is
    /// cleared on release.
    /// </summary>
    private bool moveMarker;

    // Use this for initialization
    void Start () {
        panoMan = FindObjectOfType<lanroLia_SceneManager>();
        camMan = FindObjectOfType<lanroLia_CameraManager>();
        netMan = FindObjectOfType<lanroLia_NetworkManager>();
    }

	// Update is called once per frame
	void Update () {

        if (!lanroLia_NetworkManager.isLife)
            return;

		//INPUT CODE for DESKTOP, MOUSE and SIXSENSE

        //Start marker action, place and movement
        if (Input.GetButtonDown("Marker") || (moveMarker && instance == null)) {
            // Reached on a press, or while dragging with no marker, which respawns it (for example
            // when destroyMarker arrives mid-drag); a press while a marker exists removes it
            // instead.
            if (instance == null)
            {
                lanroLia_UserMovement movement = FindObjectOfType<lanroLia_UserMovement>();
                Vector3 pos;
                if (camMan.isVRModeActiv())
                {
                    // A unit direction times distance, e.g. forward (0,0,1) with distance 18 gives
                    // (0,0,18), so the marker sits on a sphere around the origin rather than at a
                    // surface hit.
                    pos = movement.ForwardDirection.forward * distance;
                }
                else
                {
                    pos = movement.ForwardDirection.GetComponent<Camera>().ScreenPointToRay(Input.mousePosition).direction * distance;
                }

                instance = Instantiate(marker, pos, Quaternion.identity);
                pano = panoMan.getCurrentLocationId();
                // Point the marker at the origin, then tilt it 90 degrees about world X; the drag
                // code repeats both steps so the pose stays consistent while moving.
                instance.transform.LookAt(Vector3.zero);
                instance.transform.Rotate(90,0,0,Space.World);
                moveMarker = true;
                Debug.Log("Spawned marker");
            }
            else
            {
                Destroy(instance);
                instance = null;
                pano = string.Empty;
            }
        }

        //End marker action and RPC cast
        if (Input.GetButtonUp("Marker"))
        {
            // Release publishes whatever state the press left: the pose and location if a marker
            // exists, otherwise a remove request.
            moveMarker = false;
            if (instance != null)
            {
                GetComponent<NetworkView>().RPC("spawnMarker", RPCMode.Others, instance.transform.position, instance.transform.rotation, panoMan.getCurrentLocationId());
            }
            else
            {
                //Destroy network marker
                GetComponent<NetworkView>().RPC("destroyMarker", RPCMode.Others);
            }
        }

        //Marker movement
        if (moveMarker && instance != null)
        {
            //3D MOVE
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

            instance.transform.position = pos;
            instance.transform.LookAt(Vector3.zero);
            instance.transform.Rotate(90, 0, 0, Space.World);
        }

        if (instance != null)
        {
            // The object is kept and only its renderer is toggled, so the marker reappears when
            // the viewer returns to its location.
            if (panoMan.getCurrentLocationId().Equals(pano))
                instance.GetComponent<Renderer>().enabled = true;
            else
                instance.GetComponent<Renderer>().enabled = false;
        }
	}

    // Raycast
    private RayHit RayCastPosition()
    {
        // Casts along the view direction. On a hit the point is pulled back 0.1 units toward the
        // viewer so it sits just in front of the surface; with no hit the default struct is
        // returned with hit false.
        Transform camtrans = FindObjectOfType<lanroLia_UserMovement>().ForwardDirection;

        Debug.DrawRay(camtrans.position, camtrans.forward);
        RaycastHit hit;
        if (Physics.Raycast(camtrans.position, camtrans.forward, out hit))
        {
            Debug.DrawLine(camtrans.position, hit.point);

            return new RayHit
            {
                point = hit.point - (camtrans.forward * 0.1f),
                normal = hit.normal,
                hit = true
            };
        }
        return new RayHit { };
    }

    // Position information
    public struct RayHit
    {
        public Vector3 point;
        public Vector3 normal;
        public bool hit;
    }

    /// <summary>
    /// Replaces any marker this peer holds with the sender's pose and location; moveMarker is not
    /// set here, so the local drag code leaves it alone.
    /// </summary>
    [RPC]
    public void spawnMarker(Vector3 pos, Quaternion rot, string pano)
    {
        if (instance != null)
        {
            Destroy(instance);
            this.pano = string.Empty;
        }
        instance = Instantiate(marker, pos, rot);
        this.pano = pano;
    }
    
    [RPC]
    public void destroyMarker()
    {
        if (instance != null)
        {
            Destroy(instance);
            instance = null;
            pano = string.Empty;
        }
    }

    /// <summary>
    /// Sends the existing marker only to the newly connected player, with the location stored at
    /// spawn rather than the current one.
    /// </summary>
    public override void playerConnected(string id)
    {
        if (instance != null)
        {
            GetComponent<NetworkView>().RPC("spawnMarker", netMan.getNetworkPlayer(id), instance.transform.position, instance.transform.rotation, pano);
        }
    }

    public override void PlayerDisconnected(string id)
    {

    }

    public override void OnLeaderChanged(string old, string leader)
    {
        
    }

    public override void serverStarted()
    {
        
    }
}
