/*
 * In spectator mode, activates the screensaver when a named participant is counted after a
 * connection, and deactivates it once none remain after a disconnect. Activate and DeActivate
 * forward directly. Counts come from the lanroLia_NetworkPlayerManager that Start finds on the
 * same object.
 */
using UnityEngine;

public class lanroLia_NetworkScreensaver : lanroLia_NetworkFunction {

    lanroLia_ScreenSaver screensaver;
    lanroLia_NetworkPlayerManager netMan;

    public override void OnLeaderChanged(string old, string leader)
    {
    }

    public override void playerConnected(string id)
    {
        if(lanroLia_XML.spectatorMode)
        {
            if (netMan.PlayerCount() > 0)
            {
                screensaver.activate();
            }
        }

    }

    public override void PlayerDisconnected(string id)
    {
        if (lanroLia_XML.spectatorMode)
        {
            if (netMan.PlayerCount() <= 0)
            {
                screensaver.deactivate();
            }
        }
    }

    public override void serverStarted()
    {
    }

    // Use this for initialization
    void Start () {

        screensaver = FindObjectOfType<lanroLia_ScreenSaver>();
        netMan = GetComponent<lanroLia_NetworkPlayerManager>();
	}
	
    public void Activate()
    {
        screensaver.activate();
    }

    public void DeActivate()
    {
        screensaver.deactivate();
    }
}
