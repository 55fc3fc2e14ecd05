/*
 * Draws an immediate-mode drop-down that uses a fixed control ID. A mouse press inside position
 * opens the list, which is drawn as a one-column SelectionGrid over the button area, and the next
 * mouse release closes it. List returns true only on that closing release, with listEntry holding
 * the grid's selection.
 */
using UnityEngine;
using System;

public class Popup {
    private static int popupListHash = "PopupList".GetHashCode();

    public static bool List(Rect position, ref bool showList, ref int listEntry, GUIContent buttonContent, GUIContent[] listContent, GUIStyle listStyle) {
        // The strings are converted to GUIStyles looked up by name in the current GUI skin.
        return List(position, ref showList, ref listEntry, buttonContent, listContent, "button", "box", listStyle);
    }

    public static bool List(Rect position, ref bool showList, ref int listEntry, GUIContent buttonContent, GUIContent[] listContent, GUIStyle buttonStyle, GUIStyle boxStyle, GUIStyle listStyle) {
        int controlID = GUIUtility.GetControlID(popupListHash, FocusType.Passive);
        bool done = false;

        switch (Event.current.GetTypeForControl(controlID)) {
            case EventType.MouseDown:
                if (position.Contains(Event.current.mousePosition)) {
                    GUIUtility.hotControl = controlID;
                    showList = true;
                }
                break;

            case EventType.MouseUp:
                if (showList) {
                    done = true;
                }
                break;
        }

        GUI.Label(position, buttonContent, buttonStyle);

        if (showList) {
            // listContent needs at least one entry, because its first entry sets the row height;
            // five rows of height 20 give a 100-pixel list starting at the button's top edge.
            Rect listRect = new Rect(position.x, position.y,
                    position.width, listStyle.CalcHeight(listContent[0], 1.0f) * listContent.Length);

            GUI.Box(listRect, "", boxStyle);
            listEntry = GUI.SelectionGrid(listRect, listEntry, listContent, 1, listStyle);
        }

        if (done)
            showList = false;

        return done; // Value changed.
    }
}
