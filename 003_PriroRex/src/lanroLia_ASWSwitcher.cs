/*
 * Empty component whose per-frame Update does nothing.
 */
using UnityEngine;

public class lanroLia_ASWSwitcher : MonoBehaviour {
    void Update () {
	}
}
