/*
 * Join button: it sets the network menu's join target to myIndex, then switches the main menu to
 * menu 2.
 */
using UnityEngine;

public class lanroLia_btnJoinMenu : lanroLia_Execute
{

    lanroLia_PanelControlMainMenuCustomizer mmpc;
    public int myIndex;


    // Use this for initialization
    void Start()
    {
        mmpc = FindObjectOfType<lanroLia_PanelControlMainMenuCustomizer>();
    }

    public override void Command()
    {
        // The target is set before the menu switch, so menu 2 opens with this index already in
        // place.
        FindObjectOfType<lanroLia_NetworkMenu>().ToJoinIndex = myIndex;
        mmpc.changeMenu(2);
    }
}
