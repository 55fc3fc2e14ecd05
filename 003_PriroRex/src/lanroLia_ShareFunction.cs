/*
 * Shares text by opening a mailto link. Share trims leading whitespace from the subject and text
 * and then hands them to SharePC, which builds the link. ShareTest sends a fixed sample subject
 * and body.
 */
using UnityEngine;

public class lanroLia_ShareFunction : MonoBehaviour {

    public static void ShareTest()
    {
        lanroLia_ShareFunction.Share("Share Test Subject", "Share Test Text");
    }
    /// <summary>
    /// url defaults to empty and is appended after the text, separated by a space.
    /// </summary>
    public static void Share(string subject, string text, string url = "")
    {
        subject = subject.TrimStart();
        text = text.TrimStart();

        SharePC (subject, text, url);
    }

    static void ShareAndroid(string subject, string text, string url)
    {
    }

    static void ShareIOS(string subject, string text, string url)
    {
    }

    static void SharePC(string subject, string text, string url)
    {
        // Opens the default mail client; subject, text and url are escaped for the query.
        System.Diagnostics.Process.Start("mailto:?subject=" + System.Uri.EscapeDataString(subject) + "&body= " + System.Uri.EscapeDataString(text) + " " + System.Uri.EscapeDataString(url));
    }
}
