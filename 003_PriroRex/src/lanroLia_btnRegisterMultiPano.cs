/*
 * A command that asks the linked lanroLia_RegistrationProcess to show its safety state for
 * multiple panos.
 */
using UnityEngine;

public class lanroLia_btnRegisterMultiPano : lanroLia_Execute {

	public lanroLia_RegistrationProcess registrationProcess;

	void Start () {
	
	}
	
	void Update () {
	
	}

	public override void Command(){
		registrationProcess.showSafetyStateForMultiPano();
	}
}
