/*
 * A command that closes the menu of the linked lanroLia_RegistrationProcess.
 */
using UnityEngine;

public class lanroLia_btnAbortBuyProcess : lanroLia_Execute {

	public lanroLia_RegistrationProcess registrationProcess;
	
	public override void Command(){
		registrationProcess.closeMenu();
	}
}
