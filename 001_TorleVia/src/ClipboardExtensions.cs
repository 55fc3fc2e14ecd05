/*
 * Copies text to and reads text from the system clipboard through a throwaway IMGUI TextEditor.
 * Copying needs OMNI_IMPORT.funcSetTextEditorText to be assigned beforehand, because that delegate
 * puts the text into the editor.
 */
using System;
using System.Collections.Generic; //List
using UnityEngine;

namespace TorleVia
{
    /// <summary>
    /// Httphttps://forum.unity.com/threads/copy-paste-from-the-clipboard-version-2.284388/
    /// </summary>
    public static class ClipboardExtensions
    {
        public static bool HasProperty(Type obj, string propertyName)
        {
            return obj.GetProperty(propertyName) != null;
        }

        public static void CopyToClipboard(string s)
        {
            TextEditor te = new TextEditor();

            // Throws instead of copying when the delegate has not been assigned.
            if (OMNI_IMPORT.funcSetTextEditorText == null) throw new Exception("OMNI_IMPORT.funcSetTextEditorText function pointer not set yet");

            OMNI_IMPORT.funcSetTextEditorText(te, s);

            te.SelectAll();
            te.Copy();
        }

    public static string CopyFromClipboard()
        {
            TextEditor te = new TextEditor();
            // Pasting into an empty editor and then selecting all leaves exactly the clipboard
            // contents in SelectedText.
            te.Paste();
            te.SelectAll();
            return te.SelectedText;

        }
    }
}
