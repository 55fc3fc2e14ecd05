/*
 * Holds a location's info-note text and whether that note is shown.
 */
using UnityEngine;

public class lanroLia_FullInfoNotesStruct : MonoBehaviour
{
    public string content;
    public bool isEnabled;

    public lanroLia_FullInfoNotesStruct(string content, bool enabled)
    {
        this.content = content;
        this.isEnabled = enabled;
    }
}
