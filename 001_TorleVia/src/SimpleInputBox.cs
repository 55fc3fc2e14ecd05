       /*
        * Shows a draggable IMGUI window whose contents come from onGUICallback, which receives
        * DrawOkCancel so it can place the Cancel and OK buttons wherever it chooses. OnGUI2 wraps
        * the callback in one horizontal group, which LINENext splits into rows.
        */
       using UnityEngine;
using System;
namespace TorleVia {
public class SimpleInputBox : MonoBehaviour {
	public string title = "Input Window";
	public bool allowOK = true;
    Rect windowRect;
	public Action onOk;
	public Action onCancel;
	public Action<Action> onGUICallback;
	/// <summary>
	/// Window id is always 0; GUILayout.Window returns the dragged rectangle, which is stored for
	/// the next frame.
	/// </summary>
	void OnGUI() {
		windowRect = GUILayout.Window(0, windowRect, OnGUI2, title);
        
	}
	public static SimpleInputBox Spawn(string _title, bool hide) {
		GameObject g = new GameObject(_title);
		SimpleInputBox me = g.AddComponent<SimpleInputBox>();
		if (hide) {
		g.hideFlags = HideFlags.HideInHierarchy;
		}
		else {
		g.hideFlags = HideFlags.NotEditable;
		}
		me.title = _title;
		return me;
		
	}
	void OnEnable() {
		

	}
	void OnDisable() {
		
	}
	public static void LINEStart() {
		GUILayout.BeginHorizontal();
	}
	public static void LINEEnd() {
		GUILayout.EndHorizontal();
	}
	public static void LINENext() {
		GUILayout.EndHorizontal();
		GUILayout.BeginHorizontal();
	}
	
		void DrawOkCancel() {
			if (onCancel != null && GUILayout.Button("Cancel")) {
				onCancel.Invoke();
			}
			// OK is hidden while allowOK is false or no onOk handler is set.
			if (onOk != null && allowOK && GUILayout.Button("OK")) {
				onOk.Invoke ();
			}
		}
	void OnGUI2(int id) {
		LINEStart();
		if (onGUICallback != null) {
			onGUICallback.Invoke(DrawOkCancel);
		}
		LINEEnd();
		GUI.DragWindow();
	}
	void Start() {
		// Places the window a quarter of the screen in from the top-left, sized to half the
		// screen, capped at 600 pixels each way.
		windowRect = new Rect(Screen.width / 4, Screen.height / 4, Mathf.Min(Screen.width / 2.0f, 600), Mathf.Min(Screen.height / 2.0f, 600));
	}
	void Update() {
	
	}
}
}
