/*
 * Fires every listener wired to OnExecute whenever Command runs.
 */
using UnityEngine;
using UnityEngine.Events;

public class lanroLia_UniversalExecuteButton : lanroLia_Execute {

	public UnityEvent OnExecute;

	public override void Command() {
		
		OnExecute.Invoke ();
		
	}

}
