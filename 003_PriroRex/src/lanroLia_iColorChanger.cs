/*
 * Base for components that apply a colour given by their callers.
 */
using UnityEngine;

public abstract class lanroLia_iColorChanger : MonoBehaviour {
	public abstract void setColor(Color color);
}
