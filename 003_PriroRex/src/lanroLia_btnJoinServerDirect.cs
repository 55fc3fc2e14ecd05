using UnityEngine;

/// <summary>
/// Joins a server from the address, user name and password text boxes.
/// </summary>
public class lanroLia_btnJoinServerDirect : lanroLia_Execute
{

    lanroLia_ServerList sl;
    public lanroLia_CustomTextbox ip, confPassword, userName;

    // Use this for initialization
    void Awake()
    {
        sl = FindObjectOfType<lanroLia_ServerList>();
    }

    // Update is called once per frame
    void Update()
    {

    }

    public override void Command()
    {
        sl.joinServer(ip.getText(), userName.getText(), confPassword.getText());
    }






}
