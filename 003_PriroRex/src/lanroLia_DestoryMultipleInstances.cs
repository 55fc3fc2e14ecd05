/*
 * Keeps one live object per GameObject name: the first Awake under a name registers it in a static
 * dictionary, and later ones destroy themselves. This class never removes entries.
 */
using System.Collections.Generic;
using UnityEngine;

public class lanroLia_DestoryMultipleInstances : MonoBehaviour {
	public bool useName;
	public static Dictionary<string,GameObject> instances;

	// Use this for initialization
	void Awake () {
		if (instances == null) {
			instances = new Dictionary<string, GameObject>();
		}

		if (instances.ContainsKey(gameObject.name)) {
			DestroyImmediate(gameObject);
		} else {
			instances.Add(gameObject.name,gameObject);
		}
	}
}
