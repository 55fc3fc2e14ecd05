/*
 * Laser button. On command it turns off its own collider and its parent's collider, so neither can
 * be hit again. It then tells the gesture menu to fade out and asks the network tool to spawn a
 * local red dot.
 */
using UnityEngine;

public class LANROLIA_btnLaser : lanroLia_Execute {

    lanroLia_NetToolReddot netToolReddot;
    lanroLia_MenuGesture menuGesture;

	// Use this for initialization
	void Start () {
        netToolReddot  = FindObjectOfType<lanroLia_NetToolReddot>();
        menuGesture = FindObjectOfType<lanroLia_MenuGesture>();
    }
	
	// Update is called once per frame
	void Update () {
	    // The network tool may appear only after Start, so the lookup is retried each frame until
	    // it is found.
	    if (netToolReddot == null) {
            netToolReddot = FindObjectOfType<lanroLia_NetToolReddot>();
        }
	}

    public override void Command() {
        GetComponent<Collider>().enabled = false;
        transform.parent.GetComponent<Collider>().enabled = false;
        menuGesture.FadeOutIMenu = true;
        netToolReddot.localReddotSpawn();
    }
}
