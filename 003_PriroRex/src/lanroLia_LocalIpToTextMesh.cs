/*
 * Shows the device's first IPv4 address, and hides the parent object when an internet connection
 * is found.
 */
using System.Net;
using System.Net.Sockets;
using UnityEngine;
using UnityEngine.UI;

public class lanroLia_LocalIpToTextMesh : MonoBehaviour {
	public TextMesh text;

    // Use this for initialization
    void Start () {
		text.text = LocalIPAddress ();
		if (lanroLia_InternetConnectionCheck.HasInternetConnection () == true) {
			transform.parent.gameObject.SetActive (false);
		}
    }

	public string LocalIPAddress()
	{   
		IPHostEntry host;
		string localIP = string.Empty;
		host = Dns.GetHostEntry(Dns.GetHostName());
		foreach (IPAddress ip in host.AddressList)
		{
			// Only IPv4 entries count. When there is none, the empty string is returned.
			if (ip.AddressFamily == AddressFamily.InterNetwork)
			{
				localIP = ip.ToString();
				break;
			}
		}
		return localIP;
    }
}
