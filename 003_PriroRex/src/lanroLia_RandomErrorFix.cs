using UnityEngine;

public class lanroLia_RandomErrorFix : MonoBehaviour {

	void OnGUI () {
		// The hash gives each instance its own control name.
		string controlName = gameObject.GetHashCode().ToString();
		GUI.SetNextControlName(controlName);
		
		// Fix unknown bug that prevents us to press enter twice...
		Rect rect = new Rect(0f, 0f, 0f, 0f);
		// A zero-size text field is drawn every GUI pass and is never visible.
		GUI.TextField(rect, string.Empty, 0);
	}
	

}
