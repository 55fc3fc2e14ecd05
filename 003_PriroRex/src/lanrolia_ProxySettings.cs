/*
 * Proxy setup panel shown during startup. Start fills the server, port and user fields from
 * encrypted player prefs. ConnectViaProxy stores the trimmed values, passes them with the password
 * to lanroLia_XML and marks the proxy enabled. ProceedWithStartup marks it disabled. Both buttons
 * then hide the panel and continue the startup connection check. The password is passed on but not
 * stored in prefs, so Start never fills its field.
 */
using UnityEngine;
using UnityEngine.UI;

public class lanroLia_ProxySettings : MonoBehaviour 
{

	public lanroLia_StartUp startUp;
	
	public InputField server;
	public InputField port;
	public InputField username;
	public InputField password;
	
	// Use this for initialization
	void Start () 
	{ 
		EncryptedPlayerPrefs.SetInt("enc_proxyEnabled",1);
		server.text = EncryptedPlayerPrefs.GetString("enc_proxyServer",string.Empty);
		port.text = EncryptedPlayerPrefs.GetString("enc_proxyPort",string.Empty);//this is saved for the next startup
        username.text = EncryptedPlayerPrefs.GetString("enc_proxyUser",string.Empty);//this is saved for the next startup
        
	}

	// Update is called once per frame
	void Update () 
	{
		
	}
	
	public void ConnectViaProxy()
	{
		EncryptedPlayerPrefs.SetInt("enc_proxyEnabled",1);
		EncryptedPlayerPrefs.SetString("enc_proxyServer",server.text.Trim());
		EncryptedPlayerPrefs.SetString("enc_proxyPort",port.text.Trim());
		EncryptedPlayerPrefs.SetString("enc_proxyUser",username.text.Trim());
        lanroLia_XML.SetProxySettings(server.text.Trim(), port.text.Trim(), username.text.Trim(), password.text.Trim());
		gameObject.SetActive(false);
		startUp.StartConnectionCheck();
	}
	
	public void ProceedWithStartup()
	{
		EncryptedPlayerPrefs.SetInt("enc_proxyEnabled",0);
		gameObject.SetActive(false);
		startUp.StartConnectionCheck();
	}
}
