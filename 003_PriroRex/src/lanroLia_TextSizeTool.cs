/*
 * Creates a TextSize for this object's TextMesh on Awake.
 */
using UnityEngine;

public class lanroLia_TextSizeTool : MonoBehaviour {

	TextSize text;

	void Awake () {
		text = new TextSize(GetComponent<TextMesh>());
	}
}
