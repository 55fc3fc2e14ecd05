/*
 * Button that switches the main menu customizer to menuIndex; Start replaces the assigned
 * reference with a scene search.
 */
using UnityEngine;

public class lanroLia_btnChangeMenu : lanroLia_Execute{

    public lanroLia_PanelControlMainMenuCustomizer menuControl;


    public int menuIndex;

	// Use this for initialization
	void Start () {
        menuControl = FindObjectOfType<lanroLia_PanelControlMainMenuCustomizer>();
	
	}


    public override void Command() {
        menuControl.changeMenu(menuIndex);
    }
}
