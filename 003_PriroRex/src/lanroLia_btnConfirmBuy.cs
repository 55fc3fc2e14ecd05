/*
 * A command that has the linked lanroLia_RegistrationProcess register a pano.
 */
using UnityEngine;

public class lanroLia_btnConfirmBuy : lanroLia_Execute {
	
	public lanroLia_RegistrationProcess registrationProcess;
	
	public override void Command(){
		registrationProcess.registerPano();
	}
}
