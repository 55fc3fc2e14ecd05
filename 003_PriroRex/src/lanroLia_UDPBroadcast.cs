/*
 * Finds or advertises a conference host on the local network with UDP broadcasts. A host calls
 * StartAnnounceBroadCasting, and Update then sends a fixed ready string about once per second. A
 * searcher calls StartSearchBroadCasting, which opens the socket and starts an asynchronous
 * receive loop. When Update sees a stored ready message, it stops searching and calls the join
 * delegate with the sender's IP. The receive callback runs on a pool thread, so it shares
 * lstReceivedMessages under a lock and reads time and the local IP from fields filled on the main
 * thread.
 */
using CielaSpike;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Net;
using System;
using System.Net.Sockets;
using System.Text;

public class lanroLia_UDPBroadcast : MonoBehaviour {


    public delegate void delJoinServer(string strIP);
    public delegate void delStartServer();

    enum enuState
    {
        NotActive,
        Searching,
        Announcing
    };


    struct ReceivedMessage
    {
        public float fTime;
        public string strIP;
        public bool bIsReady;


    }

    // Search and Announce
    enuState currentState = enuState.NotActive;
    UdpClient objUDPClient;
    List<ReceivedMessage> lstReceivedMessages;
    private string actualMessage = string.Empty;



    string strServerNotReady = "lanroLia_Searching";
    string strServerReady = "lanroLia_IAmAServer";
  

    /// <summary>
    /// Minimum seconds between two announcements.
    /// </summary>
    private float fIntervalMessageSending= 1;
	/// <summary>
	/// Age in seconds after which a stored message counts as expired.
	/// </summary>
	private float fTimeMessagesLive =3;
	private float	 fTimeToSearch=5;
    private float fTimeLastMessageSent;

    float fTimeSearchStarted;
    delJoinServer delWhenServerFound;
    delStartServer delWhenServerMustStarted;
    /// <summary>
    /// Every status change is logged with a [UDP] prefix; Message exposes it read-only.
    /// </summary>
    private string strMessage {
        get {
            return actualMessage;
        }
        set {
            actualMessage = value;
            Debug.Log("[UDP] " + actualMessage);
        }
    }

	public string Message{
		get { 
			return strMessage;
		}

	}

    // Use this for initialization
    void Awake() {
		lstReceivedMessages = new List<ReceivedMessage>();
        // Unity APIs are main-thread only, so time and the local IP are copied into fields that
        // the receive callback can read.
        timeMirror = Time.time;
        ipMirror = Network.player.ipAddress;
    }

	// Update is called once per frame
	void Update() {
        if (stop)
        {
            currentState = enuState.NotActive;
            objUDPClient.Close();
        }

        // The payload follows the state, so while announcing it is the ready string.
        // CONFERENCE_BROADCAST_IP, when set, replaces the broadcast address.
        if (currentState == enuState.Announcing
				&& Time.time > fTimeLastMessageSent + fIntervalMessageSending) 
        {
            timeMirror = Time.time;
            byte[] bytBufferSend = Encoding.ASCII.GetBytes(currentState == enuState.Announcing ?
					strServerReady:strServerNotReady);
				objUDPClient.Send (bytBufferSend
					,bytBufferSend.Length
					,new IPEndPoint(IPAddress.Parse(Environment.GetEnvironmentVariable("CONFERENCE_BROADCAST_IP") ?? IPAddress.Broadcast.ToString()),lanroLia_XML.updBroadcastPort));
				fTimeLastMessageSent = Time.time;
				if (currentState == enuState.Searching) {
					bool bFound = false;
					while (bFound==false
						&& lstReceivedMessages.Count>0) {
						foreach (ReceivedMessage objMessageToDelete in lstReceivedMessages) {
							if (Time.time > objMessageToDelete.fTime + fTimeMessagesLive) {
								lstReceivedMessages.Remove (objMessageToDelete);
								break;
							}

							if (lstReceivedMessages[lstReceivedMessages.Count-1].Equals(objMessageToDelete)) {
								bFound = true;
							}
						}
					}
				}
			}

			// Checked each frame under the receive lock; the first ready message stops the search
			// and hands its IP to the join delegate.
			if (currentState == enuState.Searching) {
            timeMirror = Time.time;
				lock (lstReceivedMessages) {
				foreach (ReceivedMessage objReceivedMessage in lstReceivedMessages) {
					if (objReceivedMessage.bIsReady == true) {
						StopSearching ();
						strMessage = "Server was Found.";
						delWhenServerFound (objReceivedMessage.strIP);
						break;
					}
				}
				}
			}
	}

	/// <summary>
	/// Started through StartCoroutineAsync; yields Ninja.JumpBack before the first BeginReceive on
	/// the shared client.
	/// </summary>
	IEnumerator BeginAsyncReceive ()
	{
		yield return Ninja.JumpBack;

		objUDPClient.BeginReceive (EndAsyncReceive, objUDPClient);
	}

	/// <summary>
	/// Receive callback. A disposed or failing socket ends the loop quietly. Packets from the local
	/// IP are ignored; others are stored with the last mirrored time and flagged ready only if the
	/// text exactly equals the ready string.
	/// </summary>
	void EndAsyncReceive (System.IAsyncResult objResult)
	{
		UdpClient objClient = (UdpClient)objResult.AsyncState;
		IPEndPoint objIPEndPoint = new IPEndPoint (IPAddress.Any, 0);
		byte[] bytReceived;
		try {
			bytReceived = objClient.EndReceive (objResult, ref objIPEndPoint);
		} catch (ObjectDisposedException) {
			return;
		} catch (SocketException) {
			return;
		}
		if (bytReceived.Length > 0 && objIPEndPoint.Address.ToString ().Equals (ipMirror) == false) {
			string strReceived = ASCIIEncoding.ASCII.GetString (bytReceived);

			ReceivedMessage objReceived;
			objReceived = new ReceivedMessage ();
			objReceived.fTime = timeMirror;
			objReceived.strIP = objIPEndPoint.Address.ToString ();
			objReceived.bIsReady = (strReceived == strServerReady ? true : false);
			lock (lstReceivedMessages) {
				lstReceivedMessages.Add (objReceived);
			}
		}
        // The next receive is queued only while still searching, so after StopSearching the loop
        // ends with the next packet.
        if (currentState == enuState.Searching)
        {
            try {
                objClient.BeginReceive (EndAsyncReceive, objClient);
            } catch (ObjectDisposedException) {
            }
        }
	}

	void StartAnnouncing()
	{
		currentState = enuState.Announcing;
		strMessage = "Announcing we are a server...";

	}

	void StopAnnouncing()
	{
		currentState = enuState.NotActive;
		strMessage = "Announcements stopped.";

	}

	void StartSearching()
	{
		// Old messages are cleared before the loop starts so a ready message from an earlier
		// session cannot trigger a join.
		lstReceivedMessages.Clear ();
        this.StartCoroutineAsync(BeginAsyncReceive());
        fTimeSearchStarted = Time.time;
        currentState = enuState.Searching;
		strMessage = "Searching for other players...";


	}

    		public void StopSearching()
    {
        currentState = enuState.NotActive;
        strMessage = "Search stopped.";

    }

    public void StartSearchBroadCasting(delJoinServer connectToServer, delStartServer startServer)
    {
        // Set before searching starts, because Update calls delWhenServerFound as soon as a ready
        // message is stored.
        delWhenServerFound = connectToServer;
        delWhenServerMustStarted = startServer;
        StartBroadcastingSession();
        StartSearching();

    }

    public void StartAnnounceBroadCasting()
    {
        StartBroadcastingSession();
        StartAnnouncing();
    }

    void StartBroadcastingSession()
    {
        // Any open client is closed before a new one binds the configured port with broadcast
        // enabled.
        if (objUDPClient != null)
        {
            StopBroadCasting();
        }
        objUDPClient = new UdpClient(lanroLia_XML.updBroadcastPort);
		objUDPClient.EnableBroadcast = true;
        

        fTimeLastMessageSent = Time.time;
    }

    public void StopBroadCasting()
    {
        // State is reset before the client is closed so Update stops sending; with no open client
        // it only logs.
        if (currentState == enuState.Searching)
        {
			StopSearching ();
        }
        else if (currentState == enuState.Announcing)
        {
			StopAnnouncing ();
        }
        if (objUDPClient != null)
        {
            objUDPClient.Close();
            objUDPClient = null;
        }
		else {
			Debug.Log ("UDPCLIENT is null");
		}
    }

    long ScoreOfIP(string strIP)
    {
        long lngScore = 0;
        string strWithoutPoints = strIP.Replace(".", string.Empty);
        lngScore = long.Parse(strWithoutPoints);
        return lngScore;
    }

    bool stop = false;

    private float timeMirror;
    private string ipMirror;

    private bool startSearchingnNext;

    /// <summary>
    /// Closing the socket here makes a pending receive finish through the ObjectDisposedException
    /// branch.
    /// </summary>
    void OnDestroy()
    {

        Debug.Log("Has been Destoryed");
        if (objUDPClient != null)
        {
            objUDPClient.Close();
            objUDPClient = null;
        }
    }
}
