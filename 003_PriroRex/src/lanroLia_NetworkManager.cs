/*
 * Runs the conference session on Unity's legacy Network API and fans its events out to every
 * lanroLia_NetworkFunction on the same object. Start, unless in single mode, collects those
 * handlers and then either starts a server or connects to the host chosen in lanroLia_NetworkMenu.
 * The server gives each joining player a new GUID by RPC and keeps a NetworkPlayer-to-GUID map;
 * clients fill their own map through addNetworkPlayer. The static isLife flag marks a live session
 * for other scripts, and one reconnect is tried after a lost connection.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class lanroLia_NetworkManager : MonoBehaviour
{

    /// <summary>
    /// Maps each connection to its GUID string; lookups by GUID scan the entries one by one.
    /// </summary>
    private Dictionary<NetworkPlayer, string> userList;

    private List<lanroLia_NetworkFunction> networkFunctions;
    private lanroLia_NetworkPlayerManager playMan;
    private string gameName = lanroLia_NetworkMenu.gameName;

    /// <summary>
    /// Reconnect attempts since the last successful connection; with reconnectLimit 1, a client
    /// retries once.
    /// </summary>
    private int reconnectTires = 0;
    private const int reconnectLimit = 1;
    /// <summary>
    /// Host of the latest JoinServer call, reused when reconnecting.
    /// </summary>
    private HostData reconnectHostData;

    /// <summary>
    /// Static so other components can check it before sending RPCs. It is set when a server starts
    /// or a non-spectator client gets its GUID, and cleared on disconnect.
    /// </summary>
    public static bool isLife = false;

    /// <summary>
    /// Returns a default NetworkPlayer when no entry matches, so the result alone does not prove
    /// the GUID is known.
    /// </summary>
    public NetworkPlayer getNetworkPlayer(string guid)
    {
        foreach(NetworkPlayer np in userList.Keys)
        {
            if (userList[np] == guid)
            {
                return np;
            }
                
        }
        return new NetworkPlayer();
    }

    /// <summary>
    /// A connection already present keeps its first GUID.
    /// </summary>
    public void addNetworkPlayer(string guid, NetworkPlayer np)
    {
        if(!userList.ContainsKey(np))
        {
            userList.Add(np, guid);
        }
     
    }

    /// <summary>
    /// An unknown GUID yields a default NetworkPlayer, which is removed only if that key happens to
    /// be present.
    /// </summary>
    public void removeNetworkPlayer(string guid)
    {
        NetworkPlayer np = getNetworkPlayer(guid);
        if(userList.ContainsKey(np))
        {
            userList.Remove(np);
        }
    }

    

    void StartServer()
    {
        // In LAN mode master server registration is switched off before the check below reads it.
        if (lanroLia_XML.lanMode) { lanroLia_Notification.Info("No Internet Connection."); lanroLia_NetworkMenu.registerOnMasterServer = false; }
       
        Debug.Log("Starting Server: MaxPlayers:" + lanroLia_NetworkMenu.maxPlayers + " Port: " + lanroLia_NetworkMenu.port);
            Network.incomingPassword = lanroLia_NetworkMenu.confPassword;
            // NAT punchthrough is requested only outside LAN mode and only when the machine has no
            // public address.
            Network.InitializeServer((lanroLia_NetworkMenu.maxPlayers),(lanroLia_NetworkMenu.port),(lanroLia_XML.lanMode) ? false: !Network.HavePublicAddress());
        // Registration needs both a positive internet check and the registerOnMasterServer flag.
        if (lanroLia_InternetConnectionCheck.HasInternetConnection()&& lanroLia_NetworkMenu.registerOnMasterServer) {
            MasterServer.RegisterHost(lanroLia_NetworkMenu.TypeName, gameName, lanroLia_NetworkMenu.Scene);
        }
            // Set right after InitializeServer, before OnServerInitialized has reported that the
            // server is running.
            isLife = true;

    }


    void Start()
    {
        // In single mode nothing is set up, so networkFunctions and userList stay null.
        if(lanroLia_NetworkMenu.isSingle) { return; }
        networkFunctions = new List<lanroLia_NetworkFunction>();
        // Handlers are collected once here; components added later get no callbacks.
        foreach(lanroLia_NetworkFunction nf in GetComponents<lanroLia_NetworkFunction>())
        {
            networkFunctions.Add(nf);
        }
        
        playMan = GetComponent<lanroLia_NetworkPlayerManager>();
        userList = new Dictionary<NetworkPlayer, string>();

        // A new server or client is started only when no session is running; otherwise Start just
        // prepares the collections.
        if (!Network.isClient && !Network.isServer)
        {
            if (lanroLia_NetworkMenu.isServer)
            {
                Debug.Log("Start Server");
                StartServer();
            }
            else
            {
                Debug.Log("Join Server");
                JoinServer(lanroLia_NetworkMenu.connectToServer);
            }
        }
    }

    void OnServerInitialized()
    {
        Debug.Log("Server is running!");
        foreach (lanroLia_NetworkFunction nf in networkFunctions)
        {
            nf.serverStarted();
        }
    }
    void OnPlayerDisconnected(NetworkPlayer player)
    {
        Debug.Log("Cleaning up after player " + player);
        // The player's buffered RPCs and objects are removed before handlers run. The indexer
        // below needs the player to be in userList, which OnPlayerConnected ensures on the server.
        Network.RemoveRPCs(player);
		Network.DestroyPlayerObjects(player);

        foreach (lanroLia_NetworkFunction nf in networkFunctions)
        {
            nf.PlayerDisconnected(userList[player]);
        }

        userList.Remove(player);
    }

    void OnPlayerConnected(NetworkPlayer player)
    {
        // Server side: the new player gets a fresh GUID by RPC and is recorded, then every handler
        // is told. In spectator mode the newcomer is also made leader for all.
        string id = generatePlayerId();
        GetComponent<NetworkView>().RPC("setGUIfromServer", player, id);
        Debug.Log("A Player Connected! GUI; " + id);
        userList.Add(player, id);


        foreach (lanroLia_NetworkFunction nf in networkFunctions)
        {
            nf.playerConnected(id);
        }

        if (lanroLia_XML.spectatorMode)
        {
            Debug.Log("Setting new user as Leader");
            GetComponent<NetworkView>().RPC("setCurrentLeader", RPCMode.All, id);

        }
        else
        {
            Debug.Log("Not setting leader: " + playMan.PlayerCount());
        }

    }

    string generatePlayerId()
    {
        return System.Guid.NewGuid().ToString();
    }

    void OnFailedToConnect(NetworkConnectionError error)
    {
        lanroLia_Notification.Warning("Connection failed: " + error.ToString());
    }


    /// <summary>
    /// Client-side reply from the server. A normal client goes live and announces its GUID and name
    /// to the others. A spectator client only registers itself as a spectator with thisIsASync
    /// false and leaves isLife unchanged.
    /// </summary>
    [RPC]
    public void setGUIfromServer(string id)
    {
        Debug.Log("Got my GUI: " + id);
        lanroLia_NetworkMenu.guid = id;
        if (!lanroLia_XML.spectatorMode)
        {
            isLife = true;
            GetComponent<NetworkView>().RPC("shareMyName", RPCMode.Others, lanroLia_NetworkMenu.guid, lanroLia_NetworkMenu.playerName);
        }
        else
        {
            GetComponent<NetworkView>().RPC("addMeAsSpectator", RPCMode.Others, lanroLia_NetworkMenu.guid, false);
        }
    }
    

    void Update()
    {
        // F11 toggles fullscreen, Escape quits only when allowESCButton is set, and C returns to
        // the main menu.
        if(Input.GetKeyDown(KeyCode.F11))
        {
            Screen.fullScreen = !Screen.fullScreen;
        }

        if (Input.GetKeyDown(KeyCode.Escape) && lanroLia_XML.allowESCButton)
        {
            Network.Disconnect();
            Cursor.visible = true;
            Debug.Log("Quit");
            UnityEngine.Application.Quit();
        }

        if (Input.GetKeyDown(KeyCode.C))
        {
            goBackToMainMenu();
        }
    }

    /// <summary>
    /// Disconnects first, then fades out with returnToMainMenu as the fader's callback; a
    /// lanroLia_SceneManager and a lanroLia_Fade must exist in the scene.
    /// </summary>
    public void goBackToMainMenu()
    {
        Network.Disconnect();
        Cursor.visible = true;
        lanroLia_SceneManager panoMan = FindObjectOfType<lanroLia_SceneManager>();
        lanroLia_Fade fader = FindObjectOfType<lanroLia_Fade>();

        fader.FadeOut(panoMan.returnToMainMenu, 1f, false);
    }
    

    void JoinServer(HostData hostData)
    {
        Debug.Log("Connecting to " + hostData.ip[0] + ":" + hostData.port);
        // The host is stored after connecting so a lost connection can retry the same host.
        Network.Connect(hostData,lanroLia_NetworkMenu.confPassword);
        reconnectHostData = hostData;
    }



    void OnConnectedToServer()
    {
        Debug.Log("Client is running!");
        // A nonzero count means this connection came from a reconnect, so the user is told the
        // conference resumed before the count is reset.
        if (reconnectTires > 0)
        {
            lanroLia_Notification.Info("Resumed last conference!");
        }
        reconnectTires = 0;
    }
    void OnDisconnectedFromServer(NetworkDisconnection info)
    {
        isLife = false;

        // Servers skip reconnect handling. Example: a first LostConnection with reconnectTires 0
        // retries and sets it to 1; a second loss before reconnecting hits the limit and shows the
        // closed message.
        if (!lanroLia_NetworkMenu.isServer)
        {
            Debug.Log("Network Disconnection: " + info.ToString());

            if (info == NetworkDisconnection.LostConnection && reconnectHostData != null && reconnectTires < reconnectLimit)
            {
                Debug.Log("Trying to reconnect to last known Server... Try" + reconnectTires + " of " + reconnectLimit);
                reconnectTires++;
                JoinServer(reconnectHostData);
            }
            else
            {
                lanroLia_Notification.Warning("The Host has closed the conference.");
            }

        }
      
    }

    /// <summary>
    /// Called from lanroLia_NetworkPlayerManager.setLeader; forwards to every handler, including
    /// that manager.
    /// </summary>
    public void leaderChanged(string old, string leader)
    {
        foreach (lanroLia_NetworkFunction nf in networkFunctions)
        {
            nf.OnLeaderChanged(old,leader);
        }

    }





}
