/*
 * Tracks who leads the conference, participants' display names and spectators' GUIDs, all keyed by
 * the string GUIDs that lanroLia_NetworkManager hands out. Leader changes arrive through the
 * setCurrentLeader RPC and go back through the network manager so all handlers hear of them. The
 * server sends each joining player the current leader. When the leader leaves outside spectator
 * mode, the server's own GUID takes over. Name and spectator RPCs also keep the client-side
 * connection maps in step.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class lanroLia_NetworkPlayerManager : lanroLia_NetworkFunction
{
    /// <summary>
    /// Compared with lanroLia_NetworkMenu.guid to decide leadership; null until serverStarted or a
    /// setCurrentLeader RPC sets it.
    /// </summary>
    private string leaderId;
    private lanroLia_NetworkManager netMan;

    private Dictionary<string, string> userNames;

    private List<string> spectators;

    /// <summary>
    /// Ids without a shared name, such as spectators, get a fixed label.
    /// </summary>
    public string getUsername(string id)
    {
        if(userNames.ContainsKey(id))
        {
            return userNames[id];
        }
        return "A User";
    }

    public string[] GetSpectators()
    {
        return spectators.ToArray();
    }

    public bool IsLeader
    {
        get
        {
            return leaderId == lanroLia_NetworkMenu.guid;
        }
    }

    // Use this for initialization
    void Start()
    {
        netMan = GetComponent<lanroLia_NetworkManager>();
        userNames = new Dictionary<string, string>();
        spectators = new List<string>();
    }

    // Update is called once per frame
    void Update()
    {


    }

    public bool isLeader(string guid)
    {
        return leaderId == guid;
    }

    public string LeaderId
    {
        get
        {
            return leaderId;
        }
    }

    [RPC]
    public void requestCurrentLeader(NetworkMessageInfo  info)
    {
        // Only the server answers, and it sends its leader id back to the caller alone.
        if (Network.isServer)
        {
            GetComponent<NetworkView>().RPC("setCurrentLeader", info.sender, leaderId);
        }
    }

    [RPC]
    public void setCurrentLeader(string leaderGuid)
    {
        setLeader(leaderGuid);
    }

    /// <summary>
    /// Handlers receive both the previous and the new id; setting the same leader again still
    /// notifies them.
    /// </summary>
    public void setLeader(string leader)
    {
        string old = leaderId;
        leaderId = leader;
        netMan.leaderChanged(old, leaderId);
    }
    
    [RPC]
    public void shareMyName(string id,string name,NetworkMessageInfo info)
    {
        // Add throws if the same id shares a name twice. Names over 14 characters are cut to 13
        // plus a dot, so a 20-character name shows as 13 characters and ".".
        userNames.Add(id, name);
        lanroLia_Notification.Info(((name.Length > 14) ? name.Substring(0, 13) + "." : name) + " is attending");
        // A spectator answers the sender directly with thisIsASync true, which switches the sender
        // into LeadingMode.
        if(lanroLia_XML.spectatorMode)
        {
            GetComponent<NetworkView>().RPC("addMeAsSpectator",info.sender, lanroLia_NetworkMenu.guid,true);
        }

        // Clients record the sender's connection here; the server recorded it on connect.
        if (!Network.isServer)
        {
            netMan.addNetworkPlayer(id, info.sender);
        }
    }

    [RPC]
    public void addMeAsSpectator(string id,bool thisIsASync)
    {
        spectators.Add(id);
        if(thisIsASync)
        {
            lanroLia_XML.LeadingMode = true;
            lanroLia_Notification.Info("A Spectator joined the Conference");

        }

    }

    public override void playerConnected(string id)
    {
        // Runs on the server after the new GUID is mapped in OnPlayerConnected, so
        // getNetworkPlayer finds the connection.
        GetComponent<NetworkView>().RPC("setCurrentLeader", netMan.getNetworkPlayer(id), leaderId);
    }

    public override void PlayerDisconnected(string id)
    {
        GetComponent<NetworkView>().RPC("notifyPlayerDisconnected", RPCMode.All, id);
        // Leadership falls back to the server's own GUID when the leader leaves, except in
        // spectator mode.
        if (id == leaderId && !lanroLia_XML.spectatorMode)
        {
            GetComponent<NetworkView>().RPC("setCurrentLeader", RPCMode.All, lanroLia_NetworkMenu.guid);
        }
    }

    [RPC]
    public void notifyPlayerDisconnected(string id)
    {

        // A departing id is checked as a named user first, then as a spectator.
        if (userNames.ContainsKey(id))
        {
         
            string name =  userNames[id];
            lanroLia_Notification.Info(((name.Length > 14) ? name.Substring(0, 13) + "." : name) + " has left");
            userNames.Remove(id);

        }
        else if(spectators.Contains(id))
        {
            lanroLia_Notification.Info("A Spectator left");
            spectators.Remove(id);
        }
        if(!Network.isServer)
        {
            netMan.removeNetworkPlayer(id);
        }
    }

    public override void serverStarted()
    {
        // The host leads from the moment its server starts.
        leaderId = lanroLia_NetworkMenu.guid;
        
    }

    public override void OnLeaderChanged(string old, string leader)
    {
        
    }

    public int PlayerCount()
    {
        // Counts named participants only; spectators are not included.
        return userNames.Count;
    }

    public void changeLeader(string newleaderId)
    {

        GetComponent<NetworkView>().RPC("setCurrentLeader", RPCMode.All, newleaderId);

    }


}
