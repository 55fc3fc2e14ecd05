/*
 * Runs the main-menu flow for hosting, joining or playing a panorama tour alone.
 * StartServerSearchAndSetup picks the path from lanroLia_XML settings: host or single start, a
 * direct IP join, or a UDP broadcast search that feeds found servers into AddLocalServer. AllHosts
 * merges those local entries with the master-server host list, and each update of the merged list
 * can trigger an auto-join of its first entry. Each start or join path sets the static isServer,
 * isSingle and Scene fields. These fields stay readable after loadLevel destroys this object two
 * seconds later.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;
using UnityEngine.Events;

public class lanroLia_NetworkMenu : MonoBehaviour {

	public static string guid = String.Empty;
	public static string playerName = "Player";
	public static string gameName = "Server";
	public static string Scene = "PanoOnly";
	public static string confPassword = String.Empty;
	public static int maxPlayers = 200;
	public static int port = 6666;
	public static bool registerOnMasterServer = true;

	private static int toJoinIndex;

	public lanroLia_PanelButton loginPasswordField;

	public GameObject PanoramaSceneObjects;

	public static bool isSingle;
	public static bool isServer;

	//Server Searching
	private bool isRefreshingHostList;
	private HostData[] onlineHostList;
	public string toLoadScene = "PanoramaScene";
	public float autorefresh = 3;
	float counter;
	private lanroLia_PanelControlMainMenuCustomizer menuControl;

	//Uses DataHashingBecause of copyproperty Network marker
	public static string TypeName{
		get{
			// The master server lists hosts by this game type, a fixed prefix plus the MD5 of the
			// license store's "dbid" value. Only installs whose dbid values match see each other's
			// hosts.
			return "MiteTra" + calchashstring (LicenseStore.Instance.GetString ("dbid", "47"));
		}
	}
	
	public static int StaticToJoinIndex{
		get{
			return toJoinIndex;
		}
	}

	//Join a game, only used for a ip list..not online games
	public int ToJoinIndex{
		get{
			return toJoinIndex;
		}
		set{ 
			toJoinIndex = value;
			// The index points into the merged list, with local entries first. The password field
			// is shown only when the chosen host is password protected.
			loginPasswordField.gameObject.SetActive(AllHosts[toJoinIndex].passwordProtected); 
		}
	}
	
	lanroLia_UDPBroadcast udpBroadcaster;

	private static string calchashstring(string file){
		
		byte[] bytes = System.Text.Encoding.Default.GetBytes(file);
		
		MD5CryptoServiceProvider cryptoServiceProvider = 
			new MD5CryptoServiceProvider();
		byte[] hash = cryptoServiceProvider.ComputeHash(bytes);
		
		StringBuilder hashString = new StringBuilder();
		// Each of the 16 hash bytes becomes two lowercase hex digits, which gives a 32-character
		// string.
		for (int i = 0; i < hash.Length; i++) {
			hashString.Append(hash[i].ToString ("x2"));
		}
		
		return hashString.ToString();
	}

	private HostData[] AllHosts {
		get{	
			// A new array is built on every read: broadcast-found servers come first, then the
			// last master-server list if one has arrived.
			List<HostData> allHosts = new List<HostData> ();

			allHosts.AddRange(localHostData);

			if(onlineHostList!=null)
				allHosts.AddRange(onlineHostList);
			return allHosts.ToArray();
		}
	}

	void Start(){
		// A new GUID for each run is copied into every HostData this menu builds.
		guid = Guid.NewGuid().ToString();
		Scene = toLoadScene;
		menuControl = GetComponent<lanroLia_PanelControlMainMenuCustomizer>();
		sceneManager = FindObjectOfType<lanroLia_SceneManager> ();
		udpBroadcaster = FindObjectOfType<lanroLia_UDPBroadcast> ();
		localHostData = new List<HostData> ();
	}

	private List<HostData> localHostData;

	/// <summary>
	/// Add IPs of Servers you have found in the network
	/// </summary>
	/// <param name="ip">Ip of found server..</param>
	public void AddLocalServer(string ip){
		//check if ip is already in the list
		foreach (HostData hd in localHostData) {
			// Duplicates are matched on the first IP only, so each address is added once.
			if(hd.ip[0] == ip)
				return;
		}

		//Create new fake hostdata
		HostData fake = new HostData ();
		fake.gameType = TypeName;
		fake.gameName = "Local " + ip.Split ('.')[3];
		fake.guid = guid;
		fake.ip = new string[1];
		fake.ip [0] = ip;
		fake.port = 6666;
		// The scene name travels in comment, and JoinServer copies it into Scene.
		fake.comment = "PanoramaScene";
		fake.playerLimit = 200;
		fake.useNat = false;
		fake.connectedPlayers = 1;
		fake.passwordProtected = false;
		localHostData.Add (fake);
		OnServerListWasUpdated ();
	}

	/// <summary>
	/// Called by the search when no server was found but others are looking too
	/// </summary>
	public void NoServerFoundButOthersAreLookingToo(){
	}

	lanroLia_SceneManager sceneManager;


	public lanroLia_PanelControl autoJoinCancel;

	/// <summary>
	/// Starts the server searching and setup.
	/// </summary>
	public void StartServerSearchAndSetup(){
		// Without the tour folder under the data path, the menu deactivates and no search, host or
		// join starts.
		if(!System.IO.Directory.Exists(lanroLia_SceneManager.DataFilePath+"/"+lanroLia_SceneManager.DataTourPath)){
			lanroLia_Notification.Warning("Tour folder not found: " + lanroLia_SceneManager.DataTourPath);
			this.gameObject.SetActive(false);
			return;
		}

		if (lanroLia_XML.automaticHostServer) {
			if (!lanroLia_XML.automaticStartSingle) {
				// In LAN mode the server never registers with the master server, whatever
				// registerOnline says.
				StartServer (lanroLia_XML.conferenceName, lanroLia_XML.conferenceUsername, lanroLia_XML.conferencePassword, lanroLia_XML.lanMode?false:lanroLia_XML.registerOnline);
			} else 
				StartSingle ();
		} else if (lanroLia_XML.ipJoin) {
			JoinServer (lanroLia_XML.conferenceIp, lanroLia_XML.conferenceUsername, lanroLia_XML.conferencePassword);
		} else {
			try	{
				// The broadcaster reports each server it finds through AddLocalServer. A socket
				// error is only logged and leaves the menu without a local search.
				udpBroadcaster.StartSearchBroadCasting(AddLocalServer, NoServerFoundButOthersAreLookingToo);
			} catch(SocketException ex){
				Debug.LogWarning ("Socket Exception: " + ex.Message);
			}
		}
		

		// The first master-server refresh runs half a second later, and only if the internet check
		// passes. Later refreshes are rescheduled by the master-server handlers.
		if(lanroLia_InternetConnectionCheck.HasInternetConnection())
			Invoke ("RefreshHostList", 0.5f);

		if (lanroLia_XML.autoJoin)
						autoJoinCancel.fadeIn ();

	}



	void Update(){
		if (Input.GetKeyDown (KeyCode.N)) {
			// N toggles between menu 3 and menu 0.
			if(!menuControl.menus[3].activeInHierarchy){
				menuControl.changeMenu(3);
			}else
				menuControl.changeMenu(0);
				
		}
	}

	public void StartServer(string gameName, string playerName, string confPassword, bool registerOnMasterServer){
		if (lanroLia_XML.spectatorMode) {
				lanroLia_CameraModeDependent[] cameraModeDependentObjects = FindObjectsOfType(typeof(lanroLia_CameraModeDependent)) as lanroLia_CameraModeDependent[];

				foreach(lanroLia_CameraModeDependent mCMD in cameraModeDependentObjects)
				{
					if(mCMD.DestroyInSpectator)
						Destroy(mCMD.gameObject);
				}
			}
		lanroLia_NetworkMenu.gameName = gameName;
		lanroLia_NetworkMenu.playerName = playerName;
		lanroLia_NetworkMenu.confPassword = confPassword;
		lanroLia_NetworkMenu.registerOnMasterServer = registerOnMasterServer;
		// The statics are written before the private overload runs, so they are in place when
		// loadLevel spawns the tour.
		StartServer ();
	}

	public void StartSingle(){
		lanroLia_XML.spectatorMode = false;
		playerName = lanroLia_XML.conferenceUsername;
		isServer = true;
		isSingle = true;
		Scene = toLoadScene;
		loadLevel ();		
		udpBroadcaster.StopBroadCasting ();
	}
	
	private void StartServer(){
		isServer = true;
		isSingle = false;
		Scene = toLoadScene;

		loadLevel ();

		udpBroadcaster.StopBroadCasting ();
		// Searching stops before announcing starts, so this host now advertises itself rather than
		// looking for others.
		udpBroadcaster.StartAnnounceBroadCasting ();

		if (lanroLia_XML.changeAutoPano) {
			sceneManager.automaticMode (lanroLia_XML.panoTime, true);
		}

	}
	
	public void JoinServer(string uName, string cPassword, HostData hostData){
		playerName = uName;
		confPassword = cPassword;
		JoinServer (hostData);
	}

	public void JoinServer(string ip, string uName, string cPassword){
		playerName = uName;
		confPassword = cPassword;
		// A direct IP join has no master-server entry, so a HostData is built with the fixed port
		// 6666 and the local scene name.
		HostData fake = new HostData ();
		fake.gameType = TypeName;
		fake.gameName = gameName;
		fake.guid = guid;
		fake.ip = new string[1];
		fake.ip [0] = ip;
		fake.port = 6666;
		fake.comment = toLoadScene;
		fake.playerLimit = 200;
		fake.useNat = false;
		fake.connectedPlayers = 1;
		fake.passwordProtected = false;
		JoinServer (fake);
	}
	
	public void JoinServer(HostData hostData){
		isServer = false;
		isSingle = false;
		if (lanroLia_XML.spectatorMode) {
			lanroLia_CameraModeDependent[] cameraModeDependentObjects = FindObjectsOfType(typeof(lanroLia_CameraModeDependent)) as lanroLia_CameraModeDependent[];
			foreach(lanroLia_CameraModeDependent mCMD in cameraModeDependentObjects)
			{
				if(mCMD.DestroyInSpectator)
					Destroy(mCMD.gameObject);
			}
		}
		// connectToServer is static, so the chosen host outlives this menu object.
		connectToServer = hostData;
		// Local entries carry "PanoramaScene" here and direct IP joins carry toLoadScene.
		Scene = hostData.comment;
		udpBroadcaster.StopBroadCasting ();
	
		loadLevel ();
		
	}

	private void loadLevel(){
		lanroLia_btnSlideshow.autoOpendSlideshows.Clear ();
		GameObject panoramaScene = (GameObject)Instantiate (PanoramaSceneObjects);

		GetComponent<lanroLia_PanelControl> ().fadeOut ();

		OnTourStart.Invoke ();

		// The delay lets the panel fade-out started above run before the menu object is destroyed.
		Invoke ("destroyThisObject", 2);
	}

	private void destroyThisObject(){
		Destroy(this.gameObject);
	}

	public UnityEngine.Events.UnityEvent OnTourStart;
	private bool ready;

	public HostData[] getHostData(){
		return AllHosts;
	}

	//Server searching
	private void RefreshHostList()
	{
			// LAN mode never contacts the master server, and this stops the refresh cycle.
			if(!lanroLia_XML.lanMode){
		Debug.Log ("Refreshing Host List");
		isRefreshingHostList = true;
		MasterServer.RequestHostList (TypeName);
			}else
		Debug.Log ("Lan mode, no network refresh");
	}

	public static HostData connectToServer;

	IEnumerator Timeout() {

		yield return new WaitForSeconds(5.0f);
		if (isRefreshingHostList) {
			Debug.Log("Server Refresh timed out");
			isRefreshingHostList = false;
			onlineHostList = MasterServer.PollHostList();
			OnServerListWasUpdated();
		}
	}
	
	void OnMasterServerEvent(MasterServerEvent msevent) {
		Debug.Log ("Master Server Event: " + msevent);
		if (msevent == MasterServerEvent.HostListReceived) {
			onlineHostList = MasterServer.PollHostList();
			Debug.Log ("Recieved Host List :" + onlineHostList.Length);
			isRefreshingHostList = false;
			// Each received list replaces the online list and schedules the next refresh
			// autorefresh seconds later, so polling goes on while this object lives.
			Invoke("RefreshHostList", autorefresh);
			OnServerListWasUpdated();
		}
	}

	//Join the first known server automatically if auto join is enabled
	private void OnServerListWasUpdated(){
		HostData[] allHosts = AllHosts;

		// allHosts[0] is the first local server if any were found, else the first online host.
		if (lanroLia_XML.autoJoin && allHosts.Length > 0) {
			JoinServer(lanroLia_XML.conferenceUsername, lanroLia_XML.conferencePassword, allHosts[0]);
			// autoJoin is cleared so later list updates don't join a second time.
			lanroLia_XML.autoJoin = false;
			autoJoinCancel.FadeOut();
		}
	}


	private void OnFailedToConnectToMasterServer(NetworkConnectionError error) {
		Debug.LogError("No Response from Master Server: Server is not running or can't be reached: " + error);
		isRefreshingHostList = false;
		// After a master-server failure the refresh is retried every autorefresh seconds.
		Invoke("RefreshHostList", autorefresh);
	}

	private void createFakeHoslistForLanMode(){
		HostData data = new HostData();
		data.gameName = "FakeGameName";
		data.port = 6666;
	}
}
