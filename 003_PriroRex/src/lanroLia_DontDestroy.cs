/*
 * Only logs a warning in Awake, and only while debug output is enabled.
 */
using UnityEngine;

public class lanroLia_DontDestroy : MonoBehaviour {

	void Awake(){
		Debug.LogWarning("DONT DESTROY ON LOAD COMPONENT WAS USED. WE ONLY HAVE ONE SCENE, REMOVE IT");
	}
}
