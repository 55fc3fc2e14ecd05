/*
 * Moves players between panorama locations together over the network. The TeleportMaster button
 * makes this user the leader and sends every other peer to its location and view rotation; the
 * MasterSlave button asks the leader to send only this user to the leader's location. Each entry
 * point stores the target in panoId and rotation and starts a half-second fade-out whose callback,
 * teleport, loads the location, fades back in and half a second later runs an optional callback.
 */
using UnityEngine;
using System;

public class lanroLia_NetToolPanoTeleport : MonoBehaviour {

    string panoId;
    Quaternion rotation;
    lanroLia_NetworkPlayerManager netPlayers;
    Action actionAfterTeleport;

    void Awake() {
        netPlayers = GetComponent<lanroLia_NetworkPlayerManager>();
    }

	// Update is called once per frame
	void Update () {

        if (!lanroLia_NetworkManager.isLife)
            return;

        if (Input.GetButtonDown("TeleportMaster"))
            masterTeleport();

        if (Input.GetButtonDown("MasterSlave"))
            slaveTeleport();
    }

    public void masterTeleport()
    {
        netPlayers.changeLeader(lanroLia_NetworkMenu.guid);

        lanroLia_UserMovement movement = FindObjectOfType<lanroLia_UserMovement>();
        lanroLia_SceneManager panomanager = (lanroLia_SceneManager)FindObjectOfType(typeof(lanroLia_SceneManager));

        GetComponent<NetworkView>().RPC("teleportAllPlayers", RPCMode.Others, panomanager.getCurrentLocationId(), movement.ForwardDirection.rotation);
    }

    public void slaveTeleport()
    {
        // Sent to all other peers; only the current leader answers, in teleportRequest.
        GetComponent<NetworkView>().RPC("teleportRequest", RPCMode.Others, lanroLia_NetworkMenu.guid);
    }

    [RPC]
    public void teleportAllPlayers(string panoId, Quaternion rot)
    {
        // The fade callback takes no arguments, so the target is kept in fields until teleport
        // runs.
        this.panoId = panoId;
        this.rotation = rot;

        Debug.Log("Got Teleport signal to " + panoId);

        //start fadeout
        lanroLia_Fade fader = FindObjectOfType<lanroLia_Fade>();
        fader.FadeOut(teleport, 0.5f, false);
    }
   
    public void teleportMe(string panoId, Quaternion rot, Action actionAfterTeleport)
    {
        this.panoId = panoId;
        this.rotation = rot;
        // Only this method assigns actionAfterTeleport, so the value stays set across later
        // teleports started by the network calls.
        this.actionAfterTeleport = actionAfterTeleport;

        Debug.Log("Got Teleport signal to " + panoId);

        //start fadeout
        lanroLia_Fade fader = FindObjectOfType<lanroLia_Fade>();
        fader.FadeOut(teleport, 0.5f, false);
    }

    [RPC]
    public void teleportRequest(string networkId, NetworkMessageInfo info)
    {
        // Non-leaders ignore the request. The answer goes to all other peers with the requester's
        // id attached, and teleportPlayer filters on that id.
        if (netPlayers.IsLeader)
        {
            lanroLia_UserMovement movement = FindObjectOfType<lanroLia_UserMovement>();
            lanroLia_SceneManager panomanager = FindObjectOfType<lanroLia_SceneManager>();

            GetComponent<NetworkView>().RPC("teleportPlayer", RPCMode.Others, networkId, panomanager.getCurrentLocationId(), movement.ForwardDirection.rotation);
        }
    }

    [RPC]
    public void teleportPlayer(string networkId, string panoId, Quaternion rot)
    {
        // Each peer compares the id with its own guid, so only the requester moves.
        if (lanroLia_NetworkMenu.guid.Equals(networkId))
        {
            Debug.Log(networkId);
            this.panoId = panoId;
            this.rotation = rot;

            Debug.Log("Got Teleport signal to " + panoId);

            //start fadeout
            lanroLia_Fade fader = FindObjectOfType<lanroLia_Fade>();
            fader.FadeOut(teleport, 0.5f, false);
        }
    }

    //Called after fade
    public void teleport()
    {
        lanroLia_UserMovement movement = FindObjectOfType<lanroLia_UserMovement>();
        lanroLia_SceneManager panomanager = FindObjectOfType<lanroLia_SceneManager>();

        //drop the z-axis rotation
        Vector3 rot = rotation.eulerAngles;
        rot.z = 0f;
        rotation = Quaternion.Euler(rot);
        lanroLia_CameraManager camMan = FindObjectOfType<lanroLia_CameraManager>();

        if (camMan.isVRModeActiv())
        {
            Vector3 rot2 = rotation.eulerAngles;
            rot2.x = 0f;
            rot2.z = 0f;

            panomanager.LoadNewLocation(panoId, false, true, false, Quaternion.Euler(rot2), Vector3.zero);
        }
        else
        {
            panomanager.LoadNewLocation(panoId, false, true, false, rotation, Vector3.zero);
        }

        //fadeIn
        lanroLia_Fade fader = FindObjectOfType<lanroLia_Fade>();
        fader.FadeIn(false);
        // Runs the stored callback 0.5 seconds after the fade-in starts.
        Invoke("ActionAfterTeleport", 0.5f);
    }

    private void ActionAfterTeleport()
    {
        if(actionAfterTeleport != null)
        {
            actionAfterTeleport();
        }
    }
}
