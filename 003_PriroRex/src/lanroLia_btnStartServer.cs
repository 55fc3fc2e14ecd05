/*
 * Button that starts a session from up to three textboxes. With none assigned it starts single
 * mode. Otherwise it starts a server with the conference name, user name and password read through
 * getText, so an empty box passes its default text.
 */
using UnityEngine;

public class lanroLia_btnStartServer : lanroLia_Execute {

	private lanroLia_NetworkMenu nm;

	public lanroLia_CustomTextbox confName;
	public lanroLia_CustomTextbox confPassword;
	public lanroLia_CustomTextbox userName;
    public bool registerOnMasterServer = true;

	// Use this for initialization
	void Start () {
		nm = FindObjectOfType<lanroLia_NetworkMenu>();
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public override void Command(){

		string conURL = string.Empty;
		string conPassword = string.Empty;
		string user = string.Empty;

		if (confName != null) {
			conURL = confName.getText();
		}
		if (confPassword != null) {
			conPassword = confPassword.getText ();
		}
        if (userName != null)
        {
            user = userName.getText();
        }

        if (confName == null && confPassword == null && userName == null)
        {
            nm.StartSingle();
        }
        else
        {
            // A conference name ending in "@@" turns spectator mode on before the server starts,
            // and the name is passed on with the suffix still in it; any unassigned box passes an
            // empty string.
            if (conURL.EndsWith("@@"))
            {
                lanroLia_XML.spectatorMode = true;
            }
            nm.StartServer(conURL, user, conPassword, registerOnMasterServer);
        }
	}
}
