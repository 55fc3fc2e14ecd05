/*
 * Keeps a rotatable hotspot object in step between the leader and the other peers. While sync is
 * running on the leader, a coroutine sends targetRotation every 0.05 seconds, and each receiver
 * eases currentRotationTransform toward the last received rotation every frame. Hotspot activation
 * follows the leader too. OnFadeIn and OnFadeOut, called on the leader in leading mode, tell the
 * peers to activate the hotspot with the given index, teleporting there first if needed, or to
 * deactivate the active rotatable hotspots at that location.
 */
using UnityEngine;
using System.Collections;

public class lanroLia_NetToolRotatableObjectSync : lanroLia_NetworkFunction {

    lanroLia_NetworkPlayerManager playerMan;
    lanroLia_SceneManager panoMan = null;

    NetworkView networkView;

    string tmpLocation = "";
    int tmpId = 0;

    lanroLia_NetToolPanoTeleport teleportTool = null;

    /// <summary>
    /// Rotation sent to the peers; it is set from outside and read again at every send.
    /// </summary>
    public Quaternion targetRotation;
    /// <summary>
    /// Object driven by received rotations; while it is null, Update does nothing and incoming
    /// rotations are dropped.
    /// </summary>
    public Transform currentRotationTransform;

    Quaternion ReceivedLeaderTargetRotation;
    

    void Start()
    {
        playerMan = FindObjectOfType<lanroLia_NetworkPlayerManager>();
        panoMan = FindObjectOfType<lanroLia_SceneManager>();
        teleportTool = GetComponent<lanroLia_NetToolPanoTeleport>();
        networkView = GetComponent<NetworkView>();
    }

    void Update()
    {
        // Rotates the object towards the rotation received from the leader
        if (currentRotationTransform != null)
        {
            // Moves roughly 10% of the remaining rotation per frame, so the speed depends on frame
            // rate; after 10 frames about 35% of the gap remains (0.9^10 ≈ 0.35).
            currentRotationTransform.localRotation = Quaternion.Lerp(currentRotationTransform.localRotation, this.ReceivedLeaderTargetRotation, 0.1f);
        }
    }

    public override void OnLeaderChanged(string old, string leader)
    {
    }

    public override void playerConnected(string id)
    {

    }

    public override void PlayerDisconnected(string id)
    {
    }

    public override void serverStarted()
    {

    }

    [RPC]
    public void ShareMyRotationState(Quaternion leaderTargetRotation)
    {
        Debug.Log("Rotating: " + leaderTargetRotation);
        if (currentRotationTransform != null)
        {
            this.ReceivedLeaderTargetRotation = leaderTargetRotation;
        }
    }

    IEnumerator SyncToSpectators()
    {
        // Delay before syncing
        yield return new WaitForSeconds(0.5f);

        // After the 0.5 second delay, sends about 20 updates per second; the loop has no exit of
        // its own and runs until StopSyncRotation stops it.
        bool breaking = false;
        while (!breaking)
        {
            yield return new WaitForSeconds(0.05f);
            Debug.Log("Rotating Sending RPC");
            networkView.RPC("ShareMyRotationState", RPCMode.Others, targetRotation);
        }

    }

    // Properties
    public lanroLia_NetworkPlayerManager PlayerMan
    {
        get { return playerMan; }
        set { playerMan = value; }
    }

    public void StartSyncRotation()
    {

        if (playerMan.IsLeader)
        {
            Debug.Log("Rotat: start Sync");
            // Started by name so that StopCoroutine with the same name can stop it.
            StartCoroutine("SyncToSpectators");
        }
    }

    public void StopSyncRotation()
    {
        // Stopping is also gated on leadership at the time of the call.
        if (playerMan.IsLeader)
        {
            StopCoroutine("SyncToSpectators");
        }
    }

    [RPC]
    public void FadeInTrigger(string locationID, int id, Quaternion rot)
    {
        tmpLocation = locationID;
        tmpId = id;

        // At the same location the hotspot is activated at once. Otherwise the peer teleports
        // there first with FadeIn as the callback, which runs half a second after the fade-in
        // starts.
        if (locationID == panoMan.getCurrentLocationId())
        {
            this.FadeIn();
        }
        else
        {
            teleportTool.teleportMe(locationID, rot, FadeIn);            
        }
    }

    public void FadeIn()
    {
        lanroLia_EditFunction[] functions = FindObjectsOfType<lanroLia_EditFunction>();

        foreach (lanroLia_EditFunction ef in functions)
        {
            // The hotspot with the matching index is activated, and any other hotspot with a
            // rotatable button whose first grandchild is active is deactivated.
            if (ef.hotspotIndex == this.tmpId)
            {
                // this hotspot
                ef.GetComponent<lanroLia_btnActivateRotatableR3D>().Command();
            }
            else if (ef.GetComponent<lanroLia_btnActivateRotatableR3D>() != null && ef.transform.GetChild(0).GetChild(0).gameObject.activeSelf)
            {
                // Others hotspot that are activated
                ef.GetComponent<lanroLia_btnActivateRotatableR3D>().deactivate();
            }
        }
    }

    public void FadeOut()
    {
        // Clean all rotatable meshes
        lanroLia_EditFunction[] functions = FindObjectsOfType<lanroLia_EditFunction>();

        foreach (lanroLia_EditFunction ef in functions)
        {
            if (ef.GetComponent<lanroLia_btnActivateRotatableR3D>() != null && ef.transform.GetChild(0).GetChild(0).gameObject.activeSelf)
            {
                // Others hotspot that are activated
                ef.GetComponent<lanroLia_btnActivateRotatableR3D>().deactivate();
            }
        }
    }

    [RPC]
    public void FadeOutTrigger(string locationID, int id, Quaternion rot)
    {
        // Deactivate the hotspots if on the same pano
        tmpLocation = locationID;
        tmpId = id;

        // Peers at another location ignore the deactivation, and unlike FadeInTrigger there is no
        // teleport.
        if (locationID == panoMan.getCurrentLocationId())
        {
            this.FadeOut();

        }
    }

    public void OnFadeOut(string locationID, int id, Quaternion rot)
    {
        if (!lanroLia_NetworkManager.isLife)
            return;

        // Only the leader sends, and only with leading mode configured.
        if (playerMan.IsLeader && lanroLia_XML.LeadingMode)
        {
            networkView.RPC("FadeOutTrigger", RPCMode.Others, locationID, id, rot);
        }
    }

    public void OnFadeIn(string locationID, int id, Quaternion rot)
    {
        if (!lanroLia_NetworkManager.isLife)
            return;

        if (playerMan.IsLeader && lanroLia_XML.LeadingMode)
        {
            networkView.RPC("FadeInTrigger", RPCMode.Others, locationID, id, rot);
        }
    }
}
