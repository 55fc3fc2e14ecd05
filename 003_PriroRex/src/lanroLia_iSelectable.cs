/*
 * Base for menu items that react to a pointer hovering over them and leaving.
 */
using UnityEngine;

public abstract class lanroLia_iSelectable:MonoBehaviour {
	public abstract void OnHoverStay ();
	public abstract void OnHoverLeave ();
}
