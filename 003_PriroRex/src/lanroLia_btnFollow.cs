/*
 * Follow button. On command it turns off its own collider and its parent's collider, fades out the
 * gesture menu, and starts a slave teleport through the network teleport tool.
 */
using UnityEngine;

public class LANROLIA_btnFollow : lanroLia_Execute {

    lanroLia_NetToolPanoTeleport netToolTeleport;
    lanroLia_MenuGesture menuGesture;

	// Use this for initialization
	void Start () {
        netToolTeleport = FindObjectOfType<lanroLia_NetToolPanoTeleport>();
        menuGesture = FindObjectOfType<lanroLia_MenuGesture>();
        
    }
	
	// Update is called once per frame
	void Update () {
	    // The teleport tool may appear after Start, so the lookup is retried each frame until it
	    // is found.
	    if (netToolTeleport == null) {
            netToolTeleport = FindObjectOfType<lanroLia_NetToolPanoTeleport>();
        }
	}

    public override void Command() {
        GetComponent<Collider>().enabled = false;
        menuGesture.FadeOutIMenu = true;
        transform.parent.GetComponent<Collider>().enabled = false;
        netToolTeleport.slaveTeleport();
    }
}
