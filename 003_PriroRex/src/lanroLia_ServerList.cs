/*
 * Mirrors the network menu's host list as a column of join buttons under buttonParent, and works
 * only while that parent is active. Each frame it fetches the host array. When that array is a
 * different object, it walks it by index: it creates buttons for new slots, replaces those whose
 * name or guid changed and destroys those past the new end. It then keeps the new array as
 * hostList. The joinServer overloads index into that kept array, so button indices match hostList
 * positions.
 */
using UnityEngine;

public class lanroLia_ServerList : MonoBehaviour {


	//Prefabs
	public GameObject serverPrefab;

	private bool listChanged = false;
	
	//Network Info
	private HostData[] hostList;
    private HostData[] toCheckHostList;

    // Button Array
    private GameObject[] buttons;

	//OtherScripts
	lanroLia_NetworkMenu nm;
    public Transform buttonParent;

	// Use this for initialization
	void Start () {
		nm = GameObject.FindObjectOfType<lanroLia_NetworkMenu>();
		// Starts with 10 button slots; grown in Update when more hosts are listed.
		buttons = new GameObject[10];
		hostList = new HostData[0];
	}
	
	// Update is called once per frame
	void Update () 
    {
		if(! buttonParent.gameObject.activeInHierarchy) return;
		
		renewHostdata();

		if(listChanged)
		{
			if (hostList != null && toCheckHostList != null) 
			{
					int j = 0;
					// Last index of the previous list; indices above it are new hosts, and an
					// empty previous list gives -1, so every entry counts as new.
					int deleted = hostList.Length - 1;

					// The button array grows to the host count but never shrinks.
					if (buttons.Length < toCheckHostList.Length) System.Array.Resize(ref buttons, toCheckHostList.Length);

					for (int i = 0; i < toCheckHostList.Length; i++) 
					{
						bool createButton = false;

						if(deleted < i)
						{
							Debug.Log("New Sever added");
							createButton = true;
						}
						else if(! hostList[i].gameName.Equals(toCheckHostList[i].gameName) || ! hostList[i].guid.Equals(toCheckHostList[i].guid))
						{
							Debug.Log("Sever changed");
							//replace Button
							GameObject.Destroy(buttons[i]);
							buttons[i] = null;
							createButton = true;
						}

						if(createButton)
						{
							if(toCheckHostList[i] == null || toCheckHostList[i].gameName == null)
							{
								Debug.LogWarning("Recieved invalid Server informations");
								// An invalid entry gets no button, and j moves the following
								// buttons up a row; with host 1 invalid, host 2 lands at y -1
								// instead of -2.
								j++;
								continue;
							}
							
							GameObject go = (GameObject)Instantiate(serverPrefab, Vector3.zero, Quaternion.identity);
							go.transform.parent = buttonParent;
							go.transform.localPosition = new Vector3(0, -i + j, 0);
							go.transform.localRotation = Quaternion.Euler(90,0,0);
							go.transform.localScale = new Vector3(1, 0.1f, 0.08f);
							TextMesh t = go.GetComponentInChildren<TextMesh>();

                            string serverName = toCheckHostList[i].gameName;
                            // Names over 11 characters are cut to 11 and followed by three dots.
                            if (serverName.Length > 11) serverName = serverName.Substring(0, 11) + "...";

							t.text = "Enter Conference: " + serverName;
							// The button keeps its host index for the joinServer overloads.
							go.GetComponent<lanroLia_btnJoinMenu>().myIndex = i;
							buttons[i] = go;
						}

					} 
					
                    //remove deleted buttons
					if(hostList.Length > toCheckHostList.Length)
					{
						for(int i = toCheckHostList.Length; i < hostList.Length; i++)
						{
							GameObject.Destroy(buttons[i]);
							buttons[i] = null;
						}
					}
					
                    // set the HostData in the old state 
					hostList = toCheckHostList;

			} //end: if (hostList !=null)
		}
		
		listChanged = false;
	}

	//check sever host datas for changes
	public void renewHostdata()
	{
		toCheckHostList = nm.getHostData();
		// Compares array references, not contents, so a change is seen only when getHostData
		// returns a different array.
		if(hostList != toCheckHostList)
		{
		   listChanged = true;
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
