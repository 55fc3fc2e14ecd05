using UnityEngine;

/// <summary>
/// Class is responsible for showing the editor of the hotspots that is enabled by pressing the M-Key
/// </summary>
public class lanroLia_3DEffectEditor : MonoBehaviour
{
    /// <summary>
    /// The helper object
    /// </summary>
    public lanroLia_EditFunction edit;

    /// <summary>
    /// Use this for initialization
    /// </summary>
    void Awake()
    {

    }

    /// <summary>
    /// Updates this script every frame
    /// </summary>
    void Update()
    {
        if (LANROLIA_Editor.EditorMode)
        {
            // While in editor mode the helper object is kept active every frame, so anything that
            // hides it is undone on the next Update.
            if (!edit.gameObject.activeInHierarchy)
                edit.gameObject.SetActive(true);
            if (!edit.Editing)
                return;
        }
        else
            if (edit.gameObject.activeInHierarchy)
                edit.gameObject.SetActive(false);
    }
}
