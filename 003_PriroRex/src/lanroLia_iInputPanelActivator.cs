/*
 * Contract for components that open lanroLia_InputManager: they validate each submitted entry and
 * react when the panel closes.
 */
using UnityEngine;

public abstract class lanroLia_iInputPanelActivator :  MonoBehaviour {
	

	public abstract bool receiveChangedInputContentAndCheckIfValid (int index, string content);
	public abstract void inFadeOutCase();
	public abstract void activateButton();
	public abstract void activateButton(string content);

}
