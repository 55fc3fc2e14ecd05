/*
 * Button that moves the menu down, or up when invertDirection is set; Start finds the menu.
 */
using UnityEngine;

public class lanroLia_btnMenuControl : lanroLia_Execute {

    public lanroLia_MenuBehavior panelCrtl;

    public bool invertDirection;


	// Use this for initialization
	void Start () {
        panelCrtl = FindObjectOfType<lanroLia_MenuBehavior>();
    }

    public override void Command() {

        if (!invertDirection)
            panelCrtl.down();
        else
            panelCrtl.up();
    }
}
