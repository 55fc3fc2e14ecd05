/*
 * Abstract base for menu parts that react to hover entering and leaving.
 */
using UnityEngine;

public abstract class lanroLia_iHoverableAttrbute : MonoBehaviour {
    public abstract void onHoverEntry();
    public abstract void onHoverLeave();
}
