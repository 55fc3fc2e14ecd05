/*
 * Server list that also collects local servers added by IP. Each frame while buttonParent is
 * active, it fetches the network menu's host array and copies it into toCheckFinalHostData.
 * Buttons are rebuilt when that array object changed or when AddLocalServer produced a new local
 * list. Buttons are compared by index against finalHostData, the copy kept from the last rebuild,
 * and joinServer indexes hostList. The local list is swapped into localHostData, but the button
 * pass walks only the network host array.
 */
using System.Collections.Generic;
using UnityEngine;

public class lanroLia_ServerListAdvanced : MonoBehaviour
{
    public GameObject serverPrefab;

    private bool listChanged = false;
    private bool localListChanged = false;

    //Network Info
    private HostData[] hostList;
    private HostData[] toCheckHostList;

    // Button Array
    private GameObject[] buttons;

    //OtherScripts
    lanroLia_NetworkMenu nm;
    private lanroLia_UDPBroadcast udpBroadcaster;
    public Transform buttonParent;

    /// <summary>
    /// Local hosts as of the last rebuild, compared by reference with toCheckLocalHostData to spot
    /// additions.
    /// </summary>
    private List<HostData> localHostData;
    /// <summary>
    /// Pending local hosts; AddLocalServer replaces this with a new list on each call.
    /// </summary>
    private List<HostData> toCheckLocalHostData;

    /// <summary>
    /// Host list as of the last rebuild, used to compare names and guids by index.
    /// </summary>
    private List<HostData> finalHostData;
    /// <summary>
    /// Fresh copy of the network hosts, built on every renewHostdata call.
    /// </summary>
    private List<HostData> toCheckFinalHostData;


    // Use this for initialization
    void Start()
    {
        nm = GameObject.FindObjectOfType<lanroLia_NetworkMenu>();
        udpBroadcaster = GameObject.FindObjectOfType<lanroLia_UDPBroadcast>();
        buttons = new GameObject[10];
        hostList = new HostData[0];
        localHostData = new List<HostData>();
        // Both start as the same list, so no local change is reported until AddLocalServer runs.
        toCheckLocalHostData = localHostData;
        finalHostData = new List<HostData>();
    }

    // Update is called once per frame
    void Update()
    {
        if (!buttonParent.gameObject.activeInHierarchy) return;
        renewHostdata();

        if (listChanged || localListChanged)
        {
            if (hostList != null && toCheckHostList != null)
            {
                int j = 0;
                // Counts against the kept list; with nothing kept yet it is -1, so every entry
                // counts as new.
                int deleted = finalHostData.Count - 1;

                if (buttons.Length < toCheckHostList.Length) System.Array.Resize(ref buttons, toCheckHostList.Length);

                for (int i = 0; i < toCheckHostList.Length; i++)
                {
                    bool createButton = false;

                    if (deleted < i)
                    {
                        Debug.Log("New Sever added");
                        createButton = true;
                    }
                    else if (!finalHostData[i].gameName.Equals(toCheckHostList[i].gameName) || !finalHostData[i].guid.Equals(toCheckHostList[i].guid))
                    {
                        Debug.Log("Sever changed");
                        //replace Button
                        GameObject.Destroy(buttons[i]);
                        buttons[i] = null;
                        createButton = true;
                    }

                    if (createButton)
                    {
                        if (toCheckHostList[i] == null || toCheckHostList[i].gameName == null)
                        {
                            Debug.LogWarning("Recieved invalid Server informations");
                            j++;
                            continue;
                        }

                        GameObject go = (GameObject)Instantiate(serverPrefab, Vector3.zero, Quaternion.identity);
                        go.transform.parent = buttonParent;
                        go.transform.localPosition = new Vector3(0, -i + j, 0);
                        go.transform.localRotation = Quaternion.Euler(90, 0, 0);
                        go.transform.localScale = new Vector3(1, 0.1f, 0.08f);
                        TextMesh t = go.GetComponentInChildren<TextMesh>();

                        string serverName = toCheckHostList[i].gameName;
                        if (serverName.Length > 11) serverName = serverName.Substring(0, 11) + "...";

                        t.text = "Enter Conference: " + serverName;
                        go.GetComponent<lanroLia_btnJoinMenu>().myIndex = i;
                        buttons[i] = go;
                    }

                }

                //remove deleted buttons
                if (finalHostData.Count > toCheckFinalHostData.Count)
                {
                    for (int i = toCheckFinalHostData.Count; i < finalHostData.Count; i++)
                    {
                        GameObject.Destroy(buttons[i]);
                        buttons[i] = null;
                    }
                }

                // set the HostData in the old state 
                finalHostData = toCheckFinalHostData;
                // The new lists are kept so the next frame compares against them.
                hostList = toCheckHostList;
                localHostData = toCheckLocalHostData;

            }
        }
        // Both flags are cleared here; renewHostdata sets them again if a list still differs.
        listChanged = false;
        localListChanged = false;
    }

    /// <summary>
    /// Builds a HostData for a local server at the given IP, using the network menu's type name and
    /// guid and the configured port, with no password and no NAT.
    /// </summary>
    public void AddLocalServer(string ip)
    {
        HostData hostData = new HostData();

        hostData.gameType = lanroLia_NetworkMenu.TypeName;
        hostData.gameName = "Local Conference";
        hostData.guid = lanroLia_NetworkMenu.guid;
        hostData.ip = new string[1];
        hostData.ip[0] = ip;
        hostData.port = lanroLia_XML.port;
        hostData.comment = "PanoramaScene";
        hostData.playerLimit = 200;
        hostData.useNat = false;
        hostData.connectedPlayers = 1;
        hostData.passwordProtected = false;

        // A new list is made instead of adding in place so renewHostdata sees a different
        // reference and flags the change; adding to the shared list would leave both references
        // equal.
        toCheckLocalHostData = new List<HostData>(toCheckLocalHostData);
        toCheckLocalHostData.Add(hostData);
    }

    public void NoServerFoundButOthersAreLookingToo()
    {

    }

    //check sever host datas for changes
    public void renewHostdata()
    {
        toCheckHostList = nm.getHostData();
        // A new list on every call, so toCheckFinalHostData is never the same object as
        // finalHostData.
        toCheckFinalHostData = new List<HostData>(toCheckHostList);
        if (hostList != toCheckHostList)
        {
            listChanged = true;
        }

        if (localHostData != toCheckLocalHostData)
        {
            localListChanged = true;
        }
    }

    public void joinServer(string ip, string uName, string cPassword)
    {
        nm.JoinServer(ip, uName, cPassword);
    }

    public void joinServer(string uName, string cPassword, int i)
    {
        nm.JoinServer(uName, cPassword, hostList[i]);
    }

    public void joinServer(int i)
    {
        nm.JoinServer(hostList[i]);
    }
}
