using System.Collections.Generic;

using UnityEngine;

/// <summary>
/// We can not acces the Arial font via LoadFromResources in an App build,
/// that's why we load all required fonts and write them into a Library with a unique ID (fontDict)
/// We need this to work at runtime, so its not possible to do it in Renderer.cs where LoadFromResources works perfectly.
/// </summary>
public class lanroLia_FontLibrary : MonoBehaviour
{
    public Font[] fonts;
    public static Dictionary<int, Font> fontDict = new Dictionary<int, Font>();

    private void Awake()
    {
        // IDs follow array order: fonts[2] gets ID 2.
        int index = 0;
        foreach (Font f in fonts)
        {
            // The dictionary is static and keys restart at 0, so a second instance's Awake throws
            // on the duplicate key 0.
            fontDict.Add(index, f);
            index = index + 1;
        }
    }
}
