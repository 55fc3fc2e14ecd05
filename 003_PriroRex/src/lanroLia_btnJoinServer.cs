using UnityEngine;
using System;

/// <summary>
/// used for: connects to server and joines it after entering pw and user ect.
/// is used: in join server network menu
/// </summary>
public class lanroLia_btnJoinServer : lanroLia_Execute {
	
	private lanroLia_ServerList sl;
	public lanroLia_CustomTextbox confPassword;
	public lanroLia_CustomTextbox userName;
	
	public bool joinAsSpectator;
	
	// Use this for initialization
	void Awake () {
		sl = FindObjectOfType<lanroLia_ServerList>();
	}
	
	// Update is called once per frame
	void Update () {
		
	}
	
	public override void Command(){

		if (joinAsSpectator) {
			// Sets a global flag that is never cleared here, so spectator mode stays on for later
			// joins.
			lanroLia_XML.spectatorMode = true;
		}

		// A user name ending in "@@" also joins as spectator; the name is still sent unchanged.
		if (userName.getText ().EndsWith ("@@")) {
			lanroLia_XML.spectatorMode=true;
		}

		sl.joinServer(userName.getText(), confPassword.getText(), lanroLia_NetworkMenu.StaticToJoinIndex);
	}
}
